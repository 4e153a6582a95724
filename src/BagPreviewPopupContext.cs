/*
 * Serializable state for a bag preview popup. OnBagsUpdated re-reads the bag property for the
 * stored slot from the user's inventory and keeps the bag type. If that slot is gone, it leaves
 * everything unchanged.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BagPreviewPopupContext
{
	public BagType BagType;

	public int BagSlot;

	public BagProperty BagProperty;

	public ShopItemBase ShopItem;

	public BagContentDBData BagContentDBData;

	public void UpdateContext(int bagSlot, BagProperty bagProperty, BagType type = BagType.Reward)
	{
		BagSlot = bagSlot;
		BagProperty = bagProperty;
		BagType = type;
	}

	public void OnBagsUpdated()
	{
		Dictionary<int, BagProperty> bags = MonoSingleton<User>.Instance.Inventory.Bags;
		if (bags.ContainsKey(BagSlot))
		{
			UpdateContext(BagSlot, MonoSingleton<User>.Instance.Inventory.Bags[BagSlot], BagType);
		}
	}
}
