/*
 * Runs the end-of-race ranking screen. In single player it builds one tab per racer from the
 * camera's rival list, and in multiplayer from the connection's player list. It then slides the
 * tabs in, counts each racer's race points into their cup points, and in single player slides the
 * tabs into cup order. Update starts the ShowScoreTabs coroutine on the first frame. While the
 * stage counter bScoresInScreen is above zero, Update rewrites every tab's texts and x position
 * each frame from rangkingBee and tab_pos, which the coroutine keeps changing. In multiplayer, a
 * countdown taken from the camera leads to an automatic exit.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RaceRanking : MonoBehaviour
{

	public Texture2D tex_cup_ranking;

	public GUIStyle btnStyle;

	public GUIStyle lblStyle;

	public Texture2D[] tab_textures_single;

	public Texture2D[] tab_textures_multi;

	public Texture2D[] feedback_textures_single;

	public Texture2D[] feedback_textures_multi;

	public Texture2D[] pos_textures;

	public Texture2D[] bee_textures;

	public GameObject tab_single_player;

	public GameObject tab_multi_player;

	public bool boton_visible3;

	private LocalInfo info;

	/// <summary>
	/// Points for each finishing index after sorting: 15,12,10,8,6,4,2,0, or 3,2,1,0,… in FRIENDS
	/// games.
	/// </summary>
	private int[] race_pts;

	private bool reordenar;

	/// <summary>
	/// Stage counter: -1 means not started, 0 building tabs, 1 sliding in, 2 slid in, 3 counting
	/// points, 4 finished.
	/// </summary>
	private int bScoresInScreen = -1;

	public int sliding_speed = 2400;

	public int points_speed = 5;

	private bool bShowTimes;

	private bool bRankingAdded;

	private bool bTimeSwitched;

	private bool bMultiplayer;

	private Conexion conexion;

	/// <summary>
	/// Multiplier indexed by position. It has nine entries so that index 8, the position of a racer
	/// who did not finish, is valid and gives 0.
	/// </summary>
	private int[] race_pts_mult;

	private GameObject coldown_bar;

	private float autoExit = 30f;

	private RangkingBee[] rangkingBee;

	private GameObject[] guardarTabs;

	private bool blink_points;

	/// <summary>
	/// X position for each tab. It starts off screen, ShowScoreTabs moves it to 0, and Update
	/// applies it.
	/// </summary>
	private float[] tab_pos;

	/// <summary>
	/// Race points already added to each tab. The counting loop and BlinkPoints both compare it
	/// with race_points.
	/// </summary>
	private int[] contador;

	public BeeInfo[] bee_ranking;

	public virtual void Awake()
	{
		// The continue button stays hidden until the ranking sequence decides to show it.
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("bt_continue").gameObject, false);
	}

	public virtual void Start()
	{
		guardarTabs = new GameObject[8];
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		coldown_bar = transform.FindChild("exit_bar").gameObject;
		// Multiplayer mode is chosen only by whether an object named multiplayerConnection exists.
		if (GameObject.Find("multiplayerConnection"))
		{
			bMultiplayer = true;
			conexion = GameObject.Find("multiplayerConnection").GetComponent("Conexion") as Conexion;
			// Sends the player's online points and level, separated by '#', after a /RANKING tag.
			string mensaje = "/RANKING";
			mensaje = mensaje + ("#" + info.usuario.puntos_online);
			mensaje = mensaje + ("#" + info.usuario.level);
			conexion.enviar(mensaje);
			// In VIP games, first place gets ×3 and second ×2, and everyone else ×1. Index 8 gives
			// 0.
			race_pts_mult = new int[9] { (conexion.typeGame == "VIP") ? 3 : 1, (conexion.typeGame == "VIP") ? 2 : 1, 1, 1, 1, 1, 1, 1, 0 };
		}
		else
		{
			// In single player the exit bar is removed. Update only touches it when in
			// multiplayer.
			UnityEngine.Object.Destroy(coldown_bar);
		}
		race_pts = new int[8];
		if (bMultiplayer && conexion.typeGame == "FRIENDS")
		{
			race_pts[0] = 3;
			race_pts[1] = 2;
			race_pts[2] = 1;
			race_pts[3] = 0;
			race_pts[4] = 0;
			race_pts[5] = 0;
			race_pts[6] = 0;
			race_pts[7] = 0;
		}
		else
		{
			race_pts[0] = 15;
			race_pts[1] = 12;
			race_pts[2] = 10;
			race_pts[3] = 8;
			race_pts[4] = 6;
			race_pts[5] = 4;
			race_pts[6] = 2;
			race_pts[7] = 0;
		}
		// Swaps in the header texture for the current language if a resource exists at
		// Localization/<idioma>/<name>_<idioma>.
		if ((bool)Resources.Load("Localization/" + info.idioma + "/" + tex_cup_ranking.name + "_" + info.idioma))
		{
			tex_cup_ranking = (Texture2D)Resources.Load("Localization/" + info.idioma + "/" + tex_cup_ranking.name + "_" + info.idioma, typeof(Texture2D));
		}
		RepositionBasedOnResolution();
	}

	public virtual void RepositionBasedOnResolution()
	{
		float limit_w = ((Camara)Camera.mainCamera.GetComponent(typeof(Camara))).limit_w;
		// Scales every child's y by orthographicSize/7.5, so the layout is built for a size of
		// 7.5. For example, y 3 at size 10 becomes 4.
		foreach (Transform i in transform)
		{
			float display_offset = i.localPosition.y * (Camera.mainCamera.orthographicSize / 7.5f);
			Vector3 localPosition = i.localPosition;
			localPosition.y = display_offset;
			i.localPosition = localPosition;
		}
		Transform header = transform.FindChild("header");
		if ((bool)header)
		{
			// Pins the header to the top edge: centre y equals the camera's half height minus half
			// the header's height.
			float r_pos = Camera.mainCamera.orthographicSize - header.localScale.y * 0.5f;
			Vector3 localPosition2 = header.localPosition;
			localPosition2.y = r_pos;
			header.localPosition = localPosition2;
			float ref_size = header.localScale.x;
			Vector3 localScale = header.localScale;
			localScale.x = limit_w * 2f;
			header.localScale = localScale;
			foreach (Transform t in header)
			{
				// Children are divided by the parent's stretch factor to keep their world width.
				// With ref 10 and limit_w 8 the factor is 1.6, so a child scale of 2 becomes 1.25
				// (16×1.25 = 10×2).
				float adapted_sprite_width = t.localScale.x / (limit_w * 2f / ref_size);
				Vector3 localScale2 = t.localScale;
				localScale2.x = adapted_sprite_width;
				t.localScale = localScale2;
			}
		}
		Transform marquee = transform.FindChild("mainmenu_marquee");
		if ((bool)header && (bool)marquee)
		{
			// Places the marquee directly under the header. It needs both the header and the
			// marquee to be present.
			float m_pos = Camera.mainCamera.orthographicSize - header.localScale.y - marquee.localScale.y * 0.5f;
			Vector3 localPosition3 = marquee.localPosition;
			localPosition3.y = m_pos;
			marquee.localPosition = localPosition3;
			float ref_size2 = marquee.localScale.x;
			Vector3 localScale3 = marquee.localScale;
			localScale3.x = limit_w * 2f;
			marquee.localScale = localScale3;
			foreach (Transform t2 in marquee)
			{
				float adapted_sprite_width2 = t2.localScale.x / (limit_w * 2f / ref_size2);
				Vector3 localScale4 = t2.localScale;
				localScale4.x = adapted_sprite_width2;
				t2.localScale = localScale4;
			}
		}
		// The exit bar is stretched the same way but keeps its vertical position.
		marquee = transform.FindChild("exit_bar");
		if ((bool)marquee)
		{
			float ref_size3 = marquee.localScale.x;
			Vector3 localScale5 = marquee.localScale;
			localScale5.x = limit_w * 2f;
			marquee.localScale = localScale5;
			foreach (Transform t3 in marquee)
			{
				float adapted_sprite_width3 = t3.localScale.x / (limit_w * 2f / ref_size3);
				Vector3 localScale6 = t3.localScale;
				localScale6.x = adapted_sprite_width3;
				t3.localScale = localScale6;
			}
		}
	}

	public virtual void Update()
	{
		if (bScoresInScreen < 0)
		{
			// ShowScoreTabs sets bScoresInScreen to 0 straight away, so this starts the coroutine
			// only once.
			StartCoroutine_Auto(ShowScoreTabs());
		}
		else if (bScoresInScreen > 0)
		{
			int interator = 0;
			foreach (GameObject saved_tab in guardarTabs)
			{
				// guardarTabs has eight slots, but only as many as there are racers are filled.
				if (interator >= rangkingBee.Length)
				{
					break;
				}
				// The tab is renamed to the racer id. The reorder block matches tabs to
				// info.current_cup by this name.
				saved_tab.name = rangkingBee[interator].id.ToString();
				Transform tab = saved_tab.transform;
				if (bShowTimes)
				{
					((TextMesh)tab.FindChild("player_txt_name").GetComponent(typeof(TextMesh))).text = rangkingBee[interator].time;
				}
				else
				{
					string player_name = rangkingBee[interator].name;
					((TextMesh)tab.FindChild("player_txt_name").GetComponent(typeof(TextMesh))).text = player_name;
				}
				// Negative race points show their own minus sign, so only non-negative values get
				// a "+".
				if (rangkingBee[interator].race_points >= 0)
				{
					((TextMesh)tab.FindChild("player_txt_bonus").GetComponent(typeof(TextMesh))).text = "+" + rangkingBee[interator].race_points;
				}
				else
				{
					((TextMesh)tab.FindChild("player_txt_bonus").GetComponent(typeof(TextMesh))).text = string.Empty + rangkingBee[interator].race_points;
				}
				((TextMesh)tab.FindChild("player_txt_points").GetComponent(typeof(TextMesh))).text = rangkingBee[interator].cup_points + "pts";
				Vector3 position = tab.position;
				// This x comes from tab_pos, which the slide-in loop moves toward 0.
				position.x = tab_pos[interator];
				tab.position = position;
				// Coins stay hidden until stage 4 of a VIP game gives the top three a positive
				// amount.
				if (rangkingBee[interator].coins > 0)
				{
					((TextMesh)tab.FindChild("player_coins").FindChild("txt_coin").GetComponent(typeof(TextMesh))).text = "+ " + rangkingBee[interator].coins;
					LocalInfo.MutantSetActiveRecursively(tab.FindChild("player_coins").gameObject, true);
				}
				interator++;
			}
		}
		// A touch that begins above screen y 170 (or a mouse release above it) switches between
		// names and race times. bTimeSwitched blocks further switches until all touches are
		// released.
		if ((!bTimeSwitched && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began && Input.touches[0].position.y > 170f) || (Input.GetMouseButtonUp(0) && !(Input.mousePosition.y <= 170f)))
		{
			bShowTimes = !bShowTimes;
			bTimeSwitched = true;
		}
		// Reordering only runs in single player while names are shown. If times are showing, the
		// branch below switches back to names first.
		if (reordenar && !bShowTimes && !bMultiplayer)
		{
			if (GameObject.Find("header_label").gameObject.renderer.material.mainTexture != tex_cup_ranking)
			{
				if (!bMultiplayer)
				{
					GameObject.Find("header_label").gameObject.renderer.material.mainTexture = tex_cup_ranking;
				}
				(GameObject.Find("header_label").gameObject.GetComponent("Localization") as Localization).Awake();
			}
			if (!transform.FindChild("bt_continue").gameObject.activeInHierarchy)
			{
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("bt_continue").gameObject, true);
			}
			reordenar = false;
			// Each tab's index in info.current_cup sets its target y = 4.5 − index×1.2. For
			// example, index 3 gives 0.9, the same spacing used when the tabs were created. Tabs
			// move at 5 units per second.
			for (int idx = 0; idx < guardarTabs.Length; idx++)
			{
				int pos = 0;
				while (pos < info.current_cup.Length)
				{
					if (info.current_cup[pos].id.ToString() == guardarTabs[idx].name)
					{
						float target_posY = 4.5f - (float)pos * 1.2f;
						// The position badge changes to show the cup rank instead of the race
						// rank.
						guardarTabs[idx].transform.FindChild("player_pos").renderer.material.mainTexture = pos_textures[pos];
						Vector3 localPosition4 = guardarTabs[idx].transform.localPosition;
						localPosition4.y = Mathf.MoveTowards(guardarTabs[idx].transform.localPosition.y, target_posY, Time.deltaTime * 5f);
						guardarTabs[idx].transform.localPosition = localPosition4;
						// reordenar stays true until every matched tab has reached its target, so
						// the animation continues on later frames.
						if (guardarTabs[idx].transform.localPosition.y != target_posY)
						{
							reordenar = true;
						}
						break;
					}
					pos++;
				}
			}
		}
		else if (reordenar && bShowTimes && !bMultiplayer)
		{
			bShowTimes = false;
		}
		if (bMultiplayer)
		{
			// In multiplayer, the time left comes from the camera on every frame.
			autoExit = ((Camara)Camera.main.GetComponent(typeof(Camara))).TiempoRestanteMuerteSubita();
			// When time runs out, the bar is hidden and the continue button is clicked. Because
			// the bar is then inactive, this happens only once.
			if (!(autoExit >= 0f) && coldown_bar.activeInHierarchy)
			{
				LocalInfo.MutantSetActiveRecursively(coldown_bar, false);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("bt_continue").gameObject, true);
				((EndOfRaceToMainMenu)transform.FindChild("bt_continue").GetComponent(typeof(EndOfRaceToMainMenu))).click();
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("bt_continue").gameObject, boton_visible3);
			}
			// Formats seconds as mm:ss.cc. For example, 75.5 gives "01:15.50". The race times
			// below use the same format.
			string time_txt = Mathf.Floor(autoExit / 60f).ToString("00") + ":" + Mathf.Floor(autoExit % 60f).ToString("00") + "." + Mathf.Floor(autoExit * 100f % 100f).ToString("00");
			string text = "Exit in";
			// Uses the localized "Exit in" text when TextManager has one.
			if (!string.IsNullOrEmpty(TextManager.GetText(text)))
			{
				text = TextManager.GetText(text);
			}
			((TextMesh)coldown_bar.transform.FindChild("exit_txt").GetComponent(typeof(TextMesh))).text = text + " " + time_txt;
		}
		// Clears the switch lock only on frames with no touches.
		bTimeSwitched = Input.touchCount == 0;
	}

	public virtual IEnumerator BlinkPoints()
	{
		blink_points = true;
		float time_start = Time.realtimeSinceStartup;
		// Runs once per frame until EndBlinkPoints clears the flag.
		while (blink_points)
		{
			for (int idx = 0; idx < rangkingBee.Length; idx++)
			{
				if (contador[idx] < rangkingBee[idx].race_points)
				{
					// Alpha falls from 1 to 0 over every 0.33 s of real time. For example, 0.1 s
					// in gives about 0.70. Only tabs still receiving points blink.
					float blink_value = 1f - Mathf.Repeat(Time.realtimeSinceStartup - time_start, 0.33f) / 0.33f;
					Color color = guardarTabs[idx].transform.FindChild("feedback").renderer.material.color;
					color.a = blink_value;
					guardarTabs[idx].transform.FindChild("feedback").renderer.material.color = color;
				}
				else
				{
					Color color2 = guardarTabs[idx].transform.FindChild("feedback").renderer.material.color;
					color2.a = 0f;
					guardarTabs[idx].transform.FindChild("feedback").renderer.material.color = color2;
				}
			}
			yield return null;
		}
		// After stopping, every feedback overlay is made fully transparent.
		for (int idx2 = 0; idx2 < rangkingBee.Length; idx2++)
		{
			Color color3 = guardarTabs[idx2].transform.FindChild("feedback").renderer.material.color;
			color3.a = 0f;
			guardarTabs[idx2].transform.FindChild("feedback").renderer.material.color = color3;
		}
	}

	public virtual void EndBlinkPoints()
	{
		blink_points = false;
	}

	public virtual IEnumerator ShowScoreTabs()
	{
		// Setting this at once stops Update from starting a second copy.
		bScoresInScreen = 0;
		bShowTimes = false;
		if (bMultiplayer)
		{
			prepareMulti();
		}
		else
		{
			prepareSingle();
		}
		for (int i = 0; i < rangkingBee.Length; i++)
		{
			GameObject tab_player = null;
			if (bMultiplayer)
			{
				tab_player = (GameObject)UnityEngine.Object.Instantiate(tab_multi_player);
				LocalInfo.MutantSetActiveRecursively(tab_player, true);
				// Multiplayer tabs start with the coin and "out" markers hidden.
				LocalInfo.MutantSetActiveRecursively(tab_player.transform.FindChild("player_coins").gameObject, false);
				LocalInfo.MutantSetActiveRecursively(tab_player.transform.FindChild("player_out").gameObject, false);
			}
			else
			{
				tab_player = (GameObject)UnityEngine.Object.Instantiate(tab_single_player);
				LocalInfo.MutantSetActiveRecursively(tab_player, true);
			}
			guardarTabs[i] = tab_player;
			tab_player.name = "tab_player";
			tab_player.transform.parent = transform;
			// Each tab starts one full screen width to the right, stacked 1.2 units apart from y
			// 4.5.
			tab_player.transform.localPosition = new Vector3(((Camara)Camera.mainCamera.GetComponent(typeof(Camara))).limit_w * 2f, 4.5f - i * 1.2f, 1f);
			// The local player's tab uses texture index 1 and everyone else's uses 0.
			int texture_index = rangkingBee[i].bLocal ? 1 : 0;
			tab_player.transform.FindChild("player_background").renderer.material.mainTexture = bMultiplayer ? tab_textures_multi[texture_index] : tab_textures_single[texture_index];
			tab_player.transform.FindChild("feedback").renderer.material.mainTexture = bMultiplayer ? feedback_textures_multi[texture_index] : feedback_textures_single[texture_index];
			Color feedback_color = tab_player.transform.FindChild("feedback").renderer.material.color;
			feedback_color.a = 0f;
			tab_player.transform.FindChild("feedback").renderer.material.color = feedback_color;
			// Position 8 marks a racer who did not finish. They get the "out" marker instead of a
			// rank badge.
			if (rangkingBee[i].position == 8)
			{
				LocalInfo.MutantSetActiveRecursively(tab_player.transform.FindChild("player_pos").gameObject, false);
				LocalInfo.MutantSetActiveRecursively(tab_player.transform.FindChild("player_out").gameObject, true);
			}
			else
			{
				tab_player.transform.FindChild("player_pos").renderer.material.mainTexture = pos_textures[rangkingBee[i].position];
			}
			if (rangkingBee[i].bLocal)
			{
				(tab_player.transform.FindChild("player_pos").gameObject.AddComponent("Rotacion") as Rotacion).PingPong(50f);
			}
			Transform player_img = tab_player.transform.FindChild("player_img");
			// A positive player_img selects a built-in bee texture. Otherwise the image is pushed
			// 1000 units back on z while the custom body loads, then moved back.
			if (rangkingBee[i].player_img > 0)
			{
				player_img.renderer.material.mainTexture = bee_textures[rangkingBee[i].player_img];
			}
			else
			{
				Vector3 img_position = player_img.localPosition;
				img_position.z = player_img.localPosition.z + 1000f;
				player_img.localPosition = img_position;
				yield return StartCoroutine_Auto(info.RequestBodyRank(rangkingBee[i].custom_body));
				player_img.renderer.material.mainTexture = (Texture)info.GetLastLoadedCustom();
				img_position = player_img.localPosition;
				img_position.z = player_img.localPosition.z - 1000f;
				player_img.localPosition = img_position;
			}
			if (bMultiplayer)
			{
				// Each flag request is waited on, so the tabs are built one after another.
				yield return StartCoroutine_Auto(info.paises.ObtenerBandera(rangkingBee[i].pais, tab_player.transform.FindChild("player_flag").gameObject));
			}
		}
		// From this stage on, Update writes tab_pos into the tabs.
		bScoresInScreen = 1;
		// Tabs slide in one at a time. Each step moves by deltaTime×sliding_speed every 0.05 s,
		// which at about 60 fps is roughly 40 units per step.
		for (int i = 0; i < tab_pos.Length; i++)
		{
			while (tab_pos[i] > 0f)
			{
				tab_pos[i] = Mathf.MoveTowards(tab_pos[i], 0f, Time.deltaTime * sliding_speed);
				yield return new WaitForSeconds(0.05f);
			}
		}
		bScoresInScreen = 2;
		yield return new WaitForSeconds(1f);
		bScoresInScreen = 3;
		bool pts_completed = false;
		contador = new int[8];
		StartCoroutine_Auto(BlinkPoints());
		// Each tick adds one cup point to every racer still short of their race points, every
		// 1/points_speed seconds. At 5, 15 points take 15 ticks, about 3 s. Negative race points
		// add nothing here. The sound plays on every tick, including the last one.
		while (!pts_completed)
		{
			info.ReproducirSonido(7);
			pts_completed = true;
			for (int i = 0; i < rangkingBee.Length; i++)
			{
				if (contador[i] < rangkingBee[i].race_points)
				{
					pts_completed = false;
					rangkingBee[i].cup_points = rangkingBee[i].cup_points + 1;
					contador[i] = contador[i] + 1;
					if ((bool)guardarTabs[i])
					{
						(guardarTabs[i].transform.FindChild("player_txt_points").GetComponent("ImagenLatiendo") as ImagenLatiendo).UnaVez();
					}
				}
			}
			yield return new WaitForSeconds(1f / points_speed);
		}
		EndBlinkPoints();
		yield return new WaitForSeconds(0.5f);
		// In single player, the cup reorder runs except in the tutorial level, which shows the cup
		// header and the continue button directly.
		if (Application.loadedLevelName != "Nivel-Tutorial" && !bMultiplayer)
		{
			reordenar = true;
		}
		else if (!bMultiplayer)
		{
			GameObject.Find("header_label").gameObject.renderer.material.mainTexture = tex_cup_ranking;
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("bt_continue").gameObject, true);
		}
		bScoresInScreen = 4;
		if (bMultiplayer && conexion.typeGame == "VIP")
		{
			// In VIP games, the first three tabs get coins equal to their multiplier × 100: 300,
			// 200 or 100, or 0 for position 8.
			for (int i = 0; i < rangkingBee.Length && i < 3; i++)
			{
				rangkingBee[i].coins = race_pts_mult[rangkingBee[i].position] * 100;
			}
		}
	}

	public virtual int bee_ranking_order_function(BeeInfo x, BeeInfo y)
	{
		float time_diff = x.race_time - y.race_time;
		int result;
		// Times less than 0.01 s apart count as a tie and are ordered by race_position. For
		// example, 61.004 against 61.009 falls back to position. Otherwise the lower time comes
		// first.
		if (!(Mathf.Abs(time_diff) >= 0.01f))
		{
			float position_diff = x.race_position - y.race_position;
			result = (position_diff >= 0f) ? ((position_diff <= 0f) ? 0 : 1) : (-1);
		}
		else
		{
			result = (time_diff >= 0f) ? ((time_diff <= 0f) ? 0 : 1) : (-1);
		}
		return result;
	}

	public virtual void prepareSingle()
	{
		// Rivals come from the camera. Tabs, rankings and the sorted copy all share its count.
		UnityScript.Lang.Array rivales = ((Camara)Camera.main.GetComponent(typeof(Camara))).GetRivales();
		tab_pos = new float[rivales.Count];
		rangkingBee = new RangkingBee[rivales.Count];
		bee_ranking = new BeeInfo[rivales.Count];
		for (int idx = 0; idx < rivales.length; idx++)
		{
			bee_ranking[idx] = rivales[idx] as BeeInfo;
		}
		// After sorting, index i is the finishing place, which selects race_pts[i].
		Array.Sort(bee_ranking, bee_ranking_order_function);
		for (int i = 0; i < rivales.Count; i++)
		{
			BeeInfo bee_rive = bee_ranking[i];
			tab_pos[i] = ((Camara)Camera.mainCamera.GetComponent(typeof(Camara))).limit_w * 2f;
			bee_rive.race_points = race_pts[i];
			rangkingBee[i] = new RangkingBee();
			rangkingBee[i].bLocal = bee_rive.bee_index == 0;
			rangkingBee[i].name = bee_rive.bee_name;
			rangkingBee[i].id = bee_rive.bee_index;
			rangkingBee[i].time = Mathf.Floor(bee_rive.race_time / 60f).ToString("00") + ":" + Mathf.Floor(bee_rive.race_time % 60f).ToString("00") + "." + Mathf.Floor(bee_rive.race_time * 100f % 100f).ToString("00");
			rangkingBee[i].race_points = bee_rive.race_points;
			rangkingBee[i].cup_points = bee_rive.cup_points;
			// A bee_index of 0 (the local bee) gives player_img 0, so that tab loads custom_body.
			// Every entry is given the user's custom body.
			rangkingBee[i].player_img = bee_rive.bee_index;
			rangkingBee[i].custom_body = info.usuario.custom_body;
			rangkingBee[i].position = i;
		}
		// Updates the current cup from the sorted list. The reorder in Update then reads
		// info.current_cup.
		info.UpdateCurrentCup(bee_ranking);
	}

	public virtual void prepareMulti()
	{
		int jl;
		int n_jugadores = 0;
		for (jl = 0; jl < conexion.jugadores.Length; jl++)
		{
			// Slots with an id of 0 are empty and are skipped both when counting and when copying.
			if (conexion.jugadores[jl].id != 0)
			{
				n_jugadores++;
			}
		}
		tab_pos = new float[n_jugadores];
		rangkingBee = new RangkingBee[n_jugadores];
		Jugador[] ordered_jugadores = new Jugador[n_jugadores];
		int n_ordered = 0;
		for (jl = 0; jl < conexion.jugadores.Length; jl++)
		{
			if (conexion.jugadores[jl].id == 0)
			{
				continue;
			}
			ordered_jugadores[n_ordered] = conexion.jugadores[jl];
			// A race time of 0 is replaced with 1200, so these players sort last and are later
			// treated as not finished.
			if (conexion.jugadores[jl].race_time == 0)
			{
				ordered_jugadores[n_ordered].race_time = 1200f;
			}
			n_ordered++;
		}
		// Sorts by race time, fastest first.
		Array.Sort(ordered_jugadores, (Jugador x, Jugador y) => x.race_time.CompareTo(y.race_time));
		for (jl = 0; jl < ordered_jugadores.Length; jl++)
		{
			tab_pos[jl] = 10f;
			rangkingBee[jl] = new RangkingBee();
			rangkingBee[jl].bLocal = ordered_jugadores[jl].id == info.usuario.idUser;
			rangkingBee[jl].name = ordered_jugadores[jl].nombre;
			rangkingBee[jl].id = ordered_jugadores[jl].id;
			rangkingBee[jl].position = (ordered_jugadores[jl].race_time != 0) ? jl : 8;
			// Shown cup points start from the stored points plus 1 in FRIENDS games, or plus 5
			// otherwise.
			rangkingBee[jl].cup_points = (conexion.typeGame == "FRIENDS") ? (ordered_jugadores[jl].points + 1) : (ordered_jugadores[jl].points + 5);
			rangkingBee[jl].player_img = 0;
			rangkingBee[jl].custom_body = ordered_jugadores[jl].skin;
			rangkingBee[jl].pais = ordered_jugadores[jl].codCountry;
			// Players marked with 1200 get position 8, a penalty of −1 or −5, and a zero time.
			if (ordered_jugadores[jl].race_time == 1200)
			{
				rangkingBee[jl].position = 8;
				rangkingBee[jl].race_points = (conexion.typeGame == "FRIENDS") ? (-1) : (-5);
				rangkingBee[jl].time = "00:00.00";
			}
			else
			{
				rangkingBee[jl].position = jl;
				// Race points are the place points times the multiplier. For example, first place
				// in VIP gets 15×3 = 45 and second gets 12×2 = 24.
				rangkingBee[jl].race_points = race_pts[jl] * race_pts_mult[rangkingBee[jl].position];
				rangkingBee[jl].time = Mathf.Floor(ordered_jugadores[jl].race_time / 60f).ToString("00") + ":" + Mathf.Floor(ordered_jugadores[jl].race_time % 60f).ToString("00") + "." + Mathf.Floor(ordered_jugadores[jl].race_time * 100f % 100f).ToString("00");
			}
			// The updates below apply only to the local user's entry.
			if (!rangkingBee[jl].bLocal)
			{
				continue;
			}
			int previous_points = info.usuario.puntos_online;
			if (conexion.typeGame == "FRIENDS")
			{
				// Online points go up by the race points plus 1 in FRIENDS games (plus 5
				// otherwise). For example, third place outside FRIENDS adds 10+5 = 15.
				info.usuario.puntos_online = info.usuario.puntos_online + (rangkingBee[jl].race_points + 1);
			}
			else
			{
				info.usuario.puntos_online = info.usuario.puntos_online + (rangkingBee[jl].race_points + 5);
			}
			// Reports the new total to the online score leaderboard.
			GameCenterSingleton.Instance.ReportScore(info.usuario.puntos_online, "LeaderboardOnlineScore");
			// Crossing the 1000, 5000 or 10000 band in this race saves one reward moment and logs
			// a matching event. At most one branch runs.
			if (previous_points < 1000 && info.usuario.puntos_online >= 1000 && info.usuario.puntos_online < 5000)
			{
				Kiip.saveMoment("1000 points online");
				FlurryUnityPlugin.LogEventWithParams("Kiip reward", "1000 points online", "Moment");
			}
			else if (previous_points < 5000 && info.usuario.puntos_online >= 5000 && info.usuario.puntos_online < 10000)
			{
				Kiip.saveMoment("5000 points online");
				FlurryUnityPlugin.LogEventWithParams("Kiip reward", "5000 points online", "Moment");
			}
			else if (previous_points < 10000 && info.usuario.puntos_online >= 10000)
			{
				Kiip.saveMoment("10000 points online");
				FlurryUnityPlugin.LogEventWithParams("Kiip reward", "10000 points online", "Moment");
			}
			// A VIP finish in the top three adds multiplier × 100 coins, marks the user data with
			// "OK" and forces the coin display.
			if (conexion.typeGame == "VIP" && rangkingBee[jl].position < 3)
			{
				info.usuario.coins = info.usuario.coins + race_pts_mult[jl] * 100;
				info.usuario.guardar = "OK";
				((PlayerItemsDisplay)GameObject.Find("PlayerItemsDisplay").GetComponent(typeof(PlayerItemsDisplay))).bForceShowCoins = true;
			}
			conexion.lanzar_login();
		}
	}
}
