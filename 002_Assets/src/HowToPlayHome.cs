/*
 * Home button on the how-to-play screen. When the sibling bt_home is inactive it returns to the
 * main menu; otherwise it asks the grandparent HowToPlay to load page 1.
 */
using System;
using UnityEngine;

[Serializable]
public class HowToPlayHome : ButtonCallback
{
    public HowToPlayHome() {
    }

    public override void click()
    {
        Transform child = transform.parent.FindChild("bt_home");
        if (!child.gameObject.activeInHierarchy)
        {
            StartCoroutine(ReturnToMainHome());
        }
        else
        {
            StartCoroutine(
                ((HowToPlay)transform.parent.parent.GetComponent(typeof(HowToPlay))).CargarPagina(1)
            );
        }
    }

    public virtual System.Collections.IEnumerator ReturnToMainHome()
    {
        LocalInfo info = (LocalInfo)FindObjectOfType(typeof(LocalInfo));

        // The camera's audio is muted only when the camera has an AudioSource.
        if (Camera.main.GetComponent(typeof(AudioSource)) != null)
        {
            ((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).audio.mute = true;
        }

        var endValue = 0;
        // Quaternion is a struct, so the rotation is copied, its x is set to 0, and it is written
        // back.
        Quaternion rotation = Camera.main.transform.rotation;
        float num = rotation.x = endValue;
        Quaternion quaternion2 = Camera.main.transform.rotation = rotation;
        // The destination fields are set before the loading-screen coroutine starts.
        info.level_should_load = "Menu Principal";
        info.setDestiniLoad(TiposPantallas.MenuPrincipal);
        info.bOpenWelcomeMenu = true;
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
    }
}
