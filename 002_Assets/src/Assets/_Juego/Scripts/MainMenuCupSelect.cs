/*
 * Drives the main menu's cup and difficulty selection screen. On enable it starts a coroutine
 * chain. First it gathers the icon and name texture for each cup, from serialized arrays,
 * Resources bundles or asset bundle files under persistentDataPath, sometimes after a download
 * check. Next it clones template icons into two scroll strips, and only then sets initiaded so
 * Update may run. Each frame Update calls a normal or infinite mode routine that reads the strips'
 * selection, greys out locked cups, switches the accept button and star icons, and refreshes the
 * records strip once the cup strip stops. The two modes keep separate selection and ranking
 * fields.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

[System.Serializable]
public class MainMenuCupSelect : MonoBehaviour {
	/// <summary>
	/// Serialized textures for the cups that ship with the scene. loadTextureCups swaps each entry
	/// of cup_names_tex in place for its localized version when one exists in Resources.
	/// </summary>
	public Texture2D[] cup_icons_tex, cup_names_tex;
	/// <summary>
	/// Per-cup icon and name textures actually shown, sized by the cup count that loadTextureCups
	/// settles on. Every index used by the strips, the cup name and the records icon points into
	/// these arrays, not into the serialized ones.
	/// </summary>
	private Texture2D[] cup_icons_tex_tmp = null, cup_names_tex_tmp = null;
	/// <summary>
	/// Index 0 is the accept button label texture in normal mode, index 1 in infinite mode.
	/// </summary>
	public Texture2D[] botones_comenzar;
	/// <summary>
	/// Placed on a cup's lock overlay when the cup is level-locked.
	/// </summary>
	public Texture2D lock_lvl_img;
	/// <summary>
	/// Placed on the lock overlay in infinite mode when the cup is coin-locked.
	/// </summary>
	public Texture2D lock_coin_img;
	private LocalInfo info;
	private MainMenu mainMenu;
	
	/// <summary>
	/// Scroll strips whose last_selected gives the chosen cup and difficulty index each frame.
	/// </summary>
	private MenuScrollStrip cup_strip, diff_strip;
	private GameObject cup_name;
	private GameObject[] cup_icons, diff_icons;
	private GameObject cup_starL, cup_starR;
	private GameObject accept_button;
	
    /// <summary>
    /// World-unit spacing between cloned icons. The same value is passed to each strip as
    /// item_dist, so the icon layout and the strip's snapping agree.
    /// </summary>
    private float cup_x_dist = 3.3f, diff_x_dist = 3.6f;
	/// <summary>
	/// Normal mode selection. It stays -1 until init copies the saved selection from info.usuario,
	/// and Update refreshes it from the strips afterwards.
	/// </summary>
	private int last_cup_selected = -1, last_difficult_selected = -1;
	/// <summary>
	/// Infinite mode selection, kept apart so that switching modes does not overwrite the other
	/// mode's choice.
	/// </summary>
	private int last_cup_selected_InfMod = -1, last_difficult_selected_InfMod = -1;
    /// <summary>
    /// Set on each enable and cleared by UpdateRankingStrip, so the records strip is rebuilt once
    /// even if the selection matches what it last showed.
    /// </summary>
    private bool forceUpdate = false;

    private PlayerItemsDisplay player_item_display;

    /// <summary>
    /// Stays false while the coroutines load and build, so Update and the per-mode routines never
    /// touch icons that do not exist yet.
    /// </summary>
    private bool initiaded = false;
		
    private Ray ray;
	private Vector3 initial_touch;
    /// <summary>
    /// Running length of the current drag path. It starts high and is reset to 0 only when a press
    /// on the cup strip begins near the screen centre.
    /// </summary>
    private float finger_dist = 9999;
	/// <summary>
	/// Collider hit when the current press began. It is kept only if it is the cup strip and
	/// cleared when every touch and the mouse button are released.
	/// </summary>
	private GameObject press_object = null;
	
   	public void Awake(){
		// Both objects are looked up by scene name, so the component depends on objects named
		// LocalInfo and Menu Principal being present before Awake.
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		mainMenu = (MainMenu) GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
		
		accept_button = transform.FindChild("bt_accept").gameObject;
		
		// Scales the button's height by the camera's orthographic size relative to 7.5. For
		// example, y = -6 with size 10 gives -8, which keeps the button at the same fraction of
		// the screen height.
		float new_scale = accept_button.transform.position.y*(Camera.mainCamera.orthographicSize/7.5f);
		accept_button.transform.position = new Vector3(accept_button.transform.position.x,new_scale,accept_button.transform.position.z);
   	}
	
	/// <summary>
	/// When true, Update and both per-mode routines skip all work, freezing the selection screen.
	/// </summary>
	public bool stopUpdate = false;
	
	/// <summary>
	/// Cup and difficulty the records strip is currently built for. UpdateRankingStrip compares
	/// these with the live selection to decide whether to rebuild.
	/// </summary>
	private int current_ranking_cup = -1, current_ranking_diff = -1;
	private int current_ranking_cup_InfMod = -1, current_ranking_diff_InfMod = -1;
	
	/// <summary>
	/// Clones of the ranking_race_info template, one per race of the selected cup. They are
	/// destroyed before each rebuild.
	/// </summary>
	private GameObject[] race_infos;
	
	/// <summary>
	/// Decides how many cups to offer and fills the per-cup texture arrays. It also sets the accept
	/// button's label for the current mode. It must finish before constructCups, which sizes its
	/// icon array from these results.
	/// </summary>
	private IEnumerator loadTextureCups(){
		// Replaces each name texture with the one for info.idioma when Resources holds it,
		// otherwise keeps the serialized one.
		for(int i=0; i<cup_names_tex.Length; i++){
			Texture2D tmp_cup_name_tex = (Texture2D) Resources.Load("Localization/"+info.idioma+"/"+cup_names_tex[i].name+"_"+info.idioma, typeof(Texture2D));
			if(tmp_cup_name_tex)cup_names_tex[i] = tmp_cup_name_tex;
		}
		
		// Default cup count, used in normal mode until the first race of the first cup has a
		// recorded time, and whenever no download check raises it.
		int limit = 7;
		if(info.infinite_mode){			
			// When every infinite mode cup is already local, the full list is used at once.
			// Otherwise a download check runs first if tieneInternet(false) reports a connection.
			// Either way the full length is used.
			if(info.HasAllCupsInfModInLocal()){
				limit = info.jetbee_cups_InfMod.Length;
				info.DLCinstalados = info.DLCpendientes;
			}else{
				if(info.tieneInternet(false))yield return StartCoroutine(info.CheckCupsInfModDownload());
				else info.DLCinstalados = info.DLCpendientes;
				
				limit = info.jetbee_cups_InfMod.Length;
			}
		}else if(info.jetbee_cups[0].races[0].best_time > 0){
			if(info.HasAllCupsInLocal()){
				limit = info.jetbee_cups.Length;
				info.DLCinstalados = info.DLCpendientes;
			}else{
				// Without a connection the limit stays at 7. With one, the download check and the
				// race icon reload both finish before the limit is raised.
				if(info.tieneInternet(false)){
					yield return StartCoroutine(info.CheckCupsDownload());
					yield return StartCoroutine(mainMenu.load_race_icons_tex());
					
					limit = info.jetbee_cups.Length;
				}else info.DLCinstalados = info.DLCpendientes;
			}
		}
		
		// Slots whose texture cannot be loaded below stay null.
		cup_icons_tex_tmp = new Texture2D[limit];
		cup_names_tex_tmp = new Texture2D[limit];
		
		object cup_path = null;
		WWW www = null;
		AssetBundle bundle = null;
		
		
		for(int i=0; i<cup_icons_tex_tmp.Length; i++){
			if(info.infinite_mode){
				// Infinite mode cups are numbered from 1 in their file names, so index i reads
				// InfiniteCup-(i+1). A missing file leaves that slot null.
				cup_path = Application.persistentDataPath + "/asset_bundles/Niveles/" + info.folder_version + "/ModoInfinito/InfiniteCup-" + (i+1) + ".unity3d";
				if(File.Exists((string) cup_path)){
					www = new WWW( "file:///" + cup_path );
					yield return www;
						bundle = www.assetBundle;
						// Each bundle is expected to hold a texture named m_main_cup. The name
						// texture is looked up per language first and falls back to the unsuffixed
						// asset.
						cup_icons_tex_tmp[i] = (Texture2D)bundle.Load("m_main_cup", typeof(Texture2D));
						cup_names_tex_tmp[i] = (Texture2D)bundle.Load("m_main_cup_name_"+info.idioma, typeof(Texture2D));
						if(!cup_names_tex_tmp[i]) cup_names_tex_tmp[i] = (Texture2D)bundle.Load("m_main_cup_name", typeof(Texture2D));			
						// Unload(false) frees the bundle itself but keeps the textures already
						// loaded from it, so the arrays stay valid.
						bundle.Unload(false);
				}
			}else{
				// Cups covered by the serialized arrays reuse those textures. Only higher indices
				// are read from bundles.
				if(cup_icons_tex.Length>i){
					cup_icons_tex_tmp[i] = cup_icons_tex[i];
					cup_names_tex_tmp[i] = cup_names_tex[i];
				}else{
					if(info.IsCupInLocal(i)){
						// A bundle packed in Resources takes priority. The file in
						// persistentDataPath is tried only when that TextAsset is absent.
						TextAsset textAsset = (TextAsset)Resources.Load("levelsAndroid/Cup-"+i+"_bundle", typeof(TextAsset));
						if(textAsset){
						    AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(textAsset.bytes);
						    yield return request;
							bundle = request.assetBundle;
						}else{
							cup_path = Application.persistentDataPath + "/asset_bundles/Niveles/" + info.folder_version + "/Cup-" + i + ".unity3d";
							if(File.Exists((string) cup_path)){
								www = new WWW( "file:///" + cup_path );
								yield return www;
									bundle = www.assetBundle;
							}
						}
						
						cup_icons_tex_tmp[i] = (Texture2D)bundle.Load("m_main_cup", typeof(Texture2D));
						
						cup_names_tex_tmp[i] = (Texture2D)bundle.Load("m_main_cup_name_"+info.idioma, typeof(Texture2D));
						if(!cup_names_tex_tmp[i]) cup_names_tex_tmp[i] = (Texture2D)bundle.Load("m_main_cup_name", typeof(Texture2D));			
						bundle.Unload(false);
					}
				}
			}
		}
		// Releases assets nothing references any more, such as unused serialized name textures
		// replaced by localized ones.
		yield return Resources.UnloadUnusedAssets();
		
		// The banderitas child's z is set to -1000 in infinite mode and to -2.01 in normal mode.
		float accept_button_height = (info.infinite_mode)?-1000:-2.01f;
		
		accept_button.transform.FindChild("banderitas").position = new Vector3(accept_button.transform.FindChild("banderitas").position.x,accept_button.transform.FindChild("banderitas").position.y,accept_button_height);
		accept_button.transform.FindChild("bt_accept_text").renderer.material.mainTexture = (info.infinite_mode)?botones_comenzar[1]:botones_comenzar[0];
      	((Localization)accept_button.transform.FindChild("bt_accept_text").GetComponent(typeof(Localization))).Awake();
		yield break;
   	}
	
	/// <summary>
	/// Clones the cup icon template once per loaded cup and the difficulty icon template once per
	/// difficulty. Each clone is moved right by the spacing times its index, so with cup_x_dist 3.3
	/// the third cup sits 6.6 units right of the template.
	/// </summary>
	private IEnumerator constructCups(){
		cup_icons = new GameObject[cup_icons_tex_tmp.Length];
		GameObject tmp = transform.FindChild("mainmenu_cup_info/mainmenu_cup_strip/mainmenu_cup_icon").gameObject;
		
		for(int i=0; i<cup_icons.Length; i++){
			cup_icons[i] = (GameObject)Instantiate(tmp);
			
			cup_icons[i].transform.parent = tmp.transform.parent;
			cup_icons[i].transform.position = tmp.transform.position;
			cup_icons[i].transform.localScale = tmp.transform.localScale;
			cup_icons[i].renderer.material.mainTexture = cup_icons_tex_tmp[i];
			
			cup_icons[i].transform.position = new Vector3(cup_icons[i].transform.position.x + cup_x_dist*i, cup_icons[i].transform.position.y, cup_icons[i].transform.position.z);
		}
		
		// Difficulty icons are built from mainMenu.difficulties_tex, which must have at least
		// info.numdificulties entries.
		diff_icons = new GameObject[info.numdificulties];
		tmp = transform.FindChild("mainmenu_difficult_info/mainmenu_difficult_strip/mainmenu_difficult_icon").gameObject;
		
		
		for(int i=0; i<diff_icons.Length; i++){
			diff_icons[i] = (GameObject)Instantiate(tmp);
			
			diff_icons[i].transform.parent = tmp.transform.parent;
			diff_icons[i].transform.position = tmp.transform.position;
			diff_icons[i].transform.localScale = tmp.transform.localScale;
			
			// Each clone gets its own material copy, so giving it a texture does not change the
			// template or the other icons.
			Material clone_mat = new Material(tmp.renderer.material);
			
			// Uses the localized texture for info.idioma when Resources has one, otherwise the
			// default texture from mainMenu.
			if(Resources.Load("Localization/"+info.idioma+"/"+mainMenu.difficulties_tex[i].name+"_"+info.idioma)) clone_mat.mainTexture = (Texture2D) Resources.Load("Localization/"+info.idioma+"/"+mainMenu.difficulties_tex[i].name+"_"+info.idioma, typeof(Texture2D));
			else clone_mat.mainTexture = mainMenu.difficulties_tex[i];
			
			diff_icons[i].renderer.material = clone_mat;
			
			diff_icons[i].transform.position = new Vector3(diff_icons[i].transform.position.x + diff_x_dist*i, diff_icons[i].transform.position.y, diff_icons[i].transform.position.z);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Runs on every activation. It tears down the previous cup icons and starts init again, so the
	/// screen reflects the current mode and any newly loaded cups.
	/// </summary>
	public void OnEnable(){
		// The infinite mode background is shown only when info.infinite_mode is set.
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("FondoMenuInfinito").gameObject, info.infinite_mode?true:false);
		
		if(cup_icons != null){
			// Old clones are destroyed because constructCups always makes a fresh set. Keeping
			// them would leave duplicates stacked on the strip.
			for(short i=0; i < cup_icons.Length; i++)Destroy(cup_icons[i]); 
		}
		forceUpdate = true;
		// Reuses an existing PlayerItemsDisplay when there is one. Otherwise it loads the prefab,
		// parents it to the main camera, and places it 1.56 units below the top edge of the
		// orthographic view.
		player_item_display = (PlayerItemsDisplay) FindObjectOfType(typeof(PlayerItemsDisplay));
        if(!player_item_display){
        	GameObject display_ui = Instantiate (Resources.Load("PlayerItemsDisplay")) as GameObject;
        	display_ui.transform.parent = Camera.main.transform;
        	display_ui.transform.localPosition = new Vector3(5,((Camera)Camera.main.transform.GetComponent(typeof(Camera))).orthographicSize-1.56f,1);
            display_ui.name = "PlayerItemsDisplay";

        	player_item_display = (PlayerItemsDisplay) display_ui.GetComponent(typeof(PlayerItemsDisplay));
        }

        StartCoroutine(init());
   	}

    /// <summary>
    /// Clears initiaded first so Update stops during the rebuild. The two loading coroutines are
    /// then awaited in order, because constructCups reads the arrays loadTextureCups fills.
    /// </summary>
    private IEnumerator init(){
        initiaded = false;

        yield return StartCoroutine(loadTextureCups());
        yield return StartCoroutine(constructCups());
                
        // Both strip backgrounds are stretched to twice limit_w so they span the camera's width.
        float new_scale = ((CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu))).limit_w;
    	
        Transform main_down = transform.FindChild("mainmenu_cup_info/select_cup_strip_bg");
    	main_down.localScale = new Vector3(new_scale*2,main_down.localScale.y,main_down.localScale.z);
    	
        main_down = transform.FindChild("mainmenu_difficult_info/select_difficult_strip_bg");
    	main_down.localScale = new Vector3(new_scale*2,main_down.localScale.y,main_down.localScale.z);
    	
		// Layout and lock state are set only if both lookups from Awake succeeded. initiaded is
		// still set either way.
		if(info && mainMenu){
			Transform cup_info = transform.FindChild("mainmenu_cup_info");
			cup_name = cup_info.FindChild("mainmenu_cup_name").gameObject;
			
			cup_starL = cup_info.FindChild("mainmenu_cup_starL").gameObject;
			cup_starR = cup_info.FindChild("mainmenu_cup_starR").gameObject;
			
			cup_strip = (MenuScrollStrip) GameObject.Find("mainmenu_cup_strip").GetComponent(typeof(MenuScrollStrip));
			cup_strip.item_dist = cup_x_dist;
			// The strip needs the item count before GoTo, so the saved selection can be reached.
			// The saved index comes from info.usuario for the active mode.
			cup_strip.SetItemCount(cup_icons.Length);
			if(info.infinite_mode)last_cup_selected_InfMod = info.usuario.last_cup_selected_infinite_mode; else last_cup_selected = info.usuario.last_cup_selected;
			cup_strip.GoTo((!info.infinite_mode)?last_cup_selected:last_cup_selected_InfMod, true);
			
			diff_strip = (MenuScrollStrip) GameObject.Find("mainmenu_difficult_strip").GetComponent(typeof(MenuScrollStrip));
			diff_strip.item_dist = diff_x_dist;
			diff_strip.SetItemCount(info.numdificulties);
			if(info.infinite_mode)last_difficult_selected_InfMod = info.usuario.last_difficult_selected_infinite_mode; else last_difficult_selected = info.usuario.last_difficult_selected;
			diff_strip.GoTo((!info.infinite_mode)?last_difficult_selected:last_difficult_selected_InfMod, true);

			// Templates are hidden once cloned, so only the clones appear on the strips.
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_cup_info/mainmenu_cup_strip/mainmenu_cup_icon").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_difficult_info/mainmenu_difficult_strip/mainmenu_difficult_icon").gameObject, false);
			
			// Puts the records strip's bottom edge 0.66 above the bottom of the view. For example,
			// size 7.5 and a body y scale of 3 give y = -7.5 + 1.5 + 0.66 = -5.34.
			new_scale = (-Camera.main.orthographicSize)+transform.FindChild("records_info_strip/record_strip_border_body").localScale.y*0.5f+0.66f;
			Vector3 tmp_vec = transform.FindChild("records_info_strip").position;
			tmp_vec.y = new_scale;
			
			transform.FindChild("records_info_strip").position = tmp_vec;
			
			GameObject coin_lock_icon = null;
			GameObject lvl_lock_icon;
			bool bCupLocked;
			// Runs the same per-cup pass as the per-frame routines once, so the first frame after
			// loading already shows correct sizes and locks.
			for(int i = 0; i < cup_icons.Length; i++){
                // Icons shrink as they move off centre. At x = 0 the factor is 1, at |x| = 1.25 it
                // is 0.875, and from |x| = 2.5 on it is 0.75. Multiplied by 4, the scale ranges
                // from 4 down to 3.
                float this_scale = Mathf.Lerp(1, 0.75f, Mathf.Clamp01(Mathf.Abs(cup_icons[i].transform.position.x) / 2.5f));
                cup_icons[i].transform.localScale = 4 * new Vector3(this_scale, this_scale, this_scale);
                cup_icons[i].transform.rotation = Quaternion.identity;
                
                coin_lock_icon = cup_icons[i].transform.FindChild("mainmenu_cup_icon_coin_lock").gameObject;
                lvl_lock_icon = cup_icons[i].transform.FindChild("mainmenu_cup_icon_lvl_lock").gameObject;

				LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, false);

				bool mostrar_coin_lock_icon;
				bCupLocked = false;
				if(info.infinite_mode){
					// Unlocked cups are bits of an int indexed by i&31. Cup 3 tests mask 8, and
					// indices above 31 wrap around onto the low bits.
					if(info.jetbee_cups_InfMod[i].coin_block > 0 && (info.usuario.unlocked_cups_infinite_mode & (1 << (i&31))) == 0){
					 	bCupLocked = true;
						LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, true);
						lvl_lock_icon.renderer.material.mainTexture = lock_coin_img;
						(lvl_lock_icon.transform.FindChild("mainmenu_cup_icon_lvl_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = "";
						(coin_lock_icon.transform.FindChild("mainmenu_cup_icon_coin_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block.ToString("000");
					}
					mostrar_coin_lock_icon = bCupLocked && info.jetbee_cups_InfMod[i].coin_block > 0 && i == last_cup_selected_InfMod;
				}else{
	                // A coin lock takes priority. The level lock, which depends on the selected
	                // difficulty, is checked only when the cup is not coin-locked.
	                if(info.jetbee_cups[i].coin_block > 0 && (info.usuario.unlocked_cups & (1 << (i&31))) == 0) bCupLocked = true;
					else if(info.CupLockedLevel(i,last_difficult_selected) > info.usuario.level){
					 	bCupLocked = true;
						LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, true);
						lvl_lock_icon.renderer.material.mainTexture = lock_lvl_img;
						(lvl_lock_icon.transform.FindChild("mainmenu_cup_icon_lvl_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = info.CupLockedLevel(i,last_difficult_selected).ToString("00");
					}
					mostrar_coin_lock_icon = bCupLocked && info.jetbee_cups[i].coin_block > 0 && i == last_cup_selected;
				}
				LocalInfo.MutantSetActiveRecursively(coin_lock_icon, mostrar_coin_lock_icon);
				// Reassigned on each pass, so after the loop it holds the value from the last cup.
				// The selected-cup block below sets it again when that cup is locked.
				player_item_display.bForceShowCoins = mostrar_coin_lock_icon;

				// Locked cups are drawn almost greyscale and partly transparent through the
				// material's _Saturation and _Alpha properties.
				if(bCupLocked){
					cup_icons[i].renderer.material.SetFloat("_Saturation", 0.05f);
					cup_icons[i].renderer.material.SetFloat("_Alpha", 0.7f);
				}else{
					cup_icons[i].renderer.material.SetFloat("_Saturation", 1);
					cup_icons[i].renderer.material.SetFloat("_Alpha", 1);
				}
			}
			
			cup_name.renderer.material.mainTexture = cup_names_tex_tmp[(!info.infinite_mode)?last_cup_selected:last_cup_selected_InfMod];
			// Recomputes the lock state for just the selected cup under the active mode's rules.
			// It drives the stars, the accept button and the coin counter.
			bCupLocked = (!info.infinite_mode && info.jetbee_cups[last_cup_selected].coin_block > 0 && (info.usuario.unlocked_cups & (1 << (last_cup_selected&31))) == 0) || (!info.infinite_mode && info.CupLockedLevel(last_cup_selected,last_difficult_selected) > info.usuario.level) || (info.infinite_mode && info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block > 0 && (info.usuario.unlocked_cups_infinite_mode & (1 << (last_cup_selected_InfMod&31))) == 0);
			if(bCupLocked){
				// Locked cups show stars_tex[3] beside the name at a smaller, non-square scale,
				// and the stars stop rotating.
				cup_starL.renderer.material.mainTexture = mainMenu.stars_tex[3];
				cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, cup_name.transform.position.y, cup_starL.transform.position.z);
				cup_starL.transform.localScale = new Vector3(0.640625f,0.796875f,1);
				
                cup_starL.transform.rotation = Quaternion.identity;
				
				cup_starR.renderer.material.mainTexture = mainMenu.stars_tex[3];
				cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, cup_name.transform.position.y, cup_starR.transform.position.z);
				cup_starR.transform.localScale = new Vector3(0.640625f,0.796875f,1);
				
                cup_starR.transform.rotation = Quaternion.identity;
				
				// No empezar
				LocalInfo.MutantSetActiveRecursively(accept_button, false);
				// Coin prices are shown as three digits, so 25 appears as 025.
				if((!info.infinite_mode && info.jetbee_cups[last_cup_selected].coin_block > 0) || (info.infinite_mode && info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block > 0)){
					LocalInfo.MutantSetActiveRecursively(coin_lock_icon, true);
					player_item_display.bForceShowCoins = true;
					(coin_lock_icon.transform.FindChild("mainmenu_cup_icon_coin_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = (!info.infinite_mode)?(info.jetbee_cups[last_cup_selected].coin_block.ToString("000")):(info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block.ToString("000"));
				}else{
					LocalInfo.MutantSetActiveRecursively(coin_lock_icon, false);
					player_item_display.bForceShowCoins = false;
				}
			}else{
				if(!info.infinite_mode){
					// best_pos stores one digit per difficulty, with difficulty 0 in the ones
					// place. For best_pos 312, difficulty 0 gives 2, difficulty 1 gives 1 and
					// difficulty 2 gives 3. A digit of 0 means no result, and a digit d shows
					// stars_tex[d-1].
					float best_star = Mathf.Floor(info.jetbee_cups[last_cup_selected].best_pos / Mathf.Pow(10, last_difficult_selected))%10;
					if(best_star > 0){
						cup_starL.renderer.material.mainTexture = mainMenu.stars_tex[(int)(best_star-1)];
						cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, cup_name.transform.position.y, cup_starL.transform.position.z);
						cup_starL.transform.localScale = new Vector3(1,1,1);
					
						cup_starR.renderer.material.mainTexture = mainMenu.stars_tex[(int)(best_star-1)];
						cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, cup_name.transform.position.y, cup_starR.transform.position.z);
						cup_starR.transform.localScale = new Vector3(1,1,1);
					}else{
						// With no result, both stars are moved to y = -20.
						cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, -20, cup_starL.transform.position.z);
						cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, -20, cup_starR.transform.position.z);
					}
					// The two stars spin at 120 degrees per second in opposite directions, scaled
					// by frame time.
					cup_starL.transform.Rotate(Vector3.forward*120*Time.deltaTime);
					cup_starR.transform.Rotate(-Vector3.forward*120*Time.deltaTime);						
				}else{
					cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, -20, cup_starL.transform.position.z);
					cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, -20, cup_starR.transform.position.z);
				}
				LocalInfo.MutantSetActiveRecursively(accept_button, true);
			}
	    }

        // Only from this point can Update and the per-mode routines run.
        initiaded = true;
         
        StartCoroutine(info.loadingScreen("", "Blanco"));
   	}
	
	/// <summary>
	/// Per-frame normal mode refresh. It redraws icon scale and lock state, then the selected cup's
	/// name, stars and accept button, then reads the new selection from the strips. The drawing
	/// therefore uses the selection read on the previous frame.
	/// </summary>
	private void UpdateNormalMode(){
		if(initiaded && !stopUpdate){
			GameObject coin_lock_icon = null;
			GameObject lvl_lock_icon;
			bool bCupLocked;
			
			for(int i = 0; i < cup_icons.Length; i++){
                float this_scale = Mathf.Lerp(1, 0.75f, Mathf.Clamp01(Mathf.Abs(cup_icons[i].transform.position.x) / 2.5f));
                cup_icons[i].transform.localScale = 4 * new Vector3(this_scale, this_scale, this_scale);
                cup_icons[i].transform.rotation = Quaternion.identity;
                
                coin_lock_icon = cup_icons[i].transform.FindChild("mainmenu_cup_icon_coin_lock").gameObject;
                lvl_lock_icon = cup_icons[i].transform.FindChild("mainmenu_cup_icon_lvl_lock").gameObject;

				LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, false);

				bool mostrar_coin_lock_icon;
				bCupLocked = false;
				if(info.jetbee_cups[i].coin_block > 0 && (info.usuario.unlocked_cups & (1 << (i&31))) == 0) bCupLocked = true;
				else if(info.CupLockedLevel(i,last_difficult_selected) > info.usuario.level){
				 	bCupLocked = true;
					LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, true);
					// The required level is written as two digits, so level 7 shows as 07.
					lvl_lock_icon.renderer.material.mainTexture = lock_lvl_img;
					(lvl_lock_icon.transform.FindChild("mainmenu_cup_icon_lvl_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = info.CupLockedLevel(i,last_difficult_selected).ToString("00");
				}
				mostrar_coin_lock_icon = bCupLocked && info.jetbee_cups[i].coin_block > 0 && i == last_cup_selected;

				LocalInfo.MutantSetActiveRecursively(coin_lock_icon, mostrar_coin_lock_icon);
				player_item_display.bForceShowCoins = mostrar_coin_lock_icon;

				if(bCupLocked){
					cup_icons[i].renderer.material.SetFloat("_Saturation", 0.05f);
					cup_icons[i].renderer.material.SetFloat("_Alpha", 0.7f);
				}else{
					cup_icons[i].renderer.material.SetFloat("_Saturation", 1);
					cup_icons[i].renderer.material.SetFloat("_Alpha", 1);
				}
			}
			
			// The name shown is indexed by the normal mode selection, which must lie within
			// cup_names_tex_tmp.
			cup_name.renderer.material.mainTexture = cup_names_tex_tmp[last_cup_selected];
			bCupLocked = (info.jetbee_cups[last_cup_selected].coin_block > 0 && (info.usuario.unlocked_cups & (1 << (last_cup_selected&31))) == 0) || (info.CupLockedLevel(last_cup_selected,last_difficult_selected) > info.usuario.level);
			if(bCupLocked){
				cup_starL.renderer.material.mainTexture = mainMenu.stars_tex[3];
				cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, cup_name.transform.position.y, cup_starL.transform.position.z);
				cup_starL.transform.localScale = new Vector3(0.640625f,0.796875f,1);
                cup_starL.transform.rotation = Quaternion.identity;
				
				cup_starR.renderer.material.mainTexture = mainMenu.stars_tex[3];
				cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, cup_name.transform.position.y, cup_starR.transform.position.z);
				cup_starR.transform.localScale = new Vector3(0.640625f,0.796875f,1);
                cup_starR.transform.rotation = Quaternion.identity;
				
				// No empezar
				LocalInfo.MutantSetActiveRecursively(accept_button, false);
				if(info.jetbee_cups[last_cup_selected].coin_block > 0){
					// Fetches the coin lock overlay of the selected cup itself, since the loop
					// left coin_lock_icon pointing at the last cup's overlay.
					coin_lock_icon = cup_icons[last_cup_selected].transform.FindChild("mainmenu_cup_icon_coin_lock").gameObject;
					LocalInfo.MutantSetActiveRecursively(coin_lock_icon, true);
					player_item_display.bForceShowCoins = true;
					(coin_lock_icon.transform.FindChild("mainmenu_cup_icon_coin_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = info.jetbee_cups[last_cup_selected].coin_block.ToString("000");
				}else{
					LocalInfo.MutantSetActiveRecursively(coin_lock_icon, false);
					player_item_display.bForceShowCoins = false;
				}			
			}else{
				float best_star = Mathf.Floor(info.jetbee_cups[last_cup_selected].best_pos / Mathf.Pow(10, last_difficult_selected))%10;
				if(best_star > 0){
					cup_starL.renderer.material.mainTexture = mainMenu.stars_tex[(int)(best_star-1)];
					cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, cup_name.transform.position.y, cup_starL.transform.position.z);
					cup_starL.transform.localScale = new Vector3(1,1,1);
				
					cup_starR.renderer.material.mainTexture = mainMenu.stars_tex[(int)(best_star-1)];
					cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, cup_name.transform.position.y, cup_starR.transform.position.z);
					cup_starR.transform.localScale = new Vector3(1,1,1);
				}else{
					cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, -20, cup_starL.transform.position.z);
					cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, -20, cup_starR.transform.position.z);
				}
				cup_starL.transform.Rotate(Vector3.forward*120*Time.deltaTime);
				cup_starR.transform.Rotate(-Vector3.forward*120*Time.deltaTime);
				
				LocalInfo.MutantSetActiveRecursively(accept_button, true);
			}
			
			// The strips own the selection. These copies feed the getters, MostrarDedo and
			// UpdateRankingStrip.
			last_cup_selected = cup_strip.last_selected;
			last_difficult_selected = diff_strip.last_selected;
			
			MostrarDedo();
			
			// The wobble and the records refresh wait until the cup strip stops, so scrolling does
			// not rebuild the records on every passing cup.
			if(!cup_strip.IsInMovement()){
				// PingPong over 0..16, minus 8, swings the icon between -8 and +8 degrees at 80
				// degrees per second.
				if(!bCupLocked) cup_icons[last_cup_selected].transform.rotation = Quaternion.AngleAxis(Mathf.PingPong(Time.time*80,16)-8,Vector3.forward);

				// Started on every frame the strip is still, but UpdateRankingStrip does nothing
				// unless the selection changed or forceUpdate is set.
				StartCoroutine(UpdateRankingStrip());
			}
		}
	}
	
	/// <summary>
	/// Infinite mode version of the per-frame refresh. It checks only coin locks against the
	/// infinite mode bitmask, shows no stars for unlocked cups, and does not call MostrarDedo.
	/// </summary>
	private void UpdateInfiniteMode(){
		if(initiaded && !stopUpdate){
			GameObject coin_lock_icon = null;
			GameObject lvl_lock_icon;
			bool bCupLocked;
			
			for(int i=0; i<cup_icons.Length; i++){
                float this_scale = Mathf.Lerp(1,0.75f,Mathf.Clamp01(Mathf.Abs(cup_icons[i].transform.position.x)/2.5f));
                cup_icons[i].transform.localScale = 4 * new Vector3(this_scale,this_scale,this_scale);
                cup_icons[i].transform.rotation = Quaternion.identity;
                
                coin_lock_icon = cup_icons[i].transform.FindChild("mainmenu_cup_icon_coin_lock").gameObject;
                lvl_lock_icon = cup_icons[i].transform.FindChild("mainmenu_cup_icon_lvl_lock").gameObject;

				LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, false);

				bool mostrar_coin_lock_icon;
				bCupLocked = false;
				// Here the level lock overlay is only activated and keeps whatever texture it
				// already had, unlike in init.
				if(info.jetbee_cups_InfMod[i].coin_block > 0 && (info.usuario.unlocked_cups_infinite_mode & (1 << (i&31))) == 0){
				 	bCupLocked = true;
					LocalInfo.MutantSetActiveRecursively(lvl_lock_icon, true);
				}
				mostrar_coin_lock_icon = bCupLocked && info.jetbee_cups_InfMod[i].coin_block > 0 && i == last_cup_selected_InfMod;
				LocalInfo.MutantSetActiveRecursively(coin_lock_icon, mostrar_coin_lock_icon);
				player_item_display.bForceShowCoins = mostrar_coin_lock_icon;

				if(bCupLocked){
					cup_icons[i].renderer.material.SetFloat("_Saturation", 0.05f);
					cup_icons[i].renderer.material.SetFloat("_Alpha", 0.7f);
				}else{
					cup_icons[i].renderer.material.SetFloat("_Saturation", 1);
					cup_icons[i].renderer.material.SetFloat("_Alpha", 1);
				}
			}
			
			cup_name.renderer.material.mainTexture = cup_names_tex_tmp[last_cup_selected_InfMod];
			bCupLocked = (info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block > 0 && (info.usuario.unlocked_cups_infinite_mode & (1 << (last_cup_selected_InfMod&31))) == 0);
			if(bCupLocked){
				cup_starL.renderer.material.mainTexture = mainMenu.stars_tex[3];
				cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, cup_name.transform.position.y, cup_starL.transform.position.z);
				cup_starL.transform.localScale = new Vector3(0.640625f,0.796875f,1);
                cup_starL.transform.rotation = Quaternion.identity;
				
				cup_starR.renderer.material.mainTexture = mainMenu.stars_tex[3];
				cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, cup_name.transform.position.y, cup_starR.transform.position.z);
				cup_starR.transform.localScale = new Vector3(0.640625f,0.796875f,1);
                cup_starR.transform.rotation = Quaternion.identity;
				
				// No empezar
				LocalInfo.MutantSetActiveRecursively(accept_button, false);
				if(info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block > 0){
					coin_lock_icon = cup_icons[last_cup_selected_InfMod].transform.FindChild("mainmenu_cup_icon_coin_lock").gameObject;
					LocalInfo.MutantSetActiveRecursively(coin_lock_icon, true);
					player_item_display.bForceShowCoins = true;
					(coin_lock_icon.transform.FindChild("mainmenu_cup_icon_coin_lock_counter").gameObject.GetComponent("TextMesh") as TextMesh).text = info.jetbee_cups_InfMod[last_cup_selected_InfMod].coin_block.ToString("000");
				}else{
					LocalInfo.MutantSetActiveRecursively(coin_lock_icon, false);
					player_item_display.bForceShowCoins = false;
				}			
			}else{
				cup_starL.transform.position = new Vector3(cup_starL.transform.position.x, -20, cup_starL.transform.position.z);
				cup_starR.transform.position = new Vector3(cup_starR.transform.position.x, -20, cup_starR.transform.position.z);
				
				LocalInfo.MutantSetActiveRecursively(accept_button, true);
			}
			
			last_cup_selected_InfMod = cup_strip.last_selected;
			last_difficult_selected_InfMod = diff_strip.last_selected;
			
			if(!cup_strip.IsInMovement()){
				if(!bCupLocked) cup_icons[last_cup_selected_InfMod].transform.rotation = Quaternion.AngleAxis(Mathf.PingPong(Time.time*80,16)-8,Vector3.forward);

				StartCoroutine(UpdateRankingStrip());
			}
		}
	}
	
	/// <summary>
	/// Calls the routine for the active mode, then tracks presses on the cup strip. All of it is
	/// skipped until init completes or while stopUpdate is set.
	/// </summary>
	public void Update() {
		if(initiaded && !stopUpdate){
			if(!info.infinite_mode) UpdateNormalMode();
			else UpdateInfiniteMode();
        	
    		// A press ends only when there is no touch and the mouse button is up.
    		if(press_object && Input.touchCount == 0 && !Input.GetMouseButton(0)){
                press_object = null;
        	}
            
            RaycastHit hit = new RaycastHit();

    		// Single-touch input takes priority over the mouse. With multi-touch and no mouse
    		// button, the ray keeps its last value.
    		if(Input.touchCount == 1) ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
            else if(Input.GetMouseButton(0)) ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if(Input.touchCount == 1 || Input.GetMouseButton(0)){
                // Only the first frame of a press picks a target. A hit on anything other than the
                // cup strip is dropped at once.
                if(!press_object && Physics.Raycast(ray, out hit)){
                    press_object = hit.collider.gameObject;

                    if(press_object.name == "mainmenu_cup_strip"){
                        initial_touch = ray.GetPoint(10);
        				initial_touch.z = 0;
                        // The drag distance resets only for presses starting within 2 units of the
                        // centre. Any other press keeps adding to the old total.
                        if(Mathf.Abs(initial_touch.x) < 2) finger_dist = 0; 
                    }else press_object = null;
                }
            }

			if(Input.touchCount == 1 || Input.GetMouseButton(0)){
				// The pointer is projected to 10 units along the ray and flattened to z = 0. The
				// step from the previous point is added, so finger_dist sums the path length, not
				// the straight-line offset.
				Vector3 dist = ray.GetPoint(10);
				dist.z = 0;
				finger_dist += Vector3.Distance(dist,initial_touch);
				
				initial_touch = dist;
			}
        }
   	}

    /// <summary>
    /// Rebuilds the records strip below the selectors for the selected cup and difficulty. It runs
    /// only when the selection differs from what is shown or forceUpdate is set. In normal mode it
    /// may yield until the needed race icons have loaded.
    /// </summary>
    public IEnumerator UpdateRankingStrip() {
    	if(info.infinite_mode){
			if(forceUpdate || current_ranking_cup_InfMod != last_cup_selected_InfMod || current_ranking_diff_InfMod != last_difficult_selected_InfMod){
				current_ranking_cup_InfMod = last_cup_selected_InfMod;
				current_ranking_diff_InfMod = last_difficult_selected_InfMod;
				
	    		// Infinite mode shows only the cup icon and the cup info tab, with no per-race
	    		// items.
	    		transform.FindChild("records_info_strip/record_cup_icon").renderer.material.mainTexture = cup_icons_tex_tmp[last_cup_selected_InfMod];
	    		
                ((MenuCupInfoRecords) transform.FindChild("records_info_strip/cup_info_tab").GetComponent(typeof(MenuCupInfoRecords))).ChangeCupInfo(last_cup_selected_InfMod, last_difficult_selected_InfMod);
		
				// The loop increment destroys each clone, so the strip is left without race items.
				if(race_infos != null)for(int i=0;i<race_infos.Length;Destroy(race_infos[i++]));
		
	            LocalInfo.MutantSetActiveRecursively(transform.FindChild("records_info_strip/ranking_race_info").gameObject, false);
		
		        // Fixed body width of 8.3. The body is placed so its left edge meets the left
		        // border, and the right border is placed just past the body's right edge.
		        float new_scale = 8 + 0.3f;
		        transform.FindChild("records_info_strip/record_strip_border_body").localScale = new Vector3(new_scale, transform.FindChild("records_info_strip/record_strip_border_body").localScale.y, transform.FindChild("records_info_strip/record_strip_border_body").localScale.z);
		        new_scale = transform.FindChild("records_info_strip/record_strip_border_left").position.x + transform.FindChild("records_info_strip/record_strip_border_body").localScale.x*0.5f;
		        transform.FindChild("records_info_strip/record_strip_border_body").position = new Vector3(new_scale, transform.FindChild("records_info_strip/record_strip_border_body").position.y, transform.FindChild("records_info_strip/record_strip_border_body").position.z);
		        new_scale = transform.FindChild("records_info_strip/record_strip_border_body").position.x + transform.FindChild("records_info_strip/record_strip_border_body").localScale.x*0.5f + transform.FindChild("records_info_strip/record_strip_border_right").localScale.x*0.5f;
		        transform.FindChild("records_info_strip/record_strip_border_right").position = new Vector3(new_scale, transform.FindChild("records_info_strip/record_strip_border_right").position.y, transform.FindChild("records_info_strip/record_strip_border_right").position.z);
		
		        ((MenuScrollStrip)transform.FindChild("records_info_strip").GetComponent(typeof(MenuScrollStrip))).SetItemCount(1);
		
		        int tmp_pos = 0;
                transform.FindChild("records_info_strip").position = new Vector3(tmp_pos, transform.FindChild("records_info_strip").position.y, transform.FindChild("records_info_strip").position.z);
			}
			
			// Cleared even when nothing changed, so the forced refresh happens only once per
			// enable.
			forceUpdate = false;
		}else{
            if(forceUpdate || current_ranking_cup != last_cup_selected || current_ranking_diff != last_difficult_selected){
            	current_ranking_cup = last_cup_selected;
                current_ranking_diff = last_difficult_selected;

        		transform.FindChild("records_info_strip/record_cup_icon").renderer.material.mainTexture = cup_icons_tex_tmp[last_cup_selected];
        		
                ((MenuCupInfoRecords) transform.FindChild("records_info_strip/cup_info_tab").GetComponent(typeof(MenuCupInfoRecords))).ChangeCupInfo(last_cup_selected, last_difficult_selected);

                float new_x_pos = 0;
                // Race items are recreated only when forced, on first use, or when the new cup has
                // a different race count. Otherwise the existing clones are refilled in place.
                if(forceUpdate || race_infos == null || race_infos.Length != (info.jetbee_cups[last_cup_selected].races).Length){
                    if(race_infos != null)for(int i=0;i<race_infos.Length;Destroy(race_infos[i++]));
	
	                race_infos = new GameObject[(info.jetbee_cups[last_cup_selected].races).Length];
	
	                Transform tmp_item = transform.FindChild("records_info_strip/ranking_race_info");
					
                    new_x_pos = tmp_item.position.x;

	                for(int i = 0; i < race_infos.Length; i++){
	                    race_infos[i] = (GameObject)Instantiate(tmp_item.gameObject);
	                    race_infos[i].transform.position = tmp_item.position;
	                    race_infos[i].transform.parent = tmp_item.parent;
	                    // Each clone is offset 8.64 local units per index from the template.
	                    race_infos[i].transform.localPosition = new Vector3(race_infos[i].transform.localPosition.x + i*8.64f, race_infos[i].transform.localPosition.y, race_infos[i].transform.localPosition.z);
					
	                    LocalInfo.MutantSetActiveRecursively(race_infos[i], true);
	                }
					LocalInfo.MutantSetActiveRecursively(tmp_item.gameObject, false);
	                }
					// Cleared before the fill loop because the loop may yield. A later call during
					// the wait then sees no forced refresh.
					forceUpdate = false;

	                int new_item_pos;
                for(int i = 0; i < race_infos.Length; i++){
                    while(mainMenu.race_icons_tex.Length-1 < ((last_cup_selected-1)*4+i)) yield return null;

                    race_infos[i].transform.FindChild("raceitem_info/raceitem_icon").renderer.material.mainTexture = (last_cup_selected == 0)?mainMenu.tut_icon_tex:mainMenu.race_icons_tex[(last_cup_selected-1)*4+i];
                    ((MenuRaceInfoRecords) race_infos[i].transform.FindChild("race_info_tab").GetComponent(typeof(MenuRaceInfoRecords))).ChangeRaceInfo(last_cup_selected, i);
                    
                    // Uses the same one-digit-per-difficulty scheme as the cup's best_pos, applied
                    // to the race's own best_pos.
                    new_item_pos = (int)(Mathf.Floor(info.jetbee_cups[last_cup_selected].races[i].best_pos / Mathf.Pow(10, last_difficult_selected))%10);
                    Transform star_trans = race_infos[i].transform.FindChild("raceitem_info/raceitem_star");
                    if(new_item_pos>0){
                        star_trans.gameObject.renderer.material.mainTexture = mainMenu.stars_tex[new_item_pos-1];
                        // Stars are hidden by moving them 1000 back on z and shown by moving them
                        // forward again. The -100 threshold keeps the move from being applied
                        // twice.
                        if(star_trans.position.z < -100)star_trans.position = new Vector3(star_trans.position.x, star_trans.position.y, star_trans.position.z+1000);
                    }else{
                        if(star_trans.position.z > -100)star_trans.position = new Vector3(star_trans.position.x, star_trans.position.y, star_trans.position.z-1000);
                    }
                
                    // After the loop this is the right edge of the last item, 8.44 past its left
                    // side, and it sets the body width.
                    new_x_pos = race_infos[i].transform.localPosition.x + 8.44f;
                }
				
                // The body width is the extent of the items plus 0.3 padding. The borders are then
                // repositioned around it as in infinite mode.
                float new_scale = new_x_pos + 0.3f;
		        transform.FindChild("records_info_strip/record_strip_border_body").localScale = new Vector3(new_scale, transform.FindChild("records_info_strip/record_strip_border_body").localScale.y, transform.FindChild("records_info_strip/record_strip_border_body").localScale.z);
		        new_scale = transform.FindChild("records_info_strip/record_strip_border_left").position.x + transform.FindChild("records_info_strip/record_strip_border_body").localScale.x*0.5f;
		        transform.FindChild("records_info_strip/record_strip_border_body").position = new Vector3(new_scale, transform.FindChild("records_info_strip/record_strip_border_body").position.y, transform.FindChild("records_info_strip/record_strip_border_body").position.z);
		        new_scale = transform.FindChild("records_info_strip/record_strip_border_body").position.x + transform.FindChild("records_info_strip/record_strip_border_body").localScale.x*0.5f + transform.FindChild("records_info_strip/record_strip_border_right").localScale.x*0.5f;
		        transform.FindChild("records_info_strip/record_strip_border_right").position = new Vector3(new_scale, transform.FindChild("records_info_strip/record_strip_border_right").position.y, transform.FindChild("records_info_strip/record_strip_border_right").position.z);
		
                ((MenuScrollStrip)transform.FindChild("records_info_strip").GetComponent(typeof(MenuScrollStrip))).SetItemCount(Mathf.CeilToInt(new_x_pos-8.44f));
				((MenuScrollStrip)transform.FindChild("records_info_strip").GetComponent(typeof(MenuScrollStrip))).GoTo(0, true);
            }
		}
    }
	
	/// <summary>
	/// Returns the normal mode cup selection only. The infinite mode selection is not exposed here.
	/// </summary>
	public int getCupSelected(){
		return last_cup_selected;
	}
	
	/// <summary>
	/// Returns the normal mode difficulty selection only.
	/// </summary>
	public int getDifficultSelected(){
		return last_difficult_selected;
	}
	
	public GameObject DedoAyuda;
	/// <summary>
	/// Shows the hint object under the accept button in two cases: cup 0 is selected and its first
	/// race has no best time, or cup 1 is selected, cup 0's first race has a time and cup 1's first
	/// race does not. The object's active state is changed only when it differs, and it is looked
	/// up once and cached.
	/// </summary>
	public void MostrarDedo(){
        if (!DedoAyuda) DedoAyuda = transform.FindChild("bt_accept/Mano Empezar").gameObject;
		
        bool tmp = false;
		if (last_cup_selected == 0 && info.jetbee_cups[last_cup_selected].races[0].best_time <= 0)tmp = true;
        if (last_cup_selected == 1 && info.jetbee_cups[0].races[0].best_time > 0 && info.jetbee_cups[last_cup_selected].races[0].best_time <= 0)tmp = true;
		
		if(tmp && !DedoAyuda.activeInHierarchy)LocalInfo.MutantSetActiveRecursively(DedoAyuda, true);
		else if(!tmp && DedoAyuda.activeInHierarchy)LocalInfo.MutantSetActiveRecursively(DedoAyuda, false);
	}
}
