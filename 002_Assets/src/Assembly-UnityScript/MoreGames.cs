/*
 * Button that opens an external web page through a static Android Java launcher object, gated by
 * LocalInfo's access check for "more games".
 */
using System;
using UnityEngine;

[Serializable]
public class MoreGames : ButtonCallback
{
    private LocalInfo info;
    
    public override void Start()
    {
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
    }
    
    public override void reproducirSonido()
    {
        // Plays sound 1 when the feature is accessible and sound 4 otherwise. This check passes
        // false as its second argument, while the click passes true.
        if (info.EsAccesible("more games", false)) info.ReproducirSonido(1);
        else info.ReproducirSonido(4);
    }
    
    public override void click()
    {
        if (info.EsAccesible("more games", true))
        {
            // For users without comprarConDineroReal, stores the total game time plus the current
            // Time.time before the page opens.
            if (!info.usuario.comprarConDineroReal)
            {
                info.usuario.tiempoAccSinEntrarMoreGames = info.usuario.totalGameTime + Time.time;
            }
            
            AndroidJavaClass launcher = new AndroidJavaClass("com.weldator.jetbee.Launcher");
            AndroidJavaObject x = launcher.GetStatic<AndroidJavaObject>("launcher");
            x.Call("_OpenWebPage", "http://studio.example");
        }
    }
    
    public virtual void MoreGamesOpened()
    {
    }
    
    public virtual void MoreGamesClosed()
    {
    }
}
