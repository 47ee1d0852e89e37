/*
 * Swings the object's local rotation around its starting angles, each axis following its own sine
 * wave scaled by per-axis limits and frequencies.
 */
using UnityEngine;

public class TrignometricRotation : MonoBehaviour {

    public Vector3 AngleLimit;
    public Vector3 RotationFrequency;

    Vector3 FinalRotation;
    Vector3 StartRotation;

    // Use this for initialization
    void Start() {
        // Captured once, so every frame offsets from the initial pose instead of accumulating.
        StartRotation = transform.localEulerAngles;
    }

    // Update is called once per frame
    void Update() {
        // Within the block, an axis with zero limit or frequency stays at its start angle; an
        // AngleLimit.x of 10 swings x between start−10 and start+10 degrees.
        if(AngleLimit!=Vector3.zero && RotationFrequency!=Vector3.zero) {
            FinalRotation.x = StartRotation.x + Mathf.Sin(Time.timeSinceLevelLoad * RotationFrequency.x) * AngleLimit.x;
            FinalRotation.y = StartRotation.y + Mathf.Sin(Time.timeSinceLevelLoad * RotationFrequency.y) * AngleLimit.y;
            FinalRotation.z = StartRotation.z + Mathf.Sin(Time.timeSinceLevelLoad* RotationFrequency.z) * AngleLimit.z;

            transform.localEulerAngles = new Vector3(FinalRotation.x, FinalRotation.y, FinalRotation.z);
        }
        

    }

}
