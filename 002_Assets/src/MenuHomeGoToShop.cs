/*
 * Clicking this button moves the player from the home menu to the furniture shop. FadeToShop fills
 * the shop list, then checks IsMueblesShopOnlyLocal; if that check fails and there is internet, it
 * shows a confirm popup and waits. AcceptDownload and DeclineDownload record the player's choice
 * in bShouldDownload, which the coroutine polls. It then shows a loading screen, loads or refills
 * shop data to match the choice, additively loads the shop scene and removes the home menu.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class MenuHomeGoToShop : ButtonCallback
{
	private bool fade;
	private MenuPrincipalHome mainMenu;
	private LocalInfo info;
	/// <summary>
	/// States used here: -1 means waiting for the popup, 0 means no prompt was needed, 1 means
	/// accepted, and 2 means declined or no internet.
	/// </summary>
	private int bShouldDownload = -1;
	public override void  Start (  )
	{
		mainMenu = (MenuPrincipalHome)GameObject.Find("MenuPrincipalHome").GetComponent(typeof(MenuPrincipalHome));
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}
	
	public override  void  reproducirSonido (  ) 
	{
		info.ReproducirSonido(1);
	}
	
	public override  void  click (  ) 
	{
		StartCoroutine(FadeToShop());
	}
	
	public virtual IEnumerator FadeToShop (  )
	{
		yield return StartCoroutine(info.FillMueblesShop(false));
		bShouldDownload = 0;
		bool tenemosMuebles = info.IsMueblesShopOnlyLocal(true);
		if (!tenemosMuebles)
		{
			if (info.tieneInternet(false))
			{
				// Setting -1 keeps the wait loop below spinning until one of the popup callbacks
				// sets 1 or 2.
				bShouldDownload = -1;
				NotificationPopup new_popup = (Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
				new_popup.name = "ConfirmDownloadNotificationPopup";
				new_popup.ChangeHeader("n_header_attention", 1);
				new_popup.ChangeHeaderImage(string.Empty);
				new_popup.ChangeImage("n_illust_paquete");
				new_popup.AddButton("m_btext_accept", AcceptDownload, 0, false);
				new_popup.AddButton("m_btext_store_nothanks", DeclineDownload, 0, false);
				string msg = TextManager.GetText("New content for the shop in Flea Town.");
				if (string.IsNullOrEmpty(msg))
					msg = "New content for the shop in Flea Town.";
				// Size shown is the pending count times 0.28, so 10 pending gives "(2.8MB)".
				new_popup.AddTextLine(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(msg, "("), (((float)info.DLCpendientes) * 0.28f).ToString()), "MB)"));
				new_popup.AddTextLine("Should I bring it for you?");
				new_popup.RepositionNotification(false);
			}
			else
			{
				bShouldDownload = 2;
			}
		}
		while (bShouldDownload < 0)
		{
			yield return null;
		}
		// Only an accepted download (1) keeps the pending and installed counters for
		// LoadMueblesShop.
		if (bShouldDownload == 0 || bShouldDownload == 2)
		{
			info.DLCpendientes = 0;
			info.DLCinstalados = 0;
		}
		info.setDestiniLoad(TiposPantallas.MenuPrincipalFleaMarket);
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
		// State 2 refills with true, state 1 loads the content, and state 0 does neither.
		if (bShouldDownload == 2) {
			yield return StartCoroutine(info.FillMueblesShop(true));
		}
		else
		{
			if (bShouldDownload == 1) {
				yield return StartCoroutine(info.LoadMueblesShop());
			}
		}
		yield return Resources.UnloadUnusedAssets();
		Application.LoadLevelAdditiveAsync("mainmenu_homeshop");
		// The header is moved under the camera first so it survives destroying the menu.
		mainMenu.transform.FindChild("Menu Principal/Header").parent = Camera.main.transform;
		Object.Destroy(mainMenu.gameObject);
		LocalInfo.MutantSetActiveRecursively(Camera.main.transform.FindChild("Home").gameObject, true);
	}
	
	internal void AcceptDownload (  ) 
	{
		// The popup is found by the name given to it in FadeToShop.
		Object.Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
		bShouldDownload = 1;
	}
	
	internal void DeclineDownload (  ) 
	{
		Object.Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
		bShouldDownload = 2;
	}
	
}
