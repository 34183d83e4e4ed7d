/*
 * Fills and refreshes the player's local game data. It seeds a new user with default floors,
 * unlocks and furniture, and loads the bundled furniture, wall, category and customization
 * databases from Resources when the in-memory copies are empty. It also rebuilds the cup arrays
 * from an extra-cups JSON payload and merges server race, cup and infinite-mode records into them.
 * The arrays jetbee_cups and jetbee_cups_InfMod are shared state: loadExtraCups grows and fills
 * them, and UpdateUserRecords writes results into entries by index, skipping indices outside the
 * current arrays, so records only land once the cups exist. Parsed JSON arrives as nested
 * Dictionary<string, object> values that are coerced through the Boo runtime services, and web
 * requests are queued by pushing method names into a list handed to the callWebService coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using Boo.Lang.Runtime;

using UnityEngine;

using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Infinite-mode cups, indexed by their numeric cup code. The array starts empty and is
	/// enlarged by loadExtraCups, so infinite records that arrive while it is still short are
	/// dropped by the bounds check in UpdateUserRecords.
	/// </summary>
	public InfiniteRace[] jetbee_cups_InfMod = new InfiniteRace[0];

	/// <summary>
	/// Merges server-side results into existing Race, Cup and InfiniteRace objects. Each of the
	/// three sections is optional. Inside a section, every entry must carry its index keys and the
	/// fields read unconditionally, while keys guarded by ContainsKey may be absent and then leave
	/// the old value untouched. Afterwards, any menu showing race or cup records is told to redraw.
	/// </summary>
	public virtual void UpdateUserRecords(Dictionary<string, object> records)
	{
		if (records.ContainsKey("racerecords"))
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(records["racerecords"]);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Dictionary<string, object>))
				{
					current = RuntimeServices.Coerce(current, typeof(Dictionary<string, object>));
				}
				Dictionary<string, object> dictionary = (Dictionary<string, object>)current;
				// cup and race are positions in jetbee_cups and in that cup's races array. Both
				// are checked against the current array bounds before use, so cup 5 when only 4
				// cups exist is ignored.
				int num = RuntimeServices.UnboxInt32(dictionary["cup"]);
				UnityRuntimeServices.Update(enumerator, dictionary);
				int num2 = RuntimeServices.UnboxInt32(dictionary["race"]);
				UnityRuntimeServices.Update(enumerator, dictionary);
				if (num >= 0 && num < jetbee_cups.Length && num2 >= 0 && num2 < jetbee_cups[num].races.Length)
				{
					Race race = jetbee_cups[num].races[num2];
					race.best_pos = RuntimeServices.UnboxInt32(dictionary["bestpos"]);
					UnityRuntimeServices.Update(enumerator, dictionary);
					race.best_time = RuntimeServices.UnboxSingle(dictionary["besttime"]);
					UnityRuntimeServices.Update(enumerator, dictionary);
					if (dictionary.ContainsKey("bestfriend"))
					{
						Race race2 = race;
						object obj = dictionary["bestfriend"];
						if (!(obj is string))
						{
							obj = RuntimeServices.Coerce(obj, typeof(string));
						}
						race2.best_friend_id = (string)obj;
						UnityRuntimeServices.Update(enumerator, dictionary);
					}
					if (dictionary.ContainsKey("bestfriendtime"))
					{
						race.best_friend_time = RuntimeServices.UnboxSingle(dictionary["bestfriendtime"]);
						UnityRuntimeServices.Update(enumerator, dictionary);
					}
					if (dictionary.ContainsKey("fbpos"))
					{
						race.fb_pos = RuntimeServices.UnboxInt32(dictionary["fbpos"]);
						UnityRuntimeServices.Update(enumerator, dictionary);
					}
					// The mission value is a count, not a per-mission list: the first N missions
					// in array order are marked completed and the rest are cleared. With a value
					// of 2 and three missions, num3 goes 2, 1, 0 as the loop runs, setting true,
					// true, false.
					if (dictionary.ContainsKey("missioncompleted"))
					{
						int num3 = RuntimeServices.UnboxInt32(dictionary["missioncompleted"]);
						UnityRuntimeServices.Update(enumerator, dictionary);
						int num4 = 0;
						MissionClass[] missions = race.missions;
						for (int num5 = missions.Length; num4 < num5; num4++)
						{
							missions[num4].completed = num3 > 0;
							num3--;
						}
					}
				}
			}
		}
		// Cup summaries always carry bestpos and bestscore, while the Facebook position and the
		// best-friend fields are optional. friendbestscore is unboxed as a float, although
		// best_score is read as an int.
		if (records.ContainsKey("cuprecords"))
		{
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(records["cuprecords"]);
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				if (!(current2 is Dictionary<string, object>))
				{
					current2 = RuntimeServices.Coerce(current2, typeof(Dictionary<string, object>));
				}
				Dictionary<string, object> dictionary2 = (Dictionary<string, object>)current2;
				int num6 = RuntimeServices.UnboxInt32(dictionary2["cup"]);
				UnityRuntimeServices.Update(enumerator2, dictionary2);
				if (num6 >= 0 && num6 < jetbee_cups.Length)
				{
					// The index is read again from the entry instead of reusing num6; both give
					// the same cup.
					Cup cup = jetbee_cups[RuntimeServices.UnboxInt32(dictionary2["cup"])];
					UnityRuntimeServices.Update(enumerator2, dictionary2);
					cup.best_pos = RuntimeServices.UnboxInt32(dictionary2["bestpos"]);
					UnityRuntimeServices.Update(enumerator2, dictionary2);
					cup.best_score = RuntimeServices.UnboxInt32(dictionary2["bestscore"]);
					UnityRuntimeServices.Update(enumerator2, dictionary2);
					if (dictionary2.ContainsKey("fbpos"))
					{
						cup.fb_pos = RuntimeServices.UnboxInt32(dictionary2["fbpos"]);
						UnityRuntimeServices.Update(enumerator2, dictionary2);
					}
					if (dictionary2.ContainsKey("friendbestfb"))
					{
						Cup cup2 = cup;
						object obj2 = dictionary2["friendbestfb"];
						if (!(obj2 is string))
						{
							obj2 = RuntimeServices.Coerce(obj2, typeof(string));
						}
						cup2.best_friend_id = (string)obj2;
						UnityRuntimeServices.Update(enumerator2, dictionary2);
					}
					if (dictionary2.ContainsKey("friendbestscore"))
					{
						cup.best_friend_score = RuntimeServices.UnboxSingle(dictionary2["friendbestscore"]);
						UnityRuntimeServices.Update(enumerator2, dictionary2);
					}
				}
			}
		}
		// Infinite-mode entries are indexed into jetbee_cups_InfMod. Unlike the other sections,
		// bestposInf, fbpos, friendbestfb and friendbestscore are read without ContainsKey, so
		// each entry has to carry all of them. bestposInf is stored as the best score.
		if (records.ContainsKey("infiniterecords"))
		{
			IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(records["infiniterecords"]);
			while (enumerator3.MoveNext())
			{
				object current3 = enumerator3.Current;
				if (!(current3 is Dictionary<string, object>))
				{
					current3 = RuntimeServices.Coerce(current3, typeof(Dictionary<string, object>));
				}
				Dictionary<string, object> dictionary3 = (Dictionary<string, object>)current3;
				int num7 = RuntimeServices.UnboxInt32(dictionary3["cup"]);
				UnityRuntimeServices.Update(enumerator3, dictionary3);
				if (num7 >= 0 && num7 < jetbee_cups_InfMod.Length)
				{
					jetbee_cups_InfMod[num7].best_score = RuntimeServices.UnboxInt32(dictionary3["bestposInf"]);
					UnityRuntimeServices.Update(enumerator3, dictionary3);
					jetbee_cups_InfMod[num7].fb_pos = RuntimeServices.UnboxInt32(dictionary3["fbpos"]);
					UnityRuntimeServices.Update(enumerator3, dictionary3);
					InfiniteRace infiniteRace = jetbee_cups_InfMod[num7];
					object obj3 = dictionary3["friendbestfb"];
					if (!(obj3 is string))
					{
						obj3 = RuntimeServices.Coerce(obj3, typeof(string));
					}
					infiniteRace.best_friend_id = (string)obj3;
					UnityRuntimeServices.Update(enumerator3, dictionary3);
					jetbee_cups_InfMod[num7].best_friend_score = RuntimeServices.UnboxSingle(dictionary3["friendbestscore"]);
					UnityRuntimeServices.Update(enumerator3, dictionary3);
				}
			}
		}
		// FindObjectOfType yields null when no such menu is in the scene, and Unity's bool
		// conversion then skips the refresh. The record data above is updated either way.
		MenuRaceInfoRecords menuRaceInfoRecords = (MenuRaceInfoRecords)UnityEngine.Object.FindObjectOfType(typeof(MenuRaceInfoRecords));
		if (menuRaceInfoRecords)
		{
			menuRaceInfoRecords.UpdateRaceInfoUI();
		}
		MenuCupInfoRecords menuCupInfoRecords = (MenuCupInfoRecords)UnityEngine.Object.FindObjectOfType(typeof(MenuCupInfoRecords));
		if (menuCupInfoRecords)
		{
			menuCupInfoRecords.UpdateCupInfoUI();
			return;
		}
	}

	/// <summary>
	/// Builds the generator object bound to this instance and hands back its enumerator; the
	/// pending-payment steps themselves live in that generator.
	/// </summary>
	public virtual IEnumerator CobrarPendiente()
	{
		ManageCobroPendienteInternalGenerator _wk = new ManageCobroPendienteInternalGenerator(this);

		IEnumerator enumerator = _wk.GetEnumerator();
		return enumerator;
	}

	/// <summary>
	/// Confirms a pending payment. It removes the popup by its scene name, adds incoming_pendiente
	/// to the coins, sets guardar to OK and then stores the negated amount back in
	/// incoming_pendiente. The addition has to come before the negation: 50 pending on 100 coins
	/// gives 150 coins and incoming_pendiente of -50.
	/// </summary>
	public virtual void AceptarCobro()
	{
		UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("CobroPendienteNotificationPopup"));
		popup_visible = false;
		usuario.coins = usuario.coins + usuario.incoming_pendiente;
		usuario.guardar = "OK";
		usuario.incoming_pendiente = -usuario.incoming_pendiente;
	}

	/// <summary>
	/// Seeds state for a brand-new user. Screens with a diagonal of 6.9 or more get control_type
	/// 10, and smaller ones keep the existing value. Two random floor ids fill pisos, the run-date
	/// and all version counters are set to -1, and the starter trail and body are unlocked. Two
	/// inventory items and three placed pieces on floor 0 are saved locally before the bundled
	/// furniture and customization databases are loaded.
	/// </summary>
	private void inicializarUsuario()
	{
		usuario.guardar = "OK";
		if (!(Camara.GetScreenDiagonal() < 6.9f))
		{
			usuario.control_type = 10;
		}
		pisos = new Array();
		pisos.push(getRandomFloor());
		pisos.push(getRandomFloor());
		num_ejecuciones_date = -1;
		version = -1;
		versionMuebles = -1;
		versionAssets = -1;
		versionNiveles = -1;
		usuario.custom_trails_unlock.Add("trail_basic_fire");
		usuario.custom_bodies_unlock.Add("bee_original");
		// Both furniture lists are cleared first, so a repeated call does not duplicate the
		// starter items. Each list is saved locally right after it is filled.
		muebles_inventario.Clear();
		MuebleInv muebleInv = new MuebleInv();
		muebleInv.unidades = 1;
		muebleInv.mueble = 83;
		muebles_inventario.Add(muebleInv);
		muebleInv = new MuebleInv();
		muebleInv.unidades = 1;
		muebleInv.mueble = 656;
		muebles_inventario.Add(muebleInv);
		localSaveMueblesInv();
		muebles_casa.Clear();
		MueblePos muebleInicial = new MueblePos();
		muebleInicial.mueble = 136;
		muebleInicial.pos = new Vector3(-5.070641f, -4.800000f, 1.999998f);
		muebleInicial.piso = 0;
		muebles_casa.Add(muebleInicial);
		muebleInicial = new MueblePos();
		muebleInicial.mueble = 444;
		muebleInicial.pos = new Vector3(-1.310451f, -4.800000f, 2.100000f);
		muebleInicial.piso = 0;
		muebles_casa.Add(muebleInicial);
		muebleInicial = new MueblePos();
		muebleInicial.mueble = 222;
		muebleInicial.pos = new Vector3(-1.309095f, -4.500000f, 2.229998f);
		muebleInicial.piso = 0;
		muebles_casa.Add(muebleInicial);
		localSaveMueblesPos();
		loadMueblesIniciales();
		loadCustomsDBIniciales();
	}

	/// <summary>
	/// Parses the bundled furniture file once and shares the result with the three loaders. The
	/// furniture list is filled inside a coroutine, so it may still be empty when this returns,
	/// while categories and walls are filled synchronously.
	/// </summary>
	public virtual void loadMueblesIniciales()
	{
		TextAsset textAsset = (TextAsset)Resources.Load("CargaInicial/mueblesDB", typeof(TextAsset));
		Dictionary<string, object> json = jsonToString(textAsset.text);
		StartCoroutine_Auto(loadMueblesDBIniciales(json));
		loadCategoriasIniciales(json);
		loadParedesIniciales(json);
	}

	/// <summary>
	/// Waits frame by frame while loading_mueblesDB is set, then loads only if the furniture list
	/// is still null or empty, so a database already loaded elsewhere is kept. A null json makes it
	/// read and parse the bundled file itself.
	/// </summary>
	public virtual IEnumerator loadMueblesDBIniciales(Dictionary<string, object> json)
	{
		while (loading_mueblesDB)
		{
			yield return null;
		}
		if (mueblesDB == null || mueblesDB.Count == 0)
		{
			if (json == null)
			{
				TextAsset textAsset = (TextAsset)Resources.Load("CargaInicial/mueblesDB", typeof(TextAsset));
				json = jsonToString(textAsset.text);
			}
			StartCoroutine_Auto(loadMueblesDB(json, true));
		}
	}

	/// <summary>
	/// Uses the same null-or-empty guard as the furniture loader but without waiting, so categories
	/// that are already present are left as they are.
	/// </summary>
	public virtual void loadCategoriasIniciales(Dictionary<string, object> json)
	{
		if (muebles_categorias == null || muebles_categorias.Count == 0)
		{
			if (json == null)
			{
				TextAsset textAsset = (TextAsset)Resources.Load("CargaInicial/mueblesDB", typeof(TextAsset));
				json = jsonToString(textAsset.text);
			}
			loadCategorias(json, true);
		}
	}

	/// <summary>
	/// Loads the bundled walls only when none are present, parsing the bundled file itself if no
	/// json was passed.
	/// </summary>
	public virtual void loadParedesIniciales(Dictionary<string, object> json)
	{
		if (paredes == null || paredes.Count == 0)
		{
			if (json == null)
			{
				TextAsset textAsset = (TextAsset)Resources.Load("CargaInicial/mueblesDB", typeof(TextAsset));
				json = jsonToString(textAsset.text);
			}
			loadParedes(json, true);
		}
	}

	/// <summary>
	/// Reloads all customizations when any one of the body, trail or special lists is null or
	/// empty, even if the other two are filled. The language-specific file is tried first, for
	/// example CargaInicial/customsDB_es when idioma is es, and the generic customsDB is the
	/// fallback when that resource is missing.
	/// </summary>
	public virtual void loadCustomsDBIniciales()
	{
		if (custom_bodies_list == null || custom_trails_list == null || custom_specials_list == null || custom_bodies_list.Count == 0 || custom_trails_list.Count == 0 || custom_specials_list.Count == 0)
		{
			TextAsset textAsset = null;
			textAsset = (TextAsset)Resources.Load(string.Concat("CargaInicial/customsDB_", idioma), typeof(TextAsset));
			if (!textAsset)
			{
				textAsset = (TextAsset)Resources.Load("CargaInicial/customsDB", typeof(TextAsset));
			}
			loadCustoms(jsonToString(textAsset.text), true);
		}
	}

	/// <summary>
	/// Applies an extra-cups payload only when end equals OK. It first hands the raw text to
	/// setLocalInfo under ExtraCups, then merges listadoCopas into the cup arrays. Cups and
	/// infinite cups are placed by their codigo, existing objects are reused and updated in place,
	/// and entries with a negative codigo are skipped.
	/// </summary>
	private void loadExtraCups(Dictionary<string, object> json, string jsonString)
	{
		if (RuntimeServices.EqualityOperator(json["end"], "OK"))
		{
			setLocalInfo("ExtraCups", jsonString, false);
			object obj = json["listadoCopas"];
			if (!(obj is Dictionary<string, object>))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
			}
			Dictionary<string, object> dictionary = (Dictionary<string, object>)obj;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(dictionary["copas"]);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Dictionary<string, object>))
				{
					current = RuntimeServices.Coerce(current, typeof(Dictionary<string, object>));
				}
				Dictionary<string, object> dictionary2 = (Dictionary<string, object>)current;
				int num = RuntimeServices.UnboxInt32(dictionary2["codigo"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				if (num < 0)
				{
					continue;
				}
				// The cup array grows to codigo + 1 slots when it is too short, copying the old
				// references and leaving gaps null. With 4 cups and codigo 6, the new array has 7
				// slots, slots 4 and 5 are null, and slot 6 gets a new Cup. jetbee_cups is
				// reassigned at the end of each cup, so the next cup sees the grown array.
				Cup[] array;
				if (jetbee_cups.Length >= (num) + (1))
				{
					array = jetbee_cups;
				}
				else
				{
					array = new Cup[(num) + (1)];
					int i = 0;
					while (i < jetbee_cups.Length)
					{
						array[i] = jetbee_cups[i];
						i++;
					}
				}
				if (array[num] == null)
				{
					array[num] = new Cup();
				}
				Cup cup = array[num];
				object obj2 = dictionary2["nombre"];
				if (!(obj2 is string))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(string));
				}
				cup.cup_name = (string)obj2;
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array[num].coin_block = RuntimeServices.UnboxInt32(dictionary2["coinsBloqueo"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array[num].cup_mueble_gold = RuntimeServices.UnboxInt32(dictionary2["mueGold"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array[num].cup_mueble_silver = RuntimeServices.UnboxInt32(dictionary2["mueSilver"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array[num].cup_mueble_bronze = RuntimeServices.UnboxInt32(dictionary2["mueBronce"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				if (dictionary2.ContainsKey("cupContent"))
				{
					Cup cup2 = array[num];
					object obj3 = dictionary2["cupContent"];
					if (!(obj3 is string))
					{
						obj3 = RuntimeServices.Coerce(obj3, typeof(string));
					}
					cup2.cup_content_dl = (string)obj3;
					UnityRuntimeServices.Update(enumerator, dictionary2);
				}
				int[] array2 = new int[3];
				array2[0] = RuntimeServices.UnboxInt32(dictionary2["lvlBloqueoEasy"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array2[1] = RuntimeServices.UnboxInt32(dictionary2["lvlBloqueoMedium"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array2[2] = RuntimeServices.UnboxInt32(dictionary2["lvlBloqueoHard"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				array[num].level_block = array2;
				// The races list is walked twice: once to count the entries and size the new
				// array, and once to fill it. Race objects already at the same index are carried
				// over so their stored records survive, and races beyond the new count are
				// dropped.
				Race[] array3 = null;
				int num2 = 0;
				IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(dictionary2["races"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				while (enumerator2.MoveNext())
				{
					object current2 = enumerator2.Current;
					if (!(current2 is Dictionary<string, object>))
					{
						current2 = RuntimeServices.Coerce(current2, typeof(Dictionary<string, object>));
					}
					Dictionary<string, object> dictionary3 = (Dictionary<string, object>)current2;
					num2++;
				}
				array3 = new Race[num2];
				int j = 0;
				while (j < num2)
				{
					if (array[num].races != null && j < array[num].races.Length && array[num].races[j] != null)
					{
						array3[j] = array[num].races[j];
					}
					j++;
				}
				int num3 = 0;
				IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(dictionary2["races"]);
				UnityRuntimeServices.Update(enumerator, dictionary2);
				while (enumerator3.MoveNext())
				{
					object current3 = enumerator3.Current;
					if (!(current3 is Dictionary<string, object>))
					{
						current3 = RuntimeServices.Coerce(current3, typeof(Dictionary<string, object>));
					}
					Dictionary<string, object> dictionary4 = (Dictionary<string, object>)current3;
					if (array3[num3] == null)
					{
						array3[num3] = new Race();
					}
					Race race = array3[num3];
					object obj4 = dictionary4["nombre"];
					if (!(obj4 is string))
					{
						obj4 = RuntimeServices.Coerce(obj4, typeof(string));
					}
					race.race_name = (string)obj4;
					UnityRuntimeServices.Update(enumerator3, dictionary4);
					// Builds the level name from the cup code and the race number, so codigo 3
					// with carrera 2 gives Nivel-3-2.
					array3[num3].level_name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Nivel-", dictionary2["codigo"]), "-"), dictionary4["carrera"]);
					UnityRuntimeServices.Update(enumerator, dictionary2);
					UnityRuntimeServices.Update(enumerator3, dictionary4);
					array3[num3].max_time = RuntimeServices.UnboxSingle(dictionary4["maxTime"]);
					UnityRuntimeServices.Update(enumerator3, dictionary4);
					array3[num3].victory_mueble_easy = RuntimeServices.UnboxInt32(dictionary4["mueEasy"]);
					UnityRuntimeServices.Update(enumerator3, dictionary4);
					array3[num3].victory_mueble_medium = RuntimeServices.UnboxInt32(dictionary4["mueMedium"]);
					UnityRuntimeServices.Update(enumerator3, dictionary4);
					array3[num3].victory_mueble_hard = RuntimeServices.UnboxInt32(dictionary4["mueHard"]);
					UnityRuntimeServices.Update(enumerator3, dictionary4);
					// Missions are rebuilt from scratch with completed set to false, so any
					// completion flags set earlier by UpdateUserRecords are lost until it runs
					// again. A race without misiones gets an empty array rather than null.
					if (dictionary4.ContainsKey("misiones"))
					{
						int num4 = 0;
						IEnumerator enumerator4 = UnityRuntimeServices.GetEnumerator(dictionary4["misiones"]);
						UnityRuntimeServices.Update(enumerator3, dictionary4);
						while (enumerator4.MoveNext())
						{
							object current4 = enumerator4.Current;
							if (!(current4 is Dictionary<string, object>))
							{
								current4 = RuntimeServices.Coerce(current4, typeof(Dictionary<string, object>));
							}
							Dictionary<string, object> dictionary5 = (Dictionary<string, object>)current4;
							num4++;
						}
						MissionClass[] array4 = new MissionClass[num4];
						int num5 = 0;
						IEnumerator enumerator5 = UnityRuntimeServices.GetEnumerator(dictionary4["misiones"]);
						UnityRuntimeServices.Update(enumerator3, dictionary4);
						while (enumerator5.MoveNext())
						{
							object current5 = enumerator5.Current;
							if (!(current5 is Dictionary<string, object>))
							{
								current5 = RuntimeServices.Coerce(current5, typeof(Dictionary<string, object>));
							}
							Dictionary<string, object> dictionary6 = (Dictionary<string, object>)current5;
							array4[num5] = new MissionClass();
							int num6 = RuntimeServices.UnboxInt32(dictionary6["objetivo"]);
							UnityRuntimeServices.Update(enumerator5, dictionary6);
							array4[num5].mission_objective = (MissionObjectivesEnum)num6;
							array4[num5].objetive1 = RuntimeServices.UnboxInt32(dictionary6["objetivo1"]);
							UnityRuntimeServices.Update(enumerator5, dictionary6);
							array4[num5].objetive2 = RuntimeServices.UnboxInt32(dictionary6["objetivo2"]);
							UnityRuntimeServices.Update(enumerator5, dictionary6);
							// Each mission carries a single reward: one reward type from premio
							// and its amount from cantidad, both stored as one-element arrays.
							array4[num5].gift = new Premio();
							array4[num5].gift.premio = new PremiosLevelUp[1];
							int num7 = RuntimeServices.UnboxInt32(dictionary6["premio"]);
							UnityRuntimeServices.Update(enumerator5, dictionary6);
							array4[num5].gift.premio[0] = (PremiosLevelUp)num7;
							array4[num5].gift.cantidad = new int[1];
							array4[num5].gift.cantidad[0] = RuntimeServices.UnboxInt32(dictionary6["cantidad"]);
							UnityRuntimeServices.Update(enumerator5, dictionary6);
							array4[num5].completed = false;
							num5++;
						}
						array3[num3].missions = array4;
					}
					else
					{
						array3[num3].missions = new MissionClass[0];
					}
					num3++;
				}
				array[num].races = array3;
				jetbee_cups = array;
			}
			// Infinite cups follow the same grow-and-reuse scheme, applied to jetbee_cups_InfMod.
			if (dictionary.ContainsKey("copasInfinitas"))
			{
				IEnumerator enumerator6 = UnityRuntimeServices.GetEnumerator(dictionary["copasInfinitas"]);
				while (enumerator6.MoveNext())
				{
					object current6 = enumerator6.Current;
					if (!(current6 is Dictionary<string, object>))
					{
						current6 = RuntimeServices.Coerce(current6, typeof(Dictionary<string, object>));
					}
					Dictionary<string, object> dictionary7 = (Dictionary<string, object>)current6;
					int num8 = RuntimeServices.UnboxInt32(dictionary7["codigo"]);
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					if (num8 < 0)
					{
						continue;
					}
					InfiniteRace[] array5;
					if (jetbee_cups_InfMod.Length >= (num8) + (1))
					{
						array5 = jetbee_cups_InfMod;
					}
					else
					{
						array5 = new InfiniteRace[num8 + 1];
						int i = 0;
						while (i < jetbee_cups_InfMod.Length)
						{
							array5[i] = jetbee_cups_InfMod[i];
							i++;
						}
					}
					if (array5[num8] == null)
					{
						array5[num8] = new InfiniteRace();
					}
					InfiniteRace infiniteRace = array5[num8];
					object obj5 = dictionary7["nombre"];
					if (!(obj5 is string))
					{
						obj5 = RuntimeServices.Coerce(obj5, typeof(string));
					}
					infiniteRace.cup_name = (string)obj5;
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					array5[num8].coin_block = RuntimeServices.UnboxInt32(dictionary7["coins"]);
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					InfiniteRace infiniteRace2 = array5[num8];
					object obj6 = dictionary7["content"];
					if (!(obj6 is string))
					{
						obj6 = RuntimeServices.Coerce(obj6, typeof(string));
					}
					infiniteRace2.cup_content_dl = (string)obj6;
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					InfiniteRace infiniteRace3 = array5[num8];
					object obj7 = dictionary7["music"];
					if (!(obj7 is string))
					{
						obj7 = RuntimeServices.Coerce(obj7, typeof(string));
					}
					infiniteRace3.musicLevelName = (string)obj7;
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					InfiniteRace infiniteRace4 = array5[num8];
					object obj8 = dictionary7["fondo"];
					if (!(obj8 is string))
					{
						obj8 = RuntimeServices.Coerce(obj8, typeof(string));
					}
					infiniteRace4.BackgroundName = (string)obj8;
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					int num9 = 0;
					IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(dictionary7["dificult"]);
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					while (enumerator2.MoveNext())
					{
						object current7 = enumerator2.Current;
						if (!(current7 is Dictionary<string, object>))
						{
							current7 = RuntimeServices.Coerce(current7, typeof(Dictionary<string, object>));
						}
						Dictionary<string, object> dictionary8 = (Dictionary<string, object>)current7;
						num9++;
					}
					// Difficulty entries are counted to size the array but placed by their own
					// dificult value. Values outside 0 to count-1 are skipped, and a slot that no
					// entry names keeps the carried-over object or stays null. With two entries
					// whose dificult values are 0 and 2, only slot 0 is filled.
					nZonesMediumHard[] array6 = new nZonesMediumHard[num9];
					int j = 0;
					while (j < num9)
					{
						if (array5[num8].nZonesDifficulty != null && j < array5[num8].nZonesDifficulty.Length && array5[num8].nZonesDifficulty[j] != null)
						{
							array6[j] = array5[num8].nZonesDifficulty[j];
						}
						j++;
					}
					IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(dictionary7["dificult"]);
					UnityRuntimeServices.Update(enumerator6, dictionary7);
					while (enumerator3.MoveNext())
					{
						object current8 = enumerator3.Current;
						if (!(current8 is Dictionary<string, object>))
						{
							current8 = RuntimeServices.Coerce(current8, typeof(Dictionary<string, object>));
						}
						Dictionary<string, object> dictionary9 = (Dictionary<string, object>)current8;
						int num10 = RuntimeServices.UnboxInt32(dictionary9["dificult"]);
						UnityRuntimeServices.Update(enumerator3, dictionary9);
						if (num10 < 0 || num10 >= array6.Length)
						{
							continue;
						}
						if (array6[num10] == null)
						{
							array6[num10] = new nZonesMediumHard();
						}
						array6[num10].medium = RuntimeServices.UnboxInt32(dictionary9["zmedium"]);
						UnityRuntimeServices.Update(enumerator3, dictionary9);
						array6[num10].hard = RuntimeServices.UnboxInt32(dictionary9["zhard"]);
						UnityRuntimeServices.Update(enumerator3, dictionary9);
					}
					array5[num8].nZonesDifficulty = array6;
					jetbee_cups_InfMod = array5;
				}
			}
		}
	}

	/// <summary>
	/// Random.Range with integer bounds excludes the upper one, so this returns 349, 350 or 351.
	/// </summary>
	public virtual int getRandomFloor()
	{
		return Random.Range(349, 352);
	}

	/// <summary>
	/// Queues three web-service method names in a single call, run by the callWebService coroutine
	/// under the Vecinos tag.
	/// </summary>
	public virtual void getCasaVecino()
	{
		Array array = new Array();
		array.Push("getCasaVecino");
		array.Push("getMueblesPosVecino");
		array.Push("getNumVisitasAmigos");
		StartCoroutine_Auto(callWebService(array, "Vecinos"));
	}

	/// <summary>
	/// The global and friends rankings share the Ranking tag and differ only in the method name
	/// pushed.
	/// </summary>
	public virtual void getRankingGlobal()
	{
		Array array = new Array();
		array.Push("getRankingGlobal");
		StartCoroutine_Auto(callWebService(array, "Ranking"));
	}

	public virtual void getRankingFriends()
	{
		Array array = new Array();
		array.Push("getRankingFriends");
		StartCoroutine_Auto(callWebService(array, "Ranking"));
	}

	/// <summary>
	/// Replaces the floor list with the values in casa.paredes only when end and casa.Status both
	/// equal OK; otherwise pisos is left untouched. The local save happens only when save is true.
	/// </summary>
	public virtual void loadCasa(Dictionary<string, object> json, bool save)
	{
		if (RuntimeServices.EqualityOperator(json["end"], "OK") && json.ContainsKey("casa"))
		{
			object obj = json["casa"];
			if (!(obj is Dictionary<string, object>))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
			}
			Dictionary<string, object> dictionary = (Dictionary<string, object>)obj;
			if (RuntimeServices.EqualityOperator(dictionary["Status"], "OK"))
			{
				// pisos is cleared before it is refilled, so an empty paredes list leaves the
				// house with no floors.
				pisos.Clear();
				int num = default(int);
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(dictionary["paredes"]);
				while (enumerator.MoveNext())
				{
					num = RuntimeServices.UnboxInt32(enumerator.Current);
					pisos.push(num);
					UnityRuntimeServices.Update(enumerator, num);
				}
				if (save)
				{
					localSaveCasa();
				}
			}
		}
	}
}
