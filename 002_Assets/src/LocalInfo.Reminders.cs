/*
 * Builds the reminder and reward popups that this MonoBehaviour shows, plus the local JSON
 * snapshots for custom items and Facebook request dates, the Facebook startup sequence and a token
 * callback. Nearly every popup coroutine first waits for or checks the shared popup_visible flag
 * and then sets it. It then instantiates the NotificationPopup prefab from Resources and gives it
 * a fixed name. The button handlers find the popup by that name, destroy it and clear
 * popup_visible, which lets the next queued popup appear. Several popups share one gate: they are
 * skipped while no_more_popups is set and popups_mostrados is still below limite_popups_mostrados.
 * Accept handlers that open another screen set no_more_popups.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Twitter;
using Debug = UnityEngine.Debug;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Shared lock between popup coroutines: true from the moment one claims the screen until its
	/// button handler (or a skipped condition) clears it; coroutines that loop on it queue up
	/// behind the current popup.
	/// </summary>
	public bool popup_visible;
	/// <summary>
	/// Counts popups shown; compared against limite_popups_mostrados in the gating checks.
	/// </summary>
	public int popups_mostrados;
	public int limite_popups_mostrados;
	/// <summary>
	/// Set by accept handlers that navigate elsewhere; while true, gated reminders are suppressed
	/// until popups_mostrados reaches limite_popups_mostrados.
	/// </summary>
	public bool no_more_popups;
	public bool notifi_infinite_hearts_free;
	public bool notifi_infinite_powerups_free;
	public bool grats_facebook;
	/// <summary>
	/// Released by AceptarNotifiRegalo so that NotifiRegalo stops waiting.
	/// </summary>
	public bool avance_notifi_regalo;
	public int contador_reminder_buy_power_up;
	public UnityScript.Lang.Array amigosFB = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array custom_trails_list = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array custom_specials_list = new UnityScript.Lang.Array();
	/// <summary>
	/// Maps a Facebook id to a Hashtable with "Invite", "Send" and "Request" DateTime values;
	/// filled by load_requestFB and written by localSaveRequestFB.
	/// </summary>
	public Hashtable request_FB = new Hashtable();
	public RequestTokenResponse m_RequestTokenResponse;
	public static string game_url = string.Empty;

	/// <summary>
	/// Serializes bodies, trails and specials into one "customs" array and stores it under the
	/// "Custom" key. Each entry is tagged with its type, and in_money is "S" or "N" from
	/// pay_in_money().
	/// </summary>
	public virtual void localSaveCustoms()
	{
		string json;
		json = "{ \"info\":{ ";
		
		//CUSTOMS
		json += "\"customs\":[";			
		// x counts entries within the current list so the last one is closed with "}" and the
		// others with "},"; it is reset when a new list starts.
		int x = 0;
		
		//BODIES
		foreach(CustomInfo element in custom_bodies_list)
		{
			
			json += "{";
			json += "\"id\":\"" + element.id_name + "\"";
			json += ",\"name\":\"" + element.name + "\"";
			// The description is a set of strings joined with newlines into a single value.
			json += ",\"description\":\"" + string.Join("\n",element.description) + "\"";
			json += ",\"price\":" + element.value;
			json += ",\"unlock_lvl\":" + element.unlock_lvl;	
			json += ",\"in_money\":\"" + (element.pay_in_money() ? "S" : "N") + "\"";	

			json += ",\"type\":\"BODY\"";
			
			x++;
			json += (x == custom_bodies_list.length ? "}" : "},");
		}
		
		
		//TRAILS
		if(custom_trails_list.length > 0 && x > 0)
		{
			json += ",";
			x = 0;
		}
		foreach(CustomInfo element in custom_trails_list)
		{
			json += "{";
			json += "\"id\":\"" + element.id_name + "\"";
			json += ",\"name\":\"" + element.name + "\"";
			json += ",\"description\":\"" + string.Join("\n",element.description) + "\"";
			json += ",\"price\":" + element.value;
			json += ",\"unlock_lvl\":" + element.unlock_lvl;	
			json += ",\"in_money\":\"" + (element.pay_in_money() ? "S" : "N") + "\"";	

			json += ",\"type\":\"TRAIL\"";
			
			x++;
			json += (x == custom_trails_list.length ? "}" : "},");
		}
		
		
		//SPECIALS
		if(custom_specials_list.length > 0 && x > 0)
		{
			json += ",";
			x = 0;
		}
		foreach(CustomInfo element in custom_specials_list)
		{
			json += "{";
			json += "\"id\":\"" + element.id_name + "\"";
			json += ",\"name\":\"" + element.name + "\"";
			json += ",\"description\":\"" + string.Join("\n",element.description) + "\"";
			json += ",\"price\":" + element.value;
			json += ",\"unlock_lvl\":" + element.unlock_lvl;	
			json += ",\"in_money\":\"" + (element.pay_in_money() ? "S" : "N") + "\"";	

			json += ",\"type\":\"SPECIAL\"";
			
			x++;
			json += (x == custom_specials_list.Count ? "}" : "},");
		}
		
		json += "] ";
		
		//END CUSTOMS
		
		json += ",\"Status\":\"OK\" } ";
		json += ",\"end\":\"OK\"";
		json += "}";
		
		setLocalInfo("Custom", json, false);
	}
	
	/// <summary>
	/// Initializes the Facebook plugin, waits for user and friend data, rebuilds the friend list,
	/// then queues the server sync. Nothing after the init runs if the session is still invalid
	/// after one half-second retry.
	/// </summary>
	public virtual IEnumerator initFacebook()
	{
		FacebookUnityPlugin.FacebookInit();
		
		// A single 0.5 s grace period for the session to become valid; there is no further retry.
		if(!FacebookUnityPlugin.FacebookIsSessionValid())
			yield return new WaitForSeconds(0.5f);
		
		if(FacebookUnityPlugin.FacebookIsSessionValid())
		{
			logued_in_facebook = true;
			
			FacebookUnityPlugin.FacebookRequestUserInfo();
			// The two requests are serialized: friend info is requested only after the user-info
			// request stops being busy, and setUnbusy runs once friends are no longer pending.
			while(FacebookUnityPlugin.isBussy())
				yield return null;
			FacebookUnityPlugin.FacebookRequestFriendInfo();
			while(FacebookUnityPlugin.isPending())
				yield return null;
			
			FacebookUnityPlugin.setUnbusy();
			
			// Stored request dates are reloaded before the friend list is rebuilt.
			string jString = getLocalInfo("RequestFB");
			load_requestFB(jsonToString(jString));
			
			amigosFB = new UnityScript.Lang.Array();
			foreach(FacebookFriend amigo in FacebookUnityPlugin.GetAllFacebookFriends())
			{
				amigosFB.Push(amigo.friend_id);
			}
			
			num_amigosFB = amigosFB.Count;
			
			// The Facebook name replaces the local name only if the user still has the backup
			// (default) name, and only if the plugin did not return an "ERROR…" string.
			if(usuario.name == user_backup.name)
			{
				string fb_name = FacebookUnityPlugin.GetUserName();
				if(!fb_name.StartsWith("ERROR", StringComparison.Ordinal))
					usuario.name = fb_name;
			}
			
			usuario.idFacebook = FacebookUnityPlugin.GetUserID();		
			
			// The web-service calls are pushed in this order and sent as one batch tagged
			// "amigos".
			UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
			
			peticiones.Push("modUser");

			peticiones.Push("setUserCupRecords");


			peticiones.Push("setUserRaceRecords");

			peticiones.Push("infinite_records");

		
			peticiones.Push("setAmigosFB");
			
			peticiones.Push("getAmigos");
			
			StartCoroutine(callWebService(peticiones, "amigos"));
			
		}
	}
	
	/// <summary>
	/// Asks a user without a valid Facebook session to connect. It returns at once when a session
	/// exists, without touching popup_visible.
	/// </summary>
	public virtual IEnumerator RememberFacebook()
	{
		if(FacebookUnityPlugin.FacebookIsSessionValid())
			yield break;
		
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		
		// Shown unless no_more_popups is set and the count is still under the limit. Example:
		// limit 3, count 1, no_more_popups true skips it; with count 3 it shows again.
		if((popups_mostrados >= limite_popups_mostrados) || !no_more_popups)
		{
			popups_mostrados++;
			
			NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
			
			new_popup.name = "RememberFacebookNotificationPopup";
			new_popup.ChangeHeader("n_header_attention",1);
			new_popup.ChangeImage("n_illust_atencion");
			
			new_popup.AddButton("m_btext_accept", new System.Action(()=> {
				this.AceptarFacebook();
			}), 0, false);
			
			new_popup.AddButton("m_btext_store_nothanks", new System.Action(()=> {
				this.CancelarFacebbok();
			}), 0, false);
			
			
			new_popup.AddTextLine("Are you sure you don't want to be");
			new_popup.AddTextLine("friends on facebook?");
			new_popup.AddTextLine("Be on facebook and keep receiving cool");
			new_popup.AddTextLine("questions and answers!");

			
			
			new_popup.RepositionNotification();
		}
		else
		{
			// Releasing the flag here lets the next queued popup proceed.
			popup_visible = false;
		}
	}
	
	public virtual void AceptarFacebook()
	{
		DoAceptarFacebook();
	}
	
	/// <summary>
	/// Accept and cancel both only close the popup; neither changes no_more_popups.
	/// </summary>
	public virtual void DoAceptarFacebook()
	{
		Destroy(GameObject.Find("RememberFacebookNotificationPopup"));
		popup_visible = false;
	}
	
	public virtual void CancelarFacebbok()
	{
		Destroy(GameObject.Find("RememberFacebookNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Offers 25 beechips for sharing the game. It is shown at most once, and only to users above
	/// level 10 with more than 5 Facebook friends.
	/// </summary>
	public virtual IEnumerator RememberInviteFacebook()
	{
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		// The reward item is built before the gating check, even when no popup follows.
		ShopItemInfo item = new ShopItemInfo();
		item.shopId = -2;
		item.name = "25 beechips";
		if(!string.IsNullOrEmpty(TextManager.GetText(item.name)))
			item.name = TextManager.GetText(item.name);
		item.iconName = "market_icon_coin_1500";
	
		if((popups_mostrados >= limite_popups_mostrados) || !no_more_popups)
		{
			if((FacebookUnityPlugin.GetAllFacebookFriends().Count > 5) &&
			   (usuario.level > 10) && !(usuario.HasAlreadyVisited(FirstVisit.InviteFriends) != 0))
			{
				
				popups_mostrados++;
				
				NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
				
				new_popup.name = "RememberInviteFBNotificationPopup";
				new_popup.ChangeImage("n_jb_box");
				new_popup.ChangeHeader("n_header_tra",1);

				// Market info is loaded before the buttons are added, so the popup's content is
				// complete before RepositionNotification runs.
				yield return StartCoroutine(new_popup.ChangeMarketInfo(item));
				
				new_popup.AddButton("n_facebook_btext_win", new System.Action(()=> {
					this.AceptarInviteFB();
				}), 0, false);
				
				new_popup.AddButton("m_btext_store_nothanks", new System.Action(()=> {
					this.CancelarInviteFB();
				}), 0, false);
				
				new_popup.AddTextLine("Share the game with your Facebook friends and earn 25 beechips!");
				
				new_popup.RepositionNotification();
			
				// Marking InviteFriends visited keeps this popup from showing again.
				usuario.SetVisited(FirstVisit.InviteFriends);
				// The early exit skips the reset below, so popup_visible stays true until a button
				// handler clears it.
				yield break;
			}
		}
		popup_visible = false;
	}
	
	/// <summary>
	/// Accepting suppresses further gated reminders and presses the main menu Facebook button found
	/// by the name "bt_facebook".
	/// </summary>
	public virtual void AceptarInviteFB()
	{
		Destroy(GameObject.Find("RememberInviteFBNotificationPopup"));
		popup_visible = false;
		no_more_popups = true;
		
		((MainMenuFacebookLogin)GameObject.Find("bt_facebook").GetComponent(typeof(MainMenuFacebookLogin))).click();
	}
	
	public virtual void CancelarInviteFB()
	{
		Destroy(GameObject.Find("RememberInviteFBNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Offers lost mail for collections on Thursdays. The user needs at least 3 records, and a full
	/// day of play time must have passed since the last answer.
	/// </summary>
	public virtual IEnumerator RememberTrolMode()
	{
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		
		var dt = DateTime.Now.Date;
		
		// Play time in seconds is the stored total plus Time.time for this session; it is compared
		// with rememberTrolTime.
		float tiempoRealJuego = (float)(usuario.totalGameTime + Time.time);
		
		// User have at least 3 records - send mail system recover every day
		int countRecords = 0;
		// TryParse leaves 0 when the first record is not numeric; Convert.ToInt32 on the second
		// throws FormatException for a non-numeric string.
		int.TryParse(usuario.GetCurrentRecord(true), out countRecords);
		countRecords = countRecords + Convert.ToInt32(usuario.GetCurrentRecord(false));
		
		// 86400 s is one day of play time. Example: rememberTrolTime 1000 and current time 90000
		// give 89000, so the popup is eligible.
		if((countRecords >= 3) && (dt.DayOfWeek == DayOfWeek.Thursday) && (tiempoRealJuego - usuario.rememberTrolTime >= 86400))
		{
			if((popups_mostrados >= limite_popups_mostrados) || !no_more_popups)
			{
				popups_mostrados++;
				
				NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
				
				new_popup.name = "RememberTrolModeNotificationPopup";
				new_popup.ChangeImage("n_nz_mail_group");
				new_popup.ChangeHeader("n_header_mailsystem/n_header_mailsystem",2);
				
				new_popup.AddButton("m_btext_wannaget", new System.Action(()=> {
					this.AceptarTrolMode();
				}), 0, false);
				
				new_popup.AddButton("m_btext_store_nothanks", new System.Action(()=> {
					this.CancelarTrolMode();
				}), 0, false);
				
				new_popup.AddTextLine("Would you like to get lost mail");
				new_popup.AddTextLine("for your collections?");
				
				new_popup.RepositionNotification();
			}
			else
			{
				popup_visible = false;
			}
			
		}
		else
		{
			popup_visible = false;
		}
	}
	
	public virtual void AceptarTrolMode()
	{
		Destroy(GameObject.Find("RememberTrolModeNotificationPopup"));
		popup_visible = false;
		no_more_popups = true;
		
		// Both answers restart the one-day wait from the current play time.
		usuario.rememberTrolTime = usuario.totalGameTime + Time.time;
		
		((MainMenuGoFleaMarket)GameObject.Find("bt_fleamarket").GetComponent(typeof(MainMenuGoFleaMarket))).click();
	}
	
	public virtual void CancelarTrolMode()
	{
		Destroy(GameObject.Find("RememberTrolModeNotificationPopup"));
		popup_visible = false;
		
		usuario.rememberTrolTime = usuario.totalGameTime + Time.time;
	}
	
	/// <summary>
	/// Reminds a logged-in user above level 20 when their Facebook friend count has grown beyond
	/// the count stored at the last reminder.
	/// </summary>
	public virtual IEnumerator ReminderInviteFacebookFriends()
	{
		if(!FacebookUnityPlugin.FacebookIsSessionValid())
			yield break;
		
		while(popup_visible)
			yield return null;

		popup_visible = true;
		
	
		if((popups_mostrados >= limite_popups_mostrados) || !no_more_popups)
		{
			// Example: stored amigosFacebook 4 and 6 friends now shows the popup and stores 6, so
			// it returns only when the count grows again.
			if((amigosFB.Count > usuario.amigosFacebook) && (usuario.level > 20))
			{
				
				popups_mostrados++;
				
				NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
				
				new_popup.name = "ReminderInviteFacebookFriendsNotificationPopup";
				new_popup.ChangeImage("n_illust_fb");
				new_popup.ChangeHeader("n_header_attention",1);
				
				new_popup.AddButton("n_facebook_btext_win", new System.Action(()=> {
					this.AceptarInviteFBFriends();
				}), 0, false);
				
				new_popup.AddButton("n_facebook_btext_no", new System.Action(()=> {
					this.CancelarInviteFBFriends();
				}), 0, false);
				
				new_popup.AddTextLine("You have a few more facebook friends");
				new_popup.AddTextLine("with jetbee installed,");
				new_popup.AddTextLine("connect now and challenge them.");
				
				new_popup.RepositionNotification();
			
				usuario.amigosFacebook = amigosFB.Count;
				yield break;
			}
		}
		popup_visible = false;
	}
	
	public virtual void AceptarInviteFBFriends()
	{
		Destroy(GameObject.Find("ReminderInviteFacebookFriendsNotificationPopup"));
		popup_visible = false;
        no_more_popups=true;
        
        ((MainMenuFacebookLogin)GameObject.Find("bt_facebook").GetComponent(typeof(MainMenuFacebookLogin))).click();
	}
	
	public virtual void CancelarInviteFBFriends()
	{
		Destroy(GameObject.Find("ReminderInviteFacebookFriendsNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Asks a user who is not logged in to Facebook to log in. Unlike most reminders, this one
	/// skips the popups_mostrados/no_more_popups gate, though it still increments the counter.
	/// </summary>
	public virtual IEnumerator ReminderNoLoggedInFB()
	{
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		
		// This method never marks FirstVisit.RememberFacebook, so the popup repeats on each call
		// while both conditions hold.
		if(logued_in_facebook == false && (usuario.HasAlreadyVisited(FirstVisit.RememberFacebook) == 0))
		{
			popup_visible = true;
			
			popups_mostrados++;
			
			NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
			
			new_popup.name = "ReminderNoLoggedInFBNotificationPopup";
			new_popup.ChangeImage("v_notification_box");
			new_popup.ChangeHeader("n_header_tadaaa",1);
			
			new_popup.AddButton("n_facebook_btext_win", new System.Action(()=> {
				this.AceptarLogin();
			}), 0, false);
			
			new_popup.AddButton("n_facebook_btext_no", new System.Action(()=> {
				this.CancelarLogin();
			}), 0, false);
			
			new_popup.AddTextLine("You can login on facebook right now");
			new_popup.AddTextLine("to challenge your firends!");
			new_popup.AddTextLine("Get 1000 beechips soon!");

			new_popup.RepositionNotification();
		}
		
		else
		{
			popup_visible = false;
		}
	}
	
	public virtual void AceptarLogin()
	{
		Destroy(GameObject.Find("ReminderNoLoggedInFBNotificationPopup"));
		popup_visible = false;
        no_more_popups=true;
        
        ((MainMenuFacebookLogin)GameObject.Find("bt_facebook").GetComponent(typeof(MainMenuFacebookLogin))).click();
	}
	
	public virtual void CancelarLogin()
	{
		Destroy(GameObject.Find("ReminderNoLoggedInFBNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Invites the user to the flea market to make charms. It appears once, when the user owns
	/// every special's items or has at least 75 charms.
	/// </summary>
	public virtual IEnumerator ReminderBuyCharms()
	{
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		
        // An item counts as owned when HasItem(...).Item1 is not negative. The loops stop at the
        // first missing item. An empty specials list leaves has_everything true.
        bool has_everything = true;
        foreach(CustomInfo element in custom_specials_list)
	    {
            foreach(string item in element.ListOfItems())
            {
                if(usuario.HasItem(item).Item1 < 0)
                {
                    has_everything = false;
                    break;
                }
            }
            if(!has_everything) break;
        }
		
        if((has_everything || usuario.charms >= 75) && !(usuario.HasAlreadyVisited(FirstVisit.BuyCharms) != 0))
        {
			popups_mostrados++;
			
			NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
			
			new_popup.name = "ReminderBuyCharmsNotificationPopup";
			new_popup.ChangeImage("n_other_personal_fleamarket");
			new_popup.ChangeHeader("n_header_upgrades",1);
			
			new_popup.AddButton("n_market_btext_market", new System.Action(()=> {
				this.AceptarReminderBuyCharms();
			}), 0, false);
			
			new_popup.AddButton("m_btext_store_nothanks", new System.Action(()=> {
				this.CancelarReminderBuyCharms();
			}), 0, false);
			
			new_popup.AddTextLine("You can now create beauty charms for");
			new_popup.AddTextLine("your character by assembling body parts!");
			
			new_popup.RepositionNotification();
			
          
            // Marking BuyCharms visited keeps this popup from appearing again.
            usuario.SetVisited(FirstVisit.BuyCharms);
        }
        else
        {
            popup_visible = false;
        }
	}
	
	public virtual void AceptarReminderBuyCharms()
	{
		Destroy(GameObject.Find("ReminderBuyCharmsNotificationPopup"));
		no_more_popups=true;
		popup_visible = false;
		
		((MainMenuGoFleaMarket)GameObject.Find("Menu Principal/mainmenu_welcome/page_0/bt_fleamarket").GetComponent(typeof(MainMenuGoFleaMarket))).click();
	}
	
	public virtual void CancelarReminderBuyCharms()
	{
		Destroy(GameObject.Find("ReminderBuyCharmsNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Runs only while notifi_infinite_hearts_free is set. A user with fewer than 5 hearts gets the
	/// heart body custom as a gift; otherwise the flag is dropped with no popup.
	/// </summary>
	public virtual IEnumerator NotifyInfiniteHeartsFree()
	{
		if(notifi_infinite_hearts_free)
		{
			while(popup_visible)
				yield return null;
			
			popup_visible = true;
			
			if(usuario.hearts < 5)
			{
				ShopItemInfo item = new ShopItemInfo();
				item.custom = "iril_body_corazon";
				item.name = "item_name_body_corazon";
				if(!string.IsNullOrEmpty(TextManager.GetText(item.name)))
					item.name = TextManager.GetText(item.name);
				
				popups_mostrados++;
				
				NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
				
				new_popup.name = "NotifiInfiniteHeartsFreeNotificationPopup";

				new_popup.ChangeHeader("n_header_receiveditem",1);
				
				yield return StartCoroutine(new_popup.ChangeMarketInfo(item));

				
				new_popup.AddButton("m_btext_accept", new System.Action(()=> {
					this.AceptarNotifiInfiniteHeartsFree();
				}), 0, false);
				
				new_popup.AddTextLine("The user Mary received you");
				new_popup.AddTextLine("with this special gift");
				
				// The unlock is granted while the popup is built, before the user presses accept.
				usuario.custom_special_unlock.Add("iril_body_corazon");
				new_popup.RepositionNotification();
			
			}
			
			else
			{
				notifi_infinite_hearts_free = false;
				popup_visible = false;
			}
		}
	}
	
	/// <summary>
	/// Clearing the flag stops the gift popup from being offered again.
	/// </summary>
	public virtual void AceptarNotifiInfiniteHeartsFree()
	{
		Destroy(GameObject.Find("NotifiInfiniteHeartsFreeNotificationPopup"));
		notifi_infinite_hearts_free = false;
		popup_visible = false;
	}
	
	/// <summary>
	/// Same flow as the hearts gift: with fewer than 5 power-ups the special power-up custom is
	/// unlocked and announced, otherwise the flag is cleared.
	/// </summary>
	public virtual IEnumerator NotifyInfinitePowerupsFree()
	{
		if(notifi_infinite_powerups_free)
		{
			while(popup_visible)
				yield return null;
			
			popup_visible = true;
			
			if(usuario.powerUps < 5)
			{
				ShopItemInfo item = new ShopItemInfo();
				item.custom = "iril_special_powerup";
				item.name = "item_name_special_powerup";
				if(!string.IsNullOrEmpty(TextManager.GetText(item.name)))
					item.name = TextManager.GetText(item.name);
				
				popups_mostrados++;
				
				NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
				
				new_popup.name = "NotifiInfinitePowerupsFreeNotificationPopup";

				new_popup.ChangeHeader("n_header_receiveditem",1);
				
				yield return StartCoroutine(new_popup.ChangeMarketInfo(item));
				
				new_popup.AddButton("m_btext_accept", new System.Action(()=> {
					this.AceptarNotifiInfinitePowerupsFree();
				}), 0, false);
				
				new_popup.AddTextLine("The user Mary received you");
				new_popup.AddTextLine("with this special gift");
				

				usuario.custom_special_unlock.Add("iril_special_powerup");
				new_popup.RepositionNotification();
				
			}
			
			else
			{
				notifi_infinite_powerups_free = false;
				popup_visible = false;
			}
		}
	}
	
	public virtual void AceptarNotifiInfinitePowerupsFree()
	{
		Destroy(GameObject.Find("NotifiInfinitePowerupsFreeNotificationPopup"));
		notifi_infinite_powerups_free = false;
		popup_visible = false;
	}
	
	/// <summary>
	/// Suggests renaming a level-5+ user still called "Player", at most once per 8 hours of play
	/// time.
	/// </summary>
	public virtual IEnumerator NotifyChangeBeeName()
	{
		float tiempoRealJuego = (float)(usuario.totalGameTime + Time.time);
		// 28800 s is 8 hours. Example: last reminder at 1000 s and now 20000 s gives 19000 <
		// 28800, so nothing is shown.
		var notifi_change_beename = (usuario.level >= 5 && usuario.name == "Player" && !(tiempoRealJuego - usuario.tiempoReminderChangeName < 28800));
		if(notifi_change_beename)
		{
			while(popup_visible)
				yield return null;
			
			popup_visible = true;
			
			// Gate written in inverted form: leave when no_more_popups is set and the count is
			// below the limit.
			if(popups_mostrados < limite_popups_mostrados && no_more_popups)
			{
				popup_visible = false;
				yield break;
			}
			
			popups_mostrados++;
			
			// The reminder time is stamped when the popup is shown, not when it is answered.
			usuario.tiempoReminderChangeName = tiempoRealJuego;
			
			NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
			
			new_popup.name = "ChangeBeeNameNotificationPopup";

			new_popup.ChangeHeader("n_header_attention",1);
			new_popup.ChangeImage("n_illust_atencion");
			
			// The bee profile screen is opened with bShouldAvoidCheckDownload set before click,
			// then the popup is closed and further gated reminders are suppressed.
			new_popup.AddButton("m_btext_accept", new System.Action(()=> {
				((MainMenuGoBeeProfile)FindObjectOfType(typeof(MainMenuGoBeeProfile))).bShouldAvoidCheckDownload = true;
				((MainMenuGoBeeProfile)FindObjectOfType(typeof(MainMenuGoBeeProfile))).click();
				Destroy(GameObject.Find("ChangeBeeNameNotificationPopup"));
				no_more_popups = true;
				popup_visible = false;
			}), 0, false);
			
			new_popup.AddButton("m_btext_store_nothanks", new System.Action(()=> {
				Destroy(GameObject.Find("ChangeBeeNameNotificationPopup"));
				popup_visible = false;
			}), 0, false);
			
			new_popup.AddTextLine("Player is your real name?");
			new_popup.AddTextLine("Do you want to change it");
			new_popup.AddTextLine("to something more cool?");

			new_popup.RepositionNotification(false);
			
		}
	}
	
	/// <summary>
	/// Welcomes a new Facebook user with 1000 beechips while grats_facebook is set; FirstFBLogin
	/// sets that flag.
	/// </summary>
	public virtual IEnumerator gratsFacebook()
	{
		if(grats_facebook)
		{
			while(popup_visible)
				yield return null;
			
			popup_visible = true;
			
			ShopItemInfo item = new ShopItemInfo();
			item.shopId = -2;
			item.name = "1000 Coins";
			if(!string.IsNullOrEmpty(TextManager.GetText(item.name)))
				item.name = TextManager.GetText(item.name);
			item.iconName = "market_icon_coin_150_zoom";
			
			popups_mostrados++;
			
			NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
			
			new_popup.name = "gratsNotificationPopup";
			new_popup.ChangeImage("v_notification_box");
			new_popup.ChangeHeader("n_header_tadaaa",1);

			yield return StartCoroutine(new_popup.ChangeMarketInfo(item));
			
			new_popup.AddButton("m_btext_accept", new System.Action(()=> {
				this.aceptGratsFacebook();
			}), 0, false);
			
			new_popup.AddTextLine("Welcome to JetBee Race on Facebook!");
			new_popup.AddTextLine("Try flying and get 1000 beechips!");
			
			new_popup.RepositionNotification(false);
		}
	}
	
	/// <summary>
	/// The coins are credited only on accept, and clearing grats_facebook prevents a second credit.
	/// </summary>
	public virtual void aceptGratsFacebook()
	{
		Destroy(GameObject.Find("gratsNotificationPopup"));
		usuario.coins = usuario.coins + 1000;
		grats_facebook = false;
		popup_visible = false;
	}
	
	/// <summary>
	/// Handles the first Facebook login: logs the event, marks FBFriends visited, unlocks
	/// "FB_connect", flags the welcome reward and starts initFacebook.
	/// </summary>
	public virtual void FirstFBLogin()
	{
		FlurryUnityPlugin.LogEvent("Facebook Login");
		
		usuario.SetVisited(FirstVisit.FBFriends);
		usuario.custom_special_unlock.Add("FB_connect");
		
		grats_facebook = true; //GRATIS
		//Muestras un mensajito indicativo
    
		
		StartCoroutine(initFacebook());
	}
	
	// 25 POR INVITAR
	public virtual IEnumerator gratsMandarMail()
	{
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		
		ShopItemInfo item = new ShopItemInfo();
		item.shopId = -2;
		item.name = "25 beechips";
		if(!string.IsNullOrEmpty(TextManager.GetText(item.name)))
			item.name = TextManager.GetText(item.name);
		item.iconName = "market_icon_coin_1500";
		
		NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
		
		new_popup.name = "gratsNotificationPopup";
		new_popup.ChangeImage("v_notification_box");
		new_popup.ChangeHeader("n_header_tadaaa",1);
		yield return StartCoroutine(new_popup.ChangeMarketInfo(item));
		
		new_popup.AddButton("m_btext_accept", new System.Action(()=> {
			Destroy(GameObject.Find("gratsNotificationPopup"));
			usuario.coins = usuario.coins + 25;
			usuario.guardar="OK";
			popup_visible = false;
		}), 0, false);
		
		new_popup.AddTextLine("Thanks for inviting");
		new_popup.AddTextLine("your friends to JetBee!");
		
		new_popup.RepositionNotification(false);
	}
	
	/// <summary>
	/// Tells the user to connect to Facebook to get more beechips. It gives up immediately if
	/// another popup is up instead of waiting its turn.
	/// </summary>
	public virtual IEnumerator NotifiPeticionRegalo()
	{
		if(popup_visible) yield break;
		popup_visible = true;
		
		NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
		
		new_popup.name = "NotifiPeticionRegaloNotificationPopup";
		
		new_popup.ChangeImage("n_facebook_sad");
		new_popup.ChangeHeader("n_header_oh",1);
		
		new_popup.AddButton("t_facebook_next", new System.Action(()=> {
			this.AceptarNotifiPeticionRegalo();
		}), 0, false);
		
		new_popup.AddButton("m_btext_store_nothanks", new System.Action(()=> {
			this.CancelarNotifiPeticionRegalo();
		}), 0, false);
		
		new_popup.AddTextLine("To receive more beechips");
		new_popup.AddTextLine("you have to connect to Facebook");
		
		new_popup.RepositionNotification();
	}
	
	public virtual void AceptarNotifiPeticionRegalo()
	{
		Destroy(GameObject.Find("NotifiPeticionRegaloNotificationPopup"));
		
            // The login button and section are set only when the main menu object exists; the gift
            // popup is closed and the flags are reset in either case.
            GameObject mainmenu = GameObject.Find("Menu Principal");
            
            if(mainmenu)
            {
                ((MainMenuFacebookLogin)((Transform)mainmenu.transform.FindChild("mainmenu_infopanel/bt_facebook")).GetComponent(typeof(MainMenuFacebookLogin))).click();		
                ((MainMenu)mainmenu.GetComponent(typeof(MainMenu))).apartadoFacebook = "Send";
            }
		
		cerrarRegalos();
		no_more_popups = true;
		popup_visible = false;
	}
	
	public virtual void CancelarNotifiPeticionRegalo()
	{
		Destroy(GameObject.Find("NotifiPeticionRegaloNotificationPopup"));
		cerrarRegalos();
		popup_visible = false;
	}
	
	/// <summary>
	/// Coroutine gate: callers that yield on it stay blocked until AceptarNotifiRegalo sets
	/// avance_notifi_regalo.
	/// </summary>
	public virtual IEnumerator NotifiRegalo() {
		avance_notifi_regalo = false;
		while(!avance_notifi_regalo) yield return null;
	}
	
	public virtual void AceptarNotifiRegalo()
	{
		avance_notifi_regalo = true;
	}
	
	/// <summary>
	/// Runs the movement and then grants one heart for "corazon" or one power-up for "powerup"; any
	/// other string grants nothing.
	/// </summary>
	public virtual IEnumerator desplazar(Vector3 pos_destino, GameObject obj, string incrementar)
	{
		yield return StartCoroutine(desplazar(pos_destino, obj));
		
		if(incrementar == "corazon")
			usuario.AddHearts(1);
		else if(incrementar == "powerup")
			usuario.powerUps = usuario.powerUps + 1;
	}
	
	/// <summary>
	/// Slides obj to pos_destino at 7 units per second on x and y, then destroys it.
	/// </summary>
	public virtual IEnumerator desplazar(Vector3 pos_destino, GameObject obj)
	{
		float z;
		// z is snapped first because the loop only moves x and y; without it the position would
		// never equal the destination.
		z = pos_destino.z; Vector3 tempPos = obj.transform.position; tempPos.z = z; obj.transform.position = tempPos;
	
		
		while(obj.transform.position != pos_destino)
		{
			float y;
			// MoveTowards caps each step at deltaTime*7 and never overshoots. Example: 3.5 units
			// in y take about 0.5 s.
			y = Mathf.MoveTowards(obj.transform.position.y,pos_destino.y,Time.deltaTime*7); tempPos = obj.transform.position; tempPos.y = y; obj.transform.position = tempPos;
			float x;
			x = Mathf.MoveTowards(obj.transform.position.x,pos_destino.x,Time.deltaTime*7); tempPos = obj.transform.position; tempPos.x = x; obj.transform.position = tempPos;
			yield return null;
		}
		Destroy(obj);
	}
	
	/// <summary>
	/// Points the user to referral codes. It returns at once if another popup is visible, and is
	/// skipped while under the popup limit unless ReferalCodes was already visited.
	/// </summary>
	public virtual IEnumerator ReminderReferalCodes()
	{
		if(popup_visible)
			yield break;
		popup_visible = true;
		
		if(popups_mostrados < limite_popups_mostrados && !(usuario.HasAlreadyVisited(FirstVisit.ReferalCodes) != 0))
		{
			popup_visible = false;
			yield break;
		}
	
		popups_mostrados++;
		
		NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
		
		new_popup.name = "NotifiReferalCodesNotificationPopup";
		new_popup.ChangeImage("n_characterfriends_home");
		new_popup.ChangeHeader("n_header_referralcodes/n_header_referralcodes",2);
		
		new_popup.AddButton("m_btext_getref", new System.Action(()=> {
			this.AceptarReferalCodes();
		}), 0, false);
		
		new_popup.AddButton("m_btext_cancel", new System.Action(()=> {
			this.CancelarReferalCodes();
		}), 0, false);
		
		new_popup.AddTextLine("Did you know that you can");
		new_popup.AddTextLine("enter referal codes");
		new_popup.AddTextLine("from your\n" +
								"JetBee Race Book?");
		
		new_popup.RepositionNotification();
	}
	
	public virtual void AceptarReferalCodes()
	{
		Destroy(GameObject.Find("NotifiReferalCodesNotificationPopup"));
		popup_visible = false;
	}

	public virtual void CancelarReferalCodes()
	{
		Destroy(GameObject.Find("NotifiReferalCodesNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Announces a new version; accepting opens game_url, declining only closes it.
	/// </summary>
	public virtual IEnumerator newVersionAvailable()
	{
		while(popup_visible)
			yield return null;
		
		popup_visible = true;
		
		NotificationPopup new_popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup)));
		
		new_popup.name = "NewVersionNotificationPopup";
		new_popup.ChangeImage("n_jb_update_me");
		new_popup.ChangeHeader("n_header_oh",1);
		
		new_popup.AddButton("get_now_btext", new System.Action(()=> {
			this.AceptDownloadNewVersion();
		}), 0, false);
		
		new_popup.AddButton("v_btext_decline", new System.Action(()=> {
			this.CancelDownloadNewVersion();
		}), 0, false);

		new_popup.AddTextLine(" ");
		new_popup.AddTextLine("! ");
		new_popup.AddTextLine("! ");
		new_popup.AddTextLine("! ");
		new_popup.AddTextLine(" !");
		new_popup.AddTextLine("! ");
		
		new_popup.RepositionNotification();
	}
	
	public virtual void AceptDownloadNewVersion()
	{
		Destroy(GameObject.Find("NewVersionNotificationPopup"));
		popup_visible = false;
		// game_url is static and starts as an empty string, so the URL must be assigned before
		// this runs.
		Application.OpenURL((string)game_url);
	}
	
	public virtual void CancelDownloadNewVersion()
	{
		Destroy(GameObject.Find("NewVersionNotificationPopup"));
		popup_visible = false;
	}
	
	/// <summary>
	/// Writes request_FB in the exact shape load_requestFB reads:
	/// {"RequestFB":{"RequestFB":[...],"Status":"OK"},"end":"OK"}.
	/// </summary>
	public virtual void localSaveRequestFB()
	{
		string json;
		json = "{";
		json += "\"RequestFB\":{";
		//REQUEST
		json += "\"RequestFB\":[";
		int x = 0;
		foreach(DictionaryEntry element in request_FB)
		{
			json += "{";
			json += "\"facebook_id\":\"" + element.Key + "\"";
			
			Hashtable i = new Hashtable();
			i = (Hashtable)element.Value;
			
			// The DateTime values are concatenated with their default ToString, and load_requestFB
			// reads them back with DateTime.Parse; both use the current culture.
			json += ",\"invite\":\"" + i["Invite"] + "\"";
			json += ",\"send\":\"" + i["Send"] + "\"";
			json += ",\"request\":\"" + i["Request"] + "\"";
			
			x++;
			// x tracks entries written so that only the last entry is closed without a trailing
			// comma.
			json += (x == request_FB.Count ? "}" : "},");
		}
		json += "]";
		
		//END REQUEST
		
		json += ",\"Status\":\"OK\"";
		json += "}";
		json += ",\"end\":\"OK\"";
		json += "}";
		
		
		setLocalInfo("RequestFB", json, false);
	}
	
	/// <summary>
	/// Rebuilds request_FB from parsed JSON. It keeps nothing from before, and loads entries only
	/// when both "end" and the inner "Status" are "OK".
	/// </summary>
	public virtual void load_requestFB(System.Collections.Generic.Dictionary<string, object> json)
	{
		request_FB.Clear();
		
		// The Dictionary indexer throws KeyNotFoundException if "end" is absent, so the input must
		// contain it.
		if(object.Equals(json["end"], "OK"))
		{
			if(json.ContainsKey("RequestFB"))
			{
				request_FB.Clear();
				
				var temp_info1 = (System.Collections.Generic.Dictionary<string,object>)json["RequestFB"];
				if(object.Equals(temp_info1["Status"], "OK"))
				{
					foreach(System.Collections.Generic.Dictionary<string,object> item2 in (System.Collections.Generic.List<object>)temp_info1["RequestFB"])
					{
						Hashtable hashtable_temp = new Hashtable();
						
						// Each date is parsed with DateTime.Parse, which throws on a string it
						// cannot read, leaving request_FB partially filled.
						hashtable_temp["Invite"] = DateTime.Parse((string)item2["invite"]);
						hashtable_temp["Send"] = DateTime.Parse((string)item2["send"]);
						hashtable_temp["Request"] = DateTime.Parse((string)item2["request"]);
						
						// A repeated facebook_id overwrites the earlier entry, so the last one
						// wins.
						request_FB[item2["facebook_id"]] = hashtable_temp;
						
					}
				}
				

				
			}
		}

	}
	
	/// <summary>
	/// On success the request token is kept in m_RequestTokenResponse and the authorization page is
	/// opened, with OnVerifiedTokenCallback continuing the flow. On failure the login attempt state
	/// is reset.
	/// </summary>
	public virtual void OnRequestTokenCallback(bool success, RequestTokenResponse response)
	{
		if (success)
		{
			string msg = "OnRequestTokenCallback - succeeded";
			msg += "\n    Token : " + response.Token;
			msg += "\n    TokenSecret : " + response.TokenSecret;
			m_RequestTokenResponse = response;
			
			API.OpenAuthorizationPage(response.Token, this.OnVerifiedTokenCallback);
		}

		else
		{
			is_trying_login = false;
			retry_msg = string.Empty;
		}
	}
}
