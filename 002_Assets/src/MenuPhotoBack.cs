/*
 * Back button for the photo screen. On click it finds LocalInfo and starts its loading screen,
 * going to the main menu with the welcome flag when exit is true, or to the TakePhoto screen
 * otherwise.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MenuPhotoBack : ButtonCallback
{
	public bool exit = false;
	
	public override void click()
	{
		StartCoroutine(Back());
	}

	public virtual IEnumerator Back()
	 {
		LocalInfo info=(LocalInfo)GameObject.FindObjectOfType(typeof(LocalInfo));
		if (exit)
		{
			 info.level_should_load="Menu Principal";
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			 info.bOpenWelcomeMenu=true;
			 yield return StartCoroutine(info.loadingScreen("Blanco","",false,false));
			}
		else
		{
			info.level_should_load="TakePhoto";
			info.setDestiniLoad(TiposPantallas.MenuPrincipalPhoto);
			yield return StartCoroutine(info.loadingScreen("Blanco","",false,false));
		}
	}
}
