/*
 * Reaction that, when it fires, asks the inventory UI singleton to block or unblock input for
 * Duration, as the Block flag says.
 */
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Core.ConditionReaction
{
	public class BlockInputReaction : DelayedReaction
	{
		public float Duration;
		public bool Block = true;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Singleton<InventoryUI>.Instance.BlockInput(Duration, Block);
		}
	}
}
