/*
 * Downloads streamed asset bundles (scenes, race levels, infinite-mode levels and cup content
 * files) from url_download_server into versioned folders under Application.persistentDataPath, and
 * builds shop icons. Every download coroutine follows the same sequence: skip files already
 * present, count the request in peticionesActivas, expose the WWW to LoadingScreen.current_www,
 * yield until it finishes, then either write the bytes or clear there_is_internet and call
 * DownloadError. After a download that did not stop the loop, unused assets are unloaded and
 * DLCinstalados grows. folder_version must be set before any of these run, because it forms both
 * the local path and the server path.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Counts bundles that are handled: each finished download, plus each file already on disk in
	/// the race and infinite-mode loops. Cup content files found locally are skipped without
	/// counting.
	/// </summary>
	public int DLCinstalados;
	/// <summary>
	/// Path segment shared by local folders and server URLs; the empty default puts files straight
	/// under the parent folder.
	/// </summary>
	public string folder_version = string.Empty;

	/// <summary>
	/// Downloads a single scene bundle. It has no loop and no break, so the unload and the
	/// DLCinstalados increment run after a failed request as well as a successful one.
	/// </summary>
	IEnumerator RequestFile( string name )
	{
		// Created before the check so that File.WriteAllBytes below always has an existing
		// directory.
		Directory.CreateDirectory( Application.persistentDataPath + "/asset_bundles/scenes/" + folder_version + "/" );
	
		if ( !IsSceneInLocal( name ) )
		{
			string __archivo = Application.persistentDataPath + "/asset_bundles/scenes/" + folder_version + "/Streamed-" + name + ".unity3d";
        	WWW www = new WWW( url_download_server + "asset_bundles_android/" + folder_version + "/scenes/Streamed-" + name + ".unity3d" );
			peticionesActivas++;
			// Exposed for the duration of the request and cleared right after it, so LoadingScreen
			// only ever sees a live request.
			LoadingScreen.current_www = www;
		    yield return www;
		    LoadingScreen.current_www = null;
			peticionesActivas--;
		    if ( www != null && string.IsNullOrEmpty(www.error) )
		    {
				File.WriteAllBytes(__archivo, www.bytes);
			}
			else if ( www != null && !string.IsNullOrEmpty(www.error) )
			{
				there_is_internet = false;
				DownloadError();
			}
			www = null;
			yield return Resources.UnloadUnusedAssets();
			DLCinstalados ++;
		}
	}
	
	/// <summary>
	/// Fetches the three difficulty variants (0 to 2) of one infinite-mode cup. The file name uses
	/// cup+1, so cup 0 with dif_int 1 gives "Streamed-World-1-" + difficultyString[1] + ".unity3d".
	/// </summary>
	IEnumerator requestInfModCup( int cup )
	{
		Directory.CreateDirectory( Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito" );
		
		for( int dif_int = 0; dif_int <= 2; dif_int++ )
		{
			if ( !IsRaceInfModInLocal( cup, dif_int ) )
			{
				string __archivo = Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito/Streamed-World-" + (cup+1) + "-" + difficultyString[dif_int] + ".unity3d";
				// A file already on disk is counted as installed without a request.
				if ( File.Exists(__archivo) ) { DLCinstalados ++; continue; }
	        	WWW www = new WWW( url_download_server + "asset_bundles_android/" + folder_version + "/levels/Streamed-World-" + (cup+1) + "-" + difficultyString[dif_int] + ".unity3d" );
				peticionesActivas++;
				LoadingScreen.current_www = www;
			    yield return www;
			    LoadingScreen.current_www = null;
				peticionesActivas--;
			    if ( www != null && string.IsNullOrEmpty(www.error) )
			    {
					File.WriteAllBytes(__archivo, www.bytes);
				}
				else if ( www != null && !string.IsNullOrEmpty(www.error) )
				{
					there_is_internet = false;
					DownloadError();
					// Stops the remaining difficulties of this cup after the first failure.
					break;
				}
				www = null;
				yield return Resources.UnloadUnusedAssets();
				DLCinstalados ++;
			}
		}
	}
	
	/// <summary>
	/// Fetches each race of a cup and then its extra content files. Unlike the infinite-mode names,
	/// the cup index is used unchanged and races start at 1: cup 2 with three races gives
	/// Streamed-Nivel-2-1 through Streamed-Nivel-2-3.
	/// </summary>
	IEnumerator requestCup( int cup )
	{
		Directory.CreateDirectory( Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/cup_content" );
		Directory.CreateDirectory( Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/" );
		
		int __max_races = jetbee_cups[cup].races.Length;
		for( int race_num = 1; race_num <= __max_races; race_num++ )
		{
			if ( !IsRaceInLocal( cup, race_num ) )
			{
				string __archivo = Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/Streamed-Nivel-" + cup + "-" + race_num + ".unity3d";
				if ( File.Exists(__archivo) ) { DLCinstalados ++; continue; }
	        	WWW www = new WWW( url_download_server + "asset_bundles_android/" + folder_version + "/levels/Streamed-Nivel-" + cup + "-" + race_num + ".unity3d" );
				peticionesActivas++;
				LoadingScreen.current_www = www;
			    yield return www;
			    LoadingScreen.current_www = null;
				peticionesActivas--;
			    if ( www != null && string.IsNullOrEmpty(www.error) )
			    {
					File.WriteAllBytes(__archivo, www.bytes);
				}
				else if ( www != null && !string.IsNullOrEmpty(www.error) )
				{
					there_is_internet = false;
					DownloadError();
					break;
				}
				www = null;
				yield return Resources.UnloadUnusedAssets();
				DLCinstalados ++;
			}
		}
		// Comma-separated list. "a.unity3d,,b" splits into three entries, and the empty middle one
		// is skipped below.
		string[] __fileNames = jetbee_cups[cup].cup_content_dl.Split(',');
		
		for ( int i = 0; i < __fileNames.Length; i++ )
		{
			if ( __fileNames[ i ] == "" )
			{
				continue;
			}
			if ( IsCupContentFileInLocal ( __fileNames[ i ] ) )
			{
				continue;
			}
			string __archivo = Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/cup_content/" + __fileNames[ i ];
			WWW www = new WWW( url_download_server + "asset_bundles_android/" + folder_version + "/levels/cup_content/" + __fileNames[ i ] );
			peticionesActivas++;
			LoadingScreen.current_www = www;
		    yield return www;
		    LoadingScreen.current_www = null;
			peticionesActivas--;
		    if ( www != null && string.IsNullOrEmpty(www.error) )
		    {
				File.WriteAllBytes(__archivo, www.bytes);
			}
			else if ( www != null && !string.IsNullOrEmpty(www.error) )
			{
				there_is_internet = false;
				DownloadError();
				break;
			}
			www = null;
			yield return Resources.UnloadUnusedAssets();
			DLCinstalados ++;
		}
	}

	/// <summary>
	/// Reuses the slot's first child when its name already equals iconName. Otherwise it replaces
	/// that child with a freshly loaded prefab, falling back to the gift icon, and gives up if
	/// neither loads.
	/// </summary>
	public IEnumerator getMarketContent( Transform icon_slot, ShopItemInfo shop_item )
	{
		if ( icon_slot.childCount <= 0 || icon_slot.GetChild(0).name != shop_item.iconName )
		{
			// Destroy takes effect at the end of the frame, so the old child is still under the
			// slot when the new icon is added.
			if ( icon_slot.childCount > 0 ) Destroy( icon_slot.GetChild( 0 ).gameObject );
			UnityEngine.Object __iconPref = Resources.Load("MainMenu/MarketIcons/" + shop_item.iconName);
			if ( !__iconPref ) __iconPref = Resources.Load("MainMenu/MarketIcons/market_icon_gift");
			if ( !__iconPref ) yield break;
		
			GameObject __iconObj = Instantiate( __iconPref ) as GameObject;
			__iconObj.name = shop_item.iconName;
			__iconObj.transform.parent = icon_slot;
			__iconObj.transform.localPosition = Vector3.zero;

			if ( shop_item.category == ShopItemCategories.Furniture )
			{
				// The request coroutine is awaited first; the texture is then read back through
				// GetLastLoadedMueble rather than returned by the coroutine.
				yield return StartCoroutine( RequestMueble( shop_item.shopId - 2000, true ) );
				__iconObj.renderer.material.mainTexture = GetLastLoadedMueble();
			}
			else if ( shop_item.category == ShopItemCategories.Custom )
			{
				Texture2D __tx = null;
				// Ids of 20000 and above take the trail thumbnail; lower ids take the body
				// thumbnail.
				if ( shop_item.shopId >= 20000 )
				{
					yield return StartCoroutine( RequestTrailThumb( shop_item.iconName ) );
					__tx = GetLastLoadedCustom();
				}
				else
				{
					yield return StartCoroutine( RequestBodyThumb( shop_item.iconName ) );
					__tx = GetLastLoadedCustom();
				}
				if(__tx != null)
					__iconObj.renderer.material.mainTexture = __tx;
				else
				{
					// With no thumbnail, the icon keeps its prefab texture and only the x scale of
					// the parent slot is changed.
					Vector3 __scale = __iconObj.transform.parent.localScale;
					__scale.x = 2.34375f;
					__iconObj.transform.parent.localScale = __scale;
				}
			}
			else if ( shop_item.category == ShopItemCategories.Extra && shop_item.shopId < 40000 )
			{
				yield return StartCoroutine( RequestWallpaperThumb( shop_item.iconName ) );

				__iconObj.renderer.material.mainTexture = GetLastLoadedCustom();
				__iconObj.transform.localScale = Vector3.one;
			}
		}
	}
	
	/// <summary>
	/// Reads the "ExtraCups" local info and downloads one InfiniteCup bundle per listed cup that is
	/// not yet local. A codigo of "3" gives InfiniteCup-4.unity3d.
	/// </summary>
	IEnumerator requestInfModExtra()
	{
		Directory.CreateDirectory( Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito/" );
		Dictionary<string,object> __origval =  LocalInfo.jsonToString( getLocalInfo("ExtraCups") );
		// Anything other than "OK" skips all downloads. A missing "end" key makes the dictionary
		// indexer throw.
		if ( object.Equals( __origval["end"], "OK" ) )
		{
			Dictionary<string,object> __copas = __origval["listadoCopas"] as Dictionary<string,object>;
			foreach( Dictionary<string,object> __copa in __copas["copasInfinitas"] as IEnumerable )
			{
				// int.Parse throws if codigo is not numeric text, which ends the coroutine.
				int cup = int.Parse( __copa["codigo"].ToString() );
				if ( IsCupInfModInLocal( cup ) )
				{
					continue;
				}

				string file = "InfiniteCup-" + (cup+1) + ".unity3d";
				string __relative_path_file = Application.persistentDataPath + "/asset_bundles/Niveles/" + folder_version + "/ModoInfinito/" + file;
				if ( File.Exists(__relative_path_file) ) { DLCinstalados ++; continue; }

	        	WWW www = new WWW( url_download_server + "asset_bundles_android/" + folder_version + "/levels/" + file );
				peticionesActivas++;
				LoadingScreen.current_www = www;
			    yield return www;
			    LoadingScreen.current_www = null;
				peticionesActivas--;
			    if ( www != null && string.IsNullOrEmpty(www.error) )
			    {
					File.WriteAllBytes(__relative_path_file, www.bytes);
				}
				else if ( www != null && !string.IsNullOrEmpty(www.error) )
				{
					there_is_internet = false;
					DownloadError();
					break;
				}
				www = null;
				yield return Resources.UnloadUnusedAssets();
				DLCinstalados ++;
			}
		}
	}
}
