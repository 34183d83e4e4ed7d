/*
 * Drives the main menu's two button pages. Start finds the pages, buttons, flying bee and player
 * card by name, rescales their heights to the camera, and loads the bee's sprite sheet in a
 * coroutine. Update then runs every frame: it rotates the star, greys out buttons whose areas are
 * not accessible, and copies new-item badges onto the page-switch buttons. Once loading has
 * finished and the player card thumbnail is no longer loading, Update starts ShowWelcome a single
 * time. ShowWelcome shows a loading screen, initializes Game Center and launches the reminder and
 * notification coroutines.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenuWelcome : MonoBehaviour {
	// Loads Original Menu
	
	private LocalInfo info;
	
	private GameObject menu_star;
	
	private Transform page_0;
	private GameObject bt_sweethome;
	private GameObject bt_fleamarket;
	private GameObject bt_capsulemachine;
	
	private Transform page_1;
	private GameObject bt_take_photo;
	private GameObject bt_more_games;
	private GameObject bt_bee_of_the_week;
	private GameObject bt_cinema;
	
	private AnimacionSheet bee_sheet;
	private MainMenuPlayerCard player_card;
	
	/// <summary>
	/// True while InitElements runs; Update holds off ShowWelcome until it turns false.
	/// </summary>
	private bool still_loading;
	/// <summary>
	/// Set by ShowWelcome so that the welcome sequence starts only once.
	/// </summary>
	private bool already_loaded;
	
	// Use this for initialization
	public virtual void Start () {
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		
		page_0 = transform.Find("page_0");
		page_1 = transform.Find("page_1");
		
		menu_star = page_0.Find("star_rotating").gameObject;
		bt_sweethome = page_0.Find("bt_homeSweetHome").gameObject;
		bt_fleamarket = page_0.Find("bt_fleamarket").gameObject;
		bt_capsulemachine = page_0.Find("bt_capsulemachine").gameObject;
		
		bt_take_photo = page_1.Find("bt_take_photo").gameObject;
		bt_more_games = page_1.Find("bt_more_games").gameObject;
		bt_bee_of_the_week = page_1.Find("bt_bee_of_the_week").gameObject;
		bt_cinema = page_1.Find("bt_cinema").gameObject;
		
		bee_sheet = (AnimacionSheet)page_0.FindChild("bee_flying").gameObject.GetComponent(typeof(AnimacionSheet));
		bee_sheet.use_mirror_anim = true;
		
		player_card = (MainMenuPlayerCard) GameObject.Find("Menu Principal/mainmenu_infopanel").GetComponent(typeof(MainMenuPlayerCard));
		
		// Scales the world y of each direct child by orthographicSize/7.5, so with a size of 10 a
		// child at y = 3 moves to y = 4; bt_back is left where it is.
		foreach (Transform obj in transform){
			if (obj.gameObject.name != "bt_back"){
				float camLimit = (obj.position.y * (Camera.mainCamera.orthographicSize/7.5f));
				Vector3 pos_orig_obj = obj.position;
				pos_orig_obj.y = camLimit;
				obj.position = pos_orig_obj;
			}
		}
		
		// The same scaling is then applied to the children of each page, after the loop above has
		// already moved the page itself.
		foreach (Transform obj in page_0){
			float camLimit = (obj.position.y * (Camera.mainCamera.orthographicSize/7.5f));
			Vector3 pos_orig_obj = obj.position;
			pos_orig_obj.y = obj.position.y * (Camera.mainCamera.orthographicSize/7.5f);;
			obj.position = pos_orig_obj;
		}
		
		foreach (Transform obj in page_1){
			float camLimit = (obj.position.y * (Camera.mainCamera.orthographicSize/7.5f));
			Vector3 pos_orig_obj = obj.position;
			pos_orig_obj.y = obj.position.y * (Camera.mainCamera.orthographicSize/7.5f);;
			obj.position = pos_orig_obj;
		}
		
		// Places the flying bee 1.943 units above bt_play, after the scaling, so the gap stays the
		// same whatever the camera size.
		float nuevo_y = ((Transform)page_0.FindChild("bt_play")).transform.position.y + 1.943f;
		Vector3 pos_0_2 = ((Transform)page_0.FindChild("bee_flying")).transform.position;
		pos_0_2.y = nuevo_y;
		((Transform)page_0.FindChild("bee_flying")).transform.position = pos_0_2;
		
		// The rotating star is then moved to the bee's new height so that both sit level.
		float nuevo_y_2 = ((Transform)page_0.FindChild("bee_flying")).transform.position.y;
		Vector3 pos_0_3 = menu_star.transform.position;
		pos_0_3.y = nuevo_y_2;
		menu_star.transform.position = pos_0_3;
		
		already_loaded = false;
		// StartCoroutine runs InitElements up to its first yield immediately, so still_loading is
		// already true when the first Update runs.
		StartCoroutine(InitElements());
	}
	
	public virtual void OnEnable(){
	}
	
	public virtual System.Collections.IEnumerator InitElements () {
        still_loading = true;
		
		// If any of these was not found, the bee sheet is skipped and still_loading is cleared
		// straight away.
		if (info && menu_star && bt_sweethome && bee_sheet){
			yield return StartCoroutine(UpdateBeeAnim());
			
			// Refreshes the button states once the sheet is ready; still_loading is still true
			// here, so this call cannot start ShowWelcome.
			Update();
		}
        still_loading = false;
	}
	
	/// <summary>
	/// Waits frame by frame until the user's custom_body is set, loads that body into the bee
	/// sheet, then sets the standing animation at 0.09 seconds per frame with ping-pong off.
	/// </summary>
	public virtual System.Collections.IEnumerator UpdateBeeAnim(){
		while (string.IsNullOrEmpty(info.usuario.custom_body)) yield return null;
		yield return StartCoroutine(bee_sheet.SetBeeSheet(info.usuario.custom_body));
		bee_sheet.SetAnimation("bee_standl_r");
		bee_sheet.doPingPong = false;
		bee_sheet.timeFrame = 0.09f;
	}
	
	public virtual void ShowWelcomeRemindersAndNotifications(){
		// Resets info.popups_mostrados to 0 before starting the reminders, which all begin in the
		// same frame and run side by side.
		info.popups_mostrados = 0;
		StartCoroutine(info.newVersionAvailable());
		StartCoroutine(info.ReminderBeeOfTheWeek());
		StartCoroutine(new LocalInfo.NotifiRegaloGenerator(info).GetEnumerator());
		StartCoroutine(info.CobrarPendiente());
		StartCoroutine(info.ReminderReferalCodes());
		StartCoroutine(info.NotifyInfinitePowerupsFree());
		StartCoroutine(info.NotifyInfiniteHeartsFree());
		StartCoroutine(info.ReminderBuyCharms());
		StartCoroutine(info.NotifiPeticionRegalo());
		StartCoroutine(info.RememberFacebook());
		StartCoroutine(info.RememberInviteFacebook());
		StartCoroutine(info.RememberTrolMode());
		StartCoroutine(info.ReminderInviteFacebookFriends());
		StartCoroutine(info.ReminderNoLoggedInFB());
		StartCoroutine(info.NotifyChangeBeeName());
	}
	
	public virtual System.Collections.IEnumerator ShowWelcome(){
		// Set before the first yield so that Update, which checks it every frame, does not start a
		// second welcome while the loading screen is up.
		already_loaded = true;
		info.setDestiniLoad(TiposPantallas.MenuPrincipal);
		// Waits for the loading screen to finish before Game Center and the reminders start.
		yield return StartCoroutine(info.loadingScreen(string.Empty, "Blanco"));
		// Loading Game Center info
		GameCenterSingleton.Instance.Initialize();
		ShowWelcomeRemindersAndNotifications();
	}
	
	public virtual void Update () {
		// Starts the welcome only after InitElements has finished and the player card thumbnail
		// has loaded.
		if (!still_loading && !player_card.IsLoadingThumb() && !already_loaded) StartCoroutine(ShowWelcome());
		
		if(menu_star) menu_star.transform.Rotate(Vector3.forward);
		// Each button is shown at full colour when its area is accessible, and at saturation 0.05
		// and alpha 0.7 otherwise; the flea market and capsule machine also have a label child
		// that is tinted the same way.
		if(bt_sweethome){
			if(info.EsAccesible("home", false)){
				bt_sweethome.renderer.material.SetFloat("_Saturation", 1);
				bt_sweethome.renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_sweethome.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_sweethome.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if(bt_fleamarket){
			if(info.EsAccesible("flea market", false)){
				bt_fleamarket.renderer.material.SetFloat("_Saturation", 1);
				bt_fleamarket.renderer.material.SetFloat("_Alpha", 1);
                bt_fleamarket.transform.FindChild("bt_fleamarket_label").renderer.material.SetFloat("_Saturation", 1);
                bt_fleamarket.transform.FindChild("bt_fleamarket_label").renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_fleamarket.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_fleamarket.renderer.material.SetFloat("_Alpha", 0.7f);
                bt_fleamarket.transform.FindChild("bt_fleamarket_label").renderer.material.SetFloat("_Saturation", 0.05f);
                bt_fleamarket.transform.FindChild("bt_fleamarket_label").renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if(bt_capsulemachine){
			if(info.EsAccesible("vending machine", false)){
				bt_capsulemachine.renderer.material.SetFloat("_Saturation", 1);
				bt_capsulemachine.renderer.material.SetFloat("_Alpha", 1);
                bt_capsulemachine.transform.FindChild("bt_capsulemachine_label").renderer.material.SetFloat("_Saturation", 1);
                bt_capsulemachine.transform.FindChild("bt_capsulemachine_label").renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_capsulemachine.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_capsulemachine.renderer.material.SetFloat("_Alpha", 0.7f);
                bt_capsulemachine.transform.FindChild("bt_capsulemachine_label").renderer.material.SetFloat("_Saturation", 0.05f);
                bt_capsulemachine.transform.FindChild("bt_capsulemachine_label").renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if(bt_take_photo){
			if(info.EsAccesible("photo", false)){
				bt_take_photo.renderer.material.SetFloat("_Saturation", 1);
				bt_take_photo.renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_take_photo.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_take_photo.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if(bt_more_games){
			if(info.EsAccesible("more games", false)){
				bt_more_games.renderer.material.SetFloat("_Saturation", 1);
				bt_more_games.renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_more_games.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_more_games.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if(bt_bee_of_the_week){
			if(info.EsAccesible("bee of the week", false)){
				bt_bee_of_the_week.renderer.material.SetFloat("_Saturation", 1);
				bt_bee_of_the_week.renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_bee_of_the_week.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_bee_of_the_week.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if(bt_cinema){
			if(info.EsAccesible("cinema", false)){
				bt_cinema.renderer.material.SetFloat("_Saturation", 1);
				bt_cinema.renderer.material.SetFloat("_Alpha", 1);
			} else {
				bt_cinema.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_cinema.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		
		// A badge anywhere on page_1 is mirrored onto page_0's bt_page_1 button, and a badge on
		// page_0 onto page_1's bt_back, so the player sees it from the other page; the name check
		// keeps this to one badge per button across frames.
		if(findAlert(page_1)){
			Transform new_bt_parent = page_0.FindChild("bt_page_1");
			if(!new_bt_parent.FindChild("NewAlert(Clone)")){
				GameObject new_alert = Instantiate(Resources.Load("NewAlert")) as GameObject;
				new_alert.transform.parent = new_bt_parent;
				new_alert.transform.localPosition = new Vector3(0.3f, 0, -1);
			}
		}
		if(findAlert(page_0)){
			Transform new_bt_parent = page_1.FindChild("bt_back");
			if(!new_bt_parent.FindChild("NewAlert(Clone)")){
				GameObject new_alert = Instantiate(Resources.Load("NewAlert")) as GameObject;
				new_alert.transform.parent = new_bt_parent;
				new_alert.transform.localPosition = new Vector3(0.3f, 0, -1);
			}
		}
	}
	
	/// <summary>
	/// Searches obj's hierarchy depth first for a child named NewAlert(Clone). It skips bt_page_1
	/// and bt_back so that the badges Update adds to those buttons don't count as alerts on their
	/// own page.
	/// </summary>
	public virtual bool findAlert(Transform obj){
		foreach (Transform child in obj){
			if (child.gameObject.name != "bt_page_1" && child.gameObject.name != "bt_back"){
				if (child.gameObject.name == "NewAlert(Clone)") return true;
				if (findAlert(child)) return true;
			}
		}
		return false;
	}
	
	public virtual void Main () {}
}
