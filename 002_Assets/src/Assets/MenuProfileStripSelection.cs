/*
 * A profile-strip button whose click sends presh_item to the bee profile screen according to
 * presh_category. "body", "trail" and "country" apply a selection and record this object as last
 * pressed; "category_country" and "category_custom" only scroll the list. Other categories do
 * nothing.
 */
using System;


[Serializable]
public class MenuProfileStripSelection : ButtonCallback
{
    private MainMenuBeeProfile profile;
    public string presh_category;
    public string presh_item;
    
    public override void Start()
    {
        // Looked up by name at Start; click repeats the lookup if the reference is missing.
        profile = ((MainMenuBeeProfile)((UnityEngine.GameObject)UnityEngine.GameObject.Find("mainmenu_beeprofile")).GetComponent(typeof(MainMenuBeeProfile)));
    }
    
    public override void click()
    {
        // Covers a click arriving before Start ran or after the profile object was destroyed.
        if (!((UnityEngine.Object)profile)) profile = ((MainMenuBeeProfile)((UnityEngine.GameObject)UnityEngine.GameObject.Find("mainmenu_beeprofile")).GetComponent(typeof(MainMenuBeeProfile)));
        if (presh_category == "body")
        {
            profile.SetLastPress(((UnityEngine.Component)this).gameObject);
            StartCoroutine_Auto(profile.SetCustomBee(presh_item));
        }
        else if (presh_category == "trail")
        {
            profile.SetLastPress(((UnityEngine.Component)this).gameObject);
            StartCoroutine_Auto(profile.SetCustomTrail(presh_item));
        }
        else if (presh_category == "country")
        {
            profile.SetLastPress(((UnityEngine.Component)this).gameObject);
            // presh_item is parsed as an integer country id for this category and both category
            // ones.
            StartCoroutine_Auto(profile.SetCountry(UnityScript.Lang.UnityBuiltins.parseInt(presh_item)));
        }
        else if (presh_category == "category_country")
        {
            // The parsed id is first mapped through PrioContinent, and the scroll goes to that
            // continent's section.
            int continent = MainMenuBeeProfile.PrioContinent(UnityScript.Lang.UnityBuiltins.parseInt(presh_item));
            profile.ScrollToCategoryPais(continent);
        }
        else if (presh_category == "category_custom")
        {
            profile.ScrollToCategoryBeecustom(UnityScript.Lang.UnityBuiltins.parseInt(presh_item));
        }
    }
}
