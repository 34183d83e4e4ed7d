/*
 * A shop loot entry, found by id through GlobalInfo.GetShopLootInfo.
 */
using System;

[Serializable]
public class ShopLootInfo
{
	public int id;
	public ShopItemCategories kind;
	public int reward_flea_market_id;
}
