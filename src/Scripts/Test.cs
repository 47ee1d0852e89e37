/*
 * Logs, whenever the editor draws gizmos, the world positions of A and a, and also a's position in
 * A's local space.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Test: MonoBehaviour
{
    public Transform A;
    public Transform a;
    private void Update()
    {

    }


    private void OnDrawGizmos()
    {
        if(A != null && a != null)
        {
            
            print("[A," + A.position + "][a," + a.position + "," + A.worldToLocalMatrix.MultiplyPoint3x4(a.position) + ",]");
        }

    }
}
