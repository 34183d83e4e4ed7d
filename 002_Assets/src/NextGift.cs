/*
 * Drives the home-score reward panel from the shared LocalInfo and its premios_casa array. On
 * enable, it shows the main menu while hiding that menu's buttons and counter, and it stretches
 * the stripe to the camera width. A coroutine then fills in the next unclaimed reward and
 * afterwards grants every reward the score has already reached.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NextGift : MonoBehaviour
{
    private LocalInfo info;

    public virtual void OnEnable()
    {
        // The lookup happens only once, and later enables reuse the cached component.
        if (!this.info)
            this.info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        base.StartCoroutine(this.cargar());
        LocalInfo.MutantSetActiveRecursively(((Component) this.transform.FindChild("../Menu Principal")).gameObject, true);
        LocalInfo.MutantSetActiveRecursively(((Component) this.transform.FindChild("../Menu Principal/Botones")).gameObject, false);
        LocalInfo.MutantSetActiveRecursively(((Component) this.transform.FindChild("../Menu Principal/contador")).gameObject, false);
        CamaraMenu menu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
        // The last controller found wins, so Camara overrides CamaraPlayer, which overrides
        // CamaraMenu. With none of them present, the width stays 0.
        float num = 0f;
        if (menu)
        {
            num = menu.limit_w;
        }
        CamaraPlayer player = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
        if (player)
        {
            num = player.limit_w;
        }
        Camara camara = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
        if (camara)
        {
            num = camara.limit_w;
        }
        float num2 = num * 2f;
        // Only the x scale changes, and y and z keep their values: a limit_w of 5 gives an x of
        // 10.
        Vector3 localScale = this.transform.FindChild("franja").transform.localScale;
        float num3 = localScale.x = num2;
        this.transform.FindChild("franja").transform.localScale = localScale;
    }

    /// <summary>
    /// Returns the first entry in array order that is unclaimed and scores above home_score, or
    /// null. With rewards at 100 and 200 and a score of 150, it returns the 200 entry if unclaimed.
    /// </summary>
    public virtual PremioPuntuacionCasa GetNextGift()
    {
        for (int i = 0; i < this.info.premios_casa.Length; i++)
        {
            if (!((PremioPuntuacionCasa) this.info.premios_casa[i]).conseguido && (((PremioPuntuacionCasa) this.info.premios_casa[i]).puntuacion > this.info.usuario.home_score))
            {
                return (PremioPuntuacionCasa) this.info.premios_casa[i];
            }
        }
        return null;
    }

    public virtual IEnumerator cargar()
    {
        PremioPuntuacionCasa premio = this.GetNextGift();
        if (premio != null)
        {
            ShopItemInfo regalo = this.info.getItem(premio.codigo_premio);
            Transform icono = this.transform.FindChild("item/item_icon");
            // Waits for the icon to finish loading before the texts are set.
            yield return (Coroutine) base.StartCoroutine(this.info.load_icon(icono, regalo));
            ((TextMesh) ((Component) this.transform.FindChild("item/item_text")).GetComponent(typeof(TextMesh))).text = regalo.name;
            TextMesh mesh = (TextMesh) ((Component) this.transform.FindChild("contador/Texto Puntos")).GetComponent(typeof(TextMesh));
            mesh.text = this.info.usuario.home_score + "/" + premio.puntuacion;
            string text = "DECORATION CHALLENGE:\nAchieve #PUNTUACION# home points to get a reward!\nShow your good taste!";
            // Uses TextManager's translation when one exists, otherwise the English default. The
            // placeholder is replaced either way.
            if (!string.IsNullOrEmpty(TextManager.GetText(text)))
            {
                text = TextManager.GetText(text);
            }
            text = text.Replace("#PUNTUACION#", premio.puntuacion + string.Empty);
            ((TextMesh) ((Component) this.transform.FindChild("Texto Premio")).GetComponent(typeof(TextMesh))).text = text;
        }
        // Runs even when there is no next gift, so rewards already earned are still granted.
        yield return (Coroutine) base.StartCoroutine(this.DarPremios());
    }

    public virtual IEnumerator DarPremios()
    {
        MenuPrincipalHome home = (MenuPrincipalHome) this.transform.parent.GetComponent(typeof(MenuPrincipalHome));
        for (int i = 0; i < this.info.premios_casa.Length; i++)
        {
            // Grants each unclaimed reward whose threshold home_score has reached, one at a time.
            if (!this.info.premios_casa[i].conseguido && (this.info.premios_casa[i].puntuacion <= this.info.usuario.home_score))
            {
                yield return (Coroutine) base.StartCoroutine(home.DarPremio(this.info.premios_casa[i].codigo_premio));
                // The reward is marked claimed only after DarPremio has finished.
                this.info.premios_casa[i].conseguido = true;
            }
        }
    }
}
