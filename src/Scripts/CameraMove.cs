/*
 * Each frame, rolls the virtual camera from gyroscope gravity when time runs at normal speed, and
 * points its Follow at the top head while that head is active.
 */
using UnityEngine;
using Cinemachine;
public class CameraMove: MonoBehaviour
{
    public CinemachineVirtualCamera cameraF;
    private Quaternion gyroscopeQua;
    private Quaternion cameraQua;
    [HideInInspector]
    public float gyP;
    private void Update()
    {
        
        if (Input.gyro.enabled&& Time.timeScale == 1)
        {
            // A gravity x of 0.5 gives a Dutch angle of -45 plus gyP.
            cameraF.m_Lens.Dutch = -Input.gyro.gravity.x * 90 + gyP;
        }
        if (!CardManager.Instance.MainC.snakeManager.topHead.gameObject.activeSelf)
        {
            return;
        }
        if (cameraF.Follow!= CardManager.Instance.MainC.snakeManager.topHead.transform)
        {
            cameraF.Follow = CardManager.Instance.MainC.snakeManager.topHead.transform;
        }
    }
}
