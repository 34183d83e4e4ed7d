/*
 * Animates coin and gift icons flying across the screen while the user's totals change, and gets
 * custom body, trail and special assets onto disk and into memory. Update records real elapsed
 * frame time in my_delta_time, and the coin coroutines step by that value. InitCoinAnim spawns
 * hidden coins and reveals one every tenth of a second; each DoCoinAnim waits until its coin is
 * active before it moves. Bundle and image loading run one request at a time: the
 * requesting_bodyasset and requesting_bodyimg fields act as locks. Results are handed back through
 * last_cached_body_asset and last_loaded_customimg, which callers read after their coroutine
 * finishes.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour{
	/// <summary>
	/// InitCoinAnim sets this to 1, each coin in flight adds one, and each finished coin and the
	/// finished InitCoinAnim subtract one, so it stays non-zero while any coin animation runs.
	/// </summary>
	public int doing_coin_anim;
	public float my_delta_time;
	public Texture2D last_loaded_customimg;
	public AssetBundle last_cached_body_asset;
	/// <summary>
	/// Read by GetRequestedBodyAsset as a lookup from body id to AssetBundle; nothing here adds
	/// entries to it.
	/// </summary>
	public Hashtable cached_body_assets = new Hashtable();
	/// <summary>
	/// Id of the body whose bundle is currently held in usuario.body_asset.
	/// </summary>
	public string user_body_asset_cached = string.Empty;
	/// <summary>
	/// Non-empty while a GetRequestedBodyAsset call is running; other calls wait until it is empty
	/// again.
	/// </summary>
	public string requesting_bodyasset = string.Empty;
	/// <summary>
	/// Non-empty while a RequestBodyImg call is running; other calls wait until it is empty again.
	/// </summary>
	public string requesting_bodyimg = string.Empty;
	private float prev_time;

	// The frame's time that the coin animations step by (read below, set nowhere else)
	public virtual void Update(){
		// realtimeSinceStartup is not scaled by Time.timeScale, so the coin animations still
		// advance when game time is slowed or paused.
		my_delta_time = Time.realtimeSinceStartup - prev_time;
		prev_time = Time.realtimeSinceStartup;
	}

	public virtual IEnumerator InitCoinAnim(int shop_value, bool do_inverse){
		doing_coin_anim = 1;
		int num_monedas = 10;
		// The division is done on ints before the float conversion. For shop_value 125 each step
		// moves 12 coins and the remaining 5 are not applied by the loop.
		float val_dec = shop_value / num_monedas;
		float last_inc = shop_value - (val_dec*num_monedas);
		int last_coins = usuario.coins + (do_inverse?shop_value:-shop_value);
		GameObject[] gen_coins = new GameObject[num_monedas];
		for(int i=0;i<num_monedas;i++){
			// Each coin is placed at z 1000 and deactivated, so it stays hidden until the loop
			// below activates it.
			gen_coins[i] = (GameObject)Instantiate(Resources.Load("MainMenu/MarketIcons/market_icon_coin_single"));
			Vector3 my_pos = gen_coins[i].transform.position;
			my_pos.z = 1000;
			gen_coins[i].transform.position = my_pos;
			gen_coins[i].SetActive(false);
			StartCoroutine(DoCoinAnim(gen_coins[i],do_inverse));

		}
		for(int i=0;i<num_monedas;i++){
			if(do_inverse)
				usuario.coins = (int)(usuario.coins + val_dec);
			else
				usuario.coins = (int)(usuario.coins - val_dec);
			usuario.guardar = "OK";

			float last_coin_time = 0;
				// Waits about 0.1 s of real time before revealing each coin, so ten coins take
				// roughly one second.
				while (last_coin_time < 0.1f) {
					yield return null;
					last_coin_time += my_delta_time;
				}
			gen_coins[i].SetActive(true);
		}

		usuario.coins = last_coins;
		if(!do_inverse){
			// Only spending is reported; receiving coins (do_inverse) skips this.
			usuario.UpdateCoinsSpent(shop_value);
		}
		// Balances the 1 set at the start; the coins still in flight keep the counter above zero.
		doing_coin_anim--;
		GuardarTodo(false);
	}

	public virtual IEnumerator DoCoinAnim(GameObject nuevaMoneda, bool do_inverse){
		// Parked until InitCoinAnim activates this coin.
		while(!nuevaMoneda.activeSelf)
			yield return null;
		Vector3 init_pos = Vector3.zero;
		// The start point is the coins counter icon, or an offset from the card panel; if neither
		// exists the coroutine ends here.
		if(GameObject.Find("coins_display_bg_icon"))
			init_pos = GameObject.Find("coins_display_bg_icon").transform.position;
		else if(GameObject.Find("bg_cardpanel"))
			init_pos = GameObject.Find("bg_cardpanel").transform.position+new Vector3(0.058f,-0.303f,0);
		else
			yield break;

		Vector3 final_pos = Vector3.zero;

		GameObject moneda = GameObject.Find("coins_display_bg_icon"); 
		GameObject my_notification = null;
		GameObject[] my_notifications = GameObject.FindGameObjectsWithTag("NotificationPopup");
		foreach(GameObject notification in my_notifications){
			if(notification.activeInHierarchy)
				my_notification = notification;
		}
		// Targets are tried in order: "Moneda" when the main camera has no Camara component, the
		// bee background of an active notification popup, "Eliminar", the cup coin icon, and
		// otherwise a point 7.8 units below the start.
		if(GameObject.Find("Moneda") && !((Camara)Camera.main.GetComponent(typeof(Camara)))){
			final_pos = GameObject.Find("Moneda").transform.position + new Vector3(0,0,0.001f);
			init_pos.z = final_pos.z;
		}else if(my_notification && my_notification.transform.FindChild("notification_bee_bg")){
			final_pos = my_notification.transform.FindChild("notification_bee_bg").transform.position;
			final_pos.z -= 0.001f;
			init_pos.z =final_pos.z;
		}else if(GameObject.Find("Eliminar")){
			final_pos = GameObject.Find("Eliminar").transform.position + new Vector3(0,0,0.001f);
			init_pos.z = final_pos.z;
		}else if(GameObject.Find("mainmenu_cup_icon_coin_icon")){
			final_pos = GameObject.Find("mainmenu_cup_icon_coin_icon").transform.position + new Vector3(0,0,0.001f);
			final_pos.z  = init_pos.z;
		}else{
			final_pos = init_pos - (Vector3.up*7.8f);
		}
		// Receiving coins swaps the ends, so the coin flies toward the start point instead of away
		// from it.
		if(do_inverse){
			Vector3 tmp_swap = init_pos;
			init_pos = final_pos;
			final_pos = tmp_swap;
		}
		// Speed is derived from distance so every trip takes about 0.75 s of real time, whatever
		// its length.
		float coin_speed = Vector3.Distance(final_pos,init_pos)/0.75f;
		nuevaMoneda.transform.position = init_pos;
		doing_coin_anim++;

		if(!do_inverse)
			ReproducirSonido(16);
		// The coin counts as arrived once it is within 0.1 units of the target.
		while(Vector3.Distance(nuevaMoneda.transform.position,final_pos)>0.1f){
			yield return null;
			if(nuevaMoneda.activeSelf){
				if(moneda){
					// When flying inward, the target follows the counter icon's current position
					// in case it moves.
					if(do_inverse)
						final_pos = moneda.transform.position;
				}
				nuevaMoneda.transform.position = Vector3.MoveTowards(nuevaMoneda.transform.position,final_pos,my_delta_time*coin_speed);
			}
		}
		if(do_inverse)
			ReproducirSonido(16);
		Destroy(nuevaMoneda);
		doing_coin_anim--;
	}

	/// <summary>
	/// This overload contains no yield, so it runs at once: it starts the four-argument version
	/// from the notification icon's position and returns an empty enumerator that finishes
	/// immediately.
	/// </summary>
	public virtual IEnumerator animarPremio(int gift_type, int gift_ammount){
		Vector3 init_pos = new Vector3();
		if(GameObject.Find("notification_item_icon"))
			init_pos = GameObject.Find("notification_item_icon").transform.position;
		StartCoroutine(animarPremio(gift_type,gift_ammount,init_pos,1));
		return new ArrayList().GetEnumerator();
	}

	public virtual IEnumerator animarPremio(int gift_type, int gift_ammount, Vector3 init_pos, int multiplicador){
		// Each flying icon is worth multiplicador units. For 32 with multiplicador 5, six icons
		// fly and each adds 5.
		gift_ammount /= multiplicador;
		for(int i = 0;i<gift_ammount;i++){
			yield return new WaitForSeconds(0.01f);
			Transform final_pos = null;
			GameObject item = null;
			// Type 1 clones the power-ups icon, 2 the hearts icon and 3 the coins icon; any other
			// type, or a missing icon, skips the step.
			if(gift_type == 1 && GameObject.Find("powerups_display_bg_icon")){
				item = (GameObject)GameObject.Instantiate((Object)GameObject.Find("powerups_display_bg_icon"));
				final_pos = GameObject.Find("powerups_display_bg_icon").transform;
				// The start depth is matched to the target so the icon moves in that plane.
				init_pos.z = final_pos.position.z;	
			}else if(gift_type == 2 && GameObject.Find("hearts_display_bg_icon")){
				item = (GameObject)GameObject.Instantiate((Object)GameObject.Find("hearts_display_bg_icon"));
				final_pos = GameObject.Find("hearts_display_bg_icon").transform;
				init_pos.z = final_pos.position.z;					
			}else if(gift_type == 3 && GameObject.Find("coins_display_bg_icon")){
				item = (GameObject)GameObject.Instantiate((Object)GameObject.Find("coins_display_bg_icon"));
				final_pos = GameObject.Find("coins_display_bg_icon").transform;
				init_pos.z = final_pos.position.z;					
			}
			if(!item)
				continue;
			item.transform.localScale = new Vector3(1,1,1);
			item.transform.position = init_pos;
			StartCoroutine(MoveItem(item,final_pos,gift_type,multiplicador));
		}
	}

	/// <summary>
	/// Moves the clone at 10 units per second of scaled time to just in front of the target, then
	/// adds its value, so the on-screen total rises as each icon lands.
	/// </summary>
	IEnumerator MoveItem(GameObject item, Transform final_pos,int gift_type, int multiplicador){
		while(Vector3.Distance(item.transform.position,final_pos.position-new Vector3(0,0,0.001f))>0.1f){
			yield return null;
			if(item.activeSelf)
				item.transform.position = Vector3.MoveTowards(item.transform.position,final_pos.position-new Vector3(0,0,0.001f),Time.deltaTime*10);
		}
		switch(gift_type){
			case 1:{
				usuario.powerUps+= multiplicador;
				break;
			}case 2:{
				usuario.AddHearts(multiplicador);
				break;
			}case 3:{
				usuario.coins+= multiplicador;
				ReproducirSonido(16);
				break;
			}
		}
		usuario.guardar = "OK";
		Destroy(item);
	}

	public virtual IEnumerator CheckCustomsDownload(){ // must be called after assigned all lists
		// Bodies and then trails are downloaded one after another, while specials are started in
		// parallel and not awaited.
		System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/specials/");
		yield return StartCoroutine(CheckCustomsBodiesDownload());
		yield return StartCoroutine(CheckCustomsTrailsDownload());

		foreach(CustomInfo my_item in custom_specials_list){
			if(!IsWallpaperInLocal(my_item.id_name) && my_item.value > 0){
				StartCoroutine(DownloadCustomSpecial(my_item.id_name));
				// Counted when the download starts, not when it succeeds.
				DLCinstalados++;
			}
		}
	}

	public virtual IEnumerator DownloadCustomSpecial(string name){
		string file = Application.persistentDataPath + "/asset_bundles/specials/s_item_"+name+".png";
		// A file already on disk is reused and nothing is requested.
		if(!System.IO.File.Exists(file)){
			WWW www = new WWW(url_download_server+"asset_bundles/specials/s_item_"+name+".png");
			peticionesActivas++;
			// The request is exposed on LoadingScreen.current_www only while it is running.
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			peticionesActivas--;
			if(www != null && string.IsNullOrEmpty(www.error)){
				System.IO.File.WriteAllBytes(file, www.bytes);
			}else
				DownloadError();
		}
	}

	//custom bees

	public virtual IEnumerator CheckCustomsBodiesDownload(){ // must be called after assigned all lists
		foreach(CustomInfo my_item in custom_bodies_list){
			if(!IsBodyInLocal(my_item.id_name)){
				yield return StartCoroutine(CustomsBodiesDownload(my_item.id_name));
				DLCinstalados++;
			}
		}
	}

	public virtual IEnumerator CustomsBodiesDownload(string id_name){
		// Bundles are kept per folder_version, so a new version downloads into a fresh folder.
		System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/");
		string folder = Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/";
		string file = id_name+"_bundle.unity3d";
		if(!System.IO.File.Exists(folder+file)){
			WWW www = new WWW(url_download_server+"asset_bundles_android/"+folder_version+"/bodies/"+id_name+".unity3d");
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			peticionesActivas--;
			if(www != null && string.IsNullOrEmpty(www.error)){
				System.IO.File.WriteAllBytes(folder+file, www.bytes);
				// The response is released before UnloadUnusedAssets so its memory can be freed.
				www = null;
				yield return Resources.UnloadUnusedAssets();

				// Names of the textures taken out of the bundle and saved as PNGs next to it.
				Array images = new Array();
				images.Push("menu_end_bee");
				images.Push("p_custombee_thumb");
				images.Push("m_status_bee");
				images.Push("name_custombee");
				yield return StartCoroutine(SaveThrumsImg(folder,file,id_name,images));


			}

			else if(www != null && !string.IsNullOrEmpty(www.error)){
				there_is_internet = false;
				www = null;
				yield return Resources.UnloadUnusedAssets();
				DownloadError();
			}
		}
	}

	public virtual IEnumerator SaveThrumsImg(string folder, string file, string name_asset, Array name_imagges){
		// If the user's active body or trail came from this same file, it is unloaded first so the
		// file can be loaded again here.
		if(usuario.body_asset && user_body_asset_cached == name_asset)
			usuario.body_asset.Unload(false);
		if(usuario.trail_asset && user_trail_asset_cached == name_asset)
			usuario.trail_asset.Unload(false);
		if(System.IO.File.Exists(folder+file)){
			WWW www = new WWW("file:///"+folder+file);
			yield return www;
			if(www != null && string.IsNullOrEmpty(www.error)){
				AssetBundle asset = www.assetBundle;
				foreach(string name_img in name_imagges){
					string final_file = 
					name_asset+"_"+name_img+".png";
					// A texture for the current language (name_idioma) is preferred, with the
					// plain name as the fallback.
					Texture2D imagen = (Texture2D)asset.Load(name_img+"_"+idioma, typeof(Texture2D));
					if(!imagen)
						imagen = (Texture2D)asset.Load(name_img, typeof(Texture2D));
					System.IO.File.WriteAllBytes(folder+final_file, imagen.EncodeToPNG());
				}
				// The freshly loaded bundle replaces the one unloaded above when it belongs to the
				// user; otherwise it is unloaded.
				if(user_body_asset_cached == name_asset)
					usuario.body_asset = asset;
				else if(user_trail_asset_cached == name_asset)
					usuario.trail_asset = asset;
				else
					asset.Unload(false);
			}
		}
	}
	//custom trails

	public virtual IEnumerator CheckCustomsTrailsDownload(){ // must be called after assigned all lists
		foreach(CustomInfo my_item in custom_trails_list){
			if(!IsTrailInLocal(my_item.id_name)){
				yield return StartCoroutine(CustomsTrailsDownload(my_item.id_name));
				DLCinstalados++;
			}
		}
	}


	public virtual IEnumerator CustomsTrailsDownload(string id_name){
		System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/trails/"+folder_version+"/");
		string folder = Application.persistentDataPath + "/asset_bundles/trails/"+folder_version+"/";
		string file = id_name+"_bundle.unity3d";
		if(!System.IO.File.Exists(folder+file)){
			WWW www = new WWW(url_download_server+"asset_bundles_android/"+folder_version+"/trails/"+id_name+".unity3d");
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			peticionesActivas--;
			if(www != null && string.IsNullOrEmpty(www.error)){
				System.IO.File.WriteAllBytes(folder+file, www.bytes);
				www = null;
				yield return Resources.UnloadUnusedAssets();
				Array images = new Array();
				images.Push("trail_thumb");
				images.Push("trail_name_thumb");
				yield return StartCoroutine(SaveThrumsImg(folder,file,id_name,images));
			}
			else if(www != null && !string.IsNullOrEmpty(www.error)){
				there_is_internet = false;
				www = null;
				yield return Resources.UnloadUnusedAssets();
				DownloadError();
			}
		}
	}

	public virtual bool HasAllBodiesInLocal(){
		// Also adds one to DLCpendientes for each body that is missing.
		bool net_assets_in_disk = true;	
		foreach(CustomInfo my_item in custom_bodies_list){
			if(!IsBodyInLocal(my_item.id_name)){
				net_assets_in_disk = false;
				DLCpendientes++;
			}
		}
		Resources.UnloadUnusedAssets();
		return net_assets_in_disk;
	}
	
	public virtual bool IsBodyInLocal(string id){
		// A body counts as present if its downloaded bundle exists, if a bundle TextAsset ships in
		// Resources, or if a Resources folder of text assets exists for it.
		if(System.IO.File.Exists(Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/"+id+"_bundle.unity3d"))
			return true;

		TextAsset bundle_bytes = (TextAsset)Resources.Load("Bees" + "Android" + "/bee_sheets/" + id + "_bundle", typeof(TextAsset));
		if(bundle_bytes)
			return true;

		Object[] checker = Resources.LoadAll("Bees" + "Android" + "/bee_sheets/" + id,typeof(TextAsset));
		return (checker.Length>0)?true:false;
	}

	public virtual IEnumerator CacheUserBodyAsset(string request_id){
		yield return StartCoroutine(GetRequestedBodyAsset(request_id));
		// The bundle is kept only when it is the user's current body; any other is unloaded once
		// loaded.
		if(request_id != usuario.custom_body && last_cached_body_asset)
			last_cached_body_asset.Unload(false);
	}

	public virtual IEnumerator GetRequestedBodyAsset(string request_id){
		AssetBundle bee_asset = null;
		// Waits for any other request to finish, then takes the lock by storing its own id.
		for(;requesting_bodyasset!=string.Empty;)
			yield return null;
		requesting_bodyasset = request_id;
		// pre-erase whatever wasnt requested
		last_cached_body_asset = null;
		// Switching to a new custom body drops the old bundle so only one user body stays loaded.
		if(request_id == usuario.custom_body && user_body_asset_cached != usuario.custom_body){
			if(usuario.body_asset){
				usuario.body_asset.Unload(false);
				Destroy(usuario.body_asset);
				usuario.body_asset = null;
			}
			user_body_asset_cached = request_id;
		}
		//check what was requested
		if(usuario.body_asset && user_body_asset_cached == request_id)
			bee_asset = usuario.body_asset;

		if(!bee_asset && cached_body_assets.Contains(request_id))
			bee_asset = cached_body_assets[request_id] as AssetBundle;

		// if the asset still isnt loaded
		if(!bee_asset){
			string file_bundle = Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/"+request_id+"_bundle.unity3d";
			// if is a custom and its in OS GB
			if(System.IO.File.Exists(file_bundle)){
				WWW www = new WWW("file:///"+file_bundle);
				yield return www;
				// Checked again after the yield, because usuario.body_asset may have been set
				// while waiting.
				if(user_body_asset_cached == request_id && usuario.body_asset)
					bee_asset = usuario.body_asset;
				else
					bee_asset = www.assetBundle;
			}

			if(!bee_asset){
				TextAsset bundle_bytes = (TextAsset)Resources.Load("Bees" + "Android" + "/bee_sheets/" + request_id + "_bundle", typeof(TextAsset));
				if(bundle_bytes){
					// Bundles shipped in Resources as TextAssets are built from their bytes.
					AssetBundleCreateRequest wait = AssetBundle.CreateFromMemory(bundle_bytes.bytes);
					yield return wait;
					if(user_body_asset_cached == request_id && usuario.body_asset)
						bee_asset = usuario.body_asset;
					else
						bee_asset = wait.assetBundle;
				}
			}

		}

		// The result is handed back through this field; callers read it right after this coroutine
		// completes.
		last_cached_body_asset = bee_asset;
		if(request_id == usuario.custom_body){ // if needed store the current used skin
			user_body_asset_cached = usuario.custom_body;
			usuario.body_asset = last_cached_body_asset;
		}
		// Releases the lock for the next waiting request.
		requesting_bodyasset = string.Empty;
	}


	/// <summary>
	/// Holds the texture produced by the most recent RequestBodyImg call.
	/// </summary>
	public virtual Texture2D GetLastLoadedCustom(){
		return last_loaded_customimg;
	}

	/// <summary>
	/// The RequestBody wrappers each pick the texture name used for one kind of body picture.
	/// </summary>
	public virtual IEnumerator RequestBodyThumb(string request_id){
		yield return StartCoroutine(RequestBodyImg(request_id,"p_custombee_thumb"));
	}

	public virtual IEnumerator RequestBodyStatus(string request_id){
		yield return StartCoroutine(RequestBodyImg(request_id,"m_status_bee"));
	}

	public virtual IEnumerator RequestBodyRank(string request_id){
		yield return StartCoroutine(RequestBodyImg(request_id,"menu_end_bee"));
	}

	public virtual IEnumerator RequestBodyName(string request_id){
		yield return StartCoroutine(RequestBodyImg(request_id,"name_custombee"));
	}

	public virtual IEnumerator RequestBodyImg(string request_id, string img){
		// One image request at a time; the lock is released at the end.
		for(;requesting_bodyimg!=string.Empty;)
			yield return null;
		requesting_bodyimg = request_id;

		Texture2D asset = null;
		if(asset)
			last_loaded_customimg = asset;
		else if(asset)
			last_loaded_customimg = asset;
		else{
			// A PNG cached earlier beside the bundle is tried first.
			WWW www = new WWW("file:///"+Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/"+request_id+"_"+img+".png");
			yield return www;
			if(www != null && string.IsNullOrEmpty(www.error)){
				last_loaded_customimg = www.texture;
			}
			else{
				AssetBundle bee_asset = null;
				// If there is no cached PNG, the texture is taken from the bundle and written as a
				// PNG so the next request can use the file.
				yield return StartCoroutine(GetRequestedBodyAsset(request_id));
				bee_asset = last_cached_body_asset;
				if(bee_asset){
					last_loaded_customimg = (Texture2D)bee_asset.Load(img, typeof(Texture2D));
					string file_cache_img = Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/"+request_id+"_"+img+".png";
					if(!System.IO.File.Exists(file_cache_img) && last_loaded_customimg){
						System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/bodies/"+folder_version+"/");
						System.IO.File.WriteAllBytes(file_cache_img, last_loaded_customimg.EncodeToPNG());
					}
					// The bundle is unloaded unless it is the user's active body, which must stay
					// loaded.
					if(bee_asset != usuario.body_asset){
						bee_asset.Unload(false);
						Destroy(bee_asset);
					}
				}
				else
					last_loaded_customimg = (Texture2D)Resources.Load("Bees/"+"bee_sheets/"+request_id+"/"+img, typeof(Texture2D));
			}
			// Clamp stops the edges from wrapping when the texture is drawn.
			if(last_loaded_customimg)
				last_loaded_customimg.wrapMode = TextureWrapMode.Clamp;
		}
		requesting_bodyimg = string.Empty;
	}

}
