/*
 * Coroutines on LocalInfo that download custom bee bodies, trails and special item images from
 * url_download_server into Application.persistentDataPath, and that load body sheets and named
 * body images from a cached asset bundle, a local PNG or Resources. Each generator keeps its
 * arguments and the owning LocalInfo, and each GetEnumerator call returns a new enumerator, so two
 * runs never share progress. Each MoveNext resumes by _state: 1 means finished, and higher numbers
 * mark where the last yield paused. The Missing* walkers start one download coroutine per absent
 * item and wait for it. Downloads raise peticionesActivas and set LoadingScreen.current_www while
 * in flight, and RequestBodyImg treats owner.requesting_bodyimg as a one-at-a-time lock.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
	/// <summary>
	/// Number of WWW downloads started here and not yet resumed. Each download enumerator adds one
	/// just before yielding its WWW and subtracts one on resume, on both the success and the
	/// failure path, so the count returns to zero once every request has finished.
	/// </summary>
	public int peticionesActivas;

	internal sealed partial class DownloadCustomSpecialGenerator : GenericGenerator<WWW>
	{
		internal sealed partial class DownloadCustomSpecialEnumerator : GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			/// <summary>
			/// The first call builds the local PNG path from dsi and, only if no file exists there,
			/// starts the download and pauses in state 2. An existing file ends the coroutine
			/// without a request. If dsi renders as 7, the local path is persistentDataPath +
			/// "/asset_bundles/specials/s_item_7.png" and the URL is url_download_server +
			/// "asset_bundles/specials/s_item_7.png". No slash is inserted after
			/// url_download_server, so its value must end in one.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				// Resumed after the WWW completed. The loading-screen handle and the request count
				// are released before the result is checked, so both are cleared whether the
				// download succeeded or not.
				case 2:
					LoadingScreen.current_www = null;
					dsj.peticionesActivas = dsj.peticionesActivas - 1;
					// The bytes are saved only when a request exists and reports no error. Any
					// other outcome goes to the owner's DownloadError and writes nothing.
					if (dsh != null && string.IsNullOrEmpty(dsh.error))
					{
						System.IO.File.WriteAllBytes(dsg, dsh.bytes);
					}
					else
					{
						dsj.DownloadError();
					}
					break;
				default:
					dsg = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/specials/s_item_"), dsi), ".png");
					if (!System.IO.File.Exists(dsg))
					{
						dsh = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(dsj.url_download_server, "asset_bundles/specials/s_item_"), dsi), ".png"));
						dsj.peticionesActivas = dsj.peticionesActivas + 1;
						LoadingScreen.current_www = dsh;
						return Yield(2, dsh);
					}
					break;
				}
				// Moves to state 1, so any later MoveNext returns false straight from case 1.
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Walks owner.custom_bodies_list and downloads, one at a time, each body that IsBodyInLocal
	/// reports as missing.
	/// </summary>
	[Serializable]
	internal sealed class MissingBodiesGenerator : GenericGenerator<Coroutine>
	{
		internal LocalInfo owner;

		public MissingBodiesGenerator(LocalInfo self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new MissingBodiesEnumerator(owner);
		}

		[Serializable]
		internal sealed class MissingBodiesEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Current list element after conversion to CustomInfo. It is a field so that it
			/// survives across the pauses between MoveNext calls.
			/// </summary>
			internal CustomInfo body;

			/// <summary>
			/// Enumerator over custom_bodies_list. It is created once, on the first call, and later
			/// calls continue it, so a resumed walk picks up after the body it paused on instead of
			/// starting over.
			/// </summary>
			internal System.Collections.IEnumerator bodies;

			internal LocalInfo owner;

			public MissingBodiesEnumerator(LocalInfo self_)
			{
				owner = self_;
			}

			/// <summary>
			/// A missing body starts CustomsBodiesDownload as its own coroutine, and this
			/// enumerator yields that Coroutine, so Unity resumes it only after the download
			/// coroutine has ended. State 2 then adds one to DLCinstalados and falls into the loop
			/// to go on with the next element. This counts finished download coroutines, whether or
			/// not they succeeded. Example: list [a, b, c] with only b missing yields once, raises
			/// DLCinstalados by 1, then ends.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					owner.DLCinstalados = owner.DLCinstalados + 1;
					break;
				default:
					bodies = UnityRuntimeServices.GetEnumerator(owner.custom_bodies_list);
					break;
				}
				while (bodies.MoveNext())
				{
					object current = bodies.Current;
					// List elements are untyped. Anything that is not already a CustomInfo is
					// converted with RuntimeServices.Coerce before its id_name is read.
					body = ((!(current is CustomInfo)) ? ((CustomInfo)RuntimeServices.Coerce(current, typeof(CustomInfo))) : ((CustomInfo)current));
					if (!owner.IsBodyInLocal(body.id_name))
					{
						return Yield(2, owner.StartCoroutine_Auto(owner.CustomsBodiesDownload(body.id_name)));
					}
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Makes sure one body's asset bundle is on disk under owner.folder_version. After a fresh
	/// download it also extracts four thumbnail images with SaveThrumsImg.
	/// </summary>
	[Serializable]
	internal sealed class CustomsBodiesDownloadGenerator : GenericGenerator<object>
	{
		internal string body_id;

		internal LocalInfo owner;

		public CustomsBodiesDownloadGenerator(string id_name, LocalInfo self_)
		{
			body_id = id_name;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new CustomsBodiesDownloadEnumerator(body_id, owner);
		}

		[Serializable]
		internal sealed class CustomsBodiesDownloadEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Directory persistentDataPath/asset_bundles/bodies/&lt;folder_version&gt;/. The
			/// trailing slash lets file_name be appended directly.
			/// </summary>
			internal string folder;

			/// <summary>
			/// The local name is body_id + "_bundle.unity3d", while the remote file is body_id +
			/// ".unity3d", so the two names differ.
			/// </summary>
			internal string file_name;

			internal WWW www;

			internal UnityScript.Lang.Array thumbs;

			internal string body_id;

			internal LocalInfo owner;

			public CustomsBodiesDownloadEnumerator(string id_name, LocalInfo self_)
			{
				body_id = id_name;
				owner = self_;
			}

			/// <summary>
			/// States: the first call creates the folder and starts a download if the bundle is
			/// absent; 2 handles the finished WWW; 3 runs after unused assets are unloaded and
			/// starts thumbnail extraction; 4 resumes when extraction is done; 5 reports an error.
			/// A bundle already on disk ends the coroutine at once, without downloading and without
			/// regenerating thumbnails.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					LoadingScreen.current_www = null;
					owner.peticionesActivas = owner.peticionesActivas - 1;
					// On success the bytes are written and the WWW reference is dropped before
					// waiting on Resources.UnloadUnusedAssets, so the request's memory can be
					// released before thumbnails are built.
					if (www != null && string.IsNullOrEmpty(www.error))
					{
						System.IO.File.WriteAllBytes(RuntimeServices.op_Addition(folder, file_name), www.bytes);
						www = null;
						return Yield(3, Resources.UnloadUnusedAssets());
					}
					// On error the code clears there_is_internet and waits for the unload before
					// DownloadError runs in state 5. A null www matches neither branch and ends
					// the coroutine silently.
					if (www != null && !string.IsNullOrEmpty(www.error))
					{
						owner.there_is_internet = false;
						www = null;
						return Yield(5, Resources.UnloadUnusedAssets());
					}
					break;
				case 3:
					// These four image names are the ones that RequestEndImg, RequestThumbImg,
					// RequestStatusImg and RequestNameImg later ask RequestBodyImg for.
					thumbs = new UnityScript.Lang.Array();
					thumbs.Push("menu_end_bee");
					thumbs.Push("p_custombee_thumb");
					thumbs.Push("m_status_bee");
					thumbs.Push("name_custombee");
					return Yield(4, owner.StartCoroutine_Auto(owner.SaveThrumsImg(folder, file_name, body_id, thumbs)));
				case 4:
					break;
				case 5:
					owner.DownloadError();
					break;
				default:
					// CreateDirectory does nothing if the folder already exists, so calling it on
					// every run is harmless. Example: folder_version "v2" and body_id "queen" give
					// the local file .../asset_bundles/bodies/v2/queen_bundle.unity3d and the URL
					// url_download_server + "asset_bundles_android/v2/bodies/queen.unity3d".
					// Locally the category comes before the version, while remotely it comes
					// after.
					System.IO.Directory.CreateDirectory(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/bodies/"), owner.folder_version), "/"));
					folder = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/bodies/"), owner.folder_version), "/");
					file_name = RuntimeServices.op_Addition(body_id, "_bundle.unity3d");
					if (!System.IO.File.Exists(RuntimeServices.op_Addition(folder, file_name)))
					{
						www = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(owner.url_download_server, "asset_bundles_android/"), owner.folder_version), "/bodies/"), body_id), ".unity3d"));
						owner.peticionesActivas = owner.peticionesActivas + 1;
						LoadingScreen.current_www = www;
						return Yield(2, www);
					}
					break;
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Same walk as MissingBodiesGenerator, but over owner.custom_trails_list, checked with
	/// IsTrailInLocal and fetched with CustomsTrailsDownload.
	/// </summary>
	[Serializable]
	internal sealed class MissingTrailsGenerator : GenericGenerator<Coroutine>
	{
		internal LocalInfo owner;

		public MissingTrailsGenerator(LocalInfo self_)
		{
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new MissingTrailsEnumerator(owner);
		}

		[Serializable]
		internal sealed class MissingTrailsEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal CustomInfo trail;

			internal System.Collections.IEnumerator trails;

			internal LocalInfo owner;

			public MissingTrailsEnumerator(LocalInfo self_)
			{
				owner = self_;
			}

			/// <summary>
			/// Yields one CustomsTrailsDownload coroutine per trail that is not local and adds one
			/// to DLCinstalados after each finishes, whatever its outcome. Trails already present
			/// are skipped without pausing.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					owner.DLCinstalados = owner.DLCinstalados + 1;
					break;
				default:
					trails = UnityRuntimeServices.GetEnumerator(owner.custom_trails_list);
					break;
				}
				while (trails.MoveNext())
				{
					object current = trails.Current;
					trail = ((!(current is CustomInfo)) ? ((CustomInfo)RuntimeServices.Coerce(current, typeof(CustomInfo))) : ((CustomInfo)current));
					if (!owner.IsTrailInLocal(trail.id_name))
					{
						return Yield(2, owner.StartCoroutine_Auto(owner.CustomsTrailsDownload(trail.id_name)));
					}
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Makes sure one trail's asset bundle is on disk under owner.folder_version and, after a fresh
	/// download, extracts its two thumbnail images.
	/// </summary>
	[Serializable]
	internal sealed class CustomsTrailsDownloadGenerator : GenericGenerator<object>
	{
		internal string trail_id;

		internal LocalInfo owner;

		public CustomsTrailsDownloadGenerator(string id_name, LocalInfo self_)
		{
			trail_id = id_name;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new CustomsTrailsDownloadEnumerator(trail_id, owner);
		}

		[Serializable]
		internal sealed class CustomsTrailsDownloadEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal string folder;

			internal string file_name;

			internal WWW www;

			internal UnityScript.Lang.Array thumbs;

			internal string trail_id;

			internal LocalInfo owner;

			public CustomsTrailsDownloadEnumerator(string id_name, LocalInfo self_)
			{
				trail_id = id_name;
				owner = self_;
			}

			/// <summary>
			/// Same state flow as the body download: 2 handles the WWW, 3 extracts thumbnails, 4
			/// finishes, and 5 reports the error. The differences are the trails folders and only
			/// two thumbnail names.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					LoadingScreen.current_www = null;
					owner.peticionesActivas = owner.peticionesActivas - 1;
					if (www != null && string.IsNullOrEmpty(www.error))
					{
						System.IO.File.WriteAllBytes(RuntimeServices.op_Addition(folder, file_name), www.bytes);
						www = null;
						return Yield(3, Resources.UnloadUnusedAssets());
					}
					if (www != null && !string.IsNullOrEmpty(www.error))
					{
						owner.there_is_internet = false;
						www = null;
						return Yield(5, Resources.UnloadUnusedAssets());
					}
					break;
				case 3:
					thumbs = new UnityScript.Lang.Array();
					thumbs.Push("trail_thumb");
					thumbs.Push("trail_name_thumb");
					return Yield(4, owner.StartCoroutine_Auto(owner.SaveThrumsImg(folder, file_name, trail_id, thumbs)));
				case 4:
					break;
				case 5:
					owner.DownloadError();
					break;
				default:
					// Example: folder_version "v2" and trail_id "spark" give the local file
					// .../asset_bundles/trails/v2/spark_bundle.unity3d and the URL
					// url_download_server + "asset_bundles_android/v2/trails/spark.unity3d".
					System.IO.Directory.CreateDirectory(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/trails/"), owner.folder_version), "/"));
					folder = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/trails/"), owner.folder_version), "/");
					file_name = RuntimeServices.op_Addition(trail_id, "_bundle.unity3d");
					if (!System.IO.File.Exists(RuntimeServices.op_Addition(folder, file_name)))
					{
						www = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(owner.url_download_server, "asset_bundles_android/"), owner.folder_version), "/trails/"), trail_id), ".unity3d"));
						owner.peticionesActivas = owner.peticionesActivas + 1;
						LoadingScreen.current_www = www;
						return Yield(2, www);
					}
					break;
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Runs GetRequestedBodyAsset for one id and then decides whether the bundle it produced may
	/// stay loaded.
	/// </summary>
	[Serializable]
	internal sealed class PreloadBodyAssetGenerator : GenericGenerator<Coroutine>
	{
		internal string requested_id;

		internal LocalInfo owner;

		public PreloadBodyAssetGenerator(string request_id, LocalInfo self_)
		{
			requested_id = request_id;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new PreloadBodyAssetEnumerator(requested_id, owner);
		}

		[Serializable]
		internal sealed class PreloadBodyAssetEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal string requested_id;

			internal LocalInfo owner;

			public PreloadBodyAssetEnumerator(string request_id, LocalInfo self_)
			{
				requested_id = request_id;
				owner = self_;
			}

			/// <summary>
			/// After GetRequestedBodyAsset finishes, the bundle in last_cached_body_asset is
			/// unloaded unless the id equals owner.usuario.custom_body. Unload(false) frees the
			/// bundle's file data but keeps assets already loaded from it. The (bool) test is false
			/// for a null or destroyed Unity object, so a missing bundle is skipped.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (requested_id != owner.usuario.custom_body && (bool)owner.last_cached_body_asset)
					{
						owner.last_cached_body_asset.Unload(false);
					}
					break;
				default:
					return Yield(2, owner.StartCoroutine_Auto(owner.GetRequestedBodyAsset(requested_id)));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Fills arrays of TextAsset and Texture2D sheets for one body id, from the body's asset bundle
	/// when one is available and from Resources otherwise.
	/// </summary>
	[Serializable]
	internal sealed class LoadBodySheetsGenerator : GenericGenerator<Coroutine>
	{
		internal string requested_id;

		internal TextAsset[] data_sheets;

		internal Texture2D[] texture_sheets;

		internal LocalInfo owner;

		public LoadBodySheetsGenerator(string request_id, TextAsset[] sheet_data, Texture2D[] sheet_tex, LocalInfo self_)
		{
			requested_id = request_id;
			data_sheets = sheet_data;
			texture_sheets = sheet_tex;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new LoadBodySheetsEnumerator(requested_id, data_sheets, texture_sheets, owner);
		}

		[Serializable]
		internal sealed class LoadBodySheetsEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal AssetBundle bundle;

			internal UnityEngine.Object[] loaded_data;

			internal UnityEngine.Object[] loaded_textures;

			internal int index;

			internal string requested_id;

			internal TextAsset[] data_sheets;

			internal Texture2D[] texture_sheets;

			internal LocalInfo owner;

			public LoadBodySheetsEnumerator(string request_id, TextAsset[] sheet_data, Texture2D[] sheet_tex, LocalInfo self_)
			{
				requested_id = request_id;
				data_sheets = sheet_data;
				texture_sheets = sheet_tex;
				owner = self_;
			}

			/// <summary>
			/// Waits for GetRequestedBodyAsset, then reads every TextAsset and every Texture2D
			/// either from last_cached_body_asset or, when there is no bundle, from Resources
			/// folder Bees/bee_sheets/&lt;id&gt;/. The arrays are sized from the load results, so
			/// an empty source gives zero-length arrays. Example: id "bee3" with no bundle loads
			/// from "Bees/bee_sheets/bee3/".
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					bundle = owner.last_cached_body_asset;
					if ((bool)bundle)
					{
						loaded_data = bundle.LoadAll(typeof(TextAsset));
						loaded_textures = bundle.LoadAll(typeof(Texture2D));
						data_sheets = new TextAsset[loaded_data.Length];
						for (index = 0; index < data_sheets.Length; index++)
						{
							data_sheets[index] = loaded_data[index] as TextAsset;
						}
						texture_sheets = new Texture2D[loaded_textures.Length];
						for (index = 0; index < texture_sheets.Length; index++)
						{
							texture_sheets[index] = loaded_textures[index] as Texture2D;
						}
					}
					else
					{
						loaded_data = Resources.LoadAll(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Bees/bee_sheets/", requested_id), "/"), typeof(TextAsset));
						loaded_textures = Resources.LoadAll(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Bees/bee_sheets/", requested_id), "/"), typeof(Texture2D));
						data_sheets = new TextAsset[loaded_data.Length];
						for (index = 0; index < data_sheets.Length; index++)
						{
							data_sheets[index] = loaded_data[index] as TextAsset;
						}
						texture_sheets = new Texture2D[loaded_textures.Length];
						for (index = 0; index < texture_sheets.Length; index++)
						{
							texture_sheets[index] = loaded_textures[index] as Texture2D;
						}
					}
					// A bundle for any id other than user_body_asset_cached is unloaded and
					// destroyed after reading. Unload(false) keeps the sheets already loaded from
					// it usable.
					if ((bool)bundle && requested_id != owner.user_body_asset_cached)
					{
						bundle.Unload(false);
						UnityEngine.Object.Destroy(bundle);
					}
					break;
				default:
					bundle = null;
					return Yield(2, owner.StartCoroutine_Auto(owner.GetRequestedBodyAsset(requested_id)));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Loads the "p_custombee_thumb" image of a body through RequestBodyImg.
	/// </summary>
	[Serializable]
	internal sealed class RequestThumbImgGenerator : GenericGenerator<Coroutine>
	{
		internal string requested_id;

		internal LocalInfo owner;

		public RequestThumbImgGenerator(string request_id, LocalInfo self_)
		{
			requested_id = request_id;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new RequestThumbImgEnumerator(requested_id, owner);
		}

		[Serializable]
		internal sealed class RequestThumbImgEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal string requested_id;

			internal LocalInfo owner;

			public RequestThumbImgEnumerator(string request_id, LocalInfo self_)
			{
				requested_id = request_id;
				owner = self_;
			}

			/// <summary>
			/// Waits for RequestBodyImg and then ends, leaving the texture in
			/// owner.last_loaded_customimg for the caller.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					return Yield(2, owner.StartCoroutine_Auto(owner.RequestBodyImg(requested_id, "p_custombee_thumb")));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Loads the "m_status_bee" image of a body through RequestBodyImg.
	/// </summary>
	[Serializable]
	internal sealed class RequestStatusImgGenerator : GenericGenerator<Coroutine>
	{
		internal string requested_id;

		internal LocalInfo owner;

		public RequestStatusImgGenerator(string request_id, LocalInfo self_)
		{
			requested_id = request_id;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new RequestStatusImgEnumerator(requested_id, owner);
		}

		[Serializable]
		internal sealed class RequestStatusImgEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal string requested_id;

			internal LocalInfo owner;

			public RequestStatusImgEnumerator(string request_id, LocalInfo self_)
			{
				requested_id = request_id;
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					return Yield(2, owner.StartCoroutine_Auto(owner.RequestBodyImg(requested_id, "m_status_bee")));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Loads the "menu_end_bee" image of a body through RequestBodyImg.
	/// </summary>
	[Serializable]
	internal sealed class RequestEndImgGenerator : GenericGenerator<Coroutine>
	{
		internal string requested_id;

		internal LocalInfo owner;

		public RequestEndImgGenerator(string request_id, LocalInfo self_)
		{
			requested_id = request_id;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new RequestEndImgEnumerator(requested_id, owner);
		}

		[Serializable]
		internal sealed class RequestEndImgEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal string requested_id;

			internal LocalInfo owner;

			public RequestEndImgEnumerator(string request_id, LocalInfo self_)
			{
				requested_id = request_id;
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					return Yield(2, owner.StartCoroutine_Auto(owner.RequestBodyImg(requested_id, "menu_end_bee")));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Loads the "name_custombee" image of a body through RequestBodyImg.
	/// </summary>
	[Serializable]
	internal sealed class RequestNameImgGenerator : GenericGenerator<Coroutine>
	{
		internal string requested_id;

		internal LocalInfo owner;

		public RequestNameImgGenerator(string request_id, LocalInfo self_)
		{
			requested_id = request_id;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new RequestNameImgEnumerator(requested_id, owner);
		}

		[Serializable]
		internal sealed class RequestNameImgEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal string requested_id;

			internal LocalInfo owner;

			public RequestNameImgEnumerator(string request_id, LocalInfo self_)
			{
				requested_id = request_id;
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					return Yield(2, owner.StartCoroutine_Auto(owner.RequestBodyImg(requested_id, "name_custombee")));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Loads one named body image into owner.last_loaded_customimg. Callers read the result from
	/// that field after the coroutine ends.
	/// </summary>
	[Serializable]
	internal sealed class RequestBodyImgGenerator : GenericGenerator<object>
	{
		internal string requested_id;

		internal string img_name;

		internal LocalInfo owner;

		public RequestBodyImgGenerator(string request_id, string img, LocalInfo self_)
		{
			requested_id = request_id;
			img_name = img;
			owner = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new RequestBodyImgEnumerator(requested_id, img_name, owner);
		}

		[Serializable]
		internal sealed class RequestBodyImgEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Texture2D cached_img;

			internal WWW www;

			internal AssetBundle bundle;

			internal string png_path;

			internal string requested_id;

			internal string img_name;

			internal LocalInfo owner;

			public RequestBodyImgEnumerator(string request_id, string img, LocalInfo self_)
			{
				requested_id = request_id;
				img_name = img;
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				// A successful read of the cached PNG skips the bundle entirely. A missing file or
				// a read error falls back to fetching the body asset.
				case 3:
					if (www != null && string.IsNullOrEmpty(www.error))
					{
						owner.last_loaded_customimg = www.texture;
						break;
					}
					bundle = null;
					return Yield(4, owner.StartCoroutine_Auto(owner.GetRequestedBodyAsset(requested_id)));
				case 4:
					bundle = owner.last_cached_body_asset;
					// An image taken from the bundle is also saved as a PNG at the very path the
					// first step reads, so the next request for this id and image is served from
					// disk. Example: folder_version v2, id queen and image m_status_bee give
					// .../asset_bundles/bodies/v2/queen_m_status_bee.png.
					if ((bool)bundle)
					{
						owner.last_loaded_customimg = (Texture2D)bundle.Load(img_name, typeof(Texture2D));
						png_path = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/bodies/"), owner.folder_version), "/"), requested_id), "_"), img_name), ".png");
						if (!System.IO.File.Exists(png_path))
						{
							System.IO.Directory.CreateDirectory(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/bodies/"), owner.folder_version), "/"));
							System.IO.File.WriteAllBytes(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/bodies/"), owner.folder_version), "/"), requested_id), "_"), img_name), ".png"), owner.last_loaded_customimg.EncodeToPNG());
						}
						// The bundle is released right after the one image is read, and the
						// texture loaded from it stays valid.
						bundle.Unload(false);
						UnityEngine.Object.Destroy(bundle);
					}
					else
					{
						// Without a bundle the image comes from Resources at
						// Bees/bee_sheets/<id>/<image>, and nothing is cached to disk on this
						// path.
						owner.last_loaded_customimg = (Texture2D)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Bees/bee_sheets/", requested_id), "/"), img_name), typeof(Texture2D));
					}
					break;
				default:
					if (owner.requesting_bodyimg != string.Empty)
					{
						return YieldDefault(2);
					}
					owner.requesting_bodyimg = requested_id;
					cached_img = null;
					www = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("file:///", Application.persistentDataPath), "/asset_bundles/bodies/"), owner.folder_version), "/"), requested_id), "_"), img_name), ".png"));
					return Yield(3, www);
				}
				// Clamp stops the texture from repeating at its edges. The setting is skipped when
				// no texture was found on any path.
				if ((bool)owner.last_loaded_customimg)
				{
					owner.last_loaded_customimg.wrapMode = TextureWrapMode.Clamp;
				}
				// Releases the lock on every path that reaches this tail, letting a waiting
				// RequestBodyImg proceed.
				owner.requesting_bodyimg = string.Empty;
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class CreateBodiesAndTrailsResourcesFromAssetBundlesGenerator : GenericGenerator<Coroutine>
	{
		/// <summary>
		/// Owning LocalInfo, handed to each enumerator this generator creates.
		/// </summary>
		internal LocalInfo dvx;

		public CreateBodiesAndTrailsResourcesFromAssetBundlesGenerator(LocalInfo self_)
		{
			dvx = self_;
		}

		public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
		{
			return new CreateBodiesAndTrailsResourcesFromAssetBundlesEnumerator(dvx);
		}

		[Serializable]
		internal sealed partial class CreateBodiesAndTrailsResourcesFromAssetBundlesEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			internal object dvy;

			internal CustomInfo dvz;

			internal AssetBundle dwa;

			internal Texture2D dwb;

			internal string dwc;

			internal System.Collections.IEnumerator dwd;

			internal CustomInfo dwe;

			internal AssetBundle dwf;

			internal string dwg;

			internal System.Collections.IEnumerator dwh;

			internal int dwi;

			internal string[] dwj;

			internal int dwk;

			internal int dwl;

			internal string[] dwm;

			internal int dwn;

			internal LocalInfo dwo;

			/// <summary>
			/// Only the owning LocalInfo is set here, and every other field keeps its default value
			/// until MoveNext assigns it.
			/// </summary>
			public CreateBodiesAndTrailsResourcesFromAssetBundlesEnumerator(LocalInfo self_)
			{
				dwo = self_;
			}
		}
	}
}
