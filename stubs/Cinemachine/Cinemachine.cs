// Stand-in for Cinemachine: the input provider that feeds the third-person camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineInputProvider : MonoBehaviour { }
}
