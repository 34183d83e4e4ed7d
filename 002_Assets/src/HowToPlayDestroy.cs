/*
 * Button callback that leaves the how-to-play screen for gameplay. Awake caches LocalInfo and the
 * Yayo object, and click starts SalirHTP. SalirHTP waits on one loading-screen coroutine,
 * re-enables the camera's PlayerItemsDisplay and UI children and repositions FleaMarketExpress. It
 * then adjusts the tutorial UI, sets the gameplay destination, destroys the button's parent and
 * waits on a second loading-screen coroutine.
 */
using System;
using UnityEngine;

[Serializable]
public class HowToPlayDestroy : ButtonCallback
{
    private LocalInfo info;

    private GameObject yayo;

    public HowToPlayDestroy()
    {
    }

    public virtual void Awake()
    {
        // Both lookups run only once, and SalirHTP and reproducirSonido use info, so Awake must
        // run before either.
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
        yayo = GameObject.Find("Yayo");
    }

    public override void click()
    {
        StartCoroutine(SalirHTP());
    }

    public override void reproducirSonido()
    {
        info.ReproducirSonido(2);
    }

    public virtual System.Collections.IEnumerator SalirHTP()
    {
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty));
        GameObject obj2 = ((Transform)Camera.main.transform.FindChild("PlayerItemsDisplay")).gameObject;
        LocalInfo.MutantSetActiveRecursively(obj2, true);
        GameObject obj3 = ((Transform)Camera.main.transform.FindChild("UI")).gameObject;
        LocalInfo.MutantSetActiveRecursively(obj3, true);
        var num = -0.6f;
        // Vector3 is a struct, so the local position is copied, its z is set to -0.6, and the copy
        // is assigned back on the next line.
        Vector3 localPosition = ((Transform)Camera.main.transform.FindChild("FleaMarketExpress")).gameObject.transform.localPosition;
        float num2 = localPosition.z = num;
        Vector3 vector2 = ((Transform)Camera.main.transform.FindChild("FleaMarketExpress")).gameObject.transform.localPosition = localPosition;
        // FleaMarketExpress is activated only when no Yayo object existed at Awake.
        if (yayo == null)
        {
            GameObject obj4 = ((Transform)Camera.main.transform.FindChild("FleaMarketExpress")).gameObject;
            LocalInfo.MutantSetActiveRecursively(obj4, true);
        }
        // Because && short-circuits, Yayo is looked up again only in the tutorial level, where
        // UI/Posicion stays hidden until the race has started.
        if (
            (Application.loadedLevelName == "Nivel-Tutorial")
            && !((Yayo)GameObject.Find("Yayo").GetComponent("Yayo")).ObtenerCarreraComenzada()
        )
        {
            GameObject obj6 = ((Transform)Camera.main.transform.FindChild("UI/Posicion")).gameObject;
            LocalInfo.MutantSetActiveRecursively(obj6, false);
        }
        info.setDestiniLoad(TiposPantallas.GamePlay);
        Destroy(((Component)transform.parent).gameObject);
        yield return StartCoroutine(info.loadingScreen(string.Empty, "Blanco"));
    }
}
