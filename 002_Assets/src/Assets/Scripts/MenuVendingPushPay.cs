/*
 * Runs a capsule vending machine screen in the main menu. Pushing the button either charges
 * machine_price coins or spends a free ball, draws a weighted random prize, plays a frame-by-frame
 * animation, and then shows the prize in a popup that grants it. Update drives the run through the
 * paso_animacion step counter, and the PlayAgain and MainMenu buttons on the prize popup advance
 * or end it. This class reduces the free-ball count only in PlayAgain and MainMenu, so IsFreeBall
 * stays true for the whole of a free run. When no run is active, Update re-enables the buttons and
 * rewrites the marquee with the free-ball count or a countdown; a player who cannot pay is offered
 * a coin pack through a store purchase instead.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MenuVendingPushPay : ButtonCallback {
    MainMenu mainMenu;
    LocalInfo info;
    /// <summary>
    /// Where the paid coin starts: the coin display icon's position with z forced to -2.
    /// </summary>
    Vector3 posini;
    /// <summary>
    /// True while a run is in progress; Update's idle branch, which re-enables the buttons, runs
    /// only while this is false.
    /// </summary>
    bool startAnimation = false;
    /// <summary>
    /// Step of the run: 0 coin along camino_moneda, 1 coin frame change, 2 coin along pago_moneda,
    /// 3 capsule drop, 4 capsule to centre with flash, 5 opening glow, 6 prize popup and flash
    /// fade, 7 waiting for a popup button, 8 reset.
    /// </summary>
    int paso_animacion = 0;
    public GameObject moneda_prefab;
    GameObject moneda;
    /// <summary>
    /// Index of the next waypoint in whichever path array the current step walks; it is set back to
    /// 0 whenever a path finishes.
    /// </summary>
    int posicion_moneda = 0;
    /// <summary>
    /// Visited in array order during step 0 at 20 units per second; pago_moneda is walked the same
    /// way in step 2 at 15 units per second.
    /// </summary>
    public GameObject[] camino_moneda;
    public GameObject[] pago_moneda;
    public GameObject capsula_prefab;
    public Texture2D[] capsula_tex;
    GameObject capsula;
    MainMenuMarquee machine_marquee;
    GameObject flash_obj;
    /// <summary>
    /// Seconds left in the current flash fade; the fades divide it by flash_duration to get their
    /// ratio.
    /// </summary>
    float flash_time = 0f;
    float flash_duration = .33f;
    public Texture2D bt_pay_tex;
    public Texture2D bt_free_tex;
    /// <summary>
    /// Set on the first visit to the machine and cleared by ActivateNotification or
    /// UnActivateNotification.
    /// </summary>
    public bool primera_vez = false;
    GameObject price_tag;
    GameObject free_tag;
    /// <summary>
    /// Two background materials whose texture offsets are randomised in Start and scrolled while
    /// the capsule is still above the hole.
    /// </summary>
    Material[] balls_bg;
    /// <summary>
    /// When true at step 8, the run returns to the capsule drop at step 3 instead of ending.
    /// </summary>
    bool broken_ball = false;
    /// <summary>
    /// Coin cost of one ball, used by both the affordability checks and the charge in Update.
    /// </summary>
    public int machine_price = 100;
    /// <summary>
    /// Coin pack offered when the player cannot pay; set in click and read by AcceptMoreCoins and
    /// MakePurchase.
    /// </summary>
    ShopItemInfo coin_item;
    float opening_duration = 1.33f;
    /// <summary>
    /// Seconds remaining in step 5; set to opening_duration when the capsule reaches the centre.
    /// </summary>
    float opening_left = -1;
    /// <summary>
    /// Declared as object so it can be null, true or false; Update shows the loading screen only
    /// when it holds true.
    /// </summary>
    object still_loading;
    /// <summary>
    /// Prize picked by SelectPrice at click time, granted in NotifyPrice and cleared at step 8.
    /// </summary>
    ShopItemInfo selected_price;

    /// <summary>
    /// Relative weights for SelectPrice; they need not add up to 1 because the draw is scaled by
    /// their sum. With these defaults the sum is 1.09, so normal furniture gets about 0.5 / 1.09,
    /// or 46%.
    /// </summary>
    public float price_prob_normal_furniture = 0.5f;
    public float price_prob_premium_furniture = 0.3f;
    public float price_prob_powerup_3 = 0.01f;
    public float price_prob_powerup_5 = 0.01f;
    public float price_prob_powerup_10 = 0.06f;
    public float price_prob_powerup_25 = 0.05f;
    public float price_prob_powerup_50 = 0.03f;
    public float price_prob_powerup_100 = 0.03f;
    public float price_prob_powerup_200 = 0.02f;
    public float price_prob_heart_refill = 0.02f;
    public float price_prob_heart_24h = 0.01f;
    public float price_prob_10coins = 0.01f;
    public float price_prob_25coins = 0.01f;
    public float price_prob_50coins = 0.01f;
    public float price_prob_100coins = 0.01f;
    public float price_prob_200coins = 0.01f;

    /// <summary>
    /// Guards NotifyPrice, which Update starts on every frame of step 6, so that calls cannot
    /// overlap while the popup coroutine is pending.
    /// </summary>
    bool doing_notification;
    /// <summary>
    /// Prize popup; NotifyPrice builds it only while this is null, and PlayAgain or MainMenu
    /// destroys it.
    /// </summary>
    GameObject price_notification;



    /// <summary>
    /// Step 0 also covers the coin's travel along camino_moneda, so this returns true early in a
    /// paid run as well as when no run is active.
    /// </summary>
    public virtual bool IsIdle() { return paso_animacion == 0; }
    /// <summary>
    /// diff is the time left until 8 hours after last_vending_free. Example: a free ball taken 2
    /// hours ago gives 8h + (−2h) = 6h left.
    /// </summary>
    public virtual void CheckFreeBallByTime() {
        System.TimeSpan diff = System.TimeSpan.FromHours (8) + (info.usuario.last_vending_free - System.DateTime.Now);
        // Once the window has passed, the count is replaced rather than added to (10 with
        // charm_vendinghack, otherwise 1) and the window restarts from now.
        if ( diff < System.TimeSpan.FromSeconds(0)) {             info.usuario.num_vending_free = (info.usuario.charm_vendinghack==true?10:1);             info.usuario.last_vending_free = System.DateTime.Now;         }
    }
    public virtual bool IsFreeBall() { return info.usuario.num_vending_free > 0; }
    /// <summary>
    /// Plays one sound index when the push can start a run and a different one when it cannot.
    /// </summary>
    public override void reproducirSonido() {

        if (info.usuario.coins >= machine_price || IsFreeBall () )             info.ReproducirSonido (10);
        else             info.ReproducirSonido (4);

    }
    public override void click () {
        // A run can start with enough coins or with a free ball; the coins are not taken here but
        // in Update at step 0.
        if (info.usuario.coins >= machine_price || IsFreeBall()) {
            // Ignores pushes while a run is already going, so the prize is drawn once per run.
            if (!startAnimation) {
                paso_animacion = 0;
                posicion_moneda = 0;
                startAnimation = true;
                // The prize is drawn before any animation, so any furniture request that
                // SelectPrice starts runs while the coin and capsule animate.
                SelectPrice();
                
                (gameObject.GetComponent ("Button") as Button).DisableButton ();
                (transform.parent.parent.FindChild ("mainmenu_header/bt_back").gameObject.GetComponent ("Button") as Button).DisableButton ();
            }
        } else {
            // Not enough coins: opens a buy popup named so that cancelPurchase, AcceptMoreCoins
            // and MakePurchase can find it by name.
            NotificationPopup new_notification = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;
            new_notification.name = "MoreCoinsNotificationPopup";
            info.loadShopItemList ();
            // The shop list is reloaded first and its entry at index 0 is the pack offered.
            coin_item = info.shop_item_list [0];

			StartCoroutine(new_notification.MakeBuyNotification(cancelPurchase, AcceptMoreCoins,coin_item, null, 1));
        }
    }
    public override void Start () {
        // These objects are looked up by name, so Start fails if "Menu Principal" or "LocalInfo"
        // is not in the scene.
        mainMenu = (GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu);
        info = (GameObject.Find ("LocalInfo").GetComponent ("LocalInfo") as LocalInfo);
		
		// The marquee, price and free tags, ball backgrounds and flash are siblings of this button
		// under the same parent.
		machine_marquee = (transform.parent.FindChild ("v_machine_marquee").gameObject.GetComponent ("MainMenuMarquee") as MainMenuMarquee);
        price_tag = transform.parent.FindChild ("v_machine_pricetag").gameObject;
        free_tag = transform.parent.FindChild ("v_machine_freetag").gameObject;

        balls_bg = new Material[2];
        balls_bg [0] = transform.parent.FindChild ("v_machine_balls_00").gameObject.renderer.material;
        balls_bg [1] = transform.parent.FindChild ("v_machine_balls_01").gameObject.renderer.material;
        // Random vertical offsets make the two ball piles look different on each visit.
        balls_bg [0].SetTextureOffset ("_MainTex", new Vector2 (0, Random.value));
        balls_bg [1].SetTextureOffset ("_MainTex", new Vector2 (0, Random.value));

        flash_obj = transform.parent.FindChild ("Flash").gameObject;

        (transform.parent.FindChild ("PlayerItemsDisplay").gameObject.GetComponent ("PlayerItemsDisplay") as PlayerItemsDisplay).bForceShowCoins = true;

        // Calls Update directly so the tags, marquee and button texture are correct before the
        // first frame. still_loading is still null here, so the loading screen does not start on
        // this call.
        Update ();
        // The welcome popup shows only when the user has no recorded visit, and SetVisited below
        // marks the visit so it is not shown again.
        if (info && info.usuario.HasAlreadyVisited (FirstVisit.Vending) == 0) {
            NotificationPopup new_notification = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;

            new_notification.gameObject.name = "FirstVisitNotificationPopup";
            new_notification.ChangeHeader ("n_header_welcome", 1 );
            new_notification.ChangeImage ("n_illust_yayo" );

            // The accept button destroys the popup by looking up the name given to it just above.
            new_notification.AddButton ("m_btext_accept",    delegate        {             Destroy(GameObject.Find("FirstVisitNotificationPopup"));         }, 0, false);

            new_notification.AddTextLine ("Do you know how it works boy?" );
            new_notification.AddTextLine ("Press PUSH to get a gift." );
            new_notification.AddTextLine ("The instructions say:" );
            new_notification.AddTextLine ("Get a free gift every 8 hours." );
            new_notification.AddTextLine ("The hell..." );
            new_notification.AddTextLine ("I don't have so much time to waste!" );

            new_notification.RepositionNotification ( false );

            primera_vez = true;
            info.usuario.SetVisited (FirstVisit.Vending);
        }
        // Lets the next Update start the loading-screen coroutine exactly once.
        still_loading = true;
    }
    public override void Update () {
        // The type test keeps a null value from being unboxed during the call made from Start.
        if (still_loading is bool && (bool)still_loading) {
            StartCoroutine (info.loadingScreen(string.Empty,"Blanco"));
            still_loading = false;
        }
        // Refreshes the free-ball count first, so the idle marquee and the free-run check use the
        // current value.
        CheckFreeBallByTime();
        System.TimeSpan diff = System.TimeSpan.FromHours (8) + (info.usuario.last_vending_free - System.DateTime.Now);

        if (startAnimation) {
            // Paid runs only: the charge happens when moneda is still null at step 0. The coin
            // spawned here then makes the test fail on later frames, and by the time it is
            // destroyed the step is 3, so the player is charged once.
            if (paso_animacion == 0 && moneda == null && IsFreeBall () == false) {

                FlurryUnityPlugin.LogEvent("Use VendingMachine with coins");
                info.usuario.coins -= machine_price;     
                info.usuario.UpdateCoinsSpent ( machine_price ); 

                posini = GameObject.Find ("coins_display_bg_icon").transform.position;
                posini.z = -2;
                moneda = (GameObject) Instantiate (moneda_prefab);
                moneda.transform.position = posini;
                moneda.rigidbody.isKinematic = true;

            } else if (IsFreeBall () && paso_animacion<3) {
                // A free run skips the coin steps and goes straight to the capsule drop.
                FlurryUnityPlugin.LogEvent("Use VendingMachine Free");
                paso_animacion = 3;
            }         
            switch (paso_animacion) {
            case 0:
                // MoveTowards lands exactly on the target once it is within reach, so exact
                // equality works for detecting that a waypoint was reached.
                if (moneda.transform.position == camino_moneda [posicion_moneda].transform.position)
                    posicion_moneda++;
                if (posicion_moneda < camino_moneda.Length)
                    moneda.transform.position = Vector3.MoveTowards (moneda.transform.position, camino_moneda [posicion_moneda].transform.position, Time.deltaTime * 20);
                else {
                    // Path finished: the index is reset for the pago_moneda walk in step 2.
                    posicion_moneda = 0;
                    paso_animacion++;
                }
                break;
            case 1:
                // Sets the coin sprite to frame 3 and zeroes the sheet's frame timer, all within a
                // single frame.
                AnimacionSheet sheet = (AnimacionSheet)moneda.GetComponent (typeof(AnimacionSheet));
                sheet.SetFrame (3);
                sheet.timeFrame = 0;
                paso_animacion++;
                break;
            case 2:
                if (moneda.transform.position == pago_moneda [posicion_moneda].transform.position)
                    posicion_moneda++;
                if (posicion_moneda < pago_moneda.Length)
                    moneda.transform.position = Vector3.MoveTowards (moneda.transform.position, pago_moneda [posicion_moneda].transform.position, Time.deltaTime * 15);
                else {
                    posicion_moneda = 0;
                    // The coin is destroyed here, so step 0's null check cannot charge again
                    // during this run.
                    Destroy (moneda);
                    paso_animacion++;
                }
                break;
            case 3:
                // The capsule spawns 2 units above bg_hole and slightly toward the camera, with
                // physics on and its glow hidden.
                if (capsula == null) {
                    capsula = Instantiate (capsula_prefab) as GameObject;
                    capsula.transform.position = transform.parent.FindChild ("bg_hole").position + 2 * Vector3.up - 0.01f * Vector3.forward;
                    // Picks a random texture for the ball from capsula_tex.
                    capsula.transform.FindChild ("Ball").renderer.material.mainTexture = capsula_tex [Random.Range (0, (capsula_tex.Length - 1))];
                    capsula.rigidbody.isKinematic = false;
                    capsula.transform.FindChild ("Ball_Glow").renderer.material.SetFloat ("_Alpha", 0.0f);
                } else if (capsula.transform.position.y < -10) {
                    capsula.rigidbody.isKinematic = true;
                    paso_animacion++;
                } else if (capsula.transform.position.y < transform.parent.FindChild ("bg_hole").position.y) {
                    if (capsula.transform.position.z != -4.99f)
                        capsula.rigidbody.velocity = Vector3.zero;
                    capsula.transform.position = new Vector3 (capsula.transform.position.x, capsula.transform.position.y, -4.99f);
                } else {
                    // While the capsule is still above the hole, both ball piles scroll by small
                    // random amounts, scaled by frame time.
                    balls_bg [0].SetTextureOffset ("_MainTex", balls_bg [0].GetTextureOffset ("_MainTex") + Random.value * 0.2f * Vector2.up * Time.deltaTime);
                    balls_bg [1].SetTextureOffset ("_MainTex", balls_bg [1].GetTextureOffset ("_MainTex") + Random.value * 0.2f * Vector2.up * Time.deltaTime);
                }
                // Reset on every frame of the drop, so the step 4 fade always starts from 0.5
                // seconds.
                flash_time = 0.5f;
                flash_obj.transform.position = new Vector3 (flash_obj.transform.position.x, flash_obj.transform.position.y, -4.5f);
                break;
            case 4:
                // Moves the capsule to (0, 0, −4.99) at 8 units per second; exact equality holds
                // once MoveTowards reaches it.
                capsula.transform.position = Vector3.MoveTowards (capsula.transform.position, Vector3.zero - 4.99f * Vector3.forward, 8 * Time.deltaTime);
                if (capsula.transform.position == Vector3.zero - 4.99f * Vector3.forward) {
                    opening_left = opening_duration;
                    paso_animacion++;
                }
                if (flash_time > 0) {
                    // Scales the flash to cover the screen: height is twice the orthographic size
                    // and width is twice CamaraMenu's limit_w.
                    Vector3 flash_scale = flash_obj.transform.localScale;
                    flash_scale.y = Camera.mainCamera.orthographicSize * 2;
                    flash_scale.x = (Camera.mainCamera.gameObject.GetComponent(typeof(CamaraMenu)) as CamaraMenu).limit_w * 2;
                    flash_obj.transform.localScale = flash_scale;
                    LocalInfo.MutantSetActiveRecursively (flash_obj, true);
                    // flash_time starts at 0.5, above flash_duration, so the tint grows as it
                    // counts down. Example: flash_time 0.1 gives t ≈ 0.30 and alpha ≈ 0.52.
                    float t = flash_time / flash_duration;
                    flash_obj.renderer.material.SetColor ("_Color", new Color (0.0f, 0.35686275f, 0.26666668f, (1 - t) * 0.75f));
                    flash_time -= Time.deltaTime;
                }
                break;
            case 5:
                // Eased progress through the opening. Example: halfway, opening_left ≈ 0.665 gives
                // f = 0.5, then 0.25, so glow alpha is 0.25 and scale is 1.125.
                float f = 1.0f - opening_left / opening_duration;
                f *= f;
                float new_alpha = Mathf.Lerp (0, 1, f);
                capsula.transform.FindChild ("Ball_Glow").renderer.material.SetFloat ("_Alpha", new_alpha);
                // The rotation is added each frame and grows with f, so the capsule spins faster
                // as it opens.
                capsula.transform.Rotate (0, 0, Mathf.Repeat (Time.time * 10f * f, 360));
                float new_scale = Mathf.Lerp (1f, 1.5f, f);
                capsula.transform.localScale = new Vector3 (new_scale, new_scale, 1f);
                opening_left -= Time.deltaTime;
                // When the opening ends, a full white flash is armed for NotifyPrice to fade out.
                if (opening_left < 0) {
                    flash_time = flash_duration;
                    flash_obj.transform.position = new Vector3 (flash_obj.transform.position.x, flash_obj.transform.position.y, -4.9f);
                    LocalInfo.MutantSetActiveRecursively (flash_obj, true);
                    paso_animacion++;
                }             
                break;
            case 6:
                // Started on every frame of this step; the doing_notification guard and the
                // price_notification check keep the popup from being built twice.
                StartCoroutine (NotifyPrice ());
                break;
            // Waits for PlayAgain, which moves on to step 8, or for MainMenu, which ends the run.
            case 7:

                break;
            // Ends the run; startAnimation turning false sends the next Update into the idle
            // branch, which re-enables the buttons.
            case 8:             
                selected_price = null;
                paso_animacion = 0;
                if (broken_ball) {
                    broken_ball = false;
                    paso_animacion = 3;
                } else {
                    startAnimation = false;
                    paso_animacion = 0;
                }
                break;
            }
        } else {
            // Idle branch: the buttons are re-enabled and the machine's look is rebuilt on every
            // frame.
            string text;
            (gameObject.GetComponent ("Button") as Button).EnableButton ();
            (transform.parent.parent.FindChild ("mainmenu_header/bt_back").gameObject.GetComponent ("Button") as Button).EnableButton ();

            if (IsFreeBall () ) {
                LocalInfo.MutantSetActiveRecursively (free_tag, true);
                LocalInfo.MutantSetActiveRecursively (price_tag, false);

                text = TextManager.GetText("FREE BALL! PUSH TO GET A GIFT!");
                // The free count is shown as a prefix, for example "(3) FREE BALL! PUSH TO GET A
                // GIFT!"; the untranslated text is used if no translation is found.
                if (!string.IsNullOrEmpty(text))                     machine_marquee.UpdateMarquee ("(" + info.usuario.num_vending_free + ") " + text);
                else                     machine_marquee.UpdateMarquee ("(" + info.usuario.num_vending_free + ") FREE BALL! PUSH TO GET A GIFT!");

                gameObject.renderer.material.mainTexture = bt_free_tex;
                (gameObject.GetComponent ("Button") as Button).imgA = bt_free_tex;
            } else {
                LocalInfo.MutantSetActiveRecursively (free_tag, false);
                LocalInfo.MutantSetActiveRecursively (price_tag, true);

                // Countdown text. Example: 6 h 5 m 9 s left is shown as "6:05.09".
                string str_time = diff.Hours.ToString ("0") + ":" + diff.Minutes.ToString ("00") + "." + diff.Seconds.ToString ("00");

                // The translation for this key is used when one exists, and __1__ is replaced with
                // the countdown.
                text = TextManager.GetText(" -  GET A BALL FOR 100 BEECHIPS  -  FREE GIFT IN __1__ ");
                string text2;
                text2 = " -  GET A BALL FOR 100 BEECHIPS  -  FREE GIFT IN __1__ ";
                if (!string.IsNullOrEmpty(text))                     text2 = text;


                machine_marquee.UpdateMarquee (text2.Replace("__1__",str_time));

                gameObject.renderer.material.mainTexture = bt_pay_tex;
                (gameObject.GetComponent ("Button") as Button).imgA = bt_pay_tex;
                // Greys out the push button when the player cannot pay.
                if (info.usuario.coins < machine_price) {
                    renderer.material.SetFloat ("_Saturation", 0.05f);
                    renderer.material.SetFloat ("_Alpha", 0.7f);
                }

            }
        }
    }

    /// <summary>
    /// Prize popup's play-again callback. It expects step 7 and moves to step 8, and it spends one
    /// free ball if one is available after the timer refresh.
    /// </summary>
    public virtual void PlayAgain() {
        Object.Destroy (price_notification);
        price_notification = null;
        CheckFreeBallByTime ();
        if (IsFreeBall ())
            info.usuario.num_vending_free--;
        paso_animacion++;
    }

    /// <summary>
    /// Prize popup's exit callback: ends the run, spends a free ball if one is available, and
    /// returns to the main menu.
    /// </summary>
    public virtual void MainMenu() {
        Object.Destroy (price_notification);
        price_notification = null;
        startAnimation = false;
        paso_animacion = 0;
        CheckFreeBallByTime ();
        if (IsFreeBall ())
            info.usuario.num_vending_free--;
        StartCoroutine (mainMenu.Back ());
    }

    /// <summary>
    /// Weighted draw over cumulative bands. A random value in [0, sum of weights) is compared
    /// against a running total, and the first band it falls under picks the prize.
    /// </summary>
    public virtual void SelectPrice() {
        float random_prob = price_prob_normal_furniture +
                            price_prob_premium_furniture +
                            price_prob_powerup_3 +
                            price_prob_powerup_5 +
                            price_prob_powerup_10 +
                            price_prob_powerup_25 +
                            price_prob_powerup_50 +
                            price_prob_powerup_100 +
                            price_prob_powerup_200 +
                            price_prob_heart_refill +
                            price_prob_heart_24h +
                            price_prob_10coins +
                            price_prob_25coins +
                            price_prob_50coins +
                            price_prob_100coins +
                            price_prob_200coins;
        float val = Random.value * random_prob;

		// With no furniture entries, val is pushed to at least 0.9 of the total (0.981 with the
		// default weights), which lands past both furniture bands.
		if(info.mueblesDB.Count <= 0)
        	val = (0.9f+0.1f*val) * random_prob;

        float val_add = price_prob_normal_furniture;
        selected_price = null;
        // Normal furniture: keeps drawing random entries until it finds a non-premium one that
        // IsMuebleInLocal accepts.
        if (selected_price == null && val < val_add) {
            int[] no_premium = null;
            no_premium = new int[info.mueblesDB.Count];
            info.mueblesDB.Keys.CopyTo (no_premium, 0);

            Mueble tmp_mueble;
            while (true) {
				tmp_mueble = info.mueblesDB[no_premium[Random.Range(0,no_premium.Length-1)]] as Mueble;
                info.DLCatlas_pendientes.Clear ();
                if (tmp_mueble.premium == "N" && info.IsMuebleInLocal(tmp_mueble.mueble))
                    break;
            }
            selected_price = new ShopItemInfo ();
            // Furniture prizes get shop id 2000 plus the furniture id.
            selected_price.shopId = 2000 + tmp_mueble.mueble;
            selected_price.name = tmp_mueble.nombre;
            selected_price.iconName = tmp_mueble.imagen;
            // Premium items take their price and value from the store product, and others use
            // their own precio.
            if (tmp_mueble.isPremium ()) {
				StoreKitUnity.Product product =  StoreKitUnity.GetProductOfThisId(tmp_mueble.premium);
                selected_price.priceLocale = product.price;
                selected_price.value = product.productValue;
            } else
                selected_price.value = tmp_mueble.precio;
            selected_price.category = ShopItemCategories.Furniture;
            // Asks LocalInfo to fetch the chosen furniture.
            StartCoroutine (info.RequestMueble (tmp_mueble.mueble, true));
        }
        // Premium furniture band: the same loop as above, but it requires a premium entry.
        val_add += price_prob_premium_furniture;
        if (selected_price == null && val < val_add) {
            int[] no_premium = null;
            no_premium = new int[info.mueblesDB.Count];
            info.mueblesDB.Keys.CopyTo (no_premium, 0);
            Mueble tmp_mueble;
            while (true) {
                tmp_mueble = info.mueblesDB[no_premium[Random.Range(0,no_premium.Length-1)]] as Mueble;
                info.DLCatlas_pendientes.Clear ();
                if (tmp_mueble.isPremium () && info.IsMuebleInLocal(tmp_mueble.mueble))
                    break;
            }
            selected_price = new ShopItemInfo ();
            selected_price.shopId = 2000 + tmp_mueble.mueble;
            selected_price.name = tmp_mueble.nombre;
            selected_price.iconName = tmp_mueble.imagen;
            if (tmp_mueble.isPremium ()) {
				StoreKitUnity.Product product =  StoreKitUnity.GetProductOfThisId(tmp_mueble.premium);
                selected_price.priceLocale = product.price;
                selected_price.value = product.productValue;
            } else
                selected_price.value = tmp_mueble.precio;
            selected_price.category = ShopItemCategories.Furniture;


            StartCoroutine (info.RequestMueble (tmp_mueble.mueble, true));
        } else {
            // The remaining bands are checked in this order, which differs from the sum above.
            // Example: val = 0.85 fails 0.5 and 0.8, fails 0.85 (powerup_25 band), and passes
            // 0.88, so the prize is shop_item_list[13].
            val_add += price_prob_powerup_25;
            if (selected_price == null && val < val_add)
                selected_price = info.shop_item_list [12];
            val_add += price_prob_powerup_50;
            if (selected_price == null && val < val_add)
                selected_price = info.shop_item_list [13];
            val_add += price_prob_powerup_100;
            if (selected_price == null && val < val_add)
                selected_price = info.shop_item_list [14];
            val_add += price_prob_powerup_200;
            if (selected_price == null && val < val_add)
                selected_price = info.shop_item_list [15];

            val_add += price_prob_heart_refill;
            // A heart refill is useless when hearts are full or unlimited, so the whole draw runs
            // again. The nested call sets selected_price, which makes every later check here skip.
            if (selected_price == null && val < val_add)
                if ((info.usuario.hearts == info.usuario.maxHearts) || (info.usuario.hearts_unlimited_time > System.DateTime.Now))
                    SelectPrice ();
                else
                    selected_price = info.shop_item_list [6];
            val_add += price_prob_heart_24h;
            // Redraws if unlimited hearts are already active.
            if (selected_price == null && val < val_add)
                if ((info.usuario.hearts_unlimited_time > System.DateTime.Now))
                    SelectPrice ();
                else
                    selected_price = info.shop_item_list [8];
            val_add += price_prob_10coins;
            // Coin prizes are built here with negative shop ids from −1 to −5.
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -1;
                selected_price.name = "10 beechips";
                selected_price.iconName = "market_icon_coin_1500";
            }
            val_add += price_prob_25coins;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -2;
                selected_price.name = "25 beechips";
                selected_price.iconName = "market_icon_coin_1500";
            }
            val_add += price_prob_50coins;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -3;
                selected_price.name = "50 beechips";
                selected_price.iconName = "market_icon_coin_1500";
            }
            val_add += price_prob_100coins;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -4;
                selected_price.name = "100 beechips";
                selected_price.iconName = "market_icon_coin_1500";
            }
            val_add += price_prob_200coins;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -5;
                selected_price.name = "200 beechips";
                selected_price.iconName = "market_icon_coin_1500";
            }

            // Power-up prizes use ids −10, −11 and −12.
            val_add += price_prob_powerup_3;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -10;
                selected_price.name = "3 Power Ups";
                selected_price.iconName = "market_icon_powerup_10";
            }
            val_add += price_prob_powerup_5;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -11;
                selected_price.name = "5 Power Ups";
                selected_price.iconName = "market_icon_powerup_10";
            }
            val_add += price_prob_powerup_10;
            if (selected_price == null && val < val_add) {
                selected_price = new ShopItemInfo ();
                selected_price.shopId = -12;
                selected_price.name = "10 Power Ups";
                selected_price.iconName = "market_icon_powerup_10";
            }
        }




        // Replaces the prize name with its translation when one exists.
        string text = TextManager.GetText(selected_price.name);
        if (!string.IsNullOrEmpty(text))             selected_price.name = text;
    }
    /// <summary>
    /// Run once per frame during step 6. The first call builds the popup and grants the prize; each
    /// call then fades the flash by one frame and moves to step 7 when the fade ends.
    /// </summary>
    public virtual IEnumerator NotifyPrice () {
        if (!doing_notification) {
            doing_notification = true;

            if (!price_notification) {
                // The capsule is removed as the popup appears.
                Object.Destroy (capsula);
                price_notification = (GameObject) Instantiate (Resources.Load ("Notification/NotificationPopup"));
                NotificationPopup new_notification = (NotificationPopup)price_notification.GetComponent (typeof(NotificationPopup));
                new_notification.gameObject.name = "NotificationPopupVending";
                float aux_x;
                // The popup is placed 1000 units to the right while the popup coroutine runs and
                // is moved back to x = 0 afterward.
                aux_x = new_notification.transform.localPosition.x;
                aux_x = aux_x + 1000;
                Vector3 local_pos;
                local_pos = new_notification.transform.localPosition;
                local_pos.x = aux_x;
                new_notification.transform.localPosition = local_pos;


                
                // Waits for the popup coroutine to finish, with PlayAgain and MainMenu as its two
                // callbacks.
                yield return StartCoroutine (new_notification.MakeBuyNotification (PlayAgain, MainMenu, selected_price, null, 3));

                
                int aux_x2;
                aux_x2 = 0;
                Vector3 local_pos2;
                local_pos2 = new_notification.transform.localPosition;
                local_pos2.x = aux_x2;
                new_notification.transform.localPosition = local_pos2;
                

                // Grants the prize, then logs it with a cost of 100 for a paid run or 0 for a free
                // one. The free count has not been spent yet, so IsFreeBall still reflects this
                // run.
                MenuFleaMarket.StaticMakePurchase (selected_price);
                info.SaveTransaction(selected_price.shopId,selected_price.name+" (Capsule Machine)",(IsFreeBall()==false?100:0),false);
                
                // Saves all data right after the grant.
                info.GuardarTodo (false);
            }
            if (flash_time > 0) {
                // White flash fade: t squared. Example: flash_time 0.165 gives t = 0.5 and alpha
                // 0.25.
                float t = flash_time / flash_duration;
                t *= t;
                flash_obj.renderer.material.SetColor ("_Color", new Color (1.0f, 1.0f, 1.0f, t));
                flash_time -= Time.deltaTime;
            } else {
                LocalInfo.MutantSetActiveRecursively (flash_obj, false);
                flash_obj.renderer.material.SetColor ("_Color", new Color (1.0f, 1.0f, 1.0f, 0));
                paso_animacion++;
            }

            // The guard is cleared at the end of each call, so the next frame's call can run the
            // next fade step.
            doing_notification = false;
            yield return null;
        }
    }
    public virtual void Notifications () {

    }
    /// <summary>
    /// Saves that the player accepted the free-ball reminder, logs the answer, closes the object
    /// named "setNotificationVending" and returns to the main menu.
    /// </summary>
    public virtual void ActivateNotification () {        primera_vez = false;        info.usuario.noti_vending_free = true;        FlurryUnityPlugin.LogEventWithParams ("Vending Machine Push Notification Accepted", "YES", "Action");        Destroy ( GameObject.Find("setNotificationVending" ) );        StartCoroutine (mainMenu.Back ());    }
    /// <summary>
    /// Same as ActivateNotification but saves that the reminder was declined.
    /// </summary>
    public virtual void UnActivateNotification () {        primera_vez = false;        info.usuario.noti_vending_free = false;        FlurryUnityPlugin.LogEventWithParams ("Vending Machine Push Notification Accepted", "NO", "Action");        Destroy ( GameObject.Find("setNotificationVending" ) );        StartCoroutine (mainMenu.Back ());    }

    /// <summary>
    /// Closes the coin-pack popup by the name given to it in click.
    /// </summary>
    public virtual void cancelPurchase() { Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup")); }
    /// <summary>
    /// An empty priceLocale means no store price is known, so an internet-needed message is shown
    /// instead of starting the purchase.
    /// </summary>
    public virtual void AcceptMoreCoins () {        if (coin_item.priceLocale != string.Empty)             StartCoroutine( MakePurchase());        else {            Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));            NotificationPopup new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;            new_popup.name = "NotificationPopup";            new_popup.ChangeHeader("n_header_attention", 1);            new_popup.AddButton("m_btext_accept",            buttonAcceptMoreCoins, 0, false);            new_popup.ChangeImage("n_illust_sad");            new_popup.AddTextLine("You need internet connection to buy.");            new_popup.AddTextLine("Connect to internet and try again.");            new_popup.RepositionNotification(false);        }    }
    /// <summary>
    /// Closes the message popup and then the coin-pack popup beneath it.
    /// </summary>
    public virtual void buttonAcceptMoreCoins() {         Object.Destroy(GameObject.Find("NotificationPopup"));        cancelPurchase ();    }
    /// <summary>
    /// The coin-pack popup opened in click must still exist, because it is looked up by name here.
    /// </summary>
    public virtual IEnumerator MakePurchase() {            NotificationPopup new_popup = (NotificationPopup)GameObject.Find ("MoreCoinsNotificationPopup").GetComponent (typeof(NotificationPopup));            

        // Starts a store purchase of one unit of the pack; while it is pending, the popup's window
        // is hidden and a progress line is shown.
        StoreKitUnity.purchaseProduct(coin_item.productStoreId,1);
        if (StoreKitUnity.WaitingForPurchase ()) {
            LocalInfo.MutantSetActiveRecursively ( new_popup.transform.FindChild("window").gameObject, false);
            new_popup.ChangeInfoBar ("Completing transaction...");
        }
        // Polls the store every 0.33 seconds until the purchase is no longer pending.
        while (StoreKitUnity.WaitingForPurchase ()) {
            yield return new WaitForSeconds(0.33f);
        }
       
        // On success the transaction is saved and the pack granted, and the popup closes only
        // after any coin animation finishes.
        if (StoreKitUnity.isOKTransaction ()) {             
            info.SaveTransaction(coin_item);            MenuFleaMarket.StaticMakePurchase (coin_item);             
            while (StoreKitUnity.WaitingForPurchase () || info.IsDoingCoinAnim () ) {
                yield return null;
            }
            Object.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));
        } else { 
            Object.Destroy (GameObject.Find ("MoreCoinsNotificationPopup"));

            NotificationPopup no_internet_popup = (Instantiate (Resources.Load ("Notification/NotificationPopup")) as GameObject).GetComponent ("NotificationPopup") as NotificationPopup;
            no_internet_popup.name = "NotificationPopup";
            no_internet_popup.ChangeHeader ("n_header_attention", 1);
            no_internet_popup.AddButton ("m_btext_accept",            delegate { Object.Destroy(GameObject.Find("NotificationPopup")); },             0, false);
            no_internet_popup.ChangeImage ("n_illust_sad");
            no_internet_popup.AddTextLine ("You need internet connection to buy.");
            no_internet_popup.AddTextLine ("Connect to internet and try again.");
            no_internet_popup.RepositionNotification (false);
        }
    }
}
