/*
 * Computes the house score floor by floor from the placed furniture, adding bonuses when pieces on
 * a floor share a color, category or collection. It shows each change as popups that slide up,
 * with sounds. Start caches LocalInfo and the child popups, and OnEnable reruns it. For the
 * player's own house, RecomputeHomeScore starts ShowScoreUpdate, saves the score to the user,
 * checks achievements and reports to the leaderboard. ShowScoreUpdate and ShowFullRoom share the
 * show_homescore_remain countdown.
 */
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class UpdateHomeScore : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Indexed by clip id in ReproducirSonido; this file plays ids 1, 2 and 3, so the array needs
    /// at least four clips.
    /// </summary>
    public UnityEngine.AudioClip[] sonidos;

    private LocalInfo info;

    private UnityEngine.TextMesh score_text;
    private UnityEngine.GameObject score_bonus;
    private UnityEngine.TextMesh score_bonus_text;
    private UnityEngine.GameObject score_bonus_color;
    private UnityEngine.GameObject score_bonus_category;
    private UnityEngine.GameObject score_bonus_colection;
    private UnityEngine.GameObject score_points;
    private UnityEngine.TextMesh score_points_text;
    private UnityEngine.GameObject fullroom_img;

    /// <summary>
    /// Entry k of each bonus table applies to a group of k + 2 pieces on one floor: its points go
    /// to the bonus total and its mult becomes a multiplier candidate.
    /// </summary>
    public FloorBonus[] bonus_color;
    public FloorBonus[] bonus_category;
    public FloorBonus[] bonus_colection;

    public int home_score;

    private UnityScript.Lang.Array floor_points;

    /// <summary>
    /// The *_remain fields are live countdowns; a coroutine that finds its countdown still above
    /// zero only restarts it and lets the running one finish.
    /// </summary>
    public float time_show_homescore;
    public float show_homescore_remain;
    public float time_show_fullroom;
    public float show_fullroom_remain;

    public UpdateHomeScore() {
        this.bonus_color = (new FloorBonus[14]);
        this.bonus_category = (new FloorBonus[14]);
        this.bonus_colection = (new FloorBonus[14]);
        this.floor_points = (new UnityScript.Lang.Array());
        this.time_show_homescore = 2f;
        this.time_show_fullroom = 2f;
    }

    public virtual void Start() {
        if (((bool)(UnityEngine.Object)(UnityEngine.GameObject.Find("LocalInfo")))) {
            this.info = (UnityEngine.GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
        }
        // The popup references are filled only when the home_score_text child exists, and all
        // three popups start hidden.
        if (((bool)(UnityEngine.Object)(this.transform.FindChild("home_score_text")))) {
            this.score_text = ((this.transform.FindChild("home_score_text").gameObject.GetComponent("TextMesh")) as UnityEngine.TextMesh);
            this.score_bonus = this.transform.FindChild("home_current_bonus").gameObject;
            this.score_bonus_text = ((this.score_bonus.transform.FindChild("home_bonuscombo_text").gameObject.GetComponent("TextMesh")) as UnityEngine.TextMesh);
            this.score_bonus_color = this.score_bonus.transform.FindChild("home_bonus_color").gameObject;
            this.score_bonus_category = this.score_bonus.transform.FindChild("home_bonus_category").gameObject;
            this.score_bonus_colection = this.score_bonus.transform.FindChild("home_bonus_colection").gameObject;
            LocalInfo.MutantSetActiveRecursively(this.score_bonus, false);
            this.score_points = this.transform.FindChild("home_current_points").gameObject;
            this.score_points_text = ((this.score_points.transform.FindChild("home_points_text").gameObject.GetComponent("TextMesh")) as UnityEngine.TextMesh);
            LocalInfo.MutantSetActiveRecursively(this.score_points, false);
            this.fullroom_img = this.transform.FindChild("home_fullroom").gameObject;
            LocalInfo.MutantSetActiveRecursively(this.fullroom_img, false);
        }
    }

    public virtual void OnEnable() {
        this.Start();
    }

    public virtual void Update() {
    }

    /// <summary>
    /// Rebuilds home_score from scratch; last_piso and last_mueble identify the piece just changed,
    /// for the combo icons and the base/combo split, and op_code scales its puntuacion.
    /// </summary>
    public virtual void RecomputeHomeScore(int last_piso, Mueble last_mueble, int op_code) {
        UnityScript.Lang.Array pisos;
        System.Collections.ArrayList ms;
        // A nonzero visitar_vecino selects the neighbour's floors and furniture and hides this
        // display; pisos supplies only the floor count.
        if (this.info.visitar_vecino != 0) {
            pisos = this.info.casa_vecino;
            ms = this.info.muebles_vecino;
            LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
        } else {
            pisos = this.info.pisos;
            ms = this.info.muebles_casa;
        }
        // These end up holding how many pieces on last_piso share last_mueble's color, category
        // and collection.
        this.home_score = 0;
        int reset_pc;
        reset_pc = 0;
        int reset_rc;
        reset_rc = 0;
        int reset_cc;
        reset_cc = 0;
        bool last_bonus_applies = false;
        for (int i = 0; i < pisos.Count; i++) {
            int p_points = 0;
            int pc_points = 0;
            int rc_points = 0;
            int cc_points = 0;
            System.Collections.Hashtable pc_count = new System.Collections.Hashtable();
            System.Collections.Hashtable rc_count = new System.Collections.Hashtable();
            System.Collections.Hashtable cc_count = new System.Collections.Hashtable();
            System.Collections.ArrayList used_muebles = new System.Collections.ArrayList();
            for (int j = 0; j < ms.Count; j++) {
                Mueble m_db = (info.mueblesDB[(ms[j] as MueblePos).mueble] as Mueble);
                // A piece missing from mueblesDB ends the whole recompute here, before the text,
                // the saved score and the leaderboard are updated.
                if (m_db == null) return;
                // used_muebles is reset for each floor, so each furniture id scores once per
                // floor, and further copies add no points or group counts.
                if (used_muebles.Contains(m_db.mueble)) {
                    if (last_mueble != null && last_mueble.mueble == m_db.mueble) {
                        last_bonus_applies = true;
                    }
                    continue;
                }
                if ((ms[j] as MueblePos).piso != i) continue;
                int val;
                // Counts pieces per color, category and collection on this floor; for example, a
                // red chair, table and lamp give red a count of 3.
                val = (int)(!(pc_count.ContainsKey(m_db.color)) ? 0 : (pc_count[m_db.color]));
                pc_count[m_db.color] = val + 1;
                val = (int)(!(rc_count.ContainsKey(m_db.categoria)) ? 0 : (rc_count[m_db.categoria]));
                rc_count[m_db.categoria] = val + 1;
                val = (int)(!(cc_count.ContainsKey(m_db.coleccion)) ? 0 : (cc_count[m_db.coleccion]));
                cc_count[m_db.coleccion] = val + 1;
                p_points += m_db.puntuacion;
                used_muebles.Add(m_db.mueble);
            }
            // mult starts at 1000 as a marker for no multiplier and falls to the smallest value
            // any group yields; a group of one yields 1, which caps the floor at 1.
            int mult = 1000;
            int has_bonus_cat = -1;
            foreach (System.Collections.DictionaryEntry entry in pc_count) {
                // The group size is clamped to Length - 1, and sizes of 2 or more read entry size
                // - 2; for example, 3 blue pieces add bonus_color[1].points and offer
                // bonus_color[1].mult.
                int val = System.Math.Min(this.bonus_color.Length - 1, System.Convert.ToInt32(entry.Value));
                if (val > 1) {
                    pc_points += this.bonus_color[val - 2].points;
                    val = (int)this.bonus_color[val - 2].mult;
                }
                if (mult > val) {
                    mult = val;
                    has_bonus_cat = 0;
                }
            }
            foreach (System.Collections.DictionaryEntry entry in rc_count) {
                int val = System.Math.Min(this.bonus_category.Length - 1, System.Convert.ToInt32(entry.Value));
                if (val > 1) {
                    rc_points += this.bonus_category[val - 2].points;
                    val = (int)this.bonus_category[val - 2].mult;
                }
                if (mult > val) {
                    mult = val;
                    has_bonus_cat = 1;
                }
            }
            foreach (System.Collections.DictionaryEntry entry in cc_count) {
                int val = System.Math.Min(this.bonus_colection.Length - 1, System.Convert.ToInt32(entry.Value));
                if (val > 1) {
                    cc_points += this.bonus_colection[val - 2].points;
                    val = (int)this.bonus_colection[val - 2].mult;
                }
                if (mult > val) {
                    mult = val;
                    has_bonus_cat = 2;
                }
            }
            int t_points;
            // The bonus points of all three groupings are multiplied once. For example, a color
            // bonus of 50 plus a category bonus of 30 with mult 2 gives 160, and with no groups
            // the factor is 1.
            t_points = (pc_points + rc_points + cc_points) * ((mult >= 1000) ? 1 : mult);
            p_points += t_points;
            int curr_piso_points;
            curr_piso_points = (int)((i >= this.floor_points.length) ? 0 : (this.floor_points[i]));
            this.floor_points[i] = p_points;
            this.home_score += p_points;
            // Counts above 1 captured here later switch on the matching combo icons in
            // ShowScoreUpdate.
            if (last_piso == i && last_mueble != null) {
                reset_pc = (int)(!(pc_count.ContainsKey(last_mueble.color)) ? 0 : pc_count[last_mueble.color]);
                reset_rc = (int)(!(rc_count.ContainsKey(last_mueble.categoria)) ? 0 : rc_count[last_mueble.categoria]);
                reset_cc = (int)(!(cc_count.ContainsKey(last_mueble.coleccion)) ? 0 : cc_count[last_mueble.coleccion]);
            }
        }
        this.score_text.text = this.home_score.ToString("00000");
        int t_points_combo;
        // This is the total change since the user's saved score, which is overwritten below only
        // for the player's own house.
        t_points_combo = this.home_score - this.info.usuario.home_score;
        if (this.info.visitar_vecino == 0) {
            // An op_code of 999 or more skips the popup but still saves the score. Otherwise
            // op_code times puntuacion is shown as base points and the remainder as combo; for
            // example, op_code 1, puntuacion 20 and a rise of 50 show 20 and 30.
            if (last_mueble != null && op_code < 999) {
                if (op_code != 0) t_points_combo = t_points_combo - (op_code * last_mueble.puntuacion);
                this.StartCoroutine_Auto(this.ShowScoreUpdate((op_code * last_mueble.puntuacion), t_points_combo, (reset_pc > 1), (reset_rc > 1), (reset_cc > 1)));
            }
            this.info.usuario.home_score = this.home_score;
            this.info.checkAchievementsHouseScore();
            GameCenterSingleton.Instance.ReportScore((long)this.home_score, "LeaderboardHouseScore");
        }
    }

    public virtual System.Collections.IEnumerator ShowScoreUpdate(int points, int combo_points, bool has_color, bool has_category, bool has_colection) {
        // points + combo_points is the whole change, so a net change of zero shows nothing.
        if (points == (-combo_points)) {
            yield break;
        }
        // Non-negative base points play clip 2 once plus once per combo flag, up to four times;
        // negative base points play clip 3 once.
        if (points >= 0) {
            int combos;
            combos = 1;
            if (has_color) combos++;
            if (has_category) combos++;
            if (has_colection) combos++;
            this.StartCoroutine_Auto(this.ReproducirSonido(2, combos));
        } else {
            this.StartCoroutine_Auto(this.ReproducirSonido(3, 1));
        }
        LocalInfo.MutantSetActiveRecursively(this.fullroom_img, false);
        LocalInfo.MutantSetActiveRecursively(this.score_points, false);
        LocalInfo.MutantSetActiveRecursively(this.score_bonus, false);
        this.score_points_text.text = points.ToString("000");
        this.score_bonus_text.text = combo_points.ToString("000");
        if (points != 0) LocalInfo.MutantSetActiveRecursively(this.score_points, true);
        if (combo_points != 0) {
            LocalInfo.MutantSetActiveRecursively(this.score_bonus, true);
            LocalInfo.MutantSetActiveRecursively(this.score_bonus_color, has_color);
            LocalInfo.MutantSetActiveRecursively(this.score_bonus_category, has_category);
            LocalInfo.MutantSetActiveRecursively(this.score_bonus_colection, has_colection);
        }
        // The bonus popup sits lower when the points popup is also showing.
        float curr_phc;
        curr_phc = -0.65f;
        UnityEngine.Vector3 points_pos;
        points_pos = this.score_points.transform.localPosition;
        points_pos.y = curr_phc;
        this.score_points.transform.localPosition = points_pos;
        float curr_pbc;
        curr_pbc = ((points == 0) ? -0.75f : -1.3f);
        UnityEngine.Vector3 bonus_pos;
        bonus_pos = this.score_bonus.transform.localPosition;
        bonus_pos.y = curr_pbc;
        this.score_bonus.transform.localPosition = bonus_pos;
        // If an earlier call is still counting down, this call only refreshes the countdown and
        // returns, with its texts and positions already set.
        if (!(this.show_homescore_remain <= 0)) {
            this.show_homescore_remain = this.time_show_homescore;
            yield break;
        } else {
            this.show_homescore_remain = this.time_show_homescore;
        }
        while (this.show_homescore_remain > 0) {
            yield return null;
            this.show_homescore_remain = this.show_homescore_remain - UnityEngine.Time.deltaTime;
        }
        // Both popups rise 2.5 units per second until the points popup reaches y = 0, which takes
        // about 0.26 seconds from -0.65.
        while (this.score_points.transform.localPosition.y < 0) {
            yield return null;
            float curr_phc_1;
            curr_phc_1 = this.score_points.transform.localPosition.y + 2.5f * UnityEngine.Time.deltaTime;
            points_pos = this.score_points.transform.localPosition;
            points_pos.y = curr_phc_1;
            this.score_points.transform.localPosition = points_pos;
            float curr_pbc_1;
            curr_pbc_1 = this.score_bonus.transform.localPosition.y + 2.5f * UnityEngine.Time.deltaTime;
            bonus_pos = this.score_bonus.transform.localPosition;
            bonus_pos.y = curr_pbc_1;
            this.score_bonus.transform.localPosition = bonus_pos;
        }
        // This is skipped if a later call restarted the countdown during the slide.
        if (!(this.show_homescore_remain > 0)) {
            LocalInfo.MutantSetActiveRecursively(this.score_points, false);
            LocalInfo.MutantSetActiveRecursively(this.score_bonus, false);
        }
    }

    public virtual System.Collections.IEnumerator ShowFullRoom() {
        this.StartCoroutine_Auto(this.ReproducirSonido(1, 1));
        LocalInfo.MutantSetActiveRecursively(this.score_points, false);
        LocalInfo.MutantSetActiveRecursively(this.score_bonus, false);
        LocalInfo.MutantSetActiveRecursively(this.fullroom_img, true);
        float curr_fph;
        curr_fph = -0.85f;
        UnityEngine.Vector3 fullroom_pos;
        fullroom_pos = this.fullroom_img.transform.localPosition;
        fullroom_pos.y = curr_fph;
        this.fullroom_img.transform.localPosition = fullroom_pos;
        // This also restarts the score countdown, so a ShowScoreUpdate that is still waiting waits
        // the full time again.
        this.show_homescore_remain = this.time_show_homescore;
        if (!(this.show_fullroom_remain <= 0)) {
            this.show_fullroom_remain = this.time_show_fullroom;
            yield break;
        } else {
            this.show_fullroom_remain = this.time_show_fullroom;
        }
        while (this.show_fullroom_remain > 0) {
            yield return null;
            this.show_fullroom_remain = this.show_fullroom_remain - UnityEngine.Time.deltaTime;
        }
        while (this.fullroom_img.transform.localPosition.y < 0) {
            yield return null;
            float curr_fph_1;
            curr_fph_1 = this.fullroom_img.transform.localPosition.y + 2.5f * UnityEngine.Time.deltaTime;
            fullroom_pos = this.fullroom_img.transform.localPosition;
            fullroom_pos.y = curr_fph_1;
            this.fullroom_img.transform.localPosition = fullroom_pos;
        }
        if (!(this.show_fullroom_remain > 0)) LocalInfo.MutantSetActiveRecursively(this.fullroom_img, false);
    }

    public virtual System.Collections.IEnumerator ReproducirSonido(int id, int repeticiones) {
        // All calls share this object's one AudioSource, so overlapping calls swap its clip; each
        // repetition waits for the previous play to end.
        this.audio.clip = this.sonidos[id];
        for (int i = 0; i < repeticiones; i++) {
            this.audio.Play();
            while (this.audio.isPlaying) yield return null;
        }
    }

    public virtual void Main() {
    }
}
