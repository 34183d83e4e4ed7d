/*
 * Serializable shop item with a category, display data and a price that is either a value or a
 * store product. pay_in_money decides which of the two applies.
 */
using System;

[Serializable]
public class ShopItemInfo
{
	public Int32 shopId;
	public String name;
	public String iconName;
	public Int32 unlock_lvl;
	public String[] description;
	public Single value;
	public String productStoreId;
	public String priceLocale;
	public ShopItemCategories category;
	public String custom;
	public Int32 texture_type;

	public ShopItemInfo() 
	{ 
		productStoreId = String.Empty;
	}

	public virtual Boolean pay_in_money()
	{
		var payInMoney = true;

		if (String.IsNullOrEmpty(productStoreId))
		{
			payInMoney = false;
		}
		else
		{
			var product = StoreKitUnity.GetProductOfThisId(productStoreId);
			
			// A beechips product copies its productValue into value and nulls priceLocale.
			// productStoreId stays set, so each call queries the store again.
			if (product.price == "beechips")
			{
				value = product.productValue;
				priceLocale = null;
				payInMoney = false;
			}
		}

		return payInMoney;
	}
}
