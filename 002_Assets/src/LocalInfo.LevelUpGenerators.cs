/*
 * Gives LocalInfo a menu sound player, a touch or mouse hit test, and hand-written generator state
 * machines that run popups and coin and item animations as Unity coroutines. Each generator stores
 * its arguments and the owning LocalInfo, and GetEnumerator hands them to a new enumerator. That
 * enumerator's MoveNext switches on _state, moves between internal steps with break, and returns
 * through Yield or YieldDefault whenever it must wait a frame or wait for a nested coroutine. The
 * popup flows share LocalInfo.popup_visible: a step sets it to true before it builds a
 * NotificationPopup, and a later step polls it each frame until it is false again. The coin
 * animations share doing_coin_anim as a running counter.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class LocalInfo : MonoBehaviour
{
    /// <summary>
    /// Clips are picked by index in ReproducirSonido. The calls in this file use 4, 14 and 16, so
    /// the array needs at least 17 entries.
    /// </summary>
    public AudioClip[] sonidos_menu = new AudioClip[0];

    /// <summary>
    /// Each call creates its own temporary GameObject and AudioSource, so a new sound plays
    /// alongside any that are still playing. The index must be valid for sonidos_menu. The same
    /// clip supplies the audio and the destroy delay.
    /// </summary>
    public virtual void ReproducirSonido(int sonido)
    {
        GameObject sound_obj = new GameObject("Temporary GameObject (Sound)");
        AudioSource source = (AudioSource)sound_obj.AddComponent(typeof(AudioSource));
        source.clip = sonidos_menu[sonido];
        // Parenting the temporary object under LocalInfo means it is destroyed together with
        // LocalInfo if that happens first.
        sound_obj.transform.parent = transform;
        source.Play();
        // The object is removed 0.1 s after the clip should end. For example, a 1.5 s clip is
        // cleaned up at 1.6 s.
        Destroy(sound_obj, sonidos_menu[sonido].length + 0.1f);
    }

    /// <summary>
    /// A single touch is checked before the mouse, so a one-finger touch wins even if the mouse
    /// button is down. With two or more touches, only a held left mouse button produces a ray.
    /// Returns null when there is no input or the ray hits nothing.
    /// </summary>
    public virtual GameObject GetPressedButton()
    {
        Ray ray;
        RaycastHit hit;
        if (Input.touchCount == 1)
            ray = Camera.main.ScreenPointToRay((Vector3)Input.touches[0].position);
        else if (Input.GetMouseButton(0))
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        else
            return null;
        // The raycast uses the default distance and layers, so only objects with a collider can be
        // returned.
        if (Physics.Raycast(ray, out hit))
            return hit.collider.gameObject;
        return null;
    }

    internal sealed partial class NotifyBeeOfTheWeekGenerator : GenericGenerator<Coroutine>
    {
        internal sealed partial class NotifyBeeOfTheWeekEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// The first call runs the default branch, which looks up the item and plays a sound.
            /// State 2 waits for any visible popup and then builds this popup. State 3 resumes
            /// after ChangeMarketInfo finishes and fills in text and buttons. State 4 waits until
            /// the popup is closed and then ends. State 1 means finished.
            /// </summary>
            public override bool MoveNext()
            {
                int step = _state;
                while (true)
                {
                    switch (step)
                    {
                        case 1:
                            return false;
                        case 2:
                            // Another popup is on screen, so this check runs again next frame.
                            if (doz.popup_visible)
                            {
                                return YieldDefault(2);
                            }
                            // The coroutine stops without showing anything when both conditions
                            // hold: fewer popups have been shown than the limit, and
                            // no_more_popups is set.
                            if (doz.popups_mostrados < doz.limite_popups_mostrados && doz.no_more_popups)
                            {
                                return false;
                            }
                            // The popup slot is claimed and the shown-count is raised before the
                            // popup object exists, so other flows polling popup_visible wait for
                            // this one.
                            doz.popup_visible = true;
                            doz.popups_mostrados++;
                            dou = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent<NotificationPopup>();
                            dou.name = "BeeOfTheWeekNotificationPopup";
                            // The header and background depend on whether the user has every bee
                            // letter: a celebration look if so, a purchase look otherwise.
                            dou.ChangeHeader(!doz.usuario.HasAllBeeLetters() ? "n_header_wannabuy" : "n_header_tadaaa", 1);
                            dou.ChangeImage(!doz.usuario.HasAllBeeLetters() ? "s_notification_box" : "v_notification_box");
                            dou.ChangeHeaderImage(string.Empty);
                            // The popup is pushed 1000 units along local z while ChangeMarketInfo
                            // runs. Step 3 subtracts the same 1000 to put it back.
                            dov = dou.transform.localPosition.z + 1000f;
                            dow = dou.transform.localPosition;
                            dow.z = dov;
                            dou.transform.localPosition = dow;
                            // The coroutine resumes at state 3 only after the ChangeMarketInfo
                            // coroutine has completed.
                            return Yield(3, doz.StartCoroutine_Auto(dou.ChangeMarketInfo(dop)));
                        case 3:
                            // This undoes the +1000 z offset applied before the market info was
                            // loaded.
                            dox = dou.transform.localPosition.z - 1000f;
                            doy = dou.transform.localPosition;
                            doy.z = dox;
                            dou.transform.localPosition = doy;
                            if (doz.usuario.HasAllBeeLetters())
                            {
                                dou.AddTextLine("Congratulations!");
                                dou.AddTextLine("You have just earned a new Bee!");
                                // The item is granted only when BeeOfTheWeekAlreadyGift is false.
                                // Appending ":OK" to bee_letter_gift right after the purchase
                                // records that the gift was given.
                                if (!doz.usuario.BeeOfTheWeekAlreadyGift())
                                {
                                    MenuFleaMarket.StaticMakePurchase(dop);
                                    doz.usuario.bee_letter_gift += ":OK";
                                }
                                dou.AddButton("m_btext_accept", doz.ContinueBeeOfTheWeek, 0, false);
                            }
                            else
                            {
                                dou.AddTextLine("Bee of the Week has ended!");
                                dou.AddTextLine("Oh, you didn't get it...");
                                dou.AddTextLine("Buy it now at 25% discount!");
                                dou.AddTextLine("Better luck next week!");
                            }
                            // Users with every letter get only the accept button added above.
                            // Everyone else gets a buy button and a no-thanks button.
                            if (!doz.usuario.HasAllBeeLetters())
                            {
                                dou.AddButton("m_btext_store_buy", doz.BuyBeeOfTheWeek, 0, false);
                                dou.AddButton("m_btext_store_nothanks", doz.ContinueBeeOfTheWeek, 0, false);
                            }
                            dou.RepositionNotification(false);
                            // No yield happens here; the loop falls straight into state 4, which
                            // starts polling popup_visible.
                            step = 4;
                            break;
                        case 4:
                            if (doz.popup_visible)
                            {
                                return YieldDefault(4);
                            }
                            // Setting state 1 before returning false means any later MoveNext also
                            // returns false.
                            YieldDefault(1);
                            return false;
                        default:
                            // The loop walks custom_bodies_list looking for the entry whose
                            // id_name equals usuario.bee_letter_gift, and dor counts the entries
                            // skipped. When nothing matches, dor ends equal to Count and the check
                            // below stops the coroutine before any sound or popup.
                            dop = new ShopItemInfo();
                            doq = null;
                            dor = 0;
                            dot = UnityRuntimeServices.GetEnumerator(doz.custom_bodies_list);
                            while (dot.MoveNext())
                            {
                                object current = dot.Current;
                                if (!(current is CustomInfo))
                                {
                                    // List elements are untyped, so anything that is not already a
                                    // CustomInfo goes through the Boo runtime coercion.
                                    current = RuntimeServices.Coerce(current, typeof(CustomInfo));
                                }
                                dos = (CustomInfo)current;
                                if (dos.id_name == doz.usuario.bee_letter_gift)
                                {
                                    doq = dos;
                                    UnityRuntimeServices.Update(dot, dos);
                                    break;
                                }
                                dor++;
                            }
                            if (dor >= doz.custom_bodies_list.Count)
                            {
                                return false;
                            }
                            dop.category = ShopItemCategories.Custom;
                            dop.iconName = doz.usuario.bee_letter_gift;
                            // The shop id comes from the list position. For example, the third
                            // entry (dor 2) gets 10002.
                            dop.shopId = 10000 + dor;
                            if (!doz.usuario.HasAllBeeLetters())
                            {
                                // A user without every letter pays 75 percent of the listed value,
                                // matching the "25% discount" text. For example, 400 becomes 300.
                                dop.value = doq.value * 0.75f;
                            }
                            else
                            {
                                dop.value = 0;
                            }
                            // Sound 14 plays for the completed case and sound 4 for the purchase
                            // offer.
                            doz.ReproducirSonido(doz.usuario.HasAllBeeLetters() ? 14 : 4);
                            step = 2;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The generator only stores the LocalInfo. Each GetEnumerator call creates a new enumerator,
    /// so each enumeration replays the whole level-up sequence from the start.
    /// </summary>
    [Serializable]
    internal sealed class NotifyLevelUpGenerator : GenericGenerator<object>
    {
        internal LocalInfo self;

        public NotifyLevelUpGenerator(LocalInfo self_)
        {
            self = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new NotifyLevelUpEnumerator(self);
        }

        [Serializable]
        internal sealed class NotifyLevelUpEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// These fields keep the loop position and the current popup across yields, because
            /// locals in MoveNext are lost each time it returns.
            /// </summary>
            internal NotificationPopup popup;

            internal EndRace endRace;

            internal Premio[] premios;

            /// <summary>
            /// index has two uses: it is the reward position while rewards are handed out, then the
            /// level_block position while cups are checked.
            /// </summary>
            internal int index;

            internal ShopItemInfo item;

            internal PremiosLevelUp premio;

            internal string text;

            internal Cup cup;

            internal string[] difficulties;

            internal string cupName;

            internal string image;

            internal string unlockText;

            internal Bloqueo bloqueo;

            internal string bloqueoName;

            internal int cupIndex;

            internal Cup[] cups;

            internal int cupCount;

            internal int bloqueoIndex;

            internal Bloqueo[] bloqueos;

            internal int bloqueoCount;

            internal LocalInfo self;

            public NotifyLevelUpEnumerator(LocalInfo self_)
            {
                self = self_;
            }

            /// <summary>
            /// The default branch shows the level-up popup. State 2 waits for it and loads the
            /// reward table. CheckReward and state 3 show one popup per reward. StartCups,
            /// CheckCup, CheckCupLevel and state 4 announce newly opened cup difficulties.
            /// StartUnlocks, CheckUnlock and state 5 announce unlocked features, and then the
            /// coroutine ends. Each popup is awaited before the next one is built.
            /// </summary>
            public override bool MoveNext()
            {
                // Named states are steps that never yield and are reached only by break. The
                // numeric states 2 to 5 are the resume points after a yield.
                const int CheckReward = 10;
                const int StartCups = 11;
                const int CheckCup = 12;
                const int CheckCupLevel = 13;
                const int StartUnlocks = 14;
                const int CheckUnlock = 15;

                int step = _state;
                while (true)
                {
                    switch (step)
                    {
                        case 1:
                            return false;
                        case 2:
                            if (self.popup_visible)
                            {
                                return YieldDefault(2);
                            }
                            // The reward table comes from the EndRace component on the EndOfRace
                            // resource prefab, and its rows are indexed by the user's current
                            // level.
                            endRace = (Resources.Load("EndOfRace") as GameObject).GetComponent("EndRace") as EndRace;
                            premios = endRace.premios;
                            // A level with no row skips the rewards. For example, with 12 rows,
                            // level 12 goes straight to the cups.
                            if (premios.Length <= self.usuario.level)
                            {
                                step = StartCups;
                                break;
                            }
                            index = 0;
                            step = CheckReward;
                            break;
                        case CheckReward:
                            // Each row's premio and cantidad arrays are read as parallel arrays:
                            // the same index selects a reward type and its amount.
                            if (index >= premios[self.usuario.level].premio.Length)
                            {
                                step = StartCups;
                                break;
                            }
                            item = new ShopItemInfo();
                            item.shopId = -10000;
                            premio = premios[self.usuario.level].premio[index];
                            // The reward is applied to usuario before its popup appears. A type
                            // outside these three still shows a popup, with no name or icon set.
                            if (premio == PremiosLevelUp.PowerUps)
                            {
                                self.usuario.powerUps += premios[self.usuario.level].cantidad[index];
                                text = TextManager.GetText("PowerUps");
                                // If TextManager has no translation, the English key itself is
                                // shown.
                                if (string.IsNullOrEmpty(text))
                                {
                                    text = "PowerUps";
                                }
                                // Boo's op_Addition joins the amount and the label. For example, 5
                                // and "Hearts" give "5 Hearts".
                                item.name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(premios[self.usuario.level].cantidad[index], " "), text);
                                item.iconName = "market_icon_powerup_10";
                            }
                            else if (premio == PremiosLevelUp.Corazones)
                            {
                                self.usuario.AddHearts(premios[self.usuario.level].cantidad[index]);
                                text = TextManager.GetText("Hearts");
                                if (string.IsNullOrEmpty(text))
                                {
                                    text = "Hearts";
                                }
                                item.name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(premios[self.usuario.level].cantidad[index], " "), text);
                                item.iconName = "market_icon_heart_refill";
                            }
                            else if (premio == PremiosLevelUp.Monedas)
                            {
                                self.usuario.coins += premios[self.usuario.level].cantidad[index];
                                text = TextManager.GetText("Beechips");
                                if (string.IsNullOrEmpty(text))
                                {
                                    text = "Beechips";
                                }
                                item.name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(premios[self.usuario.level].cantidad[index], " "), text);
                                item.iconName = "market_icon_coin_1500";
                            }
                            // usuario.guardar is set to "OK" after every change to usuario in this
                            // file.
                            self.usuario.guardar = "OK";
                            self.popup_visible = true;
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent<NotificationPopup>();
                            popup.gameObject.name = "LevelUpNotificationPopup";
                            popup.ChangeHeader("n_header_lvlup", 1);
                            popup.ChangeImage("v_notification_box");
                            popup.AddTextLine("You got a reward!");
                            popup.AddButton("m_btext_accept", self.ContinueLevelUp, 0, false);
                            // This market-info coroutine is not awaited, unlike in the Bee of the
                            // Week flow, so RepositionNotification runs straight away.
                            self.StartCoroutine_Auto(popup.ChangeMarketInfo(item));
                            popup.RepositionNotification(false);
                            step = 3;
                            break;
                        case 3:
                            if (self.popup_visible)
                            {
                                return YieldDefault(3);
                            }
                            // Once the reward popup is dismissed, the next entry in the row is
                            // processed.
                            index++;
                            step = CheckReward;
                            break;
                        case StartCups:
                            cupIndex = 0;
                            // The cup array and its length are cached in fields so the scan
                            // survives the yield in state 4.
                            cups = self.jetbee_cups;
                            cupCount = cups.Length;
                            step = CheckCup;
                            break;
                        case CheckCup:
                            if (cupIndex >= cupCount)
                            {
                                step = StartUnlocks;
                                break;
                            }
                            // The cup with this exact name is skipped and never announced.
                            if (cups[cupIndex].cup_name == "YayoBee Dojo")
                            {
                                cupIndex++;
                                break;
                            }
                            index = 0;
                            step = CheckCupLevel;
                            break;
                        case CheckCupLevel:
                            // level_block holds the unlock level for each difficulty. The position
                            // of the matching entry also chooses the difficulty name shown below.
                            if (index >= cups[cupIndex].level_block.Length)
                            {
                                cupIndex++;
                                step = CheckCup;
                                break;
                            }
                            // Only an entry equal to the current level produces a popup. Other
                            // entries just advance index.
                            if (cups[cupIndex].level_block[index] != self.usuario.level)
                            {
                                index++;
                                break;
                            }
                            self.publishAction("unlock", "new_cup");
                            self.popup_visible = true;
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                            popup.name = "LevelUpNotificationPopup";
                            popup.ChangeHeader("n_header_tadaaa", 1);
                            // The image name is built from the cup name. For example, "Forest Cup"
                            // is lowercased to "forest cup", " cup" is removed, and the result is
                            // "m_main_cup_forest".
                            popup.ChangeImage(RuntimeServices.op_Addition("m_main_cup_", cups[cupIndex].cup_name.ToLower().Replace(" cup", string.Empty)));
                            popup.AddTextLine("You have unlocked");
                            difficulties = new string[3];
                            difficulties[0] = TextManager.GetText("Easy");
                            difficulties[1] = TextManager.GetText("Medium");
                            difficulties[2] = TextManager.GetText("Hard");

                            // Only the "Easy" lookup is tested. If it is missing, all three names
                            // fall back to English together.
                            if (string.IsNullOrEmpty(difficulties[0]))
                            {
                                difficulties[0] = "Easy";
                                difficulties[1] = "Medium";
                                difficulties[2] = "Hard";
                            }
                            cupName = TextManager.GetText(cups[cupIndex].cup_name);
                            if (string.IsNullOrEmpty(cupName))
                            {
                                cupName = cups[cupIndex].cup_name;
                            }
                            text = TextManager.GetText("__CUP__ in __DIFICULT__ mode!");
                            if (string.IsNullOrEmpty(text))
                            {
                                text = "__CUP__ in __DIFICULT__ mode!";
                            }
                            // The placeholders are filled in order. For example, cupName "Forest
                            // Cup" with index 1 gives "Forest Cup in Medium mode!".
                            popup.AddTextLine(text.Replace("__CUP__", cupName).Replace("__DIFICULT__", difficulties[index]));
                            popup.AddButton("m_btext_accept", self.ContinueLevelUp, 0, false);
                            popup.RepositionNotification(false);
                            step = 4;
                            break;
                        case 4:
                            if (self.popup_visible)
                            {
                                return YieldDefault(4);
                            }
                            // After a popup the scan moves to the next cup. A cup therefore shows
                            // at most one popup per level-up, even if several of its level_block
                            // entries match.
                            cupIndex++;
                            step = CheckCup;
                            break;
                        case StartUnlocks:
                            image = string.Empty;
                            unlockText = string.Empty;
                            bloqueoIndex = 0;
                            // Each bloqueo_nivel entry names a feature and the level (nivel) at
                            // which it unlocks.
                            bloqueos = self.bloqueo_nivel;
                            bloqueoCount = bloqueos.Length;
                            step = CheckUnlock;
                            break;
                        case CheckUnlock:
                            if (bloqueoIndex >= bloqueoCount)
                            {
                                // All unlock entries have been checked, so the level-up sequence
                                // is complete.
                                YieldDefault(1);
                                return false;
                            }
                            if (bloqueos[bloqueoIndex].nivel != self.usuario.level)
                            {
                                bloqueoIndex++;
                                break;
                            }
                            bloqueoName = bloqueos[bloqueoIndex].name;
                            // Known feature names map to an illustration and a caption. Any other
                            // name leaves image empty and is skipped below without a popup.
                            if (bloqueoName == "home")
                            {
                                image = "n_illust_unlock_house";
                                unlockText = "Sweet Home!";
                            }
                            else if (bloqueoName == "multiplayer")
                            {
                                image = "n_illust_race";
                                unlockText = "Multiplayer Races!";
                            }
                            else if (bloqueoName == "vending machine")
                            {
                                image = "n_illust_unlock_machine";
                                unlockText = "Toy Vending Machine!";
                            }
                            else if (bloqueoName == "flea market")
                            {
                                image = "n_illust_unlock_market";
                                unlockText = "Flea Market!";
                            }
                            else if (bloqueoName == "infinite mode")
                            {
                                image = "n_illust_neverending";
                                unlockText = "NeverEnding Mode!";
                            }
                            else if (bloqueoName == "cinema")
                            {
                                image = "n_illust_unlock_cinema";
                                unlockText = "Bee Cinema!";
                            }
                            else if (bloqueoName == "photo")
                            {
                                image = "n_illust_camera";
                                unlockText = "Take a Photo!";
                            }
                            else if (bloqueoName == "bee of the week")
                            {
                                image = "n_illust_beeweek";
                                unlockText = "Bee of the Week!";
                            }
                            else
                            {
                                image = string.Empty;
                            }
                            if (image == string.Empty)
                            {
                                bloqueoIndex++;
                                break;
                            }
                            self.popup_visible = true;
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                            popup.name = "LevelUpNotificationPopup";
                            popup.ChangeHeader("n_header_tadaaa", 1);
                            popup.ChangeImage(image);
                            popup.AddTextLine("You have unlocked");
                            popup.AddTextLine(unlockText);
                            popup.AddButton("m_btext_accept", self.ContinueLevelUp, 0, false);
                            popup.RepositionNotification(false);
                            step = 5;
                            break;
                        case 5:
                            if (self.popup_visible)
                            {
                                return YieldDefault(5);
                            }
                            bloqueoIndex++;
                            step = CheckUnlock;
                            break;
                        default:
                            // This first step logs an analytics event with the new level,
                            // publishes the level action, plays sound 14 and shows the level-up
                            // popup. State 2 then waits for that popup to close.
                            FlurryUnityPlugin.LogEventWithParams("User Level", self.usuario.level.ToString(), "level");
                            self.publishAction("reach", "new_level_of_awesome");
                            self.ReproducirSonido(14);
                            self.popup_visible = true;
                            popup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent<NotificationPopup>();
                            popup.name = "LevelUpNotificationPopup";
                            popup.ChangeHeader("n_header_lvlup", 1);
                            popup.ChangeImage("n_illust_lvl");
                            popup.ChangeHeaderImage(string.Empty);
                            popup.ShowLevel(self.usuario.level);
                            popup.AddTextLine("Congratulations!");
                            popup.AddTextLine("You have just Leveled Up!");
                            popup.AddButton("m_btext_accept", self.ContinueLevelUp, 0, false);
                            popup.RepositionNotification(false);
                            step = 2;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The generator stores the coin amount, the direction and the owning LocalInfo. The enumerator
    /// receives copies of them.
    /// </summary>
    [Serializable]
    internal sealed class InitCoinAnimGenerator : GenericGenerator<object>
    {
        /// <summary>
        /// shopValue is the total number of coins moved. doInverse true adds them to usuario.coins;
        /// false subtracts them.
        /// </summary>
        internal int shopValue;

        internal bool doInverse;

        internal LocalInfo self;

        public InitCoinAnimGenerator(int shop_value, bool do_inverse, LocalInfo self_)
        {
            shopValue = shop_value;
            doInverse = do_inverse;
            self = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new InitCoinAnimEnumerator(shopValue, doInverse, self);
        }

        [Serializable]
        internal sealed class InitCoinAnimEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal int coinCount;

            internal float coinsPerStep;

            internal float remainder;

            internal int finalCoins;

            internal GameObject[] coinObjects;

            internal int index;

            internal float elapsed;

            internal int depth;

            internal Vector3 position;

            internal int shopValue;

            internal bool doInverse;

            internal LocalInfo self;

            public InitCoinAnimEnumerator(int shop_value, bool do_inverse, LocalInfo self_)
            {
                shopValue = shop_value;
                doInverse = do_inverse;
                self = self_;
            }

            /// <summary>
            /// The default branch spawns ten hidden coins, each with its own DoCoinAnim coroutine
            /// already started. NextCoin then changes the balance by one step and WaitCoin shows
            /// the next coin after 0.1 s, until all ten are visible. The final step sets the exact
            /// balance, saves, and ends.
            /// </summary>
            public override bool MoveNext()
            {
                const int NextCoin = 10;
                const int WaitCoin = 11;

                int step = _state;
                while (true)
                {
                    switch (step)
                    {
                        case 1:
                            return false;
                        case 2:
                            // Time is accumulated from LocalInfo.my_delta_time, not from
                            // Time.deltaTime.
                            elapsed += self.my_delta_time;
                            step = WaitCoin;
                            break;
                        case WaitCoin:
                            // With a 0.1 s gap per coin, all ten coins appear over roughly one
                            // second.
                            if (elapsed < 0.1f)
                            {
                                return YieldDefault(2);
                            }
                            // Activating the coin lets its DoCoinAnim coroutine, which is polling
                            // activeSelf, leave its waiting state.
                            coinObjects[index].SetActive(true);
                            index++;
                            step = NextCoin;
                            break;
                        case NextCoin:
                            if (index >= coinCount)
                            {
                                // The balance is set to the total computed at the start, so the
                                // step-by-step changes never decide the result. For example,
                                // shopValue 1505 gives coinsPerStep 150 through integer division.
                                // Ten steps move 1500, and this assignment applies the remaining
                                // 5.
                                self.usuario.coins = finalCoins;
                                if (!doInverse)
                                {
                                    // Coins-spent statistics are updated only when coins are
                                    // subtracted.
                                    self.usuario.UpdateCoinsSpent(shopValue);
                                }
                                // This removes the 1 set at the start. Each coin's DoCoinAnim adds
                                // and removes its own count while the coin flies.
                                self.doing_coin_anim--;
                                self.GuardarTodo(false);
                                YieldDefault(1);
                                return false;
                            }
                            if (doInverse)
                            {
                                // The float step is added and the result is truncated back to an
                                // int for the balance.
                                self.usuario.coins = (int)(self.usuario.coins + coinsPerStep);
                            }
                            else
                            {
                                self.usuario.coins = (int)(self.usuario.coins - coinsPerStep);
                            }
                            self.usuario.guardar = "OK";
                            elapsed = 0f;
                            step = WaitCoin;
                            break;
                        default:
                            // This is a plain assignment, not an increment, so any earlier count
                            // is overwritten.
                            self.doing_coin_anim = 1;
                            coinCount = 10;
                            // shopValue / coinCount is integer division done before the conversion
                            // to float, so any fraction is dropped.
                            coinsPerStep = shopValue / coinCount;
                            remainder = shopValue - coinsPerStep * coinCount;
                            // finalCoins is the current balance minus shopValue when spending, and
                            // plus shopValue when receiving.
                            finalCoins = self.usuario.coins + (!doInverse ? -shopValue : shopValue);
                            coinObjects = new GameObject[coinCount];
                            for (index = 0; index < coinCount; index++)
                            {
                                coinObjects[index] = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("MainMenu/MarketIcons/market_icon_coin_single"));
                                // The z position is set before the coin is hidden. DoCoinAnim
                                // moves the coin to its own start point once it is activated.
                                depth = 1000;
                                position = coinObjects[index].transform.position;
                                position.z = depth;
                                coinObjects[index].transform.position = position;
                                coinObjects[index].SetActive(false);
                                // Each coin's coroutine begins now but stays in its waiting state
                                // until the coin is activated above.
                                self.StartCoroutine_Auto(self.DoCoinAnim(coinObjects[index], doInverse));
                            }
                            index = 0;
                            step = NextCoin;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The generator stores the coin object, the direction and the owning LocalInfo for a single
    /// coin flight.
    /// </summary>
    [Serializable]
    internal sealed class DoCoinAnimGenerator : GenericGenerator<object>
    {
        internal GameObject coin;

        internal bool doInverse;

        internal LocalInfo self;

        public DoCoinAnimGenerator(GameObject nuevaMoneda, bool do_inverse, LocalInfo self_)
        {
            coin = nuevaMoneda;
            doInverse = do_inverse;
            self = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new DoCoinAnimEnumerator(coin, doInverse, self);
        }

        [Serializable]
        internal sealed class DoCoinAnimEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal Vector3 start;

            internal Vector3 target;

            internal GameObject coinsIcon;

            internal GameObject[] popups;

            internal GameObject popup;

            internal GameObject activePopup;

            internal Vector3 swap;

            internal float speed;

            internal int popupIndex;

            internal GameObject[] popupArray;

            internal int popupCount;

            internal GameObject coin;

            internal bool doInverse;

            internal LocalInfo self;

            public DoCoinAnimEnumerator(GameObject nuevaMoneda, bool do_inverse, LocalInfo self_)
            {
                coin = nuevaMoneda;
                doInverse = do_inverse;
                self = self_;
            }

            /// <summary>
            /// The default branch clears start. State 2 waits for the coin to be activated, then
            /// picks the start and target points and the speed. State 3 moves the coin one frame.
            /// CheckArrived yields until the coin is within 0.1 units of the target, then destroys
            /// it.
            /// </summary>
            public override bool MoveNext()
            {
                const int CheckArrived = 10;

                int step = _state;
                while (true)
                {
                    switch (step)
                    {
                        case 1:
                            return false;
                        case 2:
                            // The coin stays in this state until InitCoinAnim activates it.
                            if (!coin.activeSelf)
                            {
                                return YieldDefault(2);
                            }
                            // The start is the coin display icon if present. Otherwise it is a
                            // fixed offset from the card panel. If neither exists, the coroutine
                            // ends before touching doing_coin_anim.
                            if (GameObject.Find("coins_display_bg_icon") != null)
                            {
                                start = GameObject.Find("coins_display_bg_icon").transform.position;
                            }
                            else if (GameObject.Find("bg_cardpanel") != null)
                            {
                                start = GameObject.Find("bg_cardpanel").transform.position + new Vector3(0.058f, -0.303f, 0f);
                            }
                            else
                            {
                                return false;
                            }
                            target = default(Vector3);
                            coinsIcon = GameObject.Find("coins_display_bg_icon");
                            // After this loop, activePopup is the last active popup in the order
                            // returned by FindGameObjectsWithTag.
                            popups = GameObject.FindGameObjectsWithTag("NotificationPopup");
                            popupIndex = 0;
                            popupArray = popups;
                            popupCount = popupArray.Length;
                            for (; popupIndex < popupCount; popupIndex++)
                            {
                                if (popupArray[popupIndex].activeInHierarchy)
                                {
                                    activePopup = popupArray[popupIndex];
                                }
                            }
                            // The target is chosen in priority order: "Moneda" when the main
                            // camera has no Camara component; then the active popup's
                            // notification_bee_bg child; then "Eliminar"; then the cup coin icon.
                            // Failing all of those, the target is 7.8 units below the start.
                            if (GameObject.Find("Moneda") != null && Camera.main.GetComponent<Camara>() == null)
                            {
                                target = GameObject.Find("Moneda").transform.position + new Vector3(0f, 0f, 0.001f);
                                // Giving start and target the same z keeps the flight in one depth
                                // plane.
                                start.z = target.z;
                            }
                            else if (activePopup != null && activePopup.transform.FindChild("notification_bee_bg") != null)
                            {
                                target = activePopup.transform.FindChild("notification_bee_bg").position;
                                target.z = target.z - 0.001f;
                                start.z = target.z;
                            }
                            else if (GameObject.Find("Eliminar") != null)
                            {
                                target = GameObject.Find("Eliminar").transform.position + new Vector3(0f, 0f, 0.001f);
                                start.z = target.z;
                            }
                            else if (GameObject.Find("mainmenu_cup_icon_coin_icon") != null)
                            {
                                target = GameObject.Find("mainmenu_cup_icon_coin_icon").transform.position + new Vector3(0f, 0f, 0.001f);
                                target.z = start.z;
                            }
                            else
                            {
                                target = start - Vector3.up * 7.8f;
                            }
                            // When receiving coins, start and target are swapped so the coin flies
                            // toward the display instead of away from it.
                            if (doInverse)
                            {
                                swap = start;
                                start = target;
                                target = swap;
                            }
                            // The speed is set so the whole trip takes 0.75 s. For example, a
                            // distance of 3 units gives 4 units per second.
                            speed = Vector3.Distance(target, start) / 0.75f;
                            coin.transform.position = start;
                            // Each coin adds one to the counter for as long as it is in flight and
                            // removes it when it arrives.
                            self.doing_coin_anim++;
                            if (!doInverse)
                            {
                                // When spending, the sound plays as the coin leaves. When
                                // receiving, it plays on arrival.
                                self.ReproducirSonido(16);
                            }
                            step = CheckArrived;
                            break;
                        case 3:
                            if (coin.activeSelf)
                            {
                                // When receiving, the target follows the display icon's position
                                // each frame, while the speed stays as first computed.
                                if (coinsIcon != null && doInverse)
                                {
                                    target = coinsIcon.transform.position;
                                }
                                // MoveTowards never overshoots, so the coin eventually lands
                                // within the 0.1 arrival distance.
                                coin.transform.position = Vector3.MoveTowards(coin.transform.position, target, self.my_delta_time * speed);
                            }
                            step = CheckArrived;
                            break;
                        case CheckArrived:
                            // Arrival means within 0.1 units of the target. Until then, each frame
                            // goes back through state 3.
                            if (Vector3.Distance(coin.transform.position, target) > 0.1f)
                            {
                                return YieldDefault(3);
                            }
                            if (doInverse)
                            {
                                self.ReproducirSonido(16);
                            }
                            UnityEngine.Object.Destroy(coin);
                            self.doing_coin_anim--;
                            YieldDefault(1);
                            return false;
                        default:
                            start = default(Vector3);
                            step = 2;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The generator stores the item, its destination transform, the gift type, the amount and the
    /// owning LocalInfo.
    /// </summary>
    [Serializable]
    internal sealed class MoveItemGenerator : GenericGenerator<object>
    {
        internal GameObject item;

        internal Transform finalPos;

        internal int giftType;

        internal int multiplier;

        internal LocalInfo self;

        public MoveItemGenerator(GameObject item, Transform final_pos, int gift_type, int multiplicador, LocalInfo self_)
        {
            this.item = item;
            finalPos = final_pos;
            giftType = gift_type;
            multiplier = multiplicador;
            self = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            return new MoveItemEnumerator(item, finalPos, giftType, multiplier, self);
        }

        [Serializable]
        internal sealed class MoveItemEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal int gift;

            internal GameObject item;

            internal Transform finalPos;

            internal int giftType;

            internal int multiplier;

            internal LocalInfo self;

            public MoveItemEnumerator(GameObject item, Transform final_pos, int gift_type, int multiplicador, LocalInfo self_)
            {
                this.item = item;
                finalPos = final_pos;
                giftType = gift_type;
                multiplier = multiplicador;
                self = self_;
            }

            /// <summary>
            /// The item moves toward a point 0.001 units closer in z than finalPos. When it
            /// arrives, the gift is applied by type: 1 adds power-ups, 2 adds hearts, 3 adds coins
            /// with sound 16. Any other type grants nothing, but the item is still destroyed.
            /// </summary>
            public override bool MoveNext()
            {
                const int CheckArrived = 10;

                int step = _state;
                while (true)
                {
                    switch (step)
                    {
                        case 1:
                            return false;
                        case 2:
                            if (item.activeSelf)
                            {
                                // The destination is recalculated each frame, so a moving finalPos
                                // is followed. The speed is 10 units per second of Time.deltaTime.
                                // While the item is inactive it does not move, and the coroutine
                                // keeps waiting.
                                item.transform.position = Vector3.MoveTowards(item.transform.position, finalPos.position - new Vector3(0f, 0f, 0.001f), Time.deltaTime * 10);
                            }
                            step = CheckArrived;
                            break;
                        case CheckArrived:
                            // The same offset target is used for the arrival test. Until the item
                            // is within 0.1 units, each frame goes back through state 2.
                            if (Vector3.Distance(item.transform.position, finalPos.position - new Vector3(0f, 0f, 0.001f)) > 0.1f)
                            {
                                return YieldDefault(2);
                            }
                            gift = giftType;
                            if (gift == 1)
                            {
                                self.usuario.powerUps += multiplier;
                            }
                            else if (gift == 2)
                            {
                                self.usuario.AddHearts(multiplier);
                            }
                            else if (gift == 3)
                            {
                                // multiplier is added directly as the amount of the chosen gift.
                                self.usuario.coins += multiplier;
                                self.ReproducirSonido(16);
                            }
                            self.usuario.guardar = "OK";
                            UnityEngine.Object.Destroy(item);
                            YieldDefault(1);
                            return false;
                        default:
                            step = CheckArrived;
                            break;
                    }
                }
            }
        }
    }

    [Serializable]
    internal sealed class CheckCustomsDownloadGenerator : GenericGenerator<Coroutine>
    {
        internal LocalInfo self;

        public CheckCustomsDownloadGenerator(LocalInfo self_)
        {
            self = self_;
        }
        public override IEnumerator<Coroutine> GetEnumerator() => new CheckCustomsDownloadEnumerator(self);

        [Serializable]
        internal sealed class CheckCustomsDownloadEnumerator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
        {
            internal CustomInfo custom;

            internal IEnumerator enumerator;

            internal LocalInfo self;

            public CheckCustomsDownloadEnumerator(LocalInfo self_)
            {
                self = self_;
            }

            /// <summary>
            /// The steps run in a fixed order. The default branch creates the specials folder and
            /// waits for the bodies check. State 2 waits for the trails check. State 3 starts a
            /// download for each qualifying special without waiting for any of them.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        return Yield(3, self.StartCoroutine_Auto(self.CheckCustomsTrailsDownload()));
                    case 3:
                        enumerator = UnityRuntimeServices.GetEnumerator(self.custom_specials_list);
                        while (enumerator.MoveNext())
                        {
                            object current = enumerator.Current;
                            if (!(current is CustomInfo))
                            {
                                current = RuntimeServices.Coerce(current, typeof(CustomInfo));
                            }
                            custom = (CustomInfo)current;
                            // A special is skipped if it is already stored locally or its value is
                            // zero or below.
                            if (self.IsWallpaperInLocal(custom.id_name) || custom.value <= 0)
                            {
                                continue;
                            }
                            // The download coroutine is only started here. DLCinstalados therefore
                            // counts downloads that were launched, not downloads that finished.
                            self.StartCoroutine_Auto(self.DownloadCustomSpecial(custom.id_name));
                            UnityRuntimeServices.Update(enumerator, custom);
                            self.DLCinstalados = self.DLCinstalados + 1;
                        }
                        YieldDefault(1);
                        return false;
                    default:
                        // Directory.CreateDirectory does nothing when the folder already exists,
                        // so repeated runs are harmless.
                        Directory.CreateDirectory(RuntimeServices.op_Addition(Application.persistentDataPath, "/asset_bundles/specials/"));
                        return Yield(2, self.StartCoroutine_Auto(self.CheckCustomsBodiesDownload()));
                }
            }
        }
    }

    [Serializable]
    internal sealed partial class DownloadCustomSpecialGenerator : GenericGenerator<WWW>
    {
        internal string dse;

        internal LocalInfo dsf;

        public DownloadCustomSpecialGenerator(string name, LocalInfo self_)
        {
            // The special's name is kept in dse, and the owning LocalInfo in dsf.
            dse = name;
            dsf = self_;
        }

        public override IEnumerator<WWW> GetEnumerator()
        {
            // Each enumeration gets a new enumerator that receives the same name and owner.
            return new DownloadCustomSpecialEnumerator(dse, dsf);
        }

        [Serializable]
        internal sealed partial class DownloadCustomSpecialEnumerator : GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
        {
            internal string dsg;

            internal WWW dsh;

            internal string dsi;

            internal LocalInfo dsj;

            public DownloadCustomSpecialEnumerator(string name, LocalInfo self_)
            {
                // The name is stored in dsi and the owner in dsj.
                dsi = name;
                dsj = self_;
            }
        }
    }
}
