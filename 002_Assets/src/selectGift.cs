/*
 * Button callback for one gift choice in a notification popup. Start finds LocalInfo, the popup
 * three transforms up and the facebook friends menu. It also disables and greys out the letter
 * option when "bee of the week" is not accessible. A click stores regalo in the menu's
 * giftSelected.
 */
using System;
using UnityEngine;

[Serializable]
public class selectGift : ButtonCallback
{	
	public String regalo;
	private LocalInfo info;
	private Boolean animacion;
	private NotificationPopup popup;
	private MainMenuFacebook mm_facebook;
	
	public selectGift() { }

	public override void Start() 
	{	
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		popup = (NotificationPopup)transform.parent.parent.parent.GetComponent(typeof(NotificationPopup));
		mm_facebook = (MainMenuFacebook)GameObject.Find("mainmenu_facebook_friends").GetComponent(typeof(MainMenuFacebook));
		
		if(regalo == "letra" && !info.EsAccesible("bee of the week", false))
		{
			((Button)transform.GetComponent(typeof(Button))).DisableButton();
			transform.FindChild("letter").gameObject.renderer.material.SetFloat("_Saturation", 0.05f);
			transform.FindChild("letter").gameObject.renderer.material.SetFloat("_Alpha", 0.7f);
		}
	}

	public override void reproducirSonido()
	{
		info.ReproducirSonido(1);
	}
	
	public override void click()
	{
		// The popup lock lets only the first click record a choice; later clicks do nothing while
		// lock_button stays true.
		if(popup.lock_button == false)
		{
			popup.lock_button = true;
			mm_facebook.giftSelected = regalo;
		}
	}
}
