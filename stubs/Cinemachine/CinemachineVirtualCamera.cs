// Stand-in for Cinemachine (not the package): a virtual camera that Camera.main follows in x and y, with its lens' size and dutch.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
        public float Dutch;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5 };

        internal static void MoveCamera()
        {
            Camera cam = Camera.main;
            CinemachineVirtualCamera vcam = FindObjectOfType<CinemachineVirtualCamera>();
            if (!cam || !vcam || !vcam.enabled)
                return;
            Vector3 at = vcam.Follow ? vcam.Follow.position : vcam.transform.position;
            cam.transform.position = new Vector3(at.x, at.y, cam.transform.position.z);
            cam.orthographicSize = vcam.m_Lens.OrthographicSize;
            cam.transform.rotation = Quaternion.Euler(0, 0, vcam.m_Lens.Dutch);
        }
    }
}
