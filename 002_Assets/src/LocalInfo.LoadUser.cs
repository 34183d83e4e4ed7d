/*
 * Applies a server login reply to the local player profile and game state. It copies the reply's
 * user fields into usuario and into this component's own fields. It compares the server's content
 * version numbers with the stored ones, then starts web service downloads and deletes local
 * folders when they differ. Afterwards it recomputes hearts and level and hands friend, gift and
 * record data to other methods of this class. Finally, when asked, it saves the profile locally.
 * Reading some fields depends on earlier steps, so the order of steps matters.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public partial class LocalInfo : MonoBehaviour {
	/// <summary>
	/// Player profile filled by loadUser; its guardar value also decides whether a later reply is
	/// skipped.
	/// </summary>
	public Usuario usuario = new Usuario();
	/// <summary>
	/// Stored content version numbers. loadUser compares each one with the server's value before
	/// overwriting it, and a mismatch triggers a reload or a folder deletion.
	/// </summary>
	public int version;
	public int versionMuebles;
	public int versionAssets;
	public int versionNiveles;
	public bool have_new_version;
	/// <summary>
	/// The -1 value means the counter has not been set yet. loadUser copies the server's value only
	/// while the counter is still negative, so once a local count exists it is kept.
	/// </summary>
	public int num_ejecuciones = -1;
	public int num_ejecuciones_date = -1;
	public bool flag_changed;
	public Paises paises;
	/// <summary>
	/// Starts empty so the loop in loadUser that marks rewards as won runs zero times until rewards
	/// are loaded.
	/// </summary>
	public PremioPuntuacionCasa[] premios_casa = new PremioPuntuacionCasa[0];
	public bool premioDailyScore;
	public int dias_consecutivos_weekly_bonus;
	public DateTime last_date_weekly_bonus;
	public DateTime last_date_cinema;
	public int intentos_cinema;
	public bool FirstIAP;
	public bool SecondIAP;
	public int posibilidad_nueva_letra;


	/// <summary>
	/// Reads json["end"] and json["user"], plus optional top-level keys. Non-optional user keys
	/// such as idUser, coins, lastCup and lasthearttime must be present, and date strings must
	/// parse, or an exception stops the update partway. The save flag only controls the final local
	/// save.
	/// </summary>
	public virtual void loadUser(Dictionary<string,object> json, bool save)
	{
		LocalInfo elf = this;
		// When end is not "OK", nothing is parsed and only the else branch at the bottom can run.
		if ("OK".Equals(json["end"]))
		{
			//Parse User
			var u = json["user"];
			// Coerces the user entry to a dictionary. A value that is neither a dictionary nor
			// convertible makes Convert.ChangeType throw.
			if (!(u is Dictionary<string, object>)) u = System.Convert.ChangeType(u, typeof(Dictionary<string, object>));
			var user = (Dictionary<string, object>)u;
			// Taken before idUser is overwritten, so it is true only when no user had been loaded
			// yet (id 0).
			bool is_first_time = (usuario.idUser == 0);
			
			var s1 = user["Status"];
			if (!(s1 is string)) s1 = System.Convert.ChangeType(s1, typeof(string));
			// When Status is not "OK", the whole user block is skipped, but the save at the end
			// still runs.
			if ((string)s1 == "OK")
			{
				// Already loaded from lass session
				if (user.ContainsKey("lastVersion") && usuario.guardar == "OK")
					return;

				// Dedicated Game Server
				if (user.ContainsKey("URLHost"))
				{
					var h = user["URLHost"];
					if (!(h is string)) h = System.Convert.ChangeType(h, typeof(string));
					elf.url = (string)h;
				}

				// Concatenating with an empty string turns any value type into text before the
				// integer parse.
				usuario.idUser = UnityScript.Lang.UnityBuiltins.parseInt(user["idUser"] + string.Empty);

				{ var _r = user["name"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.name = (string)_r; }
				usuario.coins = System.Convert.ToInt32(user["coins"]);
				usuario.hearts = System.Convert.ToInt32(user["hearts"]);
				usuario.maxHearts = System.Convert.ToInt32(user["maxhearts"]);
				usuario.level = System.Convert.ToInt32(user["level"]);
				usuario.xp = System.Convert.ToInt32(user["xp"]);
				usuario.powerUps = System.Convert.ToInt32(user["powerups"]);
				// A negative power-up count from the server is clamped to 0.
				usuario.powerUps = Mathf.Max(0, usuario.powerUps);

				// Throughout this method, a flag becomes true only when the value is exactly the
				// string "S". Any other text or type gives false.
				if (user.ContainsKey("rateApp"))
					usuario.rateApp = "S".Equals(user["rateApp"]);

				if (user.ContainsKey("last_upgrade_suggestion"))
				{
					var _r = user["last_upgrade_suggestion"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_upgrade_suggestion = DateTime.Parse((string)_r);
				}

				if (user.ContainsKey("premioEnCasa"))
					premioDailyScore = "S".Equals(user["premioEnCasa"]);

				if (user.ContainsKey("diasconsecutivosweeklybonus"))
					dias_consecutivos_weekly_bonus = System.Convert.ToInt32(user["diasconsecutivosweeklybonus"]);

				if (user.ContainsKey("ponline"))
					usuario.puntos_online = System.Convert.ToInt32(user["ponline"]);

				usuario.last_cup_selected = System.Convert.ToInt32(user["lastCup"]);
				usuario.last_race_selected = System.Convert.ToInt32(user["lastRace"]);
				usuario.last_difficult_selected = System.Convert.ToInt32(user["lastDifficult"]);

				if (user.ContainsKey("lastCupInfiniteMode"))
					usuario.last_cup_selected_infinite_mode = System.Convert.ToInt32(user["lastCupInfiniteMode"]);
				if (user.ContainsKey("lastDifficultInfiniteMode"))
					usuario.last_difficult_selected_infinite_mode = System.Convert.ToInt32(user["lastDifficultInfiniteMode"]);

				if (user.ContainsKey("unlockedCups"))
					usuario.unlocked_cups = System.Convert.ToInt32(user["unlockedCups"]);
				if (user.ContainsKey("unlockedCupsInfiniteMode"))
					usuario.unlocked_cups_infinite_mode = System.Convert.ToInt32(user["unlockedCupsInfiniteMode"]);

				// Control settings are applied on the first load, or when the loaded scene's name
				// does not contain "Nivel". A reload during such a scene leaves the current
				// control settings untouched.
				if (is_first_time || !Application.loadedLevelName.Contains("Nivel"))
				{
					if (user.ContainsKey("control_type"))
						usuario.control_type = System.Convert.ToInt32(user["control_type"]);
					if (user.ContainsKey("control_autopowerup"))
						usuario.control_autopowerup = "S".Equals(user["control_autopowerup"]);
					if (user.ContainsKey("control_tilt_sensitibity"))
						usuario.control_tilt_sensitibity = System.Convert.ToSingle(user["control_tilt_sensitibity"]);
				}
				
				if (user.ContainsKey("unlockAll"))
					usuario.unlockAll = "S".Equals(user["unlockAll"]);

				if (user.ContainsKey("facebook"))
				{
					var _r = user["facebook"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.idFacebook = (string)_r;
				}

				if (user.ContainsKey("galeria_Facebook"))
				{
					var _r = user["galeria_Facebook"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.idFacebook = (string)_r;
				}

				if (user.ContainsKey("gamecenter"))
				{
					var _r = user["gamecenter"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.idGameCenter = (string)_r;
				}
				// Read before the country choice below, which depends on it.
				if (user.ContainsKey("flag_changed"))
					flag_changed = "S".Equals(user["flag_changed"]);
				if (user.ContainsKey("country"))
				{
					var _r = user["country"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.detectedCountry = (string)_r;
				}

				// If the player has not changed the flag and a country was detected, the code
				// comes from the paises lookup. Otherwise the server's codCountry is used, if
				// present.
				if (flag_changed == false && usuario.detectedCountry != string.Empty)
					usuario.codCountry = paises.getPaisByCode(usuario.detectedCountry);
				else if (user.ContainsKey("codCountry"))
					usuario.codCountry = System.Convert.ToInt32(user["codCountry"]);
				
				if (user.ContainsKey("unlimitedhearts"))
				{
					// The pending notice is set only when none is already pending. It becomes true
					// only for a reply with lastVersion that grants unlimited hearts while the
					// local profile did not yet have them. It must be computed before the next
					// line overwrites hearts_infinite.
					if (!notifi_infinite_hearts_free)
						elf.notifi_infinite_hearts_free = (user.ContainsKey("lastVersion") && "S".Equals(user["unlimitedhearts"]) && !usuario.hearts_infinite);
					usuario.hearts_infinite = "S".Equals(user["unlimitedhearts"]);
				}
				if (user.ContainsKey("unlimitedpowerups"))
				{
					if (!notifi_infinite_powerups_free)
						elf.notifi_infinite_powerups_free = (user.ContainsKey("lastVersion") && "S".Equals(user["unlimitedpowerups"]) && !usuario.powerups_infinite);
					usuario.powerups_infinite = "S".Equals(user["unlimitedpowerups"]);
				}
				if (user.ContainsKey("heartsfreelimit"))
				{
					var _r = user["heartsfreelimit"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); DateTime sample = DateTime.Parse((string)_r);
					// Keeps the later of the stored and the server expiry time, so a shorter
					// server value never cuts an existing time.
					if (usuario.hearts_unlimited_time == null || sample > usuario.hearts_unlimited_time)
						usuario.hearts_unlimited_time = sample;
				}
				if (user.ContainsKey("charmvendingfree"))
				{
					int sample = System.Convert.ToInt32(user["charmvendingfree"]);
					// Any count above zero turns the charm on; zero or negative turns it off.
					usuario.charm_vendinghack = sample > 0;
				}
				if (user.ContainsKey("charmhoneystart"))
					usuario.charm_honeystart = "S".Equals(user["charmhoneystart"]);
				if (user.ContainsKey("charmxpx2"))
					usuario.charm_xpx2 = "S".Equals(user["charmxpx2"]);
				if (user.ContainsKey("charmcoinsx5"))
					usuario.charm_coinsx5 = "S".Equals(user["charmcoinsx5"]);
				if (user.ContainsKey("charmpowerupsinfiniteforall"))
					usuario.charm_powerups_infinite_forall = "S".Equals(user["charmpowerupsinfiniteforall"]);
				if (user.ContainsKey("charmheartsinfiniteforall"))
					usuario.charm_hearts_infinite_forall = "S".Equals(user["charmheartsinfiniteforall"]);
				if (user.ContainsKey("autofacebookpost"))
					usuario.auto_facebook_post = "S".Equals(user["autofacebookpost"]);

				if (user.ContainsKey("twitter_user_id"))
				{
					{ var _r = user["twitter_user_id"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.twitter_user_id = (string)_r; }
					{ var _r = user["twitter_screen_name"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.twitter_screen_name = (string)_r; }
					{ var _r = user["twitter_token"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.twitter_token = (string)_r; }
					{ var _r = user["twitter_token_secret"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.twitter_token_secret = (string)_r; }
				}

				if (user.ContainsKey("beeletters"))
				{
					usuario.bee_letters = System.Convert.ToInt32(user["beeletters"]);
					{ var _r = user["beeletterprice"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.bee_letter_gift = (string)_r; }
					{ var _r = user["beeletterlastpick"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.bee_letter_last_pick = DateTime.Parse((string)_r); }
					{ var _r = user["beeletterlimittime"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.bee_letter_limit_time = DateTime.Parse((string)_r); }
				}

				if (user.ContainsKey("home_gift_conseguidos"))
				{
					// Each entry is a score. Every reward in premios_casa with that score is
					// marked as won. Duplicates are harmless, and scores with no matching reward
					// are ignored.
					var enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(user["home_gift_conseguidos"]);
					while (enumerator.MoveNext())
					{
					int key = System.Convert.ToInt32(enumerator.Current);
					for (int i = 0; i < premios_casa.Length; i++)
						if (premios_casa[i].puntuacion == key)
							premios_casa[i].conseguido = true;
					}
				}

				// The && binds tighter than the || operators, so the language clause is "key
				// present and different". Any empty local list or a language change makes
				// reload_db true.
				bool reload_db = mueblesDB.Count <= 0 || custom_bodies_list.Count <= 0 || custom_trails_list.Count <= 0 || custom_specials_list.Count <= 0 || user.ContainsKey("idioma") && !object.Equals(idioma, user["idioma"]);
				// Without a connection, the initial furniture and customs data are loaded locally.
				// The web service calls below are still started whenever reload_db is true.
				if (reload_db && !tieneInternet(false))
				{
					loadMueblesIniciales();
					loadCustomsDBIniciales();
				}
							
				// When reload_db is true, the || operators below short-circuit, so lastVersion
				// keys are not read. Otherwise this block runs only because lastVersion exists,
				// and lastVersionMue, lastVersionAss and lastVersionNiv must then be present too.
				if (reload_db || user.ContainsKey("lastVersion"))
				{
					// One parameter list is reused for three calls and emptied before each new set
					// of request names is pushed.
					UnityScript.Lang.Array urlParams = new UnityScript.Lang.Array();
					// Example: stored version 5 and server lastVersion 6 start the three download
					// calls, and then version becomes 6 below. A later reply with 6 starts
					// nothing.
					if (reload_db || version != System.Convert.ToInt32(user["lastVersion"]))
					{
						urlParams.Push("getMueblesDB");
						urlParams.Push("getParedesCasa");
						urlParams.Push("getCategorias");
						StartCoroutine_Auto(callWebService(urlParams,"Muebles"));
						urlParams.Clear();

						urlParams.Push("getCustoms");
						StartCoroutine_Auto(callWebService(urlParams,"Custom"));
						urlParams.Clear();

						urlParams.Push("getExtraCups");
						StartCoroutine_Auto(callWebService(urlParams,"ExtraCups"));
					}

					if (reload_db || versionMuebles != System.Convert.ToInt32(user["lastVersionMue"]))
					{
					 	// Each directory is deleted recursively and only if it exists, because
					 	// Directory.Delete throws on a missing path.
					 	if (Directory.Exists(Application.persistentDataPath + "/atlas/muebles"))
					 		Directory.Delete(Application.persistentDataPath + "/atlas/muebles",true);
						if (Directory.Exists(Application.persistentDataPath + "/atlas/muebles_inv"))
							Directory.Delete(Application.persistentDataPath + "/atlas/muebles_inv",true);
						if (Directory.Exists(Application.persistentDataPath + "/img/muebles_inv"))
							Directory.Delete(Application.persistentDataPath + "/img/muebles_inv",true);
						if (Directory.Exists(Application.persistentDataPath + "/img/muebles"))
							Directory.Delete(Application.persistentDataPath + "/img/muebles",true);
					}

					// A change in the assets version removes the asset bundle folders for the base
					// set, bodies, specials and trails.
					if (reload_db || versionAssets != System.Convert.ToInt32(user["lastVersionAss"]))
					{
						if (Directory.Exists(Application.persistentDataPath + "/asset_bundles/4.0"))
							Directory.Delete(Application.persistentDataPath + "/asset_bundles/4.0",true);
						if (Directory.Exists(Application.persistentDataPath + "/asset_bundles/bodies"))
							Directory.Delete(Application.persistentDataPath + "/asset_bundles/bodies",true);
						if (Directory.Exists(Application.persistentDataPath + "/asset_bundles/specials"))
							Directory.Delete(Application.persistentDataPath + "/asset_bundles/specials",true);
						if (Directory.Exists(Application.persistentDataPath + "/asset_bundles/trails"))
							Directory.Delete(Application.persistentDataPath + "/asset_bundles/trails",true);
					}

					// A change in the levels version removes only the Niveles bundle folder.
					if (reload_db || versionNiveles != System.Convert.ToInt32(user["lastVersionNiv"]))
						if (Directory.Exists(Application.persistentDataPath + "/asset_bundles/Niveles"))
							Directory.Delete(Application.persistentDataPath + "/asset_bundles/Niveles",true);

					// The stored versions are updated only after all the comparisons above.
					// Assigning them earlier would make every comparison equal, so nothing would
					// reload.
					if (user.ContainsKey("lastVersion"))
					{
						version = System.Convert.ToInt32(user["lastVersion"]);
						versionMuebles = System.Convert.ToInt32(user["lastVersionMue"]);
						versionAssets = System.Convert.ToInt32(user["lastVersionAss"]);
						versionNiveles = System.Convert.ToInt32(user["lastVersionNiv"]);
						if (user.ContainsKey("nextVersion"))
						{
							int nextVersion = System.Convert.ToInt32(user["nextVersion"]);
							// Marks a newer build as available when the server's nextVersion
							// exceeds compile_version. For example, 12 against 11 gives true.
							elf.have_new_version = (nextVersion > elf.compile_version);
						}
					}
				}

				// Versions precargadas en el json
				if(user.ContainsKey("version"))
				{
					version = System.Convert.ToInt32(user["version"]);
					if(user.ContainsKey("versionMue"))		versionMuebles = System.Convert.ToInt32(user["versionMue"]);
					if(user.ContainsKey("versionAss"))		versionAssets = System.Convert.ToInt32(user["versionAss"]);
					if(user.ContainsKey("versionNiv"))		versionNiveles = System.Convert.ToInt32(user["versionNiv"]);
				}

				{ var _r = user["lasthearttime"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_heart_update = DateTime.Parse((string)_r); }
				// A parsed DateTime.MinValue is replaced with the current time.
				if (usuario.last_heart_update == DateTime.MinValue)
					usuario.last_heart_update = DateTime.Now;

				if (user.ContainsKey("blueflowerLevel"))
				{
					usuario.blue_flower_lvl = System.Convert.ToInt32(user["blueflowerLevel"]);
					usuario.yellow_flower_lvl = System.Convert.ToInt32(user["yellowflowerLevel"]);
					usuario.red_flower_lvl = System.Convert.ToInt32(user["redflowerLevel"]);
					usuario.honey_lvl = System.Convert.ToInt32(user["honeyLevel"]);
				}

				if (user.ContainsKey("lastvendingfree"))
				{
					var _r = user["lastvendingfree"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_vending_free = DateTime.Parse((string)_r);
				}
				if (user.ContainsKey("num_vending_free"))
					usuario.num_vending_free = System.Convert.ToInt32(user["num_vending_free"]);

				if (user.ContainsKey("last_daily_score"))
				{
					var _r = user["last_daily_score"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_daily_score = DateTime.Parse((string)_r);
				}

				if (user.ContainsKey("noti_vending_free"))
					usuario.noti_vending_free = "S".Equals(user["noti_vending_free"]);

				if (user.ContainsKey("noti_daily_score"))
					usuario.noti_daily_score = "S".Equals(user["noti_daily_score"]);

				if (user.ContainsKey("last_push_notification"))
				{
					var _r = user["last_push_notification"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_push_notification = DateTime.Parse((string)_r);
				}
				else
					usuario.last_push_notification = DateTime.Now;

				if (user.ContainsKey("last_lluvia_de_monedas"))
				{
					var _r = user["last_lluvia_de_monedas"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_lluvia_de_monedas = DateTime.Parse((string)_r);
				}

				if (user.ContainsKey("homescore"))
					usuario.home_score = System.Convert.ToInt32(user["homescore"]);
				
				if (user.ContainsKey("lastmodtime"))
				{
					var _r = user["lastmodtime"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_modification = DateTime.Parse((string)_r);
					if (usuario.last_modification == DateTime.MinValue)
						usuario.last_modification = DateTime.Now;
				}
				
				if (user.ContainsKey("num_ejecuciones_date") && (num_ejecuciones_date < 0))
					num_ejecuciones_date = System.Convert.ToInt32(user["num_ejecuciones_date"]);
				
				if (user.ContainsKey("num_ejecuciones") && (num_ejecuciones < 0))
					num_ejecuciones = System.Convert.ToInt32(user["num_ejecuciones"]);
				
				if (user.ContainsKey("lastdateweeklybonus"))
				{
					var _r = user["lastdateweeklybonus"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); elf.last_date_weekly_bonus = DateTime.Parse((string)_r);
				}
				
				if (user.ContainsKey("lastdatecinema"))
				{
					var _r = user["lastdatecinema"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); elf.last_date_cinema = DateTime.Parse((string)_r);
				}
				
				if (user.ContainsKey("intentos_cinema"))
					intentos_cinema = System.Convert.ToInt32(user["intentos_cinema"]);
				
				if (user.ContainsKey("lastpartialcupresult"))
				{
					var _r = user["lastpartialcupresult"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.last_partial_cup_result = (string)_r;
				}
				
				if (user.ContainsKey("firstvisits"))
					usuario.first_visits = System.Convert.ToInt32(user["firstvisits"]);
				
				// Cargar Customs
				if (user.ContainsKey("custombody"))
				{
					var waspSamples = (LocalInfo)GetComponent(typeof(LocalInfo));
					{ var _r = user["custombody"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.SetCustomBody((string)_r, (LocalInfo)waspSamples); }
					{ var _r = user["customtrail"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.SetCustomTrail((string)_r, (LocalInfo)waspSamples); }
				}
				
				// The comma-separated list replaces the current unlocks. An empty string keeps the
				// existing list.
				if (user.ContainsKey("custombodiesunlock") && user["custombodiesunlock"] as string != string.Empty)
				{
					usuario.custom_bodies_unlock.Clear();
					usuario.custom_bodies_unlock.AddRange((user["custombodiesunlock"] as string).Split(","[0]));
				}
				
				if (user.ContainsKey("customtrailsunlock") && user["customtrailsunlock"] as string != string.Empty)
				{
					usuario.custom_trails_unlock.Clear();
					usuario.custom_trails_unlock.AddRange((user["customtrailsunlock"] as string).Split(","[0]));
				}
				
				if (user.ContainsKey("customspecialunlock") && user["customspecialunlock"] as string != string.Empty)
				{
					usuario.custom_special_unlock.Clear();
					usuario.custom_special_unlock.AddRange((user["customspecialunlock"] as string).Split(","[0]));
				}

				if (user.ContainsKey("hitBumpers"))
					usuario.hitBumpers = System.Convert.ToInt32(user["hitBumpers"]);
				if (user.ContainsKey("coinsSpent"))
					usuario.coinsSpent = System.Convert.ToInt32(user["coinsSpent"]);
				if (user.ContainsKey("coinsCollected"))
					usuario.coinsCollected = System.Convert.ToInt32(user["coinsCollected"]);

				if (user.ContainsKey("coinsSpentDay"))
					usuario.coinsSpentDay = System.Convert.ToInt32(user["coinsSpentDay"]);
				
				if (user.ContainsKey("lastCoinsSpentDay"))
				{
					var _r = user["lastCoinsSpentDay"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.lastCoinsSpentDay = DateTime.Parse((string)_r);
					// Day rollover: if today is later than the stored day, the previous total is
					// logged as an analytics event, the counter resets to 0 and the date is set to
					// now. For example, 40 coins stored yesterday are logged, and the count starts
					// again from 0.
					if (DateTime.Now.Date > usuario.lastCoinsSpentDay.Date)
					{
						FlurryUnityPlugin.LogEventWithParams("Coins Spent Day",usuario.coinsSpentDay.ToString(),"Coins");
						usuario.coinsSpentDay = 0;
						usuario.lastCoinsSpentDay = DateTime.Now;
					}
				}
				else
					usuario.lastCoinsSpentDay = DateTime.Now;
				
				if (user.ContainsKey("totalGameTime"))
					usuario.totalGameTime = System.Convert.ToSingle(user["totalGameTime"]);
				if (user.ContainsKey("rememberTrolTime"))
					usuario.rememberTrolTime = System.Convert.ToSingle(user["rememberTrolTime"]);
				
				//Codigos y demas desde el juego
				if (user.ContainsKey("comprarConDineroReal"))
					usuario.comprarConDineroReal = "S".Equals(user["comprarConDineroReal"]);
				
				//IAP
				if (user.ContainsKey("FirstIAP"))
					FirstIAP = "S".Equals(user["FirstIAP"]);
				if (user.ContainsKey("SecondIAP"))
					SecondIAP = "S".Equals(user["SecondIAP"]);
				
				// Tiempos mínimos para las acciones
				if (user.ContainsKey("tiempoMaxEntreInterstitial"))
					usuario.tiempoMaxEntreInterstitial = System.Convert.ToSingle(user["tiempoMaxEntreInterstitial"]);
				
				if (user.ContainsKey("tiempoAccSinInvitar"))
					usuario.tiempoAccSinInvitar = System.Convert.ToSingle(user["tiempoAccSinInvitar"]);
				
				if (user.ContainsKey("tiempoAccSinVerVideos"))
					usuario.tiempoAccSinVerVideos = System.Convert.ToSingle(user["tiempoAccSinVerVideos"]);
				
				if (user.ContainsKey("tiempoAccSinEntrarMoreGames"))
					usuario.tiempoAccSinEntrarMoreGames = System.Convert.ToSingle(user["tiempoAccSinEntrarMoreGames"]);
				
				if (user.ContainsKey("tiempoAccFBReminder"))
					usuario.tiempoAccFBReminder = System.Convert.ToSingle(user["tiempoAccFBReminder"]);
				
				if (user.ContainsKey("tiempoAccNoLogged"))
					usuario.tiempoAccNoLogged = System.Convert.ToSingle(user["tiempoAccNoLogged"]);
				
				if (user.ContainsKey("tiempoReminderCharms"))
					usuario.tiempoReminderCharms = System.Convert.ToSingle(user["tiempoReminderCharms"]);
				
				if (user.ContainsKey("tiempoReminderChangeName"))
					usuario.tiempoReminderChangeName = System.Convert.ToSingle(user["tiempoReminderChangeName"]);
				
				if (user.ContainsKey("incomingPendiente"))
					usuario.incoming_pendiente = System.Convert.ToInt32(user["incomingPendiente"]);
				
				if (user.ContainsKey("tapjoycoins"))
				{
					int cant = System.Convert.ToInt32(user["tapjoycoins"]);
					// Adds the extra coins on top of the coins value parsed earlier in this
					// method. Both values come from the same reply.
					usuario.coins = (usuario.coins + cant);
				}
				
				{ var _r = user["guardar"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); usuario.guardar = (string)_r; }
				
				if (json.ContainsKey("timeintegrity"))
				{
					var t = json["timeintegrity"];
					if (!(t is Dictionary<string, object>)) t = System.Convert.ChangeType(t, typeof(Dictionary<string, object>));
					var time = (Dictionary<string, object>)t;
					// Only the current time is assigned when this condition holds. The time
					// dictionary itself is not read further.
					if (time != null && user.ContainsKey("Status") && "KO".Equals(user["Status"]))
						usuario.last_heart_update = DateTime.Now;
				}
				
				// Código: CHECK CORAZONES
				UpdateHearts();
				
				// Check XP / Level
				while (usuario.xp > Usuario.GetXPForLevel(usuario.level))
				{
					usuario.xp -= Usuario.GetXPForLevel(usuario.level);
					usuario.level = usuario.level + 1;
					// The level is capped at 99 inside the loop.
					if(usuario.level > 99) usuario.level = 99;
				}

				// Comprobar si hay customs desbloqueados, si no los añadimos
				if (!usuario.custom_bodies_unlock.Contains("bee_original"))
					usuario.custom_bodies_unlock.Add("bee_original");
				if (!usuario.custom_trails_unlock.Contains("trail_basic_fire"))
					usuario.custom_trails_unlock.Add("trail_basic_fire");

				// Dedicated Game Server
				if (user.ContainsKey("URLGameServer"))
				{
					var _r = user["URLGameServer"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); elf.url_game_server = (string)_r;
				}
				if (user.ContainsKey("portGameServer"))
					port_game_server = System.Convert.ToInt32(user["portGameServer"]);

				// Download Server
				if (user.ContainsKey("URLDownloadServer"))
				{
					var _r = user["URLDownloadServer"]; if (!(_r is string)) _r = System.Convert.ChangeType(_r, typeof(string)); elf.url_download_server = (string)_r;
				}
				
				if (user.ContainsKey("posibilidadNuevaLetra"))
					posibilidad_nueva_letra = System.Convert.ToInt32(user["posibilidadNuevaLetra"]);

				// Carga de amigos
				if (json.ContainsKey("listadoAmigos"))
					elf.loadAmigos(json);
				if (json.ContainsKey("listadoRegalos"))
					elf.RegalosRecividos(json);
				if (json.ContainsKey("listadoPeticiones"))
					elf.PeticionesDeRegalos(json);
				
				// Coerced to a dictionary the same way as the user entry, then passed to
				// UpdateUserRecords.
				if (user.ContainsKey("records"))
				{
					var r = user["records"];
					if (!(r is Dictionary<string, object>)) r = System.Convert.ChangeType(r, typeof(Dictionary<string, object>));
					elf.UpdateUserRecords((Dictionary<string, object>)r);
				}
			}
		}
		else if(usuario.guardar != "OK")
		 	elf.inicializarUsuario();
		
		// Runs in every path except the early return, including replies whose Status was not "OK".
		if (save)
			elf.localSaveUser();
	}
}
