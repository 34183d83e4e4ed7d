/*
 * Builds and refreshes the main menu player card from the user data held by LocalInfo: the level
 * and XP bar, the coin and power-up counters, a strip of heart icons, the heart refill timer and a
 * thumbnail of the equipped bee body. Awake removes the social login buttons that do not fit the
 * detected country and the Weibo setting. OnEnable rescales the card for the active camera's width
 * limit and caches the card's child objects, and Update then redraws the card every frame. The
 * body thumbnail is loaded by a coroutine only when the equipped body changes.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MainMenuPlayerCard : MonoBehaviour
{
    private GameObject heart_empty_prefab;
    private GameObject heart_full_prefab;
    private GameObject heart_strip;
    private float heart_pos_y;
    private Vector2 heart_pos_x_range;
    private LocalInfo info;
    private TextMesh lvl_text;
    private Material lvl_bar;
    private TextMesh counter_coin;
    private TextMesh counter_powerup;
    private GameObject inf_powerup;
    private TextMesh heart_timer;
    private GameObject inf_heart;
    private string last_loaded_body = string.Empty;
    private bool loading_thumb = false;

    public virtual void Awake()
    {
        if (GameObject.Find("LocalInfo")) this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        // Cuando China no las necesita, se borran
        Transform node1 = null;
        bool isChina = this.info.usuario.detectedCountry == "CHN";
        {
            // There are three cases. In China without Weibo, both the Facebook and Weibo buttons
            // go. With Weibo, the Game Center and Facebook buttons go and the Weibo button is
            // renamed to bt_facebook, so lookups by that name find it. Otherwise only the Weibo
            // button goes.
            if(isChina&&!FacebookUnityPlugin.use_weibo)
            {
                node1 = this.transform.FindChild("bt_facebook");
                if(node1) UnityEngine.Object.Destroy(node1.gameObject);
                node1 = this.transform.FindChild("bt_weibo");
                if(node1) UnityEngine.Object.Destroy(node1.gameObject);
            }
            else
                if(FacebookUnityPlugin.use_weibo)
            {
                node1 = this.transform.FindChild("bt_gamecenter");
                if(node1) 
                {
                    UnityEngine.Object.Destroy(node1.gameObject);
                    node1 = null;
                }
                node1 = this.transform.FindChild("bt_facebook");
                if(node1)
                {
                    UnityEngine.Object.Destroy(node1.gameObject);
                    node1 = null;
                }
                Transform node2 = this.transform.FindChild("bt_weibo");
                if(node2) node2.gameObject.name = "bt_facebook";
            }
            else
            {
                node1 = this.transform.FindChild("bt_weibo");
                if(node1)
                {
                    UnityEngine.Object.Destroy(node1.gameObject);
                    node1 = null;
                }
            }
        }
    }
    public virtual void OnEnable()
    {
        if (!this.info && GameObject.Find("LocalInfo")) this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        float limit_w = 0.0f;
        // Each camera script found overwrites limit_w, so if several are present the last one
        // checked (CamaraPlayer) wins; with none of them, 0 is passed on.
        if ((Camara) UnityEngine.Camera.mainCamera.GetComponent(typeof(Camara))) limit_w = ((Camara) UnityEngine.Camera.mainCamera.GetComponent(typeof(Camara))).limit_w;
        if ((CamaraMenu) UnityEngine.Camera.mainCamera.GetComponent(typeof(CamaraMenu))) limit_w = ((CamaraMenu) UnityEngine.Camera.mainCamera.GetComponent(typeof(CamaraMenu))).limit_w;
        if ((CamaraPlayer) UnityEngine.Camera.mainCamera.GetComponent(typeof(CamaraPlayer))) limit_w = ((CamaraPlayer) UnityEngine.Camera.mainCamera.GetComponent(typeof(CamaraPlayer))).limit_w;
        LocalInfo.MutantCorrectAspectRatioChildren(this.transform, limit_w);
		
        this.InitBeeCard();
    }
    public virtual void Update()
    {
        if (!this.info) return;
        this.UpdateBeeCard();
    }
    public virtual void InitBeeCard()
    {
        // Does nothing when there is no bg_cardpanel child, which leaves lvl_text null so
        // UpdateBeeCard skips all drawing.
        if (this.transform.FindChild("bg_cardpanel"))
        {
            this.heart_empty_prefab = this.transform.FindChild("bg_cardpanel/info_heart_empty").gameObject;
            this.heart_full_prefab = this.transform.FindChild("bg_cardpanel/info_heart_full").gameObject;
            // The full and empty hearts placed in the layout act as templates: their x positions
            // mark the two ends of the strip and the full heart's y sets its height, then both are
            // hidden so only copies are shown.
            this.heart_pos_y = this.heart_full_prefab.transform.position.y;
            this.heart_pos_x_range.x = this.heart_full_prefab.transform.position.x;
            this.heart_pos_x_range.y = this.heart_empty_prefab.transform.position.x;
            this.heart_empty_prefab.SetActive(false);
            this.heart_full_prefab.SetActive(false);
            this.lvl_text = (TextMesh) this.transform.FindChild("bg_cardpanel/bg_levelpanel/info_level_counter").gameObject.GetComponent(typeof(TextMesh));
            this.lvl_bar = this.transform.FindChild("bg_cardpanel/bg_levelpanel/info_level_bar").gameObject.renderer.material;
            this.counter_coin = (TextMesh) this.transform.FindChild("bg_cardpanel/info_coin_counter").gameObject.GetComponent(typeof(TextMesh));
            this.counter_powerup = (TextMesh) this.transform.FindChild("bg_cardpanel/info_powerup_counter").gameObject.GetComponent(typeof(TextMesh));
            this.inf_powerup = this.transform.FindChild("bg_cardpanel/info_powerup_infinite").gameObject;
            LocalInfo.MutantSetActiveRecursively(this.inf_powerup, false);
            this.heart_timer = (TextMesh) this.transform.FindChild("bg_cardpanel/info_heart_timer").gameObject.GetComponent(typeof(TextMesh));
            this.inf_heart = this.transform.FindChild("bg_cardpanel/info_heart_infinite").gameObject;
            LocalInfo.MutantSetActiveRecursively(this.inf_heart, false);
            // Clearing the last loaded body forces UpdateBeeCard to start a fresh thumbnail load
            // for the current body.
            this.last_loaded_body = string.Empty;
            this.UpdateBeeCard();
        }
    }
    public virtual void UpdateBeeCard()
    {
        if (this.info && this.info.usuario != null && this.lvl_text)
        {
            // Fixed-width formats pad with zeros: level 7 shows as 07, 42 coins as 00042 and 5
            // power-ups as 005.
            this.lvl_text.text = this.info.usuario.level.ToString("00");
            this.lvl_bar.SetFloat("_ProgressValue", this.info.usuario.GetCurrentPercentXP());
            this.counter_coin.text = this.info.usuario.coins.ToString("00000");
            if (this.info.usuario.HasUnlimitedPowerups())
            {
                LocalInfo.MutantSetActiveRecursively(this.inf_powerup, true);
                this.counter_powerup.text = string.Empty;
            }
            else
            {
                LocalInfo.MutantSetActiveRecursively(this.inf_powerup, false);
                this.counter_powerup.text = this.info.usuario.powerUps.ToString("000");
            }
            // The strip is created once, at the same place and under the same parent as the empty
            // heart template, and holds one child per heart slot.
            if (!this.heart_strip)
            {
                this.heart_strip = new GameObject("info_heart_strip");
                this.heart_strip.transform.position = this.heart_empty_prefab.transform.position;
                this.heart_strip.transform.parent = this.heart_empty_prefab.transform.parent;
            }
            // The strip is rebuilt only when maxHearts differs from its child count; each copy is
            // full or empty depending on whether its slot index is below the current heart count.
            if (this.heart_strip.transform.childCount != this.info.usuario.maxHearts)
            {
				
                foreach (Transform oldHeart in this.heart_strip.transform)
                {
                    UnityEngine.Object.Destroy(oldHeart.gameObject);
                }
                {
                    int i;
                    for (i = 0; (i < this.info.usuario.maxHearts); i++)
                    {
                        GameObject _heart = (GameObject) UnityEngine.Object.Instantiate((i < this.info.usuario.hearts) ? this.heart_full_prefab : this.heart_empty_prefab);
                        LocalInfo.MutantSetActiveRecursively(_heart, true);
                        _heart.transform.parent = this.heart_strip.transform;
                    }
                }
            }
            int index = 0;
			
            foreach (Transform child in this.heart_strip.transform)
            {
                GameObject heart = child.gameObject;
                // Spreads the hearts evenly between the two template x positions: with maxHearts
                // 5, index 2 gets t = 2 / 4 = 0.5, halfway between them.
                float heartX = Mathf.Lerp(this.heart_pos_x_range.x, this.heart_pos_x_range.y, index / (this.info.usuario.maxHearts - 1f));                     
                {
                    Vector3 position = heart.transform.position;
                    position.x = heartX;
                    heart.transform.position = position;
                }
                {
                    Vector3 localPosition = heart.transform.localPosition;
                    localPosition.y = 0;
                    heart.transform.localPosition = localPosition;
                }
                // Each later heart sits closer to z 0: with maxHearts 5, index 0 gets -0.05 and
                // index 4 gets -0.01, so no two neighbours share a depth.
                float heartZ = -0.01f * (this.info.usuario.maxHearts - index);
                {
                    Vector3 localPosition = heart.transform.localPosition;
                    localPosition.z = heartZ;
                    heart.transform.localPosition = localPosition;
                }
                heart.transform.localScale = new Vector3(1, 1, 1);
                // Materials are reassigned every frame because the strip is not rebuilt when only
                // the heart count changes, so this step is what turns each slot full or empty.
                heart.renderer.material = (index < this.info.usuario.hearts) ? this.heart_full_prefab.renderer.material : this.heart_empty_prefab.renderer.material;
                index++;
            }
            if (this.info.usuario.HasUnlimitedHearts())
            {
                LocalInfo.MutantSetActiveRecursively(this.inf_heart, true);
                // The infinite-heart icon is centred halfway between the two template x positions
                // and placed in front of the strip at local z -0.5.
                float infX = (this.heart_empty_prefab.transform.position.x + this.heart_full_prefab.transform.position.x) * 0.5f;
                {
                    Vector3 position = this.inf_heart.transform.position;
                    position.x = infX;
                    this.inf_heart.transform.position = position;
                }
                float infZ = -0.5f;
                {
                    Vector3 localPosition = this.inf_heart.transform.localPosition;
                    localPosition.z = infZ;
                    this.inf_heart.transform.localPosition = localPosition;
                }
            }
            else LocalInfo.MutantSetActiveRecursively(this.inf_heart, false);
            // Keeps the templates hidden if they have been turned back on, so only the strip
            // copies show.
            if (this.heart_empty_prefab.activeInHierarchy) LocalInfo.MutantSetActiveRecursively(this.heart_empty_prefab, false);
            if (this.heart_full_prefab.activeInHierarchy) LocalInfo.MutantSetActiveRecursively(this.heart_full_prefab, false);
            this.heart_timer.text = this.info.GetHeartIncReaminingString();
            // A missing body or trail choice falls back to a default before the thumbnail check
            // below.
            if (this.info.usuario.custom_body == string.Empty) this.info.usuario.SetCustomBody("bee_original", this.info);
            if (this.info.usuario.custom_trail == string.Empty) this.info.usuario.SetCustomTrail("trail_basic_fire", this.info);
            // Because Update calls this every frame, last_loaded_body is updated before the load
            // starts, so only one coroutine starts per body change.
            if (this.info.usuario.custom_body != this.last_loaded_body)
            {
                this.last_loaded_body = this.info.usuario.custom_body;
                this.StartCoroutine(this.SetBeeStatusImg());
            }
        }
    }
    public virtual IEnumerator SetBeeStatusImg() {
        this.loading_thumb = true;
        yield return StartCoroutine(this.info.RequestBodyStatus(this.info.usuario.custom_body));
        ((AnimacionSheet) this.GetComponentInChildren(typeof(AnimacionSheet))).gameObject.renderer.material.mainTexture = this.info.GetLastLoadedCustom();
        // A null texture clears last_loaded_body, so the next UpdateBeeCard call starts another
        // load attempt.
        if (!this.info.GetLastLoadedCustom()) this.last_loaded_body = string.Empty;
        this.loading_thumb = false;
    }
    public virtual bool IsLoadingThumb()
    {
        return this.loading_thumb;
    }
}
