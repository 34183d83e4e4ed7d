/*
 * Builds the request body for one server call as a single JSON object text, with one key per
 * request name taken in the order given. Each key's value is concatenated by hand from the usuario
 * record, the cup and race arrays, the furniture and friend lists, or scene components. The
 * modUser branch also stamps usuario.last_modification with the current time, and
 * checkTimeIntegrity reads that field. So when both names are in the same list, their order
 * decides which timestamp checkTimeIntegrity uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Sent under the key codidi by the requests that include it; it starts empty, so an unset
	/// value goes out as "".
	/// </summary>
	public string idioma = string.Empty;
	/// <summary>
	/// Sent unquoted under compVer by getUser, modUser, getMueblesDB, getExtraCups and getCustoms.
	/// </summary>
	public int compile_version;
	/// <summary>
	/// Sent as idVecino by getCasaVecino and getMueblesPosVecino, and as idUserCasa by
	/// setDailyScore.
	/// </summary>
	public int visitar_vecino;

	/// <summary>
	/// Walks the names in peticiones and returns "{" plus "name":value pairs plus "}". For example,
	/// ["getUser","foo"] with idUser 0 and compile_version 5 gives
	/// {"getUser":{"idUser":"","compVer":5},"foo":""}. An empty array gives "{}".
	/// </summary>
	private string crearPeticion(UnityScript.Lang.Array peticiones)
	{
		string output = null;
		var first = true;
		
		output = "{";
		// The flag puts a comma before every key but the first. A name that appears twice is
		// written twice, giving duplicate keys.
		foreach (var peticion in (UnityScript.Lang.Array)peticiones) {
			output = (output + (!first? ",\"" : "\"")
				+ peticion + "\":");
			first = false;
			// An element that is not a string becomes null here, matches no case and goes to
			// default, which writes an empty-string value.
			switch (peticion as string) {
			case "getUser":
				output = output + "{";
				// An idUser of 0 is sent as an empty quoted string rather than "0". Any other id
				// is written inside quotes.
				output = output + "\"idUser\":\"" + (usuario.idUser!=0? (object)usuario.idUser : string.Empty) + "\"";
				
				output = output + ",\"compVer\":" + compile_version;
				output = output + "}";
				break;
			case "modUser":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"compVer\":" + compile_version;
				output = output + ",\"name\":\"" + escapeJsonText(usuario.name) + "\"";
				output = output + ",\"coins\":" + usuario.coins;
				output = output + ",\"hearts\":" + usuario.hearts;
				output = output + ",\"maxhearts\":" + usuario.maxHearts;
				output = output + ",\"level\":" + usuario.level;
				output = output + ",\"xp\":" + usuario.xp;
				output = output + ",\"powerups\":" + usuario.powerUps;
				output = output + ",\"ponline\":" + usuario.puntos_online;
				output = output + ",\"control_type\":" + usuario.control_type;
				output = output + ",\"control_autopowerup\":\"" + (usuario.control_autopowerup? "S" : "N") + "\"";
				// InvariantCulture forces '.' as the decimal separator, so 0.5 is written as 0.5
				// and not 0,5 on comma locales.
				output = output + ",\"control_tilt_sensitibity\":" + usuario.control_tilt_sensitibity.ToString(System.Globalization.CultureInfo.InvariantCulture);
				output = output + ",\"facebook\":\"" + usuario.idFacebook + "\"";
				output = output + ",\"galeria_Facebook\":\"" + usuario.galeria_Facebook + "\"";
				output = output + ",\"gamecenter\":\"" + usuario.idGameCenter + "\"";
				output = output + ",\"lastCup\":" + usuario.last_cup_selected;
				output = output + ",\"lastRace\":" + usuario.last_race_selected;
				output = output + ",\"lastDifficult\":" + usuario.last_difficult_selected;
				
				output = output + ",\"lastCupInfiniteMode\":" + usuario.last_cup_selected_infinite_mode;
				output = output + ",\"lastDifficultInfiniteMode\":" + usuario.last_difficult_selected_infinite_mode;
				
				output = output + ",\"codCountry\":" + usuario.codCountry;
				output = output + ",\"lasthearttime\":\"" + usuario.last_heart_update + "\"";
				output = output + ",\"unlimitedhearts\":\"" + (usuario.hearts_infinite? "S" : "N") + "\"";
				output = output + ",\"unlimitedpowerups\":\"" + (usuario.powerups_infinite? "S" : "N") + "\"";
				output = output + ",\"heartsfreelimit\":\"" + usuario.hearts_unlimited_time + "\"";
				
				// The flag is written as a number, 10 when set and 0 when not, unlike the S/N
				// flags around it.
				output = output + ",\"charmvendingfree\":" + (usuario.charm_vendinghack?10:0);
				output = output + ",\"charmhoneystart\":\"" + (usuario.charm_honeystart? "S" : "N") + "\"";
				output = output + ",\"charmxpx2\":\"" + (usuario.charm_xpx2? "S" : "N") + "\"";
				output = output + ",\"charmcoinsx5\":\"" + (usuario.charm_coinsx5? "S" : "N") + "\"";
				output = output + ",\"charmpowerupsinfiniteforall\":\"" + (usuario.charm_powerups_infinite_forall? "S" : "N") + "\"";
				output = output + ",\"charmheartsinfiniteforall\":\"" + (usuario.charm_hearts_infinite_forall? "S" : "N") + "\"";
				output = output + ",\"autofacebookpost\":\"" + (usuario.auto_facebook_post? "S" : "N") + "\"";
				
				output = output + ",\"unlockedCups\":" + usuario.unlocked_cups;
				output = output + ",\"blueflowerLevel\":" + usuario.blue_flower_lvl;
				output = output + ",\"yellowflowerLevel\":" + usuario.yellow_flower_lvl;
				output = output + ",\"redflowerLevel\":" + usuario.red_flower_lvl;
				output = output + ",\"honeyLevel\":" + usuario.honey_lvl;
				output = output + ",\"lastvendingfree\":\"" + usuario.last_vending_free + "\"";
				
				output = output + ",\"homescore\":" + usuario.home_score;
				output = output + ",\"lastpartialcupresult\":\"" + usuario.last_partial_cup_result + "\"";
				output = output + ",\"firstvisits\":" + usuario.first_visits;
				output = output + ",\"custombody\":\"" + usuario.custom_body + "\"";
				// The unlock list is copied to a string array and joined with commas into one
				// quoted string, for example ["a","b"] gives "a,b". The cast needs every element
				// to be a string.
				output = output + ",\"custombodiesunlock\":\"" + String.Join(",",(string[])usuario.custom_bodies_unlock.ToArray(typeof(string))) + "\"";
				output = output + ",\"customtrail\":\"" + usuario.custom_trail + "\"";
				output = output + ",\"customtrailsunlock\":\"" + String.Join(",",(string[])usuario.custom_trails_unlock.ToArray(typeof(string))) + "\"";
				output = output + ",\"customspecialunlock\":\"" + String.Join(",",(string[])usuario.custom_special_unlock.ToArray(typeof(string))) + "\"";
				output = output + ",\"beeletters\":" + usuario.bee_letters;
				output = output + ",\"beeletterprice\":\"" + usuario.bee_letter_gift + "\"";
				output = output + ",\"beeletterlastpick\":\"" + usuario.bee_letter_last_pick.ToString() + "\"";
				output = output + ",\"beeletterlimittime\":\"" + usuario.bee_letter_limit_time.ToString() + "\"";
				
				output = output + ",\"hitBumpers\":" + usuario.hitBumpers;
				output = output + ",\"coinsSpent\":" + usuario.coinsSpent;
				output = output + ",\"coinsCollected\":" + usuario.coinsCollected;
				// Time.time is the seconds since the game started, so the current session is added
				// to the stored total. For example, 120.5 plus 30.25 is sent as 150.75.
				output = output + ",\"totalGameTime\":" + (usuario.totalGameTime+Time.time).ToString(System.Globalization.CultureInfo.InvariantCulture);
				output = output + ",\"incomingPendiente\":" + usuario.incoming_pendiente;
				// This overwrites the user's last_modification as a side effect of building the
				// text. The new value is the one sent under lastmodtime.
				usuario.last_modification = System.DateTime.Now ;
				output = output + ",\"lastmodtime\":\"" + usuario.last_modification + "\"";
				output = output + "}";
				break;
			case "checkTimeIntegrity":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				// Seconds between last_modification and last_heart_update, sent quoted. For
				// example, 10:05:00 minus 10:00:00 gives "300". If modUser came earlier in the
				// same list, last_modification has just been set to now.
				output = output + ",\"timediff\":\"" + (usuario.last_modification - usuario.last_heart_update).TotalSeconds + "\"";
				output = output + "}";
				break;
			// All these names share one body that holds only the user id.
			case "getRegalos":
			case "getPetRegalos":
			case "getAmigos":
			case "getNumVisitasAmigos":
			case "getUserCupRecords":
			case "getDailyScore":
			case "addSession":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + "}";
				break;
			case "setUserRaceRecords":
				output = output + "{ \"idUser\":\"" + usuario.idUser + "\" ";
				output = output + ",\"records\" : [";
				// first2 belongs to the whole switch block, so setUserCupRecords reuses it and
				// resets it to true before its own loops.
				bool first2 = true;
				for (int i = 0; i < jetbee_cups.Length; i++) {
					for (int j = 0; j < jetbee_cups[i].races.Length; j++) {
						Race race_record = jetbee_cups[i].races[j];
						// Only races with a positive best time or best position are sent, with the
						// cup index i and race index j as quoted strings. If none qualify, records
						// is [].
						if (race_record.best_time > 0 || race_record.best_pos > 0) {
							output = output + (!first2? "," : string.Empty) + "{";
							output = output + "\"cup\":\"" + i + "\"";
							output = output + ",\"race\":\"" + j + "\"";
							output = output + ",\"besttime\":\"" + race_record.best_time + "\"";
							output = output + ",\"bestpos\":\"" + race_record.best_pos + "\"";
							output = output + ",\"newScore\":\"" + race_record.best_score + "\"";
							output = output + "}";
							first2 = false;						
						}
					}
				}
				output = output + "] }";
				break;
			case "setUserCupRecords":
				output = output + "{ \"idUser\":\"" + usuario.idUser + "\" ";
				output = output + ",\"records\" : [";
				first2 = true;
				for (int i = 0; i < jetbee_cups.Length; i++) {
					// A cup is included when its best score is nonzero or its best position is
					// positive.
					if (jetbee_cups[i].best_score != 0 || jetbee_cups[i].best_pos > 0) {
						output = output + (!first2? "," : string.Empty) + "{";
						output = output + "\"cup\":\"" + i + "\"";
						output = output + ",\"bestpos\":\"" + jetbee_cups[i].best_pos + "\"";
						output = output + ",\"bestscore\":\"" + jetbee_cups[i].best_score + "\"";
						output = output + "}";
						first2 = false;						
					}
				}
				output = output + "]";
				
				// A second array follows in the same object. Infinite-mode cups are listed only
				// when their best score is above zero, using their own index in
				// jetbee_cups_InfMod.
				output = output + ",\"infinite_records\" : [";
				first2 = true;
				for (int i = 0; i < jetbee_cups_InfMod.Length; i++) {
					if (jetbee_cups_InfMod[i].best_score > 0) {
						output = output + (!first2? "," : string.Empty) + "{";
						output = output + "\"cup\":\"" + i + "\"";
						output = output + ",\"bestinfinitemode\":\"" + jetbee_cups_InfMod[i].best_score + "\"";
						output = output + "}";
						first2 = false;						
					}
				}
				
				output = output + "] }";
				break;
			case "UserBeeCoins":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"BeeCoins\":" + usuario.coins;
				output = output + "}";
				break;
			case "getMueblesDB":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"codidi\":\"" + idioma + "\"";
				output = output + ",\"compVer\":" + compile_version;
				output = output + "}";
				break;
			case "getCasa":
			case "getParedesCasa":
			case "getMueblesPos":
			case "getMueblesInv":
			case "getMueblesShop":
			case "getCategorias":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"codidi\":\"" + idioma + "\"";
                output = output + "}";
				break;
			case "getCasaVecino":
			case "getMueblesPosVecino":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"codidi\":\"" + idioma + "\"";
				output = output + ",\"idVecino\":\"" + visitar_vecino + "\"";
                output = output + "}";
				break;
			case "getRankingGlobal":
				// The page number is read from the HomeRanking component on the scene object at
				// Ranking/Fondo. That object must exist when this request is built, or the lookup
				// yields null and the field access throws.
				HomeRanking component0 = GameObject.Find("Ranking/Fondo").GetComponent("HomeRanking") as HomeRanking;
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"numpag\":\"" + component0.paginaActual + "\"";
				output = output + "}";
				break;
			case "getRankingFriends":
				HomeRanking component1 = GameObject.Find("Ranking/Fondo").GetComponent("HomeRanking") as HomeRanking;
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"numpag\":\"" + component1.paginaActual + "\"";
				output = output + "}";
				break;
			case "setDailyScore":
                // The vote and challenge result come from the CargaInicial component on the main
                // camera, which must be present.
                CargaInicial f = (CargaInicial)Camera.main.GetComponent("CargaInicial");
				output = output + "{";
				// This body carries visitar_vecino instead of the current user's id.
				output = output + "\"idUserCasa\":\"" + visitar_vecino + "\"";
				output = output + ",\"voto\":\"" + f.puntuacion_casa + "\"";
				output = output + ",\"challenge\":\"" + (f.challenge_successful? "S" : "N") + "\"";
				output = output + "}";
				break;
			case "setMueblesPos":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"codidi\":\"" + idioma + "\"";
				output = output + ",\"muebles\":[";
				for (int j = 0; j < muebles_casa.Count; j++) {
					output = output + "{";
					output = output + "\"codmue\":\"" + (muebles_casa[j] as MueblePos).mueble + "\"";
					output = output + ",\"posX\":\"" + (muebles_casa[j] as MueblePos).pos.x + "\"";
					output = output + ",\"posY\":\"" + (muebles_casa[j] as MueblePos).pos.y + "\"";
					output = output + ",\"posZ\":\"" + (muebles_casa[j] as MueblePos).pos.z + "\"";
					output = output + ",\"piso\":\"" + (muebles_casa[j] as MueblePos).piso + "\"";
					// The comma is decided by comparing with the last index, so no trailing comma
					// is written. An empty list produces "muebles":[].
					if(j == muebles_casa.Count-1)
						output = output + "}";
					else
						output = output + "},";
				}
				output = output + "]";
				output = output + "}";
				break;
			case "setMueblesInv":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"codidi\":\"" + idioma + "\"";
				output = output + ",\"muebles\":[";
				for (int j = 0; j < muebles_inventario.Count; j++) {
					output = output + "{";
					output = output + "\"codmue\":\"" + (muebles_inventario[j] as MuebleInv).mueble + "\"";
					// Unidades is written as a bare number, while the furniture code and positions
					// above are quoted strings.
					output = output + ",\"unidades\":" + (muebles_inventario[j] as MuebleInv).unidades;
					if(j == muebles_inventario.Count-1)
						output = output + "}";
					else
						output = output + "},";
				}
				output = output + "]";
				output = output + "}";
				break;
			case "setCasa":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"codidi\":\"" + idioma + "\"";
				output = output + ",\"paredes\":[";
				for (int j = 0; j < ((ICollection)pisos).Count; j++) {
					output = output + "{";
					output = output + "\"img\":\"" + pisos[j] + "\"";
					// The >= test matches the last index just as == would, so the last wall entry
					// closes without a comma.
					if(j >= ((ICollection)pisos).Count-1)
						output = output + "}";
					else
						output = output + "},";
				}
				output = output + "]";
				output = output + "}";
				break;
			case "getImgAtlas":
				output = output + "{}";
				break;
			case "aplicarChetoNew":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				// cheatCode is sent quoted as the value of code.
				output = output + ",\"code\":\"" + cheatCode + "\"";
				output = output + "}";
				break;
			case "setAmigosFB":
				output = output + "{";
				output = output + "\"idUser\":\"" + usuario.idUser + "\"";
				output = output + ",\"amigosFB\":[";
				for (int j = 0; j < ((ICollection)amigosFB).Count; j++) {
					output = output + "\"" + amigosFB[j] + "\"";
					// The comma is skipped after the last friend id, so three ids give
					// ["a","b","c"].
					if (j != ((ICollection)amigosFB).Count - 1) {
						output = output + ",";
					}
				}
				output = output + "]";
				output = output + "}";
				break;
			case "getExtraCups":
			case "getCustoms":
				output = output + "{";
				output = output + "\"codidi\":\"" + idioma + "\"";
				output = output + ",\"compVer\":" + compile_version;
				output = output + "}";
				break;
				// Unknown names still get a key so the object stays well formed, with "" as the
				// value.
				default:
				output = output + "\"\"";
				break;
			}
		}
		// This closes the outer object that was opened before the loop.
		output = output + "}";
		return output;
	}
}
