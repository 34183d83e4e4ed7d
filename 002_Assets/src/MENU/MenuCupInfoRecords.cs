/*
 * Fills a record panel with the player's and the best friend's Facebook photo, position and best
 * score for one cup. The data comes from LocalInfo's normal cup array or its infinite-mode cup
 * array. Start looks up LocalInfo and the optional main menu, and caches the friend slot's default
 * texture. ChangeCupInfo sets the cup and difficulty and redraws, running Start first if it has
 * not run yet. Star badges are shown or hidden by shifting them 1000 units along z, where a z
 * below -100 counts as hidden.
 */
using System;
using UnityEngine;

/// <summary>
/// Menu cup info records.
/// </summary>
[Serializable]
public class MenuCupInfoRecords : MonoBehaviour
{
    /// <summary>
    /// -1 means unset; UpdateCupInfoUI draws nothing while either id is negative.
    /// </summary>
    public int cup_id = -1;
    public int difficulty_id = -1;
    
    LocalInfo info;
    MainMenu mainMenu;
    /// <summary>
    /// Default friend picture, restored before each friend photo load so the previous cup's friend
    /// is not left showing.
    /// </summary>
    Texture fb_thumb_tex;
    
    /// <summary>
    /// Start this instance.
    /// </summary>	
    public virtual void Start()
    {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        // The main menu is optional; without it the player's star badge is never shown.
        if (GameObject.Find("Menu Principal"))
            mainMenu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        fb_thumb_tex = transform.FindChild("friend_tab/friend_img").renderer.material.mainTexture;
    }
    
    /// <summary>
    /// Changes the cup info.
    /// </summary>
    /// <param name='_cup'>
    /// _cup.
    /// </param>
    /// <param name='_diff'>
    /// _diff.
    /// </param>
    public virtual void ChangeCupInfo(int _cup, int _diff)
    {
        // Lets ChangeCupInfo work even when it is called before Unity has run Start.
        if (info == null) Start();
        cup_id = _cup;
        difficulty_id = _diff;
        UpdateCupInfoUI();
    }
    
    /// <summary>
    /// Updates the cup info UI.
    /// </summary>	
    public virtual void UpdateCupInfoUI()
    {
        if (cup_id >= 0 && difficulty_id >= 0)
        {
            bool IsValidSelf;
            bool IsValidFriend;
            
            //Load facebook photo
            StartCoroutine(MainMenuFacebook.cargarFoto(transform.FindChild("me_tab/me_img").gameObject, info.usuario.idFacebook));
            
            if (!info.infinite_mode)
            {
                // A best score of 0 or less counts as no record and shows "--".
                IsValidSelf = info.jetbee_cups[cup_id].best_score > 0;
                ((TextMesh)transform.FindChild("me_tab/me_pos_lbl").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidSelf) ? "--" : info.jetbee_cups[cup_id].fb_pos.ToString("00");
                ((TextMesh)transform.FindChild("me_tab/me_record_time").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidSelf) ? "--" : info.jetbee_cups[cup_id].best_score.ToString("00");
                    
                // best_pos holds one decimal digit per difficulty; for best_pos 321 and difficulty
                // 1, floor(321 / 10) = 32, and 32 % 10 = 2.
                int cup_place = (int)(Mathf.Floor(info.jetbee_cups[cup_id].best_pos / Mathf.Pow(10,difficulty_id)) % 10);
                Transform stars_transform = transform.FindChild("me_tab/me_cup_star");
                // A place of 0 means no star; places 1 and up select stars_tex[place - 1].
                if (mainMenu != null && cup_place > 0)
                {
                    stars_transform.renderer.material.mainTexture = (Texture)mainMenu.stars_tex[cup_place - 1];
                    // Moves the star forward only if it is currently hidden, so repeated redraws
                    // do not keep shifting it.
                    if (stars_transform.position.z < -100)
                        stars_transform.position = new Vector3(stars_transform.position.x, stars_transform.position.y, stars_transform.position.z + 1000);
                } else if (stars_transform.position.z > -100)
                    stars_transform.position = new Vector3(stars_transform.position.x, stars_transform.position.y, stars_transform.position.z - 1000);
            
                // A friend record needs both a friend id and a positive score.
                IsValidFriend = (info.jetbee_cups[cup_id].best_friend_id != "" && info.jetbee_cups[cup_id].best_friend_score > 0);
                
                transform.FindChild("friend_tab/friend_img").renderer.material.mainTexture = fb_thumb_tex;
                StartCoroutine(MainMenuFacebook.cargarFoto(transform.FindChild("friend_tab/friend_img").gameObject, info.jetbee_cups[cup_id].best_friend_id));
                ((TextMesh)transform.FindChild("friend_tab/friend_pos_lbl").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidFriend) ? "--" : ((info.jetbee_cups[cup_id].fb_pos == 1 && IsValidSelf) ? 2 : 1).ToString("00");
                ((TextMesh)transform.FindChild("friend_tab/friend_record_time").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidFriend) ? "--" : info.jetbee_cups[cup_id].best_friend_score.ToString("00");
                        
                stars_transform = transform.FindChild("friend_tab/friend_cup_star");
            
                stars_transform.position = new Vector3(stars_transform.position.x, stars_transform.position.y, stars_transform.position.z - 1000);
            } else {
                // Infinite mode reads the same fields from jetbee_cups_InfMod and leaves the
                // position label blank instead of "--".
                IsValidSelf = info.jetbee_cups_InfMod[cup_id].best_score > 0;
                ((TextMesh)transform.FindChild("me_tab/me_pos_lbl").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidSelf) ? "" : info.jetbee_cups_InfMod[cup_id].fb_pos.ToString("00");
                ((TextMesh)transform.FindChild("me_tab/me_record_time").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidSelf) ? "--" : info.jetbee_cups_InfMod[cup_id].best_score.ToString("00");
                    
                // The player's star is always hidden in infinite mode; the z check keeps the hide
                // from repeating.
                if (transform.FindChild("me_tab/me_cup_star").position.z > -100)
                    transform.FindChild("me_tab/me_cup_star").position = new Vector3(transform.FindChild("me_tab/me_cup_star").position.x, transform.FindChild("me_tab/me_cup_star").position.y,transform.FindChild("me_tab/me_cup_star").position.z - 1000);
                    
                IsValidFriend = (info.jetbee_cups_InfMod[cup_id].best_friend_id != "" && info.jetbee_cups_InfMod[cup_id].best_friend_score > 0);
                transform.FindChild("friend_tab/friend_img").renderer.material.mainTexture = fb_thumb_tex;
                StartCoroutine(MainMenuFacebook.cargarFoto(transform.FindChild("friend_tab/friend_img").gameObject, info.jetbee_cups_InfMod[cup_id].best_friend_id));
                ((TextMesh)transform.FindChild("friend_tab/friend_pos_lbl").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidFriend) ? "" : ((info.jetbee_cups_InfMod[cup_id].fb_pos == 1 && IsValidSelf) ? 2 : 1).ToString("00");
                ((TextMesh)transform.FindChild("friend_tab/friend_record_time").gameObject.GetComponent(typeof(TextMesh))).text = (!IsValidFriend) ? "--" : info.jetbee_cups_InfMod[cup_id].best_friend_score.ToString("00");
                        
                Transform stars_transform = transform.FindChild("friend_tab/friend_cup_star");
            
                stars_transform.position = new Vector3(stars_transform.position.x, stars_transform.position.y, stars_transform.position.z - 1000);
            }
        }
    }
}
