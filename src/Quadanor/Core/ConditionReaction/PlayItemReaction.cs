/*
 * Reaction that, when it fires, asks the inventory singleton to play its item together with the
 * given scene object.
 */
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class PlayItemReaction : DelayedReaction
	{
		public Item item;
		public GameObject itemObject;
		protected override void SpecificInit()
		{
		}

		protected override void ImmediateReaction()
		{
			Singleton<Riddlord.Inventory.Inventory>.Instance.PlayItem(item, itemObject);
		}
	}
}
