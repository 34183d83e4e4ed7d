/*
 * Runs a set of coroutine state machines on a LocalInfo instance. They fetch custom bee body and
 * trail asset bundles and write their thumbnail and name images as PNG files under
 * persistentDataPath. They also load single trail images and furniture textures, apply a custom
 * body and trail to a Player, and download a wallpaper image. Each generator stores its arguments
 * and creates a fresh enumerator whose _state field picks the step to resume after each yield.
 * Yielding a Coroutine makes Unity wait for the nested coroutine to finish. Results move through
 * shared LocalInfo fields such as last_cached_body_asset, last_cached_trail_asset,
 * last_loaded_customimg and last_loaded_mueble, so requests that use the same field must run one
 * after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
    internal sealed partial class CreateBodiesAndTrailsResourcesFromAssetBundlesGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal sealed partial class CreateBodiesAndTrailsResourcesFromAssetBundlesEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// State 0 starts the walk over bodies. State 2 resumes after a body bundle request,
            /// and state 3 resumes after a trail bundle request. Each resume saves the images of
            /// the finished item and then requests the next one, so the lists are handled strictly
            /// one item at a time.
            /// </summary>
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        // SaveBodyImages loops over dwo.imgString, so the body image keys must be
                        // in place before the first body request is made.
                        this.dwo.imgString[0] = "p_custombee_thumb";
                        this.dwo.imgString[1] = "name_custombee";
                        this.dvy = null;
                        // The list enumerator is kept in a field because it must survive across
                        // yields while each body bundle loads.
                        this.dwd = UnityRuntimeServices.GetEnumerator(this.dwo.custom_bodies_list);
                        return this.RequestNextBody();
                    case 2:
                        this.SaveBodyImages();
                        return this.RequestNextBody();
                    case 3:
                        this.SaveTrailImages();
                        return this.RequestNextTrail();
                }
                // Any other state, including the finished state 1, ends the coroutine.
                return false;
            }
            
            /// <summary>
            /// Moves dwd to the next body and yields state 2 until GetRequestedBodyAsset for its
            /// id_name has finished. With two bodies, MoveNext runs states 0, 2 and 2. After that
            /// the enumerator is exhausted and control falls through to the trail pass in the same
            /// call.
            /// </summary>
            private bool RequestNextBody ()
            {
                if (this.dwd.MoveNext())
                {
                    object current = this.dwd.Current;
                    if (!(current is CustomInfo))
                    {
                        // Elements that are not already CustomInfo go through the Boo runtime
                        // coercion before the cast.
                        current = RuntimeServices.Coerce(current, typeof(CustomInfo));
                    }
                    this.dvz = ((CustomInfo)(current));
                    // Clears dwa so SaveBodyImages reads only the bundle that this request leaves
                    // in last_cached_body_asset.
                    this.dwa = null;
                    return this.Yield(2, this.dwo.StartCoroutine_Auto(this.dwo.GetRequestedBodyAsset(this.dvz.id_name)));
                }
                // Swaps the shared key array to the trail image names before trails are walked.
                // SaveTrailImages uses dwo.imgString, so this must come before the first trail
                // request.
                this.dwo.imgString[0] = "trail_thumb";
                this.dwo.imgString[1] = "trail_name_thumb";
                this.dwh = UnityRuntimeServices.GetEnumerator(this.dwo.custom_trails_list);
                return this.RequestNextTrail();
            }
            
            /// <summary>
            /// Works like RequestNextBody for custom_trails_list and yields state 3. An empty list
            /// goes straight to the end of the coroutine.
            /// </summary>
            private bool RequestNextTrail ()
            {
                if (this.dwh.MoveNext())
                {
                    object current = this.dwh.Current;
                    if (!(current is CustomInfo))
                    {
                        current = RuntimeServices.Coerce(current, typeof(CustomInfo));
                    }
                    this.dwe = ((CustomInfo)(current));
                    this.dwf = null;
                    return this.Yield(3, this.dwo.StartCoroutine_Auto(this.dwo.GetRequestedTrailAsset(this.dwe.id_name)));
                }
                // State 1 marks the coroutine as finished. Returning false tells Unity that there
                // are no more steps.
                this.YieldDefault(1);
                return false;
            }
            
            /// <summary>
            /// For each key in imgString, loads a texture named with the current language suffix
            /// first and falls back to the plain key. The texture is written only when the target
            /// PNG does not exist yet. For example, with id_name "a", key "p_custombee_thumb" and
            /// idioma "es", the code tries "p_custombee_thumb_es" and then "p_custombee_thumb", and
            /// writes bodies/&lt;folder_version&gt;/a_p_custombee_thumb.png.
            /// </summary>
            private void SaveBodyImages ()
            {
                this.dwa = this.dwo.last_cached_body_asset;
                this.dwb = null;
                // When no bundle was cached for this body, its images are skipped and nothing is
                // unloaded.
                if (!((bool)(this.dwa)))
                {
                    return;
                }
                this.dwi = 0;
                this.dwj = this.dwo.imgString;
                this.dwk = this.dwj.Length;
                while (this.dwi < this.dwk)
                {
                    this.dwb = null;
                    this.dwb = ((UnityEngine.Texture2D)(this.dwa.Load((this.dwj[this.dwi] + "_" + this.dwo.idioma), typeof(Texture2D))));
                    // A Unity object converts to false when the load found nothing, which triggers
                    // the fallback to the unsuffixed name.
                    if (!this.dwb)
                    {
                        this.dwb = ((UnityEngine.Texture2D)(this.dwa.Load(this.dwj[this.dwi], typeof(Texture2D))));
                    }
                    this.dvy = Application.persistentDataPath + "/asset_bundles/bodies/" + this.dwo.folder_version + "/" + this.dvz.id_name + "_" + this.dwj[this.dwi] + ".png";
                    UnityRuntimeServices.Update(this.dwd, ((object)(this.dvz)));
                    object imagePath = this.dvy;
                    if (!(imagePath is string))
                    {
                        imagePath = RuntimeServices.Coerce(imagePath, typeof(System.String));
                    }
                    if (!(File.Exists(((string)(imagePath)))))
                    {
                        // The folder is created first so that WriteAllBytes has an existing
                        // directory. CreateDirectory does nothing when the directory already
                        // exists.
                        Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/bodies/" + this.dwo.folder_version + "/");
                        File.WriteAllBytes((Application.persistentDataPath + "/asset_bundles/bodies/" + this.dwo.folder_version + "/" + this.dvz.id_name + "_" + this.dwj[this.dwi] + ".png"), this.dwb.EncodeToPNG());
                        UnityRuntimeServices.Update(this.dwd, ((object)(this.dvz)));
                    }
                    this.dwi++;
                }
                // Unload(false) frees the bundle but keeps the textures already loaded from it.
                // The bundle object is then destroyed, so it is not reused later.
                this.dwa.Unload(false);
                UnityEngine.Object.Destroy(this.dwa);
            }
            
            /// <summary>
            /// Mirrors SaveBodyImages for the current trail. It reads last_cached_trail_asset,
            /// writes into the trails folder, and uses dwe and dwh in place of dvz and dwd.
            /// </summary>
            private void SaveTrailImages ()
            {
                this.dwf = this.dwo.last_cached_trail_asset;
                if (!((bool)(this.dwf)))
                {
                    return;
                }
                this.dwl = 0;
                this.dwm = this.dwo.imgString;
                this.dwn = this.dwm.Length;
                while (this.dwl < this.dwn)
                {
                    this.dwb = null;
                    this.dwb = ((UnityEngine.Texture2D)(this.dwf.Load((this.dwm[this.dwl] + "_" + this.dwo.idioma), typeof(Texture2D))));
                    if (!this.dwb)
                    {
                        this.dwb = ((UnityEngine.Texture2D)(this.dwf.Load(this.dwm[this.dwl], typeof(Texture2D))));
                    }
                    this.dvy = Application.persistentDataPath + "/asset_bundles/trails/" + this.dwo.folder_version + "/" + this.dwe.id_name + "_" + this.dwm[this.dwl] + ".png";
                    UnityRuntimeServices.Update(this.dwh, ((object)(this.dwe)));
                    object imagePath = this.dvy;
                    if (!(imagePath is string))
                    {
                        imagePath = RuntimeServices.Coerce(imagePath, typeof(System.String));
                    }
                    if (!(File.Exists(((string)(imagePath)))))
                    {
                        Directory.CreateDirectory(Application.persistentDataPath + "/asset_bundles/trails/" + this.dwo.folder_version + "/");
                        File.WriteAllBytes((Application.persistentDataPath + "/asset_bundles/trails/" + this.dwo.folder_version + "/" + this.dwe.id_name + "_" + this.dwm[this.dwl] + ".png"), this.dwb.EncodeToPNG());
                        UnityRuntimeServices.Update(this.dwh, ((object)(this.dwe)));
                    }
                    this.dwl++;
                }
                // The trail bundle is released once all of its keys have been written.
                this.dwf.Unload(false);
                UnityEngine.Object.Destroy(this.dwf);
            }
        }
    }
    
    /// <summary>
    /// Stores the trail id and the owner for each run. Every GetEnumerator call builds a new
    /// enumerator, so the same generator can be started more than once.
    /// </summary>
    [Serializable]
    internal sealed class CacheUserTrailAssetGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal string requestId;
        
        internal LocalInfo self;
        
        public CacheUserTrailAssetGenerator (string request_id, LocalInfo self_)
        {
            this.requestId = request_id;
            this.self = self_;
        }
        
        public override IEnumerator<UnityEngine.Coroutine> GetEnumerator ()
        {
            return new CacheUserTrailAssetEnumerator(this.requestId, this.self);
        }
        
        [Serializable]
        internal sealed class CacheUserTrailAssetEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal string requestId;
            
            internal LocalInfo self;
            
            public CacheUserTrailAssetEnumerator (string request_id, LocalInfo self_)
            {
                this.requestId = request_id;
                this.self = self_;
            }
            
            /// <summary>
            /// Waits for GetRequestedTrailAsset and then decides whether the loaded bundle stays in
            /// memory. The two basic trails are kept in cached_trail_assets. Any other trail is
            /// unloaded unless it is the user's own custom_trail. In every case
            /// last_cached_trail_asset is cleared, so a later request does not pick up this bundle
            /// by mistake.
            /// </summary>
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        return this.Yield(2, this.self.StartCoroutine_Auto(this.self.GetRequestedTrailAsset(this.requestId)));
                    case 2:
                        if (this.requestId == "trail_basic_turbo" || this.requestId == "trail_basic_smoke")
                        {
                            // Storing the bundle under its id keeps it loaded for later use after
                            // the shared field is cleared below.
                            this.self.cached_trail_assets[this.requestId] = this.self.last_cached_trail_asset;
                        }
                        else
                        {
                            if (this.requestId != this.self.usuario.custom_trail)
                            {
                                // Unload(false) keeps objects already taken from the bundle and
                                // releases the bundle itself.
                                this.self.last_cached_trail_asset.Unload(false);
                            }
                        }
                        this.self.last_cached_trail_asset = null;
                        this.YieldDefault(1);
                        break;
                }
                return false;
            }
        }
    }
    
    /// <summary>
    /// Runs RequestTrailImg for the "trail_thumb" image of one trail and waits for it. The texture
    /// is left in last_loaded_customimg.
    /// </summary>
    [Serializable]
    internal sealed class RequestTrailThumbGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal string requestId;
        
        internal LocalInfo self;
        
        public RequestTrailThumbGenerator (string request_id, LocalInfo self_)
        {
            this.requestId = request_id;
            this.self = self_;
        }
        
        public override IEnumerator<UnityEngine.Coroutine> GetEnumerator ()
        {
            return new RequestTrailThumbEnumerator(this.requestId, this.self);
        }
        
        [Serializable]
        internal sealed class RequestTrailThumbEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal string requestId;
            
            internal LocalInfo self;
            
            public RequestTrailThumbEnumerator (string request_id, LocalInfo self_)
            {
                this.requestId = request_id;
                this.self = self_;
            }
            
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        // Waiting in state 2 lets the caller know the image is ready once this
                        // coroutine ends.
                        return this.Yield(2, this.self.StartCoroutine_Auto(this.self.RequestTrailImg(this.requestId, "trail_thumb")));
                    case 2:
                        this.YieldDefault(1);
                        break;
                }
                return false;
            }
        }
    }
    
    /// <summary>
    /// Same as the thumb request, but for the "trail_name_thumb" image. The texture again ends up
    /// in last_loaded_customimg.
    /// </summary>
    [Serializable]
    internal sealed class RequestTrailNameGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal string requestId;
        
        internal LocalInfo self;
        
        public RequestTrailNameGenerator (string request_id, LocalInfo self_)
        {
            this.requestId = request_id;
            this.self = self_;
        }
        
        public override IEnumerator<UnityEngine.Coroutine> GetEnumerator ()
        {
            return new RequestTrailNameEnumerator(this.requestId, this.self);
        }
        
        [Serializable]
        internal sealed class RequestTrailNameEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal string requestId;
            
            internal LocalInfo self;
            
            public RequestTrailNameEnumerator (string request_id, LocalInfo self_)
            {
                this.requestId = request_id;
                this.self = self_;
            }
            
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        return this.Yield(2, this.self.StartCoroutine_Auto(this.self.RequestTrailImg(this.requestId, "trail_name_thumb")));
                    case 2:
                        this.YieldDefault(1);
                        break;
                }
                return false;
            }
        }
    }
    
    /// <summary>
    /// Yields object rather than Coroutine because its steps wait on WWW requests as well as nested
    /// coroutines.
    /// </summary>
    [Serializable]
    internal sealed class RequestTrailImgGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal string requestId;
        
        internal string requestImg;
        
        internal LocalInfo self;
        
        public RequestTrailImgGenerator (string request_id, string request_img, LocalInfo self_)
        {
            this.requestId = request_id;
            this.requestImg = request_img;
            this.self = self_;
        }
        
        public override IEnumerator<object> GetEnumerator ()
        {
            return new RequestTrailImgEnumerator(this.requestId, this.requestImg, this.self);
        }
        
        [Serializable]
        internal sealed class RequestTrailImgEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Holds the relative path "&lt;folder_version&gt;/&lt;id&gt;_&lt;img&gt;.png". The
            /// same path is used both to read the cached PNG and to write it.
            /// </summary>
            internal string imagePath;
            
            internal WWW www;
            
            internal AssetBundle trailAsset;
            
            internal string fullPath;
            
            internal string requestId;
            
            internal string requestImg;
            
            internal LocalInfo self;
            
            public RequestTrailImgEnumerator (string request_id, string request_img, LocalInfo self_)
            {
                this.requestId = request_id;
                this.requestImg = request_img;
                this.self = self_;
            }
            
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        // For example, folder_version "v", requestId "t" and requestImg
                        // "trail_thumb" give "v/t_trail_thumb.png".
                        this.imagePath = this.self.folder_version + "/" + this.requestId + "_" + this.requestImg + ".png";
                        this.www = new WWW("file:///" + UnityEngine.Application.persistentDataPath + "/asset_bundles/trails/" + this.imagePath);
                        return this.Yield(2, this.www);
                    case 2:
                        // An empty error string means the local file was read, so its texture is
                        // used and the coroutine ends.
                        if ((object)(this.www) != null && String.IsNullOrEmpty(this.www.error))
                        {
                            this.self.last_loaded_customimg = this.www.texture;
                            break;
                        }
                        // The PNG is not on disk yet, so the bundle is loaded and read in state 3.
                        return this.Yield(3, this.self.StartCoroutine_Auto(this.self.GetRequestedTrailAsset(this.requestId)));
                    case 3:
                        this.trailAsset = this.self.last_cached_trail_asset;
                        if ((bool)(this.trailAsset))
                        {
                            this.self.last_loaded_customimg = ((UnityEngine.Texture2D)(this.trailAsset.Load(this.requestImg, typeof(Texture2D))));
                            this.fullPath = (UnityEngine.Application.persistentDataPath + "/asset_bundles/trails/") + this.imagePath;
                            // The PNG is written only once. Later calls then succeed in state 0
                            // without loading the bundle.
                            if (!File.Exists(this.fullPath))
                            {
                                Directory.CreateDirectory((UnityEngine.Application.persistentDataPath + "/asset_bundles/trails/" + this.self.folder_version) + "/");
                                File.WriteAllBytes((UnityEngine.Application.persistentDataPath + "/asset_bundles/trails/") + this.imagePath, this.self.last_loaded_customimg.EncodeToPNG());
                            }
                            // The bundle is released and the shared field cleared right away, so
                            // the next trail request starts from an empty field.
                            this.trailAsset.Unload(false);
                            this.self.last_cached_trail_asset = null;
                            UnityEngine.Object.Destroy(this.trailAsset);
                        }
                        else
                        {
                            // With no bundle, the image is taken from Resources at
                            // "Bees/bee_trails/<id>/<img>".
                            this.self.last_loaded_customimg = ((UnityEngine.Texture2D)(UnityEngine.Resources.Load("Bees/bee_trails/" + this.requestId + "/" + this.requestImg, typeof(Texture2D))));
                        }
                        break;
                    // States other than 0, 2 and 3 mean the coroutine has already finished.
                    default:
                        return false;
                }
                // Both success paths break to here and mark the coroutine finished.
                this.YieldDefault(1);
                return false;
            }
        }
    }
    
    /// <summary>
    /// Applies the custom body and trail named on a Player by loading a "CustomPlayer" prefab from
    /// each bundle and handing their Player components to CustomizePlayer.
    /// </summary>
    [Serializable]
    internal sealed class RequestCustomizePlayerGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal Player beePlayer;
        
        internal LocalInfo self;
        
        public RequestCustomizePlayerGenerator (Player bee_player, LocalInfo self_)
        {
            this.beePlayer = bee_player;
            this.self = self_;
        }
        
        public override IEnumerator<UnityEngine.Coroutine> GetEnumerator ()
        {
            return new RequestCustomizePlayerEnumerator(this.beePlayer, this.self);
        }
        
        [Serializable]
        internal sealed class RequestCustomizePlayerEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal AssetBundle bodyAsset;
            
            internal GameObject bodyObject;
            
            internal AssetBundle trailAsset;
            
            internal GameObject trailObject;
            
            internal Player bodyPlayer;
            
            internal Player trailPlayer;
            
            internal Player beePlayer;
            
            internal LocalInfo self;
            
            public RequestCustomizePlayerEnumerator (Player bee_player, LocalInfo self_)
            {
                this.beePlayer = bee_player;
                this.self = self_;
            }
            
            /// <summary>
            /// Loads the body bundle in state 0 and the trail bundle in state 2, one after the
            /// other. In state 3 it calls CustomizePlayer when at least one prefab was found.
            /// Either Player argument may be null if that prefab is missing. Afterwards the bundles
            /// are released.
            /// </summary>
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        return this.Yield(2, this.self.StartCoroutine_Auto(this.self.GetRequestedBodyAsset(this.beePlayer.player_body)));
                    case 2:
                        this.bodyAsset = this.self.last_cached_body_asset;
                        if ((bool)(this.bodyAsset))
                        {
                            this.bodyObject = ((UnityEngine.GameObject)(this.bodyAsset.Load("CustomPlayer")));
                        }
                        // The body bundle is read from last_cached_body_asset before the trail
                        // request starts, so both bundles are in hand by state 3.
                        return this.Yield(3, this.self.StartCoroutine_Auto(this.self.GetRequestedTrailAsset(this.beePlayer.player_trail)));
                    case 3:
                        this.trailAsset = this.self.last_cached_trail_asset;
                        if ((bool)(this.trailAsset))
                        {
                            this.trailObject = ((UnityEngine.GameObject)(this.trailAsset.Load("CustomPlayer")));
                        }
                        // When neither prefab loaded, the player is left unchanged.
                        if ((bool)(this.bodyObject) || (bool)(this.trailObject))
                        {
                            this.bodyPlayer = (((bool)(this.bodyObject)) ? ((Player)(this.bodyObject.GetComponent(typeof(Player)))) : null);
                            this.trailPlayer = (((bool)(this.trailObject)) ? ((Player)(this.trailObject.GetComponent(typeof(Player)))) : null);
                            this.self.CustomizePlayer(this.bodyPlayer, this.trailPlayer, this.beePlayer);
                            this.bodyObject = null;
                            this.trailObject = null;
                        }
                        // The trail bundle is always released here once it exists, and
                        // last_cached_trail_asset is cleared.
                        if ((bool)(this.trailAsset))
                        {
                            this.self.last_cached_trail_asset = null;
                            this.trailAsset.Unload(false);
                            UnityEngine.Object.Destroy(this.trailAsset);
                        }
                        // The body bundle stays loaded when it matches user_body_asset_cached.
                        // This keeps the user's own body available. The bundle is only dropped
                        // from this enumerator.
                        if ((bool)(this.bodyAsset) && this.beePlayer.player_body != this.self.user_body_asset_cached)
                        {
                            this.bodyAsset.Unload(false);
                            UnityEngine.Object.Destroy(this.bodyAsset);
                        }
                        this.bodyAsset = null;
                        this.YieldDefault(1);
                        break;
                }
                return false;
            }
        }
    }
    
    /// <summary>
    /// Downloads the special image at index id of custom_specials_list, hands it to
    /// WallpaperInterface to save and set as wallpaper, and updates the market buttons next to
    /// item.
    /// </summary>
    [Serializable]
    internal sealed class DownloadWallpaperGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal int id;
        
        internal GameObject item;
        
        internal LocalInfo self;
        
        public DownloadWallpaperGenerator (int id, GameObject item, LocalInfo self_)
        {
            this.id = id;
            this.item = item;
            this.self = self_;
        }
        
        public override IEnumerator<object> GetEnumerator ()
        {
            return new DownloadWallpaperEnumerator(this.id, this.item, this.self);
        }
        
        [Serializable]
        internal sealed class DownloadWallpaperEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal WWW www;
            
            internal byte[] imageBytes;
            
            internal NotificationPopup popup;
            
            internal int id;
            
            internal GameObject item;
            
            internal LocalInfo self;
            
            public DownloadWallpaperEnumerator (int id, GameObject item, LocalInfo self_)
            {
                this.id = id;
                this.item = item;
                this.self = self_;
            }
            
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        // Without permission nothing is downloaded, and the popup below is shown.
                        if (!(WallpaperInterface.havePermisions()))
                        {
                            break;
                        }
                        return this.StartDownload();
                    case 2:
                        return this.StartDownload();
                    case 3:
                        LoadingScreen.current_www = null;
                        // The active request counter is decremented on success and on failure.
                        // This matches the increment in StartDownload.
                        this.self.peticionesActivas = (this.self.peticionesActivas - 1);
                        // A WWW with an error also sets there_is_internet to false. In both
                        // failure cases WallpaperInterface.error is set, so the download button is
                        // shown again.
                        if ((object)(this.www) == null || !String.IsNullOrEmpty(this.www.error))
                        {
                            if ((object)(this.www) != null && !String.IsNullOrEmpty(this.www.error))
                            {
                                this.self.there_is_internet = false;
                            }
                            WallpaperInterface.error = true;
                            this.UpdateMarketButtons();
                            break;
                        }
                        // The downloaded texture is encoded back to PNG bytes. The byte array and
                        // its length are passed to the platform calls.
                        this.imageBytes = this.www.texture.EncodeToPNG();
                        WallpaperInterface.havePermisions();
                        WallpaperInterface.SaveImage(this.imageBytes, this.imageBytes.Length);
                        WallpaperInterface.SetWallpaper(this.imageBytes, this.imageBytes.Length);
                        // These references are dropped before the long wait, so this enumerator no
                        // longer holds the image while the wallpaper is applied.
                        this.www = null;
                        this.imageBytes = null;
                        return this.WaitForWallpaper();
                    case 4:
                        return this.WaitForWallpaper();
                    case 5:
                        this.UpdateMarketButtons();
                        break;
                    default:
                        return false;
                }
                // Reached after a missing permission, a failed download or a finished one. The
                // popup appears only if permission is still not granted.
                if (!(WallpaperInterface.havePermisions()))
                {
                    this.popup = ((NotificationPopup)(((GameObject)(GameObject.Instantiate((GameObject)UnityEngine.Resources.Load("Notification/NotificationPopup", typeof(GameObject))))).GetComponent(typeof(NotificationPopup))));
                    this.popup.name = "NotPermisionsNotificationPopup";
                    this.popup.ChangeHeader("n_header_attention", 1);
                    this.popup.ChangeImage("n_illust_atencion");
                    // The accept button calls CloseNotPermisionsNotification on the owner to close
                    // the popup.
                    this.popup.AddButton("m_btext_accept", this.self.CloseNotPermisionsNotification, 0, false);
                    this.popup.AddText("Please, activate permissions to access the camera\nin order to start downloading the image.");
                    this.popup.RepositionNotification(false);
                }
                this.YieldDefault(1);
                return false;
            }
            
            /// <summary>
            /// Only one wallpaper download runs at a time across all enumerators, using
            /// dolwnloadingWallpaper. While it is set, this yields state 2 and tries again on the
            /// next frame. The URL is url_download_server + "asset_bundles/specials/" + the id_name
            /// of entry id + ".png".
            /// </summary>
            private bool StartDownload ()
            {
                if (this.self.dolwnloadingWallpaper)
                {
                    return this.YieldDefault(2);
                }
                this.self.dolwnloadingWallpaper = true;
                WallpaperInterface.error = false;
                this.www = new WWW(this.self.url_download_server + "asset_bundles/specials/" + (this.self.custom_specials_list[this.id] as CustomInfo).id_name + ".png");
                this.self.peticionesActivas = (this.self.peticionesActivas + 1);
                // The request is published through LoadingScreen.current_www until state 3 resets
                // that field to null.
                LoadingScreen.current_www = this.www;
                return this.Yield(3, this.www);
            }
            
            /// <summary>
            /// Yields state 4 each frame until WallpaperInterface.finish is set. It then records id
            /// in downloadedWallpapers and waits on UnloadUnusedAssets before state 5.
            /// </summary>
            private bool WaitForWallpaper ()
            {
                if (!(WallpaperInterface.finish))
                {
                    return this.YieldDefault(4);
                }
                this.self.downloadedWallpapers.Add(this.id);
                return this.Yield(5, UnityEngine.Resources.UnloadUnusedAssets());
            }
            
            /// <summary>
            /// Clears the download flag first, so a waiting download can start. The sibling buttons
            /// are found through "../" relative to item. An error or missing permission shows the
            /// download button, and success shows the sold button. Nothing is changed when item has
            /// been destroyed.
            /// </summary>
            private void UpdateMarketButtons ()
            {
                this.self.dolwnloadingWallpaper = false;
                if ((WallpaperInterface.error) || !(WallpaperInterface.havePermisions()))
                {
                    if ((bool)this.item)
                    {
                        LocalInfo.MutantSetActiveRecursively(this.item.transform.Find("../market_bt_sold").gameObject, false);
                        LocalInfo.MutantSetActiveRecursively(this.item.transform.Find("../market_bt_download").gameObject, true);
                    }
                }
                else
                {
                    if ((bool)this.item)
                    {
                        LocalInfo.MutantSetActiveRecursively(this.item.transform.Find("../market_bt_sold").gameObject, true);
                        LocalInfo.MutantSetActiveRecursively(this.item.transform.Find("../market_bt_download").gameObject, false);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Runs RequestMueble with loadInLastLoaded set to true and waits, so the texture ends up in
    /// last_loaded_mueble.
    /// </summary>
    [Serializable]
    internal sealed class RequestMuebleToLastLoadedGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int requestId;
        
        internal bool isThumb;
        
        internal LocalInfo self;
        
        public RequestMuebleToLastLoadedGenerator (int request_id, bool bIsThumb, LocalInfo self_)
        {
            this.requestId = request_id;
            this.isThumb = bIsThumb;
            this.self = self_;
        }
        
        public override IEnumerator<UnityEngine.Coroutine> GetEnumerator ()
        {
            return new RequestMuebleToLastLoadedEnumerator(this.requestId, this.isThumb, this.self);
        }
        
        [Serializable]
        internal sealed class RequestMuebleToLastLoadedEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal int requestId;
            
            internal bool isThumb;
            
            internal LocalInfo self;
            
            public RequestMuebleToLastLoadedEnumerator (int request_id, bool bIsThumb, LocalInfo self_)
            {
                this.requestId = request_id;
                this.isThumb = bIsThumb;
                this.self = self_;
            }
            
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        return this.Yield(2, this.self.StartCoroutine_Auto(this.self.RequestMueble(this.requestId, this.isThumb, true)));
                    case 2:
                        this.YieldDefault(1);
                        break;
                }
                return false;
            }
        }
    }
    
    /// <summary>
    /// Loads the texture of one furniture entry from mueblesDB. It checks precached StreamingAssets
    /// files first, then persistentDataPath, and finally downloads the entry and tries again.
    /// </summary>
    [Serializable]
    internal sealed class RequestMuebleGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal int requestId;
        
        internal bool isThumb;
        
        internal bool loadInLastLoaded;
        
        internal LocalInfo self;
        
        public RequestMuebleGenerator (int request_id, bool bIsThumb, bool load_in_last_loaded, LocalInfo self_)
        {
            this.requestId = request_id;
            this.isThumb = bIsThumb;
            this.loadInLastLoaded = load_in_last_loaded;
            this.self = self_;
        }
        
        public override IEnumerator<object> GetEnumerator ()
        {
            return new RequestMuebleEnumerator(this.requestId, this.isThumb, this.loadInLastLoaded, this.self);
        }
        
        [Serializable]
        internal sealed class RequestMuebleEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal string localPath;
            
            internal string imageName;
            
            internal string precachedPath;
            
            internal WWW www;
            
            internal Texture2D texture;
            
            internal string persistentPath;
            
            internal int requestId;
            
            internal bool isThumb;
            
            internal bool loadInLastLoaded;
            
            internal LocalInfo self;
            
            public RequestMuebleEnumerator (int request_id, bool bIsThumb, bool load_in_last_loaded, LocalInfo self_)
            {
                this.requestId = request_id;
                this.isThumb = bIsThumb;
                this.loadInLastLoaded = load_in_last_loaded;
                this.self = self_;
            }
            
            public override bool MoveNext ()
            {
                switch (this._state)
                {
                    case 0:
                        // When requestId is not in mueblesDB, localPath keeps this placeholder, so
                        // the persistent data read points at a file name that does not match any
                        // image.
                        this.localPath = "NOFILE";
                        if (this.self.mueblesDB.Contains(this.requestId))
                        {
                            this.imageName = (this.self.mueblesDB[this.requestId] as Mueble).imagen;
                            this.localPath = ((this.isThumb) ? "/img/muebles_inv/" : "/img/muebles/") + this.imageName;
                        }
                        this.precachedPath = Path.Combine(Application.streamingAssetsPath, "RawPrecachedMuebles");
                        // The thumb flag selects the "muebles_inv" folder rather than "muebles",
                        // both here and in localPath.
                        this.precachedPath = Path.Combine(this.precachedPath, "muebles" + ((this.isThumb) ? "_inv" : string.Empty));
                        this.precachedPath = Path.Combine(this.precachedPath, this.imageName);
                        // Where streamingAssetsPath is a URL, the file APIs cannot read it, so the
                        // copy is fetched through WWW instead.
                        if (this.precachedPath.Contains("://"))
                        {
                            this.www = new WWW(this.precachedPath);
                            return this.Yield(2, this.www);
                        }
                        if (File.Exists(this.precachedPath))
                        {
                            // The 1x1 size is only a starting size. LoadImage resizes the texture
                            // to the decoded image.
                            this.texture = new Texture2D(1, 1);
                            this.texture.LoadImage(File.ReadAllBytes(this.precachedPath));
                            if (this.loadInLastLoaded)
                            {
                                this.self.last_loaded_mueble = this.texture;
                            }
                        }
                        // A texture found here ends the coroutine inside
                        // RequestFromPersistentData. Otherwise the persistent data copy is tried.
                        return this.RequestFromPersistentData();
                    case 2:
                        // A failed precached read leaves texture null, so the persistent data copy
                        // is tried next.
                        this.texture = String.IsNullOrEmpty(this.www.error) ? this.www.texture : null;
                        if (this.loadInLastLoaded && this.texture != null)
                        {
                            this.self.last_loaded_mueble = this.texture;
                        }
                        return this.RequestFromPersistentData();
                    case 3:
                        if ((object)(this.www) != null && String.IsNullOrEmpty(this.www.error) && this.loadInLastLoaded)
                        {
                            this.self.last_loaded_mueble = this.www.texture;
                        }
                        // The coroutine stops as soon as last_loaded_mueble holds a texture.
                        // Otherwise the full entry is downloaded first.
                        if ((bool)this.self.last_loaded_mueble)
                        {
                            break;
                        }
                        return this.Yield(4, this.self.StartCoroutine_Auto(this.self.DownloadCompleteMueble(this.self.mueblesDB[this.requestId] as Mueble)));
                    case 4:
                        // After the download, the same request runs again from state 0 as a nested
                        // coroutine so that the newly saved file is found. This enumerator waits
                        // for it in state 5.
                        return this.Yield(5, this.self.StartCoroutine_Auto(this.self.RequestMueble(this.requestId, this.isThumb, this.loadInLastLoaded)));
                    case 5:
                        break;
                    default:
                        return false;
                }
                this.YieldDefault(1);
                return false;
            }
            
            private bool RequestFromPersistentData ()
            {
                if (this.texture != null)
                {
                    this.YieldDefault(1);
                    return false;
                }
                this.persistentPath = Application.persistentDataPath + this.localPath;
                this.www = new WWW("file:///" + this.persistentPath);
                return this.Yield(3, this.www);
            }
        }
    }
    
    [Serializable]
    internal sealed partial class CortarMuebleToLastLoadedGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// The furniture id and thumb flag are captured once and passed to every enumerator created
        /// by GetEnumerator.
        /// </summary>
        internal int muebleId;
        
        internal bool isThumb;
        
        internal LocalInfo self;
        
        public CortarMuebleToLastLoadedGenerator (int mueble_id, bool bIsThumb, LocalInfo self_)
        {
            this.muebleId = mueble_id;
            this.isThumb = bIsThumb;
            this.self = self_;
        }
        
        /// <summary>
        /// Each call builds a new enumerator from the stored arguments, so every run starts from
        /// its first state.
        /// </summary>
        public override IEnumerator<UnityEngine.Coroutine> GetEnumerator ()
        {
            return new CortarMuebleToLastLoadedEnumerator(this.muebleId, this.isThumb, this.self);
        }
    }
}
