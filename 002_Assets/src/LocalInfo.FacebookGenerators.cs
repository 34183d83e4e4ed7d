public partial class LocalInfo : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Set to true by the InitFacebookGenerator coroutine once the plugin reports a valid session.
    /// The RememberFacebook and RememberInviteFacebook reminders read it to decide whether to show
    /// their popups.
    /// </summary>
    public bool logued_in_facebook;
    /// <summary>
    /// Set when the invite reminder popup is actually shown. The gate in
    /// RememberInviteFacebookEnumerator then stops that popup from appearing again while this
    /// object lives.
    /// </summary>
    public bool RememberInviteFacebook_mostrado;
    /// <summary>
    /// Filled from amigosFB.Count after the friend list is rebuilt in InitFacebookEnumerator. The
    /// invite reminder compares a quarter of it against the in-game friend count.
    /// </summary>
    public int num_amigosFB;
    /// <summary>
    /// Number of furniture downloads in flight. DownloadCompleteMuebleEnumerator adds one before it
    /// starts its two requests and removes one after both finish. It compares this against
    /// max_muebles_download to hold new downloads back.
    /// </summary>
    public int muebles_downloading;

    internal sealed partial class CortarMuebleToLastLoadedGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine> {
        /// <summary>
        /// Wraps a single CortarMueble run with loadInLastLoaded forced to true, so the cut sprite
        /// is also kept in last_loaded_mueble. The caller yields this enumerator's Coroutine to
        /// wait for it.
        /// </summary>
        [System.Serializable]
        internal sealed class CortarMuebleToLastLoadedEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator {
            internal int muebleId;
            internal bool isThumb;
            internal LocalInfo owner;
            public CortarMuebleToLastLoadedEnumerator(int mueble_id, bool bIsThumb, LocalInfo self_) {
                muebleId = mueble_id;
                isThumb = bIsThumb;
                owner = self_;
            }
            /// <summary>
            /// Case 0 starts the inner coroutine and yields its Coroutine handle, so Unity resumes
            /// this enumerator only after CortarMueble finishes. Case 2 then marks the enumerator
            /// finished with state 1, which matches no case.
            /// </summary>
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    return Yield(2, owner.StartCoroutine_Auto(owner.CortarMueble(muebleId, isThumb, true)));
                case 2:
                    YieldDefault(1);
                    return false;
                }
                return false;
            }
        }
    }
    /// <summary>
    /// Coroutine body that cuts one furniture image out of its atlas and saves it as its own PNG.
    /// It ensures the atlas exists, reads the atlas JSON for the frame layout, loads the atlas PNG
    /// and copies the frame's pixels into a new texture. The result is written to
    /// persistentDataPath/img/muebles or img/muebles_inv.
    /// </summary>
    [System.Serializable]
    internal sealed class CortarMuebleGenerator : Boo.Lang.GenericGenerator<object> {
        internal int muebleId;
        internal bool isThumb;
        internal bool loadInLastLoaded;
        internal LocalInfo owner;
        public CortarMuebleGenerator(int mueble_id, bool bIsThumb, bool load_in_last_loaded, LocalInfo self_) {
            muebleId = mueble_id;
            isThumb = bIsThumb;
            loadInLastLoaded = load_in_last_loaded;
            owner = self_;
        }
        /// <summary>
        /// Each call hands out a new enumerator built from the stored arguments, so the generator
        /// can be started more than once. Every run then begins again at state 0.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new LocalInfo.CortarMuebleGenerator.CortarMuebleEnumerator(muebleId, isThumb, loadInLastLoaded, owner);
        /// <summary>
        /// Keeps its working values in fields because MoveNext returns at every yield and is
        /// re-entered later. The atlas path, parsed JSON and atlas size all survive from one step
        /// to the next.
        /// </summary>
        [System.Serializable]
        internal sealed class CortarMuebleEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
            internal string atlasPath;
            internal string imageName;
            internal System.Collections.Generic.Dictionary<string, object> atlasData;
            /// <summary>
            /// Reused for two reads. It first holds the JSON request and is then replaced by the
            /// PNG request, so CutSprite reads the texture of the second one.
            /// </summary>
            internal UnityEngine.WWW request;
            internal UnityEngine.Vector2 atlasSize;
            internal int muebleId;
            internal bool isThumb;
            internal bool loadInLastLoaded;
            internal LocalInfo owner;
            public CortarMuebleEnumerator(int mueble_id, bool bIsThumb, bool load_in_last_loaded, LocalInfo self_) {
                muebleId = mueble_id;
                isThumb = bIsThumb;
                loadInLastLoaded = load_in_last_loaded;
                owner = self_;
            }
            /// <summary>
            /// Each state is a resume point after a yield. State 2 follows the atlas download, 3
            /// the JSON load, 4 the PNG load and 5 the asset unload. State 1 is the finished state,
            /// and since no case matches it, MoveNext returns false.
            /// </summary>
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    // If muebleId is not in mueblesDB, the placeholder stays. It is then probed
                    // with File.Exists like a real path, and the JSON check in LoadAtlasData
                    // decides whether the run continues.
                    atlasPath = "NOFILE";
                    if (owner.mueblesDB.Contains(muebleId)) {
                        imageName = (owner.mueblesDB[muebleId] as Mueble).imagen;
                        // A thumbnail uses the inventory atlas and the muebles_inv folder;
                        // otherwise the full atlas and the muebles folder are used. For example,
                        // isThumb true with atlas_inventario "a1" gives
                        // persistentDataPath/atlas/muebles_inv/a1.
                        string atlasName = !isThumb ? (owner.mueblesDB[muebleId] as Mueble).atlas : (owner.mueblesDB[muebleId] as Mueble).atlas_inventario;
                        atlasPath = UnityEngine.Application.persistentDataPath + "/atlas" + (!isThumb ? "/muebles/" : "/muebles_inv/") + atlasName;
                    }
                    // A download is requested if either half of the atlas is missing. The
                    // enumerator waits for ObtainMuebleAtlas to finish before it goes on.
                    if (!System.IO.File.Exists(atlasPath + ".json") || !System.IO.File.Exists(atlasPath + ".png")) {
                        return Yield(2, owner.StartCoroutine_Auto(owner.ObtainMuebleAtlas(muebleId)));
                    }
                    // Both files are already present, so the JSON load starts in this same
                    // MoveNext call without waiting an extra step.
                    return LoadAtlasData();
                case 2:
                    return LoadAtlasData();
                case 3:
                    return LoadAtlasTexture();
                case 4:
                    return CutSprite();
                case 5:
                    YieldDefault(1);
                    return false;
                }
                return false;
            }
            private bool LoadAtlasData() {
                // Only the JSON is checked again after a download attempt. If it is still absent,
                // the enumerator finishes quietly without writing a sprite.
                if (!System.IO.File.Exists(atlasPath + ".json")) {
                    YieldDefault(1);
                    return false;
                }
                atlasData = null;
                // The local file is read through WWW with a file URL, so the coroutine can yield
                // the request and resume once the text is ready.
                request = new UnityEngine.WWW("file:///" + atlasPath + ".json");
                return Yield(3, request);
            }
            private bool LoadAtlasTexture() {
                // The parsed result is indexed as a dictionary of dictionaries. It must contain
                // "meta" with a "size" entry and "frames" keyed by image name.
                atlasData = LocalInfo.jsonToString(request.text);
                System.Collections.Generic.Dictionary<string, object> meta = (System.Collections.Generic.Dictionary<string, object>)atlasData["meta"];
                System.Collections.Generic.Dictionary<string, object> size = meta["size"] as System.Collections.Generic.Dictionary<string, object>;
                // The atlas height stored here is needed later to turn the frame's top-based y
                // into a texture row.
                atlasSize = new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(size["w"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(size["h"]));
                // The PNG load starts only after the JSON has been parsed. This order keeps
                // atlasData and atlasSize set before CutSprite runs.
                request = new UnityEngine.WWW("file:///" + atlasPath + ".png");
                return Yield(4, request);
            }
            private bool CutSprite() {
                UnityEngine.Texture2D atlas = request.texture;
                // Both output folders are created whichever kind of image is cut.
                // Directory.CreateDirectory does nothing for a folder that already exists.
                System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/img/muebles_inv/");
                System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/img/muebles/");
                System.Collections.Generic.Dictionary<string, object> frames = (System.Collections.Generic.Dictionary<string, object>)atlasData["frames"];
                // imageName must be a key of frames, because the Dictionary indexer throws
                // KeyNotFoundException for a missing key.
                System.Collections.Generic.Dictionary<string, object> frameInfo = (System.Collections.Generic.Dictionary<string, object>)frames[imageName];
                string relativePath = (!isThumb ? "/img/muebles/" : "/img/muebles_inv/") + imageName;
                string spritePath = UnityEngine.Application.persistentDataPath + relativePath;
                System.Collections.Generic.Dictionary<string, object> frame = (System.Collections.Generic.Dictionary<string, object>)frameInfo["frame"];
                System.Collections.Generic.Dictionary<string, object> spriteSourceSize = (System.Collections.Generic.Dictionary<string, object>)frameInfo["spriteSourceSize"];
                System.Collections.Generic.Dictionary<string, object> sourceSizeData = (System.Collections.Generic.Dictionary<string, object>)frameInfo["sourceSize"];
                UnityEngine.Vector2 framePosition = new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(frame["x"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(frame["y"]));
                UnityEngine.Vector2 frameSize;
                // A rotated frame is stored turned in the atlas, so its width and height are
                // swapped. A 100 by 40 sprite stored rotated has w 40 and h 100, so frameSize
                // becomes (100, 40).
                if (Boo.Lang.Runtime.RuntimeServices.ToBool(frameInfo["rotated"])) frameSize = new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(frame["h"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(frame["w"])); else frameSize = new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(frame["w"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(frame["h"]));
                // The JSON counts y from the top, while Texture2D pixel rows count from the
                // bottom. With an atlas height of 1024, frame y 100 and height 200, the copy
                // starts at row 1024 - 100 - 200 = 724.
                framePosition.y = atlasSize.y - framePosition.y - frameSize.y;
                // An untrimmed frame is placed at the origin of the full-size sprite. A trimmed
                // one is shifted by its spriteSourceSize x and y.
                UnityEngine.Vector2 offset = !Boo.Lang.Runtime.RuntimeServices.ToBool(frameInfo["trimmed"]) ? new UnityEngine.Vector2(0f, 0f) : new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(spriteSourceSize["x"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(spriteSourceSize["y"]));
                UnityEngine.Vector2 trimmedSize = new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(spriteSourceSize["w"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(spriteSourceSize["h"]));
                UnityEngine.Vector2 sourceSize = new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(sourceSizeData["w"]), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(sourceSizeData["h"]));
                // The offset is flipped to bottom-based rows in the same way as the frame
                // position. With a source height of 300, trim y 20 and trimmed height 200,
                // offset.y = 300 - (20 + 200) = 80.
                offset.y = sourceSize.y - (offset.y + trimmedSize.y);
                bool rotated = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(frameInfo["rotated"]);
                // The new texture has the full untrimmed source size, so a trimmed sprite gets
                // back its original dimensions.
                UnityEngine.Texture2D sprite = new UnityEngine.Texture2D((int)sourceSize.x, (int)sourceSize.y, UnityEngine.TextureFormat.ARGB32, false);
                // Every pixel is first cleared to transparent black. Areas the trimmed frame does
                // not cover then stay transparent.
                for (int y = 0; y < sourceSize.y; y++) {
                    for (int x = 0; x < sourceSize.x; x++) sprite.SetPixel(x, y, new UnityEngine.Color(0f, 0f, 0f, 0f));
                }
                for (int y = 0; y < frameSize.y; y++) {
                    // Unrotated pixels go to (x + offset.x, y + offset.y); with offset (10, 80),
                    // source pixel (5, 7) lands at (15, 87). For a rotated frame, the destination
                    // x is counted back from the source width and the destination y comes from the
                    // source x, which turns the frame upright.
                    for (int x = 0; x < frameSize.x; x++) sprite.SetPixel((int)(!rotated ? x + offset.x : sourceSize.x - (y + offset.x)), (int)(!rotated ? y + offset.y : x + offset.y), atlas.GetPixel((int)(x + framePosition.x), (int)(y + framePosition.y)));
                }
                // Apply pushes the SetPixel changes to the GPU. Users of last_loaded_mueble then
                // get a texture that shows the cut pixels.
                sprite.Apply();
                if (loadInLastLoaded) owner.last_loaded_mueble = sprite;
                // Uses the same file name and folder that DownloadCompleteMuebleEnumerator writes
                // a downloaded image to.
                System.IO.File.WriteAllBytes(spritePath, sprite.EncodeToPNG());
                // The atlas texture is destroyed once the copy is done. UnloadUnusedAssets is
                // yielded so the run finishes only after Unity has released the unused memory.
                UnityEngine.Object.Destroy(atlas);
                return Yield(5, UnityEngine.Resources.UnloadUnusedAssets());
            }
        }
    }
    /// <summary>
    /// Coroutine body that downloads a furniture item's full image and its inventory image from
    /// url_download_server into persistentDataPath/img. It limits concurrent downloads with
    /// muebles_downloading and marks the Mueble as local when both files arrive.
    /// </summary>
    [System.Serializable]
    internal sealed class DownloadCompleteMuebleGenerator : Boo.Lang.GenericGenerator<UnityEngine.WWW> {
        internal Mueble mueble;
        internal LocalInfo owner;
        public DownloadCompleteMuebleGenerator(Mueble m, LocalInfo self_) {
            mueble = m;
            owner = self_;
        }
        public override System.Collections.Generic.IEnumerator<UnityEngine.WWW> GetEnumerator() => new LocalInfo.DownloadCompleteMuebleGenerator.DownloadCompleteMuebleEnumerator(mueble, owner);
        [System.Serializable]
        internal sealed class DownloadCompleteMuebleEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WWW>, System.Collections.IEnumerator {
            internal string imagePath;
            internal UnityEngine.WWW imageRequest;
            internal string inventoryPath;
            internal UnityEngine.WWW inventoryRequest;
            internal Mueble mueble;
            internal LocalInfo owner;
            public DownloadCompleteMuebleEnumerator(Mueble m, LocalInfo self_) {
                mueble = m;
                owner = self_;
            }
            /// <summary>
            /// Cases 0 and 2 share the entry code, so a run held back by the limit returns through
            /// state 2 and repeats the check.
            /// </summary>
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                case 2:
                    // Yielding a default value waits one frame before the check is repeated. The
                    // test is strictly greater, so with a limit of 3, a new download still starts
                    // while three are running.
                    if (owner.muebles_downloading > owner.max_muebles_download) {
                        return YieldDefault(2);
                    }
                    System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/img/muebles");
                    System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/img/muebles_inv");
                    // The counter is raised before either request exists, and it is lowered in
                    // case 4 after both have completed.
                    owner.muebles_downloading = owner.muebles_downloading + 1;
                    string imageUrl = owner.url_download_server + "asset_bundles/muebles/" + mueble.imagen;
                    imagePath = UnityEngine.Application.persistentDataPath + "/img/muebles/" + mueble.imagen;
                    // Both requests are created before the first yield, so the two files download
                    // at the same time. The later yields only wait for each one to finish.
                    imageRequest = new UnityEngine.WWW(imageUrl);
                    string inventoryUrl = owner.url_download_server + "asset_bundles/muebles_inventario/" + mueble.imagen;
                    inventoryPath = UnityEngine.Application.persistentDataPath + "/img/muebles_inv/" + mueble.imagen;
                    inventoryRequest = new UnityEngine.WWW(inventoryUrl);
                    return Yield(3, imageRequest);
                case 3:
                    // By the time the image request is done, the inventory request may already be
                    // done too. Yielding a finished WWW lets the coroutine continue without delay.
                    return Yield(4, inventoryRequest);
                case 4:
                    owner.muebles_downloading = owner.muebles_downloading - 1;
                    // Each file is handled on its own, so one failed request still lets the other
                    // be saved. If both fail, DownloadError is called twice.
                    if (imageRequest != null && string.IsNullOrEmpty(imageRequest.error)) System.IO.File.WriteAllBytes(imagePath, imageRequest.bytes); else owner.DownloadError();
                    if (inventoryRequest != null && string.IsNullOrEmpty(inventoryRequest.error)) System.IO.File.WriteAllBytes(inventoryPath, inventoryRequest.bytes); else owner.DownloadError();
                    // isLocal is set only when both writes above took place.
                    if (imageRequest != null && string.IsNullOrEmpty(imageRequest.error) && inventoryRequest != null && string.IsNullOrEmpty(inventoryRequest.error)) mueble.isLocal = true;
                    // DLCinstalados grows by one for every finished attempt, whether or not either
                    // file was saved.
                    owner.DLCinstalados = owner.DLCinstalados + 1;
                    YieldDefault(1);
                    return false;
                }
                return false;
            }
        }
    }
    /// <summary>
    /// Coroutine body that opens the plugin session and loads the user and the friend list. It then
    /// registers a batch of web service calls under "amigos".
    /// </summary>
    [System.Serializable]
    internal sealed class InitFacebookGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds> {
        internal LocalInfo owner;
        public InitFacebookGenerator(LocalInfo self_) => owner = self_;
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator() => new LocalInfo.InitFacebookGenerator.InitFacebookEnumerator(owner);
        [System.Serializable]
        internal sealed class InitFacebookEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
            internal LocalInfo owner;
            public InitFacebookEnumerator(LocalInfo self_) => owner = self_;
            /// <summary>
            /// States 3 and 4 are polling points. Each MoveNext re-checks the plugin and yields for
            /// another frame until the pending request is over.
            /// </summary>
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    FacebookUnityPlugin.FacebookInit();
                    if (!FacebookUnityPlugin.FacebookIsSessionValid()) {
                        // An invalid session gets one wait of half a second before a single
                        // recheck. If it is still invalid, CheckSession ends the coroutine.
                        return Yield(2, new UnityEngine.WaitForSeconds(0.5f));
                    }
                    return CheckSession();
                case 2:
                    return CheckSession();
                case 3:
                    return WaitForUserInfo();
                case 4:
                    return WaitForFriends();
                }
                return false;
            }
            private bool CheckSession() {
                if (!FacebookUnityPlugin.FacebookIsSessionValid()) {
                    YieldDefault(1);
                    return false;
                }
                owner.logued_in_facebook = true;
                FacebookUnityPlugin.FacebookRequestUserInfo();
                // Called directly, so if the plugin is already free the friend request goes out in
                // the same frame.
                return WaitForUserInfo();
            }
            private bool WaitForUserInfo() {
                if (FacebookUnityPlugin.isBussy()) {
                    return YieldDefault(3);
                }
                // The friend request is sent only after isBussy turns false, which keeps the two
                // plugin requests from overlapping.
                FacebookUnityPlugin.FacebookRequestFriendInfo();
                return WaitForFriends();
            }
            private bool WaitForFriends() {
                if (FacebookUnityPlugin.isPending()) {
                    return YieldDefault(4);
                }
                // The busy flag is cleared only once isPending is false, after both requests have
                // finished.
                FacebookUnityPlugin.setUnbusy();
                string requests = owner.getLocalInfo("RequestFB");
                // Pending requests stored locally under "RequestFB" are parsed and handed to
                // load_requestFB before the friend list is rebuilt.
                owner.load_requestFB(LocalInfo.jsonToString(requests));
                // A new array replaces the old one, so ids from an earlier login are not kept.
                // Only friend_id values are stored.
                owner.amigosFB = new UnityScript.Lang.Array();
                System.Collections.IEnumerator friends = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(FacebookUnityPlugin.GetAllFacebookFriends());
                while (friends.MoveNext()) {
                    FacebookFriend friend = (FacebookFriend)friends.Current;
                    owner.amigosFB.Push(friend.friend_id);
                }
                owner.num_amigosFB = owner.amigosFB.Count;
                // The plugin name is copied only while usuario still has the same name as
                // user_backup. A result starting with "ERROR" is ignored, which keeps the current
                // name.
                if (owner.usuario.name == owner.user_backup.name) {
                    string userName = FacebookUnityPlugin.GetUserName();
                    if (!userName.StartsWith("ERROR", System.StringComparison.Ordinal)) owner.usuario.name = userName;
                }
                owner.usuario.idFacebook = FacebookUnityPlugin.GetUserID();
                // The web service names are queued in this order and passed together to
                // callWebService with the tag "amigos".
                UnityScript.Lang.Array services = new UnityScript.Lang.Array();
                services.Push("modUser");
                services.Push("setUserCupRecords");
                services.Push("setUserRaceRecords");
                services.Push("infinite_records");
                services.Push("setAmigosFB");
                services.Push("getAmigos");
                // The web call is started but not waited for, and the coroutine ends right after
                // it.
                owner.StartCoroutine_Auto(owner.callWebService(services, "amigos"));
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Coroutine body for a one-time popup asking a user who is not logged in to connect to
    /// Facebook. It checks its conditions, waits for any open popup to close and then builds the
    /// popup from the NotificationPopup prefab.
    /// </summary>
    [System.Serializable]
    internal sealed class RememberFacebookGenerator : Boo.Lang.GenericGenerator<object> {
        internal LocalInfo owner;
        public RememberFacebookGenerator(LocalInfo self_) => owner = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new LocalInfo.RememberFacebookGenerator.RememberFacebookEnumerator(owner);
        [System.Serializable]
        internal sealed class RememberFacebookEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
            internal LocalInfo owner;
            public RememberFacebookEnumerator(LocalInfo self_) => owner = self_;
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    // Runs only on a session where num_ejecuciones_date is 1, the user is not
                    // logged in and the first-visit mark for this reminder has not been set.
                    if (owner.logued_in_facebook || owner.num_ejecuciones_date != 1 || owner.usuario.HasAlreadyVisited(FirstVisit.RememberFacebook) != 0) {
                        YieldDefault(1);
                        return false;
                    }
                    return ShowWhenFree();
                case 2:
                    return ShowWhenFree();
                }
                return false;
            }
            /// <summary>
            /// popup_visible works as a single-popup lock. This method waits one frame at a time in
            /// state 2 while it is set, then sets it itself without clearing it.
            /// </summary>
            private bool ShowWhenFree() {
                if (owner.popup_visible) {
                    return YieldDefault(2);
                }
                // Ends without a popup when no_more_popups is set and popups_mostrados is still
                // below limite_popups_mostrados. In every other case the popup is shown and the
                // counter goes up.
                if (owner.popups_mostrados < owner.limite_popups_mostrados && owner.no_more_popups) return false;
                owner.popup_visible = true;
                owner.popups_mostrados = owner.popups_mostrados + 1;
                NotificationPopup popup = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent<NotificationPopup>();
                popup.name = "RememberFacebookNotificationPopup";
                popup.ChangeHeader("n_header_attention", 1);
                popup.ChangeImage("n_illust_happy");
                // The buttons call back into LocalInfo. Accept runs AceptarFacebook and cancel
                // runs CancelarFacebbok.
                popup.AddButton("m_btext_accept", new System.Action(owner.AceptarFacebook), 0, false);
                popup.AddButton("home_ranking_but_cancel", new System.Action(owner.CancelarFacebbok), 0, false);
                popup.AddTextLine("Connect to Facebook to play with your");
                popup.AddTextLine("friends! Do you want to log in now?");
                popup.RepositionNotification(false);
                // The first-visit mark is written after the popup is built, so the check in
                // MoveNext skips this reminder on later runs.
                owner.usuario.SetVisited(FirstVisit.RememberFacebook);
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Coroutine body for a popup suggesting that a logged-in user invite more friends, shown at
    /// most once per LocalInfo through RememberInviteFacebook_mostrado.
    /// </summary>
    [System.Serializable]
    internal sealed class RememberInviteFacebookGenerator : Boo.Lang.GenericGenerator<object> {
        internal LocalInfo owner;
        public RememberInviteFacebookGenerator(LocalInfo self_) => owner = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new LocalInfo.RememberInviteFacebookGenerator.RememberInviteFacebookEnumerator(owner);
        [System.Serializable]
        internal sealed class RememberInviteFacebookEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
            internal LocalInfo owner;
            public RememberInviteFacebookEnumerator(LocalInfo self_) => owner = self_;
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    // Needs all of the following: the popup not yet shown, a login, fewer than 10
                    // in-game friends, in-game friends below a quarter of num_amigosFB, and
                    // num_ejecuciones_date equal to 13. With 40 FB friends the quarter is 10, so 9
                    // in-game friends pass and 10 do not.
                    if (owner.RememberInviteFacebook_mostrado || !owner.logued_in_facebook || owner.amigos.Count >= 10 || owner.num_amigosFB * 0.25f <= owner.amigos.Count || owner.num_ejecuciones_date != 13) {
                        YieldDefault(1);
                        return false;
                    }
                    return ShowWhenFree();
                case 2:
                    return ShowWhenFree();
                }
                return false;
            }
            private bool ShowWhenFree() {
                if (owner.popup_visible) {
                    return YieldDefault(2);
                }
                if (owner.popups_mostrados < owner.limite_popups_mostrados && owner.no_more_popups) return false;
                owner.popups_mostrados = owner.popups_mostrados + 1;
                owner.popup_visible = true;
                // The shown flag is set only after the popup lock and the popup limit have been
                // passed, so a run that ends without a popup does not use it up.
                owner.RememberInviteFacebook_mostrado = true;
                NotificationPopup popup = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent<NotificationPopup>();
                popup.name = "RememberInviteFBNotificationPopup";
                popup.ChangeHeader("n_header_attention", 1);
                popup.ChangeImage("n_illust_happy");
                popup.AddButton("m_btext_accept", new System.Action(owner.AceptarInviteFB), 0, false);
                popup.AddButton("home_ranking_but_cancel", new System.Action(owner.CancelarInviteFB), 0, false);
                popup.AddTextLine("You have few friends");
                popup.AddTextLine("Do you want to invite more?");
                popup.RepositionNotification(false);
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Coroutine body for a popup urging a purchase with real money. It is gated by player level,
    /// by play time since rememberTrolTime and by whether such a purchase has already been made.
    /// </summary>
    [System.Serializable]
    internal sealed class RememberTrolModeGenerator : Boo.Lang.GenericGenerator<object> {
        internal LocalInfo owner;
        public RememberTrolModeGenerator(LocalInfo self_) => owner = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new LocalInfo.RememberTrolModeGenerator.RememberTrolModeEnumerator(owner);
        [System.Serializable]
        internal sealed class RememberTrolModeEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
            internal LocalInfo owner;
            public RememberTrolModeEnumerator(LocalInfo self_) => owner = self_;
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    // Play time is totalGameTime plus Time.time, the seconds since startup. 10800
                    // seconds is three hours. With totalGameTime 5000, Time.time 2000 and
                    // rememberTrolTime 0, the total is 7000, so the popup is skipped.
                    if (owner.usuario.level < 10 || owner.usuario.totalGameTime + UnityEngine.Time.time - owner.usuario.rememberTrolTime < 10800 || owner.usuario.comprarConDineroReal) {
                        YieldDefault(1);
                        return false;
                    }
                    return ShowWhenFree();
                case 2:
                    return ShowWhenFree();
                }
                return false;
            }
            /// <summary>
            /// Uses the same popup_visible lock and popup limit as the other reminders. The state 2
            /// wait repeats every frame until the lock is free.
            /// </summary>
            private bool ShowWhenFree() {
                if (owner.popup_visible) {
                    return YieldDefault(2);
                }
                if (owner.popups_mostrados < owner.limite_popups_mostrados && owner.no_more_popups) return false;
                owner.popup_visible = true;
                owner.popups_mostrados = owner.popups_mostrados + 1;
                NotificationPopup popup = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent<NotificationPopup>();
                popup.name = "RememberTrolModeNotificationPopup";
                popup.ChangeHeaderImage("s_flea");
                popup.ChangeHeader("n_header_attention", 1);
                // Accept calls AceptarTrolMode and refusal calls CancelarTrolMode. This coroutine
                // does not change rememberTrolTime itself.
                popup.AddButton("m_btext_accept", new System.Action(owner.AceptarTrolMode), 0, false);
                popup.AddButton("m_btext_store_nothanks", new System.Action(owner.CancelarTrolMode), 0, false);
                popup.AddTextLine("Good goodies! Buy something with");
                popup.AddTextLine("real money in the shop and you will");
                popup.AddTextLine("get rid off ads! Go now?");
                popup.RepositionNotification(false);
                YieldDefault(1);
                return false;
            }
        }
    }
    /// <summary>
    /// Coroutine body for a popup asking a logged-in user with few in-game friends to invite more,
    /// shown at most once every three hours of play.
    /// </summary>
    [System.Serializable]
    internal sealed class ReminderInviteFacebookFriendsGenerator : Boo.Lang.GenericGenerator<object> {
        internal LocalInfo owner;
        public ReminderInviteFacebookFriendsGenerator(LocalInfo self_) => owner = self_;
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator() => new LocalInfo.ReminderInviteFacebookFriendsGenerator.ReminderInviteFacebookFriendsEnumerator(owner);
        [System.Serializable]
        internal sealed class ReminderInviteFacebookFriendsEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
            internal LocalInfo owner;
            public ReminderInviteFacebookFriendsEnumerator(LocalInfo self_) => owner = self_;
            public override bool MoveNext() {
                switch (_state) {
                case 0:
                    // Total play time is measured the same way as in the purchase reminder, as the
                    // saved total plus the seconds since this launch.
                    float playTime = owner.usuario.totalGameTime + UnityEngine.Time.time;
                    // Skipped when the session is invalid, when there are more than 3 in-game
                    // friends, or when fewer than 10800 seconds have passed since
                    // tiempoAccFBReminder.
                    if (!FacebookUnityPlugin.FacebookIsSessionValid() || owner.amigos.Count > 3 || playTime - owner.usuario.tiempoAccFBReminder < 10800) {
                        YieldDefault(1);
                        return false;
                    }
                    // The time stamp is saved before waiting for a free popup slot, so the
                    // three-hour wait restarts even if the popup limit then stops the popup.
                    owner.usuario.tiempoAccFBReminder = playTime;
                    return ShowWhenFree();
                case 2:
                    return ShowWhenFree();
                }
                return false;
            }
            private bool ShowWhenFree() {
                if (owner.popup_visible) {
                    return YieldDefault(2);
                }
                if (owner.popups_mostrados < owner.limite_popups_mostrados && owner.no_more_popups) return false;
                owner.popup_visible = true;
                owner.popups_mostrados = owner.popups_mostrados + 1;
                NotificationPopup popup = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent<NotificationPopup>();
                popup.name = "ReminderInviteFacebookFriendsNotificationPopup";
                popup.ChangeHeader("n_header_wait", 1);
                popup.ChangeImage("n_illust_race");
                // Accept calls AceptarInviteFBFriends and cancel calls CancelarInviteFBFriends.
                popup.AddButton("m_btext_accept", new System.Action(owner.AceptarInviteFBFriends), 0, false);
                popup.AddButton("home_ranking_but_cancel", new System.Action(owner.CancelarInviteFBFriends), 0, false);
                popup.AddTextLine("Give me your force Pegasus!");
                popup.AddTextLine("Why you don't invite your friends");
                popup.AddTextLine("to get more rewards?");
                popup.RepositionNotification(false);
                YieldDefault(1);
                return false;
            }
        }
    }
    [System.Serializable]
    internal sealed partial class ReminderNoLoggedInFBGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine> {
        internal LocalInfo ecm;
        /// <summary>
        /// The constructor stores the owning LocalInfo in ecm, and GetEnumerator passes it on to
        /// each new enumerator.
        /// </summary>
        public ReminderNoLoggedInFBGenerator(LocalInfo self_) => ecm = self_;
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator() => new LocalInfo.ReminderNoLoggedInFBGenerator.ReminderNoLoggedInFBEnumerator(ecm);
        [System.Serializable]
        internal sealed partial class ReminderNoLoggedInFBEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator {
            internal float ecn;
            internal ShopItemInfo eco;
            internal NotificationPopup ecp;
            internal LocalInfo ecq;
            /// <summary>
            /// The enumerator keeps the owning LocalInfo in ecq.
            /// </summary>
            public ReminderNoLoggedInFBEnumerator(LocalInfo self_) => ecq = self_;
        }
    }
}
