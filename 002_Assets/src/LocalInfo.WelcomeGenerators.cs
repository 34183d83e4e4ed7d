/*
 * Runs the coroutines behind welcome-screen notices, the gift reward animation, loading-screen
 * fades and extra cup downloads. Each one is a generator class whose enumerator steps through a
 * switch on _state. Yield(n, value) stores the next state and hands Unity something to wait on,
 * and YieldDefault(n) waits one frame. The popup coroutines share popup_visible as a
 * one-popup-at-a-time lock and count what they show in popups_mostrados. The gift coroutine reads
 * usuarios_regalos, shows a summary, then flies heart, powerup and letter icons into the player
 * display one after another, crediting each one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Pending gifts for the gift notice. Items that are not Regalo are coerced to it when read.
	/// The list is cleared once the gift sequence finishes.
	/// </summary>
	public ArrayList usuarios_regalos = new ArrayList();

	internal sealed partial class NotifiRegaloGenerator : GenericGenerator<YieldInstruction>
	{
		internal sealed partial class NotifiRegaloEnumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			public override bool MoveNext()
			{
				// Hearts, powerups and letters are animated in that order. For each kind, tipo is
				// the index of the item now flying, and the counts come from ShowGiftPopup.
				switch (_state)
				{
				case 0:
					// With no gifts the coroutine ends without a popup. This check also ensures
					// that ShowGiftPopup never trims an empty code list.
					if (self.usuarios_regalos.Count <= 0)
					{
						return Finish();
					}
					return ShowGiftPopup();
				case 2:
					// Re-entered each frame while another popup holds popup_visible.
					return ShowGiftPopup();
				case 3:
					// Re-entered each frame until avance_notifi_regalo becomes true.
					return StartHearts();
				case 4:
					// The last heart's flight has finished. The usual 0.15 s gap follows before
					// NextHeart sees tipo reach i and moves on to powerups.
					return Yield(5, new WaitForSeconds(0.15f));
				case 5:
					tipo++;
					return NextHeart();
				case 6:
					return Yield(7, new WaitForSeconds(0.15f));
				case 7:
					tipo++;
					return NextPowerup();
				case 8:
					((GiftLeters)railing.transform.parent.GetComponent(typeof(GiftLeters))).paintLeters();
					tipo++;
					return NextLetter();
				case 9:
					// Cleanup after the final 1.5 s pause. The popup and the gift list are
					// released and the weekly reminder is started. The item display stops forcing
					// its counters and is kept for 10 more seconds.
					self.cerrarRegalos();
					self.popup_visible = false;
					UnityEngine.Object.Destroy(newPopUp.gameObject);
					self.usuarios_regalos.Clear();
					self.StartCoroutine_Auto(self.ReminderBeeOfTheWeek());
					itemsDisplay.bForceShowHearts = false;
					itemsDisplay.bForceShowPowerups = false;
					return Yield(10, new WaitForSeconds(10f));
				case 10:
					// Destroyed only after the 10 s wait, so the counters stay visible while they
					// settle.
					UnityEngine.Object.Destroy(itemsDisplay.gameObject);
					return Finish();
				default:
					return false;
				}
			}

			private bool Finish()
			{
				// Marks the enumerator as finished, so any later MoveNext falls into the default
				// branch and returns false.
				YieldDefault(1);
				return false;
			}

			private bool ShowGiftPopup()
			{
				// Another popup is up, so the enumerator waits a frame and comes back through
				// state 2.
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				// When fewer than limite_popups_mostrados have been shown and no_more_popups is
				// set, the coroutine stops here without showing anything.
				if (self.popups_mostrados < self.limite_popups_mostrados && self.no_more_popups)
				{
					return false;
				}
				self.popup_visible = true;
				self.popups_mostrados = self.popups_mostrados + 1;
				// Gift tallies: i counts hearts, total counts letters, i2 counts powerups, and
				// total2 ends as the sender of the last gift in the list.
				i = 0;
				total = 0;
				i2 = 0;
				total2 = 0;
				self.listado_regalos = string.Empty;
				enumerator = UnityRuntimeServices.GetEnumerator(self.usuarios_regalos);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is Regalo))
					{
						current = RuntimeServices.Coerce(current, typeof(Regalo));
					}
					regalo = (Regalo)current;
					// Gift codes are joined with a trailing comma, for example codes 4 and 9 give
					// "4,9,". The final comma is trimmed after the loop.
					self.listado_regalos = self.listado_regalos + (regalo.codigo + ",");
					t = regalo.tipo;
					switch (t)
					{
					case "corazon":
						i++;
						break;
					case "letra":
						total++;
						break;
					case "powerup":
						i2++;
						break;
					}
					// Only the last gift's sender is kept, and that sender is the friend named in
					// the message.
					total2 = regalo.usuario;
				}
				self.listado_regalos = self.listado_regalos.Substring(0, self.listado_regalos.Length - 1);
				itemsDisplay = (PlayerItemsDisplay)(UnityEngine.Object.Instantiate(Resources.Load("PlayerItemsDisplay")) as GameObject).GetComponent(typeof(PlayerItemsDisplay));
				itemsDisplay.name = "PlayerItemsDisplay";
				// Places the spawned item display at x = 5, keeping its other coordinates.
				tipo2 = 5;
				currentChainsPos = itemsDisplay.transform.position;
				currentChainsPos.x = tipo2;
				itemsDisplay.transform.position = currentChainsPos;
				newPopUp = (NotificationPopup)(UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent(typeof(NotificationPopup));
				newPopUp.name = "NotifiRegaloNotificationPopup";
				newPopUp.ChangeHeader("n_header_attention", 1);
				newPopUp.ChangeImage(string.Empty);
				newPopUp.GiftReguard(i, total, i2);
				newPopUp.AddButton("m_btext_accept", new System.Action(self.AceptarNotifiRegalo), 0, false);
				t2 = null;
				if (self.usuarios_regalos.Count == 1)
				{
					// Text keys double as fallback text. If TextManager returns an empty
					// translation, the English key itself is shown after its placeholders are
					// filled in.
					t2 = "#FRIENDNAME# has sent you a gift!";
				}
				else
				{
					t2 = "#FRIENDNAME# and #TOTAL# friends more have sent you gifts!";
				}
				if (!string.IsNullOrEmpty(TextManager.GetText(t2)))
				{
					t2 = TextManager.GetText(t2);
				}
				// An unknown sender falls back to a fresh Amigo, so a name is always substituted.
				t2 = t2.Replace("#FRIENDNAME#", (self.getAmigoByCodigo(total2) ?? new Amigo()).nombre);
				// #TOTAL# counts the other gifts, so three gifts read as the friend "and 2 friends
				// more".
				t2 = t2.Replace("#TOTAL#", (self.usuarios_regalos.Count - 1) + string.Empty);
				newPopUp.AddText(t2);
				newPopUp.RepositionNotification(false);
				// Forces the heart and powerup counters to show while icons fly into them.
				itemsDisplay.bForceShowHearts = true;
				itemsDisplay.bForceShowPowerups = true;
				return StartHearts();
			}

			private bool StartHearts()
			{
				if (!self.avance_notifi_regalo)
				{
					return YieldDefault(3);
				}
				// The reward counter widget in the popup. Each kind counts down on it as icons
				// leave.
				rw = (Gift_Reguard)GameObject.Find("gift_reguards").GetComponent(typeof(Gift_Reguard));
				if (i > 0)
				{
					// Heart clones start at the popup's heart image and fly to the on-screen heart
					// icon, copying its parent and scale.
					currentSendPos = newPopUp.transform.FindChild("window/gift_reguards/corazon/img").position;
					reward_go = GameObject.Find("hearts_display_bg_icon");
					tipo = 0;
					return NextHeart();
				}
				return StartPowerups();
			}

			private bool NextHeart()
			{
				if (tipo >= i)
				{
					return StartPowerups();
				}
				rw_send = (GameObject)UnityEngine.Object.Instantiate(reward_go, currentSendPos, Quaternion.identity);
				rw_send.transform.parent = reward_go.transform.parent;
				rw_send.transform.localScale = reward_go.transform.localScale;
				// The counter shows how many are still to go. For i = 3 it shows 2, 1 and then 0.
				rw.SetCorazones(i - (tipo + 1));
				// Only the final heart's flight is awaited, through state 4. Earlier hearts
				// overlap, each launched 0.15 s after the previous one.
				if (tipo == i - 1)
				{
					return Yield(4, self.StartCoroutine_Auto(self.desplazar(reward_go.transform.position, rw_send, "corazon")));
				}
				self.StartCoroutine_Auto(self.desplazar(reward_go.transform.position, rw_send, "corazon"));
				return Yield(5, new WaitForSeconds(0.15f));
			}

			private bool StartPowerups()
			{
				if (i2 > 0)
				{
					// Powerups use the same pattern as hearts: clones start at the popup's powerup
					// image and fly to the powerup display icon.
					currentTxtPos = newPopUp.transform.FindChild("window/gift_reguards/powerup/img").position;
					rw_txt = GameObject.Find("powerups_display_bg_icon");
					tipo = 0;
					return NextPowerup();
				}
				return StartLetters();
			}

			private bool NextPowerup()
			{
				if (tipo >= i2)
				{
					return StartLetters();
				}
				rw_img = (GameObject)UnityEngine.Object.Instantiate(rw_txt, currentTxtPos, Quaternion.identity);
				rw_img.transform.parent = rw_txt.transform.parent;
				rw_img.transform.localScale = rw_txt.transform.localScale;
				// Counts down on the widget exactly as hearts do. The final flight is awaited
				// through state 6, and the others are spaced 0.15 s apart through state 7.
				rw.SetPowerups(i2 - (tipo + 1));
				if (tipo == i2 - 1)
				{
					return Yield(6, self.StartCoroutine_Auto(self.desplazar(rw_txt.transform.position, rw_img, "powerup")));
				}
				self.StartCoroutine_Auto(self.desplazar(rw_txt.transform.position, rw_img, "powerup"));
				return Yield(7, new WaitForSeconds(0.15f));
			}

			private bool StartLetters()
			{
				if (total > 0)
				{
					// vengoa records whether this run has already granted a letter the player
					// lacked. At most one new letter is handed out per run.
					currentTxtInitPos = newPopUp.transform.FindChild("window/gift_reguards/letra/img").position;
					vengoa = false;
					tipo = 0;
					return NextLetter();
				}
				// With no letters, a 1.5 s pause still comes before the cleanup in state 9.
				return Yield(9, new WaitForSeconds(1.5f));
			}

			private bool NextLetter()
			{
				if (tipo >= total)
				{
					return Yield(9, new WaitForSeconds(1.5f));
				}
				// Collects the indices, from 0 to 5, of the six letters the player already owns.
				rewards_acumulados = new ArrayList();
				for (i3 = 0; i3 < 6; i3++)
				{
					if (self.usuario.HasBeeLetter(i3) != 0)
					{
						rewards_acumulados.Add(i3);
					}
				}
				total3 = 0;
				// A missing letter is drawn only when none has been given yet this run, at least
				// one is missing, and either a roll of 0–100 falls at or under
				// posibilidad_nueva_letra or the player owns none. Requiring fewer than six owned
				// ensures the first loop can find a missing index.
				if (!vengoa && rewards_acumulados.Count != 6 && (UnityEngine.Random.Range(0, 100) <= self.posibilidad_nueva_letra || rewards_acumulados.Count == 0))
				{
					do
					{
						total3 = UnityEngine.Random.Range(0, 6);
					}
					while (self.usuario.HasBeeLetter(total3) != 0);
					vengoa = true;
				}
				else
				{
					// Otherwise a letter the player already owns is drawn again.
					do
					{
						total3 = UnityEngine.Random.Range(0, 6);
					}
					while (self.usuario.HasBeeLetter(total3) == 0);
				}
				self.usuario.GiveBeeLetter(total3, true);
				// The letter icon object is looked up by index, for example gift_letter3. A clone
				// of it flies from the popup's letter image to where the original sits.
				railing = GameObject.Find("beeoftheweek_letters/gift_letter" + total3);
				chains_n2 = (GameObject)UnityEngine.Object.Instantiate(railing, currentTxtInitPos, Quaternion.identity);
				((AnimacionSheet)chains_n2.GetComponent(typeof(AnimacionSheet))).SetAnimation("week_letter_" + self.usuario.BeeLetterName(total3));
				chains_n2.transform.parent = railing.transform.parent;
				chains_n2.transform.localScale = railing.transform.localScale;
				rw.SetLetras(total - (tipo + 1));
				// Each letter's flight is awaited in full before state 8 repaints and moves to the
				// next one.
				return Yield(8, self.StartCoroutine_Auto(self.desplazar(railing.transform.position, chains_n2)));
			}
		}
	}

	/// <summary>
	/// Moves an object to a target through desplazar, then credits one reward of the kind named by
	/// incrementar.
	/// </summary>
	[Serializable]
	internal sealed class DesplazarGenerator : GenericGenerator<Coroutine>
	{
		internal Vector3 pos_destino;

		internal GameObject obj;

		internal string incrementar;

		internal LocalInfo self_;

		public DesplazarGenerator(Vector3 pos_destino, GameObject obj, string incrementar, LocalInfo self_)
		{
			this.pos_destino = pos_destino;
			this.obj = obj;
			this.incrementar = incrementar;
			this.self_ = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new DesplazarEnumerator(pos_destino, obj, incrementar, self_);
		}

		[Serializable]
		internal sealed class DesplazarEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal Vector3 pos_destino;

			internal GameObject obj;

			internal string incrementar;

			internal LocalInfo self_;

			public DesplazarEnumerator(Vector3 pos_destino, GameObject obj, string incrementar, LocalInfo self_)
			{
				this.pos_destino = pos_destino;
				this.obj = obj;
				this.incrementar = incrementar;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// The two-argument desplazar does the movement. The reward is credited only
					// after the object arrives.
					return Yield(2, self_.StartCoroutine_Auto(self_.desplazar(pos_destino, obj)));
				case 2:
					// "corazon" adds one heart and "powerup" adds one powerup. Any other value
					// credits nothing.
					if (incrementar == "corazon")
					{
						self_.usuario.AddHearts(1);
					}
					else if (incrementar == "powerup")
					{
						self_.usuario.powerUps = self_.usuario.powerUps + 1;
					}
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Shows the referral-code reminder when the player has not visited that section and enough
	/// play time has passed since it was last shown.
	/// </summary>
	[Serializable]
	internal sealed class ReminderReferalCodesGenerator : GenericGenerator<object>
	{
		internal LocalInfo self_;

		public ReminderReferalCodesGenerator(LocalInfo self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ReminderReferalCodesEnumerator(self_);
		}

		[Serializable]
		internal sealed class ReminderReferalCodesEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal float totalTime;

			internal NotificationPopup notification;

			internal LocalInfo self_;

			public ReminderReferalCodesEnumerator(LocalInfo self_)
			{
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// Play time is the saved total plus the time elapsed in this session.
					totalTime = self_.usuario.totalGameTime + Time.time;
					// The reminder needs the feature to be accessible, ReferalCodes not yet
					// visited, and at least 18000 more play time than the last stamp in
					// tiempoAccNoLogged.
					if (!self_.EsAccesible("ReminderReferalCodes", false) || self_.usuario.HasAlreadyVisited(FirstVisit.ReferalCodes) != 0 || totalTime - self_.usuario.tiempoAccNoLogged < 18000)
					{
						YieldDefault(1);
						return false;
					}
					// The stamp is written before waiting for a free popup slot. Later runs
					// therefore count from now even if this popup is delayed or never shown.
					self_.usuario.tiempoAccNoLogged = totalTime;
					return ShowReminder();
				case 2:
					return ShowReminder();
				default:
					return false;
				}
			}

			private bool ShowReminder()
			{
				if (self_.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self_.popups_mostrados < self_.limite_popups_mostrados && self_.no_more_popups)
				{
					return false;
				}
				self_.popup_visible = true;
				self_.popups_mostrados = self_.popups_mostrados + 1;
				// Builds the popup, gives it a package image and an accept button, and adds the
				// advice six lines at a time.
				notification = (NotificationPopup)(UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent(typeof(NotificationPopup));
				notification.name = "NotifiReferalCodesNotificationPopup";
				notification.ChangeHeader("n_header_attention", 1);
				notification.ChangeImage("n_illust_paquete");
				notification.AddButton("m_btext_accept", new System.Action(self_.AceptarReferalCodes), 0, false);
				notification.AddTextLine("Advise for dummies: Share your");
				notification.AddTextLine("referral code with your friends");
				notification.AddTextLine("to get extra beechips! You will");
				notification.AddTextLine("find the code in your profile.");
				notification.AddTextLine("Take a look to the instructions");
				notification.AddTextLine("booklet to know more...");
				notification.RepositionNotification(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Offers an update popup with accept and cancel buttons when have_new_version is set.
	/// </summary>
	[Serializable]
	internal sealed class NewVersionAvailableGenerator : GenericGenerator<object>
	{
		internal LocalInfo self_;

		public NewVersionAvailableGenerator(LocalInfo self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new NewVersionAvailableEnumerator(self_);
		}

		[Serializable]
		internal sealed class NewVersionAvailableEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal NotificationPopup notification;

			internal LocalInfo self_;

			public NewVersionAvailableEnumerator(LocalInfo self_)
			{
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					if (!self_.have_new_version)
					{
						YieldDefault(1);
						return false;
					}
					return ShowNewVersion();
				case 2:
					return ShowNewVersion();
				default:
					return false;
				}
			}

			private bool ShowNewVersion()
			{
				// Uses the same popup lock and limit as the other notices.
				if (self_.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self_.popups_mostrados < self_.limite_popups_mostrados && self_.no_more_popups)
				{
					return false;
				}
				self_.popup_visible = true;
				self_.popups_mostrados = self_.popups_mostrados + 1;
				notification = (NotificationPopup)(UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent(typeof(NotificationPopup));
				notification.name = "NewVersionNotificationPopup";
				notification.ChangeHeader("n_header_attention", 1);
				notification.ChangeImage("n_illust_happy");
				notification.AddButton("m_btext_accept", new System.Action(self_.AceptDownloadNewVersion), 0, false);
				notification.AddButton("home_ranking_but_cancel", new System.Action(self_.CancelDownloadNewVersion), 0, false);
				notification.AddText("New version of JetBee available!\nDo you want to update it now?");
				notification.RepositionNotification(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Posts a tweet with an optional image once any login attempt started by LoadTwitterUserInfo
	/// has settled.
	/// </summary>
	[Serializable]
	internal sealed class TwitterPostGenerator : GenericGenerator<object>
	{
		internal string message;

		internal Texture2D image;

		internal LocalInfo self_;

		public TwitterPostGenerator(string message, Texture2D image, LocalInfo self_)
		{
			this.message = message;
			this.image = image;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new TwitterPostEnumerator(message, image, self_);
		}

		[Serializable]
		internal sealed class TwitterPostEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal string message;

			internal Texture2D image;

			internal LocalInfo self_;

			public TwitterPostEnumerator(string message, Texture2D image, LocalInfo self_)
			{
				this.message = message;
				this.image = image;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// The Twitter button is disabled while this runs, to block a second post.
					if ((bool)GameObject.Find("Twitter"))
					{
						((Button)GameObject.Find("Twitter").GetComponent(typeof(Button))).DisableButton();
					}
					self_.LoadTwitterUserInfo();
					return PostWhenLoggedIn();
				case 2:
					return PostWhenLoggedIn();
				default:
					return false;
				}
			}

			private bool PostWhenLoggedIn()
			{
				// Polls each frame until is_trying_login clears.
				if (self_.is_trying_login)
				{
					return YieldDefault(2);
				}
				if (RuntimeServices.ToBool(self_.IsTwitterLogged()))
				{
					// The message is kept in retry_msg before the post starts. OnPostTweet
					// receives the result. The button is re-enabled here only when no login
					// exists.
					self_.retry_msg = message;
					self_.StartCoroutine(Twitter.API.PostTweet(message, image, self_.CONSUMER_KEY, self_.CONSUMER_SECRET, self_.m_AccessTokenResponse, new Twitter.PostTweetCallback(self_.OnPostTweet)));
				}
				else if ((bool)GameObject.Find("Twitter"))
				{
					((Button)GameObject.Find("Twitter").GetComponent(typeof(Button))).EnableButton();
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Waits for the three-argument loadingScreen, passing false as its last argument.
	/// </summary>
	[Serializable]
	internal sealed class LoadingScreenNoUnloadGenerator : GenericGenerator<Coroutine>
	{
		internal string initFade;

		internal string endFade;

		internal LocalInfo self_;

		public LoadingScreenNoUnloadGenerator(string initFade, string endFade, LocalInfo self_)
		{
			this.initFade = initFade;
			this.endFade = endFade;
			this.self_ = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new LoadingScreenNoUnloadEnumerator(initFade, endFade, self_);
		}

		[Serializable]
		internal sealed class LoadingScreenNoUnloadEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal string initFade;

			internal string endFade;

			internal LocalInfo self_;

			public LoadingScreenNoUnloadEnumerator(string initFade, string endFade, LocalInfo self_)
			{
				this.initFade = initFade;
				this.endFade = endFade;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					return Yield(2, self_.StartCoroutine_Auto(self_.loadingScreen(initFade, endFade, false)));
				case 2:
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Waits for the four-argument loadingScreen, passing true as its last argument.
	/// </summary>
	[Serializable]
	internal sealed class LoadingScreenQuickGenerator : GenericGenerator<Coroutine>
	{
		internal string initFade;

		internal string endFade;

		internal bool limpiar;

		internal LocalInfo self_;

		public LoadingScreenQuickGenerator(string initFade, string endFade, bool limpiar, LocalInfo self_)
		{
			this.initFade = initFade;
			this.endFade = endFade;
			this.limpiar = limpiar;
			this.self_ = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new LoadingScreenQuickEnumerator(initFade, endFade, limpiar, self_);
		}

		[Serializable]
		internal sealed class LoadingScreenQuickEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal string initFade;

			internal string endFade;

			internal bool limpiar;

			internal LocalInfo self_;

			public LoadingScreenQuickEnumerator(string initFade, string endFade, bool limpiar, LocalInfo self_)
			{
				this.initFade = initFade;
				this.endFade = endFade;
				this.limpiar = limpiar;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					return Yield(2, self_.StartCoroutine_Auto(self_.loadingScreen(initFade, endFade, limpiar, true)));
				case 2:
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Shows the loading screen's fade-in and fade-out in turn. An empty fade name skips that half.
	/// When limpiar is set, it then asks Unity to unload unused assets.
	/// </summary>
	[Serializable]
	internal sealed class LoadingScreenGenerator : GenericGenerator<Coroutine>
	{
		internal string initFade;

		internal string endFade;

		internal bool limpiar;

		internal bool bDoQuick;

		internal LocalInfo self_;

		public LoadingScreenGenerator(string initFade, string endFade, bool limpiar, bool _bDoQuick, LocalInfo self_)
		{
			this.initFade = initFade;
			this.endFade = endFade;
			this.limpiar = limpiar;
			bDoQuick = _bDoQuick;
			this.self_ = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new LoadingScreenEnumerator(initFade, endFade, limpiar, bDoQuick, self_);
		}

		[Serializable]
		internal sealed class LoadingScreenEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal string initFade;

			internal string endFade;

			internal bool limpiar;

			internal bool bDoQuick;

			internal LocalInfo self_;

			public LoadingScreenEnumerator(string initFade, string endFade, bool limpiar, bool _bDoQuick, LocalInfo self_)
			{
				this.initFade = initFade;
				this.endFade = endFade;
				this.limpiar = limpiar;
				bDoQuick = _bDoQuick;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// A new screen is created only when none exists and no end fade was asked for.
					// It is parented to the main camera, so it follows the view.
					if (!(bool)self_.loading_screen && endFade == string.Empty)
					{
						self_.loading_screen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LoadingScreen", typeof(GameObject)));
						self_.loading_screen.transform.parent = Camera.main.transform;
						self_.loading_screen.name = "LoadingScreen";
					}
					// Both fades go through the LoadingScreen component. bDoQuick is copied onto
					// it before the fade-in, and each fade is awaited before going on.
					if (initFade != string.Empty && (bool)self_.loading_screen)
					{
						((LoadingScreen)self_.loading_screen.GetComponent(typeof(LoadingScreen))).bDoQuick = bDoQuick;
						return Yield(2, self_.StartCoroutine_Auto(((LoadingScreen)self_.loading_screen.GetComponent(typeof(LoadingScreen))).InitWithFade(initFade)));
					}
					return EndFade();
				case 2:
					return EndFade();
				case 3:
					return Finish();
				default:
					return false;
				}
			}

			private bool EndFade()
			{
				if (endFade != string.Empty && (bool)self_.loading_screen)
				{
					return Yield(3, self_.StartCoroutine_Auto(((LoadingScreen)self_.loading_screen.GetComponent(typeof(LoadingScreen))).EndWithFade(endFade)));
				}
				return Finish();
			}

			private bool Finish()
			{
				if (limpiar)
				{
					// The unload is started but not awaited before the coroutine ends.
					Resources.UnloadUnusedAssets();
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Downloads each extra cup level bundle listed in local info that is not yet stored on the
	/// device, one at a time.
	/// </summary>
	[Serializable]
	internal sealed class CheckCupsDownloadGenerator : GenericGenerator<object>
	{
		internal LocalInfo self_;

		public CheckCupsDownloadGenerator(LocalInfo self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new CheckCupsDownloadEnumerator(self_);
		}

		[Serializable]
		internal sealed class CheckCupsDownloadEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal Dictionary<string, object> response;

			internal Dictionary<string, object> cupList;

			internal Dictionary<string, object> cup;

			internal int cupCode;

			internal string localPath;

			internal WWW download;

			internal IEnumerator cupEnumerator;

			internal LocalInfo self_;

			public CheckCupsDownloadEnumerator(LocalInfo self_)
			{
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// Makes sure the versioned level folder exists before any bundle is written
					// into it.
					Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/Niveles/" + self_.folder_version + "/");
					response = LocalInfo.jsonToString(self_.getLocalInfo("ExtraCups"));
					// Only an "end" value of "OK" lets the cup list be read. Anything else ends
					// the coroutine quietly.
					if (!RuntimeServices.EqualityOperator(response["end"], "OK"))
					{
						YieldDefault(1);
						return false;
					}
					object list = response["listadoCopas"];
					if (!(list is Dictionary<string, object>))
					{
						list = RuntimeServices.Coerce(list, typeof(Dictionary<string, object>));
					}
					cupList = (Dictionary<string, object>)list;
					cupEnumerator = UnityRuntimeServices.GetEnumerator(cupList["copas"]);
					return NextCup();
				case 2:
					// The request has finished, so it is removed from the loading screen and the
					// active-request count.
					LoadingScreen.current_www = null;
					self_.peticionesActivas = self_.peticionesActivas - 1;
					if (download != null && string.IsNullOrEmpty(download.error))
					{
						// A bundle is written to disk only if the request reports no error.
						File.WriteAllBytes(localPath, download.bytes);
					}
					else if (download != null && !string.IsNullOrEmpty(download.error))
					{
						// Any error marks the device as offline and ends the whole loop. Cups not
						// yet fetched are left for a later run.
						self_.there_is_internet = false;
						self_.DownloadError();
						YieldDefault(1);
						return false;
					}
					download = null;
					// Unused assets are unloaded between cups. Only after that does DLCinstalados
					// count the cup and the next one start.
					return Yield(3, Resources.UnloadUnusedAssets());
				case 3:
					self_.DLCinstalados = self_.DLCinstalados + 1;
					return NextCup();
				default:
					return false;
				}
			}

			private bool NextCup()
			{
				while (cupEnumerator.MoveNext())
				{
					object current = cupEnumerator.Current;
					if (!(current is Dictionary<string, object>))
					{
						current = RuntimeServices.Coerce(current, typeof(Dictionary<string, object>));
					}
					cup = (Dictionary<string, object>)current;
					cupCode = RuntimeServices.UnboxInt32(cup["codigo"]);
					if (self_.IsCupInLocal(cupCode))
					{
						// Cups already on the device are skipped and are not counted in
						// DLCinstalados.
						continue;
					}
					// The cup's bronze, silver and gold furniture downloads are started when
					// missing. They run alongside the cup download and are not awaited here.
					if (!self_.IsMuebleInLocal(self_.jetbee_cups[cupCode].cup_mueble_bronze))
					{
						self_.StartCoroutine_Auto(self_.DownloadCompleteMueble(self_.mueblesDB[self_.jetbee_cups[cupCode].cup_mueble_bronze] as Mueble));
					}
					if (!self_.IsMuebleInLocal(self_.jetbee_cups[cupCode].cup_mueble_silver))
					{
						self_.StartCoroutine_Auto(self_.DownloadCompleteMueble(self_.mueblesDB[self_.jetbee_cups[cupCode].cup_mueble_silver] as Mueble));
					}
					if (!self_.IsMuebleInLocal(self_.jetbee_cups[cupCode].cup_mueble_gold))
					{
						self_.StartCoroutine_Auto(self_.DownloadCompleteMueble(self_.mueblesDB[self_.jetbee_cups[cupCode].cup_mueble_gold] as Mueble));
					}
					// For cup 7 the bundle is saved as
					// asset_bundles/Niveles/<folder_version>/Cup-7.unity3d and fetched from the
					// server's asset_bundles_android/<folder_version>/levels/ path.
					localPath = Application.persistentDataPath + "/asset_bundles/Niveles/" + self_.folder_version + "/Cup-" + cupCode + ".unity3d";
					download = new WWW(self_.url_download_server + "asset_bundles_android/" + self_.folder_version + "/levels/Cup-" + cupCode + ".unity3d");
					self_.peticionesActivas = self_.peticionesActivas + 1;
					// Exposes the request to the loading screen while it runs.
					LoadingScreen.current_www = download;
					return Yield(2, download);
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class CheckRacesDownloadGenerator : GenericGenerator<object>
	{
		internal int ehj;

		internal LocalInfo ehk;

		public override IEnumerator<object> GetEnumerator()
		{
			// Passes each value from CheckRacesDownload through unchanged, so Unity waits on the
			// same things that coroutine yields.
			IEnumerator enumerator = ehk.CheckRacesDownload(ehj);
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current;
			}
		}
	}
}
