// Stand-in for Unity's Cinemachine package: a virtual camera with its priority. No camera
// blending, following or rendering.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority = 10;
    }
}
