// Stand-in for the Cinemachine camera package: virtual cameras, the brain, the shot clip with its virtual camera reference, and the mixer; no camera is driven.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public string Name { get { return name; } }
    }

    public class CinemachineBrain : MonoBehaviour { }
}

namespace Cinemachine.Timeline
{
    public class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    public class CinemachineMixer : PlayableBehaviour { }
}
