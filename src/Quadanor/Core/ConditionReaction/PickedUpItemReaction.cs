/*
 * Reaction that adds its configured item to the inventory singleton when it fires, passing true as
 * the second argument.
 */
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;

namespace Quadanor.Core.ConditionReaction
{
	public class PickedUpItemReaction : DelayedReaction
	{
		public Item item;

		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Singleton<Riddlord.Inventory.Inventory>.Instance.AddItem(item, true);
		}
	}
}
