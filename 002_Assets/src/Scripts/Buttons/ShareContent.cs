/*
 * Posts a game result to Facebook when clicked, if LocalInfo reports an internet connection. The
 * post coroutine disables the button and waits until the plugin is no longer busy. It then builds
 * a message for the chosen origen (race end, cup end or daily home score) or sends the last
 * wallpaper image, and waits for the request to finish. It releases the plugin and re-enables the
 * button whatever the outcome, and starts LocalInfo's coin rain only when the post succeeded.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class ShareContent : ButtonCallback {
	
	private LocalInfo info;
	
	public OrigenPost origen;

	public override void click () {
		if(info.tieneInternet(true)) StartCoroutine(post());
	}
	
	public override void OnEnable() {
		// info is only set here, so click depends on OnEnable having run first.
		info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
	}

	private IEnumerator post() {
		
		(transform.GetComponent(typeof(Button)) as Button).DisableButton();
		
		string msg = null;
		// Yields a frame at a time while the plugin reports busy, so this post does not start on
		// top of an earlier one.
		while(FacebookUnityPlugin.isBussy()) {
			yield return null;
		}
		
		switch(origen) {
			case OrigenPost.EndOfRace:
				msg = "New JETBEE record: In __1__, __2__ - __3__. Play for free:";
				// The English template doubles as the lookup key; a translation replaces it only
				// when TextManager returns non-empty text. Translations must keep the __1__ to
				// __3__ markers for the Replace calls to fill them.
				if(!string.IsNullOrEmpty(TextManager.GetText(msg))) msg = TextManager.GetText(msg);
				EndRace endRace = GameObject.Find("EndOfRace").GetComponent(typeof(EndRace)) as EndRace;
				// The presence of a multiplayerConnection object decides the mode word, the same
				// test getNameRace uses to pick the cup and race.
				msg = msg.Replace("__1__", (!GameObject.Find("multiplayerConnection"))?"single player":"mutiplayer");
				msg = msg.Replace("__2__", getNameRace());
				msg = msg.Replace("__3__", endRace.getTiempoCarrera());
				msg = msg + " " + LocalInfo.game_url;
				FacebookUnityPlugin.FacebookPostRequest((string) null, msg);
			break;
			case OrigenPost.EndOfCup:
				msg = "New JETBEE record: __1__# place in __2__ with __3__ pts. Play for free:";
				if(!string.IsNullOrEmpty(TextManager.GetText(msg))) msg = TextManager.GetText(msg);
				msg = msg.Replace("__1__", getCupPosition().ToString());
				msg = msg.Replace("__2__", getNameCup());
				msg = msg.Replace("__3__", getCupPoints().ToString());
				msg = msg + " " + LocalInfo.game_url;
				FacebookUnityPlugin.FacebookPostRequest((string) null, msg);
			break;
			case OrigenPost.DailyScore:
				msg = "New JETBEE record: My home score: __1__, has granted __2__ BeeChips today. Play for free:";
				if(!string.IsNullOrEmpty(TextManager.GetText(msg))) msg = TextManager.GetText(msg);
				HomeMenuDailyScore dailyScore = transform.parent.parent.FindChild("Fondo").GetComponent(typeof(HomeMenuDailyScore)) as HomeMenuDailyScore;
				msg = msg.Replace("__1__", dailyScore.puntuacion_total.ToString());
				msg = msg.Replace("__2__", dailyScore.monedas_optenidas.ToString());
				msg = msg + " " + LocalInfo.game_url;
				FacebookUnityPlugin.FacebookPostRequest((string) null, msg);
			break;
			case OrigenPost.CameraPhoto:
				// The image post builds no text and sends WallpaperInterface.lastImage with a null
				// byte array and a null message.
				FacebookUnityPlugin.FacebookPostImage((byte[]) null, 0, WallpaperInterface.lastImage, (string) null);
			break;
		}

		// FinishOk is read after the request is no longer pending and before setUnbusy frees the
		// plugin for the next caller.
		while(FacebookUnityPlugin.isPending()) {
			yield return null;
		}
		
		bool sended = FacebookUnityPlugin.FinishOk();
		FacebookUnityPlugin.setUnbusy();
		(transform.GetComponent(typeof(Button)) as Button).EnableButton();

		if(sended) info.LluviaDeMonedas();
	}
	
	/// <summary>
	/// Takes the cup and race indexes from the Conexion in multiplayer and from the user's last
	/// selection otherwise; cup name A and race name B give "A - B".
	/// </summary>
	private string getNameRace() {
		GameObject multiplayerConnection = GameObject.Find("multiplayerConnection");
		Conexion conn = null;
		if(multiplayerConnection) conn = multiplayerConnection.GetComponent(typeof(Conexion)) as Conexion;
		string cup; string race;
		if(conn) {
			cup = info.jetbee_cups[conn.multi_cup_selected].cup_name;
			race = info.jetbee_cups[conn.multi_cup_selected].races[conn.multi_race_selected].race_name;
		}
		else {
			cup = info.jetbee_cups[info.usuario.last_cup_selected].cup_name;
			race = info.jetbee_cups[info.usuario.last_cup_selected].races[info.usuario.last_race_selected].race_name;
		}
		return cup+" - "+race;
	}
	
	/// <summary>
	/// Treats the entry with id 0 as the player's; its index plus one is the place, so index 2
	/// gives place 3, and 0 is returned when no entry has id 0.
	/// </summary>
	private int getCupPosition() {
		for(var i = 0; i < info.current_cup.Length; i++) {
			if(info.current_cup[i].id == 0) {
				return i+1;
			}
		}	
		return 0;
	}
	
	/// <summary>
	/// Same search as getCupPosition, returning that entry's points, or 0 when none has id 0.
	/// </summary>
	private int getCupPoints() {
		for(var i = 0; i < info.current_cup.Length; i++) {
			if(info.current_cup[i].id == 0) {
				return info.current_cup[i].points;
			}
		}	
		return 0;
	}
	
	/// <summary>
	/// Always uses last_cup_selected, even when a multiplayer connection exists.
	/// </summary>
	private string getNameCup() {
		return info.jetbee_cups[info.usuario.last_cup_selected].cup_name;
	}
}
