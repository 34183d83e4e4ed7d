/*
 * A single shared catalogue of bees, hats, zaps, levels and shop entries, created on first call to
 * Instance(). Each lookup scans its array with Array.Find and gives the first match, or null when
 * nothing matches. The arrays start empty, so every lookup but the bee-body one gives null until
 * something fills them.
 */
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
		// The bee bodies are the body customs that LocalInfo holds, priced as BuyBeeOfTheWeek sells them (0.75), with the bee of the week's picture
		LocalInfo info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		// This rebuilds bee_bodies on every call, overwriting the previous array. The cast
		// truncates, so a body worth 99 is priced (int)74.25 = 74.
		bee_bodies = Array.ConvertAll((CustomInfo[])info.custom_bodies_list.ToBuiltin(typeof(CustomInfo)), c => new BeeBODYInfo { name = c.id_name, preview_picture = "n_illust_beeweek", bee_letter_price = (int)(c.value * 0.75f), discount_print = string.Empty });
		return Array.Find(bee_bodies, b => b.name == bee_name);
	}

	public virtual Bee GetBeeInfo(float id)
	{
		// The float id is truncated, so 3.7 matches the bee with id 3.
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
