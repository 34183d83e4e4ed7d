/*
 * Builds in-game notification popups as resumable generators on LocalInfo, each testing its own
 * condition before showing anything: Facebook login, owned charms, elapsed play time, flags, or
 * pending gift requests. The enumerators share one state path. The first step tests the condition
 * and ends at state 1 if it fails. State 2 waits while the shared popup_visible flag is set. After
 * that, the NotificationPopup prefab is instantiated from Resources and given a header, an image,
 * buttons and text. The shared popup_visible flag makes a second popup wait while one is visible,
 * and most generators also count shown popups in popups_mostrados. Generators that display a
 * market item yield the ChangeMarketInfo coroutine and finish filling the popup at state 3, after
 * it completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Pending gift requests, read as Regalo items by NotifiPeticionRegaloEnumerator, which
	/// announces them all in one popup and then clears the list.
	/// </summary>
	public ArrayList peticiones_regalos = new ArrayList();
	/// <summary>
	/// Comma-separated codigo values of the requests last announced, rebuilt each time the
	/// gift-request popup opens and kept after peticiones_regalos is cleared.
	/// </summary>
	public string listado_regalos = string.Empty;

	internal sealed partial class ReminderNoLoggedInFBGenerator : GenericGenerator<Coroutine>
	{
		internal sealed partial class ReminderNoLoggedInFBEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			/// <summary>
			/// Steps the Facebook login reminder. State 1 is finished, state 3 resumes after the
			/// market-info coroutine, state 2 resumes a wait for another popup to close, and any
			/// other state is the first step.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 3:
					// Buttons and text are added only after the yielded ChangeMarketInfo coroutine
					// has run to completion, because Unity resumes this enumerator only then.
					ecp.AddButton("m_btext_accept", ecq.AceptarLogin, 0, false);
					ecp.AddButton("home_ranking_but_cancel", ecq.CancelarLogin, 0, false);
					ecp.AddTextLine("Hey-Hey! Connect to Facebook");
					ecp.AddTextLine("and get the Jackpot!");
					ecp.RepositionNotification(false);
					YieldDefault(1);
					return false;
				case 2:
					break;
				default:
					// Play time is the stored total plus Time.time for this session; ecn keeps it
					// so the same value is written as the reminder time when the popup is shown.
					ecn = ecq.usuario.totalGameTime + Time.time;
					// Skipped when a Facebook session is valid or fewer than 10800 seconds (three
					// hours) have passed since tiempoAccNoLogged. For example, last reminder at
					// 5000 and now 15000 gives 10000, which is under 10800, so the enumerator
					// ends.
					if (FacebookUnityPlugin.FacebookIsSessionValid() || ecn - ecq.usuario.tiempoAccNoLogged < 10800)
					{
						YieldDefault(1);
						return false;
					}
					break;
				}
				// While another popup is visible the enumerator yields and resumes at state 2,
				// which rechecks only this flag on each step and does not retest the login
				// condition.
				if (ecq.popup_visible)
				{
					return YieldDefault(2);
				}
				// Ends without showing anything when no_more_popups is set and popups_mostrados is
				// still below limite_popups_mostrados.
				if (ecq.popups_mostrados < ecq.limite_popups_mostrados && ecq.no_more_popups)
				{
					return false;
				}
				// From here the popup is committed: it is counted, marked visible so other
				// generators wait, and the reminder time is stored so the three-hour gap restarts.
				ecq.popups_mostrados++;
				ecq.popup_visible = true;
				ecq.usuario.tiempoAccNoLogged = ecn;
				// Describes the reward item shown in the popup; the name is replaced by its
				// TextManager text only when that text is non-empty, otherwise the key itself is
				// shown.
				eco = new ShopItemInfo();
				eco.shopId = -6;
				eco.name = "1000 beechips";
				if (!string.IsNullOrEmpty(TextManager.GetText(eco.name)))
				{
					eco.name = TextManager.GetText(eco.name);
				}
				eco.iconName = "market_icon_coin_1500";
				// Instantiates the popup prefab and renames the object so this reminder's instance
				// can be told apart in the scene.
				ecp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)ecp).name = "ReminderNoLoggedInFBNotificationPopup";
				ecp.ChangeHeader("n_header_wait", 1);
				ecp.ChangeImage("v_notification_box");
				// Yields the running ChangeMarketInfo coroutine and moves to state 3, where the
				// popup is completed.
				return Yield(3, ecq.StartCoroutine_Auto(ecp.ChangeMarketInfo(eco)));
			}
		}
	}

	/// <summary>
	/// Each GetEnumerator call returns a new enumerator bound to the same LocalInfo, so every
	/// enumeration starts again from its first step.
	/// </summary>
	[Serializable]
	internal sealed class ReminderBuyCharmsGenerator : GenericGenerator<object>
	{
		internal LocalInfo self;

		public ReminderBuyCharmsGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ReminderBuyCharmsEnumerator(self);
		}

		[Serializable]
		internal sealed class ReminderBuyCharmsEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Play time taken at the first step, written back as the reminder time once the
			/// condition passes.
			/// </summary>
			internal float t;

			internal NotificationPopup newPopUp;

			internal LocalInfo self;

			public ReminderBuyCharmsEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					t = self.usuario.totalGameTime + Time.time;
					// Ends when the player has any of the six listed charm flags, when fewer than
					// 12600 seconds (three and a half hours) have passed since
					// tiempoReminderCharms, or when the flea market is not accessible.
					if (self.usuario.charm_hearts_infinite_forall || self.usuario.charm_powerups_infinite_forall || self.usuario.charm_coinsx5 || self.usuario.charm_xpx2 || self.usuario.charm_vendinghack || self.usuario.charm_honeystart || t - self.usuario.tiempoReminderCharms < 12600 || !self.EsAccesible("flea market", false))
					{
						YieldDefault(1);
						return false;
					}
					// The reminder time is stored here, before the popup checks. A run that later
					// stops on the no_more_popups condition has therefore still restarted the
					// 12600-second gap.
					self.usuario.tiempoReminderCharms = t;
					break;
				}
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self.popups_mostrados < self.limite_popups_mostrados && self.no_more_popups)
				{
					return false;
				}
				self.popup_visible = true;
				self.popups_mostrados++;
				newPopUp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)newPopUp).name = "ReminderBuyCharmsNotificationPopup";
				newPopUp.ChangeHeader("n_header_attention", 1);
				newPopUp.ChangeImage("n_illust_paquete");
				newPopUp.AddButton("m_btext_accept", self.AceptarReminderBuyCharms, 0, false);
				newPopUp.AddButton("home_ranking_but_cancel", self.CancelarReminderBuyCharms, 0, false);
				newPopUp.AddTextLine("Foreign imports! Check what the new");
				newPopUp.AddTextLine("Charms can do for you!");
				newPopUp.RepositionNotification(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Shows a one-button popup when notifi_infinite_hearts_free is set; nothing in this enumerator
	/// clears that flag.
	/// </summary>
	[Serializable]
	internal sealed class NotifiInfiniteHeartsFreeGenerator : GenericGenerator<object>
	{
		internal LocalInfo self;

		public NotifiInfiniteHeartsFreeGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new NotifiInfiniteHeartsFreeEnumerator(self);
		}

		[Serializable]
		internal sealed class NotifiInfiniteHeartsFreeEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal NotificationPopup newPopUp;

			internal LocalInfo self;

			public NotifiInfiniteHeartsFreeEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					if (!self.notifi_infinite_hearts_free)
					{
						YieldDefault(1);
						return false;
					}
					break;
				}
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self.popups_mostrados < self.limite_popups_mostrados && self.no_more_popups)
				{
					return false;
				}
				self.popup_visible = true;
				self.popups_mostrados++;
				newPopUp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)newPopUp).name = "NotifiInfiniteHeartsFreeNotificationPopup";
				newPopUp.ChangeHeader("n_header_attention", 1);
				newPopUp.ChangeImage("n_illust_paquete");
				newPopUp.AddButton("m_btext_accept", self.AceptarNotifiInfiniteHeartsFree, 0, false);
				newPopUp.AddTextLine("One friend has bought infinite");
				newPopUp.AddTextLine("hearts for all friends.");
				newPopUp.AddTextLine("Now you have infinite hearts");
				newPopUp.RepositionNotification(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Same flow as the infinite-hearts popup, gated on notifi_infinite_powerups_free and closed
	/// through AceptarNotifiInfinitePowerupsFree.
	/// </summary>
	[Serializable]
	internal sealed class NotifiInfinitePowerupsFreeGenerator : GenericGenerator<object>
	{
		internal LocalInfo self;

		public NotifiInfinitePowerupsFreeGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new NotifiInfinitePowerupsFreeEnumerator(self);
		}

		[Serializable]
		internal sealed class NotifiInfinitePowerupsFreeEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal NotificationPopup newPopUp;

			internal LocalInfo self;

			public NotifiInfinitePowerupsFreeEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					if (!self.notifi_infinite_powerups_free)
					{
						YieldDefault(1);
						return false;
					}
					break;
				}
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self.popups_mostrados < self.limite_popups_mostrados && self.no_more_popups)
				{
					return false;
				}
				self.popup_visible = true;
				self.popups_mostrados++;
				newPopUp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)newPopUp).name = "NotifiInfinitePowerupsFreeNotificationPopup";
				newPopUp.ChangeHeader("n_header_attention", 1);
				newPopUp.ChangeImage("n_illust_paquete");
				newPopUp.AddButton("m_btext_accept", self.AceptarNotifiInfinitePowerupsFree, 0, false);
				newPopUp.AddTextLine("One friend has bought infinite");
				newPopUp.AddTextLine("powerups for all friends.");
				newPopUp.AddTextLine("Now you have infinite powerups");
				newPopUp.RepositionNotification(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class ReminderChangeNameGenerator : GenericGenerator<object>
	{
		internal LocalInfo self;

		public ReminderChangeNameGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ReminderChangeNameEnumerator(self);
		}

		[Serializable]
		internal sealed class ReminderChangeNameEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Play time taken at the first step, used both for the eight-hour test and as the
			/// stored reminder time.
			/// </summary>
			internal float t;

			internal bool reminderNameAvailable;

			internal NotificationPopup change_name_popup;

			internal LocalInfo self;

			public ReminderChangeNameEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					t = self.usuario.totalGameTime + Time.time;
					// Available only at level 5 or above, while the name is exactly "Player", and
					// once at least 28800 seconds (eight hours) have passed. For example, last
					// reminder at 1000 and t at 29800 gives exactly 28800, which is not below the
					// threshold, so the reminder is available.
					reminderNameAvailable = self.usuario.level >= 5 && self.usuario.name == "Player" && !(t - self.usuario.tiempoReminderChangeName < 28800);
					if (!reminderNameAvailable)
					{
						YieldDefault(1);
						return false;
					}
					break;
				}
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self.popups_mostrados < self.limite_popups_mostrados && self.no_more_popups)
				{
					return false;
				}
				self.popup_visible = true;
				self.popups_mostrados++;
				// Stored only after the popup checks pass, so a run stopped by no_more_popups does
				// not restart the eight-hour gap.
				self.usuario.tiempoReminderChangeName = t;
				// Loads the prefab with an explicit GameObject type filter. The accept button goes
				// to OpenBeeProfileAfterChange and the second button to
				// CloseBeeChangedNotification.
				change_name_popup = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)(GameObject)Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)change_name_popup).name = "ChangeBeeNameNotificationPopup";
				change_name_popup.ChangeHeader("n_header_attention", 1);
				change_name_popup.ChangeImage("n_illust_atencion");
				change_name_popup.AddButton("m_btext_accept", self.OpenBeeProfileAfterChange, 0, false);
				change_name_popup.AddButton("m_btext_store_nothanks", self.CloseBeeChangedNotification, 0, false);
				change_name_popup.AddTextLine("Player is your real name?");
				change_name_popup.AddTextLine("Do you want to change it");
				change_name_popup.AddTextLine("to something more cool?");
				change_name_popup.RepositionNotification(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class GratsFacebookGenerator : GenericGenerator<Coroutine>
	{
		internal LocalInfo self;

		public GratsFacebookGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new GratsFacebookEnumerator(self);
		}

		[Serializable]
		internal sealed class GratsFacebookEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal ShopItemInfo itemFacebook;

			internal NotificationPopup newPopUp;

			internal LocalInfo self;

			public GratsFacebookEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 3:
					// Completes the popup once ChangeMarketInfo has finished, with one accept
					// button handled by aceptGratsFacebook.
					newPopUp.AddButton("m_btext_accept", self.aceptGratsFacebook, 0, false);
					newPopUp.AddTextLine("Thanks for logging in Facebook!");
					newPopUp.AddTextLine("Now you can invite your friends");
					newPopUp.AddTextLine("touching the Facebook button!");
					newPopUp.RepositionNotification(false);
					// Records the visit after the popup is filled, so later enumerations stop at
					// the first check.
					self.usuario.SetVisited(FirstVisit.gratsFacebook);
					YieldDefault(1);
					return false;
				case 2:
					break;
				default:
					// Shown only while grats_facebook is set and the gratsFacebook first visit is
					// not yet recorded; a nonzero HasAlreadyVisited result means it was.
					if (!self.grats_facebook || self.usuario.HasAlreadyVisited(FirstVisit.gratsFacebook) != 0)
					{
						YieldDefault(1);
						return false;
					}
					break;
				}
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				// Unlike the reminders, this popup neither checks nor increments popups_mostrados.
				self.popup_visible = true;
				itemFacebook = new ShopItemInfo();
				itemFacebook.shopId = -6;
				itemFacebook.name = "1000 beechips";
				if (!string.IsNullOrEmpty(TextManager.GetText(itemFacebook.name)))
				{
					itemFacebook.name = TextManager.GetText(itemFacebook.name);
				}
				itemFacebook.iconName = "market_icon_coin_1500";
				newPopUp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)newPopUp).name = "gratsNotificationPopup";
				newPopUp.ChangeImage("v_notification_box");
				newPopUp.ChangeHeader("n_header_tadaaa", 1);
				return Yield(3, self.StartCoroutine_Auto(newPopUp.ChangeMarketInfo(itemFacebook)));
			}
		}
	}

	[Serializable]
	internal sealed class GratsInviteGenerator : GenericGenerator<Coroutine>
	{
		internal LocalInfo self;

		public GratsInviteGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new GratsInviteEnumerator(self);
		}

		[Serializable]
		internal sealed class GratsInviteEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal ShopItemInfo itemFacebook;

			internal NotificationPopup newPopUp;

			internal LocalInfo self;

			public GratsInviteEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				// Completes the popup after ChangeMarketInfo finishes; the accept button calls
				// AcceptMailingListReward.
				case 3:
					newPopUp.AddButton("m_btext_accept", self.AcceptMailingListReward, 0, false);
					newPopUp.AddTextLine("Thanks for inviting");
					newPopUp.AddTextLine("your friends to JetBee!");
					newPopUp.RepositionNotification(false);
					YieldDefault(1);
					return false;
				}
				// There is no condition step here: every state other than 1 and 3, the first step
				// included, goes straight to the popup_visible wait.
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				self.popup_visible = true;
				itemFacebook = new ShopItemInfo();
				// Item with shopId -2 and the "25 beechips" label, translated when TextManager has
				// non-empty text for it.
				itemFacebook.shopId = -2;
				itemFacebook.name = "25 beechips";
				if (!string.IsNullOrEmpty(TextManager.GetText(itemFacebook.name)))
				{
					itemFacebook.name = TextManager.GetText(itemFacebook.name);
				}
				itemFacebook.iconName = "market_icon_coin_1500";
				newPopUp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)newPopUp).name = "gratsNotificationPopup";
				newPopUp.ChangeImage("v_notification_box");
				newPopUp.ChangeHeader("n_header_tadaaa", 1);
				return Yield(3, self.StartCoroutine_Auto(newPopUp.ChangeMarketInfo(itemFacebook)));
			}
		}
	}

	[Serializable]
	internal sealed class NotifiPeticionRegaloGenerator : GenericGenerator<object>
	{
		internal LocalInfo self;

		public NotifiPeticionRegaloGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new NotifiPeticionRegaloEnumerator(self);
		}

		[Serializable]
		internal sealed class NotifiPeticionRegaloEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal Regalo regalo;

			internal IEnumerator enumerator;

			internal NotificationPopup newPopUp;

			internal string t;

			internal LocalInfo self;

			public NotifiPeticionRegaloEnumerator(LocalInfo self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					// With no pending requests the list is cleared and the enumerator ends.
					if (self.peticiones_regalos.Count <= 0)
					{
						self.peticiones_regalos.Clear();
						YieldDefault(1);
						return false;
					}
					break;
				}
				if (self.popup_visible)
				{
					return YieldDefault(2);
				}
				if (self.popups_mostrados < self.limite_popups_mostrados && self.no_more_popups)
				{
					return false;
				}
				self.popup_visible = true;
				self.popups_mostrados++;
				// Builds listado_regalos by appending each codigo followed by a comma, converting
				// non-Regalo entries with the Boo runtime's Coerce first. For example, codes 12
				// and 7 give "12,7,".
				self.listado_regalos = string.Empty;
				enumerator = UnityRuntimeServices.GetEnumerator(self.peticiones_regalos);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is Regalo))
					{
						current = RuntimeServices.Coerce(current, typeof(Regalo));
					}
					regalo = (Regalo)current;
					self.listado_regalos = RuntimeServices.op_Addition(self.listado_regalos, RuntimeServices.op_Addition((object)regalo.codigo, ","));
					UnityRuntimeServices.Update(enumerator, regalo);
				}
				// Drops the trailing comma, turning "12,7," into "12,7"; this relies on at least
				// one request having been appended.
				self.listado_regalos = self.listado_regalos.Substring(0, self.listado_regalos.Length - 1);
				newPopUp = (NotificationPopup)((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof(NotificationPopup));
				((UnityEngine.Object)newPopUp).name = "NotifiPeticionRegaloNotificationPopup";
				newPopUp.ChangeHeader("n_header_attention", 1);
				newPopUp.ChangeImage("n_illust_paquete");
				newPopUp.AddButton("m_btext_accept", self.AceptarNotifiPeticionRegalo, 0, false);
				newPopUp.AddButton("home_ranking_but_cancel", self.CancelarNotifiPeticionRegalo, 0, false);
				t = null;
				// One request uses the singular sentence; more than one uses the plural sentence
				// containing #TOTAL#.
				if (self.peticiones_regalos.Count == 1)
				{
					t = "#FRIENDNAME# has asked you for a gift...";
				}
				else
				{
					t = "#FRIENDNAME# and #TOTAL# friends more have asked you for a gift...";
				}
				// The chosen sentence is a TextManager key, replaced by its text only when that
				// text is non-empty.
				if (!string.IsNullOrEmpty(TextManager.GetText(t)))
				{
					t = TextManager.GetText(t);
				}
				// The friend's name comes from the first request's usuario. If getAmigoByCodigo
				// returns null, a new Amigo is used so that Replace still receives its nombre.
				t = t.Replace("#FRIENDNAME#", (self.getAmigoByCodigo((self.peticiones_regalos[0] as Regalo).usuario) ?? new Amigo()).nombre);
				// #TOTAL# counts the other requesters, so three requests give "2".
				t = t.Replace("#TOTAL#", RuntimeServices.op_Addition((object)(self.peticiones_regalos.Count - 1), string.Empty));
				newPopUp.AddText(t);
				newPopUp.RepositionNotification(false);
				// Clearing after the text is built means each request is announced once, while
				// listado_regalos keeps their codes.
				self.peticiones_regalos.Clear();
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class NotifiRegaloGenerator : GenericGenerator<YieldInstruction>
	{
		internal LocalInfo self;

		public NotifiRegaloGenerator(LocalInfo self_)
		{
			self = self_;
		}

		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new NotifiRegaloEnumerator(self);
		}

		[Serializable]
		internal sealed partial class NotifiRegaloEnumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			/// <summary>
			/// The gift-reward enumerator keeps its locals as fields so that their values survive
			/// from one step to the next.
			/// </summary>
			internal int i;

			internal int total;

			internal int i2;

			internal int total2;

			internal Regalo regalo;

			internal string t;

			internal IEnumerator enumerator;

			internal PlayerItemsDisplay itemsDisplay;

			internal NotificationPopup newPopUp;

			internal string t2;

			internal Gift_Reguard rw;

			internal Vector3 currentSendPos;

			internal GameObject reward_go;

			internal int tipo;

			internal GameObject rw_send;

			internal Vector3 currentTxtPos;

			internal GameObject rw_txt;

			internal GameObject rw_img;

			internal Vector3 currentTxtInitPos;

			internal bool vengoa;

			internal ArrayList rewards_acumulados;

			internal int i3;

			internal int total3;

			internal GameObject railing;

			internal GameObject chains_n2;

			internal int tipo2;

			internal Vector3 currentChainsPos;

			internal LocalInfo self;

			/// <summary>
			/// Binds the enumerator to the LocalInfo whose state and coroutines it uses.
			/// </summary>
			public NotifiRegaloEnumerator(LocalInfo self_)
			{
				self = self_;
			}
		}
	}
}
