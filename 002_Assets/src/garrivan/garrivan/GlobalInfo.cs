using System;
using UnityEngine;

[Serializable]
public class GlobalInfo
{
	private static GlobalInfo instance;

	public BeeBODYInfo[] bee_bodies = new BeeBODYInfo[0];
	public Bee[] bees = new Bee[0];
	public Hat[] hats = new Hat[0];
	public Zap[] zaps = new Zap[0];
	public LevelInfo[] levels = new LevelInfo[0];
	public ShopLootInfo[] shop_loot = new ShopLootInfo[0];
	public ShopItemInfo[] shop_items = new ShopItemInfo[0];

	public static GlobalInfo Instance()
	{
		if (instance == null) instance = new GlobalInfo();
		return instance;
	}

	public virtual BeeBODYInfo GetBeeInfo(string bee_name)
	{
		return Array.Find(bee_bodies, b => b.name == bee_name);
	}

	public virtual Bee GetBeeInfo(float id)
	{
		return Array.Find(bees, b => b.id == (int)id);
	}

	public virtual Hat GetHatInfo(float id)
	{
		return Array.Find(hats, h => h.id == (int)id);
	}

	public virtual Zap GetZapInfo(int id)
	{
		return Array.Find(zaps, z => z.id == id);
	}

	public virtual LevelInfo GetLevelInfo(int level)
	{
		return Array.Find(levels, l => l.level == level);
	}

	public virtual ShopLootInfo GetShopLootInfo(int id)
	{
		return Array.Find(shop_loot, l => l.id == id);
	}

	public virtual ShopItemInfo GetShopInfo(ShopItemCategories kind, int shop_id)
	{
		return Array.Find(shop_items, i => i.category == kind && i.shopId == shop_id);
	}
}
