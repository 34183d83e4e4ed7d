/*
 * Name, picture and price of a bee body, built by GlobalInfo.GetBeeInfo(string).
 */
using System;

[Serializable]
public class BeeBODYInfo
{
	public string name;
	public string preview_picture;
	public int bee_letter_price;
	public int discount_type_bee_letter;
	public string discount_print;
}
