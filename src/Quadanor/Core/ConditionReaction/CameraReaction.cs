/*
 * Reaction that moves the camera when it fires. An assigned Snapshot wins and is applied with zero
 * time. Otherwise it activates CameraOrbit, or, when ActivateOrbitCenter is off, it applies
 * RadiusMultiplier only if that differs from 1.
 */
using UnityEngine;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Camera;

namespace Quadanor.Core.ConditionReaction
{
	public class CameraReaction : DelayedReaction
	{
		public Transform Target;
		public bool ActivateOrbitCenter = true;
        public CameraOrbitCenter CameraOrbit;
        public Snapshot Snapshot;
        public float RadiusMultiplier = 1f;

		CameraOrbitController m_cameraOrbitController;

		protected override void SpecificInit()
		{
			// The controller is cached here, so ImmediateReaction relies on SpecificInit having
			// run first.
			m_cameraOrbitController = CameraOrbitController.Instance;
		}

		protected override void ImmediateReaction()
		{
            if (Snapshot)
            {
                m_cameraOrbitController.ActivateSnapshot(Snapshot, 0f);
                return;
            }

            if (ActivateOrbitCenter)
            {
                CameraOrbit.ActivateThisOrbitCenter(0f);
            }
            else if (RadiusMultiplier != 1f)
            {
                CameraOrbit.SetRadiusMultiplier(RadiusMultiplier);
            }
		}
	}
}
