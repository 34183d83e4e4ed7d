/*
 * Checks whether downloadable content (infinite-mode cup bundles, per-difficulty race scenes and
 * other streamed scenes) is already on the device, and downloads missing scene bundles into
 * persistentDataPath. The Has* checks add each missing item to DLCpendientes, and the download
 * coroutines add to DLCinstalados as they finish. When a download fails, DownloadError sets the
 * pending count equal to the installed count. The same partial class also restores store
 * purchases, rebuilds shop item entries from numeric or name IDs, loads market icons, checks level
 * locks, and handles the coin rain, sleep timeout and gift request lists.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using Array = UnityScript.Lang.Array;

public partial class LocalInfo : MonoBehaviour 
{
	public ShopItemInfo[] shop_item_list = new ShopItemInfo[0];
	public int[] shop_express_item_list = new int[0];
	public Bloqueo[] bloqueo_nivel = new Bloqueo[0];
	/// <summary>
	/// Indexed 0 to 2 by the difficulty loops below, and used as the suffix of race scene names.
	/// </summary>
	public string[] difficultyString = new string[3];
	public string url_game_server = string.Empty;
	public int port_game_server;
	public bool is_never_sleep;
	/// <summary>
	/// Cooldown in seconds between coin rains, added to the last rain time in LluviaDeMonedas.
	/// </summary>
	public int cd_lluvia_monedas;
	/// <summary>
	/// Count of mission goals reached; SetMisionActual sets it back to zero for each new mission.
	/// </summary>
	public int contador_objetivo_mision;
	public string obbpath = string.Empty;

	/// <summary>
	/// Reads the cached "ExtraCups" list and checks each infinite cup's bundle file. Each missing
	/// cup adds one to DLCpendientes, so calling this again before downloading counts the same cups
	/// twice. If "end" is not "OK", no cups are checked and the method returns true.
	/// </summary>
	public virtual bool HasAllCupsInfModInLocal()
	{
		bool load_all = true;
		Dictionary<string,object> local_info = jsonToString(getLocalInfo("ExtraCups"));
		if(object.Equals(local_info["end"], "OK"))
		{
			Dictionary<string,object> cupInfoList = local_info["listadoCopas"] as Dictionary<string,object>;
			foreach(Dictionary<string,object> cupInfo in cupInfoList["copasInfinitas"] as IEnumerable)
			{
				int cupCod = Convert.ToInt32(cupInfo["codigo"]);
				if(!IsCupInfModInLocal(cupCod))
				{
					load_all = false;
					DLCpendientes++;
				}
			}
			Resources.UnloadUnusedAssets();
		}
		return load_all;
	}

	public virtual bool IsCupInfModInLocal(int cup)
	{
		// Cup codes are zero-based and file names are one-based, so code 0 maps to
		// InfiniteCup-1.unity3d under the current folder_version.
		return File.Exists(Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito/InfiniteCup-" + (cup+1) + ".unity3d");
	}

	public virtual bool HasCupInfModInLocal(int cup)
	{
		bool load_all = true;
		if(!IsCupInfModInLocal(cup))
		{
			load_all = false;
			DLCpendientes++;
		}
		Resources.UnloadUnusedAssets();
		return load_all;
	}

	/// <summary>
	/// A race is available if it is built into the player or if its streamed bundle was downloaded.
	/// For example, cup 2 and difficulty 0 give the scene "World-3-" followed by
	/// difficultyString[0].
	/// </summary>
	public virtual bool IsRaceInfModInLocal(int cup, int difficulty)
	{
		string raceName = "World-" + (cup + 1) + "-" + difficultyString[difficulty];
		bool load_race = Application.CanStreamedLevelBeLoaded(raceName);
		if(!load_race)
			load_race = File.Exists(Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito/Streamed-" + raceName + ".unity3d");

		return load_race;
	}

	/// <summary>
	/// Coroutine that downloads each of the three difficulty scenes of a cup that is not yet
	/// available, and writes the bytes to the same path that IsRaceInfModInLocal checks.
	/// </summary>
	public virtual IEnumerator CheckCupLevelsInfModDownload(int cup)
	{
		// The folder has to exist before File.WriteAllBytes, because WriteAllBytes does not create
		// directories.
		Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito");
		
		// METEMOS LOS ARCHIVOS DE LAS CARRERAS NECESARIOS EN LA DESCARGA
		for(int difficulty=0; difficulty<3; difficulty++)
		{
			if(!IsRaceInfModInLocal(cup, difficulty))
			{
				string file = Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito/Streamed-World-" + (cup+1) + "-" + difficultyString[difficulty] + ".unity3d";
				if(!File.Exists(file))
				{
					WWW www = new WWW(url_download_server + "asset_bundles_android/" + folder_version + "/levels/Streamed-World-" + (cup+1) + "-" + difficultyString[difficulty] + ".unity3d");
					// peticionesActivas counts requests in flight, and LoadingScreen.current_www
					// exposes the running request. Both are reset as soon as the yield returns,
					// whatever the result was.
					peticionesActivas++;
					LoadingScreen.current_www = www;
					yield return www;
					LoadingScreen.current_www = null;
					peticionesActivas--;
				
					if(www != null && string.IsNullOrEmpty(www.error))
						File.WriteAllBytes(file, www.bytes);
					else if(www != null && !string.IsNullOrEmpty(www.error))
					{
						// The first failed download marks the device as offline and stops the
						// loop, so later difficulties are neither fetched nor counted in
						// DLCinstalados.
						there_is_internet = false;
						DownloadError();
						break;
					}
						
					www = null;
					
					yield return Resources.UnloadUnusedAssets();
				}
				// Counted for every race that was missing, including one whose file was already on
				// disk.
				DLCinstalados++;	
			}
		}
	}

	/// <summary>
	/// True only if all three difficulty scenes are present and, after that, IsCupContentInLocal
	/// also succeeds. That last check is skipped when any race is missing. Each missing race adds
	/// one to DLCpendientes.
	/// </summary>
	public virtual bool HasAllRaceInfModInLocal(int cup)
	{
		bool load_all = true;
		for(int difficulty=0; difficulty<3; difficulty++)
		{
			if(!IsRaceInfModInLocal(cup, difficulty))
			{
				load_all = false;
				DLCpendientes++;
			}
			Resources.UnloadUnusedAssets();
		}

		if (load_all) load_all = IsCupContentInLocal (cup);

		return load_all;
	}

	/// <summary>
	/// Same check as IsSceneInLocal, but it also adds one to DLCpendientes when the scene is
	/// missing.
	/// </summary>
	public virtual bool IsSceneContentInLocal(string name)
	{
		bool load_all = true;

		if (!IsSceneInLocal(name))
		{
			load_all = false;
			DLCpendientes++;
		}

		return load_all;
	}

	public virtual bool IsSceneInLocal(string name)
	{
		// A scene built into the player is preferred; the downloaded bundle under
		// asset_bundles/scenes is only checked when the built-in scene cannot be loaded.
		bool load = Application.CanStreamedLevelBeLoaded(name);
		if(!load)
			load = File.Exists(Application.persistentDataPath + "/asset_bundles/scenes/" + folder_version + "/Streamed-" + name + ".unity3d");

		return load;
	}

	/// <summary>
	/// Coroutine that downloads one streamed scene if it is missing, following the same request
	/// bookkeeping as the race download. DLCinstalados is incremented even after DownloadError has
	/// run.
	/// </summary>
	public virtual IEnumerator CheckSceneDownload(string name)
	{
		Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/scenes/" + folder_version + "/");
		
		if(!IsSceneInLocal(name))
		{
			string file = Application.persistentDataPath + "/asset_bundles/scenes/" + folder_version + "/Streamed-" + name + ".unity3d";
			WWW www = new WWW(url_download_server + "asset_bundles_android/" + folder_version + "/scenes/Streamed-" + name + ".unity3d");

			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			peticionesActivas--;
	
			if(www != null && string.IsNullOrEmpty(www.error))
				File.WriteAllBytes(file, www.bytes);
			else if(www != null && !string.IsNullOrEmpty(www.error))
			{
				there_is_internet = false;
				DownloadError();
			}

			www = null;

			yield return Resources.UnloadUnusedAssets();

			DLCinstalados++;
		}
	}
	
	public virtual string GetURLGameServer()
	{
		return url_game_server;
	}

	public virtual int GetPortGameServer()
	{
		return port_game_server;
	}

	/// <summary>
	/// Re-grants restored purchases. Each permanent product ID maps to a fixed shop_item_list index
	/// and is bought again only if the matching user flag is still false, so restoring twice does
	/// not grant it twice.
	/// </summary>
	public virtual void Restore(string productId, string purchase_date)
	{
		usuario.comprarConDineroReal = true;// compra con dinero real
		if (productId == "com.melvifen.jetbee.inapp.023")// Power-Ups Infinitos
		{
			if(!usuario.powerups_infinite)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[16] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.012")// Corazones Infinitos
		{
			if(!usuario.hearts_infinite)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[11] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.006")// Charm Coins x5
		{
			if(!usuario.charm_coinsx5)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[27] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.005")// Charm Coins x2
		{
			if(!usuario.charm_xpx2)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[28] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.002")// Start With Honeys
		{
			if(!usuario.charm_honeystart)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[29] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.001")// Infinite hearts for friends
		{
			if(!usuario.charm_hearts_infinite_forall)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[25] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.003")// Power ups infinite for friends
		{
			if(!usuario.charm_powerups_infinite_forall)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[26] );
		}
		else if (productId == "com.melvifen.jetbee.inapp.004")// Vending Hack
		{
			if(!usuario.charm_vendinghack)
				MenuFleaMarket.StaticMakePurchase( shop_item_list[30] );
		}

		// For the timed heart products, purchase_date is the start of the period. The unlimited
		// time is restored only while the period has not run out. Example: a 7-day pack bought 3
		// days ago sets hearts_unlimited_time to the purchase date plus 168 hours, which is 4 days
		// from now.
		DateTime expire_date = DateTime.Parse(purchase_date);
		int days = 0;
		if (productId == "com.melvifen.jetbee.inapp.026") days = 1;// Infinite Hearts 1 día
		else if (productId == "com.melvifen.jetbee.inapp.024") days = 7;// Infinite Hearts 1 semana
		else if (productId == "com.melvifen.jetbee.inapp.025") days = 30;// Infinite Hearts 1 mes
		if (days > 0 && TimeSpan.FromDays(days) > (DateTime.Now - expire_date)) {
			usuario.hearts_unlimited_time = expire_date + TimeSpan.FromHours(days * 24);
		}

		// Only shop instances that are active in the hierarchy get FillShopBar; hidden ones are
		// left as they are.
		MenuFleaMarket[] market_list = FindObjectsOfType(typeof(MenuFleaMarket)) as MenuFleaMarket[];// se actualiza la tienda si estaba abierta
		foreach(MenuFleaMarket market in market_list)
			if(market.gameObject.activeInHierarchy)
				StartCoroutine(market.FillShopBar());
	}

	/// <summary>
	/// Reloads the item list first, so the open shops redraw from the new data.
	/// </summary>
	public virtual void UpdateMarket()
	{
		loadShopItemList();
		MenuFleaMarket[] market_list = FindObjectsOfType(typeof(MenuFleaMarket)) as MenuFleaMarket[];// se actualiza la tienda si estaba abierta
		foreach(MenuFleaMarket market in market_list)
			if(market.gameObject.activeInHierarchy)
				StartCoroutine(market.FillShopBar());
	}

	public virtual void publishAction(string accion, string objeto)
	{
		string fullurl = "https://game-share.example/JetBeeFB/?obj=" + objeto + "&fid=" + usuario.idFacebook;
		publishActionUrl(accion,objeto,fullurl);
	}
	public virtual void publishAction(string accion, string objeto, Amigo friend)
	{
		string fullurl = "https://game-share.example/JetBeeFB/?obj=" + objeto + "&fid=" + usuario.idFacebook + "&ffid=" + friend.facebook + "&fname=" + friend.nombre;
		publishActionUrl(accion,objeto,fullurl);
	}

	public virtual void publishActionUrl(string accion, string objeto, string fullurl)
	{
		// en ANDROID NO
	}

	/// <summary>
	/// Replaces peticiones_regalos only when the response is "OK" and contains the list; any other
	/// response keeps the previous requests.
	/// </summary>
	public virtual void PeticionesDeRegalos(Dictionary<string,object> json)
	{
		if(object.Equals(json["end"], "OK") && json.ContainsKey("listadoPeticiones"))
		{
			peticiones_regalos.Clear();
			Dictionary<string,object> listado = json["listadoPeticiones"] as Dictionary<string,object>;
			foreach(Dictionary<string,object> peticion in listado["peticiones"] as IEnumerable)
			{
				Regalo regalo = new Regalo();
				regalo.codigo = Convert.ToInt32(peticion["codigo"]);
				regalo.usuario = Convert.ToInt32(peticion["usuario"]);
				regalo.tipo = (string)peticion["tipo"];
				peticiones_regalos.Add(regalo);
			}
		}
	}

	/// <summary>
	/// Same as PeticionesDeRegalos, but fills usuarios_regalos from the "listadoRegalos" block.
	/// </summary>
	public virtual void RegalosRecividos(Dictionary<string,object> json)
	{
		if(object.Equals(json["end"], "OK") && json.ContainsKey("listadoRegalos"))
		{
			usuarios_regalos.Clear();
			Dictionary<string,object> listado = json["listadoRegalos"] as Dictionary<string,object>;
			foreach(Dictionary<string,object> recibido in listado["regalos"] as IEnumerable)
			{
				Regalo regalo = new Regalo();
				regalo.codigo = Convert.ToInt32(recibido["codigo"]);
				regalo.usuario = Convert.ToInt32(recibido["usuario"]);
				regalo.tipo = (string)recibido["tipo"];
				usuarios_regalos.Add(regalo);
			}
		}
	}
	/// <summary>
	/// Builds a partial JSON text, not a full object, holding the gift codes gathered in
	/// listado_regalos. The codes are cleared before the request starts, so a later call does not
	/// send them again.
	/// </summary>
	public virtual void cerrarRegalos()
	{
		string f = "cerrarTransacciones\": {";
		f += "\"codigos\":\"" + listado_regalos + "\"";
		f += "},\"";
		listado_regalos = "";
		Array forms = new Array();
		forms.Push(f);
		StartCoroutine(callWebService(forms,"amigos"));
	}

	#region LISTADO DE BLOQUEOS & FLAGS

	#region Bloques por nivel de usuario
	/// <summary>
	/// A zone with no entry in bloqueo_nivel needs level 99. If several entries match, the last one
	/// wins. unlockAll skips the level check but not proximamente. Example: a zone locked at level
	/// 5 and a user at level 4 returns false and, when notificar is set, shows a popup saying
	/// "level 5".
	/// </summary>
	public virtual bool EsAccesible(string zona, bool notificar)
	{
		if(proximamente(zona,notificar))
			return false;
		else
		{
			int lvl_desbloqueo = 99;
			if(usuario.unlockAll)
				return true;
			else
			{
				foreach(Bloqueo b in bloqueo_nivel)
					if(b.name == zona)
						lvl_desbloqueo = b.nivel;
				if(lvl_desbloqueo<=usuario.level)
					return true;
				else
				{
					if(notificar)
					{
						NotificationPopup n = (NotificationPopup)((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
						n.name = "NotifyNotificationPopup";
						n.ChangeHeader("n_header_attention");
						n.ChangeImage("n_illust_lvl");
						n.ShowLevel(lvl_desbloqueo);
						// The popup is looked up again by the name set above, so the accept button
						// destroys whichever popup currently has that name.
						n.AddButton("m_btext_accept", delegate(){Destroy(GameObject.Find("NotifyNotificationPopup"));});
						
						// Traducción
						string text = TextManager.GetText("You need level __LVL__");
						// Falls back to the untranslated text so the __LVL__ placeholder is always
						// there to replace.
						if(string.IsNullOrEmpty(text)) text = "You need level __LVL__";
						text = text.Replace("__LVL__", lvl_desbloqueo.ToString());
						n.AddTextLine(text);

						n.RepositionNotification(false);
					}
					return false;
				}
			}
		}
	}
	private bool proximamente(string zona, bool notificar)
	{
		return false;
	}
	/// <summary>
	/// Shallow copy of all instance fields through reflection, so renaming a copy does not change
	/// the shared template in shop_item_list. Reference-type fields still point to the same
	/// objects.
	/// </summary>
	private ShopItemInfo CopyShopItem(ShopItemInfo source)
	{
		ShopItemInfo copy = new ShopItemInfo();
		foreach(System.Reflection.FieldInfo field in typeof(ShopItemInfo).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
			field.SetValue(copy, field.GetValue(source));
		return copy;
	}
	#endregion

	#region Lista de bodies/trails/wallpapers
	public virtual void ChangeFlag()
	{ 
		flag_changed = true;
	}
	public virtual void ObjetivoMisionConseguido()
	{
		contador_objetivo_mision += 1;
	}
	public virtual int GetContadorObjetivosMision()
	{
		return contador_objetivo_mision;
	}
	public virtual void SetMisionActual(MissionClass mision)
	{
		contador_objetivo_mision = 0;
		mision_actual = mision;
	}
	/// <summary>
	/// Turns an item ID into shop data. Numbers above 2000 are furniture, negative numbers are
	/// rewards dressed as shop items, and other numbers index shop_item_list directly. Names are
	/// searched in the bodies, then the trails, then the wallpapers, and the synthetic shopId they
	/// get is what load_icon uses to pick the thumbnail type.
	/// </summary>
	public virtual ShopItemInfo getItem(string item)
	{
		ShopItemInfo itemShopInfo = new ShopItemInfo();

		#region Es un item de la tienda
		int item_id = 0;
		if(int.TryParse(item, out item_id))
		{
			if(item_id>2000)// pertenece a los muebles
			{
				// Subtracting 2000 gives the furniture index; for example "2005" reads
				// mueblesDB[5] and keeps shopId 2005.
				Mueble muebledb = mueblesDB[item_id-2000] as Mueble;
				if(muebledb==null)
					return null;
				else
				{
					itemShopInfo.shopId = item_id;
					itemShopInfo.category = ShopItemCategories.Furniture;
					itemShopInfo.name = muebledb.nombre;
					itemShopInfo.iconName = muebledb.imagen;
					return itemShopInfo;
				}
			}
			else
			{
				// -1 al -9 son recompensa por invitar
				// esto no forma para nada parte de
				// la tienda, pero como el diario
				// solo muestra items de la lista,
				// aqui le coloco los datos de la misma
				// manera que si fuera un item de la tienda.
				if(item_id < 0)
				{
					switch(item_id)
					{
					case -1:
						// Reward entries copy a template item for its icon and category, then
						// override the ID and display name.
						itemShopInfo = CopyShopItem(shop_item_list[0] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "10 beechips";
						break;
					case -2:
						itemShopInfo = CopyShopItem(shop_item_list[0] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "25 beechips";
						break;
					case -3:
						itemShopInfo = CopyShopItem(shop_item_list[0] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "50 beechips";
						break;
					case -4:
						itemShopInfo = CopyShopItem(shop_item_list[0] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "100 beechips";
						break;
					case -5:
						itemShopInfo = CopyShopItem(shop_item_list[0] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "200 beechips";
						break;
					case -6:
						itemShopInfo = CopyShopItem(shop_item_list[0] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "500 beechips";
						break;
					case -10:
						itemShopInfo = CopyShopItem(shop_item_list[12] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "Power-Ups Pack x3";
						break;
					case -11:
						itemShopInfo = CopyShopItem(shop_item_list[12] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "Power-Ups Pack x5";
						break;
					case -12:
						itemShopInfo = CopyShopItem(shop_item_list[12] as ShopItemInfo);
						itemShopInfo.shopId = item_id;
						itemShopInfo.name = "Power-Ups Pack x10";
						break;
						#region news
					// Built from a fresh item rather than a copy, so only the fields set here
					// carry values.
					case -2000:
						itemShopInfo.shopId = item_id;

						itemShopInfo.name = "Add new floor";

						itemShopInfo.iconName = "market_icon_newfloor";
						itemShopInfo.productStoreId = string.Empty;
						itemShopInfo.category = ShopItemCategories.Coin;
						break;
						#endregion
					}

					// Traducción
					string text = TextManager.GetText(itemShopInfo.name);
					// The translated name replaces the English one only when a translation exists.
					if(!string.IsNullOrEmpty(text)) itemShopInfo.name = text;

					return itemShopInfo;
				}
				else
					return shop_item_list[item_id];
			}
		}
		#endregion
		else
		{
			// Para los bodies
			int customid=0;
			foreach(CustomInfo body in custom_bodies_list)
			{
				if(body.id_name == item)
				{
					// Bodies get 10000 plus their list position, trails 20000 plus, wallpapers
					// 30000 plus. load_icon tells bodies from trails by the 20000 boundary.
					itemShopInfo.shopId = 10000+customid;
					itemShopInfo.category = ShopItemCategories.Custom;
					itemShopInfo.iconName = body.id_name;
					itemShopInfo.name = body.name;
					itemShopInfo.unlock_lvl = body.unlock_lvl;
					return itemShopInfo;
				}
				customid++;
			}
			// Para los trails
			customid=0;
			foreach(CustomInfo trail in custom_trails_list)
			{
				if(trail.id_name == item)
				{
					itemShopInfo.shopId = 20000+customid;
					itemShopInfo.category = ShopItemCategories.Custom;
					itemShopInfo.iconName = trail.id_name;
					itemShopInfo.name = trail.name;
					itemShopInfo.unlock_lvl = trail.unlock_lvl;
					return itemShopInfo;
				}
				customid++;
			}
			// Para los wallpapers
			customid=0;
			foreach(CustomInfo special in custom_specials_list)
			{
				if(special.id_name == item)
				{
					itemShopInfo.shopId = 30000+customid;
					itemShopInfo.category = ShopItemCategories.Extra;
					itemShopInfo.iconName = special.id_name;
					itemShopInfo.name = special.name;
					itemShopInfo.unlock_lvl = special.unlock_lvl;
					return itemShopInfo;
				}
				customid++;
			}

			return null;
		}
	}

	public virtual bool is_load_icon_prefab(ShopItemInfo shop_item)
	{
		// Iconos prefabs por defecto
		UnityEngine.Object icon_resource = Resources.Load("MainMenu/MarketIcons/" + shop_item.iconName);
		return icon_resource != null;
	}
	public virtual IEnumerator load_icon(Transform icon_slot, ShopItemInfo shop_item)
	{
		// Icons are named after iconName when they are created, so a slot whose first child
		// already has that name is left untouched and nothing reloads.
		if(icon_slot.childCount<=0 || icon_slot.GetChild(0).name != shop_item.iconName)
		{
			if(icon_slot.childCount>0)// existia un item en este recuadro mostrado en la tienda, hay que borrarlo
				GameObject.Destroy(icon_slot.GetChild(0).gameObject);

			// Iconos prefabs por defecto
			UnityEngine.Object icon_resource = Resources.Load("MainMenu/MarketIcons/" + shop_item.iconName);
			// Icono por defecto si lo de arriba no existe
			if(!icon_resource)
				icon_resource = Resources.Load("MainMenu/MarketIcons/market_icon_gift");

			if(icon_resource)
			{
				GameObject new_icon = (GameObject)GameObject.Instantiate(icon_resource);
				new_icon.name = shop_item.iconName;
				new_icon.transform.parent = icon_slot;
				new_icon.transform.localPosition = Vector3.zero;
				if(shop_item.category == ShopItemCategories.Furniture)
				{
					// FURNITURE

					yield return StartCoroutine(RequestMueble(((int)shop_item.shopId)-2000, true));
					new_icon.renderer.material.mainTexture = GetLastLoadedMueble();
				}
				else if(shop_item.category == ShopItemCategories.Custom)
				{
					// CUSTOM
					Texture2D items_texture;
					if(shop_item.shopId < 20000)
					{
						yield return StartCoroutine(RequestBodyThumb(shop_item.iconName));
						items_texture = GetLastLoadedCustom();
					}
					else
					{
						yield return StartCoroutine(RequestTrailThumb(shop_item.iconName));
						items_texture = GetLastLoadedCustom();
					}

					if(items_texture != null)
						new_icon.renderer.material.mainTexture = items_texture;
					else
					{
						// When no thumbnail is returned, the parent slot is widened instead: 7.5 /
						// 3.2 = 2.34375 on x.
						float x = (1/3.2f)*7.5f ;
						Vector3 aux = new_icon.transform.parent.localScale;
						aux.x = x;
						new_icon.transform.parent.localScale = aux;
					}

				}
				else if(shop_item.category == ShopItemCategories.Extra && shop_item.shopId < 40000)
				{
					// SPECIAL
					yield return StartCoroutine(RequestWallpaperThumb(shop_item.iconName));
					new_icon.renderer.material.mainTexture = GetLastLoadedCustom();
					new_icon.transform.localScale = Vector3.one;
				}
			}
		}
	}
	/// <summary>
	/// Turning the mode off only schedules the system setting to return after 45 seconds, and
	/// turning it back on cancels that pending call.
	/// </summary>
	public virtual void NeverSleepMode(bool never)
	{
		if(never)
		{
			is_never_sleep = true;
			CancelInvoke("SleepModeDefault");
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			is_never_sleep = false;
			Invoke("SleepModeDefault",45);
		}
	}
	private void SleepModeDefault()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		CancelInvoke("SleepModeDefault");
	}
	#endregion

	#endregion

	/// <summary>
	/// The popup's name guards against showing it twice. Setting DLCpendientes to DLCinstalados
	/// makes the two download counters equal. It then leaves the main menu if it exists, or starts
	/// the loading screen otherwise.
	/// </summary>
	public virtual void DownloadError()
	{
		if(!GameObject.Find("InternetNotificationPopup"))
		{
			DLCpendientes = DLCinstalados;
			GameObject mainmenu = GameObject.Find("Menu Principal");
			if(mainmenu) StartCoroutine(((MainMenu)mainmenu.GetComponent(typeof(MainMenu))).Back());
			else StartCoroutine(loadingScreen("","Blanco"));

			NotificationPopup n = ((GameObject)GameObject.Instantiate(Resources.Load("Notification/NotificationPopup"))).GetComponent("NotificationPopup") as NotificationPopup;
			n.name = "InternetNotificationPopup";
			n.ChangeHeader("n_header_attention");
			n.ChangeImage("n_illust_sad");
			n.AddButton("m_btext_accept", delegate(){Destroy(GameObject.Find("InternetNotificationPopup"));});
			n.AddTextLine("You have lost internet connection.");
			n.AddTextLine("Connect to internet and try again.");
			n.RepositionNotification(false);
		}
	}

	public virtual void LluviaDeMonedas()
	{
		// The rain runs only after cd_lluvia_monedas seconds have passed since the last one; for
		// example, with 300 and a rain at 12:00:00, the next one is allowed from 12:05:00.
		if(usuario.last_lluvia_de_monedas == null || usuario.last_lluvia_de_monedas.AddSeconds(cd_lluvia_monedas) <= DateTime.Now)
		{
			// At most one rain at a time as a child of the camera; the timestamp is updated only
			// when a new one is created.
			if(!Camera.mainCamera.transform.FindChild("LluviaDeMonedas"))
			{
				GameObject lluvia = (GameObject)Instantiate(Resources.Load("LluviaDeMonedas", typeof(GameObject)));
				lluvia.gameObject.name = "LluviaDeMonedas";
				lluvia.transform.parent = Camera.mainCamera.transform;
				// Copies the camera's x and y onto the rain and keeps the prefab's own z.
				float x = Camera.mainCamera.transform.position.x;
				Vector3 t = lluvia.transform.position;
				t.x = x;
				lluvia.transform.position = t;
				float y = Camera.mainCamera.transform.position.y;
				Vector3 r = lluvia.transform.position;
				r.y = y;
				lluvia.transform.position = r;
				usuario.last_lluvia_de_monedas = DateTime.Now;
			}
		}
	}
}
