/*
 * Item entry in a NotificationPopup found three levels up; a click passes its ShopItemInfo to the
 * popup's SelectItem, and its sound is always sound 5 from LocalInfo.
 */
using UnityEngine;
using System;

[Serializable]
public class NotificationPopupSelectItem : ButtonCallback {
	
	private NotificationPopup popup;
	
	private LocalInfo info;
	
	public ShopItemInfo item;

	public override void Awake () {
		popup = (NotificationPopup) transform.FindChild("../../../").GetComponent(typeof(NotificationPopup));
		if(!info && GameObject.Find("LocalInfo")) info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
	}
	
	public override void reproducirSonido () {
		if(!info && GameObject.Find("LocalInfo")) info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
		info.ReproducirSonido(5);
	}
	
	public override void click() {
		popup.SelectItem(item);
	}
}
