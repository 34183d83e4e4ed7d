/*
 * Fills a race's record panel with the player's and the best friend's times, position labels and
 * profile photos, all read from the LocalInfo component for the chosen cup and race. Start caches
 * the scene lookups and the friend image's default texture. ChangeRaceInfo selects a cup and race
 * and then redraws through UpdateRaceInfoUI.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuRaceInfoRecords : MonoBehaviour
{
    public int cup_id = -1;
    public int race_id = -1;
    private LocalInfo info;
    private MainMenu mainMenu;
    /// <summary>
    /// Default texture of the friend image, captured in Start and put back before each friend photo
    /// load.
    /// </summary>
    private Texture fb_thumb_tex;

    public virtual void Start()
    {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        if ((bool)GameObject.Find("Menu Principal"))
            mainMenu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        fb_thumb_tex = transform.FindChild("friend_tab/friend_img").renderer.material.mainTexture;
    }

    public virtual void ChangeRaceInfo(int _cup, int _race)
    {
        // ChangeRaceInfo can be called before Unity has run Start, so the lookups are done on
        // demand.
        if (!info)
            Start();
        this.cup_id = _cup;
        this.race_id = _race;
        UpdateRaceInfoUI();
    }

    public virtual void UpdateRaceInfoUI()
    {
        // The -1 defaults mean nothing is selected, and nothing is drawn.
        if ((cup_id >= 0) && (race_id >= 0))
        {
            // The player's position is shown only when a best time exists.
            bool mostrar_pos = (info.jetbee_cups[cup_id].races[race_id].best_time > 0);
            // Photos are not loaded in infinite mode.
            if (!info.infinite_mode)
                this.StartCoroutine(MainMenuFacebook.cargarFoto(transform.FindChild("me_tab/me_img").gameObject, info.usuario.idFacebook));
            float br = info.jetbee_cups[cup_id].races[race_id].best_time;
            string nstr = null;
            // Formats seconds as mm:ss.hh, e.g. 75.25 gives "01:15.25"; zero or less shows dashes.
            if (br > 0)
                nstr = (((Mathf.Floor(br / 60).ToString("00") + ":") + Mathf.Floor(br % 60).ToString("00")) + ".") + Mathf.Floor((br * 100) % 100).ToString("00");
            else
                nstr = "--:--.--";
            ((TextMesh)transform.FindChild("me_tab/me_record_time").gameObject.GetComponent(typeof(TextMesh))).text = nstr;
            ((TextMesh)transform.FindChild("me_tab/me_pos_lbl").gameObject.GetComponent(typeof(TextMesh))).text = ((!mostrar_pos) ? "--" : info.jetbee_cups[cup_id].races[race_id].fb_pos.ToString("00"));
            // The friend is shown only with a non-empty id and a positive time.
            bool fb_started = (info.jetbee_cups[cup_id].races[race_id].best_friend_id != string.Empty);
            if (fb_started)
            {
                fb_started = (info.jetbee_cups[cup_id].races[race_id].best_friend_time > 0);
            }
            bool friend_position = fb_started;
            // Resets to the default thumbnail so a previous friend's photo is not left showing
            // while the new one loads.
            transform.FindChild("friend_tab/friend_img").renderer.material.mainTexture = fb_thumb_tex;
            if (!info.infinite_mode)
                this.StartCoroutine(MainMenuFacebook.cargarFoto(transform.FindChild("friend_tab/friend_img").gameObject, info.jetbee_cups[cup_id].races[race_id].best_friend_id));
            br = info.jetbee_cups[cup_id].races[race_id].best_friend_time;
            if (br > 0)
                nstr = (((Mathf.Floor(br / 60).ToString("00") + ":") + Mathf.Floor(br % 60).ToString("00")) + ".") + Mathf.Floor((br * 100) % 100).ToString("00");
            else
                nstr = "--:--.--";
            ((TextMesh)transform.FindChild("friend_tab/friend_record_time").gameObject.GetComponent(typeof(TextMesh))).text = nstr;
            ((TextMesh)transform.FindChild("friend_tab/friend_pos_lbl").gameObject.GetComponent(typeof(TextMesh))).text = ((!friend_position) ? "--" : (((info.jetbee_cups[cup_id].races[race_id].fb_pos == 1) && (mostrar_pos != false)) ? 2 : 1).ToString("00"));
        }
    }
}
