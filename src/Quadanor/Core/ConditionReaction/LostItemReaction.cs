/*
 * Reaction that removes its configured item from the inventory singleton when it fires.
 */
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Core.ConditionReaction
{
	public class LostItemReaction : DelayedReaction
	{
		public Item item;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Singleton<Riddlord.Inventory.Inventory>.Instance.RemoveItem(item);
		}
	}
}
