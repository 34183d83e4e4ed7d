/*
 * Loads trail and body asset bundles from the persistent data folder or from Resources, caches
 * their thumbnail and name images as PNG files, and copies numeric field values from custom body
 * and trail prefabs onto a player. Trail loading is serialized through GetRequestedTrailAsset. It
 * waits while requesting_trailasset is non-empty or last_cached_trail_asset still holds a live
 * bundle, then hands its result out through last_cached_trail_asset. Callers must read that field
 * and then clear it or destroy the bundle before another trail request can proceed. The file also
 * checks whether trails, specials and muebles are present locally, counting missing ones in
 * DLCpendientes. It downloads wallpapers one at a time, guarded by dolwnloadingWallpaper.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Reflection;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Hand-off slot written by GetRequestedTrailAsset. While it holds a live bundle, every later
	/// trail request waits in its loop.
	/// </summary>
	public AssetBundle last_cached_trail_asset;
	/// <summary>
	/// Holds the bundles for "trail_basic_turbo" and "trail_basic_smoke", keyed by id, so those two
	/// are reused instead of being loaded again.
	/// </summary>
	public Hashtable cached_trail_assets = new Hashtable();
	/// <summary>
	/// Id of the custom trail whose bundle is currently held in usuario.trail_asset.
	/// </summary>
	public string user_trail_asset_cached = string.Empty;
	/// <summary>
	/// Non-empty while GetRequestedTrailAsset is resolving a bundle, and acts as a simple lock
	/// between coroutines.
	/// </summary>
	public string requesting_trailasset = string.Empty;
	/// <summary>
	/// Two image base names. CreateBodiesAndTrailsResourcesFromAssetBundles overwrites them with
	/// the body names first and the trail names afterwards, so after a run they hold the trail
	/// names.
	/// </summary>
	public string[] imgString = new string[2];
	/// <summary>
	/// True while one DownloadWallpaper coroutine is past its wait loop; others spin until it turns
	/// false.
	/// </summary>
	public bool dolwnloadingWallpaper;
	/// <summary>
	/// Ids added by DownloadWallpaper after the image has been saved and set.
	/// </summary>
	public ArrayList downloadedWallpapers = new ArrayList();

	public static void MutantSetActiveRecursively(GameObject obj, bool value)
	{
		obj.SetActiveRecursively(value);
	}

	/// <summary>
	/// Sets ob's x scale to width and divides each direct child's x scale by the ratio new/old.
	/// Example: old x 2, width 4 gives ratio 2, so a child with x 1 becomes 0.5. A null or
	/// destroyed ob is ignored.
	/// </summary>
	public static void MutantCorrectAspectRatioChildren(Transform ob, float width)
	{
		if (ob)
		{
			float old_scale = ob.localScale.x;
			ob.localScale = new Vector3(width, ob.localScale.y, ob.localScale.z);
			foreach (Transform child in ob)
			{
				child.localScale = new Vector3(child.localScale.x / (ob.localScale.x / old_scale), child.localScale.y, child.localScale.z);
			}
		}
	}

	/// <summary>
	/// For every custom body and then every custom trail, loads its bundle and writes both images
	/// as PNG under persistentDataPath/asset_bundles/&lt;bodies or
	/// trails&gt;/folder_version/&lt;id&gt;_&lt;image&gt;.png. The bundle is then unloaded and
	/// destroyed. An entry whose bundle cannot be loaded is skipped.
	/// </summary>
	public IEnumerator CreateBodiesAndTrailsResourcesFromAssetBundles()
	{
		imgString[0] = "p_custombee_thumb";
		imgString[1] = "name_custombee";
		object file_cache_img = null;
		Texture2D loaded_customimg = null;

		foreach (CustomInfo cust_Info in custom_bodies_list)
		{
			AssetBundle bee_asset = null;
			yield return StartCoroutine_Auto(GetRequestedBodyAsset(cust_Info.id_name));
			bee_asset = last_cached_body_asset;
			loaded_customimg = null;
			if ((bool)bee_asset)
			{
				string[] img_names = imgString;
				for (int i = 0; i < img_names.Length; i++)
				{
					loaded_customimg = null;
					// Tries the language variant first, e.g. "p_custombee_thumb_" plus idioma, and
					// falls back to the unsuffixed name when that texture is absent.
					loaded_customimg = (Texture2D)bee_asset.Load(img_names[i] + "_" + idioma, typeof(Texture2D));
					if (!(bool)loaded_customimg)
					{
						loaded_customimg = (Texture2D)bee_asset.Load(img_names[i], typeof(Texture2D));
					}
					file_cache_img = new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/bodies/").Append(folder_version).Append("/").Append(cust_Info.id_name).Append("_")
						.Append(img_names[i])
						.Append(".png")
						.ToString();
					object file_cache_img2 = file_cache_img;
					if (!(file_cache_img2 is string))
					{
						file_cache_img2 = RuntimeServices.Coerce(file_cache_img2, typeof(string));
					}
					// An existing PNG is never overwritten, so only images missing from the cache
					// are written.
					if (!File.Exists((string)file_cache_img2))
					{
						Directory.CreateDirectory(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/bodies/").Append(folder_version).Append("/")
							.ToString());
						File.WriteAllBytes(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/bodies/").Append(folder_version).Append("/")
							.Append(cust_Info.id_name)
							.Append("_")
							.Append(img_names[i])
							.Append(".png")
							.ToString(), loaded_customimg.EncodeToPNG());
					}
				}
				// Unload(false) frees the bundle but keeps textures already loaded from it alive.
				bee_asset.Unload(false);
				UnityEngine.Object.Destroy(bee_asset);
			}
		}
		imgString[0] = "trail_thumb";
		imgString[1] = "trail_name_thumb";
		foreach (CustomInfo cust_Info in custom_trails_list)
		{
			AssetBundle trail_asset = null;
			yield return StartCoroutine_Auto(GetRequestedTrailAsset(cust_Info.id_name));
			// The handle is taken without nulling last_cached_trail_asset. The Destroy below makes
			// it compare equal to null under Unity's null check, which lets the next trail request
			// pass its wait loop.
			trail_asset = last_cached_trail_asset;
			if ((bool)trail_asset)
			{
				string[] imgs = imgString;
				for (int j = 0; j < imgs.Length; j++)
				{
					string i = imgs[j];
					loaded_customimg = null;
					loaded_customimg = (Texture2D)trail_asset.Load(i + "_" + idioma, typeof(Texture2D));
					if (!(bool)loaded_customimg)
					{
						loaded_customimg = (Texture2D)trail_asset.Load(i, typeof(Texture2D));
					}
					file_cache_img = new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(folder_version).Append("/").Append(cust_Info.id_name).Append("_")
						.Append(i)
						.Append(".png")
						.ToString();
					object file_cache_img3 = file_cache_img;
					if (!(file_cache_img3 is string))
					{
						file_cache_img3 = RuntimeServices.Coerce(file_cache_img3, typeof(string));
					}
					if (!File.Exists((string)file_cache_img3))
					{
						Directory.CreateDirectory(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(folder_version).Append("/")
							.ToString());
						File.WriteAllBytes(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(folder_version).Append("/")
							.Append(cust_Info.id_name)
							.Append("_")
							.Append(i)
							.Append(".png")
							.ToString(), loaded_customimg.EncodeToPNG());
					}
				}
				trail_asset.Unload(false);
				UnityEngine.Object.Destroy(trail_asset);
			}
		}
	}

	/// <summary>
	/// Checks every custom trail without stopping at the first miss. DLCpendientes is incremented
	/// once per missing trail and is never reset here. Returns false if any trail is missing.
	/// </summary>
	public bool HasAllTrailsInLocal()
	{
		bool result = true;
		IEnumerator enumerator = custom_trails_list.GetEnumerator();
		CustomInfo cust_Info;
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is CustomInfo))
			{
				current = RuntimeServices.Coerce(current, typeof(CustomInfo));
			}
			cust_Info = (CustomInfo)current;
			if (!IsTrailInLocal(cust_Info.id_name))
			{
				result = false;
				DLCpendientes++;
			}
		}
		// Frees the TextAssets that IsTrailInLocal pulled in while probing Resources.
		Resources.UnloadUnusedAssets();
		return result;
	}

	/// <summary>
	/// Looks in three places in order: the downloaded file &lt;id&gt;_bundle.unity3d under the
	/// trails folder, then a TextAsset "&lt;id&gt;_bundle" under BeesAndroid/bee_trails/, then any
	/// TextAsset inside the folder BeesAndroid/bee_trails/&lt;id&gt;.
	/// </summary>
	public bool IsTrailInLocal(string id)
	{
		bool result;
		if (File.Exists(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(folder_version).Append("/").Append(id)
			.Append("_bundle.unity3d")
			.ToString()))
		{
			result = true;
		}
		else
		{
			TextAsset bundle_bytes = (TextAsset)Resources.Load(new StringBuilder().Append("Bees").Append("Android").Append("/bee_trails/")
				.Append(id)
				.Append("_bundle")
				.ToString(), typeof(TextAsset));
			if (bundle_bytes != null)
			{
				result = true;
			}
			else
			{
				// LoadAll loads every TextAsset in that folder only to count them; one or more
				// counts as present.
				int num = Resources.LoadAll(new StringBuilder().Append("Bees").Append("Android").Append("/bee_trails/")
					.Append(id)
					.ToString(), typeof(TextAsset)).Length;
				result = num > 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Loads the trail and then decides who keeps it. The two basic trails are stored in
	/// cached_trail_assets, and the user's own trail stays in usuario.trail_asset. Any other bundle
	/// is unloaded. Nulling last_cached_trail_asset at the end releases the hand-off so waiting
	/// requests continue.
	/// </summary>
	public IEnumerator CacheUserTrailAsset(string request_id)
	{
		yield return StartCoroutine_Auto(GetRequestedTrailAsset(request_id));
		if (request_id == "trail_basic_turbo" || request_id == "trail_basic_smoke")
		{
			cached_trail_assets[request_id] = last_cached_trail_asset;
		}
		else if (request_id != usuario.custom_trail && (bool)last_cached_trail_asset)
		{
			last_cached_trail_asset.Unload(false);
		}
		last_cached_trail_asset = null;
	}

	/// <summary>
	/// Resolves a bundle in this order: usuario.trail_asset when it caches this id, then
	/// cached_trail_assets, then the downloaded file read through WWW, then a Resources TextAsset
	/// turned into a bundle with CreateFromMemory. The result, or null when nothing is found, is
	/// left in last_cached_trail_asset.
	/// </summary>
	public IEnumerator GetRequestedTrailAsset(string request_id)
	{
		AssetBundle trail_asset = null;
		// Lets only one load run at a time, and makes each new load wait until the previous result
		// has been taken.
		while (requesting_trailasset != string.Empty || last_cached_trail_asset != null)
		{
			yield return null;
		}
		requesting_trailasset = request_id;
		// When the user has switched custom trail, the old bundle is unloaded and destroyed first,
		// so only one user trail bundle is held.
		if (request_id == usuario.custom_trail && user_trail_asset_cached != usuario.custom_trail)
		{
			if ((bool)usuario.trail_asset)
			{
				usuario.trail_asset.Unload(false);
				UnityEngine.Object.Destroy(usuario.trail_asset);
				usuario.trail_asset = null;
			}
			user_trail_asset_cached = usuario.custom_trail;
		}
		if ((bool)usuario.trail_asset && user_trail_asset_cached == request_id)
		{
			trail_asset = usuario.trail_asset;
		}
		if (!(bool)trail_asset && cached_trail_assets.Contains(request_id))
		{
			object cached = cached_trail_assets[request_id];
			if (!(cached is AssetBundle))
			{
				cached = RuntimeServices.Coerce(cached, typeof(AssetBundle));
			}
			trail_asset = (AssetBundle)cached;
		}
		if (!(bool)trail_asset)
		{
			string file_bundle = new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(folder_version).Append("/")
				.Append(request_id)
				.Append("_bundle.unity3d")
				.ToString();
			if (File.Exists(file_bundle))
			{
				WWW www = new WWW(new StringBuilder().Append("file:///").Append(file_bundle).ToString());
				yield return www;
				// Checked again after the yield; if usuario.trail_asset now holds this id's
				// bundle, that bundle is used instead of the new one.
				if (user_trail_asset_cached == request_id && (bool)usuario.trail_asset)
				{
					trail_asset = usuario.trail_asset;
				}
				else
				{
					trail_asset = www.assetBundle;
				}
			}
			if (!(bool)trail_asset)
			{
				TextAsset bundle_bytes = (TextAsset)Resources.Load(new StringBuilder().Append("Bees").Append("Android").Append("/bee_trails/")
					.Append(request_id)
					.Append("_bundle")
					.ToString(), typeof(TextAsset));
				if ((bool)bundle_bytes)
				{
					// Builds the bundle from the raw bytes stored as a TextAsset.
					AssetBundleCreateRequest wait = AssetBundle.CreateFromMemory(bundle_bytes.bytes);
					yield return wait;
					if (user_trail_asset_cached == request_id && (bool)usuario.trail_asset)
					{
						trail_asset = usuario.trail_asset;
					}
					else
					{
						trail_asset = wait.assetBundle;
					}
				}
			}
		}
		last_cached_trail_asset = trail_asset;
		// Keeping the user's trail in usuario.trail_asset lets later requests for it skip loading.
		if (request_id == usuario.custom_trail)
		{
			user_trail_asset_cached = usuario.custom_trail;
			usuario.trail_asset = last_cached_trail_asset;
		}
		if (request_id == "trail_basic_turbo" || request_id == "trail_basic_smoke")
		{
			cached_trail_assets[request_id] = last_cached_trail_asset;
		}
		// Releases the lock only. last_cached_trail_asset still blocks the next request until the
		// caller clears it.
		requesting_trailasset = string.Empty;
	}

	/// <summary>
	/// Loads the trail's thumbnail image into last_loaded_customimg.
	/// </summary>
	public IEnumerator RequestTrailThumb(string request_id)
	{
		yield return StartCoroutine_Auto(RequestTrailImg(request_id, "trail_thumb"));
	}

	/// <summary>
	/// Loads the trail's name image into last_loaded_customimg.
	/// </summary>
	public IEnumerator RequestTrailName(string request_id)
	{
		yield return StartCoroutine_Auto(RequestTrailImg(request_id, "trail_name_thumb"));
	}

	/// <summary>
	/// First reads the cached PNG, e.g. id "x" with "trail_thumb" gives
	/// folder_version/x_trail_thumb.png under the trails folder. On a WWW error it loads the
	/// bundle, takes the texture, writes the PNG cache and unloads the bundle. With no bundle it
	/// falls back to Resources "Bees/bee_trails/&lt;id&gt;/&lt;img&gt;". The result, possibly null,
	/// lands in last_loaded_customimg.
	/// </summary>
	public IEnumerator RequestTrailImg(string request_id, string request_img)
	{
		string cached_name = new StringBuilder().Append(folder_version).Append("/").Append(request_id)
			.Append("_")
			.Append(request_img)
			.Append(".png")
			.ToString();
		WWW www = new WWW(new StringBuilder().Append("file:///").Append(Application.persistentDataPath).Append("/asset_bundles/trails/")
			.Append(cached_name)
			.ToString());
		yield return www;
		if (www != null && string.IsNullOrEmpty(www.error))
		{
			last_loaded_customimg = www.texture;
		}
		else
		{
			yield return StartCoroutine_Auto(GetRequestedTrailAsset(request_id));
			AssetBundle trail_asset = last_cached_trail_asset;
			if ((bool)trail_asset)
			{
				last_loaded_customimg = (Texture2D)trail_asset.Load(request_img, typeof(Texture2D));
				string file_cache_img = new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(cached_name).ToString();
				if (!File.Exists(file_cache_img))
				{
					Directory.CreateDirectory(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(folder_version).Append("/")
						.ToString());
					File.WriteAllBytes(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/trails/").Append(cached_name).ToString(), last_loaded_customimg.EncodeToPNG());
				}
				// Unload(false) keeps last_loaded_customimg usable. Nulling
				// last_cached_trail_asset releases waiting trail requests.
				trail_asset.Unload(false);
				last_cached_trail_asset = null;
				UnityEngine.Object.Destroy(trail_asset);
			}
			else
			{
				last_loaded_customimg = (Texture2D)Resources.Load(new StringBuilder().Append("Bees/bee_trails/").Append(request_id).Append("/")
					.Append(request_img)
					.ToString(), typeof(Texture2D));
			}
		}
	}
	
	/// <summary>
	/// Loads the "CustomPlayer" prefab from the body bundle and from the trail bundle, and passes
	/// their Player components to CustomizePlayer. The trail bundle is then always unloaded and
	/// destroyed. The body bundle is kept when it is the user's cached body,
	/// user_body_asset_cached.
	/// </summary>
	public IEnumerator RequestCustomizePlayer(Player bee_player)
	{
		GameObject custom_player_body = null;
		GameObject custom_player_trail = null;
		yield return StartCoroutine_Auto(GetRequestedBodyAsset(bee_player.player_body));
		AssetBundle bee_asset = last_cached_body_asset;
		if ((bool)bee_asset)
		{
			custom_player_body = (GameObject)bee_asset.Load("CustomPlayer");
		}
		yield return StartCoroutine_Auto(GetRequestedTrailAsset(bee_player.player_trail));
		AssetBundle trail_asset = last_cached_trail_asset;
		if ((bool)trail_asset)
		{
			custom_player_trail = (GameObject)trail_asset.Load("CustomPlayer");
		}
		if ((bool)custom_player_body || (bool)custom_player_trail)
		{
			Player body_p = (custom_player_body == null) ? null : ((Player)custom_player_body.GetComponent(typeof(Player))) as Player;
			Player trail_p = (custom_player_trail == null) ? null : ((Player)custom_player_trail.GetComponent(typeof(Player))) as Player;
			CustomizePlayer(body_p, trail_p, bee_player);
			custom_player_body = null;
			custom_player_trail = null;
		}
		if ((bool)trail_asset)
		{
			// Cleared before unloading so that queued trail requests can proceed.
			last_cached_trail_asset = null;
			trail_asset.Unload(false);
			UnityEngine.Object.Destroy(trail_asset);
		}
		if ((bool)bee_asset && bee_player.player_body != user_body_asset_cached)
		{
			bee_asset.Unload(false);
			UnityEngine.Object.Destroy(bee_asset);
		}
		bee_asset = null;
	}

	/// <summary>
	/// For each public field of bee_player not named in CustomBeePropBlacklist, copies the
	/// same-named field from the trail prefab and then the body prefab. A value is copied only when
	/// IsValidNumericType accepts it and it differs from the player's original value. Both
	/// comparisons use that original, so the body wins when both qualify. Example: player 5, trail
	/// 6, body 5 gives 6; with body 7 the result is 7. The same is then done for the PowerUpManager
	/// components.
	/// </summary>
	public void CustomizePlayer(Player custom_body, Player custom_trail, Player bee_player)
	{
		FieldInfo[] fields = bee_player.GetType().GetFields();
		FieldInfo field_info;
		foreach (FieldInfo field_info2 in fields)
		{
			if (!CustomBeePropBlacklist.Contains(field_info2.Name))
			{
				object current_value = field_info2.GetValue(bee_player);
				// A field that is missing on the prefab's type yields null, and that source is
				// skipped for this name.
				field_info = ((!(custom_trail == null)) ? ((object)custom_trail).GetType().GetField(field_info2.Name) : null);
				if (field_info != null)
				{
					if (IsValidNumericType(field_info, custom_trail))
					{
						if (!object.Equals(field_info.GetValue(custom_trail), current_value))
						{
							field_info2.SetValue(bee_player, field_info.GetValue(custom_trail));
						}
					}
				}
				FieldInfo field_info3 = (!(custom_body == null)) ? ((object)custom_body).GetType().GetField(field_info2.Name) : null;
				if (field_info3 != null && IsValidNumericType(field_info3, custom_body) && !object.Equals(field_info3.GetValue(custom_body), current_value))
				{
					field_info2.SetValue(bee_player, field_info3.GetValue(custom_body));
				}
			}
		}
		// bee_player must carry a PowerUpManager, since its fields are read unconditionally.
		PowerUpManager bee_pum = (PowerUpManager)bee_player.GetComponent(typeof(PowerUpManager));
		fields = bee_pum.GetType().GetFields();
		foreach (FieldInfo fi in fields)
		{
			if (!CustomBeePropBlacklist.Contains(fi.Name))
			{
				object current_value = fi.GetValue(bee_pum);
				// The prefab's PowerUpManager is null when the prefab or the component is absent,
				// and that source is then skipped.
				PowerUpManager t_pum = ((!(custom_trail == null)) ? ((PowerUpManager)custom_trail.GetComponent(typeof(PowerUpManager))) : null);
				field_info = ((!(t_pum == null)) ? ((object)t_pum).GetType().GetField(fi.Name) : null);
				if (field_info != null)
				{
					if (IsValidNumericType(field_info, t_pum))
					{
						if (!object.Equals(field_info.GetValue(t_pum), current_value))
						{
							fi.SetValue(bee_pum, field_info.GetValue(t_pum));
						}
					}
				}
				PowerUpManager b_pum = (PowerUpManager)((custom_body == null) ? ((object)null) : custom_body.GetComponent(typeof(PowerUpManager)));
				field_info = ((b_pum == null) ? null : ((object)b_pum).GetType().GetField(fi.Name));
				if (field_info != null)
				{
					if (IsValidNumericType(field_info, b_pum))
					{
						if (!object.Equals(field_info.GetValue(b_pum), current_value))
						{
							fi.SetValue(bee_pum, field_info.GetValue(b_pum));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Accepts a field only if its current value on obj is a number that is not negative. Integer,
	/// floating and decimal types are unboxed as float and must not be below 0, so NaN also passes.
	/// A Vector3 is accepted unless all three components are negative, e.g. (-1, 2, -3) passes and
	/// (-1, -1, -1) fails. Every other type returns false.
	/// </summary>
	public static bool IsValidNumericType(FieldInfo _field, object obj)
	{
		Type t = _field.FieldType;
		bool result;
		if (object.Equals(t, null))
		{
			result = false;
		}
		else if (object.Equals(t, typeof(Vector3)))
		{
			Vector3 vec = (Vector3)_field.GetValue(obj);
			result = !(vec.x < 0);
			if (!result)
			{
				result = !(vec.y < 0);
			}
			if (!result)
			{
				result = !(vec.z < 0);
			}
		}
		else
		{
			TypeCode type_code = Type.GetTypeCode(t);
			switch (type_code)
			{
			case TypeCode.Byte:
			case TypeCode.Decimal:
			case TypeCode.Double:
			case TypeCode.Int16:
			case TypeCode.Int32:
			case TypeCode.Int64:
			case TypeCode.SByte:
			case TypeCode.Single:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
			case TypeCode.UInt64:
				{
					float value = RuntimeServices.UnboxSingle(_field.GetValue(obj));
					result = !(value < 0);
					break;
				}
			default:
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Looks first in Resources at "wallpapers/s_item_&lt;id&gt;", then reads
	/// persistentDataPath/asset_bundles/specials/s_item_&lt;id&gt;.png. The texture ends up in
	/// last_loaded_customimg.
	/// </summary>
	public IEnumerator RequestWallpaperThumb(string request_id)
	{
		Texture2D asset = (Texture2D)Resources.Load(new StringBuilder().Append("wallpapers/s_item_").Append(request_id).ToString(), typeof(Texture2D));
		if ((bool)asset)
		{
			last_loaded_customimg = asset;
		}
		else
		{
			WWW www = new WWW(new StringBuilder().Append("file:///").Append(Application.persistentDataPath).Append("/asset_bundles/specials/s_item_")
				.Append(request_id)
				.Append(".png")
				.ToString());
			yield return www;
			last_loaded_customimg = www.texture;
		}
	}

	/// <summary>
	/// Only specials with a value above 0 count as pending when absent, so entries valued at 0 or
	/// less never lower the result or raise DLCpendientes.
	/// </summary>
	public bool HasAllSpecialsInLocal()
	{
		bool result = true;
		IEnumerator enumerator = custom_specials_list.GetEnumerator();
		CustomInfo cust_Info;
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is CustomInfo))
			{
				current = RuntimeServices.Coerce(current, typeof(CustomInfo));
			}
			cust_Info = (CustomInfo)current;
			if (!IsWallpaperInLocal(cust_Info.id_name))
			{
				if (!((float)cust_Info.value <= 0f))
				{
					DLCpendientes++;
					result = false;
				}
			}
		}
		Resources.UnloadUnusedAssets();
		return result;
	}

	/// <summary>
	/// Checks the downloaded PNG first, then a texture in Resources under "wallpapers/".
	/// </summary>
	public bool IsWallpaperInLocal(string id)
	{
		int result;
		if (File.Exists(new StringBuilder().Append(Application.persistentDataPath).Append("/asset_bundles/specials/s_item_")
			.Append(id)
			.Append(".png")
			.ToString()))
		{
			result = 1;
		}
		else
		{
			Texture2D bundle_bytes = (Texture2D)Resources.Load(new StringBuilder().Append("wallpapers/s_item_").Append(id).ToString(), typeof(Texture2D));
			result = (((bool)bundle_bytes) ? 1 : 0);
		}
		return result != 0;
	}

	/// <summary>
	/// Matches only ids that DownloadWallpaper added after a completed save in this session.
	/// </summary>
	public bool IsWallpaperDownloaded(int id)
	{
		return downloadedWallpapers.Contains(
			UnityBuiltins.parseInt(id)
		);
	}

	/// <summary>
	/// With permission, waits for any running download, then fetches url_download_server plus
	/// "asset_bundles/specials/&lt;id_name&gt;.png", where id indexes custom_specials_list. The
	/// image is re-encoded as PNG, saved and set as wallpaper, and the id is recorded once
	/// WallpaperInterface.finish is true. The sold and download buttons next to item are then
	/// toggled. Without permission, a popup is shown.
	/// </summary>
	public IEnumerator DownloadWallpaper(int id, GameObject item)
	{
		if (WallpaperInterface.havePermisions())
		{
			while (dolwnloadingWallpaper)
			{
				yield return null;
			}
			dolwnloadingWallpaper = true;
			WallpaperInterface.error = false;
			WWW www = new WWW(new StringBuilder().Append(url_download_server).Append("asset_bundles/specials/")
				.Append((custom_specials_list[id] as CustomInfo).id_name)
				.Append(".png")
				.ToString());
			// peticionesActivas and LoadingScreen.current_www expose the pending request only
			// while the yield is in progress.
			peticionesActivas++;
			LoadingScreen.current_www = www;
			yield return www;
			LoadingScreen.current_www = null;
			peticionesActivas--;
			if (www != null && string.IsNullOrEmpty(www.error))
			{
				byte[] data = www.texture.EncodeToPNG();
				WallpaperInterface.havePermisions();
				WallpaperInterface.SaveImage(data, data.Length);
				WallpaperInterface.SetWallpaper(data, data.Length);
				www = null;
				data = null;
				// The id is recorded only after the wallpaper side reports finished.
				while (!WallpaperInterface.finish)
				{
					yield return null;
				}
				downloadedWallpapers.Add(id);
				yield return Resources.UnloadUnusedAssets();
			}
			else if (www != null && !string.IsNullOrEmpty(www.error))
			{
				// Any WWW error marks there_is_internet false and flags the failure for the button
				// logic below.
				there_is_internet = false;
				WallpaperInterface.error = true;
			}
			dolwnloadingWallpaper = false;
			// On error or missing permission the download button is shown and the sold button
			// hidden; on success the reverse. Paths starting with "../" address the item's
			// siblings.
			if (WallpaperInterface.error || !WallpaperInterface.havePermisions())
			{
				if ((bool)item)
				{
					MutantSetActiveRecursively(item.transform.FindChild("../market_bt_sold").gameObject, false);
					MutantSetActiveRecursively(item.transform.FindChild("../market_bt_download").gameObject, true);
				}
			}
			else if ((bool)item)
			{
				MutantSetActiveRecursively(item.transform.FindChild("../market_bt_sold").gameObject, true);
				MutantSetActiveRecursively(item.transform.FindChild("../market_bt_download").gameObject, false);
			}
		}
		// Runs whether or not a download took place, so the popup also appears when permission is
		// missing from the start.
		if (!WallpaperInterface.havePermisions())
		{
			NotificationPopup new_popup = (NotificationPopup)((GameObject)Instantiate((GameObject)Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup));
			new_popup.name = "NotPermisionsNotificationPopup";
			new_popup.ChangeHeader("n_header_attention", 1);
			new_popup.ChangeImage("n_illust_atencion");
			new_popup.AddButton("m_btext_accept", delegate
			{
				// The popup is found by the name assigned above when the accept button is pressed.
				Destroy(GameObject.Find("NotPermisionsNotificationPopup"));
			}, 0, false);
			new_popup.AddText("Please, activate permissions to access the camera\nin order to start downloading the image.");
			new_popup.RepositionNotification(false);
		}
	}

	public Texture2D GetLastLoadedMueble()
	{
		return last_loaded_mueble;
	}

	/// <summary>
	/// Walks every entry of mueblesDB and skips precached ones. Each mueble missing locally
	/// increments DLCpendientes and makes the result false. DLCatlas_pendientes is left empty.
	/// </summary>
	public bool HasAllMueblesInLocal()
	{
		ArrayList loaded_atlas = new ArrayList();
		DLCatlas_pendientes.Clear();
		bool result = true;
		foreach (object value in mueblesDB.Values)
		{
			object entry = value;
			if (!(entry is Mueble))
			{
				entry = RuntimeServices.Coerce(entry, typeof(Mueble));
			}
			Mueble mueble = (Mueble)entry;
			if ((bool)IsMueblePrecached(mueble.mueble))
			{
				continue;
			}
			if (!IsMuebleInLocal(mueble.mueble))
			{
				result = false;
				DLCpendientes++;
				continue;
			}
			if (!loaded_atlas.Contains(mueble.atlas))
			{
				loaded_atlas.Add(mueble.atlas);
			}
			if (!loaded_atlas.Contains(mueble.atlas_inventario))
			{
				loaded_atlas.Add(mueble.atlas_inventario);
			}
		}
		DLCatlas_pendientes.Clear();
		return result;
	}
}
