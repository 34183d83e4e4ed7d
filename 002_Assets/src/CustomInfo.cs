/*
 * Serializable customisation item whose price is either a plain value or a store product id.
 * pay_in_money decides which applies and rewrites the item when the store reports that the product
 * costs beechips.
 */
using System;

[Serializable]
public class CustomInfo
{
	public String id_name;
	public String name;
	public Int32 unlock_lvl;
	public String[] description;
	public Single value;
	public String productStoreId;

	public CustomInfo() 
	{ 
		productStoreId = String.Empty;
	}

	// The items that the player must have unlocked to hold this one
	public virtual String[] ListOfItems()
	{
		return new String[] { id_name };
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
			
			// Once converted, productStoreId is emptied, so later calls return false without
			// asking the store again.
			if (product.price == "beechips")
			{
				value = product.productValue;
				productStoreId = String.Empty;
				payInMoney = false;
			}
		}

		return payInMoney;
	}
}
