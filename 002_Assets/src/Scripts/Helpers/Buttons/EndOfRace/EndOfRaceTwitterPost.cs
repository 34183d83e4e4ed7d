/*
 * Twitter share button on the end-of-race screen. OnEnable, which Start also runs, finds
 * LocalInfo, the EndRace component and any multiplayer connection, and adds a gift marker for a
 * first share after enough play time. A click, when there is internet access, builds a localized
 * post with the game mode, cup and race names and the race time, and sends it through LocalInfo.
 */
using System;
using UnityEngine;

[Serializable]
public class EndOfRaceTwitterPost : ButtonCallback
	{
		private EndRace endRace;
		private LocalInfo info;
		private Conexion multi_conexion;

		public override void click()
		{
		EndOfRaceTwitterPost this_ = this;
			if (info.tieneInternet(true))
				this.post();
		}


		public override void  Start()
		{
			OnEnable();
		}


		public override void  OnEnable()
		{
			//LA INFO SIEMPRE SE CAPTURA
			//LA INFO Y LOS ELEMENTOS Q MULTICONEXION PERSISTEN
			if (GameObject.Find("LocalInfo"))
				info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
			//LA INFO Y LOS ELEMENTOS Q MULTICONEXION NO PERSISTEN
			if (GameObject.Find("EndOfRace"))
				endRace = (EndRace)GameObject.Find("EndOfRace").GetComponent(typeof(EndRace));
			//MULTICONEXION PRESENTE SOLO EN ENDOFRACEMULTI
			if (GameObject.Find("multiplayerConnection"))
				multi_conexion = (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));
			// Any earlier gift marker is removed first, so repeated enables do not stack them.
			if(transform.FindChild("NewGift(Clone)"))
				Destroy(transform.FindChild("NewGift(Clone)").gameObject);
			// The gift shows only if the social share screen was never visited and stored play
			// time plus Time.time reaches 7200.
			if (info.usuario.HasAlreadyVisited(FirstVisit.SocialShare) == 0 && (info.usuario.totalGameTime + Time.time) >= 7200)
			{
				GameObject gift = (GameObject)Instantiate(Resources.Load("NewGift"));
				gift.transform.parent = transform;
				gift.transform.localPosition = new Vector3(0.2f, 0.35f, -1);
			}
		}

		/// <summary>
		/// Returns "Cup - Race", using the connection's indices in multiplayer and the user's last
		/// selection otherwise.
		/// </summary>
		private string getNameRace()
		{
			string name_cup = string.Empty;
			string name_race = string.Empty;
			//it is a multiplayer game
			if (this.multi_conexion)
			{
				name_cup = this.info.jetbee_cups[(int)this.multi_conexion.multi_cup_selected].cup_name;
				name_race = this.info.jetbee_cups[(int)this.multi_conexion.multi_cup_selected].races[(int)this.multi_conexion.multi_race_selected].race_name;
			}
			else
			{
				name_cup = this.info.jetbee_cups[(int)this.info.usuario.last_cup_selected].cup_name;
				name_race = this.info.jetbee_cups[(int)this.info.usuario.last_cup_selected].races[(int)this.info.usuario.last_race_selected].race_name;
			}
			
			return name_cup + " - " + name_race;
		}

		/// <summary>
		/// Disables the button, then treats the English template as a text key, replaced by its
		/// TextManager translation when one exists. __1__, __2__ and __3__ become the mode, the
		/// race name and the race time, and the game URL is appended before posting.
		/// </summary>
		private void  post()
		{
		EndOfRaceTwitterPost this_ = this;
			FlurryUnityPlugin.LogEventWithParams("Twitter share", "EndOfRace", "Location");
			((Button)this.transform.GetComponent(typeof(Button))).DisableButton();
			string post_text = "New JETBEE record: In __1__, __2__ - __3__. Play for free:";
			if (!string.IsNullOrEmpty(TextManager.GetText(post_text)))
				post_text = TextManager.GetText(post_text);
			post_text = post_text.Replace("__1__", GameObject.Find("multiplayerConnection") ? "mutiplayer" : "single player");
			post_text = post_text.Replace("__2__", this_.getNameRace());
			post_text = post_text.Replace("__3__", this_.endRace.getTiempoCarrera());
			post_text = post_text + " " + LocalInfo.game_url;
			StartCoroutine(this_.info.TwitterPost(post_text, null));
		}


	}
