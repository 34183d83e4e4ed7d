using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityScript.Lang;

public partial class LocalInfo : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Count of missing downloadable items. HasAllCupsInLocal, HasAllRacesInLocal and
    /// IsCupContentInLocal only add to it and never reset it, so running a check twice counts the
    /// same item twice.
    /// </summary>
    public int DLCpendientes;
    /// <summary>
    /// Passed with CONSUMER_SECRET to both GetRequestToken and GetAccessToken.
    /// </summary>
    public string CONSUMER_KEY = string.Empty;
    public string CONSUMER_SECRET = string.Empty;
    /// <summary>
    /// Copy of the stored Twitter credentials, rebuilt by LoadTwitterUserInfo and read by
    /// IsTwitterLogged. It stays null until LoadTwitterUserInfo first runs.
    /// </summary>
    public Twitter.AccessTokenResponse m_AccessTokenResponse;
    /// <summary>
    /// Set when a request token is asked for. Cleared when the verify step fails or when the
    /// access-token step ends, whether it succeeds or fails.
    /// </summary>
    public bool is_trying_login;
    /// <summary>
    /// Tweet text kept for resending after login. OnAccessTokenCallback posts it if it is
    /// non-empty, and failed logins clear it. OnPostTweet keeps it only for an unauthorized result.
    /// </summary>
    public string retry_msg = string.Empty;
    public UnityEngine.GameObject loading_screen;
    public string level_should_load = string.Empty;
    public DateTime photo_coldown;
    public TiposPantallas destinyLoad;
    /// <summary>
    /// Parent of all pooled effect copies. PrecachePooledFX or GetPooledFX finds or creates it on
    /// first use.
    /// </summary>
    public UnityEngine.GameObject pool_container;
    /// <summary>
    /// Maps a prefab's object name to its GameObjectPool, so two prefabs with the same name share
    /// one pool.
    /// </summary>
    public Hashtable pool_fx = new Hashtable();
    /// <summary>
    /// Slot count for pools that GetPooledFX creates on demand. It must be at least 1, because
    /// GetPooledFX reads slot cur_index right after creating the pool.
    /// </summary>
    public int default_pool_size;

    /// <summary>
    /// Second login step. On success it trades the verified request token for an access token, and
    /// the chain goes on in OnAccessTokenCallback. On failure it ends the attempt and drops any
    /// pending tweet.
    /// </summary>
    public virtual void OnVerifiedTokenCallback(bool success, Twitter.RequestTokenResponse response)
    {
        if (success)
            base.StartCoroutine(Twitter.API.GetAccessToken(this.CONSUMER_KEY, this.CONSUMER_SECRET, response.Token, response.TokenVerifier, new Twitter.AccessTokenCallback(this.OnAccessTokenCallback)));
        else
        {
            this.is_trying_login = false;
            this.retry_msg = string.Empty;
        }
        return;
    }

    /// <summary>
    /// Last login step. It ends the attempt, and on success saves the four credential values on
    /// usuario, rebuilds m_AccessTokenResponse from them and resends the pending tweet.
    /// </summary>
    public virtual void OnAccessTokenCallback(bool success, Twitter.AccessTokenResponse response)
    {
        this.is_trying_login = false;
        if (success)
        {
            this.usuario.twitter_user_id = response.UserId;
            this.usuario.twitter_screen_name = response.ScreenName;
            this.usuario.twitter_token = response.Token;
            this.usuario.twitter_token_secret = response.TokenSecret;
            // When all returned values are non-empty, LoadTwitterUserInfo takes its logged-in
            // branch and does not start a new request token.
            this.LoadTwitterUserInfo();
            // The pending message is resent without an image.
            if (this.retry_msg != string.Empty)
                this.StartCoroutine(this.TwitterPost(this.retry_msg, null));
        }
        else
            this.retry_msg = string.Empty;
        return;
    }

    /// <summary>
    /// Copies usuario's stored credentials into m_AccessTokenResponse. If the token, screen name or
    /// token secret is empty, it starts a new login by asking for a request token, and
    /// OnRequestTokenCallback continues the chain.
    /// </summary>
    public virtual void LoadTwitterUserInfo()
    {
        if (this.m_AccessTokenResponse != null)
            this.m_AccessTokenResponse = null;
        // The previous step leaves the field null, so each call builds a new response object.
        if (this.m_AccessTokenResponse == null)
            this.m_AccessTokenResponse = new Twitter.AccessTokenResponse();
        this.m_AccessTokenResponse.UserId = this.usuario.twitter_user_id;
        this.m_AccessTokenResponse.ScreenName = this.usuario.twitter_screen_name;
        this.m_AccessTokenResponse.Token = this.usuario.twitter_token;
        this.m_AccessTokenResponse.TokenSecret = this.usuario.twitter_token_secret;
        if (!String.IsNullOrEmpty(this.m_AccessTokenResponse.Token) && !String.IsNullOrEmpty(this.m_AccessTokenResponse.ScreenName) && !String.IsNullOrEmpty(this.m_AccessTokenResponse.Token) && !String.IsNullOrEmpty(this.m_AccessTokenResponse.TokenSecret))
        {
            this.is_trying_login = false;
        }
        else
        {
            // The flag is set before the coroutine starts, so callers see the login as in progress
            // right away.
            this.is_trying_login = true;
            base.StartCoroutine(Twitter.API.GetRequestToken(this.CONSUMER_KEY, this.CONSUMER_SECRET, new Twitter.RequestTokenCallback(this.OnRequestTokenCallback)));
        }
        return;
    }

    /// <summary>
    /// Returns null before LoadTwitterUserInfo has first run. After that it returns a boxed bool
    /// that is true when the token, screen name and token secret are all non-empty. Callers must
    /// handle both a null and a bool result.
    /// </summary>
    [Boo.Lang.DuckTyped]
    public virtual System.Object IsTwitterLogged()
    {
        if (this.m_AccessTokenResponse == null)
            return null;
        return !String.IsNullOrEmpty(this.m_AccessTokenResponse.Token) && !String.IsNullOrEmpty(this.m_AccessTokenResponse.ScreenName) && !String.IsNullOrEmpty(this.m_AccessTokenResponse.Token) && !String.IsNullOrEmpty(this.m_AccessTokenResponse.TokenSecret);
    }

    /// <summary>
    /// Handles a tweet result. Success gives coins, marks the SocialShare first visit and destroys
    /// objects named NewGift(Clone); failure re-enables the Twitter button. An unauthorized result
    /// wipes the stored credentials and calls LoadTwitterUserInfo to start a new login, while
    /// retry_msg is kept for resending.
    /// </summary>
    public virtual void OnPostTweet(bool success, bool unauthorized)
    {
        if (success)
        {
            this.LluviaDeMonedas();
            this.usuario.SetVisited(FirstVisit.SocialShare);
            for (System.Object obj = UnityEngine.GameObject.Find("NewGift(Clone)"); RuntimeServices.ToBool(obj); obj = UnityEngine.GameObject.Find("NewGift(Clone)"))
            {
                object o = obj;
                // Find's result is held as object, so it is coerced to UnityEngine.Object before
                // Destroy.
                if (!(obj is UnityEngine.Object))
                    o = RuntimeServices.Coerce(o, typeof(UnityEngine.Object));
                UnityEngine.Object.Destroy((UnityEngine.Object)o);
            }
        }
        else if (!success && UnityEngine.GameObject.Find("Twitter"))
            ((Button)UnityEngine.GameObject.Find("Twitter").GetComponent(typeof(Button))).EnableButton();
        // This is checked apart from success, so an unauthorized flag is acted on whatever the
        // post outcome was.
        if (unauthorized)
        {
            if (UnityEngine.GameObject.Find("Twitter"))
                ((Button)UnityEngine.GameObject.Find("Twitter").GetComponent(typeof(Button))).EnableButton();
            // With all four values cleared, the token is empty, so LoadTwitterUserInfo takes its
            // login branch.
            this.usuario.twitter_user_id = String.Empty;
            this.usuario.twitter_screen_name = String.Empty;
            this.usuario.twitter_token = String.Empty;
            this.usuario.twitter_token_secret = String.Empty;
            this.LoadTwitterUserInfo();
        }
        else
            this.retry_msg = string.Empty;
        return;
    }

    /// <summary>
    /// Wraps TwitterPostGenerator so the post can run under StartCoroutine. image is null when
    /// OnAccessTokenCallback resends retry_msg.
    /// </summary>
    public virtual IEnumerator TwitterPost(string message, UnityEngine.Texture2D image)
    {
        return new TwitterPostGenerator(message, image, this).GetEnumerator();
    }

    /// <summary>
    /// Short form: it does not unload assets and uses quick fading.
    /// </summary>
    public virtual IEnumerator loadingScreen(string initFade, string endFade)
    {
        yield return this.StartCoroutine(this.loadingScreen(initFade, endFade, false));
    }

    /// <summary>
    /// Passes _bDoQuick as true.
    /// </summary>
    public virtual IEnumerator loadingScreen(string initFade, string endFade, bool limpiar)
    {
        yield return this.StartCoroutine(this.loadingScreen(initFade, endFade, limpiar, true));
    }

    /// <summary>
    /// Creates the LoadingScreen prefab when none exists and endFade is empty. It then runs the
    /// fade-in and the fade-out in that order, waiting for each, and can free unused assets at the
    /// end. An empty fade name skips that phase. If only endFade is given and no screen exists,
    /// nothing is shown or faded.
    /// </summary>
    public virtual IEnumerator loadingScreen(string initFade, string endFade, bool limpiar, bool _bDoQuick)
    {
        if (!this.loading_screen && endFade == string.Empty)
        {
            this.loading_screen = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("LoadingScreen", typeof(UnityEngine.GameObject)));
            // Parented to the main camera so the screen follows the view. Camera.main is null when
            // no camera is tagged MainCamera.
            this.loading_screen.transform.parent = UnityEngine.Camera.main.transform;
            ((UnityEngine.Object)this.loading_screen).name = "LoadingScreen";
        }
        if (initFade != string.Empty && this.loading_screen)
        {
            ((LoadingScreen)this.loading_screen.GetComponent(typeof(LoadingScreen))).bDoQuick = _bDoQuick;
            yield return this.StartCoroutine(((LoadingScreen)this.loading_screen.GetComponent(typeof(LoadingScreen))).InitWithFade(initFade));
        }
        if (endFade != string.Empty && this.loading_screen)
            yield return this.StartCoroutine(((LoadingScreen)this.loading_screen.GetComponent(typeof(LoadingScreen))).EndWithFade(endFade));
        // Runs after both fade phases have finished, even if neither ran.
        if (limpiar)
            UnityEngine.Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// For each item paid with real money, fills priceLocale and value from StoreKitUnity's product
    /// for productStoreId. Other items keep their values.
    /// </summary>
    public virtual void loadShopItemList()
    {
        StoreKitUnity.Product product;
        int num = 0;
        ShopItemInfo[] array = this.shop_item_list;
        int length = array.Length;
        for (int i = num; i < length; i++)
        {
            if (array[i].pay_in_money())
            {
                // StoreKitUnity must already have a product for this id, since its fields are read
                // on the next lines.
                product = StoreKitUnity.GetProductOfThisId(array[i].productStoreId);
                array[i].priceLocale = product.price;
                array[i].value = product.productValue;
            }
        }
        return;
    }

    /// <summary>
    /// Updates only the priceLocale of the item at pos, using the given id instead of the item's
    /// own productStoreId.
    /// </summary>
    public virtual void loadShopItem(int pos, string id)
    {
        ShopItemInfo shopItemInfo = this.shop_item_list[pos] as ShopItemInfo;
        StoreKitUnity.Product product = StoreKitUnity.GetProductOfThisId(id);
        shopItemInfo.priceLocale = product.price;
        return;
    }

    public virtual TiposPantallas getDestiniLoad()
    {
        return this.destinyLoad;
    }

    public virtual void setDestiniLoad(TiposPantallas destiny)
    {
        this.destinyLoad = destiny;
        return;
    }

    /// <summary>
    /// Makes num inactive copies of fx_inst and stores them as the pool for its name. If a pool for
    /// that name already exists, even one made on demand by GetPooledFX, nothing is added, so
    /// precaching must come before the first GetPooledFX for that prefab.
    /// </summary>
    public virtual void PrecachePooledFX(UnityEngine.GameObject fx_inst, int num)
    {
        if (!this.pool_container)
        {
            this.pool_container = UnityEngine.GameObject.Find("Zonas/pool_obj");
            if (!this.pool_container)
            {
                this.pool_container = new UnityEngine.GameObject();
                ((UnityEngine.Object)this.pool_container.gameObject).name = "Zonas/pool_obj";
            }
        }
        if (!this.pool_fx.ContainsKey(((UnityEngine.Object)fx_inst).name))
        {
            // num sets the pool size for good, because GetPooledFX only rotates through these
            // slots and never grows the array.
            UnityEngine.GameObject[] array = new UnityEngine.GameObject[num];
            int num2 = 0;
            UnityEngine.GameObject[] array2 = array;
            int length = array2.Length;
            for (int i = num2; i < length; i++)
            {
                array2[i] = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(fx_inst);
                // Copies that carry AutoDestroy get is_pooled set.
                if ((AutoDestroy)array2[i].GetComponent(typeof(AutoDestroy)))
                    ((AutoDestroy)array2[i].GetComponent(typeof(AutoDestroy))).is_pooled = true;
                array2[i].transform.parent = this.pool_container.transform;
                // Particles are cleared before the copy is hidden, so it has no leftover particles
                // when it is handed out.
                UnityEngine.Component[] componentsInChildren = array2[i].GetComponentsInChildren(typeof(UnityEngine.ParticleSystem));
                int num3 = 0;
                UnityEngine.Component[] array3 = componentsInChildren;
                int length2 = array3.Length;
                for (int j = num3; j < length2; j++)
                {
                    ((UnityEngine.ParticleSystem)array3[j]).Clear();
                }
                LocalInfo.MutantSetActiveRecursively(array2[i], false);
            }
            // A cur_index of 0 makes GetPooledFX hand out slot 0 first.
            GameObjectPool gameObjectPool = new GameObjectPool();
            gameObjectPool.cur_index = 0;
            gameObjectPool.pool = array;
            this.pool_fx[((UnityEngine.Object)fx_inst).name] = gameObjectPool;
        }
        return;
    }

    /// <summary>
    /// Returns the next object in fx_inst's pool in rotation. It creates the pool
    /// (default_pool_size slots) and refills empty slots on demand, then activates the object and
    /// starts any particle system that is not playing. With 3 slots, calls return slots 0, 1, 2, 0,
    /// and so on, so the fourth call reuses the first object even if it is still active.
    /// </summary>
    public virtual UnityEngine.GameObject GetPooledFX(UnityEngine.GameObject fx_inst)
    {
        if (!this.pool_container)
        {
            this.pool_container = UnityEngine.GameObject.Find("Zonas/pool_obj");
            if (!this.pool_container)
            {
                this.pool_container = new UnityEngine.GameObject();
                ((UnityEngine.Object)this.pool_container.gameObject).name = "Zonas/pool_obj";
            }
        }
        if (!this.pool_fx.ContainsKey(((UnityEngine.Object)fx_inst).name))
        {
            UnityEngine.GameObject[] array = new UnityEngine.GameObject[this.default_pool_size];
            GameObjectPool gameObjectPool = new GameObjectPool();
            gameObjectPool.cur_index = 0;
            gameObjectPool.pool = array;
            this.pool_fx[((UnityEngine.Object)fx_inst).name] = gameObjectPool;
        }
        if (this.pool_fx.ContainsKey(((UnityEngine.Object)fx_inst).name))
        {
            object obj = this.pool_fx[((UnityEngine.Object)fx_inst).name];
            if (!(obj is GameObjectPool))
                obj = RuntimeServices.Coerce(obj, typeof(GameObjectPool));
            GameObjectPool g = (GameObjectPool)obj;
            UnityEngine.GameObject gameObject = g.pool[g.cur_index];
            // Unity's object check is also false for an object destroyed after it was pooled, so
            // such a slot gets a new copy.
            if (!gameObject)
            {
                gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(fx_inst);
                gameObject.transform.parent = this.pool_container.transform;
                g.pool[g.cur_index] = gameObject;
                if ((AutoDestroy)gameObject.GetComponent(typeof(AutoDestroy)))
                    ((AutoDestroy)gameObject.GetComponent(typeof(AutoDestroy))).is_pooled = true;
            }
            // Advances before the object is used. For example, with 4 slots and cur_index 3 the
            // index wraps to 0.
            g.cur_index = (g.cur_index + 1) % g.pool.Length;
            LocalInfo.MutantSetActiveRecursively(gameObject, true);
            UnityEngine.Component[] componentsInChildren = gameObject.GetComponentsInChildren(typeof(UnityEngine.ParticleSystem));
            int num = 0;
            UnityEngine.Component[] array = componentsInChildren;
            int length = array.Length;
            for (int i = num; i < length; i++)
            {
                // Only stopped systems are started, so a reused object that is still playing keeps
                // its current emission.
                if (!((UnityEngine.ParticleSystem)array[i]).isPlaying)
                    ((UnityEngine.ParticleSystem)array[i]).Play();
            }
            return gameObject;
        }
        return null;
    }

    public virtual void FreePooledFX(string fx_name)
    {
    }

    /// <summary>
    /// Reads the cached ExtraCups JSON and returns false if any listed cup bundle is missing. Each
    /// missing cup adds 1 to DLCpendientes, plus 1 for each of its bronze, silver and gold muebles
    /// that is not local. For example, a missing cup with only its gold mueble present adds 3. When
    /// end is not OK, nothing is checked and the result is true.
    /// </summary>
    public virtual bool HasAllCupsInLocal()
    {
        bool b = true;
        Dictionary<string, object> dictionary = LocalInfo.jsonToString(this.getLocalInfo("ExtraCups"));
        // The dictionary indexer throws if the key is absent, so the stored ExtraCups info must
        // contain end.
        if (RuntimeServices.EqualityOperator(dictionary["end"], "OK"))
        {
            System.Object obj = dictionary["listadoCopas"];
            if (!(obj is Dictionary<string, object>))
                obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
            Dictionary<string, object> dictionary2 = (Dictionary<string, object>)obj;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(dictionary2["copas"]);
            while (enumerator.MoveNext())
            {
                System.Object obj2 = enumerator.Current;
                if (!(obj2 is Dictionary<string, object>))
                    obj2 = RuntimeServices.Coerce(obj2, typeof(Dictionary<string, object>));
                Dictionary<string, object> dictionary3 = (Dictionary<string, object>)obj2;
                // codigo is used as a direct index into jetbee_cups, so every listed code must be
                // a valid index there.
                int num = RuntimeServices.UnboxInt32(dictionary3["codigo"]);
                UnityRuntimeServices.Update(enumerator, dictionary3);
                if (!this.IsCupInLocal(num))
                {
                    b = false;
                    this.DLCpendientes++;
                    if (!this.IsMuebleInLocal(this.jetbee_cups[num].cup_mueble_bronze))
                        this.DLCpendientes++;
                    if (!this.IsMuebleInLocal(this.jetbee_cups[num].cup_mueble_silver))
                        this.DLCpendientes++;
                    if (!this.IsMuebleInLocal(this.jetbee_cups[num].cup_mueble_gold))
                        this.DLCpendientes++;
                }
            }
            // Called once after the loop, not once per cup.
            UnityEngine.Resources.UnloadUnusedAssets();
        }
        return b;
    }

    /// <summary>
    /// A cup counts as present if its downloaded bundle exists for folder_version. It also counts
    /// if it ships in Resources as a Cup-&lt;id&gt;_bundle text asset or as asset bundles under
    /// LevelsAndroid/Cup-&lt;id&gt;. For example, id 4 first checks
    /// Niveles/&lt;folder_version&gt;/Cup-4.unity3d under persistentDataPath.
    /// </summary>
    public virtual bool IsCupInLocal(int id)
    {
        bool b;
        if (File.Exists(UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/Cup-" + id + ".unity3d"))
        {
            b = true;
        }
        else
        {
            string text = "LevelsAndroid/Cup-";
            UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(text + id + "_bundle", typeof(UnityEngine.TextAsset));
            if (textAsset)
                b = true;
            else
            {
                // LoadAll loads every matching bundle only so they can be counted.
                int length = UnityEngine.Resources.LoadAll(text + id, typeof(UnityEngine.AssetBundle)).Length;
                b = length > 0;
            }
        }
        return b;
    }

    /// <summary>
    /// Downloads, in list order, each ExtraCups cup whose bundle is not local and saves it where
    /// IsCupInLocal looks for it. The cup's missing muebles are started as separate coroutines that
    /// are not waited on. A failed cup request clears there_is_internet, calls DownloadError and
    /// ends the loop; cups already saved stay on disk.
    /// </summary>
    public virtual IEnumerator CheckCupsDownload()
    {
        // CreateDirectory does nothing if the folder exists. It must run before WriteAllBytes
        // writes into it.
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/");
        Dictionary<string, object> json = LocalInfo.jsonToString(this.getLocalInfo("ExtraCups"));
        if (RuntimeServices.EqualityOperator(json["end"], "OK"))
        {
            System.Object obj = json["listadoCopas"];
            if (!(obj is Dictionary<string, object>))
                obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
            Dictionary<string, object> jcopas = (Dictionary<string, object>)obj;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(jcopas["copas"]);
            while (enumerator.MoveNext())
            {
                System.Object obj2 = enumerator.Current;
                if (!(obj2 is Dictionary<string, object>))
                    obj2 = RuntimeServices.Coerce(obj2, typeof(Dictionary<string, object>));
                Dictionary<string, object> jcopa = (Dictionary<string, object>)obj2;
                int codCopa = RuntimeServices.UnboxInt32(jcopa["codigo"]);
                UnityRuntimeServices.Update(enumerator, jcopa);
                if (!this.IsCupInLocal(codCopa))
                {
                    if (!this.IsMuebleInLocal(this.jetbee_cups[codCopa].cup_mueble_bronze))
                        this.StartCoroutine(this.DownloadCompleteMueble(this.mueblesDB[this.jetbee_cups[codCopa].cup_mueble_bronze] as Mueble));
                    if (!this.IsMuebleInLocal(this.jetbee_cups[codCopa].cup_mueble_silver))
                        this.StartCoroutine(this.DownloadCompleteMueble(this.mueblesDB[this.jetbee_cups[codCopa].cup_mueble_silver] as Mueble));
                    if (!this.IsMuebleInLocal(this.jetbee_cups[codCopa].cup_mueble_gold))
                        this.StartCoroutine(this.DownloadCompleteMueble(this.mueblesDB[this.jetbee_cups[codCopa].cup_mueble_gold] as Mueble));
                    string text = UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/Cup-" + codCopa + ".unity3d";
                    UnityEngine.WWW wWW = new UnityEngine.WWW(this.url_download_server + "asset_bundles_android/" + this.folder_version + "/levels/Cup-" + codCopa + ".unity3d");
                    // peticionesActivas counts requests in flight. It is decremented right after
                    // the yield, so it stays balanced on errors too.
                    this.peticionesActivas++;
                    // Exposed to LoadingScreen while the request runs and cleared as soon as it
                    // finishes.
                    LoadingScreen.current_www = wWW;
                    yield return wWW;
                    LoadingScreen.current_www = null;
                    this.peticionesActivas--;
                    // On success the response bytes are written unchanged to the path IsCupInLocal
                    // checks.
                    if (wWW != null && string.IsNullOrEmpty(wWW.error))
                        File.WriteAllBytes(text, wWW.bytes);
                    else if (wWW != null && !string.IsNullOrEmpty(wWW.error))
                    {
                        this.there_is_internet = false;
                        this.DownloadError();
                        // break leaves the while loop and ends the coroutine. DLCinstalados is not
                        // incremented for the failed cup.
                        break;
                    }
                    wWW = null;
                    // Waits for unused assets to unload before the next cup is requested.
                    yield return UnityEngine.Resources.UnloadUnusedAssets();
                    this.DLCinstalados++;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Races are numbered 1 to races.Length, and each missing race adds 1 to DLCpendientes. For
    /// example, 5 races with races 2 and 5 missing adds 2 and returns false. The cup's extra
    /// content is checked last and adds its own count.
    /// </summary>
    public virtual bool HasAllRacesInLocal(int cup)
    {
        bool b = true;
        int length = this.jetbee_cups[cup].races.Length;
        for (int i = 1; i <= length; i++)
        {
            if (!this.IsRaceInLocal(cup, i))
            {
                b = false;
                this.DLCpendientes++;
            }
            // Runs after each race check, so unloading happens once per race.
            UnityEngine.Resources.UnloadUnusedAssets();
        }
        // Called even when a race is missing, so DLCpendientes counts both kinds of item.
        bool flag = this.IsCupContentInLocal(cup);
        b &= flag;
        return b;
    }

    /// <summary>
    /// cup_content_dl is a comma-separated list of file names, and empty entries are skipped, so
    /// "a,,b" checks a and b. A cup index past the end of jetbee_cups, or an empty list, returns
    /// true.
    /// </summary>
    public virtual bool IsCupContentInLocal(int cup)
    {
        bool b = true;
        if (cup < this.jetbee_cups.Length && !String.IsNullOrEmpty(this.jetbee_cups[cup].cup_content_dl) && this.jetbee_cups[cup].cup_content_dl != string.Empty)
        {
            // "," [0] is the comma character.
            string[] array = this.jetbee_cups[cup].cup_content_dl.Split(new char[] { "," [0] });
            int num = 0;
            string[] array2 = array;
            int length = array2.Length;
            for (int i = num; i < length; i++)
            {
                if (array2[i] != string.Empty && !this.IsCupContentFileInLocal(array2[i]))
                {
                    b = false;
                    this.DLCpendientes++;
                }
            }
        }
        return b;
    }

    public virtual bool IsCupContentFileInLocal(string dl_file)
    {
        return true;
    }

    /// <summary>
    /// Races of cup 0 are reported present. For other cups, a race is present if scene
    /// Nivel-&lt;cup&gt;-&lt;race&gt; can be loaded from the build, or if
    /// Streamed-Nivel-&lt;cup&gt;-&lt;race&gt;.unity3d exists in the download folder. For example,
    /// cup 2 race 3 checks scene Nivel-2-3.
    /// </summary>
    public virtual bool IsRaceInLocal(int cup, int race)
    {
        string text = "Nivel-" + cup + "-" + race;
        bool flag = cup == 0;
        if (cup != 0)
        {
            flag = UnityEngine.Application.CanStreamedLevelBeLoaded(text);
        }
        if (!flag)
        {
            flag = File.Exists(UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/Streamed-" + text + ".unity3d");
        }
        return flag;
    }

    /// <summary>
    /// Downloads each missing race bundle of the cup, then each listed content file that
    /// IsCupContentFileInLocal reports missing. A failed race request stops only the race loop, so
    /// the content loop still runs. A failed content request ends that loop.
    /// </summary>
    public virtual IEnumerator CheckRacesDownload(int cup)
    {
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/");
        // Content files are saved in this subfolder, apart from the race bundles.
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/cup_content");
        int num_races = this.jetbee_cups[cup].races.Length;
        for (int race = 1; race <= num_races; race++)
        {
            if (!this.IsRaceInLocal(cup, race))
            {
                // Same path that IsRaceInLocal checks, so a saved race is found by the next check.
                string text = UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/Streamed-Nivel-" + cup + "-" + race + ".unity3d";
                if (!File.Exists(text))
                {
                    UnityEngine.WWW wWW = new UnityEngine.WWW(this.url_download_server + "asset_bundles_android/" + this.folder_version + "/levels/Streamed-Nivel-" + cup + "-" + race + ".unity3d");
                    this.peticionesActivas++;
                    LoadingScreen.current_www = wWW;
                    yield return wWW;
                    LoadingScreen.current_www = null;
                    this.peticionesActivas--;
                    if (wWW != null && string.IsNullOrEmpty(wWW.error))
                        File.WriteAllBytes(text, wWW.bytes);
                    else
                    {
                        this.there_is_internet = false;
                        this.DownloadError();
                        break;
                    }
                    wWW = null;
                    yield return UnityEngine.Resources.UnloadUnusedAssets();
                }
                // Counted for every race that IsRaceInLocal reported missing, even when the file
                // already existed and no request was made.
                this.DLCinstalados++;
            }
        }
        // Split is called with no null check here, so cup_content_dl must not be null, unlike in
        // IsCupContentInLocal.
        string[] dl_content = this.jetbee_cups[cup].cup_content_dl.Split(new char[] { "," [0] });
        int num = 0;
        string[] array = dl_content;
        int length = array.Length;
        for (int i = num; i < length; i++)
        {
            if (array[i] != string.Empty)
            {
                if (!this.IsCupContentFileInLocal(array[i]))
                {
                    string text = UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/cup_content/" + array[i];
                    UnityEngine.WWW wWW = new UnityEngine.WWW(this.url_download_server + "asset_bundles_android/" + this.folder_version + "/levels/cup_content/" + array[i]);
                    this.peticionesActivas++;
                    LoadingScreen.current_www = wWW;
                    yield return wWW;
                    LoadingScreen.current_www = null;
                    this.peticionesActivas--;
                    if (wWW != null && string.IsNullOrEmpty(wWW.error))
                        File.WriteAllBytes(text, wWW.bytes);
                    else if (wWW != null && !string.IsNullOrEmpty(wWW.error))
                    {
                        this.there_is_internet = false;
                        this.DownloadError();
                        break;
                    }
                    wWW = null;
                    yield return UnityEngine.Resources.UnloadUnusedAssets();
                    this.DLCinstalados++;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Same flow for the copasInfinitas entries, saved under ModoInfinito. File names are
    /// one-based, so codigo 0 downloads InfiniteCup-1.unity3d. The request is skipped when the file
    /// already exists, but the cup is still counted in DLCinstalados.
    /// </summary>
    public virtual IEnumerator CheckCupsInfModDownload()
    {
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/ModoInfinito/");
        Dictionary<string, object> json = LocalInfo.jsonToString(this.getLocalInfo("ExtraCups"));
        if (RuntimeServices.EqualityOperator(json["end"], "OK"))
        {
            System.Object obj = json["listadoCopas"];
            if (!(obj is Dictionary<string, object>))
                obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
            Dictionary<string, object> jcopas = (Dictionary<string, object>)obj;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(jcopas["copasInfinitas"]);
            while (enumerator.MoveNext())
            {
                System.Object obj2 = enumerator.Current;
                if (!(obj2 is Dictionary<string, object>))
                    obj2 = RuntimeServices.Coerce(obj2, typeof(Dictionary<string, object>));
                Dictionary<string, object> jcopa = (Dictionary<string, object>)obj2;
                int codCopa = RuntimeServices.UnboxInt32(jcopa["codigo"]);
                UnityRuntimeServices.Update(enumerator, jcopa);
                if (!this.IsCupInfModInLocal(codCopa))
                {
                    string nombreFichero = "InfiniteCup-" + (codCopa + 1) + ".unity3d";
                    string text = UnityEngine.Application.persistentDataPath + "/asset_bundles/Niveles/" + this.folder_version + "/ModoInfinito/" + nombreFichero;
                    // A file already on disk is not fetched again, even though IsCupInfModInLocal
                    // reported the cup missing.
                    if (!File.Exists(text))
                    {
                        UnityEngine.WWW wWW = new UnityEngine.WWW(this.url_download_server + "asset_bundles_android/" + this.folder_version + "/levels/" + nombreFichero);
                        this.peticionesActivas++;
                        LoadingScreen.current_www = wWW;
                        yield return wWW;
                        LoadingScreen.current_www = null;
                        this.peticionesActivas--;
                        if (wWW != null && string.IsNullOrEmpty(wWW.error))
                            File.WriteAllBytes(text, wWW.bytes);
                        else if (wWW != null && !string.IsNullOrEmpty(wWW.error))
                        {
                            this.there_is_internet = false;
                            this.DownloadError();
                            // A failed request ends the whole loop, so later infinite cups are not
                            // tried in this run.
                            break;
                        }
                        wWW = null;
                        yield return UnityEngine.Resources.UnloadUnusedAssets();
                    }
                    this.DLCinstalados++;
                }
            }
        }
        yield break;
    }
}
