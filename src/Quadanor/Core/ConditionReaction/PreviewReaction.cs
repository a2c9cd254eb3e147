/*
 * Reaction that, when it fires, sets its item as the inventory UI singleton's preview item.
 */
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Core.ConditionReaction
{
	public class PreviewReaction : DelayedReaction
	{
		public Item item;
		public int itemIndex;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Singleton<InventoryUI>.Instance.SetPreviewItem(item);
		}
	}
}
