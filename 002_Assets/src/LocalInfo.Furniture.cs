/*
 * Resolves furniture images and atlases, from bundled resources and streaming assets, from the
 * persistent-data cache, or by download from url_download_server, and it parses the customs list.
 * mueblesDB maps an int id to a Mueble whose imagen, atlas and atlas_inventario names build every
 * path. RequestMueble loads a single image, falling back to DownloadCompleteMueble and retrying.
 * CortarMueble fetches an atlas through ObtainMuebleAtlas when its files are absent, then cuts one
 * sprite out and caches it as a PNG. Coroutines cannot return values, so they hand the loaded
 * texture back through last_loaded_mueble.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using System.IO;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Keyed by int furniture id, holding Mueble objects; most methods cast the entry without
	/// checking the key exists.
	/// </summary>
	public Hashtable mueblesDB = new Hashtable();
	/// <summary>
	/// Atlas names found missing on disk by IsAtlasInLocal, each added at most once.
	/// </summary>
	public ArrayList DLCatlas_pendientes = new ArrayList();
	/// <summary>
	/// Output slot for coroutines: the last image loaded or cut when load_in_last_loaded is true,
	/// read by callers after the coroutine ends.
	/// </summary>
	public Texture2D last_loaded_mueble;
	/// <summary>
	/// DownloadCompleteMueble waits until muebles_downloading is no greater than this before
	/// starting.
	/// </summary>
	public int max_muebles_download;
	/// <summary>
	/// Joined directly to "asset_bundles/...", so it must end with a path separator.
	/// </summary>
	public string url_download_server = string.Empty;
	public UnityScript.Lang.Array custom_bodies_list = new UnityScript.Lang.Array();

	/// <summary>
	/// Looks in Resources under CargaInicial/retina for the thumbnail path, then a second thumbnail
	/// variant, then the full image path; it returns null if none exist.
	/// </summary>
	public virtual Texture2D IsMueblePrecached(int mueble_id)
	{
		string mueble_name = (mueblesDB[mueble_id] as Mueble).imagen;
		string file_inv = "/img/muebles_inv/"+mueble_name;
		string file = "/img/muebles/"+mueble_name;
		
		// Resources.Load takes paths without extensions, so the last four characters are cut, e.g.
		// "/img/muebles_inv/a.png" becomes "/img/muebles_inv/a".
		Texture2D local_loaded_mueble = Resources.Load("CargaInicial/retina" + file_inv.Substring(0, file_inv.Length-4), typeof(Texture2D)) as Texture2D;
		if(!local_loaded_mueble)
			local_loaded_mueble = Resources.Load("CargaInicial/retina" + file_inv.Substring(0, file.Length-4), typeof(Texture2D)) as Texture2D;
		if(!local_loaded_mueble)
			local_loaded_mueble = Resources.Load("CargaInicial/retina" + file.Substring(0, file.Length-4), typeof(Texture2D)) as Texture2D;
		return local_loaded_mueble;
	}
	
	public virtual bool IsMuebleInLocal(int mueble_id)
	{
		// Unknown ids count as not local instead of throwing.
		return mueblesDB.ContainsKey(mueble_id) ? IsMuebleInLocal(mueblesDB[mueble_id] as Mueble) : false;
	}
	
	public virtual bool IsMuebleInLocal(Mueble mueble_info)
	{
		return mueble_info.isLocal;
	}
	
	/// <summary>
	/// Computes the isLocal flag cached on the Mueble, which IsMuebleInLocal later only reads, so
	/// this must run before that flag is trusted.
	/// </summary>
	public virtual void SlowIsMuebleInLocal(int codmueble)
	{
		var isLocal = false;
		
		// Ids below 1267 are flagged local without touching the file system.
		if(codmueble<1267)
			(mueblesDB[codmueble] as Mueble).isLocal = true;
		else
		{
			var request_name = (mueblesDB[codmueble] as Mueble).imagen;
			
			string precached_file = Path.Combine(Application.streamingAssetsPath, "RawPrecachedMuebles");
			precached_file = Path.Combine(precached_file, "muebles_inv");
			precached_file = Path.Combine(precached_file, request_name);
			
			string cortado_file = Path.Combine(Application.streamingAssetsPath, "RawPrecachedMuebles");
			cortado_file = Path.Combine(cortado_file, "muebles");
			cortado_file = Path.Combine(cortado_file, request_name);
			
			if(!isLocal)
			{
				// Both the full image and the thumbnail must exist for the item to count as
				// present.
				isLocal = File.Exists(cortado_file) && File.Exists(precached_file);
			}
			
			var asset_name = "/img/muebles_inv/"+request_name;
			var assetName = "/img/muebles/"+request_name;
			
			if(!isLocal)
			{
				// Second source: the persistent-data cache that DownloadCompleteMueble and
				// CortarMueble write to.
				isLocal = File.Exists(Application.persistentDataPath + asset_name) && File.Exists(Application.persistentDataPath + assetName);
			}
			
			(mueblesDB[codmueble] as Mueble).isLocal = isLocal;
		}
	}
	
	/// <summary>
	/// Returns true when both atlas files (.json and .png) exist for both the room and inventory
	/// atlas, and queues every missing atlas name in DLCatlas_pendientes.
	/// </summary>
	public virtual bool IsAtlasInLocal(int mueble_id)
	{
		// Comprobar atlas
		var atlasCargado = false;
		
		var request_atlas = (mueblesDB[mueble_id] as Mueble).atlas;
		var inv_atlas = (mueblesDB[mueble_id] as Mueble).atlas_inventario;
		
		// When both names are already queued, the method returns true without checking the disk.
		if(DLCatlas_pendientes.Contains(request_atlas) && DLCatlas_pendientes.Contains(inv_atlas))
			atlasCargado = true;
		
		if(!atlasCargado)
		{
			// Assumed present until one of the four file checks below fails.
			atlasCargado = true;
			
			var filename = Application.persistentDataPath+"/atlas/muebles/"+request_atlas;
			if(!File.Exists(filename+".json")||!File.Exists(filename+".png"))
			{
				atlasCargado = false;
				if(!DLCatlas_pendientes.Contains((request_atlas)))
					DLCatlas_pendientes.Add(request_atlas);
			}
			
			filename = Application.persistentDataPath+"/atlas/muebles_inv/"+inv_atlas;
			if(!File.Exists(filename+".json")||!File.Exists(filename+".png"))
			{
				atlasCargado = false;
				if(!DLCatlas_pendientes.Contains(inv_atlas))
					DLCatlas_pendientes.Add(inv_atlas);
			}
		}
		
		return atlasCargado;
	}
	
	public virtual IEnumerator RequestMueble(int request_id, bool bIsThumb)
	{
		// Defaults load_in_last_loaded to true, so the result lands in last_loaded_mueble.
		yield return StartCoroutine(RequestMueble(request_id, bIsThumb, true));
	}
	
	/// <summary>
	/// Tries streaming assets, then the persistent cache, then a download followed by a recursive
	/// retry; bIsThumb selects the muebles_inv folder over muebles.
	/// </summary>
	public virtual IEnumerator RequestMueble(int request_id, bool bIsThumb, bool load_in_last_loaded)
	{
		string request_name = null;
		Texture2D local_loaded_mueble = null;
		var assetName = "NOFILE";
		
		
		if(mueblesDB.Contains(request_id))
		{
			request_name = (mueblesDB[request_id] as Mueble).imagen;
			assetName = (!bIsThumb ? "/img/muebles/" : "/img/muebles_inv/")+request_name;
		}
		
		// Primero buscar en precached
		string precached_file = Path.Combine(Application.streamingAssetsPath, "RawPrecachedMuebles");
		precached_file = Path.Combine(precached_file, "muebles" + (bIsThumb ? "_inv" : ""));
		precached_file = Path.Combine(precached_file, request_name);
		
		WWW www;
		
		// On platforms where streamingAssetsPath is a URL rather than a file path, File cannot
		// read it, so the file is fetched through WWW instead.
		if(precached_file.Contains("://"))
		{
			www = new WWW(precached_file);
			yield return www;
			
			local_loaded_mueble = string.IsNullOrEmpty(www.error) ? www.texture : null;
			
			if(load_in_last_loaded && local_loaded_mueble)
				last_loaded_mueble = local_loaded_mueble;
		}
		else if(File.Exists(precached_file))
		{
			// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image.
			local_loaded_mueble = new Texture2D(1, 1);
			local_loaded_mueble.LoadImage(File.ReadAllBytes(precached_file));
			
			if(load_in_last_loaded)
				last_loaded_mueble = local_loaded_mueble;
		}
		
		if(local_loaded_mueble == null)
		{
			var file = Application.persistentDataPath+assetName;
			// assetName stays "NOFILE" for unknown ids, so this request fails and the download
			// branch runs.
			www = new WWW("file:///"+file);
			yield return www;
			
			if(www != null && string.IsNullOrEmpty(www.error))
			{
				local_loaded_mueble = www.texture;
				if(load_in_last_loaded)
					last_loaded_mueble = local_loaded_mueble;
			}
			
			if(!local_loaded_mueble)
			{
				// After the download the method retries only if the file now exists, so a failed
				// download ends without recursing again.
				yield return StartCoroutine(DownloadCompleteMueble(mueblesDB[request_id] as Mueble));
				if(File.Exists(file))
					yield return StartCoroutine(RequestMueble(request_id, bIsThumb, load_in_last_loaded));
			}
		}
	}
	
	// Rellenar un atlas a partir de su bundle. Se guardará en caché y se actualizará bajo demanda*
	public virtual IEnumerator ObtainMuebleAtlas(int request_id)
	{
		// Downloads the room and inventory atlas (.json and .png) for a furniture id when absent
		// from the cache, tracking in-flight requests in peticionesActivas and exposing each
		// through LoadingScreen.current_www.
		System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/atlas/muebles/");
		System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/atlas/muebles_inv/");
		string file = "NOFILE";
		if(mueblesDB.Contains(request_id))
			file = Application.persistentDataPath+"/atlas/muebles/"+(mueblesDB[request_id] as Mueble).atlas;
		WWW www;
		if(!File.Exists(file+".json")||!File.Exists(file+".png"))
		{
			www = new WWW(url_download_server+"asset_bundles/muebles_atlas/"+(mueblesDB[request_id] as Mueble).atlas+".json");
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			if(www != null && string.IsNullOrEmpty(www.error))
				File.WriteAllText(file+".json", www.text);
			else
				there_is_internet = false;
			peticionesActivas--;
			
			www = new WWW(url_download_server+"asset_bundles/muebles_atlas/"+(mueblesDB[request_id] as Mueble).atlas+".png");
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			if(www != null && string.IsNullOrEmpty(www.error))
				File.WriteAllBytes(file+".png", www.texture.EncodeToPNG());
			else if(www != null && !string.IsNullOrEmpty(www.error))
				there_is_internet = false;
			peticionesActivas--;
			
			// Counted once per atlas whose download was attempted, whether or not it succeeded.
			DLCinstalados++;
		}

		yield return Resources.UnloadUnusedAssets();
		
		file = Application.persistentDataPath+"/atlas/muebles_inv/"+(mueblesDB[request_id] as Mueble).atlas_inventario;
		
		if(!File.Exists(file+".json")||!File.Exists(file+".png"))
		{
			www = new WWW(url_download_server+"asset_bundles/muebles_atlas/"+(mueblesDB[request_id] as Mueble).atlas_inventario+".json");
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			if(www != null && string.IsNullOrEmpty(www.error))
				File.WriteAllText(file+".json", www.text);
			else
				there_is_internet = false;
			peticionesActivas--;
			
			www = new WWW(url_download_server+"asset_bundles/muebles_atlas/"+(mueblesDB[request_id] as Mueble).atlas_inventario+".png");
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			if(www != null && string.IsNullOrEmpty(www.error))
				File.WriteAllBytes(file+".png", www.texture.EncodeToPNG());
			else if(www != null && !string.IsNullOrEmpty(www.error))
				there_is_internet = false;
			peticionesActivas--;
			
			DLCinstalados++;
		}
		
		yield return Resources.UnloadUnusedAssets();
	}

	public virtual IEnumerator CortarMueble(int mueble_id, bool bIsThumb)
	{
		yield return StartCoroutine(CortarMueble(mueble_id, bIsThumb, true));
	}
	// Cortar un mueble del atlas y guardarlo en caché
	public virtual IEnumerator CortarMueble(int mueble_id, bool bIsThumb, bool load_in_last_loaded)
	{
		string mueble_name = null;
		
		string file = "NOFILE";
		if(mueblesDB.Contains(mueble_id))
		{
			mueble_name = (mueblesDB[mueble_id] as Mueble).imagen;
			
			var atlas_name = (!bIsThumb ? (mueblesDB[mueble_id] as Mueble).atlas : (mueblesDB[mueble_id] as Mueble).atlas_inventario);
			file = Application.persistentDataPath+"/atlas"+(!bIsThumb ? "/muebles/" : "/muebles_inv/")+atlas_name;
		}
		
		if(!System.IO.File.Exists(file+".json")||!System.IO.File.Exists(file+".png"))
			yield return StartCoroutine(ObtainMuebleAtlas(mueble_id));
		
		// If the atlas download failed and no .json exists, nothing is cut and last_loaded_mueble
		// is left unchanged.
		if(System.IO.File.Exists(file+".json"))
		{
			Dictionary<string, object> json = null;
			WWW www = new WWW("file:///"+file+".json");
			yield return www;
			json = jsonToString(www.text);
			
			Dictionary<string, object> jmeta = json["meta"] as Dictionary<string, object>;
			
			// The atlas size is taken from the meta block and is needed to flip y coordinates
			// below.
			Vector2 atlasSize = new Vector2(System.Convert.ToSingle((jmeta["size"] as Dictionary<string, object>)["w"]), System.Convert.ToSingle((jmeta["size"] as Dictionary<string, object>)["h"]));
			
			
			
			www = new WWW("file:///"+file+".png");
			
			yield return www;
			
			Texture2D atlas_img = www.texture;
			
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/img/muebles_inv/");
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/img/muebles/");
			
			Dictionary<string, object> jframes = json["frames"] as Dictionary<string, object>;
			var jimg = jframes[mueble_name] as Dictionary<string, object>;
			var dest_filename = (!bIsThumb ? "/img/muebles/" : "/img/muebles_inv/")+mueble_name;
			file = Application.persistentDataPath+dest_filename;
			
			
			Dictionary<string, object> frame = jimg["frame"] as Dictionary<string, object>;
			Dictionary<string, object> spriteSourceSize = jimg["spriteSourceSize"] as Dictionary<string, object>;
			Dictionary<string, object> sourceSize = jimg["sourceSize"] as Dictionary<string, object>;
			
			Vector2 corteDesde = new Vector2(System.Convert.ToSingle(frame["x"]), System.Convert.ToSingle(frame["y"]));
			Vector2 corteHasta;
			// A rotated sprite is stored turned in the atlas, so the region read spans frame h by
			// frame w.
			if(System.Convert.ToBoolean(jimg["rotated"]))
				corteHasta = new Vector2(System.Convert.ToSingle(frame["h"]), System.Convert.ToSingle(frame["w"]));
			else
				corteHasta = new Vector2(System.Convert.ToSingle(frame["w"]), System.Convert.ToSingle(frame["h"]));
			
			// The JSON counts y from the top while Unity textures count from the bottom: atlas
			// height 1024, frame y 100, height 50 gives 1024-100-50 = 874.
			corteDesde.y = atlasSize.y - corteDesde.y - corteHasta.y;
			
			// Trimmed sprites had transparent margins removed; spriteSourceSize gives where the
			// kept pixels sit inside the untrimmed image.
			Vector2 finalPosition = System.Convert.ToBoolean(jimg["trimmed"]) ? new Vector2(System.Convert.ToSingle(spriteSourceSize["x"]), System.Convert.ToSingle(spriteSourceSize["y"])) : new Vector2(0, 0);
			Vector2 imgsize = new Vector2(System.Convert.ToSingle(spriteSourceSize["w"]), System.Convert.ToSingle(spriteSourceSize["h"]));
			Vector2 finalSize = new Vector2(System.Convert.ToSingle(sourceSize["w"]), System.Convert.ToSingle(sourceSize["h"]));
			
			// Same top-to-bottom flip inside the output: source height 80, offset 10, kept height
			// 50 gives 80-(10+50) = 20.
			finalPosition.y = (finalSize.y - (finalPosition.y+imgsize.y));
			
			bool rotated = System.Convert.ToBoolean(jimg["rotated"]);
			
			
			Texture2D salida = new Texture2D((int)finalSize.x, (int)finalSize.y, TextureFormat.ARGB32, false);
			Texture2D origen = atlas_img;
			
			// Every output pixel is cleared to transparent first, so trimmed margins are not left
			// with undefined content.
			for(int y = 0; y < finalSize.y; y++)
			{
				for(int x = 0; x < finalSize.x; x++)
				{
					salida.SetPixel(x, y, new Color(0, 0, 0, 0));
				}
			}
			
			// Cortar y guardar
			for(int y = 0; y < corteHasta.y; y++)
			{
				for(int x = 0; x < corteHasta.x; x++)
				{
					// Unrotated pixels shift by the offset; rotated ones are turned back by
					// mapping source x to destination y and source y to a mirrored destination x.
					salida.SetPixel((int)(rotated==false ? x+finalPosition.x : finalSize.x-(y+finalPosition.x)), (int)(rotated==false ? y+finalPosition.y : x+finalPosition.y), origen.GetPixel((int)(x+corteDesde.x), (int)(y+corteDesde.y)));
				}
			}
			// Apply uploads the pixels set above and must precede using or encoding the texture.
			salida.Apply();
			if(load_in_last_loaded)
				last_loaded_mueble = salida;
			System.IO.File.WriteAllBytes(file, salida.EncodeToPNG());
			
			
			// The atlas texture is destroyed right after cutting, then unused assets are released.
			UnityEngine.Object.Destroy(atlas_img);
			yield return Resources.UnloadUnusedAssets();
		}
	}
	
	public virtual int GetPendingMueblesDownloading()
	{
		return muebles_downloading;
	}

	public virtual IEnumerator DownloadCompleteMueble(Mueble m)
	{
		// Polls once per frame; the download starts once muebles_downloading is at most
		// max_muebles_download.
		while(muebles_downloading>max_muebles_download)
			yield return null;
		
		System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/img/muebles");
		System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/img/muebles_inv");
		
		Debug.Log("Descargando " + m.mueble);
		
		muebles_downloading++;
		var t_mue = Time.realtimeSinceStartup;
		var www_file = url_download_server+"asset_bundles/muebles/"+m.imagen;
		var file = Application.persistentDataPath+"/img/muebles/"+m.imagen;
		var www = new WWW(www_file);
		
		
		var www_file_inv = url_download_server+"asset_bundles/muebles_inventario/"+m.imagen;
		var file_inv = Application.persistentDataPath+"/img/muebles_inv/"+m.imagen;
		// Both requests are created before the first yield, so the full image and the thumbnail
		// download in parallel.
		var www_inv = new WWW(www_file_inv);
		
		yield return www;
		yield return www_inv;
		// Decremented before the files are written, freeing a slot for a waiting caller.
		muebles_downloading--;
		
		var t_file = Time.realtimeSinceStartup;
		if(www != null && string.IsNullOrEmpty(www.error))
			System.IO.File.WriteAllBytes(file, www.bytes);
		else
			DownloadError();
		if(www_inv != null && string.IsNullOrEmpty(www_inv.error))
			System.IO.File.WriteAllBytes(file_inv, www_inv.bytes);
		else
			DownloadError();
		
		// isLocal is set only when both halves succeeded; DLCinstalados is incremented either way.
		if(www != null && string.IsNullOrEmpty(www.error) && www_inv != null && string.IsNullOrEmpty(www_inv.error))
			m.isLocal = true;
		
		Debug.Log("Descargado " + m.mueble);
		DLCinstalados++;
	}

	/// <summary>
	/// Rebuilds the body, trail and special custom lists from a response whose "end" is "OK" and
	/// which has "info"; otherwise the lists are left untouched.
	/// </summary>
	public virtual void loadCustoms(Dictionary<string, object> json, bool save)
	{
		if(json["end"] as string == "OK" && json.ContainsKey("info"))
		{
			this.custom_bodies_list.Clear();
			this.custom_trails_list.Clear();
			this.custom_specials_list.Clear();
			
			Dictionary<string, object> list = json["info"] as Dictionary<string, object>;
			
			object customs = list["customs"];
			
			foreach(object var_custom_info in (IEnumerable)customs)
			{
				var custom_info = var_custom_info as Dictionary<string, object>;
				CustomInfo ci = new CustomInfo();
				ci.id_name = custom_info["id"] as string;
				ci.name = custom_info["name"] as string;
				// Splits on the newline character, so each description line becomes an array
				// element.
				ci.description = (custom_info["description"] as string).Split("\n"[0]);
				ci.value = System.Convert.ToSingle(custom_info["price"]);
				
				// unlock_lvl is optional and is left at its default when absent.
				if(custom_info.ContainsKey("unlock_lvl"))
				{
					ci.unlock_lvl = System.Convert.ToInt32(custom_info["unlock_lvl"]);
				}
				
				// Entries with any other type are parsed and then dropped.
				if(custom_info["type"] as string == "BODY")
				{
					this.custom_bodies_list.Add(ci);
				}
				else if(custom_info["type"] as string == "TRAIL")
				{
					this.custom_trails_list.Add(ci);
				}
				else if(custom_info["type"] as string == "SPECIAL")
				{
					this.custom_specials_list.Add(ci);
				}
			}
		}
		// Saving happens even when the response was rejected and the lists were not changed.
		if(save)
			localSaveCustoms();
	}
}
