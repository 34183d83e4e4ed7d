/*
 * Runs the bee-customisation menu, where the player picks a body and a trail from two scroll
 * strips and sees a preview bee, a status image and combined stat bars. OnEnable loads the saved
 * choice and starts InitScrollBars, which builds both strips in turn and then refreshes the panel.
 * From then on, Update polls each strip's centred item. When a strip stops on a new item, Update
 * starts UpdateSelectionPanel. That method drives ThumbBeeTransition and StartTrailFX, which load
 * assets through LocalInfo. The filling_* and updating_panel flags pause Update, thumb_bee_state
 * links ThumbBeeTransition to the per-frame AnimThumbBeeTransition, and cache_bullets keeps the
 * stat points already read for each id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Needs child objects at fixed paths under its own transform and under the strips' transforms,
/// plus a "mainmenu_marquee" sibling. Start looks these up by name and fails on the first one that
/// is absent.
/// </summary>
[Serializable]
public class MainMenuBeeSelect : MonoBehaviour
{
    /// <summary>
    /// Shared LocalInfo holding the user profile, the custom body and trail lists, and the
    /// coroutines that load assets. Every load here reads its result back from this object after
    /// the yield, so the result must be read before another request replaces it.
    /// </summary>
    private LocalInfo info;

    private MainMenu main_menu;

    private MenuScrollStrip body_strip;

    private MenuScrollStrip trail_strip;

    private GameObject bee_status_img;

    private GameObject bee_model;

    private GameObject bee_accept;

    /// <summary>
    /// Textures read in Start from the shared materials. They are put back when the "download"
    /// entry is chosen or a new bee starts loading.
    /// </summary>
    private Texture default_status_tex;

    private Texture default_bee_model_tex;

    /// <summary>
    /// The preview bee's resting position. Its y is replaced in Start by the panel's y plus 0.1,
    /// and the rise phase of AnimThumbBeeTransition stops exactly there.
    /// </summary>
    private Vector3 default_bee_model_pos;

    /// <summary>
    /// Ids compared against the names of strip items. OnEnable overwrites both defaults with the
    /// user's saved custom_body and custom_trail.
    /// </summary>
    public string current_selected_bee;

    public string current_selected_trail;

    /// <summary>
    /// Indexed 0 to 5 by FillCustomBullets, so it needs at least six entries.
    /// </summary>
    public Texture2D[] bullet_texs;

    /// <summary>
    /// Caps how many level-locked, locally present items a strip lists. They are counted in sort
    /// order, so only the first ones this many appear and later locked ones are skipped.
    /// </summary>
    public int num_loked_visibles;

    /// <summary>
    /// Maps a body or trail id to (energy, turbo, speed) points in x, y, z. Bodies and trails share
    /// this one dictionary, keyed only by id.
    /// </summary>
    private Dictionary<string, Vector3> cache_bullets;

    /// <summary>
    /// Range for the thumbnail scale factor; UpdateBeeStripButtons and UpdateTrailStripButtons
    /// shrink items by their distance from x = 0.
    /// </summary>
    public float max_strip_item_scale;

    public float min_strip_item_scale;

    /// <summary>
    /// Body and trail points are kept apart so FillCustomBullets can show which part of each bar
    /// comes from the trail.
    /// </summary>
    public int energy_body_bullets;

    public int turbo_body_bullets;

    public int speed_body_bullets;

    public int energy_trail_bullets;

    public int turbo_trail_bullets;

    public int speed_trail_bullets;

    /// <summary>
    /// True while UpdateSelectionPanel is applying a change. Update skips its work while it is set,
    /// and a second UpdateSelectionPanel waits until it clears.
    /// </summary>
    private bool updating_panel;

    /// <summary>
    /// Preview animation phase: 0 idle, 1 falling off-screen, 2 off-screen while data loads, 3
    /// rising back. ThumbBeeTransition sets 1 and 3; AnimThumbBeeTransition sets 2 and 0.
    /// </summary>
    private int thumb_bee_state;

    private GameObject[] bee_scroll_items;

    private GameObject bee_scroll_tpl;

    private bool filling_bees;

    private GameObject[] trail_scroll_items;

    private GameObject trail_scroll_tpl;

    private bool filling_trails;

    /// <summary>
    /// Defaults used until OnEnable copies the user's saved choices over the two ids.
    /// </summary>
    public MainMenuBeeSelect()
    {
        this.current_selected_bee = "bee_original";
        this.current_selected_trail = "trail_basic_fire";
        this.max_strip_item_scale = 1.1f;
        this.min_strip_item_scale = 0.66f;
    }

    public virtual void Start()
    {
        // Found by object name every time Start runs; a renamed scene object makes the cast
        // operate on null.
        this.info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        this.main_menu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        this.body_strip = (MenuScrollStrip)transform.FindChild("select_menu/custom_bee_select/bee_strip").gameObject.GetComponent(typeof(MenuScrollStrip));
        this.trail_strip = (MenuScrollStrip)transform.FindChild("select_menu/custom_trail_select/trail_strip").gameObject.GetComponent(typeof(MenuScrollStrip));
        this.bee_status_img = transform.FindChild("custom_selection_panel/bee_selection_status").gameObject;
        // The shared material's texture is read before any per-instance material.mainTexture
        // write, so it still holds the authored default.
        this.default_status_tex = this.bee_status_img.renderer.sharedMaterial.mainTexture;
        this.bee_model = transform.FindChild("custom_selection_panel/bee_flying").gameObject;
        this.default_bee_model_tex = this.bee_model.renderer.sharedMaterial.mainTexture;
        this.default_bee_model_pos = this.bee_model.transform.position;
        // Only y is reset: the bee keeps its authored x and z and rests 0.1 above the panel's
        // centre.
        this.default_bee_model_pos.y = transform.FindChild("custom_selection_panel").position.y + 0.1f;
        this.bee_accept = transform.FindChild("select_menu/bt_accept_beeselection").gameObject;
        // Start builds a new dictionary, so any call to Start also drops every cached stat.
        this.cache_bullets = new Dictionary<string, Vector3>();
    }

    public virtual void OnEnable()
    {
        // OnEnable can run before Start on first activation, so Start is called here to make sure
        // every reference is set before the fields below are used.
        if (!this.info)
            Start();
        // Clears any flag and animation phase left by coroutines that stopped when the object was
        // disabled; without this Update and ThumbBeeTransition could stay blocked.
        this.updating_panel = false;
        this.thumb_bee_state = 0;
        this.current_selected_bee = this.info.usuario.custom_body;
        this.current_selected_trail = this.info.usuario.custom_trail;
        // Run before the strips are filled, so the strip backgrounds already have the camera-based
        // width.
        RepositionBasedOnResolution();
        // true makes the first panel refresh load both the body and the trail preview.
        StartCoroutine(InitScrollBars(true));
    }

    /// <summary>
    /// Stretches the strip backgrounds and the selection panel to twice CamaraMenu.limit_w, and
    /// places the panel above the marquee. Panel children keep their world width.
    /// </summary>
    public virtual void RepositionBasedOnResolution()
    {
        Transform custom_selection_panel = transform.FindChild("custom_selection_panel");
        Transform marquee = transform.parent.FindChild("mainmenu_marquee");
        if (marquee && custom_selection_panel)
        {
            // Puts the panel's bottom edge on the marquee's top edge, assuming both are centred on
            // their pivots. Example: marquee y = -3 with height 1 and panel height 2 gives -3 +
            // 0.5 + 1 = -1.5.
            float custom_sel_y_pos = marquee.position.y + (marquee.lossyScale.y * 0.5f) + (custom_selection_panel.lossyScale.y * 0.5f);
            Vector3 panel_pos = custom_selection_panel.position;
            panel_pos.y = custom_sel_y_pos;
            custom_selection_panel.position = panel_pos;
        }
        // limit_w is doubled for every width below, so it acts as a half-width of the visible
        // area.
        float new_width = ((CamaraMenu)(Camera.mainCamera.gameObject.GetComponent(typeof(CamaraMenu)))).limit_w;

        Transform bee_strip_bg = transform.FindChild("select_menu/custom_bee_select/select_bee_strip_bg");
        float bee_bg_width = new_width * 2f;
        Vector3 _scale = default(Vector3);
        _scale = bee_strip_bg.localScale;
        _scale.x = bee_bg_width;
        bee_strip_bg.localScale = _scale;
        Transform trail_strip_bg = transform.FindChild("select_menu/custom_trail_select/select_trail_strip_bg");
        float trail_bg_width = new_width * 2f;
        Vector3 _scale2 = default(Vector3);
        _scale2 = trail_strip_bg.localScale;
        _scale2.x = trail_bg_width;
        trail_strip_bg.localScale = _scale2;

        Transform zibe = transform.FindChild("custom_selection_panel");
        // Read before the resize so the children can be rescaled by the same ratio.
        float old_width = zibe.localScale.x;
        float panel_width = new_width * 2f;
        Vector3 _scale3 = default(Vector3);
        _scale3 = zibe.localScale;
        _scale3.x = panel_width;
        zibe.localScale = _scale3;
        foreach (Transform sub in zibe.transform)
        {
            // bee_selection_bg is left out and so stretches with the panel.
            if (sub.name != "bee_selection_bg")
            {
                // Divides by the parent's stretch ratio so each child's world width is unchanged.
                // Example: old width 10, new 20, child local x 0.3 becomes 0.15, still 3 world
                // units.
                float sub_width = sub.localScale.x / ((new_width * 2f) / old_width);
                Vector3 _scale4 = default(Vector3);
                _scale4 = sub.localScale;
                _scale4.x = sub_width;
                sub.localScale = _scale4;
            }
        }
    }

    /// <summary>
    /// Runs the fills one after the other because both use LocalInfo's single "last loaded" slot.
    /// The button refresh at the end indexes the item arrays that the fills rebuild.
    /// </summary>
    public virtual IEnumerator InitScrollBars(bool do_selection_panel)
    {
        yield return StartCoroutine(FillCustomBeeStrip());
        yield return StartCoroutine(FillCustomTrailStrip());
        // Draws the bars with whatever points the fields hold now; UpdateSelectionPanel replaces
        // them once the selection's stats load.
        FillCustomBullets();
        if (this.info.loading_screen)
            yield return StartCoroutine(this.info.loadingScreen(string.Empty, "Blanco"));
        // Started without yield, so the strip buttons below are updated while the panel is still
        // loading.
        StartCoroutine(UpdateSelectionPanel(do_selection_panel, do_selection_panel));
        // last_selected was set by GoTo at the end of each fill, so it is a valid index into the
        // freshly built arrays.
        UpdateBeeStripButtons(this.bee_scroll_items[this.body_strip.last_selected].name);
        UpdateTrailStripButtons(this.trail_scroll_items[this.trail_strip.last_selected].name);
    }

    public virtual void Update()
    {
        // Skipped while a fill may be destroying or rebuilding the item arrays, and while the
        // panel is changing.
        if (!this.filling_bees && !this.filling_trails && !this.updating_panel)
        {
            string new_selected_bee = this.bee_scroll_items[this.body_strip.last_selected].name;
            string new_selected_trail = this.trail_scroll_items[this.trail_strip.last_selected].name;
            // A selection counts as locked when either centred item shows its level-lock badge,
            // which the fills activate only for items above the user's level.
            bool locked_selection = this.bee_scroll_items[this.body_strip.last_selected].transform.FindChild("info_level_lock").gameObject.activeInHierarchy;
            if (!locked_selection)
                locked_selection = this.trail_scroll_items[this.trail_strip.last_selected].transform.FindChild("info_level_lock").gameObject.activeInHierarchy;
            bool is_in_movement = this.body_strip.IsInMovement();
            if (!is_in_movement)
                is_in_movement = this.trail_strip.IsInMovement();
            // A change is applied only once both strips have stopped, so scrolling past items does
            // not load each one.
            if (!is_in_movement && (new_selected_bee != this.current_selected_bee || new_selected_trail != this.current_selected_trail))
            {
                // Computed before the fields are overwritten, so the panel reloads only the part
                // that changed.
                bool change_body = new_selected_bee != this.current_selected_bee;
                bool change_trail = new_selected_trail != this.current_selected_trail;
                this.current_selected_bee = new_selected_bee;
                this.current_selected_trail = new_selected_trail;
                StartCoroutine(UpdateSelectionPanel(change_body, change_trail));
            }
            // Advances the preview bee's fall or rise by one frame; it does nothing in phases 0
            // and 2.
            AnimThumbBeeTransition();
            // Accept needs both items unlocked in the user profile, no level lock, stopped strips
            // and no panel update in progress. Otherwise it is disabled every frame.
            if (!locked_selection && !is_in_movement && !this.updating_panel
                && this.info.usuario.custom_bodies_unlock.Contains(new_selected_bee) && this.info.usuario.custom_trails_unlock.Contains(new_selected_trail))
                this.bee_accept.GetComponent<Button>().EnableButton();
            else
                this.bee_accept.GetComponent<Button>().DisableButton();
            // Buttons and thumbnail scales are refreshed every frame while a strip scrolls, and on
            // every frame while cache_bullets is still empty.
            if (this.body_strip.IsInMovement() || this.cache_bullets.Count == 0)
                UpdateBeeStripButtons(new_selected_bee);
            if (this.trail_strip.IsInMovement() || this.cache_bullets.Count == 0)
                UpdateTrailStripButtons(new_selected_trail);
        }
    }

    /// <summary>
    /// For each body item, decides whether its buy button and name label show. Only the item named
    /// cur_bee can show either. The buy button needs that item to be not unlocked and not
    /// level-locked; the name needs it unlocked. "download" never counts as unlocked, so it gets
    /// the buy button with download text instead of the coin price.
    /// </summary>
    public virtual void UpdateBeeStripButtons(string cur_bee)
    {
        GameObject[] array = this.bee_scroll_items;
        int i = 0;
        int count = array.Length;
        while (i < count)
        {
            // Skips entries that evaluate false, such as items already destroyed.
            if (array[i])
            {
                bool b_unlocked = this.info.usuario.custom_bodies_unlock.Contains(array[i].name) && array[i].name != "download";
                GameObject buy_btn = array[i].transform.FindChild("bee_buy_bt").gameObject;
                GameObject lock_icon = array[i].transform.FindChild("info_level_lock").gameObject;
                GameObject b_name = array[i].transform.FindChild("bee_name_lbl").gameObject;
                // Each branch only acts on a change of state, so repeated per-frame calls do not
                // reactivate objects that are already in the wanted state.
                if (buy_btn.activeInHierarchy && (array[i].name != cur_bee || b_unlocked))
                    LocalInfo.MutantSetActiveRecursively(buy_btn, false);
                else if (!buy_btn.activeInHierarchy && array[i].name == cur_bee && !b_unlocked && !lock_icon.activeInHierarchy)
                {
                    LocalInfo.MutantSetActiveRecursively(buy_btn, true);
                    LocalInfo.MutantSetActiveRecursively(buy_btn.transform.FindChild("bt_download_text").gameObject, array[i].name == "download");
                    LocalInfo.MutantSetActiveRecursively(buy_btn.transform.FindChild("bee_buy_bt_coins").gameObject, array[i].name != "download");
                }
                if (b_name.activeSelf && (array[i].name != cur_bee || !b_unlocked))
                    LocalInfo.MutantSetActiveRecursively(b_name, false);
                else if (!b_name.activeSelf && array[i].name == cur_bee)
                {
                    if (b_unlocked)
                        LocalInfo.MutantSetActiveRecursively(b_name, true);
                }
                // Scale falls by 0.1 per world unit from x = 0 and is clamped. Example with 1.1
                // and 0.66: x = 2.5 gives 0.85; x = 5 gives 0.6, clamped to 0.66.
                float new_scale = Mathf.Clamp(this.max_strip_item_scale - (Mathf.Abs(array[i].transform.position.x) * 0.1f), this.min_strip_item_scale, this.max_strip_item_scale);
                // Always scaled from the template's size, so repeated calls do not compound.
                array[i].transform.FindChild("bee_thumb_img").localScale = this.bee_scroll_tpl.transform.FindChild("bee_thumb_img").localScale * new_scale;
            }
            i++;
        }
    }

    /// <summary>
    /// Same rules as UpdateBeeStripButtons, applied to trail items and their trail_* children.
    /// </summary>
    public virtual void UpdateTrailStripButtons(string cur_trail)
    {
        GameObject[] array = this.trail_scroll_items;
        int i = 0;
        int count = array.Length;
        while (i < count)
        {
            if (array[i])
            {
                bool t_unlocked = this.info.usuario.custom_trails_unlock.Contains(array[i].name) && array[i].name != "download";
                GameObject buy_btn = array[i].transform.FindChild("trail_buy_bt").gameObject;
                GameObject lock_icon = array[i].transform.FindChild("info_level_lock").gameObject;
                GameObject t_name = array[i].transform.FindChild("trail_name_lbl").gameObject;
                if (buy_btn.activeInHierarchy && (array[i].name != cur_trail || t_unlocked))
                    LocalInfo.MutantSetActiveRecursively(buy_btn, false);
                else if (!buy_btn.activeInHierarchy && array[i].name == cur_trail && !t_unlocked && !lock_icon.activeInHierarchy)
                {
                    LocalInfo.MutantSetActiveRecursively(buy_btn, true);
                    LocalInfo.MutantSetActiveRecursively(buy_btn.transform.FindChild("bt_download_text").gameObject, array[i].name == "download");
                    LocalInfo.MutantSetActiveRecursively(buy_btn.transform.FindChild("trail_buy_bt_coins").gameObject, array[i].name != "download");
                }
                if (t_name.activeSelf && (array[i].name != cur_trail || !t_unlocked))
                    LocalInfo.MutantSetActiveRecursively(t_name, false);
                else if (!t_name.activeSelf && array[i].name == cur_trail)
                {
                    if (t_unlocked)
                        LocalInfo.MutantSetActiveRecursively(t_name, true);
                }
                float new_scale = Mathf.Clamp(this.max_strip_item_scale - (Mathf.Abs(array[i].transform.position.x) * 0.1f), this.min_strip_item_scale, this.max_strip_item_scale);
                array[i].transform.FindChild("trail_thumb_img").localScale = this.trail_scroll_tpl.transform.FindChild("trail_thumb_img").localScale * new_scale;
            }
            i++;
        }
    }

    /// <summary>
    /// Applies a committed selection to the preview. A body change runs ThumbBeeTransition without
    /// waiting for it; a trail change waits for StartTrailFX.
    /// </summary>
    public virtual IEnumerator UpdateSelectionPanel(bool change_body, bool change_trail)
    {
        // Serialises panel updates so two runs never swap textures or effects at the same time.
        while (this.updating_panel)
            yield return null;
        // If either strip is moving again when the wait ends, this run does nothing and clears no
        // flag.
        if (!this.body_strip.IsInMovement() && !this.trail_strip.IsInMovement())
        {
            this.updating_panel = true;
            if (change_body)
            {
                // "download" is a placeholder item with no assets, so the preview is reset to the
                // defaults and the body points are zeroed.
                if (this.current_selected_bee == "download")
                {
                    ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).ResetFrame();
                    ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).enabled = false;
                    this.bee_model.renderer.material.mainTexture = this.default_bee_model_tex;
                    this.bee_status_img.renderer.material.mainTexture = this.default_status_tex;
                    this.energy_body_bullets = 0;
                    this.turbo_body_bullets = 0;
                    this.speed_body_bullets = 0;
                    FillCustomBullets();
                }
                else
                {
                    // Not awaited: updating_panel clears before the bee has finished its fall,
                    // load and rise. ThumbBeeTransition guards itself with thumb_bee_state
                    // instead.
                    StartCoroutine(ThumbBeeTransition());
                }
            }
            if (change_trail)
            {
                // Removes effects of other trails before the new one is looked up, so only the
                // current trail's effect can remain under the bee.
                StopTrailFX();
                if (this.current_selected_trail == "download")
                {
                    this.energy_trail_bullets = 0;
                    this.turbo_trail_bullets = 0;
                    this.speed_trail_bullets = 0;
                    FillCustomBullets();
                }
                else
                {
                    // Awaited so updating_panel stays set while the trail bundle loads.
                    yield return StartCoroutine(StartTrailFX());
                }
            }
            this.updating_panel = false;
        }
    }

    /// <summary>
    /// Stops every particle system under each child of the bee model. Each child not named "fx_"
    /// plus the current trail id is destroyed. The matching child is kept stopped so StartTrailFX
    /// can replay it without loading it again.
    /// </summary>
    public virtual void StopTrailFX()
    {
        IEnumerator children = UnityRuntimeServices.GetEnumerator(bee_model.transform);
        while (children.MoveNext())
        {
            Transform sub = (Transform)children.Current;
            UnityEngine.Component[] trail_fx = sub.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
            foreach (ParticleSystem p in trail_fx)
            {
                p.Stop();
            }
            if (sub.gameObject.name != RuntimeServices.op_Addition("fx_", this.current_selected_trail))
            {
                Destroy(sub.gameObject);
            }
        }
    }

    /// <summary>
    /// Replays an existing "fx_&lt;trail&gt;" child if there is one. Otherwise it loads the trail's
    /// bundle through LocalInfo, instantiates the effect, fills the trail points, frees the bundle
    /// and attaches the effect to the bee.
    /// </summary>
    public virtual IEnumerator StartTrailFX()
    {
        bool restarted_fx = false;
        IEnumerator children = UnityRuntimeServices.GetEnumerator(this.bee_model.transform);
        while (children.MoveNext())
        {
            Transform sub = (Transform)children.Current;
            if (sub.gameObject.name == RuntimeServices.op_Addition("fx_", this.current_selected_trail))
            {
                UnityEngine.Component[] trail_fx = sub.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
                foreach (ParticleSystem p in trail_fx)
                {
                    p.Play();
                }
                restarted_fx = true;
            }
        }
        if (!restarted_fx)
        {
            yield return StartCoroutine(this.info.GetRequestedTrailAsset(this.current_selected_trail));
            // The effect prefab in the bundle is named after the trail id itself.
            GameObject new_fx = (GameObject)Instantiate((GameObject)this.info.last_cached_trail_asset.Load(this.current_selected_trail, typeof(GameObject)));
            // Cached points skip reading the Player prefab. The effect is still instantiated above
            // on every call that reaches here.
            if (this.cache_bullets.ContainsKey(this.current_selected_trail))
            {
                this.energy_trail_bullets = (int)this.cache_bullets[this.current_selected_trail].x;
                this.turbo_trail_bullets = (int)this.cache_bullets[this.current_selected_trail].y;
                this.speed_trail_bullets = (int)this.cache_bullets[this.current_selected_trail].z;
                FillCustomBullets();
            }
            else
            {
                GameObject trail_prefab = (GameObject)this.info.last_cached_trail_asset.Load("CustomPlayer");
                Player trail_player = null;
                // A bundle without a "CustomPlayer" prefab falls back to the Player prefab in
                // Resources, so its trail stats are used instead.
                if (!trail_prefab)
                    trail_player = (Player)((GameObject)Resources.Load("Player")).GetComponent(typeof(Player));
                else
                    trail_player = (Player)trail_prefab.GetComponent(typeof(Player));
                if (trail_player)
                {
                    this.speed_trail_bullets = trail_player.customTrailSpeedPoints;
                    this.turbo_trail_bullets = trail_player.customTrailTurboPoints;
                    this.energy_trail_bullets = trail_player.customTrailEnergyPoints;
                    // Stored as (energy, turbo, speed), the order the cache reads in x, y, z
                    // elsewhere.
                    this.cache_bullets[this.current_selected_trail] = new Vector3((float)this.energy_trail_bullets, (float)this.turbo_trail_bullets, (float)this.speed_trail_bullets);
                    FillCustomBullets();
                }
            }
            // The user's equipped trail's bundle is not unloaded here. Unload(false) frees other
            // bundles while the instance created above stays alive.
            if (this.current_selected_trail != this.info.usuario.custom_trail)
                this.info.last_cached_trail_asset.Unload(false);
            // Cleared so a later request does not find this bundle in last_cached_trail_asset.
            this.info.last_cached_trail_asset = null;
            Resources.UnloadUnusedAssets();
            // This name is what StopTrailFX keeps and what the loop above matches on a later call.
            new_fx.name = RuntimeServices.op_Addition("fx_", this.current_selected_trail);
            new_fx.transform.parent = this.bee_model.transform;
            // Fixed offset under the bee; the trail emits from slightly below and behind it.
            new_fx.transform.localPosition = new Vector3(0f, -0.5f, 0.075f);
        }
    }

    /// <summary>
    /// Swaps the preview bee in four steps: drop it off-screen, load its stats, status image and
    /// sprite sheet, restart the trail, then raise it. Several calls can wait at once; any whose
    /// captured id is no longer selected when the animation goes idle exits, so only the latest
    /// choice is shown.
    /// </summary>
    public virtual IEnumerator ThumbBeeTransition()
    {
        string new_bee_tmp = this.current_selected_bee;
        while (this.thumb_bee_state != 0)
            yield return null;
        if (new_bee_tmp != this.current_selected_bee)
            yield break;
        // Phase 1 makes AnimThumbBeeTransition, called from Update, start the fall.
        this.thumb_bee_state = 1;
        // Trail effects are stopped during the fall; the one for the current trail is kept and
        // replayed below.
        StopTrailFX();
        this.bee_status_img.renderer.material.mainTexture = this.default_status_tex;
        this.energy_body_bullets = 0;
        this.turbo_body_bullets = 0;
        this.speed_body_bullets = 0;
        FillCustomBullets();
        // Loading starts only once the bee is off-screen, so its texture changes are not seen.
        while (this.thumb_bee_state != 2)
            yield return null;
        if (this.cache_bullets.ContainsKey(new_bee_tmp))
        {
            this.energy_body_bullets = (int)this.cache_bullets[new_bee_tmp].x;
            this.turbo_body_bullets = (int)this.cache_bullets[new_bee_tmp].y;
            this.speed_body_bullets = (int)this.cache_bullets[new_bee_tmp].z;
            FillCustomBullets();
        }
        else
        {
            // Loads the body bundle; as with trails, a missing "CustomPlayer" prefab falls back to
            // the Resources Player.
            yield return StartCoroutine(this.info.GetRequestedBodyAsset(new_bee_tmp));
            GameObject bee_prefab = (GameObject)this.info.last_cached_body_asset.Load("CustomPlayer");
            Player bee_player = null;
            if (!bee_prefab)
                bee_player = (Player)((GameObject)Resources.Load("Player")).GetComponent(typeof(Player));
            else
                bee_player = (Player)bee_prefab.GetComponent(typeof(Player));
            // The equipped body's bundle stays loaded; others are unloaded after the prefab's
            // Player component has been taken.
            if (new_bee_tmp != this.info.usuario.custom_body)
                this.info.last_cached_body_asset.Unload(false);
            yield return Resources.UnloadUnusedAssets();
            if (bee_player)
            {
                this.energy_body_bullets = bee_player.customBodyEnergyPoints;
                this.turbo_body_bullets = bee_player.customBodyTurboPoints;
                this.speed_body_bullets = bee_player.customBodySpeedPoints;
                this.cache_bullets[new_bee_tmp] = new Vector3((float)this.energy_body_bullets, (float)this.turbo_body_bullets, (float)this.speed_body_bullets);
                FillCustomBullets();
            }
        }
        // The status texture is read straight after the request completes, before any other
        // LocalInfo load can replace it.
        yield return StartCoroutine(this.info.RequestBodyStatus(new_bee_tmp));
        Texture2D status_img = this.info.GetLastLoadedCustom();
        this.bee_status_img.renderer.material.mainTexture = status_img;
        ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).enabled = true;
        yield return StartCoroutine(((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).SetBeeSheet(new_bee_tmp));
        ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).use_mirror_anim = true;
        ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).SetAnimation("bee_fly_lb");
        ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).doPingPong = true;
        ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).timeFrame = 0.09f;
        // "download" has no effect to start. This is not awaited, so the rise begins while the
        // trail may still load.
        if (this.current_selected_trail != "download")
            StartCoroutine(StartTrailFX());
        yield return Resources.UnloadUnusedAssets();
        // Phase 3 starts the rise; the loop then holds this coroutine until the bee is back, so
        // waiting transitions stay blocked until then.
        this.thumb_bee_state = 3;
        while (this.thumb_bee_state != 0)
            yield return null;
    }

    /// <summary>
    /// Moves the preview bee one frame per call, from Update. Phase 1 falls and turns into phase 2
    /// once below the target. Phase 3 rises and becomes 0 at the resting height.
    /// </summary>
    public virtual void AnimThumbBeeTransition()
    {
        if (this.thumb_bee_state == 1)
        {
            // Target sits 1.01 units below -orthographicSize. The bee is moved toward a point one
            // unit lower still, so it passes the target and the phase can end.
            float target = -Camera.main.orthographicSize - 1.01f;
            float dist_factor = this.default_bee_model_pos.y - this.bee_model.transform.position.y;
            // Squares the distance already fallen and scales it by 1.5, so the fall speeds up.
            // Example: fallen 2 units gives 6, so speed is 3.5 + 6 = 9.5 units per second.
            dist_factor *= dist_factor * 1.5f;
            ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).SetAnimation("bee_dizzy_");
            ((AnimacionSheet)this.bee_model.GetComponent(typeof(AnimacionSheet))).doPingPong = false;
            float newy = Mathf.MoveTowards(this.bee_model.transform.position.y, target - 1f, (3.5f + dist_factor) * Time.deltaTime);
            Vector3 hmm = this.bee_model.transform.position;
            hmm.y = newy;
            this.bee_model.transform.position = hmm;
            if (!(this.bee_model.transform.position.y >= target))
                this.thumb_bee_state = 2;
        } else if (this.thumb_bee_state == 3)
        {
            float wtf_speed = 8.8f;
            // MoveTowards lands exactly on the resting y, so the exact equality test below is
            // reached.
            float newy = Mathf.MoveTowards(this.bee_model.transform.position.y, this.default_bee_model_pos.y, wtf_speed * Time.deltaTime);
            Vector3 hmm = this.bee_model.transform.position;
            hmm.y = newy;
            this.bee_model.transform.position = hmm;
            if (this.bee_model.transform.position.y == this.default_bee_model_pos.y)
                this.thumb_bee_state = 0;
        }
    }

    /// <summary>
    /// Draws three bars of four slots, each slot worth two points, from the six point fields; local
    /// copies leave the fields unchanged. Body points fill first. Texture index per slot: 3 for two
    /// body points, 5 for one body and one trail, 1 for a lone body point, 4 for two trail points,
    /// 2 for a lone trail point, and 0 for empty. Points beyond eight per bar are not shown.
    /// </summary>
    public virtual void FillCustomBullets()
    {
        int e_b = this.energy_body_bullets;
        int t_b = this.turbo_body_bullets;
        int s_b = this.speed_body_bullets;
        int e_t = this.energy_trail_bullets;
        int t_t = this.turbo_trail_bullets;
        int s_t = this.speed_trail_bullets;
        for (int i = 0; i < 4; i++)
        {
            int b_to_use = default(int);
            // Example for energy with body 3 and trail 2: slot 0 takes 3 (body left 1), slot 1
            // takes 5 (both left 0 and 1), slot 2 takes 2, slot 3 takes 0.
            if (e_b > 1)
            {
                b_to_use = 3;
                e_b -= 2;
            } else if (e_b == 1 && e_t > 0)
            {
                b_to_use = 5;
                e_b--;
                e_t--;
            } else if (e_b == 1)
            {
                b_to_use = 1;
                e_b--;
            } else if (e_t > 1)
            {
                b_to_use = 4;
                e_t -= 2;
            } else if (e_t == 1)
            {
                b_to_use = 2;
                e_t--;
            } else
                b_to_use = 0;
            // Appends the slot index to the path, so children must be named energy_bullet0 to
            // energy_bullet3; speed and turbo follow the same pattern.
            transform.FindChild(RuntimeServices.op_Addition("custom_selection_panel/bee_selection_score/bee_selection_energy_score/energy_bullet", i)).renderer.material.mainTexture = this.bullet_texs[b_to_use];
            if (s_b > 1)
            {
                b_to_use = 3;
                s_b -= 2;
            } else if (s_b == 1 && s_t > 0)
            {
                b_to_use = 5;
                s_b--;
                s_t--;
            } else if (s_b == 1)
            {
                b_to_use = 1;
                s_b--;
            } else if (s_t > 1)
            {
                b_to_use = 4;
                s_t -= 2;
            } else if (s_t == 1)
            {
                b_to_use = 2;
                s_t--;
            } else
                b_to_use = 0;
            // The speed bar is filled second in the loop, though it is third in the fields' order.
            transform.FindChild(RuntimeServices.op_Addition("custom_selection_panel/bee_selection_score/bee_selection_speed_score/speed_bullet", i)).renderer.material.mainTexture = this.bullet_texs[b_to_use];
            if (t_b > 1)
            {
                b_to_use = 3;
                t_b -= 2;
            } else if (t_b == 1 && t_t > 0)
            {
                b_to_use = 5;
                t_b--;
                t_t--;
            } else if (t_b == 1)
            {
                b_to_use = 1;
                t_b--;
            } else if (t_t > 1)
            {
                b_to_use = 4;
                t_t -= 2;
            } else if (t_t == 1)
            {
                b_to_use = 2;
                t_t--;
            } else
                b_to_use = 0;
            transform.FindChild(RuntimeServices.op_Addition("custom_selection_panel/bee_selection_score/bee_selection_turbo_score/turbo_bullet", i)).renderer.material.mainTexture = this.bullet_texs[b_to_use];
        }
    }

    /// <summary>
    /// Builds the body strip from the body list, sorted by value and then id_name. Only bodies
    /// present locally are listed. One "download" item is added last if any listed body is not
    /// local. Items are reused when the count is unchanged; otherwise they are rebuilt from the
    /// template. Finally the strip jumps to the current selection.
    /// </summary>
    public virtual IEnumerator FillCustomBeeStrip()
    {
        this.filling_bees = true;
        this.body_strip.item_dist = 2.5f;
        // The template is kept inactive and used only as a source for copies and for reference
        // position and scale.
        if (!this.bee_scroll_tpl)
            this.bee_scroll_tpl = this.body_strip.transform.FindChild("bee_scroll_tpl").gameObject;
        LocalInfo.MutantSetActiveRecursively(this.bee_scroll_tpl, false);
        var new_bee_info = new UnityScript.Lang.Array();
        int visible = 0;
        bool any_remote = false;
        var local_sorted = this.info.custom_bodies_list;
        // Orders by ascending value; equal values fall back to id_name so the order is stable
        // between fills.
        local_sorted.Sort((x, y) => { CustomInfo left = (CustomInfo)x; CustomInfo right = (CustomInfo)y; int order = (int)(left.value - right.value); if (order == 0) { order = left.id_name.CompareTo(right.id_name); } return order; });
        IEnumerator sorted_enum = UnityRuntimeServices.GetEnumerator(local_sorted);
        while (sorted_enum.MoveNext())
        {
            CustomInfo sub = (CustomInfo)sorted_enum.Current;
            if (this.info.IsBodyInLocal(sub.id_name))
            {
                // A body above the user's level is listed only while fewer than num_loked_visibles
                // locked bodies have been seen so far in sort order.
                if (sub.unlock_lvl <= this.info.usuario.level || visible < this.num_loked_visibles)
                {
                    new_bee_info.Add(sub);
                }
                if (sub.unlock_lvl > this.info.usuario.level)
                    visible++;
            } else
                any_remote = true;
        }
        int num_body = new_bee_info.Count;
        if (any_remote)
            num_body++;
        // Existing objects are kept when the count matches, so the presh_item check below can skip
        // items that were already set up.
        if (this.bee_scroll_items == null || this.bee_scroll_items.Length != num_body)
        {
            if (this.bee_scroll_items != null)
            {
                GameObject[] array = this.bee_scroll_items;
                int i = 0;
                int count = array.Length;
                while (i < count)
                {
                    Destroy((UnityEngine.Object)array[i]);
                    i++;
                }
            }
            this.bee_scroll_items = new GameObject[num_body];
            GameObject[] array2 = this.bee_scroll_items;
            int j = 0;
            int count2 = array2.Length;
            while (j < count2)
            {
                array2[j] = (GameObject)Instantiate((GameObject)this.bee_scroll_tpl);
                array2[j].transform.parent = this.body_strip.transform;
                LocalInfo.MutantSetActiveRecursively(array2[j], true);
                j++;
            }
        }
        // Stays -1 if the selected body is not in the list; the strip then falls back to its last
        // item.
        int new_selection = -1;
        float temp_dist = 0f;
        int acum_dist = 0;
        if (any_remote)
        {
            CustomInfo new_bee = new CustomInfo();
            new_bee.id_name = "download";
            new_bee_info.Add(new_bee);
        }
        IEnumerator info_enum = UnityRuntimeServices.GetEnumerator(new_bee_info);
        while (info_enum.MoveNext())
        {
            CustomInfo sub = (CustomInfo)info_enum.Current;
            string real_id_name = sub.id_name;
            if (real_id_name == this.current_selected_bee)
                new_selection = acum_dist;
            GameObject new_bee = this.bee_scroll_items[acum_dist];
            acum_dist++;
            bool unlocked = this.info.usuario.custom_bodies_unlock.Contains(real_id_name);
            // The padlock shows for bodies the user has not unlocked; the placeholder never gets
            // one.
            LocalInfo.MutantSetActiveRecursively(new_bee.transform.FindChild("bee_lock_icon").gameObject, !unlocked && real_id_name != "download");
            // Level-locked bodies show the required level on their badge instead of the padlock.
            if (sub.unlock_lvl > this.info.usuario.level)
            {
                LocalInfo.MutantSetActiveRecursively(new_bee.transform.FindChild("bee_lock_icon").gameObject, false);
                ((TextMesh)new_bee.transform.FindChild("info_level_lock/Texto").GetComponent(typeof(TextMesh))).text = sub.unlock_lvl.ToString();
            } else
                LocalInfo.MutantSetActiveRecursively(new_bee.transform.FindChild("info_level_lock").gameObject, false);
            GameObject buy_btn = new_bee.transform.FindChild("bee_buy_bt").gameObject;
            // A buy button already bound to this id means the item was set up by an earlier fill
            // at this same index, so it only advances the x offset.
            if (((MenuBeeSelectBuyButton)buy_btn.GetComponent(typeof(MenuBeeSelectBuyButton))).presh_item == real_id_name)
            {
                temp_dist += this.body_strip.item_dist;
            }
            else
            {
                ((MenuBeeSelectBuyButton)buy_btn.GetComponent(typeof(MenuBeeSelectBuyButton))).presh_item = real_id_name;
                ((TextMesh)buy_btn.transform.FindChild("bee_buy_bt_coins/coin_purchase_text").gameObject.GetComponent("TextMesh")).text = sub.value.ToString();
                LocalInfo.MutantSetActiveRecursively(buy_btn, false);
                LocalInfo.MutantSetActiveRecursively(new_bee.transform.FindChild("bee_name_lbl").gameObject, false);
                // The object's name is what Update, the button refresh and the accept check
                // compare against selection ids.
                new_bee.name = real_id_name;
                new_bee.transform.parent = this.body_strip.transform;
                // Copies the template's world position first, then sets local x to the running
                // offset and local y to 0, so items sit item_dist apart. Example: third item at x
                // = 5.0.
                new_bee.transform.position = this.bee_scroll_tpl.transform.position;
                Vector3 hmm = new_bee.transform.localPosition;
                hmm.x = temp_dist;
                new_bee.transform.localPosition = hmm;
                Vector3 hmm0 = new_bee.transform.localPosition;
                hmm0.y = 0;
                new_bee.transform.localPosition = hmm0;
                if (real_id_name != "download")
                {
                    // Thumbnails load only for bodies within the user's level; level-locked ones
                    // keep the template's image.
                    if (sub.unlock_lvl <= this.info.usuario.level)
                    {
                        yield return StartCoroutine(this.info.RequestBodyThumb(real_id_name));
                        new_bee.transform.FindChild("bee_thumb_img").gameObject.renderer.material.mainTexture = this.info.GetLastLoadedCustom();
                    }
                    yield return StartCoroutine(this.info.RequestBodyName(real_id_name));
                    new_bee.transform.FindChild("bee_name_lbl").gameObject.renderer.material.mainTexture = this.info.GetLastLoadedCustom();
                }
                // Frees memory after every fourth item, while the textures are loaded one by one.
                if (acum_dist % 4 == 0)
                    yield return Resources.UnloadUnusedAssets();
                temp_dist += this.body_strip.item_dist;
            }
        }
        // With a "download" item present, that item is the last one and becomes the default.
        if (new_selection < 0)
            new_selection = num_body - 1;
        // The strip needs the count before GoTo so the target index is in range.
        this.body_strip.SetItemCount(num_body);
        this.body_strip.GoTo(new_selection, true);
        this.filling_bees = false;
    }

    /// <summary>
    /// Builds the trail strip by the same rules as FillCustomBeeStrip, using the trail list,
    /// trail_* child names and the trail loaders.
    /// </summary>
    public virtual IEnumerator FillCustomTrailStrip()
    {
        this.filling_trails = true;
        this.trail_strip.item_dist = 2.5f;
        if (!this.trail_scroll_tpl)
            this.trail_scroll_tpl = this.trail_strip.transform.FindChild("trail_scroll_tpl").gameObject;
        LocalInfo.MutantSetActiveRecursively(this.trail_scroll_tpl, false);
        var new_trail_info = new UnityScript.Lang.Array();
        int visible = 0;
        bool any_remote = false;
        var local_sorted = this.info.custom_trails_list;
        local_sorted.Sort((x, y) => { CustomInfo left = (CustomInfo)x; CustomInfo right = (CustomInfo)y; int order = (int)(left.value - right.value); if (order == 0) { order = left.id_name.CompareTo(right.id_name); } return order; });
        IEnumerator sorted_enum = UnityRuntimeServices.GetEnumerator(local_sorted);
        while (sorted_enum.MoveNext())
        {
            CustomInfo sub = (CustomInfo)sorted_enum.Current;
            if (this.info.IsTrailInLocal(sub.id_name))
            {
                if (sub.unlock_lvl <= this.info.usuario.level || visible < this.num_loked_visibles)
                {
                    new_trail_info.Add(sub);
                }
                if (sub.unlock_lvl > this.info.usuario.level)
                    visible++;
            } else
                any_remote = true;
        }
        int num_trail = new_trail_info.Count;
        if (any_remote)
            num_trail++;
        if (this.trail_scroll_items == null || this.trail_scroll_items.Length != num_trail)
        {
            if (this.trail_scroll_items != null)
            {
                GameObject[] array = this.trail_scroll_items;
                int i = 0;
                int count = array.Length;
                while (i < count)
                {
                    Destroy((UnityEngine.Object)array[i]);
                    i++;
                }
            }
            this.trail_scroll_items = new GameObject[num_trail];
            GameObject[] array2 = this.trail_scroll_items;
            int j = 0;
            int count2 = array2.Length;
            while (j < count2)
            {
                array2[j] = (GameObject)Instantiate((GameObject)this.trail_scroll_tpl);
                array2[j].transform.parent = this.trail_strip.transform;
                LocalInfo.MutantSetActiveRecursively(array2[j], true);
                j++;
            }
        }
        int new_selection = -1;
        float temp_dist = 0f;
        int acum_dist = 0;
        if (any_remote)
        {
            CustomInfo new_trail = new CustomInfo();
            new_trail.id_name = "download";
            // The placeholder trail gets value 999, and that number is written to its hidden price
            // text.
            new_trail.value = 999;
            new_trail_info.Add(new_trail);
        }
        IEnumerator info_enum = UnityRuntimeServices.GetEnumerator(new_trail_info);
        while (info_enum.MoveNext())
        {
            CustomInfo sub = (CustomInfo)info_enum.Current;
            string real_id_name = sub.id_name;
            if (real_id_name == this.current_selected_trail)
                new_selection = acum_dist;
            GameObject new_trail = this.trail_scroll_items[acum_dist];
            acum_dist++;
            bool unlocked = this.info.usuario.custom_trails_unlock.Contains(real_id_name);
            LocalInfo.MutantSetActiveRecursively(new_trail.transform.FindChild("trail_lock_icon").gameObject, !unlocked && real_id_name != "download");
            if (sub.unlock_lvl > this.info.usuario.level)
            {
                LocalInfo.MutantSetActiveRecursively(new_trail.transform.FindChild("trail_lock_icon").gameObject, false);
                ((TextMesh)new_trail.transform.FindChild("info_level_lock/Texto").GetComponent(typeof(TextMesh))).text = RuntimeServices.op_Addition(sub.unlock_lvl, string.Empty);
            }
            else
                LocalInfo.MutantSetActiveRecursively(new_trail.transform.FindChild("info_level_lock").gameObject, false);
            GameObject buy_btn = new_trail.transform.FindChild("trail_buy_bt").gameObject;
            // A buy button bound to this id marks a reused item that was already set up, so only
            // the offset advances.
            if (((MenuBeeSelectBuyButton)buy_btn.GetComponent(typeof(MenuBeeSelectBuyButton))).presh_item == real_id_name)
            {
                temp_dist += this.trail_strip.item_dist;
            }
            else
            {
                ((MenuBeeSelectBuyButton)buy_btn.GetComponent(typeof(MenuBeeSelectBuyButton))).presh_item = real_id_name;
                ((TextMesh)buy_btn.transform.FindChild("trail_buy_bt_coins/coin_purchase_text").gameObject.GetComponent("TextMesh")).text = sub.value.ToString();
                LocalInfo.MutantSetActiveRecursively(buy_btn, false);
                LocalInfo.MutantSetActiveRecursively(new_trail.transform.FindChild("trail_name_lbl").gameObject, false);
                new_trail.name = real_id_name;
                new_trail.transform.parent = this.trail_strip.transform;
                new_trail.transform.position = this.trail_scroll_tpl.transform.position;
                Vector3 hmm = new_trail.transform.localPosition;
                hmm.x = temp_dist;
                new_trail.transform.localPosition = hmm;
                Vector3 hmm0 = new_trail.transform.localPosition;
                hmm0.y = 0;
                new_trail.transform.localPosition = hmm0;
                if (real_id_name != "download")
                {
                    // Level-locked trails keep the template thumbnail; every local trail still
                    // loads its name texture.
                    if (sub.unlock_lvl <= this.info.usuario.level)
                    {
                        yield return StartCoroutine(this.info.RequestTrailThumb(real_id_name));
                        new_trail.transform.FindChild("trail_thumb_img").gameObject.renderer.material.mainTexture = this.info.GetLastLoadedCustom();
                    }
                    yield return StartCoroutine(this.info.RequestTrailName(real_id_name));
                    new_trail.transform.FindChild("trail_name_lbl").gameObject.renderer.material.mainTexture = this.info.GetLastLoadedCustom();
                }
                if (acum_dist % 4 == 0)
                    yield return Resources.UnloadUnusedAssets();
                temp_dist += this.trail_strip.item_dist;
            }
        }
        // With no match, the last item, which is "download" when present, becomes the selection.
        if (new_selection < 0)
            new_selection = num_trail - 1;
        this.trail_strip.SetItemCount(num_trail);
        this.trail_strip.GoTo(new_selection, true);
        this.filling_trails = false;
    }
}
