/*
 * Drives the main menu's start-race panel. Start looks up the shared LocalInfo and MainMenu
 * objects, spawns a child prefab and sizes the background and item display to the menu camera.
 * Each enable runs the init coroutine. It reads cup, race and difficulty from the user's saved
 * selection, or from the connection when a multiplayer connection object exists. It then sets the
 * mission buttons, rank and record labels, star icon, marquee layout and race icon. In multiplayer
 * it runs cartelRandom instead, which flicks through random race icons before showing the chosen
 * race and re-enabling the start button.
 */
using System;
using System.Collections;

using UnityEngine;

[System.Serializable]
public class MainMenuStartRace : MonoBehaviour
{
	private LocalInfo info;

	private MainMenu mainMenu;

	private GameObject race_icon;

	private MainMenuMarquee race_marquee;

	private GameObject bt_start;

	private GameObject star_icon;

	/// <summary>
	/// Indexed directly by LocalInfo.GetCurrentPlayerRank, so that rank must fall in 0..7.
	/// </summary>
	private string[] rank_texts = new string[8];

	public virtual void Start()
	{
		this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		this.mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
		this.rank_texts[0] = "1st";
		this.rank_texts[1] = "2nd";
		this.rank_texts[2] = "3rd";
		this.rank_texts[3] = "4th";
		this.rank_texts[4] = "5th";
		this.rank_texts[5] = "6th";
		this.rank_texts[6] = "7th";
		this.rank_texts[7] = "8th";
		this.bt_start = GameObject.Find("bt_start");
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("FleaMarketExpress"));
		gameObject.name = "FleaMarketExpress";
		gameObject.transform.parent = this.transform;
		Vector3 localPosition = gameObject.transform.localPosition;
		localPosition.z = -5.5f;
		gameObject.transform.localPosition = localPosition;
		Transform transform = this.transform.FindChild("bg_startrace");
		Vector3 localScale = transform.localScale;
		// orthographicSize is half the view height, so doubling it makes the background fill the
		// screen vertically.
		localScale.y = Camera.mainCamera.orthographicSize * 2f;
		transform.localScale = localScale;
		localScale = transform.localScale;
		localScale.x = ((CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu))).limit_w * 2f;
		transform.localScale = localScale;
		// Tiling follows world scale so texture tiles keep a fixed size: a world width of 17 gives
		// 32 horizontal repeats.
		transform.gameObject.renderer.material.mainTextureScale = new Vector2(transform.lossyScale.x * 64f / 34f, transform.lossyScale.y * 64f / 60f);
		Transform transform2 = this.transform.FindChild("PlayerItemsDisplay").transform;
		Vector3 itemsPosition = transform2.localPosition;
		// Puts the item display 2.2 units below the top edge of the camera view.
		itemsPosition.y = Camera.mainCamera.orthographicSize - 2.2f;
		transform2.localPosition = itemsPosition;
		// Unity's own OnEnable runs before Start, while info and mainMenu are still null, so init
		// does nothing then; this call repeats it once the references exist.
		this.OnEnable();
	}


	public virtual void OnEnable()
	{
		StartCoroutine_Auto(init());
	}

	private IEnumerator init()
	{
		if (this.info != null && this.mainMenu != null)
		{
			bool multiplayer = GameObject.Find("multiplayerConnection") != null;
			Conexion conexion = null;
			if (multiplayer)
			{
				conexion = (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));
			}
			int idCup = (!multiplayer) ? this.info.usuario.last_cup_selected : conexion.multi_cup_selected;
			int idRace = (!multiplayer) ? this.info.usuario.last_race_selected : conexion.multi_race_selected;
			// Multiplayer always uses difficulty 2.
			int idDif = (!multiplayer) ? this.info.usuario.last_difficult_selected : 2;
			Transform faceInfo = this.transform.FindChild("mainmenu_ready_bg/FacebookRecords");
			((MenuRaceInfoRecords)faceInfo.GetComponent(typeof(MenuRaceInfoRecords))).ChangeRaceInfo(idCup, idRace);
			Race race = this.info.jetbee_cups[idCup].races[idRace];
			MissionClass missionActual = race.GetCurrentMission();
			// Both mission buttons are hidden and no mission is set when the race has no best
			// time, in infinite mode, in multiplayer or when the race has no missions. Otherwise
			// bt_mission shows while a mission remains and bt_mission_done shows once none is
			// left.
			if (race.best_time <= 0 || this.info.infinite_mode || multiplayer || race.missions.Length <= 0)
			{
				LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("bt_mission").gameObject, false);
				LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("bt_mission_done").gameObject, false);
				this.info.SetMisionActual(null);
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("bt_mission").gameObject, missionActual != null);
				LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("bt_mission_done").gameObject, missionActual == null);
				if (missionActual != null)
				{
					this.info.SetMisionActual(missionActual);
				}
				else
				{
					this.info.SetMisionActual(null);
				}
			}
			this.race_icon = GameObject.Find("mainmenu_startrace_icon");
			if (!this.info.infinite_mode)
			{
				TextMesh textMesh = GameObject.Find("mainmenu_startrace_rank_label").GetComponent("TextMesh") as TextMesh;
				string text = TextManager.GetText("RANK: ");
				if (string.IsNullOrEmpty(text))
				{
					text = "RANK: ";
				}
				textMesh.text = text + this.rank_texts[this.info.GetCurrentPlayerRank()];
			}
			TextMesh textMesh2 = GameObject.Find("mainmenu_startrace_record_label").GetComponent("TextMesh") as TextMesh;
			float time = 0f;
			if (this.info.infinite_mode)
			{
				int score = this.info.jetbee_cups_InfMod[this.info.usuario.last_cup_selected_infinite_mode].best_score;
				textMesh2.text = "RECORD: " + score + "pts";
			}
			else
			{
				time = this.info.jetbee_cups[idCup].races[idRace].best_time;
				// Formats seconds as mm:ss.hh; for 83.456 the parts are 1, 23 and 45, giving
				// "01:23.45".
				string text2 = Mathf.Floor(time / 60).ToString("00") + ":" + Mathf.Floor(time % 60).ToString("00") + "." + Mathf.Floor(time * 100 % 100).ToString("00");
				if (time <= 0)
				{
					text2 = "--:--.--";
				}
				textMesh2.text = "RECORD: " + text2;
			}
			this.star_icon = GameObject.Find("mainmenu_startrace_star");
			if (this.star_icon)
			{
				// best_pos keeps one decimal digit per difficulty, and this picks the digit at
				// position idDif. With best_pos 321 and idDif 1 it gives floor(32.1) % 10 = 2. A
				// digit of 0 means no star; otherwise stars_tex[digit - 1] is shown.
				float posicion = Mathf.Floor((float)(this.info.jetbee_cups[idCup].races[idRace].best_pos / Mathf.Pow(10f, (float)idDif))) % 10f;
				if (posicion > 0 && !this.info.infinite_mode)
				{
					this.star_icon.renderer.material.mainTexture = (Texture)this.mainMenu.stars_tex[(int)(posicion - 1f)];
					// The star is shown or hidden by moving it 20 units along x. The -20 checks
					// keep repeated enables from moving it more than once in either direction.
					if (this.star_icon.transform.position.x < -20)
					{
						Vector3 starPosition = this.star_icon.transform.position;
						starPosition.x = this.star_icon.transform.position.x + 20;
						this.star_icon.transform.position = starPosition;
					}
				}
				else if (this.star_icon.transform.position.x > -20)
				{
					Vector3 starPosition = this.star_icon.transform.position;
					starPosition.x = this.star_icon.transform.position.x - 20;
					this.star_icon.transform.position = starPosition;
				}
			}
			Transform marquee = this.transform.FindChild("mainmenu_starttrace_marquee");
			Transform transform = this.transform.FindChild("mainmenu_start_rank_strip");
			GameObject gameObject = GameObject.Find("mainmenu_header");
			if (gameObject && marquee && transform)
			{
				// Positions are centres and lossyScale is used as size, so the marquee sits just
				// under the header, below the camera's top edge.
				float marquee_y = Camera.mainCamera.orthographicSize - gameObject.transform.lossyScale.y - marquee.transform.lossyScale.y * 0.5f;
				Vector3 marqueePosition = marquee.position;
				marqueePosition.y = marquee_y;
				marquee.position = marqueePosition;
				// Stacks the rank strip directly under the marquee in the same way.
				float ranking_strip_y = marquee.position.y - marquee.transform.lossyScale.y * 0.5f - transform.transform.lossyScale.y * 0.5f;
				Vector3 stripPosition = transform.position;
				stripPosition.y = ranking_strip_y;
				transform.position = stripPosition;
				float cameraWidth = ((CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu))).limit_w;
				float marqueeWidth = marquee.localScale.x;
				Vector3 marqueeScale = marquee.localScale;
				marqueeScale.x = cameraWidth * 2f;
				marquee.localScale = marqueeScale;
				foreach (Transform child in marquee.transform)
				{
					Vector3 childScale = child.localScale;
					// Cancels the marquee's horizontal stretch for each child so their widths stay
					// as they were. Stretching 10 to 20 gives a ratio of 2, so a child at 0.5
					// becomes 0.25.
					childScale.x = child.localScale.x / (cameraWidth * 2f / marqueeWidth);
					child.localScale = childScale;
				}
				// Lines the strip's left edge up with the camera's left limit.
				float ranking_strip_x = -cameraWidth + transform.localScale.x * 0.5f;
				stripPosition = transform.position;
				stripPosition.x = ranking_strip_x;
				transform.position = stripPosition;
			}
			LocalInfo.MutantSetActiveRecursively(transform.gameObject, !this.info.infinite_mode);
			if (multiplayer)
			{
				StartCoroutine_Auto(cartelRandom());
			}
			else if ((this.info.infinite_mode || this.info.usuario.last_cup_selected > 0) && (!this.info.infinite_mode || this.info.usuario.last_cup_selected_infinite_mode > 0))
			{
				this.race_marquee = (MainMenuMarquee)marquee.gameObject.GetComponent(typeof(MainMenuMarquee));
				this.race_marquee.InitMarquee("   -   " + this.info.jetbee_cups[this.info.usuario.last_cup_selected].cup_name + " ");
				if ((bool)this.race_icon)
				{
					// Cups are numbered from 1 and hold 4 races each, so cup 2, race 3 maps to
					// icon 7. In infinite mode the index is simply cup - 1.
					int cup = (!this.info.infinite_mode) ? ((this.info.usuario.last_cup_selected - 1) * 4 + this.info.usuario.last_race_selected) : (this.info.usuario.last_cup_selected_infinite_mode - 1);
					// The coroutine yields one frame at a time until the icon array is long enough
					// to hold the index.
					while (cup >= ((!this.info.infinite_mode) ? this.mainMenu.race_icons_tex.Length : this.mainMenu.infinite_icons_tex.Length))
					{
						yield return null;
					}
					this.race_icon.renderer.material.mainTexture = (Texture)((!this.info.infinite_mode) ? this.mainMenu.race_icons_tex[cup] : this.mainMenu.infinite_icons_tex[cup]);
				}
			}
			// Starts LocalInfo's loading-screen coroutine with empty text and "Blanco".
			StartCoroutine_Auto(this.info.loadingScreen(string.Empty, "Blanco"));
			// Applies one rotation step to the star right away.
			Update();
		}
	}

	public virtual void Update()
	{
		if (this.star_icon)
		{
			this.star_icon.transform.Rotate(Vector3.forward * 120f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Runs only in multiplayer. It reads bt_start, race_icon and mainMenu, which Start and init
	/// set beforehand.
	/// </summary>
	public virtual IEnumerator cartelRandom()
	{
		(this.bt_start.GetComponent("Button") as Button).enabled = false;
		// The start button is disabled and greyed out through its shader's saturation and alpha
		// until the draft finishes.
		this.bt_start.renderer.material.SetFloat("_Saturation", 0.05f);
		this.bt_start.renderer.material.SetFloat("_Alpha", 0.7f);
		GameObject star_icon = GameObject.Find("mainmenu_startrace_star");
		LocalInfo.MutantSetActiveRecursively(star_icon, false);
		MainMenuMarquee race_marquee = (MainMenuMarquee)GameObject.Find("mainmenu_starttrace_marquee").GetComponent(typeof(MainMenuMarquee));
		string text = TextManager.GetText(" Drafting race ... ");
		if (string.IsNullOrEmpty(text))
		{
			text = " Drafting race ... ";
		}
		race_marquee.InitMarquee(text);
		Conexion conexion = null;
		conexion = (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));
		for (int i = 0; i < 32; i++)
		{
			// Shows a random race icon on each of the 32 steps.
			this.race_icon.renderer.material.mainTexture = (Texture)this.mainMenu.race_icons_tex[UnityEngine.Random.Range(0, this.mainMenu.race_icons_tex.Length - 1)];
			// The delay grows with the square of the step, from near zero to about 0.28 s at step
			// 31, so the flicking slows down. The whole draft lasts about 3 seconds.
			float time = ((float)i + 0.5f) / 60f;
			yield return new WaitForSeconds(time * time);
		}
		// Uses the same (cup - 1) * 4 + race icon index as init, taken from the connection's
		// selection.
		this.race_icon.renderer.material.mainTexture = (Texture)this.mainMenu.race_icons_tex[(conexion.multi_cup_selected - 1) * 4 + conexion.multi_race_selected];
		race_marquee.InitMarquee("  -" + this.info.jetbee_cups[conexion.multi_cup_selected].cup_name + "-  ");
		this.bt_start.renderer.material.SetFloat("_Saturation", 1f);
		this.bt_start.renderer.material.SetFloat("_Alpha", 1f);
		(this.bt_start.GetComponent("Button") as Button).enabled = true;
	}
}
