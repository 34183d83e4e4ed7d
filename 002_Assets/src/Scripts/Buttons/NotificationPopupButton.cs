/*
 * Button inside a NotificationPopup that sits two levels up in the hierarchy. On click it finds
 * its own GameObject in the popup's button list and runs the callback stored at the same index.
 * The sound it plays is chosen beforehand through SonidoLocal.
 */
using UnityEngine;
using System;

[Serializable]
public class NotificationPopupButton : ButtonCallback {

	private int info_sonido;
	
	private LocalInfo info;

	public override void Awake () {
		if(!info && GameObject.Find("LocalInfo")) info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}
	
	public override void reproducirSonido () {
		// Repeats the Awake lookup in case LocalInfo did not exist yet when Awake ran.
		if(!info && GameObject.Find("LocalInfo")) info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		info.ReproducirSonido(info_sonido);
	}
	
	public override void click () {
		NotificationPopup popup = transform.parent.parent.GetComponent("NotificationPopup") as NotificationPopup;
		if(popup) {
			var cb = popup.current_buttons_callbacks;
			var bts = popup.current_buttons;
			// The callback and button lists are paired by index; the loop stops at the first
			// match, and nothing runs if this button is not in the list.
			for(var i = 0; i < cb.Count; i++) {
				if((bts[i] as GameObject) == gameObject) {
					(cb[i] as Delegate).DynamicInvoke();
					break;
				}
			}
		}
	}
	
	public virtual void SonidoLocal (int sonido) {
		info_sonido = sonido;
	}
}
