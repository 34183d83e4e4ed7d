/*
 * Runs the LocalInfo coroutines that talk to the game server and act on its replies. Each nested
 * generator is a resumable step machine: MoveNext switches on _state, Yield(n, value) hands Unity
 * something to wait on and resumes in case n, and YieldDefault(1) followed by false ends it. A
 * request posts a form to url, counts itself in peticionesActivas while in flight, then routes the
 * parsed JSON reply to loaders picked by its action and applies shared extras such as coins, the
 * bee-of-the-week gift and records. Saving polls that same counter, and the connection loop
 * rechecks url at a fixed interval. The code, bee-of-the-week and download coroutines share
 * popup_visible and bee_letter_gift, so one waits while another's popup is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class LocalInfo : MonoBehaviour
{
    /// <summary>
    /// Target of both the request POST and the reachability GET; it starts empty, so it must be set
    /// before either coroutine runs.
    /// </summary>
    public string url = string.Empty;

    internal sealed partial class SendRequestGenerator : Boo.Lang.GenericGenerator<WWW>
    {
        internal sealed partial class SendRequestEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            public override bool MoveNext()
            {
                // State 0 is a fresh run and state 2 is the resume after the download. Any other
                // value, including the 1 left by YieldDefault(1), means the run is over and
                // returns false.
                switch (_state)
                {
                    case 0:
                        s = self.crearPeticion(peticiones);
                        form = new WWWForm();
                        // The whole request string from crearPeticion travels in one UTF-8 form
                        // field named "JB".
                        form.AddField("JB", s, Encoding.UTF8);
                        www = new WWW(self.url, form);
                        // The counter goes up before the yield, so SaveAll sees this request as in
                        // flight for the whole download. The matching decrement below runs on both
                        // the success and failure paths.
                        self.peticionesActivas = self.peticionesActivas + 1;
                        // Hands the WWW to Unity, which resumes this enumerator in case 2 once the
                        // download has finished. That case falls through to the reply handling
                        // below.
                        return Yield(2, www);
                    case 2:
                        break;
                    default:
                        return false;
                }

                // A reply counts only with no error and non-empty text. An error-free but empty
                // body is treated as a failure and also clears there_is_internet.
                if (www.error == null && www.text != string.Empty)
                {
                    result = www.text;
                }
                else
                {
                    result = "{\"end\":\"KO\",\"error\":\"" + www.error + "\"}";
                    self.there_is_internet = false;
                }
                self.peticionesActivas = self.peticionesActivas - 1;
                json = LocalInfo.jsonToString(result);
                // Dispatch is on the action this request was created for, not on anything in the
                // reply. An unmatched action skips straight to the shared extras below.
                resultado = accion;
                if (resultado == "User")
                {
                    self.loadUser(json, true);
                }
                else if (resultado == "Casa")
                {
                    self.loadMueblesInv(json);
                    self.loadMueblesPos(json);
                    self.loadCasa(json, true);
                }
                else if (resultado == "Muebles")
                {
                    // loadMueblesDB runs as a separate coroutine, so loadCategorias and
                    // loadParedes run at once, without waiting for it to finish.
                    self.StartCoroutine_Auto(self.loadMueblesDB(json, true));
                    self.loadCategorias(json, true);
                    self.loadParedes(json, true);
                }
                else if (resultado == "Vecinos")
                {
                    self.loadVecinos(json);
                }
                else if (resultado == "Ranking")
                {
                    // The ranking reply is applied only if the "Ranking/Fondo" object exists in
                    // the scene at this moment; otherwise it is dropped.
                    if (GameObject.Find("Ranking/Fondo"))
                    {
                        homeRanking = (HomeRanking)GameObject.Find("Ranking/Fondo").GetComponent(typeof(HomeRanking));
                        homeRanking.ActualizarRanking(json);
                    }
                }
                else if (resultado == "DailyScore")
                {
                    GameObject dailyScore = GameObject.Find("Daily Score/Fondo");
                    if (dailyScore)
                    {
                        // The component is looked up by its string name and cast with as.
                        homeMenuDailyScore = dailyScore.GetComponent("HomeMenuDailyScore") as HomeMenuDailyScore;
                        self.StartCoroutine_Auto(homeMenuDailyScore.ActualizarDailyScore(json));
                    }
                }
                else if (resultado == "aplicarCheto")
                {
                    self.StartCoroutine_Auto(self.aplicarCheto(json));
                }
                else if (resultado == "amigos")
                {
                    self.loadAmigos(json);
                }
                else if (resultado == "Custom")
                {
                    self.loadCustoms(json, true);
                }
                else if (resultado == "ExtraCups")
                {
                    // This loader is the only one here that also receives the raw reply text
                    // alongside the parsed dictionary.
                    self.loadExtraCups(json, result);
                }
                else if (resultado == "PhotoFrames")
                {
                    gameObject = GameObject.Find("take_photo");
                    if (gameObject)
                    {
                        self.StartCoroutine_Auto(((PhotoFrames)gameObject.GetComponent(typeof(PhotoFrames))).loadPhotoFrames(json, true));
                    }
                }
                else if (resultado == "guardado")
                {
                    // This "KO" can be overwritten below: tapjoycoins is checked for every action,
                    // so a positive amount in the same reply sets guardar back to "OK".
                    self.usuario.guardar = "KO";
                }

                // Runs for every action. Only positive amounts are applied: for example,
                // tapjoycoins 50 adds 50 coins and sets guardar to "OK", while 0 or a negative
                // value changes nothing.
                if (json.ContainsKey("tapjoycoins"))
                {
                    cont = RuntimeServices.UnboxInt32(json["tapjoycoins"]);
                    if (cont > 0)
                    {
                        self.usuario.coins = self.usuario.coins + cont;
                        self.usuario.guardar = "OK";
                    }
                }

                if (json.ContainsKey("beeweek"))
                {
                    set = (Dictionary<string, object>)json["beeweek"];
                    // The gift is taken only when the server reports OK, no gift or no limit is
                    // held yet, and the stored limit has passed. In the initial case, gift empty
                    // and limit DateTime.MinValue, MinValue < Now holds, so it proceeds.
                    if (object.Equals(set["Status"], "OK")
                        && (self.usuario.bee_letter_gift == string.Empty || self.usuario.bee_letter_limit_time == DateTime.MinValue)
                        && self.usuario.bee_letter_limit_time < DateTime.Now)
                    {
                        found = false;
                        // Scans the whole list without breaking early. found ends true if any
                        // entry's id_name equals beeweek_name, so the gift is recorded only for a
                        // body this list contains.
                        enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(self.custom_bodies_list);
                        while (enumerator.MoveNext())
                        {
                            ci = (CustomInfo)enumerator.Current;
                            if (object.Equals(ci.id_name, set["beeweek_name"]))
                            {
                                found = true;
                            }
                        }
                        if (found)
                        {
                            self.usuario.bee_letter_gift = (string)set["beeweek_name"];
                            // The ":NEW" suffix is the marker BeeOfTheWeekCheck looks for and
                            // later strips before prompting a download.
                            self.usuario.bee_letter_gift = self.usuario.bee_letter_gift + ":NEW";
                            // The end date must be two-digit day, two-digit month and four-digit
                            // year separated by slashes. ParseExact throws a FormatException
                            // otherwise, and .Date drops any time part.
                            self.usuario.bee_letter_limit_time = DateTime.ParseExact(set["beeweek_enddate"].ToString(), "dd/MM/yyyy", null).Date;
                        }
                    }
                }

                if (json.ContainsKey("records"))
                {
                    self.UpdateUserRecords((Dictionary<string, object>)json["records"]);
                }

                // Parks the state at 1 so any later MoveNext hits the default case, then returns
                // false to end the coroutine.
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class SaveAllGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal LocalInfo owner;

        public SaveAllGenerator(LocalInfo owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Each enumeration gets a new enumerator starting at state 0, so iterating the generator
        /// again calls GuardarTodo again.
        /// </summary>
        public override IEnumerator<object> GetEnumerator()
        {
            return new SaveAllEnumerator(owner);
        }

        [Serializable]
        internal sealed class SaveAllEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
        {
            internal LocalInfo owner;

            public SaveAllEnumerator(LocalInfo owner)
            {
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // GuardarTodo runs first, then each held asset is unloaded with
                        // Unload(true). The truth tests skip a missing or destroyed object.
                        owner.GuardarTodo();
                        if (owner.usuario.body_asset)
                        {
                            owner.usuario.body_asset.Unload(true);
                        }
                        if (owner.usuario.trail_asset)
                        {
                            owner.usuario.trail_asset.Unload(true);
                        }
                        break;
                    case 2:
                        break;
                    default:
                        return false;
                }

                // YieldDefault yields null, which makes Unity resume next frame. The coroutine
                // therefore polls once per frame and finishes only when no SendRequest is still
                // counted as active, including any started just before.
                if (owner.peticionesActivas > 0)
                {
                    return YieldDefault(2);
                }

                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class ApplyCodeGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
    {
        internal Dictionary<string, object> json;
        internal LocalInfo owner;

        public ApplyCodeGenerator(Dictionary<string, object> json, LocalInfo owner)
        {
            this.json = json;
            this.owner = owner;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new ApplyCodeEnumerator(json, owner);
        }

        [Serializable]
        internal sealed class ApplyCodeEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
        {
            internal Dictionary<string, object> codeResult;
            internal Dictionary<string, object> codeData;
            internal string codeType;
            internal int codeValue;
            internal NotificationPopup popup;
            internal Dictionary<string, object> json;
            internal LocalInfo owner;

            public ApplyCodeEnumerator(Dictionary<string, object> json, LocalInfo owner)
            {
                this.json = json;
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // The reply must carry "end"; the Dictionary indexer throws on a missing
                        // key. On any value other than "OK", a connection-failure popup is shown,
                        // the checking text is hidden, and the run ends without the one-second
                        // wait.
                        if (!object.Equals(json["end"], "OK"))
                        {
                            owner.ReproducirSonido(4);
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                            popup.gameObject.name = "ChetoNotificationPopup";
                            popup.ChangeHeader("n_header_attention", 1);
                            popup.ChangeImage("n_illust_sad");
                            popup.AddButton("m_btext_accept", owner.CloseCheatNotification3, 0, false);
                            popup.AddTextLine("Failed to connect to server");
                            popup.AddTextLine("Please try again.");
                            popup.RepositionNotification(false);
                            LocalInfo.MutantSetActiveRecursively(GameObject.Find("cheat_text_checking"), false);
                            break;
                        }

                        // A reply that is OK but has no "aplicarCheto" entry ends silently,
                        // without a popup.
                        if (!json.ContainsKey("aplicarCheto"))
                        {
                            break;
                        }

                        // A status other than "OK" shows the invalid-or-used popup, which also
                        // goes through AdjustPopup.
                        if (!object.Equals((json["aplicarCheto"] as Dictionary<string, object>)["Status"], "OK"))
                        {
                            owner.ReproducirSonido(4);
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                            popup.gameObject.name = "ChetoNotificationPopup";
                            popup.ChangeHeader("n_header_tadaaa", 1);
                            popup.ChangeImage("n_illust_sad");
                            popup.AddButton("m_btext_accept", owner.CloseCheatNotification2, 0, false);
                            popup.AddTextLine("The code is not correct or");
                            popup.AddTextLine("has already been used.");
                            popup.AddTextLine("Please try again.");
                            popup.RepositionNotification(false);
                            AdjustPopup();
                            break;
                        }

                        codeResult = (Dictionary<string, object>)json["aplicarCheto"];
                        codeData = (Dictionary<string, object>)codeResult["chetoNew"];
                        codeType = (string)codeData["tipo"];
                        // valor is unboxed as an int for every type, even those whose case below
                        // ignores it.
                        codeValue = RuntimeServices.UnboxInt32(codeData["valor"]);
                        // A type matching no case, "referedKO" among them, changes nothing here
                        // but still gets the one-second wait and a popup in state 2.
                        switch (codeType)
                        {
                            case "achto0":
                                GameCenterSingleton.Instance.ResetAchievements();
                                break;
                            case "allach":
                                GameCenterSingleton.Instance.UnlockAllAchievements();
                                break;
                            case "allmue":
                                owner.otorgarTodosLosMuebles(codeValue);
                                break;
                            case "inccas":
                                owner.pisos.push(owner.getRandomFloor());
                                break;
                            case "inccoi":
                                owner.usuario.coins = owner.usuario.coins + codeValue;
                                break;
                            case "inclvl":
                                // Adds codeValue levels one at a time: for example, valor 3 turns
                                // level 7 into 10. A value of 0 or below adds nothing.
                                for (int level = 0; level < codeValue; level++)
                                {
                                    owner.usuario.level = owner.usuario.level + 1;
                                }
                                break;
                            case "incmue":
                                owner.DarUnMueble(codeValue);
                                break;
                            case "incpwu":
                                owner.usuario.powerUps = owner.usuario.powerUps + codeValue;
                                break;
                            case "infhrt":
                                owner.usuario.hearts_infinite = true;
                                break;
                            case "infpwu":
                                owner.usuario.powerups_infinite = true;
                                break;
                            case "itemfr":
                                ShopItemInfo item = new ShopItemInfo();
                                item.shopId = codeValue;
                                MenuFleaMarket.StaticMakePurchase(item);
                                owner.GuardarTodo();
                                break;
                            case "maxlvl":
                                // Sets the level outright, unlike inclvl, which adds to it.
                                owner.usuario.level = 99;
                                break;
                            case "refhrt":
                                owner.usuario.hearts = owner.usuario.maxHearts;
                                break;
                            case "resusr":
                                owner.restarUser();
                                break;
                            case "unlock":
                                owner.usuario.unlockAll = true;
                                break;
                            case "usrto0":
                                owner.usuario.hearts = 0;
                                owner.usuario.powerUps = 0;
                                owner.usuario.coins = 0;
                                break;
                            case "venref":
                                owner.usuario.last_vending_free = default(DateTime);
                                break;
                            // Marks the referral visit, adds a fixed 500 coins regardless of
                            // valor, and sets guardar to "OK".
                            case "referedOK":
                                owner.usuario.SetVisited(FirstVisit.ReferalCodes);
                                owner.usuario.coins = owner.usuario.coins + 500;
                                owner.usuario.guardar = "OK";
                                break;
                        }
                        // Every accepted code waits one second, then resumes in case 2 to show the
                        // result popup.
                        return Yield(2, new WaitForSeconds(1f));
                    case 2:
                        // Only "referedKO" gets the fail popup, under its own object name and
                        // close handler. Every other type, including unrecognised ones, gets the
                        // success popup.
                        if (codeType == "referedKO")
                        {
                            owner.ReproducirSonido(4);
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                            popup.gameObject.name = "ChetoFailNotificationPopup";
                            popup.ChangeHeader("n_header_attention", 1);
                            popup.ChangeImage("n_illust_sad");
                            popup.AddButton("m_btext_accept", owner.CloseCheatFailNotification, 0, false);
                            popup.AddTextLine("You have already entered");
                            popup.AddTextLine("too many user codes");
                            popup.AddTextLine("You can look at how to play to inform");
                            popup.RepositionNotification(false);
                        }
                        else
                        {
                            owner.ReproducirSonido(3);
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                            popup.gameObject.name = "ChetoNotificationPopup";
                            popup.ChangeHeader("n_header_tadaaa", 1);
                            popup.ChangeImage("n_illust_happy");
                            popup.AddButton("m_btext_accept", owner.CloseCheatNotification, 0, false);
                            popup.AddTextLine("The code has been");
                            popup.AddTextLine("validated correctly!");
                            popup.RepositionNotification(false);
                        }
                        // Runs for both popups. It also hides the "cheat_text_checking" object,
                        // which the connection-failure branch hides directly instead.
                        AdjustPopup();
                        break;
                    default:
                        return false;
                }

                YieldDefault(1);
                return false;
            }

            private void AdjustPopup()
            {
                // Widens the popup's button click area fourfold on x: for example, a localScale.x
                // of 0.5 becomes 2.
                Transform button = popup.transform.FindChild("window/bt_tpl(Clone)/click");
                float width = button.localScale.x * 4;
                Vector3 scale = button.localScale;
                scale.x = width;
                button.localScale = scale;
                LocalInfo.MutantSetActiveRecursively(GameObject.Find("cheat_text_checking"), false);
                // Fires when the accelerometer's y reading is above 0.2 (or not a number). The
                // popup is then turned 180 degrees about z.
                if (!(Input.acceleration.y <= 0.2f))
                {
                    Vector3 angles = popup.transform.eulerAngles;
                    angles.z = 180;
                    popup.transform.eulerAngles = angles;
                }
            }
        }
    }

    [Serializable]
    internal sealed class ConnectionLoopGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
    {
        internal LocalInfo owner;

        public ConnectionLoopGenerator(LocalInfo owner)
        {
            this.owner = owner;
        }

        public override IEnumerator<YieldInstruction> GetEnumerator()
        {
            return new ConnectionLoopEnumerator(owner);
        }

        [Serializable]
        internal sealed class ConnectionLoopEnumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
        {
            internal LocalInfo owner;

            public ConnectionLoopEnumerator(LocalInfo owner)
            {
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // Starts comprobarConexion as its own coroutine and yields that Coroutine,
                        // so this loop resumes only after the check has finished.
                        return Yield(2, owner.StartCoroutine_Auto(owner.comprobarConexion()));
                    case 2:
                        // Waits 77.77 seconds between checks, counted after each check completes.
                        return Yield(3, new WaitForSeconds(77.77f));
                    case 3:
                        // Alternates states 2 and 3 for as long as Application.isPlaying holds;
                        // once it is false, the loop ends.
                        if (Application.isPlaying)
                        {
                            return Yield(2, owner.StartCoroutine_Auto(owner.comprobarConexion()));
                        }
                        break;
                    default:
                        return false;
                }

                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class CheckConnectionGenerator : Boo.Lang.GenericGenerator<WWW>
    {
        internal LocalInfo owner;

        public CheckConnectionGenerator(LocalInfo owner)
        {
            this.owner = owner;
        }

        public override IEnumerator<WWW> GetEnumerator()
        {
            return new CheckConnectionEnumerator(owner);
        }

        [Serializable]
        internal sealed class CheckConnectionEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
        {
            internal bool wasOnline;
            internal WWW request;
            internal LocalInfo owner;

            public CheckConnectionEnumerator(LocalInfo owner)
            {
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // Only one check runs at a time. A call made while checking_internet is
                        // set ends at once, without a request.
                        if (RuntimeServices.ToBool(owner.checking_internet))
                        {
                            break;
                        }
                        owner.checking_internet = true;
                        // The earlier state is kept so that only an offline-to-online transition
                        // triggers the reconnect work below.
                        wasOnline = owner.there_is_internet;
                        request = new WWW(owner.url);
                        return Yield(2, request);
                    case 2:
                        // Any error marks the link down. SendRequest also clears there_is_internet
                        // on failure, so the next successful check here runs login again.
                        owner.there_is_internet = request.error == null;
                        // login, resolvePendingTransactions and StoreKitUnity.InitPlugin run once
                        // per transition to online, not on every successful check.
                        if (owner.there_is_internet && !wasOnline)
                        {
                            owner.login();
                            owner.resolvePendingTransactions();
                            StoreKitUnity.InitPlugin();
                        }
                        // Cleared after the result is applied, letting the next loop iteration
                        // check again.
                        owner.checking_internet = false;
                        break;
                    default:
                        return false;
                }

                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class BeeOfTheWeekCheckGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal LocalInfo owner;

        public BeeOfTheWeekCheckGenerator(LocalInfo owner)
        {
            this.owner = owner;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new BeeOfTheWeekCheckEnumerator(owner);
        }

        [Serializable]
        internal sealed class BeeOfTheWeekCheckEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
        {
            internal bool mainMenuOpen;
            internal bool expired;
            internal bool isNew;
            internal LocalInfo owner;

            public BeeOfTheWeekCheckEnumerator(LocalInfo owner)
            {
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // These three flags are read once at the start and reused by the wait
                        // helpers in later states, even if the underlying values change meanwhile.
                        mainMenuOpen = (MainMenu)UnityEngine.Object.FindObjectOfType(typeof(MainMenu)) != null;
                        expired = owner.usuario.bee_letter_limit_time < DateTime.Now;
                        isNew = owner.usuario.bee_letter_gift.Contains(":NEW");
                        // When the feature is not accessible, the run ends at once with nothing
                        // changed.
                        if (!owner.EsAccesible("bee of the week", false))
                        {
                            return false;
                        }
                        // The gift path needs the body present locally, no gift already given, and
                        // either the deadline passed or all letters collected.
                        if (owner.IsBodyInLocal(owner.usuario.bee_letter_gift)
                            && !owner.usuario.BeeOfTheWeekAlreadyGift()
                            && (expired || owner.usuario.HasAllBeeLetters()))
                        {
                            // Notifies when all letters are held, or when the deadline has passed
                            // with the main menu open and at least one letter. The wait for the
                            // popup follows either way.
                            if (owner.usuario.HasAllBeeLetters() || mainMenuOpen && expired && owner.usuario.bee_letters > 0)
                            {
                                owner.StartCoroutine_Auto(owner.NotifyBeeOfTheWeek());
                            }
                            // Example: expired, main menu open and zero letters gives no
                            // notification, but once no popup is visible, the letters, gift and
                            // limit are still cleared.
                            return AwaitGiftPopup();
                        }
                        if (isNew && mainMenuOpen)
                        {
                            // Stripping ":NEW" before prompting keeps the next check from offering
                            // the same download again.
                            owner.usuario.bee_letter_gift = owner.usuario.bee_letter_gift.Replace(":NEW", string.Empty);
                            owner.StartCoroutine_Auto(owner.NotifyDownloadBOTW());
                            return AwaitDownloadPopup();
                        }
                        break;
                    case 2:
                        return AwaitGiftPopup();
                    case 3:
                        return AwaitDownloadPopup();
                    default:
                        return false;
                }

                YieldDefault(1);
                return false;
            }

            private bool AwaitGiftPopup()
            {
                // Polls each frame in state 2 until no popup is visible.
                if (owner.popup_visible)
                {
                    return YieldDefault(2);
                }
                if (expired && (owner.usuario.HasAllBeeLetters() || mainMenuOpen))
                {
                    owner.usuario.ClearBeeLetters();
                    owner.usuario.bee_letter_gift = string.Empty;
                    // Resetting the limit to MinValue.Date makes the next server reply eligible to
                    // set a new gift.
                    owner.usuario.bee_letter_limit_time = DateTime.MinValue.Date;
                }
                YieldDefault(1);
                return false;
            }

            private bool AwaitDownloadPopup()
            {
                // Polls each frame in state 3 until the download prompt is gone. No
                // bee-of-the-week state is cleared on this path.
                if (owner.popup_visible)
                {
                    return YieldDefault(3);
                }
                YieldDefault(1);
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class NotifyDownloadBotwGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal LocalInfo owner;

        public NotifyDownloadBotwGenerator(LocalInfo owner)
        {
            this.owner = owner;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new NotifyDownloadBotwEnumerator(owner);
        }

        [Serializable]
        internal sealed class NotifyDownloadBotwEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
        {
            internal NotificationPopup popup;
            internal LocalInfo owner;

            public NotifyDownloadBotwEnumerator(LocalInfo owner)
            {
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                // States 0 and 2 run the same body, so the first pass and every resume both start
                // by waiting for the popup slot.
                if (_state != 0 && _state != 2)
                {
                    return false;
                }

                if (owner.popup_visible)
                {
                    return YieldDefault(2);
                }

                // Nothing is shown only when the shown count is under the limit and no_more_popups
                // is set. For example, a count of 2 with a limit of 3 is skipped if no_more_popups
                // is true, but shown if it is false.
                if (owner.popups_mostrados < owner.limite_popups_mostrados && owner.no_more_popups)
                {
                }
                else
                {
                    // Claims the shared popup slot, which other coroutines wait on; DownloadBotw
                    // sets popup_visible back to false when it finishes. The shown count grows by
                    // one per popup.
                    owner.popup_visible = true;
                    owner.popups_mostrados = owner.popups_mostrados + 1;
                    popup = (NotificationPopup)(UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent(typeof(NotificationPopup));
                    // DownloadBotw finds and destroys the popup by this exact name.
                    popup.name = "DownloadBeeOfTheWeekNotificationPopup";
                    popup.ChangeHeader("n_header_attention", 1);
                    popup.ChangeImage("n_illust_beeweek");
                    popup.AddTextLine("New Bee of the Week available!");
                    // With the body already local, the popup offers going to the menu or
                    // cancelling; otherwise it asks to fetch the content through
                    // DownloadNeededBOTW.
                    if (owner.IsBodyInLocal(owner.usuario.bee_letter_gift))
                    {
                        popup.AddButton("m_btext_accept", owner.GoToBOTWMenu, 0, false);
                        popup.AddButton("home_ranking_but_cancel", owner.CancelBTOWMenu, 0, false);
                    }
                    else
                    {
                        popup.AddTextLine("If you want to participate");
                        popup.AddTextLine("in this Bee of the Week event");
                        popup.AddTextLine("you should download new content.");
                        popup.AddTextLine("Should I bring it from Flea Market?");
                        popup.AddButton("m_btext_accept", owner.DownloadNeededBOTW, 0, false);
                        popup.AddButton("m_btext_store_nothanks", owner.CancelBTOWMenu, 0, false);
                    }
                    popup.RepositionNotification(false);
                    YieldDefault(1);
                }
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class DownloadBotwGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal LocalInfo owner;

        public DownloadBotwGenerator(LocalInfo owner)
        {
            this.owner = owner;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new DownloadBotwEnumerator(owner);
        }

        [Serializable]
        internal sealed class DownloadBotwEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal GameObject loadingBar;
            internal LocalInfo owner;

            public DownloadBotwEnumerator(LocalInfo owner)
            {
                this.owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 0:
                        // DLCpendientes is held at 1 for the length of the download and reset,
                        // together with DLCinstalados, when it finishes.
                        owner.DLCpendientes = 1;
                        loadingBar = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("DulceHogar/Loading_bar"));
                        Vector3 position = loadingBar.transform.localPosition;
                        position.z = -9.75f;
                        loadingBar.transform.localPosition = position;
                        // Waits for CustomsBodiesDownload of the body named by bee_letter_gift
                        // before tearing down.
                        return Yield(2, owner.StartCoroutine_Auto(owner.CustomsBodiesDownload(owner.usuario.bee_letter_gift)));
                    case 2:
                        // The teardown runs once the download coroutine returns, without checking
                        // any result: it frees the popup slot, destroys the prompt and loading
                        // bar, then opens the menu.
                        owner.DLCpendientes = 0;
                        owner.DLCinstalados = 0;
                        owner.popup_visible = false;
                        UnityEngine.Object.Destroy(GameObject.Find("DownloadBeeOfTheWeekNotificationPopup"));
                        UnityEngine.Object.Destroy(loadingBar);
                        owner.GoToBOTWMenu();
                        YieldDefault(1);
                        return false;
                    default:
                        return false;
                }
            }
        }
    }

    [Serializable]
    internal sealed partial class NotifyBeeOfTheWeekGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal LocalInfo doo;

        public NotifyBeeOfTheWeekGenerator(LocalInfo self_)
        {
            doo = self_;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            // Each call builds a new enumerator around the stored LocalInfo, so every enumeration
            // starts from the beginning.
            return new LocalInfo.NotifyBeeOfTheWeekGenerator.NotifyBeeOfTheWeekEnumerator(doo);
        }

        [Serializable]
        internal sealed partial class NotifyBeeOfTheWeekEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal ShopItemInfo dop;
            internal CustomInfo doq;
            internal int dor;
            internal CustomInfo dos;
            internal IEnumerator dot;
            internal NotificationPopup dou;
            internal float dov;
            internal Vector3 dow;
            internal float dox;
            internal Vector3 doy;
            internal LocalInfo doz;

            public NotifyBeeOfTheWeekEnumerator(LocalInfo self_)
            {
                doz = self_;
            }
        }
    }
}
