/*
 * Builds the panel listing the races of the cup chosen in MainMenuCupSelect. OnEnable runs init,
 * which pushes the panel 10000 units back on z to hide it and waits until loadCups has filled the
 * cup header textures from inspector arrays, bundles stored as Resources, or bundle files on disk.
 * It then clones a template row for each race, sets race and star textures for the chosen
 * difficulty, and moves the panel back. OnDisable undoes the z shift if init never reached that
 * point, and Update spins the star icons once both flags are set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenuCupInfo : MonoBehaviour {
	
	private MainMenu mainMenu;
	private LocalInfo info;
	private MainMenuCupSelect cupSelect;
	private GameObject race_icon_tpl;
	/// <summary>
	/// Null until the first init; that null is what makes init start loadCups.
	/// </summary>
	private GameObject[] race_icons;
	private GameObject race_difficulty_label;
	private GameObject[] star_icons;
	/// <summary>
	/// Filled in the inspector, then replaced by loadCups with an array of one label per cup after
	/// cup 0.
	/// </summary>
	public Texture[] cup_name_labels_tex;
	public Texture[] cup_name_labels_notification_tex;
	/// <summary>
	/// Set by loadCups and polled by init; later inits skip loadCups and rely on it staying true.
	/// </summary>
	private bool loaded;
	private bool initiated;
	
	public virtual void Start () {
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		mainMenu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
		cupSelect = (MainMenuCupSelect)transform.parent.FindChild("mainmenu_sp_cupselect").GetComponent(typeof(MainMenuCupSelect));
	}
	
	IEnumerator loadCups(){
		loaded = false;
		
		if(!info) info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		if(!mainMenu) mainMenu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
		if(!cupSelect) cupSelect = (MainMenuCupSelect)transform.parent.FindChild("mainmenu_sp_cupselect").GetComponent(typeof(MainMenuCupSelect));
		
		// Cup 0 gets no label, so label i belongs to cup i+1; with 5 cups, labels 0 to 3 cover
		// cups 1 to 4.
		int cups_count = info.jetbee_cups.Length-1;
		Texture2D[] cup_labels = new Texture2D[cups_count];
		Texture2D[] cup_labels_notifications = new Texture2D[cups_count];
		for(int i = 0; i < cups_count; i++){
			// Inspector textures are reused first, and the notification array is read at the same
			// index, so it must be at least as long.
			if(cup_name_labels_tex.Length > i){
				cup_labels[i] = (Texture2D)cup_name_labels_tex [i];
				cup_labels_notifications[i] = (Texture2D)cup_name_labels_notification_tex [i];
			}else if(info.IsCupInLocal(i+1)){
				//Load from Resources
				TextAsset res = (TextAsset)Resources.Load( "levelsAndroid/Cup-"+(i+1)+"_bundle", typeof(TextAsset) );
				// The bundle is stored as the bytes of a TextAsset; Unload(false) frees the bundle
				// but keeps the loaded textures.
				if(res){
					AssetBundleCreateRequest asb_task = AssetBundle.CreateFromMemory( res.bytes );
					yield return asb_task;
					AssetBundle asb = asb_task.assetBundle;
					cup_labels [i] = (Texture2D) asb.Load ("m_main_header_cup", typeof(Texture2D));
					cup_labels_notifications [i] = (Texture2D) asb.Load ("m_main_header_notif_cup", typeof(Texture2D));
					asb.Unload(false);
				}else{
					//Load from disk storage
					string cup_path = Application.persistentDataPath 
						+ "/asset_bundles/Niveles/"+ info.folder_version +"/Cup-"+(i+1)+".unity3d";
				 	// A cup found neither in Resources nor on disk keeps a null slot.
				 	if(System.IO.File.Exists(cup_path)){
						WWW www = new WWW( "file:///"+cup_path );
						yield return www;
						AssetBundle asb = www.assetBundle;
						cup_labels [i] = (Texture2D) asb.Load ("m_main_header_cup", typeof(Texture2D));
						cup_labels_notifications [i] = (Texture2D) asb.Load ("m_main_header_notif_cup", typeof(Texture2D));
						asb.Unload(false);
					}
				}
			}else continue;
		}
		
		//Clear resources
		yield return Resources.UnloadUnusedAssets();
		
		//Assing cup names
		cup_name_labels_tex = cup_labels;
		cup_name_labels_notification_tex = cup_labels_notifications;
		
		loaded = true;
	}
	
	public virtual void OnEnable(){
		StartCoroutine(init());
	}
	
	public virtual void OnDisable(){
		//Move back in front of the camera if init did not finish
		if(!initiated) transform.position += new Vector3(0f, 0f, 10000f);
	}
	
	public virtual IEnumerator init(){
		initiated = false;
		
		//Move behind camera to hide it
		transform.position -= new Vector3(0f, 0f, 10000f);
		
		// The icon arrays are never set back to null in this code, so once the first init has
		// created them, later runs skip loadCups.
		if(race_icons == null || star_icons == null) StartCoroutine(loadCups());
		
		while(!loaded) yield return null;
		
		if(info && mainMenu ){	
			//Ajusta la parte de arriba.
			GameObject head = GameObject.Find("mainmenu_header");
			GameObject diff_header = GameObject.Find("mainmenu_racediff_bg");
			if( head &&  diff_header ){
				// The difficulty bar sits half its height below the header; with size 5, header
				// scale 1 and bar scale 0.6, its centre is at 5 - 1 - 0.3 = 3.7.
				float diff_header_y = Camera.mainCamera.orthographicSize - head.transform.lossyScale.y - 
					(diff_header.transform.lossyScale.y*0.5f); //Solo la mitad
				diff_header.transform.position = new Vector3(diff_header.transform.position.x, diff_header_y, diff_header.transform.position.z);
			}
			
			//Ajusta los iconos de las carreras
			race_icon_tpl = GameObject.Find("mainmenu_raceitem_tpl");
			race_difficulty_label = GameObject.Find("mainmenu_racediff_label");
			if(race_icon_tpl){
				for(int i = 0; race_icons != null && i < race_icons.Length; i++){
				 	Destroy(race_icons[i]); //Elimina los que haya
				}
				// Arrays are sized by the race count of the chosen cup after the old rows are
				// destroyed.
				race_icons = new GameObject[ info.jetbee_cups[cupSelect.getCupSelected()].races.Length ]; //Crea el contenedor de nuevo
				star_icons = new GameObject[ info.jetbee_cups[cupSelect.getCupSelected()].races.Length ];
				for(int i = 0; i < race_icons.Length; i++){
					//Crea el icono
					race_icons[i] = (GameObject)Instantiate(race_icon_tpl); //Crea la instancia
					
					Transform parentTransform = race_icon_tpl.transform.parent;
					race_icons[i].transform.parent = parentTransform; //Coloca la instancia en el padre
					
		            race_icons[i].transform.position = race_icon_tpl.transform.position;
		            // Each row sits 1.85 below the template, so row i = 2 is 3.7 lower.
		            race_icons[i].transform.position -= new Vector3(0f, 1.85f * i, 0f);
				}
				// The template is hidden only after cloning, so the clones copy it while it is
				// still active.
				LocalInfo.MutantSetActiveRecursively(race_icon_tpl, false); //Oculta el tpl
			}
			
			//De momento solo mostramos el icono
			if(race_icons != null && race_icons.Length>0 && cupSelect.getCupSelected()>0){ //El primero no esta desbloqueado
				for(int i = 0; i < race_icons.Length; i++){
					//Poner imagen
					GameObject race_img = race_icons[i].transform.FindChild("mainmenu_raceitem_icon").gameObject;
					// race_icons_tex holds four entries per cup starting at cup 1; cup 2, race i =
					// 2 reads index 6.
					race_img.renderer.material.mainTexture = 
						(Texture)mainMenu.race_icons_tex[ (cupSelect.getCupSelected()-1)* 4 + i ];
					//Poner estrellas
					star_icons[i] = race_icons[i].transform.FindChild("mainmenu_raceitem_star").gameObject;
					if(star_icons[i]){
						// best_pos holds one decimal digit per difficulty; with 231 and difficulty
						// 1, floor(23.1) % 10 = 3 selects stars_tex[2], and 0 means no stars.
						float best_star = Mathf.Floor(
							info.jetbee_cups[cupSelect.getCupSelected()].races[i].best_pos / 
							Mathf.Pow(10, cupSelect.getDifficultSelected()) 
							) % 10;
						if(best_star > 0 ){
							star_icons[i].renderer.material.mainTexture = 
							(Texture)mainMenu.stars_tex[ (int)(best_star-1) ]; //4 dificultades x 3 posibles estrellas (4 tiene 2 estrellas
							// Stars are hidden by shifting x by 20, and the -20 threshold keeps
							// the shift from being applied twice.
							if(star_icons[i].transform.position.x < -20){
								star_icons[i].transform.position += new Vector3(20f, 0f, 0f);}
						}else{
							if(star_icons[i].transform.position.x > -20){
							star_icons[i].transform.position -= new Vector3(20f, 0f, 0f);}
						}
					}
				}
			}
			
			//Label Dificultad.
			if(race_difficulty_label) if(Resources.Load( "Localization/" + info.idioma + "/" + ((Texture)mainMenu.difficulties_tex[cupSelect.getDifficultSelected()]).name +"_"+ info.idioma)) race_difficulty_label.renderer.material.mainTexture = (Texture2D)Resources.Load( "Localization/" + info.idioma + "/" + ((Texture) mainMenu.difficulties_tex[cupSelect.getDifficultSelected()]).name +"_"+ info.idioma , typeof(Texture2D));else race_difficulty_label.renderer.material.mainTexture = (Texture)mainMenu.difficulties_tex[cupSelect.getDifficultSelected()];
			
			// Uses cup - 1 to match the label indexing from loadCups.
			transform.FindChild("Notification/HeaderLabel").renderer.material.mainTexture = cup_name_labels_notification_tex[cupSelect.getCupSelected()-1];
			Vector3 fondo_scale = transform.FindChild("Notification/Fondo").localScale;
			// Twice the orthographic size is the full screen height in world units.
			fondo_scale.y = Camera.main.orthographicSize*2f;
			transform.FindChild("Notification/Fondo").localScale = fondo_scale;
		}
		
		initiated = true;
		//Move back in front of the camera to unhide it
		transform.position += new Vector3(0f, 0f, 10000f);
		
		// The direct call gives the stars their first rotation at once.
		Update();
	}
	
	public virtual void Update(){
		// Stars turn 120 degrees per second around z.
		if(loaded && initiated) for(int i = 0; i < star_icons.Length; i++) if(star_icons[i]) star_icons[i].transform.Rotate( Vector3.forward * 120 * Time.deltaTime);
	}
}
