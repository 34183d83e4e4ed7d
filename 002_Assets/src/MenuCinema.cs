/*
 * Runs a cinema menu screen where the player watches a fullscreen ad, or a one-time promo or intro
 * movie, and may be paid coins afterwards. Awake caches child objects, and OnEnable shows a
 * first-visit popup and stretches the scene to the current camera size. Update moves the curtains
 * and a fade overlay toward the states the dentroCortinas and dentroFade flags ask for, and
 * enables the play button only while a video can be shown. DentroVideo closes the scene and starts
 * playback; AdVideoFinish, AdVideoFailed or OnApplicationPause later run FueraVideo, which reopens
 * the scene and decides the reward.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MenuCinema : MonoBehaviour {

	private GameObject botonPlay;
	private Button botonPlay_bt;
	private GameObject botonback;
	private GameObject botonVideoIntro;
	private Transform fade;
	private Transform curtain_l;
	private Transform curtain_r;
	/// <summary>
	/// Y of the right curtain once layout is done; the left curtain rests at its negation, and
	/// Update moves both between these rest points and points 4 units farther out.
	/// </summary>
	private float curtain_orig_pos;
	/// <summary>
	/// Target flags read by Update: true moves curtains out and fades in, false brings them back.
	/// </summary>
	private bool dentroCortinas;
	private bool dentroFade;
	/// <summary>
	/// Set by Update once its target is reached; DentroVideo and FueraVideo clear them to start a
	/// new move, and FueraVideo waits until both are true again.
	/// </summary>
	private bool FadeActionEnded;
	private bool CortinasActionEnded;
	/// <summary>
	/// True only while a movie started through Handheld is playing, so OnApplicationPause can tell
	/// a return from that player apart from other resumes.
	/// </summary>
	private bool MutantVideo;
	private LocalInfo info;

	public float loading_video_init_time;
	public float seat_interspace = 0.1f;
	public float seat_interspace_inc = 0.02f;
	/// <summary>
	/// Share of the screen width given to the seating floor on the right. With limit_w 3 and 0.36,
	/// the floor is 6*0.36=2.16 wide, the top background 3.84 and each curtain 6*0.69=4.14.
	/// </summary>
	public float seats_zone_pct = 0.36f;
	public GameObject moneda;
		
   	public void Awake() {

		MutantVideo = false;

		// Needs an object named LocalInfo in the scene; every later method reaches user data
		// through this reference.
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		botonback = transform.FindChild("Header/Boton_Back").gameObject;
		botonPlay = transform.FindChild("Boton_Play").gameObject;
		botonVideoIntro = transform.FindChild("VideoIntro").gameObject;
		fade = transform.FindChild("Fade");
		curtain_l = transform.FindChild("bg_cinema_curtains/bg_cinema_curtain_l");
		curtain_r = transform.FindChild("bg_cinema_curtains/bg_cinema_curtain_r");

		if(botonPlay) botonPlay_bt = (Button) botonPlay.GetComponent(typeof(Button));
		
		// Puts the back button 1 unit above the bottom edge of the orthographic view.
		float local_posy = -Camera.mainCamera.orthographicSize + 1.0f;

		Vector3 backPos = botonback.transform.position;
		backPos.y = local_posy;
		botonback.transform.position = backPos;
	}

	public bool IsVideoOnlineAvailable() { return FlurryUnityPlugin.AdMobIsReadyFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeCinema1.03"]); }
	/// <summary>
	/// When no ad is ready, falls back to the promo video while HasAlreadyVisited returns 0 for
	/// VideoPromo; DentroVideo marks it visited when it plays, so the promo is offered once.
	/// </summary>
	public bool IsVideoAvailable() {
		bool available = IsVideoOnlineAvailable();

		if(!available) {
			available = info.usuario.HasAlreadyVisited(FirstVisit.VideoPromo) == 0;
		}
		return available;
	}

	/// <summary>
	/// Update is called directly before still_loading is set, so the loading screen coroutine
	/// starts on the next frame, not inside OnEnable.
	/// </summary>
	public void OnEnable () {
		LocalInfo.MutantSetActiveRecursively(botonPlay, true);
		loading_video_init_time = Time.realtimeSinceStartup;

   		if(info.usuario.HasAlreadyVisited(FirstVisit.Cinema) == 0) {

			// The popup is renamed so the accept button's lambda can find and destroy it by that
			// name.
			NotificationPopup info_first_time_cinema = (GameObject.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			info_first_time_cinema.gameObject.name = "FirstVisitNotificationPopup";	
			info_first_time_cinema.ChangeHeader("n_header_welcome", 1);
			info_first_time_cinema.ChangeImage("n_illust_yayo");
			info_first_time_cinema.AddButton("m_btext_accept", () => Destroy(GameObject.Find("FirstVisitNotificationPopup")), 0, false);
			info_first_time_cinema.AddTextLine("Cats ass! They pay you by seeing");
			info_first_time_cinema.AddTextLine("a movie, it's foolish!");
			info_first_time_cinema.AddTextLine("I went to the theater very often");
			info_first_time_cinema.AddTextLine("with my grandpa when I was a boy...");
			info_first_time_cinema.AddTextLine("it's just magic.");
			info_first_time_cinema.RepositionNotification(false);
			// Marking the visit keeps the popup from showing on later enables.
			info.usuario.SetVisited(FirstVisit.Cinema);
		}
   		
		RepositionBasedOnResolution();
		Update();
		this.still_loading=true;
	}
	
   	/// <summary>
   	/// Stretches and places each piece from limit_w (half the visible width, read from CamaraMenu)
   	/// and orthographicSize (half the visible height).
   	/// </summary>
   	public void RepositionBasedOnResolution() {
		float limit_w = ((CamaraMenu)Camera.main.GetComponent(typeof(CamaraMenu))).limit_w;
		
   		Transform tr;
   		Vector3 v;
   		float old_scale;
   		
   		// Player items
		Transform items = transform.FindChild("PlayerItemsDisplay");
		Vector3 itemsPos = items.position;
		itemsPos.y = Camera.mainCamera.orthographicSize;
		items.position = itemsPos;
		itemsPos = items.position;
		itemsPos.x = -limit_w + 2;
		items.position = itemsPos;
				
   		//Custom close button
   		var popup_close_button = transform.FindChild("VideoIntro");
   		// Puts the close button in the top-right corner, inset 0.2 from both edges by its half
   		// size.
   		popup_close_button.position = new Vector3(popup_close_button.position.x, Camera.mainCamera.orthographicSize - popup_close_button.localScale.x*0.5f - 0.2f, popup_close_button.position.z);
   		popup_close_button.position = new Vector3(limit_w - popup_close_button.localScale.y*0.5f - 0.2f, popup_close_button.position.y, popup_close_button.position.z);
   		
   		// HEADER

		Transform header = transform.FindChild("Header");
		if(header) {
			v = header.position;
			v.x = -limit_w + header.localScale.x*0.5f;
			header.position = v;

	   		// The header grows to the full screen height; each child's x scale is then divided by
	   		// the same factor, so from a y scale of 2 to 10 a child x scale of 1 becomes 0.2.
	   		old_scale = header.localScale.y;
			v = header.localScale;
			v.y = Camera.mainCamera.orthographicSize*2.0f;
			header.localScale = v;
			
	   		// forEach texture

			foreach (Transform child in header.transform) {
				v = child.localScale;
				v.x = child.localScale.x / (header.localScale.y/old_scale);
				child.localScale = v;
			}

	   		// Back button
	   		
	   		tr = header.FindChild("Boton_Back");
			v = tr.position;
			v.y = -Camera.mainCamera.orthographicSize + 0.75f;
			tr.position = v;
		}

  		// WHOLE CINEMA BCKGRND		
   		
		float new_scale = Mathf.Max(limit_w*2, Camera.mainCamera.orthographicSize*2) * 4;
		
		v = fade.localScale;
		v.x = new_scale;
		fade.localScale = v;
		v = fade.localScale;
		v.y = fade.localScale.x;
		fade.localScale = v;

   		// CINEMA MARQUEE
   		   		
   		tr = transform.FindChild("cinema_marquee");
   		var bckgroundImage = transform.FindChild("bg_cinema_frame");

   		// The marquee's y scale serves as its horizontal extent: it is pushed to the right edge
   		// and the close button is moved left by that same amount.
   		if(tr) {
			v = tr.position;
			v.x = limit_w - tr.lossyScale.y*0.5f;
			tr.position = v;
	   		
	   		old_scale = tr.localScale.x;
			v = tr.localScale;
			v.x = Camera.mainCamera.orthographicSize*2.0f;
			tr.localScale = v;
			
	   		// forEach texture
	   		
			foreach (Transform child in tr.transform) {
				v = child.localScale;
				v.x = child.localScale.x / (tr.localScale.x/old_scale);
				child.localScale = v;
			}
			
			v = popup_close_button.position;
			v.x = popup_close_button.position.x - tr.lossyScale.y;
			popup_close_button.position = v;

			v = bckgroundImage.position;
			v.x = 0;
			v.y = 0;
			bckgroundImage.position = v;
				
			v = bckgroundImage.localScale;
			v.x = limit_w*2;
			v.y = Camera.mainCamera.orthographicSize*2;
			bckgroundImage.localScale = v;

			// The light position is given in screen pixels, at the screen center.
			bckgroundImage.renderer.material.SetVector("_LightPos", new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0));
		}
		
   		// TOP BACKGROUND
   		
   		tr = transform.FindChild("bg_cinema_bg_up");   

   		if(tr) {
			v = tr.localScale;
	   		v.x = (limit_w*2.0f) * (1-this.seats_zone_pct);
	   		v.y = Camera.mainCamera.orthographicSize*2.0f;
			tr.localScale = v;

			v = tr.position;
			v.x = -limit_w + tr.localScale.x*0.5f;
			tr.position = v;
   		}
   		
   		// BOTTOM BACKGROUND
   		
   		var floorImage = transform.FindChild("bg_cinema_bg_down");

   		if(floorImage) {
			v = floorImage.localScale;
	   		v.x = (limit_w*2.0f) * this.seats_zone_pct;
	   		v.y = Camera.mainCamera.orthographicSize*2.0f;
			floorImage.localScale = v;

			v = floorImage.position;
			v.x = limit_w - floorImage.localScale.x*0.5f;
			floorImage.position = v;
   		}
   		
   		// PATIO
   		
   		tr = transform.FindChild("bg_cinema_patio");   		
   		if(tr) {
	   		// BEE IN THE PATIO
   			
	   		var bee = tr.FindChild("bg_cinema_bee_spectator");
	   		
			v = bee.position;
			// limit_w minus the floor width is the floor's left edge; the bee sits 1.2 of its y
			// scale to the right of it.
			v.x = limit_w - floorImage.localScale.x + bee.localScale.y*1.2f;
			v.y = 0;
			bee.position = v;
	   		
	   		// CREATE ALL SEATS
	   		
	   		var seat = tr.FindChild("bg_cinema_butaca");
	   		
	   		// Seats fill the floor in columns from 1.3 right of the bee, each 0.33 of a seat's y
	   		// scale apart, until a column passes the right edge.
	   		float local_x = bee.position.x + 1.3f;
	   		float local_interspace = this.seat_interspace;
	   		
	   		int prev_local_x_cnt = 0;
	   		
	   		while(local_x - seat.localScale.y*0.5f < limit_w ) {
	   			
    			// Rows go up from y 0 while under the top edge and are mirrored below zero; the
    			// row at 0 is made once. With seat x scale 0.5 and interspace 0.1, the first
    			// column has rows at 0, ±0.6, ±1.2 and so on.
    			for(float local_y = 0; local_y - seat.localScale.y*0.5f < Camera.mainCamera.orthographicSize; local_y += seat.localScale.x + local_interspace) {	   			

					Transform nseat = Instantiate(seat) as Transform;
					nseat.parent = seat.parent;
					nseat.rotation = seat.rotation;
					// Each later column sits 0.01 lower in z than the one before.
					nseat.position = new Vector3(local_x, local_y, seat.position.z - 0.01f*prev_local_x_cnt);

	   				if(local_y>0) {
						nseat = Instantiate(seat) as Transform;
						nseat.parent = seat.parent;
						nseat.rotation = seat.rotation;
						nseat.position = new Vector3(local_x, -local_y, seat.position.z - 0.01f*prev_local_x_cnt);
	   				}
	   			}
	   				   		
	   			prev_local_x_cnt++;
	   		
	   			local_x += 0.33f*seat.localScale.y;
	   			
	   			// The gap grows every column, so the next column's row step is 0.62 in that
	   			// example.
	   			local_interspace += this.seat_interspace_inc;
	   		}
	   		
	   		// Only the clones stay; the template is removed.
	   		Destroy(seat.gameObject);
	   	}

   		// CURTAINS
   		
   		tr = transform.FindChild("bg_cinema_curtains");   		
   		// Both curtains are half the screen tall and span from the left edge to 5% past the
   		// floor's left edge; the left one sits centered in the lower half, the right one in the
   		// upper half.
   		if(tr) {
			v = curtain_l.localScale;
	   		v.y = Camera.mainCamera.orthographicSize;
			curtain_l.localScale = v;
			v = curtain_l.position;
	   		v.y = -Camera.mainCamera.orthographicSize*0.5f;
			curtain_l.position = v;
			v = curtain_l.localScale;
			v.x = (limit_w*2.0f) * (1.05f - this.seats_zone_pct);
			curtain_l.localScale = v;
			v = curtain_l.position;
			v.x = -limit_w + curtain_l.localScale.x*0.5f;
			curtain_l.position = v;

			v = curtain_r.localScale;
	   		v.y = Camera.mainCamera.orthographicSize;
			curtain_r.localScale = v;
			v = curtain_r.position;
	   		v.y = Camera.mainCamera.orthographicSize*0.5f;
			curtain_r.position = v;
			v = curtain_r.localScale;
			v.x = (limit_w*2.0f) * (1.05f - this.seats_zone_pct);
			curtain_r.localScale = v;
			v = curtain_r.position;
			v.x = -limit_w + curtain_r.localScale.x*0.5f;
			curtain_r.position = v;
			
			// Recorded after layout so Update can bring the curtains back to exactly this spot.
			curtain_orig_pos = curtain_r.position.y;

	   		// CURTAIN BORDERLINE
	   		
	   		var curtain_border = curtain_l.FindChild("bg_cinema_curtain_border_down");
	   		
			v = curtain_border.position;
	   		// Border strips sit 0.025 beyond each curtain's right edge.
	   		v.x = curtain_l.position.x + curtain_l.localScale.x*0.5f + 0.025f;
			curtain_border.position = v;
	   		
	   		curtain_border = curtain_r.FindChild("bg_cinema_curtain_border_down");
	   		
			v = curtain_border.position;
	   		v.x = curtain_r.position.x + curtain_r.localScale.x*0.5f + 0.025f;
			curtain_border.position = v;
	   		
	   		FillCurtain(curtain_l, limit_w);
	   		FillCurtain(curtain_r, limit_w);
   		}
   	}

	/// <summary>
	/// Clones the fold template stepping away from y 0, upward for a curtain above the origin and
	/// downward for one below, until the step passes the screen edge plus 0.75. new_scale receives
	/// limit_w.
	/// </summary>
	public void FillCurtain(Transform curtain, float new_scale) {

   		var curtain_fold = curtain.parent.FindChild("bg_cinema_curtain_fold");
   		
		float local_y = 0;
		
   		float c = 0.5f;
		float d = 0.25f;

		Vector3 v;
		
		while(Mathf.Abs(local_y)< Camera.mainCamera.orthographicSize + c+d) {

			Transform newF = (Transform) Instantiate(curtain_fold);
   			
			v = newF.position;
   			v.y = local_y;
			newF.position = v;
			v = newF.localScale;
	   		// Fold height is random in [0.25, 0.75); the step adds another random gap in the same
	   		// range. The clone has no parent yet, so lossyScale.y equals that height.
	   		v.y = Random.value*c + d;
			newF.localScale = v;
	   		
	   		if(curtain.position.y>0) local_y += newF.lossyScale.y + Random.value*c + d;
   			if(curtain.position.y<0) local_y -= newF.lossyScale.y + Random.value*c + d;
	   		
			v = newF.localScale;
   			// Each fold is as wide as the curtain plus 0.25.
   			v.x = new_scale * 2.0f * (1.05f - this.seats_zone_pct) + 0.25f;
			newF.localScale = v;


			Transform lnewFB = newF.FindChild("bg_cinema_curtain_border_down");

			v = lnewFB.localScale;
			// Dividing by the fold's scale keeps each border strip 0.05 thick in world units.
			v.x = 0.05f / newF.localScale.x;
			lnewFB.localScale = v;
			v = lnewFB.position;
			v.x = newF.position.x + newF.localScale.x*0.5f - 0.025f;
			lnewFB.position = v;
			
			lnewFB = newF.FindChild("bg_cinema_curtain_border_right");
			
			v = lnewFB.localScale;
			v.y = 0.05f / newF.localScale.y;
			lnewFB.localScale = v;
			v = lnewFB.position;
			v.y = newF.position.y + newF.localScale.y*0.5f + 0.025f;
			lnewFB.position = v;
			
			lnewFB = newF.FindChild("bg_cinema_curtain_border_left");

			v = lnewFB.localScale;
			v.y = 0.05f / newF.localScale.y;
			lnewFB.localScale = v;
			v = lnewFB.position;
			v.y = newF.position.y - newF.localScale.y*0.5f - 0.025f;
			lnewFB.position = v;
		
			// Parented only after world placement; the fold is then set 0.02 in front of the
			// curtain and centered on it in x.
			newF.parent = curtain;

			v = newF.localPosition;
			v.z = -0.02f;
			newF.localPosition = v;
			v = newF.localPosition;
			v.x = 0;
			newF.localPosition = v;
		}

	
	   	// Both FillCurtain calls clone the same template under bg_cinema_curtains; Destroy takes
	   	// effect after the current frame, so the second call can still clone it.
	   	Destroy(curtain_fold.gameObject);
   	}

	bool still_loading;
	/// <summary>
	/// Set when playback starts; DateTime.MinValue marks a run that must not pay a reward, which
	/// FueraVideo checks.
	/// </summary>
	System.DateTime init_video_time;
	
	public void Update () {
		
		if(still_loading)
		{
			StartCoroutine( info.loadingScreen (string.Empty, "Blanco"));
			still_loading=false;
		}
		
		float target_alpha;
		Vector3 pos;
		float target_y;
		
		
		if(dentroCortinas && !CortinasActionEnded) {
			
			// Moves each curtain 4 units farther from the center at 3 units per second; from 2.5
			// the right curtain reaches 6.5 in about 1.33 s. MoveTowards lands exactly on its
			// target, so the exact-equality check in the return branch ends.
			if(curtain_r.position.y < curtain_orig_pos+4 || curtain_l.position.y > -curtain_orig_pos-4) {
				target_y = Mathf.MoveTowards(curtain_r.position.y, curtain_orig_pos+4, Time.deltaTime*3);
				
				pos = curtain_r.position;
				pos.y = target_y;
				curtain_r.position = pos;
				
				target_y = Mathf.MoveTowards(curtain_l.position.y, -curtain_orig_pos-4, Time.deltaTime*3);
				
				pos = curtain_l.position;
				pos.y = target_y;
				curtain_l.position = pos;
			}else {
				CortinasActionEnded = true;
			}
		}else if(!CortinasActionEnded) {

			if(curtain_r.position.y != curtain_orig_pos || curtain_l.position.y != -curtain_orig_pos) {
				target_y = Mathf.MoveTowards(curtain_r.position.y, curtain_orig_pos, Time.deltaTime*3);
				
				pos = curtain_r.position;
				pos.y = target_y;
				curtain_r.position = pos;
				
				target_y = Mathf.MoveTowards(curtain_l.position.y, -curtain_orig_pos, Time.deltaTime*3);
				
				pos = curtain_l.position;
				pos.y = target_y;
				curtain_l.position = pos;
			}else {
				CortinasActionEnded = true;
			}
		}
		
		// Alpha moves toward 1 or 0 at 3 per second, about a third of a second for the full
		// change.
		if(dentroFade && !FadeActionEnded) {
			if(fade.renderer.material.color.a != 1) {
				target_alpha = Mathf.MoveTowards(fade.renderer.material.color.a, 1, Time.deltaTime*3);
				
				Color targetColor = fade.renderer.material.color;
				targetColor.a = target_alpha;
				fade.renderer.material.color = targetColor;
			}else {
				FadeActionEnded = true;
			}
		}else if(!FadeActionEnded) {
			if(fade.renderer.material.color.a != 0) {
				target_alpha = Mathf.MoveTowards(fade.renderer.material.color.a, 0, Time.deltaTime*3);
				
				Color targetColor = fade.renderer.material.color;
				targetColor.a = target_alpha;
				fade.renderer.material.color = targetColor;
			}else {
				FadeActionEnded = true;
			}
		}

		// The play button follows IsVideoAvailable every frame, enabled or disabled only when its
		// bDisable flag disagrees.
		if(botonPlay_bt && botonPlay_bt.bDisable && IsVideoAvailable()) {
			botonPlay_bt.EnableButton();
		}
		if(botonPlay_bt && !botonPlay_bt.bDisable && !IsVideoAvailable()) {
			botonPlay_bt.DisableButton();
		}
	}

	/// <summary>
	/// Hides the back button and whichever button started this, starts the curtain and fade moves,
	/// then waits 2 s, longer than either move takes.
	/// </summary>
	public IEnumerator DentroVideo(bool playJetBeeMovie) {

		LocalInfo.MutantSetActiveRecursively(botonback, false);
		
		if(playJetBeeMovie)
			LocalInfo.MutantSetActiveRecursively(botonPlay, false);
		else
			LocalInfo.MutantSetActiveRecursively(botonVideoIntro, false);
		dentroCortinas = true;
		CortinasActionEnded = false;
		Vector3 fadePos = fade.transform.position;
		// The fade overlay is moved to z -10.6 before it fades in.
		fadePos.z = -10.6f;
		fade.transform.position = fadePos;
		dentroFade = true;
		FadeActionEnded = false;
		yield return new WaitForSeconds(2);
		
		((AudioSource) transform.parent.gameObject.GetComponent(typeof(AudioSource))).volume = 0;
		yield return Resources.UnloadUnusedAssets();

		init_video_time = System.DateTime.Now;

		// A movie plays for the intro request, or when no ad is ready and the promo is still
		// unseen; otherwise the ad path runs.
		if(playJetBeeMovie || (!IsVideoOnlineAvailable() && info.usuario.HasAlreadyVisited(FirstVisit.VideoPromo) == 0) ) {

			string moviePath = "file://" + Application.persistentDataPath + "!/assets/";

			MutantVideo = true;
			
			if(!playJetBeeMovie) {
				moviePath = info.url_download_server + "asset_bundles/videos/promoFVZ.mp4";
				info.usuario.SetVisited(FirstVisit.VideoPromo);
			}else {
				// The intro movie pays no reward.
				init_video_time = System.DateTime.MinValue;
				moviePath = info.url_download_server + "asset_bundles/videos/jetbee_intro.3gp";
			}

			// Landscape for the fullscreen movie; FueraVideo restores portrait.
			Screen.orientation = ScreenOrientation.LandscapeRight;
			Handheld.PlayFullScreenMovie(moviePath, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.Fill);
		}else {
			if(FlurryUnityPlugin.AdMobIsReadyFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeCinema1.03"])) {
				FlurryUnityPlugin.AdMobShowFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeCinema1.03"]);
				// Short wait after showing the ad before polling whether it is still on screen.
				yield return new WaitForSeconds(0.33f);
				StartCoroutine(WaitForFlurryEnd());
			}else {
				// No ad and no promo: the reward is blocked and the scene reopens at once.
				init_video_time = System.DateTime.MinValue;
				AdVideoFailed();
			}
		}
	}

	/// <summary>
	/// Polls the plugin once per frame until the ad is gone, then runs AdVideoFinish.
	/// </summary>
	public IEnumerator WaitForFlurryEnd() {
		while(FlurryUnityPlugin.AdMobIsFullscreenAdShown()) {
			yield return null;
		}
		AdVideoFinish();
	}
		
	/// <summary>
	/// Restores sound and orientation, then clears both target flags so Update reopens the curtains
	/// and clears the fade, waiting until both moves end.
	/// </summary>
	public IEnumerator FueraVideo() {

		((AudioSource) transform.parent.gameObject.GetComponent(typeof(AudioSource))).volume = 1;

		yield return new WaitForSeconds(1);
		
		Screen.orientation = ScreenOrientation.Portrait;
		
		yield return new WaitForSeconds(0.1f);
		
		dentroFade = false;
		FadeActionEnded = false;
		dentroCortinas = false;
		CortinasActionEnded = false;
		
		while(!(FadeActionEnded && CortinasActionEnded)) {
			yield return null;
		}
		
		// Pays only when a start time was kept and the plugin reports the last video completed.
		if(init_video_time != System.DateTime.MinValue && FlurryUnityPlugin.AdMobWasLastVideoCompleted()) {
			StartCoroutine(DoCoinAnim());
			info.SaveTransaction(-3, "Cinema reward", 0, false);
		}
		
		while(info.IsDoingCoinAnim()) yield return null;
		
		LocalInfo.MutantSetActiveRecursively(botonPlay, true);
		
		LocalInfo.MutantSetActiveRecursively(botonback, true);
		
		LocalInfo.MutantSetActiveRecursively(botonVideoIntro, true);
	}
	
	public void AdVideoStart() { }
	public void AdVideoFinish() {
		// Decremented before FueraVideo, so DoCoinAnim sees the new count; from 1 it drops to 0
		// and no coins are given.
		info.intentos_cinema--;
		StartCoroutine( FueraVideo() );
	}

    /// <summary>
    /// Spawns 10 coins, 0.15 s apart, at the Moneda child, adding 5 each for 50 in all.
    /// </summary>
    public IEnumerator DoCoinAnim() {
		if(info.intentos_cinema != 0){
			var init_pos = transform.FindChild("Moneda").position;
		
			for(var k = 0;k < 10;k++) {

				GameObject nuevaMoneda = Instantiate(moneda, init_pos, Quaternion.Euler(0, 0, 90)) as GameObject;
				info.ReproducirSonido(16);
				
				((Item) nuevaMoneda.GetComponent(typeof(Item))).Capture();

	   			Vector3 new_pos;
	   			new_pos = nuevaMoneda.transform.position;
	   			new_pos.z = -10.41f;
	   			nuevaMoneda.transform.position = new_pos;
			
				info.usuario.coins = info.usuario.coins + 5;
				info.usuario.guardar = "OK";
	   			yield return new WaitForSeconds(0.15f);
			}
		}
    }

	public void AdVideoFailed() {
		StartCoroutine( FueraVideo() );
	}
	
	public void OnApplicationPause (bool pause) {
		
		// On resume after a Handheld movie, the flag is cleared first so FueraVideo runs only
		// once.
		if(MutantVideo && !pause) {
			MutantVideo = false;
			StartCoroutine( FueraVideo() );
		}
	}
}
