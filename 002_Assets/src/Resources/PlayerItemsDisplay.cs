/*
 * Keeps three on-screen counters, for hearts, coins and power-ups, in step with the player values
 * held by the LocalInfo object, and animates them in and out. Start caches the child objects and
 * parks each counter off to the side unless it is forced visible. It then anchors the whole group
 * under a header object or the camera's top edge through RepositionBasedOnScreen. Each Update
 * gives a counter showtime_duration seconds of visibility when its value changes or it is forced,
 * ranks the three counters by remaining time to choose their rows, and slides them vertically and
 * sideways at scroll_speed. It also rebuilds digit objects cloned from a hidden template when a
 * value or digit count changes, and the last_* fields are shared between change detection and
 * rebuild. EsconderContadores clears the forced flags and timers so the counters slide out.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Must sit on an object whose children include player_coins_display, player_hearts_display,
/// player_powerups_display and display_number_tpl, each display with its own bg and cap children;
/// Start throws on the first one FindChild does not return.
/// </summary>
[Serializable]
public class PlayerItemsDisplay : MonoBehaviour
{
    /// <summary>
    /// Source of usuario's hearts, max hearts, coins and power-up counts; Update fetches it again
    /// if the cached reference turns null or destroyed.
    /// </summary>
    private LocalInfo info;

    private GameObject coins_display;

    private GameObject coins_bg;

    private GameObject coins_cap;

    private GameObject hearts_display;

    private GameObject hearts_bg;

    private GameObject hearts_cap;

    private GameObject powerups_display;

    private GameObject powerups_bg;

    private GameObject powerups_cap;

    private GameObject powerups_icon;

    /// <summary>
    /// Hidden template cloned for every digit and for the hearts separator; the clones are
    /// recognised later only by their "display_number_tpl(Clone)" name.
    /// </summary>
    private GameObject digit_tpl;

    /// <summary>
    /// Indexed by digit value 0 to 9, with entry 10 put on the hearts separator and entry 11 on the
    /// single glyph shown for unlimited hearts or power-ups.
    /// </summary>
    public Material[] digits_mat;

    /// <summary>
    /// While set, the counter's timer is reset to showtime_duration every frame, so it never
    /// expires.
    /// </summary>
    public bool bForceShowHearts;

    public bool bForceShowCoins;

    public bool bForceShowPowerups;

    /// <summary>
    /// Seconds of visibility left; once below zero it is rewritten every frame as -(row+1), so
    /// hidden counters still rank apart and below any shown one.
    /// </summary>
    public float showtime_hearts_left;

    public float showtime_coins_left;

    public float showtime_powerups_left;

    public float showtime_duration;

    /// <summary>
    /// Values last drawn, read both by the show triggers and by the digit rebuild; -1 marks
    /// unlimited for hearts and power-ups.
    /// </summary>
    private int last_hearts;

    private int last_maxhearts;

    private int last_coins;

    private int last_powerups;

    /// <summary>
    /// Current local x of each counter: 0 means fully shown, its background width plus 1 means
    /// fully slid out to the right.
    /// </summary>
    private float lateral_disp_hearts;

    private float lateral_disp_coins;

    private float lateral_disp_powerups;

    /// <summary>
    /// Current row of each counter, fractional while scrolling; multiplied by the coin background
    /// height to get the drop below this object.
    /// </summary>
    private float vertical_disp_hearts;

    private float vertical_disp_coins;

    private float vertical_disp_powerups;

    /// <summary>
    /// Clones showing the max-hearts digits, least significant first.
    /// </summary>
    private UnityScript.Lang.Array digits_hearts;

    /// <summary>
    /// Clones showing the current hearts digits, least significant first.
    /// </summary>
    private UnityScript.Lang.Array digits_hearts2;

    private GameObject digits_hearts_separator;

    private UnityScript.Lang.Array digits_coins;

    private UnityScript.Lang.Array digits_powerups;

    /// <summary>
    /// Units per real-time second for both the row scroll and the sideways slide.
    /// </summary>
    public float scroll_speed;

    /// <summary>
    /// realtimeSinceStartup at the previous Update; while it is 0 the next dt spans the whole time
    /// since startup.
    /// </summary>
    private float prev_time;

    /// <summary>
    /// The -1 defaults are overwritten by Start with the real counts before the first Update.
    /// </summary>
    public PlayerItemsDisplay()
    {
        showtime_duration = 5f;
        last_hearts = -1;
        last_maxhearts = -1;
        last_coins = -1;
        last_powerups = -1;
        digits_hearts = new UnityScript.Lang.Array();
        digits_hearts2 = new UnityScript.Lang.Array();
        digits_coins = new UnityScript.Lang.Array();
        digits_powerups = new UnityScript.Lang.Array();
        scroll_speed = 2.5f;
    }

    /// <summary>
    /// Caches the scene objects and sets each non-forced counter's x to its width plus 0.5 so it
    /// starts hidden; forced counters keep their scene position and slide from there.
    /// </summary>
    public virtual void Start()
    {
        GameObject localInfoObjectGO;
        // A missing LocalInfo is created from the Resources prefab and renamed, so this Find and
        // later ones locate it by name.
        if(!((bool)GameObject.Find("LocalInfo")))
        {
            localInfoObjectGO = (GameObject)Instantiate(Resources.Load("LocalInfo"));
            localInfoObjectGO.name = "LocalInfo";
        }
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
        coins_display = transform.FindChild("player_coins_display").gameObject;
        coins_bg = coins_display.transform.FindChild("coins_display_bg").gameObject;
        coins_cap = coins_display.transform.FindChild("coins_display_bg_cap").gameObject;
        hearts_display = transform.FindChild("player_hearts_display").gameObject;
        hearts_bg = hearts_display.transform.FindChild("hearts_display_bg").gameObject;
        hearts_cap = hearts_display.transform.FindChild("hearts_display_bg_cap").gameObject;
        powerups_display = transform.FindChild("player_powerups_display").gameObject;
        powerups_bg = powerups_display.transform.FindChild("powerups_display_bg").gameObject;
        powerups_cap = powerups_display.transform.FindChild("powerups_display_bg_cap").gameObject;
        powerups_icon = powerups_display.transform.FindChild("powerups_display_bg_icon").gameObject;
        // The template itself must never render; only its clones are switched on.
        digit_tpl = transform.FindChild("display_number_tpl").gameObject;
        LocalInfo.MutantSetActiveRecursively(digit_tpl,false);
        // Seeding last_* with the current counts keeps the first Update from treating finite
        // existing values as changes, so those counters stay hidden at load.
        last_hearts = info.usuario.hearts;
        last_maxhearts = info.usuario.maxHearts;
        last_coins = info.usuario.coins;
        last_powerups = info.usuario.powerUps;
        // Example: 12 of 20 hearts with a digit scale of 0.3 gives (2+2+0.707)*0.3+0.25 ≈ 1.66, so
        // the hearts counter starts at x ≈ 2.16.
        float lateralOffsetHeartsDisplay = ((NumOfDigits(info.usuario.hearts)) + (NumOfDigits(info.usuario.maxHearts)) + 0.707f) * digit_tpl.transform.localScale.x + 0.25f;
        float lateralOffsetCoinsDisplay = (NumOfDigits(info.usuario.coins)) * digit_tpl.transform.localScale.x + 0.33f;
        float lateralOffsetPowerUpsDisplay = (NumOfDigits(info.usuario.powerUps)) * digit_tpl.transform.localScale.x + 0.33f;
        if(!bForceShowHearts)
        {
            float lateral_hearts = lateralOffsetHeartsDisplay + 0.5f;
            Vector3 p_21 = hearts_display.transform.localPosition;
            p_21.x = lateral_hearts;
            hearts_display.transform.localPosition = p_21;
        }

        if(!bForceShowCoins)
        {
            float lateral_coins = lateralOffsetCoinsDisplay + 0.5f;
            Vector3 p_22 = coins_display.transform.localPosition;
            p_22.x = lateral_coins;
            coins_display.transform.localPosition = p_22;
        }

        if(!bForceShowPowerups)
        {
            float lateral_powerups = lateralOffsetPowerUpsDisplay + 0.5f;
            Vector3 p_23 = powerups_display.transform.localPosition;
            p_23.x = lateral_powerups;
            powerups_display.transform.localPosition = p_23;
        }

        // The chosen positions become the starting points of the sideways slide in Update.
        lateral_disp_hearts = hearts_display.transform.localPosition.x;
        lateral_disp_coins = coins_display.transform.localPosition.x;
        lateral_disp_powerups = powerups_display.transform.localPosition.x;
        // Only z is fixed here; x and y come from RepositionBasedOnScreen.
        float p_24 = -10.4f;
        Vector3 p_25 = transform.position;
        p_25.z = p_24;
        transform.position = p_25;
        this.RepositionBasedOnScreen();
        // Running Update here lays out digits before the first rendered frame; with prev_time
        // still 0 its dt is the whole time since startup, so any unforced timer not triggered by a
        // change drops below zero at once.
        this.Update();
    }

    /// <summary>
    /// Does nothing while an object named mainmenu_cinema exists; otherwise sets y from an anchor
    /// object or the camera and x from whichever camera script is present.
    /// </summary>
    public virtual void RepositionBasedOnScreen()
    {
        GameObject marketButton;
        if(((bool)GameObject.Find("mainmenu_cinema")))
        {
            return;
        }

        // Anchor candidates are tried in this order and the first found wins.
        marketButton = GameObject.Find("market_cat_button_coins");
        if(!((bool)marketButton))
        {
            marketButton = GameObject.Find("UIBackground");
        }

        if(!((bool)marketButton))
        {
            marketButton = GameObject.Find("Header");
        }

        if(!((bool)marketButton))
        {
            marketButton = GameObject.Find("mainmenu_header");
        }

        if((bool)marketButton)
        {
            // Puts the group 0.3525 below the anchor's bottom edge, treating its y scale as its
            // height; an anchor at y 4 with height 1 gives 4 - 0.5 - 0.3525 = 3.1475.
            float p_22 = marketButton.transform.position.y - marketButton.transform.localScale.y * 0.5f - 0.3525f;
            Vector3 p_23 = transform.position;
            p_23.y = p_22;
            transform.position = p_23;
        }
        else
        {
            // Fallback when no anchor exists: 0.55 below the top of the main camera's orthographic
            // view.
            float p_24 = Camera.main.transform.position.y + Camera.main.orthographicSize - 0.55f;
            Vector3 p_25 = transform.position;
            p_25.y = p_24;
            transform.position = p_25;
        }

        // The three camera scripts are checked in turn and each overwrites x, so if several are
        // present CamaraPlayer's limit_w wins.
        Camara camara = (Camara)(Camera.mainCamera.GetComponent(typeof(Camara)));
        if((bool)camara)
        {
            float p_27 = camara.ancho_nivel;
            Vector3 p_28 = transform.position;
            p_28.x = p_27;
            transform.position = p_28;
        }

        CamaraMenu camaraMenu = (CamaraMenu)(Camera.mainCamera.GetComponent(typeof(CamaraMenu)));
        if((bool)camaraMenu)
        {
            float p_29 = camaraMenu.limit_w;
            Vector3 p_30 = transform.position;
            p_30.x = p_29;
            transform.position = p_30;
        }

        CamaraPlayer camaraplayer = (CamaraPlayer)(Camera.mainCamera.GetComponent(typeof(CamaraPlayer)));
        if((bool)camaraplayer)
        {
            float p_31 = camaraplayer.limit_w;
            Vector3 p_32 = transform.position;
            p_32.x = p_31;
            transform.position = p_32;
        }

        return;
    }

    /// <summary>
    /// The timer and ranking steps must run before the rebuild steps, because the triggers compare
    /// against last_* values that the rebuilds then overwrite.
    /// </summary>
    public virtual void Update()
    {
        Transform child;
        GameObject digit_object;
        Transform child2;
        Transform child3;
        // Reacquires LocalInfo when the cached reference is null or destroyed and a LocalInfo
        // object exists.
        if(!((bool)info) && ((bool)GameObject.Find("LocalInfo")))
        {
            info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        }

        // Real time is used, so the counters keep animating while Time.timeScale is 0.
        float dt = Time.realtimeSinceStartup - prev_time;
        prev_time = Time.realtimeSinceStartup;
        LocalInfo.MutantSetActiveRecursively(digit_tpl,false);
        // Forced timers get dt added so the countdown below leaves them unchanged.
        if(bForceShowHearts)
        {
            showtime_hearts_left += dt;
        }

        if(bForceShowCoins)
        {
            showtime_coins_left += dt;
        }

        if(bForceShowPowerups)
        {
            showtime_powerups_left += dt;
        }

        // Only non-negative timers count down; negative ones already encode a hidden row and are
        // recomputed below.
        if(showtime_hearts_left >= 0.0f)
        {
            showtime_hearts_left -= dt;
        }

        if(showtime_coins_left >= 0.0f)
        {
            showtime_coins_left -= dt;
        }

        if(showtime_powerups_left >= 0.0f)
        {
            showtime_powerups_left -= dt;
        }

        // Fires on a finite count change, on frames with unlimited hearts while last_hearts is not
        // -1, or when forced; the unlimited case stops firing once the rebuild stores last_hearts
        // as -1.
        if((!info.usuario.HasUnlimitedHearts() && (info.usuario.hearts != last_hearts || info.usuario.maxHearts != last_maxhearts)) || ((info.usuario.HasUnlimitedHearts() && last_hearts != -1) || bForceShowHearts))
        {
            showtime_hearts_left = showtime_duration;
        }

        if((info.usuario.coins != last_coins || bForceShowCoins))
        {
            showtime_coins_left = showtime_duration;
        }

        if((!info.usuario.HasUnlimitedPowerups() && info.usuario.powerUps != last_powerups) || ((info.usuario.HasUnlimitedPowerups() && last_powerups != -1) || bForceShowPowerups))
        {
            showtime_powerups_left = showtime_duration;
        }

        // Ranks each counter 0 (top) to 2 by remaining time; ties favour hearts over the others
        // and coins over power-ups, so the ranks are always 0, 1 and 2 in some order. Example:
        // hearts 3.2, coins 4.9, power-ups -3 gives coins 0, hearts 1, power-ups 2.
        int show_hearts_pos = ((showtime_hearts_left >= showtime_coins_left ? 0 : 1) + (showtime_hearts_left >= showtime_powerups_left ? 0 : 1));
        int show_coins_pos = ((showtime_coins_left > showtime_hearts_left ? 0 : 1) + (showtime_coins_left >= showtime_powerups_left ? 0 : 1));
        int show_powerups_pos = ((showtime_powerups_left > showtime_hearts_left ? 0 : 1) + (showtime_powerups_left > showtime_coins_left ? 0 : 1));
        // An expired timer becomes -1, -2 or -3 from its rank, which keeps it below every shown
        // counter and keeps the hidden order stable next frame.
        if(showtime_hearts_left < 0)
        {
            showtime_hearts_left = -show_hearts_pos - 1;
        }

        if(showtime_coins_left < 0)
        {
            showtime_coins_left = -show_coins_pos - 1;
        }

        if(showtime_powerups_left < 0)
        {
            showtime_powerups_left = -show_powerups_pos - 1;
        }

        // A timer exactly at showtime_duration was reset this frame, so the counter jumps to its
        // new row instead of scrolling; a forced counter does this every frame.
        if(showtime_hearts_left == showtime_duration)
        {
            vertical_disp_hearts = show_hearts_pos;
        }

        if(showtime_coins_left == showtime_duration)
        {
            vertical_disp_coins = show_coins_pos;
        }

        if(showtime_powerups_left == showtime_duration)
        {
            vertical_disp_powerups = show_powerups_pos;
        }

        // Background width: digit count times digit width plus padding, or a fixed width for the
        // unlimited glyph. Example: 250 coins with a digit scale of 0.3 gives 3*0.3+0.33 = 1.23.
        float lateralOffsetHeartsDisplay = !info.usuario.HasUnlimitedHearts() ? ((NumOfDigits(info.usuario.hearts)) + (NumOfDigits(info.usuario.maxHearts))) * digit_tpl.transform.localScale.x + 0.64f : 1.096f;
        float lateralOffsetCoinsDisplay = (NumOfDigits(info.usuario.coins)) * digit_tpl.transform.localScale.x + 0.33f;
        float lateralOffsetPowerUpsDisplay = (!info.usuario.HasUnlimitedPowerups() ? (NumOfDigits(info.usuario.powerUps)) * digit_tpl.transform.localScale.x : 0.766f) + 0.33f;
        float p_41 = lateralOffsetCoinsDisplay;
        Vector3 p_42 = coins_bg.transform.localScale;
        p_42.x = p_41;
        coins_bg.transform.localScale = p_42;
        float p_43 = lateralOffsetHeartsDisplay;
        Vector3 p_44 = hearts_bg.transform.localScale;
        p_44.x = p_43;
        hearts_bg.transform.localScale = p_44;
        float p_45 = lateralOffsetPowerUpsDisplay;
        Vector3 p_46 = powerups_bg.transform.localScale;
        p_46.x = p_45;
        powerups_bg.transform.localScale = p_46;
        // Shifting each background left by half its width keeps its right edge on the counter's
        // origin, so it grows leftwards as digits are added.
        float p_47 = -(coins_bg.transform.localScale.x) * 0.5f;
        Vector3 p_48 = coins_bg.transform.localPosition;
        p_48.x = p_47;
        coins_bg.transform.localPosition = p_48;
        float p_49 = -(hearts_bg.transform.localScale.x) * 0.5f;
        Vector3 p_50 = hearts_bg.transform.localPosition;
        p_50.x = p_49;
        hearts_bg.transform.localPosition = p_50;
        float p_51 = -(powerups_bg.transform.localScale.x) * 0.5f;
        Vector3 p_52 = powerups_bg.transform.localPosition;
        p_52.x = p_51;
        powerups_bg.transform.localPosition = p_52;
        // Rows approach their rank at scroll_speed per second; MoveTowards never overshoots the
        // target.
        if(vertical_disp_hearts != show_hearts_pos)
        {
            vertical_disp_hearts = Mathf.MoveTowards(vertical_disp_hearts,show_hearts_pos,dt * scroll_speed);
        }

        if(vertical_disp_coins != show_coins_pos)
        {
            vertical_disp_coins = Mathf.MoveTowards(vertical_disp_coins,show_coins_pos,dt * scroll_speed);
        }

        if(vertical_disp_powerups != show_powerups_pos)
        {
            vertical_disp_powerups = Mathf.MoveTowards(vertical_disp_powerups,show_powerups_pos,dt * scroll_speed);
        }

        // Every row uses the coin background's height as the row pitch, so rank 2 sits two
        // coin-heights below this object.
        float p_53 = transform.position.y - (coins_bg.transform.localScale.y) * vertical_disp_hearts;
        Vector3 p_54 = hearts_display.transform.position;
        p_54.y = p_53;
        hearts_display.transform.position = p_54;
        float p_55 = transform.position.y - (coins_bg.transform.localScale.y) * vertical_disp_coins;
        Vector3 p_56 = coins_display.transform.position;
        p_56.y = p_55;
        coins_display.transform.position = p_56;
        float p_57 = transform.position.y - (coins_bg.transform.localScale.y) * vertical_disp_powerups;
        Vector3 p_58 = powerups_display.transform.position;
        p_58.y = p_57;
        powerups_display.transform.position = p_58;
        // A shown counter slides to local x 0 and an expired one slides right to its width plus 1;
        // for the 250-coin example the hidden target is 2.23.
        if(showtime_hearts_left > 0 && lateral_disp_hearts > 0)
        {
            lateral_disp_hearts = Mathf.MoveTowards(lateral_disp_hearts,0,dt * scroll_speed);
        }
        else
        {
            if(showtime_hearts_left <= 0 && lateral_disp_hearts < (lateralOffsetHeartsDisplay + 1))
            {
                lateral_disp_hearts = Mathf.MoveTowards(lateral_disp_hearts,(lateralOffsetHeartsDisplay + 1),dt * scroll_speed);
            }
        }

        if(showtime_coins_left > 0 && lateral_disp_coins > 0)
        {
            lateral_disp_coins = Mathf.MoveTowards(lateral_disp_coins,0,dt * scroll_speed);
        }
        else
        {
            if(showtime_coins_left <= 0 && lateral_disp_coins < (lateralOffsetCoinsDisplay + 1))
            {
                lateral_disp_coins = Mathf.MoveTowards(lateral_disp_coins,(lateralOffsetCoinsDisplay + 1),dt * scroll_speed);
            }
        }

        if(showtime_powerups_left > 0 && lateral_disp_powerups > 0)
        {
            lateral_disp_powerups = Mathf.MoveTowards(lateral_disp_powerups,0,dt * scroll_speed);
        }
        else
        {
            if(showtime_powerups_left <= 0 && lateral_disp_powerups < (lateralOffsetPowerUpsDisplay + 1))
            {
                lateral_disp_powerups = Mathf.MoveTowards(lateral_disp_powerups,(lateralOffsetPowerUpsDisplay + 1),dt * scroll_speed);
            }
        }

        float p_59 = lateral_disp_hearts;
        Vector3 p_60 = hearts_display.transform.localPosition;
        p_60.x = p_59;
        hearts_display.transform.localPosition = p_60;
        float p_61 = lateral_disp_coins;
        Vector3 p_62 = coins_display.transform.localPosition;
        p_62.x = p_61;
        coins_display.transform.localPosition = p_62;
        float p_63 = lateral_disp_powerups;
        Vector3 p_64 = powerups_display.transform.localPosition;
        p_64.x = p_63;
        powerups_display.transform.localPosition = p_64;
        int i;
        int num_digits;
        int hearts;
        int maxhearts;
        int num_hearts_digits;
        int coins;
        int num_coins_digits;
        int powerups;
        int num_power_ups_digits;
        i = 0;
        // Unlimited hearts turn both values into -1 for the comparisons against last_*.
        hearts = !info.usuario.HasUnlimitedHearts() ? info.usuario.hearts : -1;
        maxhearts = !info.usuario.HasUnlimitedHearts() ? info.usuario.maxHearts : -1;
        // Rebuilds when a value changed, when forced, or when the display has no digit clone yet.
        if(last_hearts != hearts || last_maxhearts != maxhearts || bForceShowHearts || !((bool)hearts_display.transform.FindChild("display_number_tpl(Clone)")))
        {
            // num_hearts_digits counts the max-hearts digits and num_digits the current hearts
            // digits; unlimited hearts show one glyph and no current digits.
            num_hearts_digits = !info.usuario.HasUnlimitedHearts() ? NumOfDigits(maxhearts) : 1;
            num_digits = !info.usuario.HasUnlimitedHearts() ? NumOfDigits(hearts) : 0;
            // On any digit-count change every clone under the display is destroyed, the separator
            // included since it shares the clone name, and both lists are refilled; Destroy only
            // takes effect at the end of the frame.
            if(digits_hearts.Count != num_hearts_digits || digits_hearts2.Count != num_digits)
            {
                foreach(Transform child_cast_2 in hearts_display.transform)
                {
                    child = child_cast_2;
                    if((child.name as string) == "display_number_tpl(Clone)")
                    {
                        UnityEngine.Object.Destroy((UnityEngine.Object)child.gameObject);
                    }
                }

                digits_hearts.Clear();
                digits_hearts2.Clear();
                digits_hearts_separator = null;
                for(i = 0; i < num_hearts_digits; i++)
                {
                    digits_hearts.Add((GameObject)UnityEngine.Object.Instantiate(digit_tpl));
                }
            }

            // Digit i is the i-th least significant digit of maxhearts, placed at -(i+0.5) clone
            // widths, so the lowest digit sits rightmost.
            for(i = 0; i < num_hearts_digits; i++)
            {
                digit_object = digits_hearts[i] as GameObject;
                LocalInfo.MutantSetActiveRecursively(digit_object,true);
                if(info.usuario.HasUnlimitedHearts())
                {
                    digit_object.renderer.material = digits_mat[(int)(11)];
                    float p_65 = 0.766f;
                    Vector3 p_66 = digit_object.transform.localScale;
                    p_66.x = p_65;
                    digit_object.transform.localScale = p_66;
                }
                else
                {
                    if(maxhearts >= 0)
                    {
                        digit_object.renderer.material = digits_mat[maxhearts % 10];
                    }
                }

                // Moving the clone onto the display before parenting makes its local x start from
                // the display's origin; the -0.02 z offsets it from the background.
                digit_object.transform.position = hearts_display.transform.position;
                float p_67 = digit_object.transform.position.z - 0.02f;
                Vector3 p_68 = digit_object.transform.position;
                p_68.z = p_67;
                digit_object.transform.position = p_68;
                digit_object.transform.parent = hearts_display.transform;
                // Only when this object's z rotation lies strictly between 89 and 91 degrees is
                // the z component of the clone's local rotation quaternion set to 0.
                if(!(transform.rotation.eulerAngles.z <= 89))
                {
                    if(!(transform.rotation.eulerAngles.z >= 91))
                    {
                        float p_69 = 0;
                        Quaternion p_70 = digit_object.transform.localRotation;
                        p_70.z = p_69;
                        digit_object.transform.localRotation = p_70;
                    }
                }

                float p_71 = digit_object.transform.localPosition.x - (digit_object.transform.localScale.x) * (i + 0.5f);
                Vector3 p_72 = digit_object.transform.localPosition;
                p_72.x = p_71;
                digit_object.transform.localPosition = p_72;
                // Drops the lowest digit by multiplying by 0.1 and truncating.
                maxhearts = (int)(maxhearts * 0.1f);
            }

            // The separator is created only when missing, sits 0.1505 beyond the max digits, and
            // is narrowed to an x scale of 0.31.
            if(!info.usuario.HasUnlimitedHearts())
            {
                if(!((bool)digits_hearts_separator))
                {
                    digits_hearts_separator = (GameObject)UnityEngine.Object.Instantiate(digit_tpl);
                    LocalInfo.MutantSetActiveRecursively(digits_hearts_separator,true);
                }

                digits_hearts_separator.renderer.material = digits_mat[(int)(10)];
                digits_hearts_separator.transform.position = hearts_display.transform.position;
                float p_73 = digits_hearts_separator.transform.position.z - 0.02f;
                Vector3 p_74 = digits_hearts_separator.transform.position;
                p_74.z = p_73;
                digits_hearts_separator.transform.position = p_74;
                digits_hearts_separator.transform.parent = hearts_display.transform;
                if(!(transform.rotation.eulerAngles.z <= 89))
                {
                    if(!(transform.rotation.eulerAngles.z >= 91))
                    {
                        float p_75 = 0;
                        Quaternion p_76 = digits_hearts_separator.transform.localRotation;
                        p_76.z = p_75;
                        digits_hearts_separator.transform.localRotation = p_76;
                    }
                }

                float p_77 = digits_hearts_separator.transform.localPosition.x - ((digit_tpl.transform.localScale.x) * num_hearts_digits + 0.1505f);
                Vector3 p_78 = digits_hearts_separator.transform.localPosition;
                p_78.x = p_77;
                digits_hearts_separator.transform.localPosition = p_78;
                float p_79 = 0.31f;
                Vector3 p_80 = digits_hearts_separator.transform.localScale;
                p_80.x = p_79;
                digits_hearts_separator.transform.localScale = p_80;
            }

            // Filled only when the size differs, which after the clear above happens on a rebuild.
            if(digits_hearts2.Count != num_digits)
            {
                for(i = 0; i < num_digits; i++)
                {
                    digits_hearts2.Add((GameObject)UnityEngine.Object.Instantiate(digit_tpl));
                }
            }

            // Current hearts go left of the separator, 0.31 further plus (num_hearts_digits+i+0.5)
            // digit widths. Example: 3 of 10 hearts puts max digits 0 and 1 at -0.5w and -1.5w,
            // the separator at -(2w+0.1505) and the 3 at -(2.5w+0.31).
            for(i = 0; i < num_digits; i++)
            {
                digit_object = digits_hearts2[i] as GameObject;
                LocalInfo.MutantSetActiveRecursively(digit_object,true);
                if(hearts >= 0)
                {
                    digit_object.renderer.material = digits_mat[hearts % 10];
                }

                digit_object.transform.position = hearts_display.transform.position;
                float p_81 = digit_object.transform.position.z - 0.02f;
                Vector3 p_82 = digit_object.transform.position;
                p_82.z = p_81;
                digit_object.transform.position = p_82;
                digit_object.transform.parent = hearts_display.transform;
                if(!(transform.rotation.eulerAngles.z <= 89))
                {
                    if(!(transform.rotation.eulerAngles.z >= 91))
                    {
                        float p_83 = 0;
                        Quaternion p_84 = digit_object.transform.localRotation;
                        p_84.z = p_83;
                        digit_object.transform.localRotation = p_84;
                    }
                }

                float p_85 = digit_object.transform.localPosition.x - ((digit_tpl.transform.localScale.x) * (num_hearts_digits + i + 0.5f) + 0.31f);
                Vector3 p_86 = digit_object.transform.localPosition;
                p_86.x = p_85;
                digit_object.transform.localPosition = p_86;
                hearts = (int)(hearts * 0.1f);
            }

            // last_hearts is stored as -1 when unlimited so the unlimited show trigger stops
            // firing; last_maxhearts keeps the raw maxHearts.
            last_hearts = !info.usuario.HasUnlimitedHearts() ? info.usuario.hearts : -1;
            last_maxhearts = info.usuario.maxHearts;
        }

        coins = info.usuario.coins;
        // Coins have no unlimited mode; the rebuild otherwise matches the hearts one, with a
        // single digit list and no separator.
        if(last_coins != coins || bForceShowCoins || !((bool)coins_display.transform.FindChild("display_number_tpl(Clone)")))
        {
            num_coins_digits = NumOfDigits(coins);
            if(digits_coins.Count != num_coins_digits)
            {
                foreach(Transform child_cast_3 in coins_display.transform)
                {
                    child2 = child_cast_3;
                    if((child2.name as string) == "display_number_tpl(Clone)")
                    {
                        UnityEngine.Object.Destroy((UnityEngine.Object)child2.gameObject);
                    }
                }

                digits_coins.Clear();
                for(i = 0; i < num_coins_digits; i++)
                {
                    digits_coins.Add((GameObject)UnityEngine.Object.Instantiate(digit_tpl));
                }
            }

            for(i = 0; i < num_coins_digits; i++)
            {
                digit_object = digits_coins[i] as GameObject;
                LocalInfo.MutantSetActiveRecursively(digit_object,true);
                if(coins >= 0)
                {
                    digit_object.renderer.material = digits_mat[coins % 10];
                }

                digit_object.transform.position = coins_display.transform.position;
                float p_87 = digit_object.transform.position.z - 0.02f;
                Vector3 p_88 = digit_object.transform.position;
                p_88.z = p_87;
                digit_object.transform.position = p_88;
                digit_object.transform.parent = coins_display.transform;
                if(!(transform.rotation.eulerAngles.z <= 89))
                {
                    if(!(transform.rotation.eulerAngles.z >= 91))
                    {
                        float p_89 = 0;
                        Quaternion p_90 = digit_object.transform.localRotation;
                        p_90.z = p_89;
                        digit_object.transform.localRotation = p_90;
                    }
                }

                float p_91 = digit_object.transform.localPosition.x - (digit_tpl.transform.localScale.x) * (i + 0.5f);
                Vector3 p_92 = digit_object.transform.localPosition;
                p_92.x = p_91;
                digit_object.transform.localPosition = p_92;
                coins = (int)(coins * 0.1f);
            }

            last_coins = info.usuario.coins;
        }

        // Power-ups follow the hearts pattern: -1 stands for unlimited, and one glyph with
        // material 11 at x scale 0.766 replaces the digits.
        powerups = !info.usuario.HasUnlimitedPowerups() ? info.usuario.powerUps : -1;
        if(last_powerups != powerups || bForceShowPowerups || !((bool)powerups_display.transform.FindChild("display_number_tpl(Clone)")))
        {
            num_power_ups_digits = !info.usuario.HasUnlimitedPowerups() ? NumOfDigits(powerups) : 1;
            if(digits_powerups.Count != num_power_ups_digits)
            {
                foreach(Transform child_cast_4 in powerups_display.transform)
                {
                    child3 = child_cast_4;
                    if((child3.name as string) == "display_number_tpl(Clone)")
                    {
                        UnityEngine.Object.Destroy((UnityEngine.Object)child3.gameObject);
                    }
                }

                digits_powerups.Clear();
                for(i = 0; i < num_power_ups_digits; i++)
                {
                    digits_powerups.Add((GameObject)UnityEngine.Object.Instantiate(digit_tpl));
                }
            }

            for(i = 0; i < num_power_ups_digits; i++)
            {
                digit_object = digits_powerups[i] as GameObject;
                LocalInfo.MutantSetActiveRecursively(digit_object,true);
                if(info.usuario.HasUnlimitedPowerups())
                {
                    digit_object.renderer.material = digits_mat[(int)(11)];
                    float p_93 = 0.766f;
                    Vector3 p_94 = digit_object.transform.localScale;
                    p_94.x = p_93;
                    digit_object.transform.localScale = p_94;
                }
                else
                {
                    if(powerups >= 0)
                    {
                        digit_object.renderer.material = digits_mat[powerups % 10];
                    }
                }

                digit_object.transform.position = powerups_display.transform.position;
                float p_95 = digit_object.transform.position.z - 0.02f;
                Vector3 p_96 = digit_object.transform.position;
                p_96.z = p_95;
                digit_object.transform.position = p_96;
                digit_object.transform.parent = powerups_display.transform;
                if(!(transform.rotation.eulerAngles.z <= 89))
                {
                    if(!(transform.rotation.eulerAngles.z >= 91))
                    {
                        float p_97 = 0;
                        Quaternion p_98 = digit_object.transform.localRotation;
                        p_98.z = p_97;
                        digit_object.transform.localRotation = p_98;
                    }
                }

                // Uses the clone's own x scale, so the 0.766 unlimited glyph sets its own offset.
                float p_99 = digit_object.transform.localPosition.x - (digit_object.transform.localScale.x) * (i + 0.5f);
                Vector3 p_100 = digit_object.transform.localPosition;
                p_100.x = p_99;
                digit_object.transform.localPosition = p_100;
                powerups = (int)(powerups * 0.1f);
            }

            last_powerups = !info.usuario.HasUnlimitedPowerups() ? info.usuario.powerUps : -1;
        }

        // When rotated about 90 degrees each cap shares its background's x and sits at its end
        // along y, taking the background's x scale as its length; otherwise the cap sits inside
        // the background's left end.
        if(!(transform.rotation.eulerAngles.z <= 89) && !(transform.rotation.eulerAngles.z >= 91))
        {
            float p_101 = coins_bg.transform.position.x;
            Vector3 p_102 = coins_cap.transform.position;
            p_102.x = p_101;
            coins_cap.transform.position = p_102;
            float p_103 = (coins_bg.transform.position.y - (coins_bg.transform.localScale.x) * 0.5f) + (coins_cap.transform.localScale.x) * 0.5f;
            Vector3 p_104 = coins_cap.transform.position;
            p_104.y = p_103;
            coins_cap.transform.position = p_104;
            float p_105 = hearts_bg.transform.position.x;
            Vector3 p_106 = hearts_cap.transform.position;
            p_106.x = p_105;
            hearts_cap.transform.position = p_106;
            float p_107 = (hearts_bg.transform.position.y - (hearts_bg.transform.localScale.x) * 0.5f) + (hearts_cap.transform.localScale.x) * 0.5f;
            Vector3 p_108 = hearts_cap.transform.position;
            p_108.y = p_107;
            hearts_cap.transform.position = p_108;
            float p_109 = powerups_bg.transform.position.x;
            Vector3 p_110 = powerups_cap.transform.position;
            p_110.x = p_109;
            powerups_cap.transform.position = p_110;
            float p_111 = (powerups_bg.transform.position.y - (powerups_bg.transform.localScale.x) * 0.5f) + (powerups_cap.transform.localScale.x) * 0.5f;
            Vector3 p_112 = powerups_cap.transform.position;
            p_112.y = p_111;
            powerups_cap.transform.position = p_112;
        }
        else
        {
            float p_113 = (coins_bg.transform.position.x - (coins_bg.transform.localScale.x) * 0.5f) + (coins_cap.transform.localScale.x) * 0.5f;
            Vector3 p_114 = coins_cap.transform.position;
            p_114.x = p_113;
            coins_cap.transform.position = p_114;
            float p_115 = (hearts_bg.transform.position.x - (hearts_bg.transform.localScale.x) * 0.5f) + (hearts_cap.transform.localScale.x) * 0.5f;
            Vector3 p_116 = hearts_cap.transform.position;
            p_116.x = p_115;
            hearts_cap.transform.position = p_116;
            float p_117 = (powerups_bg.transform.position.x - (powerups_bg.transform.localScale.x) * 0.5f) + (powerups_cap.transform.localScale.x) * 0.5f;
            Vector3 p_118 = powerups_cap.transform.position;
            p_118.x = p_117;
            powerups_cap.transform.position = p_118;
        }

        // The icon spins 100 degrees per real second about z and stays 0.2 units from the
        // power-ups cap: above it when rotated about 90 degrees, otherwise to its right.
        if((bool)powerups_icon)
        {
            powerups_icon.transform.Rotate(Vector3.forward * 100 * dt);
            if(!(transform.rotation.eulerAngles.z <= 89) && !(transform.rotation.eulerAngles.z >= 91))
            {
                float p_119 = powerups_cap.transform.position.x;
                Vector3 p_120 = powerups_icon.transform.position;
                p_120.x = p_119;
                powerups_icon.transform.position = p_120;
                float p_121 = powerups_cap.transform.position.y + 0.2f;
                Vector3 p_122 = powerups_icon.transform.position;
                p_122.y = p_121;
                powerups_icon.transform.position = p_122;
            }
            else
            {
                float p_123 = powerups_cap.transform.position.x + 0.2f;
                Vector3 p_124 = powerups_icon.transform.position;
                p_124.x = p_123;
                powerups_icon.transform.position = p_124;
            }
        }

        return;
    }

    /// <summary>
    /// Counts the powers of ten not above num, so 0 and negatives count as one digit. Examples: 0
    /// gives 1, 9 gives 1, 10 gives 2, 999 gives 3.
    /// </summary>
    public virtual int NumOfDigits(int num)
    {
        int num_digits;
        int actualval;
        num_digits = 0;
        for(actualval = 1; actualval <= num; actualval *= 10)
        {
            num_digits++;
        }

        return num_digits == 0 ? 1 : num_digits;
    }

    /// <summary>
    /// Clears every forced flag and timer; the zero timers expire on the next Update and the
    /// counters slide out. Resetting prev_time makes that Update's dt the whole time since startup.
    /// </summary>
    public virtual void EsconderContadores()
    {
        bForceShowHearts = false;
        showtime_hearts_left = 0;
        bForceShowCoins = false;
        showtime_coins_left = 0;
        bForceShowPowerups = false;
        showtime_powerups_left = 0;
        prev_time = 0;
    }

    public virtual void Main()
    {
    }
}
