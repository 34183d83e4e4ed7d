/*
 * Serialises the player's saved state into one JSON text and stores it through setLocalInfo under
 * the key "User". The state comes from the usuario object, from fields of this LocalInfo instance,
 * from the cup arrays jetbee_cups and jetbee_cups_InfMod, and from premios_casa. localSaveUser
 * builds the text by chaining Boo's RuntimeServices.op_Addition concatenations in a fixed order.
 * The only string it escapes is the name, through escapeJsonText. Saving also changes state: it
 * stamps usuario.last_modification with the current time before writing it out.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Makes a string fit to sit between JSON double quotes by escaping backslashes and double
	/// quotes, for example a"b\c becomes a\"b\\c. A null input is returned as null, not as an empty
	/// string.
	/// </summary>
	private static string escapeJsonText(string s)
	{
		if (s == null)
		{
			return s;
		}
		// Backslashes are doubled before quotes are escaped. In the other order, the backslash
		// added in front of each quote would be doubled too, so a"b would come out as a\\"b and
		// the quote would end the JSON string early.
		return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}

	/// <summary>
	/// Writes a JSON document whose outer object holds a "user" object and a closing "end":"OK"
	/// member. Every value is appended in a fixed order, so the output's key order is stable.
	/// Boolean settings are written as the quoted letters "S" or "N", not as JSON true or false,
	/// and a reader of this text must expect that. The finished text goes to setLocalInfo("User",
	/// text, false) in a single call at the very end. If anything fails while the text is being
	/// built, nothing is stored.
	/// </summary>
	private void localSaveUser()
	{
		string text = null;
		text = "{";
		// Opens the nested "user" object. It is closed near the end, right after "Status":"OK",
		// and the outer object is closed after "end":"OK".
		text = RuntimeServices.op_Addition(text, "\"user\":{");
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("\"idUser\":", usuario.idUser));
		// name is the only value run through escapeJsonText. A name with a quote in it, such as
		// Bee"1, is written as "Bee\"1" and stays valid JSON.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"name\":\"", escapeJsonText(usuario.name)), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"coins\":", usuario.coins));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"hearts\":", usuario.hearts));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"maxhearts\":", usuario.maxHearts));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"level\":", usuario.level));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"xp\":", usuario.xp));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"powerups\":", usuario.powerUps));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"ponline\":", usuario.puntos_online));
		// unlockAll follows the same pattern as every other flag: true gives "S" and false gives
		// "N", always inside quotes.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"unlockAll\":\"", (!usuario.unlockAll) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"idioma\":\"", idioma), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"control_type\":", usuario.control_type));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"control_autopowerup\":\"", (!usuario.control_autopowerup) ? "N" : "S"), "\""));
		// The float is formatted with the invariant culture, so the decimal separator is always a
		// dot. On a device whose locale uses a comma, 1.5 would otherwise be written as 1,5, which
		// would end the JSON value early and add a stray token.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"control_tilt_sensitibity\":", usuario.control_tilt_sensitibity.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"rateApp\":\"", (!usuario.rateApp) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"last_upgrade_suggestion\":\"", usuario.last_upgrade_suggestion), "\""));
		text = RuntimeServices.op_Addition(text, ",\"facebook\":\"");
		text = RuntimeServices.op_Addition(text, usuario.idFacebook);
		text = RuntimeServices.op_Addition(text, "\"");
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"galeria_Facebook\":\"", usuario.galeria_Facebook), "\""));
		text = RuntimeServices.op_Addition(text, ",\"gamecenter\":\"");
		text = RuntimeServices.op_Addition(text, usuario.idGameCenter);
		text = RuntimeServices.op_Addition(text, "\"");
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"lastCup\":", usuario.last_cup_selected));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"lastRace\":", usuario.last_race_selected));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"lastDifficult\":", usuario.last_difficult_selected));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"lastCupInfiniteMode\":", usuario.last_cup_selected_infinite_mode));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"lastDifficultInfiniteMode\":", usuario.last_difficult_selected_infinite_mode));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"unlockedCups\":", usuario.unlocked_cups));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"unlockedCupsInfiniteMode\":", usuario.unlocked_cups_infinite_mode));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"codCountry\":", usuario.codCountry));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"version\":", version));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"versionMue\":", versionMuebles));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"versionAss\":", versionAssets));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"versionNiv\":", versionNiveles));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lasthearttime\":\"", usuario.last_heart_update), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"unlimitedhearts\":\"", (!usuario.hearts_infinite) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"unlimitedpowerups\":\"", (!usuario.powerups_infinite) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"heartsfreelimit\":\"", usuario.hearts_unlimited_time), "\""));
		// Unlike the other charms, this one is written as an unquoted number: 10 when
		// charm_vendinghack is set and 0 when it is not.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"charmvendingfree\":", (!usuario.charm_vendinghack) ? 0 : 10));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"charmhoneystart\":\"", (!usuario.charm_honeystart) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"charmxpx2\":\"", (!usuario.charm_xpx2) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"charmcoinsx5\":\"", (!usuario.charm_coinsx5) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"charmpowerupsinfiniteforall\":\"", (!usuario.charm_powerups_infinite_forall) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"charmheartsinfiniteforall\":\"", (!usuario.charm_hearts_infinite_forall) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"autofacebookpost\":\"", (!usuario.auto_facebook_post) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"twitter_user_id\":\"", usuario.twitter_user_id), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"twitter_screen_name\":\"", usuario.twitter_screen_name), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"twitter_token\":\"", usuario.twitter_token), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"twitter_token_secret\":\"", usuario.twitter_token_secret), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"blueflowerLevel\":", usuario.blue_flower_lvl));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"yellowflowerLevel\":", usuario.yellow_flower_lvl));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"redflowerLevel\":", usuario.red_flower_lvl));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"honeyLevel\":", usuario.honey_lvl));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lastvendingfree\":\"", usuario.last_vending_free.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"num_vending_free\":", usuario.num_vending_free));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"last_daily_score\":\"", usuario.last_daily_score.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"noti_vending_free\":\"", (!usuario.noti_vending_free) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"noti_daily_score\":\"", (!usuario.noti_daily_score) ? "N" : "S"), "\""));
		// num_ejecuciones_date and num_ejecuciones are fields of this LocalInfo instance, not of
		// usuario, and they are written as plain concatenated values.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"num_ejecuciones_date\":", num_ejecuciones_date));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"num_ejecuciones\":", num_ejecuciones));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"last_push_notification\":\"", usuario.last_push_notification.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"last_lluvia_de_monedas\":\"", usuario.last_lluvia_de_monedas.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"homescore\":", usuario.home_score));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lastdateweeklybonus\":\"", last_date_weekly_bonus), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"diasconsecutivosweeklybonus\":", dias_consecutivos_weekly_bonus));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lastdatecinema\":\"", last_date_cinema), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"intentos_cinema\":", intentos_cinema));
		// The modification time is set to the moment of saving, just before it is written under
		// "lastmodtime". Each save therefore updates usuario.last_modification in memory as well
		// as in the output.
		usuario.last_modification = DateTime.Now;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lastmodtime\":\"", usuario.last_modification), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lastpartialcupresult\":\"", usuario.last_partial_cup_result), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"firstvisits\":", usuario.first_visits));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"custombody\":\"", usuario.custom_body), "\""));
		// Joins the unlocked body entries with commas into one quoted string. For example, entries
		// b1 and b2 give "b1,b2", and an empty collection gives "". ToArray(typeof(string)) needs
		// every entry to be convertible to string for the cast to string[] to succeed.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"custombodiesunlock\":\"", string.Join(",", (string[])usuario.custom_bodies_unlock.ToArray(typeof(string)))), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"customtrail\":\"", usuario.custom_trail), "\""));
		// Trails and special unlocks use the same comma-joined encoding as custombodiesunlock.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"customtrailsunlock\":\"", string.Join(",", (string[])usuario.custom_trails_unlock.ToArray(typeof(string)))), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"customspecialunlock\":\"", string.Join(",", (string[])usuario.custom_special_unlock.ToArray(typeof(string)))), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"beeletters\":", usuario.bee_letters));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"beeletterprice\":\"", usuario.bee_letter_gift), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"beeletterlastpick\":\"", usuario.bee_letter_last_pick.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"beeletterlimittime\":\"", usuario.bee_letter_limit_time.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"hitBumpers\":", usuario.hitBumpers));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"coinsSpent\":", usuario.coinsSpent));
		// coinsCollected is always written as the constant 0, whatever the player has collected.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"coinsCollected\":", 0));
		// Writes the stored total plus Time.time, which is the number of seconds since the game
		// started. A stored 100.0 with Time.time at 30.5 gives 130.5. usuario.totalGameTime itself
		// is not changed here.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"totalGameTime\":", (usuario.totalGameTime + Time.time).ToString(System.Globalization.CultureInfo.InvariantCulture)));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"rememberTrolTime\":", usuario.rememberTrolTime.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"comprarConDineroReal\":\"", (!usuario.comprarConDineroReal) ? "N" : "S"), "\""));
		// The four interstitial and reminder timers are written only when comprarConDineroReal is
		// false. When it is true these keys are missing from the output, so code that reads this
		// JSON has to handle their absence.
		if (!usuario.comprarConDineroReal)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoMaxEntreInterstitial\":", usuario.tiempoMaxEntreInterstitial.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoAccSinInvitar\":", usuario.tiempoAccSinInvitar.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoAccSinVerVideos\":", usuario.tiempoAccSinVerVideos.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoAccSinEntrarMoreGames\":", usuario.tiempoAccSinEntrarMoreGames.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		}
		// FirstIAP, SecondIAP and flag_changed are instance fields, encoded as "S" or "N" like the
		// usuario flags.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"FirstIAP\":\"", (!FirstIAP) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"SecondIAP\":\"", (!SecondIAP) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"coinsSpentDay\":", usuario.coinsSpentDay));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"lastCoinsSpentDay\":\"", usuario.lastCoinsSpentDay.ToString()), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoAccFBReminder\":", usuario.tiempoAccFBReminder.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoAccNoLogged\":", usuario.tiempoAccNoLogged.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"flag_changed\":\"", (!flag_changed) ? "N" : "S"), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoReminderCharms\":", usuario.tiempoReminderCharms.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"tiempoReminderChangeName\":", usuario.tiempoReminderChangeName.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		// Starts the "records" object, which holds three arrays: racerecords, cuprecords and
		// infiniterecords. The object is closed by "] }" after the third array.
		text = RuntimeServices.op_Addition(text, ",\"records\": { ");
		text = RuntimeServices.op_Addition(text, " \"racerecords\" :[");
		// flag is true only until the first element has been written. Each element after the first
		// gets a leading comma, so no array ends with a trailing comma. flag is reset before each
		// array.
		bool flag = true;
		int i = 0;
		while (i < Extensions.get_length(jetbee_cups))
		{
			// Walks every race of every cup. The cup and race indices i and j are written as the
			// record's "cup" and "race" values, so the records depend on the cups and races
			// keeping their order.
			for (int j = 0; j < Extensions.get_length(jetbee_cups[i].races); j++)
			{
				Race race = jetbee_cups[i].races[j];
				// Null race slots are skipped, and their index is simply absent from the output.
				if (race == null)
				{
					continue;
				}
				// Counts the race's completed missions. A race with no missions array counts 0.
				int num = 0;
				if (race.missions != null)
				{
					MissionClass[] array = race.missions;
					for (int k = 0; k < array.Length; k++)
					{
						if (array[k].completed)
						{
							num++;
						}
					}
				}
				// A race is saved only if it shows some progress: a positive best time, a positive
				// best position, or at least one completed mission. For example, a race with
				// best_time 0, best_pos 0 and one completed mission is still saved.
				if (race.best_time <= 0 && race.best_pos <= 0 && num <= 0)
				{
					continue;
				}
				// With cup 0, race 2, best_pos 1, best_time 45.5 and two missions done, this
				// writes {"cup":0,"race":2,"bestpos":1,"besttime":45.5,"missioncompleted":2 },
				// preceded by a comma unless it is the first entry.
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition((!flag) ? "," : string.Empty, "{"));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("\"cup\":", i));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"race\":", j));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"bestpos\":", race.best_pos));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"besttime\":", race.best_time.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"missioncompleted\":", num));
				text = RuntimeServices.op_Addition(text, " }");
				flag = false;
			}
			i++;
		}
		text = RuntimeServices.op_Addition(text, "]");
		text = RuntimeServices.op_Addition(text, " ,\"cuprecords\" :[");
		flag = true;
		// i is reused from the race loop and reset to 0. Only non-null cups with a positive
		// best_pos go into cuprecords.
		for (i = 0; i < Extensions.get_length(jetbee_cups); i++)
		{
			Cup cup = jetbee_cups[i];
			if (cup != null && cup.best_pos > 0)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition((!flag) ? "," : string.Empty, "{"));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("\"cup\":", i));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"bestpos\":", cup.best_pos));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"bestscore\":", cup.best_score));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"fbpos\":", cup.fb_pos));
				// best_friend_id is placed between quotes without escaping, unlike the user name.
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"friendbestfb\":\"", cup.best_friend_id), "\""));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"friendbestscore\":", cup.best_friend_score.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				text = RuntimeServices.op_Addition(text, " }");
				flag = false;
			}
		}
		text = RuntimeServices.op_Addition(text, "]");
		text = RuntimeServices.op_Addition(text, " ,\"infiniterecords\" :[");
		flag = true;
		// Infinite-mode cups are saved only when their best_score is positive. The score is
		// written under the key "bestposInf", not "bestscore".
		for (i = 0; i < Extensions.get_length(jetbee_cups_InfMod); i++)
		{
			if (jetbee_cups_InfMod[i] != null && jetbee_cups_InfMod[i].best_score > 0)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition((!flag) ? "," : string.Empty, "{"));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("\"cup\":", i));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"bestposInf\":", jetbee_cups_InfMod[i].best_score));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"fbpos\":", jetbee_cups_InfMod[i].fb_pos));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"friendbestfb\":\"", jetbee_cups_InfMod[i].best_friend_id), "\""));
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"friendbestscore\":", jetbee_cups_InfMod[i].best_friend_score.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				text = RuntimeServices.op_Addition(text, " }");
				flag = false;
			}
		}
		// Closes the infiniterecords array and then the whole "records" object.
		text = RuntimeServices.op_Addition(text, "] }");
		// Writes the puntuacion value of each achieved home gift as a bare array element. For
		// example, achieved gifts worth 500 and 1500 give [500,1500], and no achieved gifts give
		// [].
		text = RuntimeServices.op_Addition(text, " ,\"home_gift_conseguidos\" :[");
		flag = true;
		// premios_casa is walked without a null check, so the array and every element in it must
		// exist when a save runs.
		PremioPuntuacionCasa[] array2 = premios_casa;
		for (int l = 0; l < array2.Length; l++)
		{
			if (array2[l].conseguido)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition((!flag) ? "," : string.Empty, array2[l].puntuacion));
				flag = false;
			}
		}
		text = RuntimeServices.op_Addition(text, "]");
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"incomingPendiente\":", usuario.incoming_pendiente));
		// Writes the server addresses and port held by this instance into the user object, so they
		// are saved along with the player data.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"URLGameServer\":\"", url_game_server), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"portGameServer\":", port_game_server));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"URLDownloadServer\":\"", url_download_server), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"URLHost\":\"", url), "\""));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(",\"posibilidadNuevaLetra\":", posibilidad_nueva_letra));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(",\"guardar\":\"", usuario.guardar), "\""));
		// "Status":"OK" is the last member of the user object, and the brace after it closes that
		// object.
		text = RuntimeServices.op_Addition(text, ",\"Status\":\"OK\"");
		text = RuntimeServices.op_Addition(text, "}");
		// "end":"OK" is the last member of the outer object, and the final brace closes the
		// document.
		text = RuntimeServices.op_Addition(text, ",\"end\":\"OK\"");
		text = RuntimeServices.op_Addition(text, "}");
		// The whole JSON text goes to setLocalInfo under the key "User" with false as the third
		// argument. This is the only point where the built text leaves the method.
		setLocalInfo("User", text, false);
	}
}
