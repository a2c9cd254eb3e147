/*
 * Reaction that, when it fires, resets the preview item's rotation and scale over Duration, and
 * does nothing if no PreviewItemController singleton exists.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Core.ConditionReaction
{
	public class ResetPreviewReaction : DelayedReaction
	{
		public float Duration;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			if(Singleton<PreviewItemController>.Instance!=null)
				Singleton<PreviewItemController>.Instance.ResetItemRotationAndScale(Duration);
		}
	}
}
