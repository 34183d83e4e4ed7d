/*
 * Drives the home gift button: it stays visible while any score prize is unclaimed, and on click
 * it first downloads assets that unclaimed prizes need. It then either opens the prizes menu, when
 * some prize still needs a higher score, or awards every prize the current home score has reached
 * and hides itself. Needdownloads counts pending downloads into LocalInfo and DownloadAllGift
 * counts finished ones, so they run in that order.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HomeGiftButton : ButtonCallback {
	LocalInfo info;

	
	public override void Awake () {
		info=(LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}

    /// <summary>
    /// The button is active exactly when at least one prize in premios_casa is not yet claimed.
    /// </summary>
    public override void OnEnable() {
        bool hideButton = false;
        // Si quedan premios, no esconderlo
        foreach (PremioPuntuacionCasa p in info.premios_casa)
            if (!p.conseguido)
                hideButton = true;


        LocalInfo.MutantSetActiveRecursively(gameObject, hideButton);
    }
	
	public override void reproducirSonido () {
		info.ReproducirSonido(1);
	}

	public override void click () {
		StartCoroutine(cargarMenu());
	}
	
	public virtual IEnumerator cargarMenu() {
		bool downloadComplete=false;
		bool continuar=true;
		// With no internet, continuar stays false and the final branch marks pending downloads as
		// installed without downloading them.
		if(Needdownloads()) {
			continuar=false;
			if(info.tieneInternet(true)) { 
				info.setDestiniLoad(TiposPantallas.MenuHomeNextGift);
				
				yield return StartCoroutine(info.loadingScreen("Blanco","",false,false));
				
				yield return StartCoroutine(DownloadAllGift());
				downloadComplete=true;
				continuar=true;
			}
		}
			
		if(continuar) {
			
			if(transform.FindChild("NewAlert(Clone)"))
				Destroy (transform.FindChild("NewAlert(Clone)").gameObject);
			if(HayMasregalos()) {

				// The loading screen is only opened here when the download path has not already
				// opened one.
				if(!downloadComplete)
					yield return StartCoroutine(info.loadingScreen("Blanco",""));
                StartCoroutine((GameObject.Find("MenuPrincipalHome") as GameObject).GetComponent<MenuPrincipalHome>().AbrirMenu(MenuCasa.premios));
			}
			else {
				if(downloadComplete)
					yield return StartCoroutine(info.loadingScreen("","Blanco"));
				MenuPrincipalHome menu = (transform.parent.parent.parent).GetComponent<MenuPrincipalHome>();
				// Prizes are awarded one at a time in array order, each waiting for DarPremio, and
				// only those whose score threshold is at or below the user's home score.
				for(int i=0; i < info.premios_casa.Length;i++) {
					if(!info.premios_casa[i].conseguido && info.premios_casa[i].puntuacion<=info.usuario.home_score) {
						yield return StartCoroutine(menu.DarPremio(info.premios_casa[i].codigo_premio));
						info.premios_casa[i].conseguido=true;
					}
				}
				LocalInfo.MutantSetActiveRecursively(gameObject, false);
			}
		}
		else {
			info.DLCinstalados=info.DLCpendientes;
			if(downloadComplete)
				yield return StartCoroutine(info.loadingScreen("","Blanco"));
		}
	}
	
	/// <summary>
	/// Adds one to DLCpendientes for each missing asset, so each call grows the counter again.
	/// Furniture items map to a mueble index of shopId-2000 (2015 gives 15). For Custom items,
	/// shopId 20000 and up is checked before 10000 and up, so those are trails, not bodies.
	/// </summary>
	public virtual bool Needdownloads() {
		bool Needdownloads=false;
		
		foreach(PremioPuntuacionCasa r in info.premios_casa) {
			if(!r.conseguido) {
				ShopItemInfo regalo=info.getItem(r.codigo_premio);
				
				if(regalo.category==ShopItemCategories.Furniture) {
					if(info.IsMuebleInLocal(regalo.shopId-2000)==false) {
						info.DLCpendientes++;
						Needdownloads=true;
					}
				}
				else if(regalo.category==ShopItemCategories.Extra) {
					if(info.IsWallpaperInLocal(regalo.iconName)==false) {
						info.DLCpendientes++;
						Needdownloads=true;
					}
				}
				else if(regalo.category==ShopItemCategories.Custom && regalo.shopId>=20000) {
					if(info.IsTrailInLocal(regalo.iconName)==false) {
						info.DLCpendientes++;
						Needdownloads=true;
					}
				}
				else if(regalo.category==ShopItemCategories.Custom && regalo.shopId>=10000) {
					if(info.IsBodyInLocal(regalo.iconName)==false) {
						info.DLCpendientes++;
						Needdownloads=true;
					}
				}
			}
		}
		
		return Needdownloads;
	}
	
	/// <summary>
	/// Follows the same category rules as Needdownloads, downloading each missing asset in turn and
	/// adding one to DLCinstalados per download.
	/// </summary>
	public virtual IEnumerator DownloadAllGift() {
		foreach(PremioPuntuacionCasa r in info.premios_casa) {
			if(!r.conseguido) {
				ShopItemInfo regalo=info.getItem(r.codigo_premio);
				
				if(regalo.category==ShopItemCategories.Furniture) {
					if(info.IsMuebleInLocal(regalo.shopId-2000)==false) {
						yield return StartCoroutine(info.DownloadCompleteMueble(info.mueblesDB[(regalo.shopId-2000)] as Mueble));
						info.DLCinstalados++;
					}
				}
				else if(regalo.category==ShopItemCategories.Extra) {
					if(info.IsWallpaperInLocal(regalo.iconName)==false) {
						yield return StartCoroutine(info.DownloadCustomSpecial(regalo.iconName));
						info.DLCinstalados++;
					}
				}
				else if(regalo.category==ShopItemCategories.Custom && regalo.shopId>=20000) {
					if(info.IsTrailInLocal(regalo.iconName)==false) {
						yield return StartCoroutine(info.CustomsTrailsDownload(regalo.iconName));
						info.DLCinstalados++;
					}
				}
				else if(regalo.category==ShopItemCategories.Custom && regalo.shopId>=10000) {
					if(info.IsBodyInLocal(regalo.iconName)==false) {
						yield return StartCoroutine(info.CustomsBodiesDownload(regalo.iconName));
						info.DLCinstalados++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// True when an unclaimed prize still needs more score than the user has; false for an empty
	/// list.
	/// </summary>
	public virtual bool HayMasregalos() {
		foreach(PremioPuntuacionCasa p in info.premios_casa)
			if(!p.conseguido && p.puntuacion>info.usuario.home_score)
				return true;
			
			return false;
	}
}
