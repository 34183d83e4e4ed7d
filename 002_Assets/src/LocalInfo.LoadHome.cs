/*
 * Turns JSON dictionaries from the server or from local storage into LocalInfo's shared furniture,
 * wall, category, friend and neighbour collections. Every load method first requires the payload's
 * "end" entry to equal "OK". A section is replaced only when its key is present, and its target
 * collection is cleared before it is refilled. getMueblesLocal passes each cached section string
 * through these loaders, while getMueblesServer asks callWebService for the house sections.
 * loadMueblesDB is a coroutine that spreads its work over frames, and localSaveMueblesInv writes
 * the inventory back in the shape loadMueblesInv reads.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;
using UnityEngine;

public partial class LocalInfo : MonoBehaviour {
	/// <summary>
	/// Friends list filled by loadAmigos and searched linearly by getAmigoByCodigo and
	/// getAmigoByFacebookId.
	/// </summary>
	public UnityScript.Lang.Array amigos = new UnityScript.Lang.Array();
	/// <summary>
	/// Wall values of a visited house, stored as ints from casa.paredes and replaced by
	/// loadVecinos.
	/// </summary>
	public UnityScript.Lang.Array casa_vecino = new UnityScript.Lang.Array();
	/// <summary>
	/// Furniture placements of a visited house, built by loadVecinos the same way loadMueblesPos
	/// builds muebles_casa.
	/// </summary>
	public ArrayList muebles_vecino = new ArrayList();


    public virtual void loadMueblesPos(Dictionary<string,object> json)
    {
		// A missing "end" key throws from the dictionary indexer, while a non-string value becomes
		// null through as and skips the block.
		if((json["end"] as string) == "OK" && json.ContainsKey ("mueblesPos") )
		{
			muebles_casa.Clear();
			Dictionary<string, object> jmuebles = (Dictionary<string, object>)json ["mueblesPos"];
			
			// Each entry of muebles must be a dictionary, or the foreach cast throws.
			foreach (Dictionary<string, object> jmueble in (IEnumerable)jmuebles["muebles"])
			{
				MueblePos tmpMueble = new MueblePos ();
				tmpMueble.mueble = Convert.ToInt32(jmueble["codmue"]);
				// Convert.ToSingle accepts whatever numeric type the JSON parser produced, so an
				// integer 3 becomes 3f.
				tmpMueble.pos = new Vector3(Convert.ToSingle(jmueble["posX"]),Convert.ToSingle(jmueble["posY"]),Convert.ToSingle(jmueble["posZ"]));
				tmpMueble.piso = Convert.ToInt32(jmueble["piso"]);
				muebles_casa.Add(tmpMueble);
			}
		}
	}
	
	public virtual void loadMueblesInv(Dictionary<string,object> json)
	{
		if((json["end"] as string) == "OK" && json.ContainsKey ("mueblesInv"))
		{
			muebles_inventario.Clear();
			Dictionary<string, object> jmuebles = (Dictionary<string, object>)json ["mueblesInv"];
			
			foreach (Dictionary<string, object> jmueble in (IEnumerable)jmuebles["muebles"])
			{
				MuebleInv tmpMueble = new MuebleInv ();
				tmpMueble.mueble = Convert.ToInt32(jmueble["codmue"]);
				tmpMueble.unidades = Convert.ToInt32(jmueble["unidades"]);
				muebles_inventario.Add (tmpMueble);
			}
		}
	}
	
	public virtual void loadParedes(Dictionary<string,object> json, bool save)
	{
		if((json["end"] as string) == "OK" && json.ContainsKey ("Paredes"))
		{
			// Walls are keyed by codigo, so when a code repeats in the list, the last entry wins.
			paredes.Clear();
			Dictionary<string, object> jparedes = (Dictionary<string, object>)json ["Paredes"];
			
			foreach (Dictionary<string, object> jpared in (IEnumerable)jparedes["Pared"])
			{
				Pared tmpPared = new Pared();
				int codigo = Convert.ToInt32(jpared["codigo"]);
				int up_r, up_g, up_b, down_r, down_g, down_b;
				up_r = Convert.ToInt32(jpared["up_r"]);
				up_g = Convert.ToInt32(jpared["up_g"]);
				up_b = Convert.ToInt32(jpared["up_b"]);
				// Channels arrive as 0–255 ints and are scaled to Unity's 0–1 range with full
				// alpha; for example, 128 gives 128/255f ≈ 0.502.
				tmpPared.up = new Color(up_r/255f, up_g/255f, up_b/255f, 1);
				down_r = Convert.ToInt32(jpared["down_r"]);
				down_g = Convert.ToInt32(jpared["down_g"]);
				down_b = Convert.ToInt32(jpared["down_b"]);
				tmpPared.down = new Color(down_r/255f, down_g/255f, down_b/255f, 1);
				paredes[codigo] = tmpPared;
			}
			// save is false when the data already came from local storage, as in getMueblesLocal,
			// so the cache is not rewritten with itself.
			if(save) localSaveParedes();
		}
		// This runs outside the OK check, so loadParedesIniciales(null) is reached on every call,
		// even when the payload is rejected.
		loadParedesIniciales(null);
	}

	public virtual void loadCategorias(Dictionary<string,object> json, bool save)
	{
		if((json["end"] as string) == "OK" && json.ContainsKey ("Categorias"))
		{
			muebles_categorias.Clear();
			Dictionary<string, object> jcategorias = (Dictionary<string, object>)json ["Categorias"];

			foreach (Dictionary<string, object> jcategoria in (IEnumerable)jcategorias["Categoria"])
			{
				Categoria tmp = new Categoria();
				int codigo = Convert.ToInt32(jcategoria["codigo"]);
				tmp.nombre = (string)jcategoria["nombre"];
				tmp.grupo = Convert.ToInt32(jcategoria["grupo"]);
				muebles_categorias[codigo] = tmp;
			}
			if(save) localSaveCategorias();
		}
		// Like the walls, loadCategoriasIniciales(null) runs whether or not the payload was
		// accepted.
		loadCategoriasIniciales(null);
	}

	public virtual IEnumerator loadMueblesDB(Dictionary<string,object> json, bool save)
	{
		while(loading_mueblesDB) yield return null;
		loading_mueblesDB = true;
		int contador;
		if((json["end"] as string) == "OK" && json.ContainsKey ("mueblesDB"))
		{
			mueblesDB.Clear();
			Dictionary<string, object> jmuebles = (Dictionary<string, object>)json ["mueblesDB"];

			contador = 0;
			foreach (Dictionary<string, object> jmueble in (IEnumerable)jmuebles["muebles"]) 
			{
				Mueble tmpMueble = new Mueble ();
				tmpMueble.mueble = Convert.ToInt32(jmueble ["codmue"]);
				tmpMueble.nombre = (string)jmueble ["nombre"];
				tmpMueble.tipo = (string)jmueble ["tipo"];
				tmpMueble.precio = Convert.ToSingle(jmueble ["precio"]);
				if(jmueble.ContainsKey("posZ")) tmpMueble.posZ = Convert.ToSingle(jmueble["posZ"]);
				string premium_string = (string)jmueble ["premium"];
				// When use_weibo is set, any premium value other than "N" is replaced by a fixed
				// identifier string.
				if(FacebookUnityPlugin.use_weibo && premium_string != "N") premium_string = "com.melvifen.jetbee.inapp.007";
				tmpMueble.premium = premium_string;
				tmpMueble.puntuacion = Convert.ToInt32(jmueble ["puntuacion"]);
				tmpMueble.color = (string)jmueble ["color"];
				tmpMueble.categoria = Convert.ToInt32(jmueble ["categoria"]);
				tmpMueble.coleccion = (string)jmueble ["coleccion"];
				tmpMueble.imagen = (string)jmueble ["imagen"];
				tmpMueble.atlas = (string)jmueble ["atlas"];
				tmpMueble.atlas_inventario = (string)jmueble ["invatlas"];
				tmpMueble.scale = new Vector3 (Convert.ToSingle(jmueble ["escX"]), Convert.ToSingle(jmueble ["escY"]), Convert.ToSingle(jmueble ["escZ"]));
				tmpMueble.tamano = Convert.ToInt32(jmueble ["tamano"]);
				tmpMueble.numcol = Convert.ToInt32(jmueble ["numcol"]);
				// The array length comes from numcol, so colisiones must hold at most numcol
				// entries or index i runs past the end; fewer entries leave trailing null slots.
				tmpMueble.colisiones = new Colision[Convert.ToInt32(jmueble ["numcol"])];
				int i = 0;
				foreach (Dictionary<string, object> colision in (IEnumerable)jmueble["colisiones"])
				{
					tmpMueble.colisiones[i] = new Colision();
					tmpMueble.colisiones[i].tipo = (string)colision["tipo"];
					// Only the string "S" gives true; any other value, or a non-string, gives
					// false.
					tmpMueble.colisiones[i].chkcol = (colision["chkcol"] as string) == "S";
					tmpMueble.colisiones[i].pos.x = Convert.ToSingle(colision["posX"]);
					tmpMueble.colisiones[i].pos.y = Convert.ToSingle(colision["posY"]);
					tmpMueble.colisiones[i].pos.z = Convert.ToSingle(colision["posZ"]);

					// "B" entries read a size vector and "C" entries read radius, height and
					// direje; any other type keeps only its position.
					if((colision["tipo"] as string) == "B")
					{
						tmpMueble.colisiones[i].size.x = Convert.ToSingle(colision["sizeX"]);
						tmpMueble.colisiones[i].size.y = Convert.ToSingle(colision["sizeY"]);
						tmpMueble.colisiones[i].size.z = Convert.ToSingle(colision["sizeZ"]);
					}
					else if((colision["tipo"] as string) == "C")
					{
						tmpMueble.colisiones[i].radius = Convert.ToSingle(colision["radius"]);
						tmpMueble.colisiones[i].height = Convert.ToSingle(colision["height"]);
						tmpMueble.colisiones[i].direje = Convert.ToInt32(colision["direje"]);
					}
					i++;

				}
				mueblesDB[tmpMueble.mueble] = tmpMueble;
				contador++;
				// Pauses one frame after every 20 items; for example, 45 items pause twice, which
				// spreads the parsing over several frames.
				if(contador%20 == 0) yield return null;
			}
			if(save) localSaveMueblesDB();
		}
		
		contador = 0;
		// This pass runs even for a rejected payload and calls SlowIsMuebleInLocal on every cached
		// entry. It yields only when the count is a multiple of 5 and that item's code is at least
		// 1267, so lower codes are checked without pauses.
		foreach (Mueble mueble in mueblesDB.Values)
		{
			SlowIsMuebleInLocal(mueble.mueble);
			contador++;
			if(contador%5 == 0 && mueble.mueble >= 1267)
				yield return null;
		}
		// loadMueblesDBIniciales starts as a separate coroutine that is not awaited, and the flag
		// is cleared right after it starts.
		StartCoroutine( loadMueblesDBIniciales(null) );
		loading_mueblesDB = false;
	}

    public virtual void getMueblesLocal()
	{
		string contenido = getLocalInfo ("Muebles");
		// loadMueblesDB runs only up to its first yield before the following loaders run, so the
		// other sections load while the furniture database keeps filling over later frames.
		StartCoroutine( loadMueblesDB (jsonToString (contenido), false) );
		contenido = getLocalInfo ("MueblesCat");
		loadCategorias(jsonToString (contenido), false);
		contenido = getLocalInfo ("MueblesPar");
		loadParedes (jsonToString (contenido), false);
		contenido = getLocalInfo ("Casa");
		loadCasa (jsonToString (contenido), false);
		contenido = getLocalInfo ("MueblesInv");
		loadMueblesInv (jsonToString (contenido));
		contenido = getLocalInfo ("MueblesPos");
		loadMueblesPos (jsonToString (contenido));
		contenido = null;
	}

    public virtual void getMueblesServer()
    {
		// Without connectivity nothing is requested; otherwise the three request names go to
		// callWebService as one batch under "Casa".
		if (tieneInternet(false)) 
		{
			UnityScript.Lang.Array jdata = new UnityScript.Lang.Array();
			jdata.Push("getCasa");
			jdata.Push("getMueblesInv");
			jdata.Push("getMueblesPos");
			StartCoroutine(callWebService(jdata, "Casa"));
		}

	} 
	
	public virtual void loadAmigos(Dictionary<string,object> json)
	{
		if((json["end"] as string) == "OK") 
		{
			if(json.ContainsKey("listadoAmigos"))
			{
				// The list is cleared before Status is checked, so a non-OK status leaves amigos
				// empty.
				amigos.Clear();
				Dictionary<string,object> jamigos = (Dictionary<string,object>) json["listadoAmigos"];
				if((jamigos["Status"] as string) == "OK") 
				{
					foreach (Dictionary<string, object> jamigo in (IEnumerable)jamigos["amigos"]) 
					{
						Amigo tmp_amigo = new Amigo ();
						tmp_amigo.codigo = Convert.ToInt32(jamigo ["codigo"]);
						tmp_amigo.nombre = (string)jamigo ["nombre"];
						tmp_amigo.facebook = (string)jamigo ["facebook"];
						tmp_amigo.gamecenter = (string)jamigo["gamecenter"];
						tmp_amigo.deseo_regalo = (string)jamigo["deseo_regalo"];
						amigos.Push (tmp_amigo);
					}
				}
			}
			if(json.ContainsKey("heartsfreelimit"))
			{
				DateTime tmp_freelimit = new DateTime ();
				// An unparsable date is ignored, and a parsed date replaces the stored limit only
				// if none is stored or it is later, so this method only ever moves the limit
				// forward.
				if (DateTime.TryParse ((string)json ["heartsfreelimit"], out tmp_freelimit))
				{
					if (usuario.hearts_unlimited_time == null || 
						tmp_freelimit > usuario.hearts_unlimited_time)
						usuario.hearts_unlimited_time = tmp_freelimit;
				}
			}
		}
	}
	
	public virtual Amigo getAmigoByCodigo(int codigo)
	{
		// Returns the first matching friend, or null when no code matches.
		foreach(Amigo amigo in amigos )
		{
			if(amigo.codigo == codigo)
				return amigo;
		}
		return null;
	}
	
	public virtual Amigo getAmigoByFacebookId(string facebook_id)
	{
		// Plain equality on the facebook string; the first match wins, and null comes back when
		// none match.
		foreach(Amigo a in amigos)
		{
			if(a.facebook == facebook_id)
					return a;
		}
		return null;
	}
	
	public virtual void loadVecinos(Dictionary<string,object> json)
	{
		if((json["end"] as string) == "OK") 
		{
			if(json.ContainsKey("mueblesPos") )
			{
				muebles_vecino.Clear();
				Dictionary<string, object> jmuebles = (Dictionary<string, object>)json ["mueblesPos"];
				foreach (Dictionary<string, object> jmueble in (IEnumerable)jmuebles["muebles"])
				{
					MueblePos tmpMueble = new MueblePos ();
					tmpMueble.mueble = Convert.ToInt32(jmueble["codmue"]);
					tmpMueble.pos = new Vector3(Convert.ToSingle(jmueble["posX"]),Convert.ToSingle(jmueble["posY"]),Convert.ToSingle(jmueble["posZ"]));
					tmpMueble.piso = Convert.ToInt32(jmueble["piso"]);
					muebles_vecino.Add(tmpMueble);
				}
			}
			
			if(json.ContainsKey("casa") )
			{
				Dictionary<string, object> jcasa = (Dictionary<string, object>)json["casa"];
				casa_vecino.Clear ();
				// Each wall entry is converted to an int before it is pushed.
				foreach(object pared in (IEnumerable)jcasa["paredes"]) casa_vecino.push(Convert.ToInt32(pared));
			}
			
			if(json.ContainsKey("Visitas") )
			{
				Dictionary<string,object> jvisitas = null;
				jvisitas = (Dictionary<string, object>)json["Visitas"];
				// The visit count from Visitas goes straight to the house-friends achievement
				// check.
				checkAchievementsHouseFriends(Convert.ToInt32(jvisitas["numVisitas"]));
			}
			
			((homeMouse)Camera.main.GetComponent("homeMouse")).recompensa = ((json ["obtenerPremio"] as string) == "S");
			((homeMouse)Camera.main.GetComponent("homeMouse")).votar = ((json ["votarcasa"] as string) == "S");
			
		}
	}

	public virtual void localSaveMueblesInv()
	{
		string texto = null;
		texto = "{";
		texto = texto + "\"mueblesInv\":{";
		texto = texto + "\"nummue\":" + muebles_inventario.Count;
		texto = texto + ",\"muebles\":[";
		// Every object except the last is followed by a comma. Two items give
		// [{"codmue":5,"unidades":1},{"codmue":8,"unidades":2}], and an empty inventory gives [].
		for(int i=0; i<muebles_inventario.Count; i++)
		{
			texto = texto + "{";
			texto = texto + "\"codmue\":" + ((MuebleInv)muebles_inventario[i]).mueble;
			texto = texto + ",\"unidades\":" + ((MuebleInv)muebles_inventario[i]).unidades;
			texto = texto + "}" + (i == muebles_inventario.Count-1?"":",");
		}
		texto = texto + "]";
		texto = texto + ",\"Status\":\"OK\"";
		texto = texto + "}";
		// "end":"OK" and the "mueblesInv" wrapper let loadMueblesInv accept this text when
		// getMueblesLocal reads it back.
		texto = texto + ",\"end\":\"OK\"";
		texto = texto + "}";
		setLocalInfo ("MueblesInv", texto, false);
	}
}
