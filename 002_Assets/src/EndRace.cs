/*
 * Runs the end-of-race results screen. Awake reads the finished player's bee data and turns the
 * collected points into a multiplied score, which is added to the user's XP. It then raises the
 * level, updates stored records and picks the position textures. Update then drives a state
 * machine held in bScoresInScreen. The AddMultiplier coroutine counts the score up (states 0 to
 * 2), AddXP animates the level bar (3 to 4), the buttons appear at 4, and states 6 to 7 slide the
 * panels. If the user has no power-ups, AddXP waits on a chain of popup callbacks that share the
 * mostrando_reminder_buy_power_up flag.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndRace : MonoBehaviour
{
		// Clases y Estructuras
		public Premio[] premios;
		/// <summary>
		/// Indexed by trophy minus one (0 to 7), the same way as big_position_textures.
		/// </summary>
		public Texture2D[] pos_textures;
		public Texture2D[] bee_textures;
		/// <summary>
		/// Holds the two blink frames of each multiplier image at an even index and the next index.
		/// Update may read up to index 17, because race_mult_tex goes up to 16.
		/// </summary>
		public Texture2D[] mult_textures;
		public Texture2D[] mult_simple_textures;
		/// <summary>
		/// Set only in Awake, when a multiplayerConnection object exists outside infinite mode. It
		/// shows the waiting bar and gates the continue button behind boton_visible1 and
		/// boton_visible2.
		/// </summary>
		private bool esMutiltiplayer = false;
		/// <summary>
		/// Score multipliers per finishing place, index 0 for first through index 7 for eighth.
		/// They are filled only in Awake outside infinite mode, and infinite mode never reads them.
		/// </summary>
		private float[] race_mult_easy;
		private float[] race_mult_med;
		private float[] race_mult_hard;
		/// <summary>
		/// Maps each multiplier value to the first index of its image pair in mult_textures and
		/// mult_simple_textures. Every value the tables can return, plus 1, 2 and 3 from infinite
		/// mode, has a key.
		/// </summary>
		private Hashtable race_mult_tex;
		/// <summary>
		/// Fetched from the Player object. Its item_points is overwritten during the count-up, so
		/// after AddMultiplier it holds the multiplied score.
		/// </summary>
		private BeeInfo player_bee;	
		private LocalInfo info;
		private GameObject big_reward;
		private GameObject player_txt;
		private GameObject small_reward;
		private GameObject new_record;
		private GameObject new_clock;
		private GameObject new_clock_record;

		public Texture2D[] big_position_textures;
		public Texture2D[] img_clock_record;
		public Texture2D[] img_record;
		private Camara main_camara;
		private GameObject waiting_bar;

		private GameObject lvl_bar;
		private TextMesh lvl_txt;

		private bool wait_notification = false;

		// Tiempo de carrera
		private string lblTime;
	
		//Score en pantalla
		private int bScoresInScreen = -1;
		
		/// <summary>
		/// X position just past the right edge (extend_x + 5), where the Position panel waits until
		/// state 6 slides it to x = 0.
		/// </summary>
		private float score_disp;
		
		/// <summary>
		/// In multiplayer, these let the continue button show at state 4 (boton_visible1) or at the
		/// end of the slide (boton_visible2). In single player they are ignored.
		/// </summary>
		public bool boton_visible1 = false;
		public bool boton_visible2 = false;
	
		private int cur_cup;
		private int cur_race;
		private int cur_difficulty;

		private Conexion multi_conexion;
		/// <summary>
		/// Seconds AddMultiplier waits before it starts counting up.
		/// </summary>
		public float multiplier_wait = 0.85F;
		/// <summary>
		/// Lowest count-up speed in points per second. Large gaps count faster, at one third of the
		/// remaining gap per 0.5 s.
		/// </summary>
		public float multiplier_speed = 1500;
		/// <summary>
		/// Level and bar fraction as they were before this race's XP, recorded in Awake. AddXP
		/// raises them until they reach the stored level and percentage.
		/// </summary>
		private int show_lvl_txt = 0;
		private float show_lvl_bar = 0;
		/// <summary>
		/// Roughly how many seconds each bar segment (one level or the last partial fill) takes to
		/// animate.
		/// </summary>
		public float xp_bar_duration = 2.5F;

		/// <summary>
		/// While true, ReminderBuyPowerUp keeps yielding, and AddXP waits behind it. It is cleared
		/// only by CancelarReminderBuyPowerUp, ClosePurchase, or the odd-count skip.
		/// </summary>
		private bool mostrando_reminder_buy_power_up = false;
		private ShopItemInfo coin_item;
		
		/// <summary>
		/// Returns the score multiplier. Outside infinite mode it looks up the player's place
		/// (race_position 1 to 8) in a table, so a place of 0 would give index -1. Example: medium
		/// difficulty in third place reads race_mult_med[2] = 4.0.
		/// </summary>
		public float GetPointMult() 
    {
				// In multiplayer the chosen difficulty is ignored: a VIP game uses the hard table
				// and any other game type uses the easy table.
				if (multi_conexion) {
						if (multi_conexion.typeGame == "VIP")
								return race_mult_hard [player_bee.race_position - 1];
						else
								return race_mult_easy [player_bee.race_position - 1];
				} else if (!info.infinite_mode) {
						// Difficulty 0 is easy, 1 is medium, and any other value is hard.
						if (info.usuario.last_difficult_selected == 0)
								return race_mult_easy [player_bee.race_position - 1];
						else if (info.usuario.last_difficult_selected == 1)
								return race_mult_med [player_bee.race_position - 1];
						else
								return race_mult_hard [player_bee.race_position - 1];
				} else {
						// Infinite mode has no place-based bonus; the multiplier is just 1, 2 or 3
						// by the difficulty chosen for infinite mode.
						if (info.usuario.last_difficult_selected_infinite_mode == 0)
								return 1;
						else if (info.usuario.last_difficult_selected_infinite_mode == 1)
								return 2;
						else
								return 3;
				}
		}
	
		/// <summary>
		/// Does all the score, XP, level and record work once, before Start and Update run. If no
		/// Player object is found, the screen destroys itself instead.
		/// </summary>
		public void Awake()
		{
				info = (LocalInfo)GameObject.Find ("LocalInfo").GetComponent (typeof(LocalInfo));
		
				// textura multiplicador lenguaje correspondiente
				main_camara = (Camara)FindObjectOfType (typeof(Camara));
		
				// Swaps each texture for a language-specific copy when one exists under Resources.
				// Example: texture "foo" with language "es" loads "Localization/es/foo_es". If no
				// copy exists, the texture set in the inspector stays.
				for (int i = 0; i < mult_textures.Length; i++) {
						if (Resources.Load ("Localization/" + info.idioma + "/" + mult_textures [i].name + "_" + info.idioma))
								mult_textures [i] = (Texture2D)Resources.Load ("Localization/" + info.idioma + "/" + mult_textures [i].name + "_" + info.idioma, typeof(Texture2D));
				}
				for (int i = 0; i < img_clock_record.Length; i++) {
						if (Resources.Load ("Localization/" + info.idioma + "/" + img_clock_record [i].name + "_" + info.idioma))
								img_clock_record [i] = (Texture2D)Resources.Load ("Localization/" + info.idioma + "/" + img_clock_record [i].name + "_" + info.idioma, typeof(Texture2D));
				}
				for (int i = 0; i < img_record.Length; i++) {
						if (Resources.Load ("Localization/" + info.idioma + "/" + img_record [i].name + "_" + info.idioma))
								img_record [i] = (Texture2D)Resources.Load ("Localization/" + info.idioma + "/" + img_record [i].name + "_" + info.idioma, typeof(Texture2D));
				}

				// Everything below depends on the Player object, so without it the screen is
				// destroyed.
				if (GameObject.Find ("Player")) {
						info = (LocalInfo)GameObject.Find ("LocalInfo").GetComponent ("LocalInfo");
						player_bee = (GameObject.Find ("Player").GetComponent ("Player") as Player).bee_info;
						cur_difficulty = info.usuario.last_difficult_selected;

						// Infinite mode parks the Position panel at x = -10 and removes the race
						// timer. RepositionBasedOnResolution and Start move the panel again later.
						if (info.infinite_mode) {
								int i = -10;
								Vector3 tmpPos = transform.FindChild ("Position").position;
								tmpPos.x = i;
								transform.FindChild ("Position").position = tmpPos;
								transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [3];		
								cur_cup = info.usuario.last_cup_selected_infinite_mode;
								Destroy (GameObject.Find ("Timer"));
						} else {
								// The cup and race come from the multiplayer connection when one
								// exists, otherwise from the user's last selection.
								if (GameObject.Find ("multiplayerConnection")) {
										esMutiltiplayer = true;
										multi_conexion = (Conexion)GameObject.Find ("multiplayerConnection").GetComponent (typeof(Conexion));
										cur_cup = multi_conexion.multi_cup_selected;
										cur_race = multi_conexion.multi_race_selected;
								} else {
										cur_cup = info.usuario.last_cup_selected;
										cur_race = info.usuario.last_race_selected;
								}
				
								// Finishing cup 0 when its first race has no best time yet marks
								// the tutorial as done. It also logs the tutorial and death-count
								// analytics events.
								if (cur_cup == 0) {
										if (info.jetbee_cups [0].races [0].best_time <= 0) {
												info.tutorialCompletado = true;
												FlurryUnityPlugin.LogEvent ("Tutorial Completed");
												FlurryUnityPlugin.LogEventWithParams ("Death during the tutorial", main_camara.muertes.ToString (), "deaths");
										}
								}

								// Multiplier per place for each difficulty. The last two places
								// always get 1.0, which race_mult_tex maps to texture pair 16.
								race_mult_easy = new float[8];
								race_mult_easy [0] = 3.0F;
								race_mult_easy [1] = 2.5F;
								race_mult_easy [2] = 2.0F;
								race_mult_easy [3] = 2.0F;
								race_mult_easy [4] = 1.5F;
								race_mult_easy [5] = 1.5F;
								race_mult_easy [6] = 1.0F;
								race_mult_easy [7] = 1.0F;
						
								race_mult_med = new float[8];
								race_mult_med [0] = 6.0F;
								race_mult_med [1] = 5.0F;
								race_mult_med [2] = 4.0F;
								race_mult_med [3] = 3.0F;
								race_mult_med [4] = 2.0F;
								race_mult_med [5] = 1.5F;
								race_mult_med [6] = 1.0F;
								race_mult_med [7] = 1.0F;
						
								race_mult_hard = new float[8];
								race_mult_hard [0] = 9.0F;
								race_mult_hard [1] = 6.0F;
								race_mult_hard [2] = 5.0F;
								race_mult_hard [3] = 4.0F;
								race_mult_hard [4] = 3.0F;
								race_mult_hard [5] = 2.0F;
								race_mult_hard [6] = 1.0F;
								race_mult_hard [7] = 1.0F;
						
								// Formats the race time as mm:ss:cc. Example: 75.456 s gives 01,
								// 15 and floor(7545.6 % 100) = 45, so "01:15:45".
								string minuts = Mathf.Floor (player_bee.race_time / 60).ToString ("00");
								string seconds = Mathf.Floor (player_bee.race_time % 60).ToString ("00");
								string miliseconds = Mathf.Floor ((player_bee.race_time * 100) % 100).ToString ("00");
								lblTime = minuts + ":" + seconds + ":" + miliseconds;
						
								(GameObject.Find ("txt_clock").GetComponent (typeof(TextMesh)) as TextMesh).text = lblTime;
						}
			
						// Keys are boxed floats. Lookups work because GetPointMult returns exactly
						// these constants and float equality is used.
						race_mult_tex = new Hashtable ();
						race_mult_tex [3.0F] = 0;
						race_mult_tex [2.5F] = 2;
						race_mult_tex [2.0F] = 4;
						race_mult_tex [1.5F] = 6;
						race_mult_tex [4.0F] = 8;
						race_mult_tex [5.0F] = 10;
						race_mult_tex [6.0F] = 12;
						race_mult_tex [9.0F] = 14;
						race_mult_tex [1.0F] = 16;
			
						player_bee = (GameObject.Find ("Player").GetComponent (typeof(Player)) as Player).bee_info;

						// The points earned are the collected points times the multiplier, doubled
						// when the XP charm is active. Outside infinite mode the multiplier is
						// applied only when race_position is above 0, which avoids index -1 for an
						// unplaced player. Example: 300 points, 2.5 multiplier and the charm give
						// 1500.
						float final_score = player_bee.item_points * ((info.infinite_mode || player_bee.race_position > 0) ? this.GetPointMult () : 1F) * (!info.usuario.charm_xpx2 ? 1F : 2F);

						// Records the level and bar before adding XP, so AddXP can animate from
						// the old values to the new ones.
						show_lvl_txt = info.usuario.level;
						show_lvl_bar = info.usuario.GetCurrentPercentXP ();
						info.usuario.xp = (int)(info.usuario.xp + final_score);
						
						LocalInfo.MutantSetActiveRecursively (GameObject.Find ("endrace_charm_xpx2_icon"), false);
						// Trophy picks the big bee texture. Outside infinite mode it also indexes
						// the position textures as trophy minus one.
						int trophy;
						if (info.infinite_mode) {
								Player p = GameObject.Find ("Player").GetComponent ("Player") as Player;
		
								// In infinite mode a new best score ranks highest. Otherwise the
								// rank comes from how far the player got: the hard zone, then the
								// medium zone, then neither.
								if (info.jetbee_cups_InfMod [cur_cup].best_score < final_score)
										trophy = 1;
								else if (p.ObtenerZonaActual () >= p.startHardZone)
										trophy = 2;
								else if (p.ObtenerZonaActual () >= p.startMediumZone)
										trophy = 3;
								else
										trophy = 4;
								
								switch (trophy) {
								case 1:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [0];
										break;
								case 2:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [1];
										break;
								case 3:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [2];
										break;
								default:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [3];						
										break;
								}
						} else {
								// A player with no place or no recorded time is treated as eighth,
								// so every later texture index stays in the range 0 to 7.
								if (player_bee.race_position == 0 || player_bee.race_time == 0)
										trophy = 8;
								else
										trophy = player_bee.race_position;

								// Places share bee textures in groups: 1 alone, 2 to 4, 5 to 7,
								// and 8 or no place.
								switch (trophy) {
								case 1:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [0];
										break;
							
								case 2:
								case 3:
								case 4:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [1];
										break;
							
								case 5:
								case 6:
								case 7:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [2];
										break;
							
								default:
										transform.FindChild ("Position/big_bee").renderer.material.mainTexture = bee_textures [3];						
										break;
								}
						}
		
						// A user below level 2 always gets at least the level-1 XP requirement. At
						// level 1 this makes the loop below pass at least once.
						if (info.usuario.level < 2 && info.usuario.xp < Usuario.GetXPForLevel (1))
								info.usuario.xp = Usuario.GetXPForLevel (1);
			
						// Spends XP level by level, carrying the remainder over, and caps the
						// level at 99. Example: with requirements of 100 at level 3 and 120 at
						// level 4, 250 XP at level 3 ends at level 5 with 30 XP.
						while (info.usuario.xp >= Usuario.GetXPForLevel (info.usuario.level)) {
								info.usuario.xp -= Usuario.GetXPForLevel (info.usuario.level);
								info.usuario.level += 1;
								if (info.usuario.level > 99)
										info.usuario.level = 99;
						}

						player_txt = GameObject.Find ("player_txt");
						small_reward = GameObject.Find ("small_reward");
						new_record = GameObject.Find ("new_record");
						new_clock = GameObject.Find ("bg_clock");
						new_clock_record = GameObject.Find ("bg_clock_record");
						lvl_bar = GameObject.Find ("lvl_bar");
						lvl_txt = GameObject.Find ("lvl_txt").GetComponent (typeof(TextMesh)) as TextMesh;
						waiting_bar = GameObject.Find ("waiting_bar");
						LocalInfo.MutantSetActiveRecursively (waiting_bar, false);

						// Centres the waiting bar vertically between the continue button and the
						// level bar. Example: y values of 2 and -4 put it at -1.
						float new_waiting_y = (transform.FindChild ("bt_continue").position.y + lvl_bar.transform.position.y) * 0.5F;
						Vector3 waiting_tmp_pos = waiting_bar.transform.position;
						waiting_tmp_pos.y = new_waiting_y;
						waiting_bar.transform.position = waiting_tmp_pos;
			
						if (!info.infinite_mode) {
								// A best score is stored only for single-player races. The cast to
								// int drops the fraction.
								if (!esMutiltiplayer && info.jetbee_cups [cur_cup].races [cur_race].best_score < final_score)
										info.jetbee_cups [cur_cup].races [cur_race].best_score = (int)final_score;

								big_reward = GameObject.Find ("big_reward");
								// The trophy is 1 to 8 here, so these indexes are 0 to 7.
								GameObject.Find ("big_position").renderer.material.mainTexture = big_position_textures [trophy - 1];
								GameObject.Find ("player_pos").renderer.material.mainTexture = pos_textures [trophy - 1];
						} else {
								Destroy (GameObject.Find ("bg_position"));
								Destroy (GameObject.Find ("big_position"));
								Destroy (GameObject.Find ("player_pos"));
								Destroy (GameObject.Find ("big_reward"));
						}
			
						// It is a new time record when none is stored (0 or below) or the new time
						// is lower. Multiplayer and infinite mode are left out.
						if (!info.infinite_mode && !esMutiltiplayer && (info.jetbee_cups [cur_cup].races [cur_race].best_time <= 0 || info.jetbee_cups [cur_cup].races [cur_race].best_time > player_bee.race_time)) {
								LocalInfo.MutantSetActiveRecursively (new_record, true);
								LocalInfo.MutantSetActiveRecursively (new_clock, false);
								LocalInfo.MutantSetActiveRecursively (new_clock_record, true);
								// Moves the clock text under the record-clock background, which
								// stays active while bg_clock is hidden.
								GameObject.Find ("txt_clock").transform.parent = new_clock_record.transform;
						} else if (info.infinite_mode && info.jetbee_cups_InfMod [cur_cup].best_score < final_score) {
								info.jetbee_cups_InfMod [cur_cup].best_score = (int)final_score;
								LocalInfo.MutantSetActiveRecursively (new_record, true);
								LocalInfo.MutantSetActiveRecursively (new_clock_record, false);
						} else {
								LocalInfo.MutantSetActiveRecursively (new_record, false);
								LocalInfo.MutantSetActiveRecursively (new_clock_record, false);
						}
			
						// In single player, copies the rivals list from the camera into a typed
						// array and hands it to UpdateCurrentRace.
						if (!esMutiltiplayer) {
								UnityScript.Lang.Array Rivales = (Camera.main.GetComponent (typeof(Camara)) as Camara).GetRivales ();
								BeeInfo[] racers = new BeeInfo[Rivales.Count];
								for (int i = 0; i < Rivales.length; i++)
										racers [i] = Rivales [i] as BeeInfo;
								
								info.UpdateCurrentRace (racers);
						}
			
						// Loads the player's portrait in the background, so Awake finishes without
						// waiting for the request.
						StartCoroutine (this.InitPlayerImg ());
				} else {
						// Destroy takes effect after this frame, so the
						// RepositionBasedOnResolution call below still runs.
						Destroy (gameObject);
				}
		
				// Runs after the Awake work above, so the Position x it sets (score_disp) replaces
				// the -10 used in infinite mode.
				this.RepositionBasedOnResolution ();
		}
	
		/// <summary>
		/// Moves the portrait far along z while RequestBodyRank runs. It then applies the last
		/// loaded texture, places the portrait just in front again, and points the records panel at
		/// the current cup and race.
		/// </summary>
		public IEnumerator InitPlayerImg()
		{
				player_bee = (GameObject.Find ("Player").GetComponent (typeof(Player)) as Player).bee_info;
				GameObject player_img = GameObject.Find ("player_img");
				float dist = 1000F;
				Vector3 pos = player_img.transform.localPosition;
				pos.z = dist;
				player_img.transform.localPosition = pos;

				// Waits for the whole request before reading GetLastLoadedCustom, which returns
				// the texture that request loaded.
				yield return StartCoroutine (info.RequestBodyRank (info.usuario.custom_body));

				player_img.renderer.material.mainTexture = info.GetLastLoadedCustom ();
				
				dist = -0.001F;
				pos = player_img.transform.localPosition;
				pos.z = dist;
				player_img.transform.localPosition = pos;
		
				((MenuRaceInfoRecords)transform.FindChild ("Position/FacebookRecords").GetComponent (typeof(MenuRaceInfoRecords))).ChangeRaceInfo (cur_cup, cur_race);
		}
	
		/// <summary>
		/// Fits the layout, which is built for an orthographic size of 7.5 and the camera's limit_w
		/// half-width. It scales every child's y, then stretches the bars to the full width.
		/// </summary>
		public void RepositionBasedOnResolution()
		{
				float extend_x = (Camera.mainCamera.GetComponent (typeof(Camara)) as Camara).limit_w;
		
				// background
				foreach (Transform child in transform) {
						// Example: with an orthographic size of 10, a child at y = 3 moves to y =
						// 4.
						child.localPosition = new Vector3 (child.localPosition.x, child.localPosition.y * (Camera.mainCamera.orthographicSize / 7.5f), child.localPosition.z);
				}
				
				Transform header = transform.FindChild ("header");
				if (header) {
						// Puts the header's top edge at the top of the view: half its height below
						// the orthographic size.
						header.localPosition = new Vector3 (header.localPosition.x, Camera.mainCamera.orthographicSize - (header.localScale.y * 0.5F), header.localPosition.z);
						float last_scale = header.localScale.x;
						// Stretches the header to the full width (2 × limit_w). Its children's x
						// scale is then divided by the same ratio, so their own width stays the
						// same.
						header.localScale = new Vector3 (extend_x * 2, header.localScale.y, header.localScale.z);
						foreach (Transform child in header.transform) {
								// Example: a header of width 20 stretched to 30 gives a ratio of
								// 1.5, so a child's x scale of 3 becomes 2.
								child.localScale = new Vector3 (child.localScale.x / ((extend_x * 2) / last_scale), child.localScale.y, child.localScale.z);
						}
				}
		
				Transform marquee = transform.FindChild ("mainmenu_marquee");
				if (header && marquee) {
						// Places each marquee directly under the header, so it is only positioned
						// when the header exists.
						marquee.localPosition = new Vector3 (marquee.localPosition.x, Camera.mainCamera.orthographicSize - header.localScale.y - (marquee.localScale.y * 0.5F), marquee.localPosition.z);
						float last_scale = marquee.localScale.x;
						marquee.localScale = new Vector3 (extend_x * 2, marquee.localScale.y, marquee.localScale.z);
						foreach (Transform child in marquee.transform) {
								child.localScale = new Vector3 (child.localScale.x / ((extend_x * 2) / last_scale), child.localScale.y, child.localScale.z);
						}
				}
		
				marquee = transform.FindChild ("endofrace_marquee");
				if (header && marquee) {
						marquee.localPosition = new Vector3 (marquee.localPosition.x, Camera.mainCamera.orthographicSize - header.localScale.y - (marquee.localScale.y * 0.5F), marquee.localPosition.z);
						float last_scale = marquee.localScale.x;
						marquee.localScale = new Vector3 (extend_x * 2, marquee.localScale.y, marquee.localScale.z);
						foreach (Transform child in marquee.transform) {
								child.localScale = new Vector3 (child.localScale.x / ((extend_x * 2) / last_scale), child.localScale.y, child.localScale.z);
						}
				}
		
				Transform waiting_bar = transform.FindChild ("waiting_bar");
				if (waiting_bar) {
						float last_scale = waiting_bar.localScale.x;
						waiting_bar.localScale = new Vector3 (extend_x * 2, waiting_bar.localScale.y, waiting_bar.localScale.z);
						foreach (Transform child in waiting_bar.transform) {
								child.localScale = new Vector3 (child.localScale.x / ((extend_x * 2) / last_scale), child.localScale.y, child.localScale.z);
						}
				}
		
				GameObject player_items = GameObject.Find ("PlayerItemsDisplay");
				if (player_items) {
						// Pins the items display to the right edge (x = limit_w).
						player_items.transform.position = new Vector3 (extend_x, player_items.transform.position.y, player_items.transform.position.z);
				}
		
				// Parks the Position panel off screen to the right until state 6 slides it in.
				// Infinite mode undoes this in Start.
				score_disp = extend_x + 5;
				transform.FindChild ("Position").position = new Vector3 (score_disp, transform.FindChild ("Position").position.y, transform.FindChild ("Position").position.z);
		}
	
		// Secuencia de mostrado de valores en la pantalla de fin de carrera
		public void Start ()
		{
				// Infinite mode shows the Position panel right away, at x = 0, and hides the
				// records panel that InitPlayerImg fills.
				if (info.infinite_mode) {
						int i = 0;
						Vector3 tmpPos = transform.FindChild ("Position").position;
						tmpPos.x = i;
						transform.FindChild ("Position").position = tmpPos;
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/FacebookRecords").gameObject, false);
				}

				// Picks the visible share buttons. A user in CHN without Weibo gets only
				// GameCenter, Weibo gets only Share, and everyone else gets Facebook, Twitter and
				// GameCenter.
				bool isChina = info.usuario.detectedCountry == "CHN";
				if (isChina && !FacebookUnityPlugin.use_weibo) {
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Facebook").gameObject, false);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Twitter").gameObject, false);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/GameCenter").gameObject, true);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Share").gameObject, false);
				} else if (FacebookUnityPlugin.use_weibo) {
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Facebook").gameObject, false);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Twitter").gameObject, false);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/GameCenter").gameObject, false);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Share").gameObject, true);
				} else {
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Facebook").gameObject, true);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Twitter").gameObject, true);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/GameCenter").gameObject, true);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("Position/Share").gameObject, false);
				}
				// Calls Update once by hand, so the first frame is drawn before Unity's first
				// Update call.
				Update ();
		}

		/// <summary>
		/// Each frame, refreshes the buttons and the blinking images, then moves the state machine
		/// forward. Nothing past the buttons happens while race_position is 0.
		/// </summary>
		public void Update ()
		{
				updateBotones ();
		
				if (player_bee.race_position > 0) {
						if (!info.infinite_mode) {
								// Finds the first image index for the current multiplier.
								// Mathf.Repeat(Time.time, 0.2) ≤ 0.1 switches to the next index
								// every 0.1 s, which makes it blink.
								int num_race_mult = int.Parse (race_mult_tex [this.GetPointMult ()].ToString ());
								big_reward.renderer.material.mainTexture = mult_textures [(Mathf.Repeat (Time.time, 0.2f) <= 0.1f) ? num_race_mult + 1 : num_race_mult];
						}

						(player_txt.GetComponent (typeof(TextMesh)) as TextMesh).text = "" + player_bee.item_points; 
			
						// The record images blink with the same 0.1 s timing, between frames 0 and
						// 1.
						new_record.renderer.material.mainTexture = img_record [(Mathf.Repeat (Time.time, 0.2f) <= 0.1f) ? 1 : 0];
			
						if (!info.infinite_mode) {
								new_clock_record.renderer.material.mainTexture = img_clock_record [(Mathf.Repeat (Time.time, 0.2f) <= 0.1f) ? 1 : 0];
						}
			
						lvl_bar.renderer.material.SetFloat ("_ProgressValue", show_lvl_bar);
						lvl_txt.text = show_lvl_txt + "";
			
						// A multiplier of 1 has no small badge, so the badge is hidden.
						if (GetPointMult () > 1) {
								int num_race_mult = int.Parse (race_mult_tex [this.GetPointMult ()].ToString ());
								small_reward.renderer.material.mainTexture = mult_simple_textures [(Mathf.Repeat (Time.time, 0.2f) <= 0.1f) ? num_race_mult + 1 : num_race_mult];
						} else {
								LocalInfo.MutantSetActiveRecursively (small_reward, false);
						}

						// Each state starts its coroutine only once. The coroutine sets the state
						// to 0 or 3 before its first yield, so the next frame no longer matches.
						if (bScoresInScreen < 0) {
								StartCoroutine (AddMultiplier ());
						} else if (bScoresInScreen == 2) {
								StartCoroutine (AddXP ());
						} else if (bScoresInScreen == 6 && !info.infinite_mode) {
								// State 6 slides Position from off screen to x = 0 and Scores out
								// to x = -100, at 16 units per second.
								Vector3 position_pos = transform.FindChild ("Position").position;
								position_pos.x = Mathf.MoveTowards (position_pos.x, 0, Time.deltaTime * 16);
								transform.FindChild ("Position").position = position_pos;
								Vector3 scores_pos = transform.FindChild ("Scores").position;
								scores_pos.x = Mathf.MoveTowards (scores_pos.x, -100F, Time.deltaTime * 16);
								transform.FindChild ("Scores").position = scores_pos;
								// MoveTowards reaches 0 exactly, so this exact comparison ends the
								// slide. It then moves to state 7, where updateBotones only
								// handles the multiplayer timeout.
								if (transform.FindChild ("Position").position.x == 0) {
										if (!esMutiltiplayer || boton_visible2)
												LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, true);
										(transform.FindChild ("bt_continue").GetComponent (typeof(EndOfRaceToRanking)) as EndOfRaceToRanking).rankingGlobal = true;
										bScoresInScreen = 7;
										if (info.usuario.auto_facebook_post)
												(GameObject.Find ("Facebook").GetComponent (typeof(EndOfRaceFacebookPost)) as EndOfRaceFacebookPost).click ();
								}
						}
				}
		}

		/// <summary>
		/// Counts item_points up to item_points × multiplier, then doubles it if the charm is
		/// active. The counting sound plays on every frame, and the state ends at 2.
		/// </summary>
		public IEnumerator AddMultiplier ()
		{
				// Sets the state before the first yield, so Update does not start a second count.
				bScoresInScreen = 0;
				yield return new WaitForSeconds (multiplier_wait);
				// mostramos el porcentage que alcanzó
				bScoresInScreen = 1;
				// suma valores de cada puntuacion del jugador al total en un tiempo
				float points_target = player_bee.item_points * this.GetPointMult ();
				// Example: 400 points at 2× counts toward 800.1. Max(400/1.5, 1500) gives 1500 per
				// second, which is about 25 points per frame at 60 fps.
				float cur_points = (float)player_bee.item_points;
				while (points_target > cur_points) {
						// The target is overshot by 0.1, so cur_points passes points_target and
						// the loop ends. If the multiplier is 1 the loop never runs.
						cur_points = Mathf.MoveTowards (cur_points, points_target + 0.1f, Mathf.Max ((points_target - cur_points) / 1.5F, multiplier_speed) * Time.deltaTime);
						info.ReproducirSonido ((int)InfoSonido.TipoSonido.Cuenta);
						player_bee.item_points = (int)cur_points;
						yield return null;
				}
				if (info.usuario.charm_xpx2) {
						Transform charm_xp2_icon = transform.FindChild ("Scores/puntuacion_jugador/endrace_charm_xpx2_icon");
						if (charm_xp2_icon)
								LocalInfo.MutantSetActiveRecursively (charm_xp2_icon.gameObject, true);
						yield return new WaitForSeconds (0.66F);
						// Uses the already multiplied item_points, so the charm doubles the
						// multiplied total. This matches the final_score sum in Awake.
						points_target = (float)player_bee.item_points * (!info.usuario.charm_xpx2 ? 1F : 2F);
						while (points_target > cur_points) {
								cur_points = Mathf.MoveTowards (cur_points, points_target + 0.1f, Mathf.Max ((points_target - cur_points) / 1.5F, multiplier_speed) * Time.deltaTime);
								info.ReproducirSonido ((int)InfoSonido.TipoSonido.Cuenta);
								player_bee.item_points = (int)cur_points;
								yield return null;
						}
				}
				((ImagenLatiendo)player_txt.GetComponent ("ImagenLatiendo")).loop = false;
				// Snaps to the exact target, leaving out the 0.1 overshoot and the in-between
				// values cut down by the int casts.
				player_bee.item_points = (int)points_target;
				bScoresInScreen = 2;
		}

		/// <summary>
		/// Animates the level bar from the level and fraction recorded in Awake up to the stored
		/// ones, with a pause for each level-up. It may then show the power-up reminder and further
		/// notices, and ends in state 4.
		/// </summary>
		public IEnumerator AddXP ()
		{
				bScoresInScreen = 3;
				audio.Play ();
				// Holds the final level and winds info.usuario.level back to the shown level. The
				// level then climbs one step at a time, so level-based checks and
				// GetCurrentPercentXP see each level in turn.
				int end_user_level = info.usuario.level;
				info.usuario.level = show_lvl_txt;
				// The speed is the distance still to fill in this segment divided by
				// xp_bar_duration. Example: a bar going from 0.4 to 0.7 at the same level moves
				// 0.12 per second.
				float bar_speed = ((show_lvl_txt >= end_user_level) ? (info.usuario.GetCurrentPercentXP () - show_lvl_bar) : (1f - show_lvl_bar)) / xp_bar_duration;
				// Keeps going while the bar is below the final percentage or levels remain to
				// show.
				while (show_lvl_bar < info.usuario.GetCurrentPercentXP () || show_lvl_txt < end_user_level) {
						lvl_bar.renderer.material.SetColor ("_OverColor", Vector4.Lerp (new Vector4 (0.75F, 0.75F, 0.14F, 1.0F), new Vector4 (0, 0, 0, 1.0F), Mathf.Repeat (Time.time, 0.25F) / 0.25F));	
						float points_obj = (show_lvl_txt < end_user_level) ? 1F : info.usuario.GetCurrentPercentXP ();
						// Each earlier level fills to 1; the last level fills to the stored
						// percentage. The 0.1 overshoot lets the bar pass its target and end the
						// loop.
						show_lvl_bar = Mathf.MoveTowards (show_lvl_bar, points_obj + 0.1F, Time.deltaTime * bar_speed);			
						// A full bar counts as one level: it resets to 0 and the real level is
						// raised by one. The achievement and Kiip checks are then rerun for that
						// level.
						if (show_lvl_bar >= 1) {
								show_lvl_txt++;
								show_lvl_bar = 0;
								info.usuario.level = show_lvl_txt;
								info.checkAchievementsUserLevel ();
								info.checkKiipUserLevel ();
								
								audio.Stop ();
								// The bar sound stops while the level-up notice runs, and the
								// animation resumes after it.
								yield return StartCoroutine (new LocalInfo.NotifyLevelUpGenerator (info).GetEnumerator ());
								audio.Play ();
								// After a level-up the speed is recalculated for the next segment,
								// with a floor of 0.1 per second.
								bar_speed = Mathf.Max (0.1F, ((show_lvl_txt >= end_user_level) ? (info.usuario.GetCurrentPercentXP () - show_lvl_bar) : (1f - show_lvl_bar)) / (xp_bar_duration));
						}
						yield return null;
				}
				audio.Stop ();
				
				// The reminder pauses the rest of the sequence until its popups clear
				// mostrando_reminder_buy_power_up.
				if (info.usuario.powerUps == 0) {
						yield return StartCoroutine (ReminderBuyPowerUp ());
				}
		
				yield return StartCoroutine (info.ReminderBeeOfTheWeek ());
				info.NotifyMissionCompleted ();

				lvl_bar.renderer.material.SetColor ("_OverColor", new Vector4 (0, 0, 0, 1.0F));
				show_lvl_bar = info.usuario.GetCurrentPercentXP ();
				// State 4 lets updateBotones show the continue button, and the play-again button
				// in infinite mode.
				bScoresInScreen = 4;
		}

		/// <summary>
		/// Removes the level-up popup and clears wait_notification.
		/// </summary>
		public void ContinueLevelUp ()
		{
				GameObject.Destroy (GameObject.Find ("LevelUpNotificationPopup"));
				wait_notification = false;
		}

		/// <summary>
		/// Runs every frame: refreshes the multiplayer countdown text and shows or hides the end
		/// buttons by state.
		/// </summary>
		private void updateBotones ()
		{
				//Actualiza el tiempo de espera
				if (main_camara == null) {
						main_camara = (Camara)FindObjectOfType (typeof(Camara));
				}
				float aux = main_camara.TiempoRestanteMuerteSubita ();
				// Negative remaining time shows as zero. The raw value aux is still used for the
				// timeout checks below.
				float aux2 = aux >= 0 ? aux : 0;
				// Example: 75.456 s remaining is shown as "01:15.45".
				string minuts = Mathf.Floor (aux2 / 60).ToString ("00");
				string seconds = Mathf.Floor (aux2 % 60).ToString ("00");
				string miliseconds = Mathf.Floor ((aux2 * 100) % 100).ToString ("00");
				// If the translated text is missing or empty, the English text is used. The time
				// goes in place of __1__.
				string str = TextManager.GetText ("Waiting for other Bees... (Time: __1__)");
				if (string.IsNullOrEmpty (str)) {
						str = "Waiting for other Bees... (Time: __1__)";
				}
				(waiting_bar.transform.FindChild ("waiting_txt").GetComponent (typeof(TextMesh)) as TextMesh).text = str.Replace ("__1__", minuts + ":" + seconds + "." + miliseconds);
				// The waiting bar is shown only in multiplayer.
				LocalInfo.MutantSetActiveRecursively (waiting_bar, esMutiltiplayer);
		
				// The continue and play-again buttons stay hidden until the score and XP
				// animations reach state 4.
				if (bScoresInScreen < 4) {
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, false);
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_play_again").gameObject, false);
				} else if (bScoresInScreen == 4) {
						if (!esMutiltiplayer || boton_visible1)
								LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, true);
						// In multiplayer, when the countdown has run out, the continue button is
						// shown and clicked for the player.
						if (esMutiltiplayer && aux <= 0) {
								LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, true);
								(transform.FindChild ("bt_continue").GetComponent (typeof(EndOfRaceToRanking)) as EndOfRaceToRanking).click ();
						}
						if (info.infinite_mode) {
								LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_play_again").gameObject, true);
						}
				} else if (bScoresInScreen == 5) {
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, false);
				} else if (bScoresInScreen == 6) {
						LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, false);
				} else if (bScoresInScreen == 7) {
						// State 7 keeps the same multiplayer timeout behaviour after the panels
						// have slid in.
						if (esMutiltiplayer && aux <= 0) {
								LocalInfo.MutantSetActiveRecursively (transform.FindChild ("bt_continue").gameObject, true);
								(transform.FindChild ("bt_continue").GetComponent (typeof(EndOfRaceToRanking)) as EndOfRaceToRanking).click ();
						}
				}
		}
	
		/// <summary>
		/// Within this file, this is the only way states 5 and 6 are set. State 6 starts the panel
		/// slide in Update.
		/// </summary>
		public void setBScoresInScreen (int newState)
		{
				bScoresInScreen = newState;
		}
	
		public string getTiempoCarrera ()
		{
				return lblTime;
		}
	
		public BeeInfo getPlayerBee ()
		{
				return player_bee;
		}
	
		// Destruyendo LLuvia de monedas
		public void OnDisable ()
		{
				// Deletes the LluviaDeMonedas child of the main camera, if there is one, when this
				// screen is disabled.
				if (Camera.mainCamera) {
						if (Camera.mainCamera.transform.FindChild ("LluviaDeMonedas")) {
								Destroy (Camera.mainCamera.transform.FindChild ("LluviaDeMonedas").gameObject);
						}
				}
		}

		/// <summary>
		/// Every second call, depending on the parity of contador_reminder_buy_power_up, opens a
		/// popup offering to refill power-ups. The other calls clear the flag at once. The
		/// coroutine then yields until a popup callback clears mostrando_reminder_buy_power_up.
		/// </summary>
		public IEnumerator ReminderBuyPowerUp ()
		{
				mostrando_reminder_buy_power_up = true;
				// The counter is raised on every call, so the popup opens only on even counts.
				if (info.contador_reminder_buy_power_up % 2 == 0) {
						NotificationPopup new_popup = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;
						new_popup.gameObject.name = "ReminderBuyPowerUpNotificationPopup";
						new_popup.ChangeHeader ("n_header_attention", 1);
						new_popup.ChangeImage ("n_illust_atencion");
						new_popup.AddButton ("m_btext_accept", AceptarReminderBuyPowerUp, 0, false);
						new_popup.AddButton ("home_ranking_but_cancel", CancelarReminderBuyPowerUp, 0, false);
						new_popup.AddText ("You fool! You have run out of Power Ups! Without Power Ups you can't use the blue cute stars. Do you want to refill them now?");
						new_popup.RepositionNotification (false);
				} else {
						mostrando_reminder_buy_power_up = false;
				}
				info.contador_reminder_buy_power_up++;
				// Holds AddXP here. The flag is cleared by CancelarReminderBuyPowerUp, by
				// ClosePurchase, or by the odd-count branch above.
				while (mostrando_reminder_buy_power_up)
						yield return null;
		}

		/// <summary>
		/// Declining closes the reminder and releases AddXP.
		/// </summary>
		public void CancelarReminderBuyPowerUp ()
		{
				GameObject.Destroy (GameObject.Find ("ReminderBuyPowerUpNotificationPopup"));
				mostrando_reminder_buy_power_up = false;
		}

		/// <summary>
		/// Replaces the reminder with a buy popup for shop item 12. The flag stays set, so AddXP
		/// keeps waiting until ClosePurchase runs.
		/// </summary>
		public void AceptarReminderBuyPowerUp ()
		{
				GameObject.Destroy (GameObject.Find ("ReminderBuyPowerUpNotificationPopup"));
				NotificationPopup new_popup = (Instantiate (Resources.Load ("Notification/NotificationPopup", typeof(GameObject))) as GameObject).GetComponent (typeof(NotificationPopup)) as NotificationPopup;
				new_popup.name = "ComprarPowerUpsNotificationPopup";
				info.loadShopItemList ();
				// ClosePurchase runs on close and AceptPurchase on accept.
				StartCoroutine (new_popup.MakeBuyNotification (ClosePurchase, AceptPurchase, info.shop_item_list [12], null, 0));
		}

		public void ClosePurchase ()
		{
				GameObject.Destroy (GameObject.Find ("ComprarPowerUpsNotificationPopup"));
				mostrando_reminder_buy_power_up = false;
		}

		/// <summary>
		/// Runs the purchase as a coroutine, so it can wait for the coin animation.
		/// </summary>
		public void AceptPurchase ()
		{
				StartCoroutine (ExecutePurchase ());
		}

		/// <summary>
		/// Pays for shop item 12 with coins if the user has enough. Otherwise it swaps the buy
		/// popup for one that offers coin packs.
		/// </summary>
		public IEnumerator ExecutePurchase ()
		{
				// Enough coins: the purchase and transaction are recorded right away. The popup
				// closes only after the coin animation ends.
				if (info.usuario.coins >= info.shop_item_list [12].value) {
						info.InitCoinAnim (info.shop_item_list [12]);

						info.SaveTransaction (info.shop_item_list [12]);
						MenuFleaMarket.StaticMakePurchase (info.shop_item_list [12]);
            
						// ClosePurchase runs only after this wait, so AddXP stays paused until the
						// coin animation finishes.
						while (info.IsDoingCoinAnim())
								yield return null;
            
						ClosePurchase ();
				} else {
						// Not enough coins: the buy popup is removed. Cancelling the coin offer
						// through cancelPurchase brings it back.
						GameObject.Destroy (GameObject.Find ("ComprarPowerUpsNotificationPopup"));
						NotificationPopup noCoin_popup = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;
						noCoin_popup.name = "MoreCoinsNotificationPopup";
						info.loadShopItemList ();

						StartCoroutine (noCoin_popup.MakeBuyNotification (cancelPurchase, AcceptMoreCoins, null, info.getItemCoinNeeded (), 1));
				}
		}

		/// <summary>
		/// Goes back from the coin offer to the power-up buy popup.
		/// </summary>
		public void cancelPurchase ()
		{
				GameObject.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));
				AceptarReminderBuyPowerUp ();
		}

		/// <summary>
		/// Reads the coin pack chosen in the coin popup. When it has a price text, the pack is
		/// bought through StoreKit; otherwise a connection notice is shown.
		/// </summary>
		public void AcceptMoreCoins ()
		{
				// The selected item must be read before the popup is destroyed below.
				coin_item = (GameObject.Find ("MoreCoinsNotificationPopup").GetComponent (typeof(NotificationPopup)) as NotificationPopup).selected_item;
		
				//Solo si tiene internet compra por IAP
				if (coin_item.priceLocale != String.Empty) {
			
						//Hacer la compra por IAP
						StartCoroutine (MakePurchase ());
			
						//Hacer que se destruya el Objeto MoreCoinsNotificaionPopup
						GameObject.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));
			
						//Hacer que se destruya el Objeto ComprarPowerUpsNotificationPopup
						ClosePurchase ();
				} else {
						// A pack without a price text cannot be bought, so a notice whose accept
						// button leads back to the power-up offer is shown.
						GameObject.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));
						NotificationPopup new_popup = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;
						new_popup.name = "NotificationPopup";
						new_popup.ChangeHeader ("n_header_attention", 1);
						new_popup.AddButton ("m_btext_accept", buttonAcceptMoreCoins, 0, false);
						new_popup.ChangeImage ("n_illust_sad");
						new_popup.AddTextLine ("You need internet connection to buy.");
						new_popup.AddTextLine ("Connect to internet and try again.");
						new_popup.RepositionNotification (false);
				}
		}

		/// <summary>
		/// Closes the connection notice and returns to the power-up buy popup through
		/// cancelPurchase.
		/// </summary>
		public void buttonAcceptMoreCoins ()
		{
				GameObject.Destroy (GameObject.Find ("NotificationPopup"));
				this.cancelPurchase ();
		}

		/// <summary>
		/// Starts the StoreKit purchase, hides the coin window while it waits, then gives the coins
		/// on success or shows a connection notice on failure.
		/// </summary>
		public IEnumerator MakePurchase ()
		{
				// StartCoroutine runs this line before AcceptMoreCoins destroys the popup, so Find
				// still returns it.
				NotificationPopup new_popup = (GameObject.Find ("MoreCoinsNotificationPopup").GetComponent (typeof(NotificationPopup)) as NotificationPopup);
		
				//Realizar la compra
				StoreKitUnity.purchaseProduct (coin_item.productStoreId, 1);
		
				// Only if the purchase is still pending: the popup window is hidden and its info
				// bar shows progress.
				if (StoreKitUnity.WaitingForPurchase ()) {
						//Ocultar la ventana actual y cambiar la barra de informacion
						LocalInfo.MutantSetActiveRecursively (new_popup.transform.FindChild ("window").gameObject, false);
						new_popup.ChangeInfoBar ("Completing transaction...");
				}
		
				// Checks the purchase state about three times a second until StoreKit stops
				// waiting.
				while (StoreKitUnity.WaitingForPurchase ())
						yield return new WaitForSeconds (0.33F);

				//Revisar si la compra salio bien, es decir que hubo internet y Apple efectuo la transaccion
				if (StoreKitUnity.isOKTransaction ()) {
						// guarda la transaccion en un registro local de transacciones
						info.SaveTransaction (coin_item);
			
						//Si fue exitosa, entonces le da al jugador las monedas compradas
						MenuFleaMarket.StaticMakePurchase (coin_item);
						// Waits for the coin animation, then reopens the power-up buy popup so the
						// new coins can be spent.
						while (StoreKitUnity.WaitingForPurchase () || info.IsDoingCoinAnim())
								yield return null;
			
						//Hacer que se destruya el Objeto MoreCoinsNotificaionPopup
						GameObject.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));
			
						//Hacer que se destruya el Objeto ComprarPowerUpsNotificationPopup
						AceptarReminderBuyPowerUp ();
				} else {
						//Hacer que se destruya el Objeto MoreCoinsNotificaionPopup
						GameObject.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));
			
						//Hay que avisar al usuario que hubo un error
						NotificationPopup noInternet_popup = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;
						noInternet_popup.name = "NotificationPopup";
						noInternet_popup.ChangeHeader ("n_header_attention", 1);
						// This notice's accept button only closes the notice. It does not reopen
						// the power-up offer.
						noInternet_popup.AddButton ("m_btext_accept", () => GameObject.Destroy (GameObject.Find ("NotificationPopup")), 0, false);
						noInternet_popup.ChangeImage ("n_illust_sad");
						noInternet_popup.AddTextLine ("You need internet connection to buy.");
						noInternet_popup.AddTextLine ("Connect to internet and try again.");
						noInternet_popup.RepositionNotification (false);
				}
		}
}
