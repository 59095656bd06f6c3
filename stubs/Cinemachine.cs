// Stand-in for Cinemachine: the virtual camera keeps what it is given; neither class moves the camera.
using UnityEngine;

namespace Cinemachine {
	public struct LensSettings {
		public float OrthographicSize;
	}

	public class CinemachineVirtualCamera : MonoBehaviour {
		public Transform Follow, LookAt;
		public LensSettings m_Lens;
	}

	public class CinemachineBrain : MonoBehaviour { }
}
