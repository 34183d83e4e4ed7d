/*
 * Player-session bookkeeping on the LocalInfo component: it reports achievements and reward
 * moments, counts owned furniture, applies codes the server has validated, tracks connectivity and
 * shows notification popups. Web requests are built as lists of named steps and handed to
 * callWebService as a coroutine. Connectivity is cached in there_is_internet, and the first
 * successful check after being offline triggers login and replays transactions that were saved
 * while offline. Popups created here set popup_visible, their buttons clear it, and coroutines
 * such as NotifyLevelUp and ReminderBeeOfTheWeek poll that flag to wait until the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;


public partial class LocalInfo:MonoBehaviour
{
	/// <summary>
	/// Copy of the user that restarUser swaps in as the live usuario; only idUser and name are
	/// carried over from the current user at that moment.
	/// </summary>
	public Usuario user_backup = new Usuario();
	/// <summary>
	/// Stored pieces held as MuebleInv entries, each a furniture code with a unit count; placed
	/// pieces live separately in muebles_casa as MueblePos entries.
	/// </summary>
	public ArrayList muebles_inventario = new ArrayList();
	/// <summary>
	/// Cached result of the last connectivity probe, written only by comprobarConexion; it starts
	/// false, so the first successful probe counts as coming back online.
	/// </summary>
	public bool there_is_internet;
	/// <summary>
	/// Re-entry guard: set while a comprobarConexion probe is in flight so overlapping calls do
	/// nothing.
	/// </summary>
	public bool checking_internet;
	/// <summary>
	/// When true, NotifyMissionCompleted skips mission evaluation entirely.
	/// </summary>
	public bool infinite_mode;
	public MissionClass mision_actual;
	/// <summary>
	/// Last code passed to probarCheto, kept on the instance.
	/// </summary>
	public string cheatCode = string.Empty;
	/// <summary>
	/// Per-session latches for the three play-time achievements, so each is sent at most once per
	/// run even when the hour check lands on the same value again; the numbers do not match the
	/// achievement ids they guard (ach43 guards 044, and so on).
	/// </summary>
	public bool ach43;
	public bool ach44;
	public bool ach45;

	/// <summary>
	/// Queues the named request steps in the order the service should run them and starts them as
	/// one "User" web call; comprobarConexion calls this on regaining connectivity.
	/// </summary>
	public virtual void login()
	{
		UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
		peticiones.Push("getUser");
		peticiones.Push("checkTimeIntegrity");
		peticiones.Push("addSession");
		peticiones.Push("getAmigos");
		peticiones.Push("getRegalos");
		peticiones.Push("getPetRegalos");
		peticiones.Push("getUserCupRecords");
		StartCoroutine_Auto(callWebService(peticiones, "User"));
	}

	/// <summary>
	/// Searches stored pieces first, then placed pieces, returning on the first code match; false
	/// only when neither list holds the code, including when both are empty.
	/// </summary>
	public virtual bool UserHasMueble(int codmueble)
	{
		foreach (MuebleInv mueble in muebles_inventario)
		{
			if (mueble.mueble == codmueble)
			{
				return true;
			}
		}
		foreach (MueblePos mueble in muebles_casa)
		{
			if (mueble.mueble == codmueble)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each of the five best-time achievements is tied to one race name and a time limit; a race
	/// qualifies only when its best_time is strictly below the limit, e.g. best_time 119.9 on
	/// "Nivel-1-4" qualifies but 120 does not.
	/// </summary>
	public virtual  void checkAchievementsBestTime(Race RaceInfo)
	{
		if (!GameCenterSingleton.Instance.IsUserAuthenticated()) return;
				// Skips the per-race checks once all five are already completed.
				if (GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.039") && GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.040") && GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.041") && GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.042") && GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.043")) return;
				string text = RaceInfo.race_name;
		if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.039") && text == "Nivel-1-4" && !(RaceInfo.best_time >= 120)) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.039");
				if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.040") && text == "Nivel-2-3" && !(RaceInfo.best_time >= 105)) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.040");
				if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.041") && text == "Nivel-3-1" && !(RaceInfo.best_time >= 90)) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.041");
				if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.042") && text == "Nivel-4-2" && !(RaceInfo.best_time >= 90)) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.042");
				if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.043") && text == "Nivel-5-4" && !(RaceInfo.best_time >= 120)) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.043");
	}
	
	/// <summary>
	/// Total play time is the stored totalGameTime plus the seconds of the current run, truncated
	/// to whole seconds.
	/// </summary>
	public virtual  void checkAchievementsTimePlaying()
	{
		int num = (int)(this.usuario.totalGameTime + Time.time);
		// Proceeds only when the total is an exact multiple of 3600, e.g. 7200 passes but 7201
		// returns; it also stops once the top achievement (046) is done.
		if (num % 3600 != 0 || !GameCenterSingleton.Instance.IsUserAuthenticated() || GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.046")) return;
		// Thresholds are cumulative: at num 36000 both this and the 36000 check below pass in the
		// same call if neither was sent yet.
		if (num >= 3600 && !GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.044") && !ach43)
		{
			ach43 = true;
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.044");
		}
		if (num >= 36000 && !GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.045") && !ach44)
		{
			ach44 = true;
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.045");
		}
		if (num >= 144000 && !GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.046") && !ach45)
		{
			ach45 = true;
			GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.046");
		}
	}
	
	/// <summary>
	/// The else-if chain hangs off the inner NumFriends test, so a call grants at most one tier,
	/// the highest reached. Example: with 12 friends and 049 not done, 25 fails, 048 is granted if
	/// not done, and 047 is not touched in this call. If 049 is already completed, nothing is
	/// checked at all.
	/// </summary>
	public virtual  void checkAchievementsHouseFriends(int NumFriends)
	{
		if (!GameCenterSingleton.Instance.IsUserAuthenticated()) return;
				if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.049")) if (NumFriends >= 25) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.049"); else if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.048") && NumFriends >= 10) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.048"); else if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.047") && NumFriends >= 1) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.047");
	}
	
	/// <summary>
	/// Same tiered shape as the friends check, on usuario.coinsCollected with tiers 500, 100 and
	/// 10: e.g. 150 coins grants 051 only, provided 052 is not yet completed; 052 being completed
	/// skips everything.
	/// </summary>
	public virtual  void checkAchievementsCoinsCollected()
	{
		if (!GameCenterSingleton.Instance.IsUserAuthenticated()) return;
				if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.052")) if (usuario.coinsCollected >= 500) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.052"); else if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.051") && usuario.coinsCollected >= 100) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.051"); else if (!GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.050") && usuario.coinsCollected >= 10) GameCenterSingleton.Instance.CreateAchievement("com.melvifen.jetbee.achievement.050");
	}
	
	/// <summary>
	/// Levels 2 to 10 only log a Flurry "Level reached" event; levels 50, 75 and 99 save a Kiip
	/// moment and log it; any other level does nothing.
	/// </summary>
	public virtual  void checkKiipUserLevel()
	{
		int num = usuario.level;
		switch (num)
		{
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			{
				FlurryUnityPlugin.LogEventWithParams("Level reached", usuario.level.ToString(), "Level");
				return;
			}
			default:
			{
				if (num == 50)
				{
					Kiip.saveMoment("user level 50");
					FlurryUnityPlugin.LogEventWithParams("Kiip reward", "user level 50", "Moment");
					return;
				}
				if ( num == 75)
				{
					Kiip.saveMoment("user level 75");
					FlurryUnityPlugin.LogEventWithParams("Kiip reward", "user level 75", "Moment");
					return;
				}
				if ( num == 99)
				{
					Kiip.saveMoment("user level 99");
					FlurryUnityPlugin.LogEventWithParams("Kiip reward", "user level 99", "Moment");
					return;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Reads the three lowest decimal digits of each cup's best_pos and reports the Kiip moment
	/// only if every digit of every cup is 3 or more.
	/// </summary>
	public virtual  void checkKiipAllCupGoldAllDiff()
	{
		bool flag = true;
		int num = (int)0;
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(jetbee_cups); i++)
		{
			for (int j = 0; j < 3; j++)
			{
				// Digit j of best_pos: e.g. best_pos 323 gives 3 for j=0, 2 for j=1 and 3 for j=2,
				// so the j=1 digit clears the flag.
				num = (int)(Mathf.Floor(jetbee_cups[i].best_pos / Mathf.Pow((float)10, (float)j)) % 10);
				if (num < 3)
				{
					flag = false;
					// The break only leaves the digit loop; the outer loop keeps scanning cups,
					// but once cleared the flag stays false.
					break;
				}
			}
		}
		// With no cups in jetbee_cups the flag stays true and the moment is still saved.
		if (flag)
		{
			Kiip.saveMoment("All Cups in Gold");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "All Cups in Gold", "Moment");
		}
	}
	
	/// <summary>
	/// Maps the last selected cup and difficulty pair to a named Kiip moment plus a Flurry event;
	/// pairs not listed here report nothing, and at most one branch can match since the pairs are
	/// distinct.
	/// </summary>
	public virtual  void checkKiipSaveMomentCupRecords()
	{
		if (usuario.last_cup_selected == 1 && usuario.last_difficult_selected == 2)
		{
			Kiip.saveMoment("Gold Daisy Hard");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Gold Daisy Hard", "Moment");
		}
		if (usuario.last_cup_selected == 2 && usuario.last_difficult_selected == 0)
		{
			Kiip.saveMoment("Gold Party Easy");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Gold Party Easy", "Moment");
		}
		if (usuario.last_cup_selected == 2 && usuario.last_difficult_selected == 2)
		{
			Kiip.saveMoment("Gold Party Hard");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Gold Party Hard", "Moment");
		}
		if (usuario.last_cup_selected == 3 && usuario.last_difficult_selected == 1)
		{
			Kiip.saveMoment("Gold Moon Normal");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Gold Moon Normal", "Moment");
		}
		if (usuario.last_cup_selected == 4 && usuario.last_difficult_selected == 1)
		{
			Kiip.saveMoment("Queen Normal");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Queen Normal", "Moment");
		}
		if (usuario.last_cup_selected == 5 && usuario.last_difficult_selected == 0)
		{
			Kiip.saveMoment("Gold Salad Easy");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Gold Salad Easy", "Moment");
		}
		if (usuario.last_cup_selected == 5 && usuario.last_difficult_selected == 2)
		{
			Kiip.saveMoment("Gold Salad Hard");
			FlurryUnityPlugin.LogEventWithParams("Kiip reward", "Gold Salad Hard", "Moment");
		}
	}
	
	/// <summary>
	/// Each placed piece counts as one, each stored entry contributes its unit count: e.g. 3 placed
	/// plus stored entries with 2 and 5 units gives 10.
	/// </summary>
	public virtual  int getTotalNumMuebles()
	{
		int num = muebles_casa.Count;
		for (int i = 0; i < muebles_inventario.Count; i++)
		{
			num += (muebles_inventario[i] as MuebleInv).unidades;
		}
		return num;
	}
	
	/// <summary>
	/// Starts from the number of entries in both lists and subtracts one for each entry whose code
	/// also appears later among placed pieces or anywhere among placed pieces. Example: placed [A,
	/// A, B] and stored [A, C] start at 5; the first placed A finds a later A (4), the stored A
	/// matches a placed piece (3), giving 3 distinct codes. Stored entries are assumed to carry
	/// distinct codes, as DarUnMueble merges by code.
	/// </summary>
	public virtual  int getTotalNumMueblesDiferentes()
	{
		int num = muebles_inventario.Count + muebles_casa.Count;
		for (int i = 0; i < muebles_casa.Count - 1; i++)
		{
			for (int j = i + 1; j < muebles_casa.Count; j++)
			{
				// The break keeps a code repeated three times from being subtracted more than once
				// per position; only earlier copies subtract, so the last copy is the one counted.
				if ((muebles_casa[i] as MueblePos).mueble == (muebles_casa[j] as MueblePos).mueble) { num--; break; }
			}
		}
		for (int k = 0; k < muebles_inventario.Count; k++)
		{
			for (int l = 0; l < muebles_casa.Count; l++)
			{
				if ((muebles_inventario[k] as MuebleInv).mueble == (muebles_casa[l] as MueblePos).mueble) { num--; break; }
			}
		}
		return num;
	}
	
	/// <summary>
	/// Sends the code along with a full save of user, records and furniture, then the step that
	/// asks the server to apply it; the response is routed under the "aplicarCheto" name.
	/// </summary>
	public virtual  void probarCheto(string code)
	{
		cheatCode = code;
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		array.Push("modUser");
		array.Push("setUserCupRecords");
		array.Push("setUserRaceRecords");
		array.Push("infinite_records");
		// Marks the user as not saved before the request goes out; only the "referedOK" branch of
		// aplicarCheto sets it back to "OK".
		usuario.guardar = "KO";
		array.Push("setMueblesInv");
		array.Push("setMueblesPos");
		// Floor data is only sent when at least one floor exists.
		if (pisos.Count > 0) array.Push("setCasa");
		array.Push("aplicarChetoNew");
		StartCoroutine_Auto(callWebService(array, "aplicarCheto"));
	}
	
	/// <summary>
	/// Handles the server reply for a submitted code. A top-level end other than "OK" shows a
	/// connection failure popup. With end "OK" and a Status "OK", the chetoNew entry's tipo selects
	/// an effect and valor supplies its amount, then a success popup appears after a one-second
	/// wait; a non-OK Status shows an invalid-code popup. If end is "OK" but no aplicarCheto key
	/// exists, nothing is shown and the checking text stays active.
	/// </summary>
	private IEnumerator aplicarCheto(Dictionary<string, object> json)
	{
		NotificationPopup new_popup;
		if (RuntimeServices.EqualityOperator(json["end"], "OK"))
		{
			if (json.ContainsKey("aplicarCheto"))
			{
				if (RuntimeServices.EqualityOperator((json["aplicarCheto"] as Dictionary<string, object>)["Status"], "OK"))
				{
					object obj = json["aplicarCheto"];
					if (!(obj is Dictionary<string, object>)) obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
					Dictionary<string, object> dictionary = (Dictionary<string, object>)obj;
					object obj2 = dictionary["chetoNew"];
					if (!(obj2 is Dictionary<string, object>)) obj2 = RuntimeServices.Coerce(obj2, typeof(Dictionary<string, object>));
					Dictionary<string, object> dictionary2 = (Dictionary<string, object>)obj2;
					object obj3 = dictionary2["tipo"];
					if (!(obj3 is string)) obj3 = RuntimeServices.Coerce(obj3, typeof(string));
					string tipo = (string)obj3;
					// valor is read even for types that ignore it, so the reply must always carry
					// an integer valor.
					int valor = RuntimeServices.UnboxInt32(dictionary2["valor"]);
					string text = tipo;
					if (text == "achto0")
					{
						GameCenterSingleton.Instance.ResetAchievements();
					}
					else if (text == "allach")
					{
						GameCenterSingleton.Instance.UnlockAllAchievements();
					}
					else if (text == "allmue")
					{
						this.otorgarTodosLosMuebles(valor);
					}
					else if (text == "inccas")
					{
						pisos.push(this.getRandomFloor());
					}
					else if (text == "inccoi")
					{
						usuario.coins = usuario.coins + valor;
					}
					else if (text == "inclvl")
					{
						// Raises the level one step at a time, valor times; zero or negative valor
						// leaves it unchanged.
						for (int lvl = 0; lvl < valor; lvl++)
							usuario.level = usuario.level + 1;
					}
					else if (text == "incmue")
					{
						this.DarUnMueble(valor);
					}
					else if (text == "incpwu")
					{
						usuario.powerUps = usuario.powerUps + valor;
					}
					else if (text == "infhrt")
					{
						usuario.hearts_infinite = true;
					}
					else if (text == "infpwu")
					{
						usuario.powerups_infinite = true;
					}
					else if (text == "itemfr")
					{
						// Builds a shop item carrying only the id and buys it through the flea
						// market, then saves everything.
						ShopItemInfo cheto_shop = new ShopItemInfo();
						cheto_shop.shopId = valor;
						MenuFleaMarket.StaticMakePurchase(cheto_shop);
						this.GuardarTodo();
					}
					else if (text == "maxlvl")
					{
						usuario.level = 99;
					}
					else if (text == "refhrt")
					{
						usuario.hearts = usuario.maxHearts;
					}
					else if (text == "resusr")
					{
						this.restarUser();
					}
					else if (text == "unlock")
					{
						usuario.unlockAll = true;
					}
					else if (text == "usrto0")
					{
						usuario.hearts = 0;
						usuario.powerUps = 0;
						usuario.coins = 0;
					}
					else if (text == "venref")
					{
						// Resets the last free vending time to the default DateTime, the earliest
						// possible value.
						Usuario dt = usuario;
						DateTime dateTime;
						dateTime = default(DateTime);
						dt.last_vending_free = dateTime;
					}
					else if (text == "referedOK")
					{
						usuario.SetVisited(FirstVisit.ReferalCodes);
						usuario.coins = usuario.coins + 500;
						usuario.guardar = "OK";
					}
					// The one-second pause runs after the effect is applied and before any popup
					// is built.
					yield return new WaitForSeconds((float)1);
					// "referedKO" has no effect branch above; it only switches the popup to the
					// failure text.
					if (tipo == "referedKO")
					{
						this.ReproducirSonido(4);
						new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
						new_popup.gameObject.name = "ChetoFailNotificationPopup";
						new_popup.ChangeHeader("n_header_attention", 1);
						new_popup.ChangeImage("n_illust_sad");
						new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("ChetoFailNotificationPopup")), 0, false);
						new_popup.AddTextLine("You have already entered");
						new_popup.AddTextLine("too many user codes");
						new_popup.AddTextLine("You can look at how to play to inform");
						new_popup.RepositionNotification(false);
					}
					else
					{
						this.ReproducirSonido(3);
						new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
						new_popup.gameObject.name = "ChetoNotificationPopup";
						new_popup.ChangeHeader("n_header_tadaaa", 1);
						new_popup.ChangeImage("n_illust_happy");
						new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("ChetoNotificationPopup")), 0, false);
						new_popup.AddTextLine("The code has been");
						new_popup.AddTextLine("validated correctly!");
						new_popup.RepositionNotification(false);
					}
				}
				else
				{
					this.ReproducirSonido(4);
					new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
					new_popup.gameObject.name = "ChetoNotificationPopup";
					new_popup.ChangeHeader("n_header_tadaaa", 1);
					new_popup.ChangeImage("n_illust_sad");
					new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("ChetoNotificationPopup")), 0, false);
					new_popup.AddTextLine("The code is not correct or");
					new_popup.AddTextLine("has already been used.");
					new_popup.AddTextLine("Please try again.");
					new_popup.RepositionNotification(false);
				}
				// new_popup is assigned on both branches above, so the button lookup is always on
				// a popup; the path assumes the popup holds a bt_tpl(Clone)/click child and widens
				// it fourfold on x.
				Vector3 localScale = ((Component)new_popup).transform.FindChild("window/bt_tpl(Clone)/click").localScale;
				localScale.x = localScale.x * 4;
				((Component)new_popup).transform.FindChild("window/bt_tpl(Clone)/click").localScale = localScale;
				LocalInfo.MutantSetActiveRecursively(GameObject.Find("cheat_text_checking"), false);
				// When the device's y acceleration is above 0.2 the popup is rotated 180 degrees
				// on z.
				if (!(Input.acceleration.y <= 0.2f))
				{
					Vector3 eulerAngles = ((Component)new_popup).transform.eulerAngles;
					eulerAngles.z = 180;
					((Component)new_popup).transform.eulerAngles = eulerAngles;
				}
			}
		}
		else
		{
			this.ReproducirSonido(4);
			new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
			new_popup.gameObject.name = "ChetoNotificationPopup";
			new_popup.ChangeHeader("n_header_attention", 1);
			new_popup.ChangeImage("n_illust_sad");
			new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("ChetoNotificationPopup")), 0, false);
			new_popup.AddTextLine("Failed to connect to server");
			new_popup.AddTextLine("Please try again.");
			new_popup.RepositionNotification(false);
			LocalInfo.MutantSetActiveRecursively(GameObject.Find("cheat_text_checking"), false);
		}
	}
	
	/// <summary>
	/// Carries the current id and name into the backup and makes it the live user, then
	/// reinitialises; afterwards usuario and user_backup are the same object, so later changes to
	/// one show through the other.
	/// </summary>
	private void restarUser()
	{
		user_backup.idUser = usuario.idUser;
		user_backup.name = usuario.name;
		usuario = user_backup;
		this.inicializarUsuario();
	}
	
	/// <summary>
	/// Adds one unit to every stored entry with this code, or creates a single-unit entry when none
	/// matches.
	/// </summary>
	private void DarUnMueble(int codigo)
	{
		bool flag = false;
		for (int i = 0; i < muebles_inventario.Count; i++)
		{
			if ((muebles_inventario[i] as MuebleInv).mueble == codigo)
			{
				(muebles_inventario[i] as MuebleInv).unidades = (muebles_inventario[i] as MuebleInv).unidades + 1;
				flag = true;
			}
		}
		if (!flag)
		{
			MuebleInv muebleInv = new MuebleInv();
			muebleInv.unidades = 1;
			muebleInv.mueble = codigo;
			muebles_inventario.Add(muebleInv);
		}
	}
	
	/// <summary>
	/// For every furniture definition in mueblesDB, adds cantidad units to each matching stored
	/// entry or creates a new entry holding cantidad units.
	/// </summary>
	private void otorgarTodosLosMuebles(int cantidad)
	{
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(mueblesDB.Values);
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is Mueble)) obj = RuntimeServices.Coerce(obj, typeof(Mueble));
			Mueble mueble = (Mueble)obj;
			bool flag = false;
			for (int i = 0; i < muebles_inventario.Count; i++)
			{
				if ((muebles_inventario[i] as MuebleInv).mueble == mueble.mueble)
				{
					(muebles_inventario[i] as MuebleInv).unidades = (muebles_inventario[i] as MuebleInv).unidades + cantidad;
					flag = true;
				}
			}
			if (!flag)
			{
				MuebleInv muebleInv = new MuebleInv();
				muebleInv.unidades = cantidad;
				muebleInv.mueble = mueble.mueble;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, mueble);
				muebles_inventario.Add(muebleInv);
			}
		}
	}
	
	/// <summary>
	/// Returns the cached flag straight away; when it is false a probe is started in the
	/// background, so a later call can see true, and a popup is shown only if notificar is set.
	/// </summary>
	public virtual  bool tieneInternet(bool notificar)
	{
		if (!there_is_internet)
		{
			StartCoroutine_Auto(comprobarConexion());
			if (notificar)
			{
				NotificationPopup new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
				new_popup.gameObject.name = "InternetNotificationPopup";
				new_popup.ChangeHeader("n_header_attention", 1);
				new_popup.ChangeImage("n_illust_sad");
				new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("InternetNotificationPopup")), 0, false);
				new_popup.AddTextLine("You need internet connection.");
				new_popup.AddTextLine("Connect to internet and try again.");
				new_popup.RepositionNotification(false);
			}
		}
		return there_is_internet;
	}
	
	/// <summary>
	/// Probes immediately, waits for the probe to finish, then sleeps 77.77 seconds before the next
	/// one; the loop ends once the application is no longer playing.
	/// </summary>
	public virtual  IEnumerator TestInternetConnection()
	{
		while (true)
		{
			yield return StartCoroutine_Auto(this.comprobarConexion());
			yield return new WaitForSeconds((float)77.77);
			if (!Application.isPlaying) break;
		}
	}
	
	/// <summary>
	/// A probe counts as online when a plain request to url finishes with no error.
	/// </summary>
	public virtual  IEnumerator comprobarConexion()
	{
		if (!RuntimeServices.ToBool(checking_internet))
		{
			checking_internet = true;
			bool old_there_is_internet = there_is_internet;
			global::UnityEngine.WWW testWWW = new global::UnityEngine.WWW(url);
			yield return testWWW;
			there_is_internet = testWWW.error == null;
			// Only the offline-to-online transition logs in, replays pending transactions and
			// starts the store plugin; repeated successes do nothing further.
			if (there_is_internet && !old_there_is_internet)
			{
				login();
				this.resolvePendingTransactions();
				global::StoreKitUnity.InitPlugin();
			}
			checking_internet = false;
		}
		yield break;
	}
	
	/// <summary>
	/// This and the other dismiss handlers below destroy their popup by name and clear
	/// popup_visible, which releases any coroutine polling that flag.
	/// </summary>
	public virtual  void ContinueLevelUp()
	{
		GameObject.Destroy(GameObject.Find("LevelUpNotificationPopup"));
		popup_visible = false;
	}
	
	public virtual  void ContinueBeeOfTheWeek()
	{
		GameObject.Destroy(GameObject.Find("BeeOfTheWeekNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Starts the purchase of the gifted bee at the 0.75 factor before closing the popup.
	/// </summary>
	public virtual  void BuyBeeOfTheWeek()
	{
		StartCoroutine(MainMenuBeeProfile.BuyCustomBee(usuario.bee_letter_gift, 0.75f));
		GameObject.Destroy(GameObject.Find("BeeOfTheWeekNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Unlike the other handlers this one leaves popup_visible as it is.
	/// </summary>
	public virtual  void PopUpAccept()
	{
		GameObject.Destroy(GameObject.Find("NotificationPopup"));
	}
	
	/// <summary>
	/// Skipped in infinite mode or with no current mission; on success it shows the notification
	/// and marks the current mission of the last selected cup and race as completed.
	/// </summary>
	public virtual  void  NotifyMissionCompleted()
	{
		if (!infinite_mode && mision_actual != null)
		{
			MissionLevel level = MissionLevel.Instance();
			if (level.EvaluateMissionComplete(mision_actual))
			{
				StartCoroutine_Auto(level.ShowMissionNotification(mision_actual, true));
				jetbee_cups[usuario.last_cup_selected].races[usuario.last_race_selected].GetCurrentMission().completed = true;
			}
		}
	}
	
	/// <summary>
	/// Reminds about the bee-of-the-week gift. When the gift body is local and not yet given, and
	/// the offer has expired or all letters are held, it shows the offer if all letters are held,
	/// or if in the main menu with it expired and at least one letter; then it waits for the popup
	/// to close. An expired offer is cleared only if all letters are held or the main menu is open.
	/// </summary>
	public virtual  IEnumerator ReminderBeeOfTheWeek()
	{
		// The casts test whether a MainMenu is present in the scene.
		bool is_menu = (bool)FindObjectOfType(typeof(MainMenu));
		bool is_expired = usuario.bee_letter_limit_time < DateTime.Now;
		bool is_new = usuario.bee_letter_gift.Contains(":NEW");
		if (!this.EsAccesible("bee of the week", false))
		{
			yield break;
		}
		if (this.IsBodyInLocal(usuario.bee_letter_gift) && !usuario.BeeOfTheWeekAlreadyGift())
		{
			if (is_expired || usuario.HasAllBeeLetters())
			{
				if (usuario.HasAllBeeLetters() || is_menu && is_expired != false && usuario.bee_letters > 0)
				{
					StartCoroutine_Auto(this.NotifyBeeOfTheWeek());
				}
				while (popup_visible)
				{
					yield return null;
				}
				if (is_expired)
				{
					if (usuario.HasAllBeeLetters() || is_menu)
					{
						usuario.ClearBeeLetters();
						usuario.bee_letter_gift = string.Empty;
						usuario.bee_letter_limit_time = DateTime.MinValue.Date;
					}
				}
				// Leaves after the expiry path, so the ":NEW" download prompt below is only
				// reached when that path was not taken.
				yield break;
			}
		}
		// A gift marked ":NEW" loses the marker before the download prompt, so the prompt is
		// offered once per marker, and only from the main menu.
		if (is_new && is_menu)
		{
			usuario.bee_letter_gift = usuario.bee_letter_gift.Replace(":NEW", string.Empty);
			StartCoroutine_Auto(this.NotifyDownloadBOTW());
			while (popup_visible)
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Shows the download prompt for the gifted bee with a progress bar; Cancel closes it and the
	/// bee button starts the download.
	/// </summary>
	public virtual  IEnumerator NotifyDownloadBOTW()
	{
		SoundManager.Instance.Play("n_game_program_jingle_s_bz");
		popup_visible = true;
		BeeBODYInfo beeinfo = GlobalInfo.Instance().GetBeeInfo(usuario.bee_letter_gift);
		NotificationPopup new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		new_popup.gameObject.name = "DownloadBeeOfTheWeekNotificationPopup";
		new_popup.ChangeHeader("n_header_present", 1);
		new_popup.ChangeImage(beeinfo.preview_picture);
		new_popup.AddButton("m_btext_cancel", () => CancelBTOWMenu(), 1, false);
		new_popup.AddButton("m_br5_bee112x70", () => DownloadNeededBOTW(), 0, false);
		new_popup.AddTextLine("It seems that you have a special gift!");
		new_popup.AddTextLine("You have a new bee available!");
		new_popup.ToggleDownloadProgressBar();
		new_popup.RepositionNotification(true);
		yield break;
	}
	
	public virtual  void CancelBTOWMenu()
	{
		GameObject.Destroy(GameObject.Find("DownloadBeeOfTheWeekNotificationPopup"));
		popup_visible = false;
	}
	
	public virtual  void GoToBOTWMenu()
	{
		GameObject.Destroy(GameObject.Find("DownloadBeeOfTheWeekNotificationPopup"));
		popup_visible = false;
		MainMenu main_menu = (MainMenu)FindObjectOfType(typeof(MainMenu));
		if ((bool)main_menu)
		{
			if (!(bool)((Component)main_menu.transform).transform.FindChild("mainmenu_beeoftheweek"))
			{
				GameObject bee_week_object = (GameObject)Instantiate(Resources.Load("MainMenu/mainmenu_beeoftheweek"));
				bee_week_object.name = "mainmenu_beeoftheweek";
				bee_week_object.transform.parent = ((Component)main_menu).transform;
			}
			LocalInfo.MutantSetActiveRecursively(((Component)((Component)main_menu.transform).transform.FindChild("mainmenu_beeoftheweek")).gameObject, true);
		}
	}
	
	public virtual  void DownloadNeededBOTW()
	{
		StartCoroutine_Auto(this.DoDownloadNeededBOTW());
	}

	/// <summary>
	/// Holds one pending download while the bee body downloads under a loading bar, then resets the
	/// download counters, closes the prompt and opens the bee-of-the-week menu.
	/// </summary>
	public virtual  IEnumerator DoDownloadNeededBOTW()
	{
		DLCpendientes = 1;
		GameObject loading_bar = (GameObject)Instantiate(Resources.Load("DulceHogar/Loading_bar"));
		Vector3 localPosition = loading_bar.transform.localPosition;
		// The loading bar is pushed to z -9.75.
		localPosition.z = -9.75f;
		loading_bar.transform.localPosition = localPosition;
		yield return StartCoroutine_Auto(this.CustomsBodiesDownload(usuario.bee_letter_gift));
		DLCpendientes = 0;
		DLCinstalados = 0;
		popup_visible = false;
		GameObject.Destroy(GameObject.Find("DownloadBeeOfTheWeekNotificationPopup"));
		GameObject.Destroy(loading_bar);
		this.GoToBOTWMenu();
		yield break;
	}
	
	/// <summary>
	/// The bee button buys the gift and Cancel dismisses it; a discount type of zero or less shows
	/// the Jetcoin price, anything above shows it as free.
	/// </summary>
	public virtual  IEnumerator NotifyBeeOfTheWeek()
	{
		SoundManager.Instance.Play("n_game_program_jingle_s_bz");
		popup_visible = true;
		BeeBODYInfo beeinfo = GlobalInfo.Instance().GetBeeInfo(usuario.bee_letter_gift);
		NotificationPopup new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		new_popup.gameObject.name = "BeeOfTheWeekNotificationPopup";
		new_popup.ChangeHeader("n_header_congratulations", 1);
		new_popup.ChangeImage(beeinfo.preview_picture);
		new_popup.AddButton("m_btext_cancel", () => ContinueBeeOfTheWeek(), 1, false);
		new_popup.AddButton("m_br5_bee112x70", () => BuyBeeOfTheWeek(), 0, false);
		new_popup.AddTextLine("You have a special gift!");
		if (beeinfo.discount_type_bee_letter <= 0)
		{
			new_popup.AddTextLine2("Unlock a new bee for only Jetcoins ", beeinfo.bee_letter_price, 3);
			new_popup.AddTextLine(beeinfo.discount_print);
		}
		else
		{
			new_popup.AddTextLine("Unlock a new bee for FREE!");
			new_popup.AddTextLine(beeinfo.discount_print);
		}
		new_popup.AddTextLine("You have until the end of the week!");
		new_popup.RepositionNotification(true);
		yield break;
	}
	
	/// <summary>
	/// Shows the level-up popup for usuario.level, listing any flea market reward and power-ups
	/// from its LevelInfo, then waits at least one second and until ContinueLevelUp clears
	/// popup_visible.
	/// </summary>
	public virtual  IEnumerator NotifyLevelUp()
	{
		SoundManager.Instance.Play("n_game_program_jingle_s_zag");
		popup_visible = true;
		NotificationPopup new_popup = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		new_popup.gameObject.name = "LevelUpNotificationPopup";
		new_popup.ChangeHeader("n_header_levelup", 1);
		new_popup.ChangeImage("n_illust_levelup");
		new_popup.AddButton("m_btext_accept", () => ContinueLevelUp(), 0, false);
		LevelInfo level = GlobalInfo.Instance().GetLevelInfo(usuario.level);
		if (level != null)
		{
			if (level.reward_flea_market_id > 0)
			{
				ShopLootInfo loot_info2 = GlobalInfo.Instance().GetShopLootInfo(level.reward_flea_market_id);
				ShopItemInfo item = GlobalInfo.Instance().GetShopInfo(loot_info2.kind, loot_info2.reward_flea_market_id);
				new_popup.AddTextLine("You have unlocked ");
				if (item != null)
				{
					new_popup.AddTextLine(item.name);
					// texture_type selects where the reward picture comes from: 1 a hat, 2 a bee,
					// 3 a zap; other values add no changing image.
					int num = (int)item.texture_type;
					if (num == 1)
					{
						Hat hat = GlobalInfo.Instance().GetHatInfo(item.value);
						new_popup.AddChangingImage(hat.garmentInfo.picture, "n_illust_levelup", 2f);
					}
					else if (num == 2)
					{
						Bee bee = GlobalInfo.Instance().GetBeeInfo(item.value);
						new_popup.AddChangingImage(bee.garmentInfo.picture, "n_illust_levelup", 2f);
					}
					else if (num == 3)
					{
						Zap zap = GlobalInfo.Instance().GetZapInfo((int)item.value);
						new_popup.AddChangingImage(zap.zapInfo.picture, "n_illust_levelup", 2f);
					}
				}
			}
			if (level.reward_powerUps > 0)
			{
				new_popup.AddTextLine("You earned:");
				new_popup.AddTextLine("+" + level.reward_powerUps + " Power Ups");
			}
		}
		new_popup.RepositionNotification(false);
		SoundManager.Instance.Play("n_game_pickup_coin");
		yield return new WaitForSeconds(1f);
		while (popup_visible)
		{
			yield return null;
		}
		yield break;
	}
	
	public virtual  bool IsDoingCoinAnim()
	{
		return doing_coin_anim > 0;
	}

	/// <summary>
	/// Forwards the shop item's id, name and value, with the real-money flag taken from
	/// pay_in_money.
	/// </summary>
	public virtual  void SaveTransaction(ShopItemInfo item)
	{
		this.SaveTransaction((int)item.shopId, item.name, item.value, (bool)item.pay_in_money() ? true : false);
	}
	
	/// <summary>
	/// Builds the body of an "addTransaccion" request as a quoted key-value fragment ending in a
	/// closing brace, comma and quote. Online it is sent at once; offline the trailing quote is
	/// replaced by a newline and the line is stored under "pendingTransactions".
	/// </summary>
	public virtual  void SaveTransaction(int id_producto, string nom_producto, float precio, bool dinero_real)
	{
		string text = "addTransaccion\": {";
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\"idUser\":\"", (object)usuario.idUser), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"codigoItem\":\"", (object)id_producto), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"nombreItem\":\"", nom_producto), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"importe\":\"", (object)precio), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"isDineroReal\":\"", (bool)dinero_real ? "S" : "N"), "\""));
		text += "},\"";
		if (this.tieneInternet(false))
		{
			UnityScript.Lang.Array array = new UnityScript.Lang.Array();
			array.Push(text);
			StartCoroutine_Auto(callWebService(array, string.Empty));
		}
		else
		{
			// Example: a fragment ending in },\" is stored ending in },\n, one transaction per
			// line.
			text = RuntimeServices.op_Addition(text.Substring(0, text.Length - 1), "\n");
			setLocalInfo("pendingTransactions", text, true);
		}
	}
	
	/// <summary>
	/// Replays stored transactions one line at a time, putting back the trailing quote removed when
	/// each was saved, then clears the store; stored text of 15 characters or fewer is left
	/// untouched.
	/// </summary>
	public virtual  void resolvePendingTransactions()
	{
		string localInfo = getLocalInfo("pendingTransactions");
		if (localInfo.Length > 15)
		{
			UnityScript.Lang.Array array = (UnityScript.Lang.Array)(System.Array)localInfo.Split("\n"[0]);
			IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(array);
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (!(obj is string)) obj = RuntimeServices.Coerce(obj, typeof(string));
				string text = (string)obj;
				UnityScript.Lang.Array array2 = new UnityScript.Lang.Array();
				array2.Push(RuntimeServices.op_Addition(text, "\""));
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, text);
				StartCoroutine_Auto(callWebService(array2, string.Empty));
			}
			setLocalInfo("pendingTransactions", string.Empty, false);
		}
	}

	/// <summary>
	/// The item's value is truncated to an int before the coin animation starts.
	/// </summary>
	public virtual  void InitCoinAnim(ShopItemInfo item)
	{
		StartCoroutine_Auto(this.InitCoinAnim((int)item.value, false));
	}
}
