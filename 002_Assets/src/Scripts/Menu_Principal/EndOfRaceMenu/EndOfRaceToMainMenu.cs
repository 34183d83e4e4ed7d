/*
 * Continue button on the end-of-race screen. It advances the saved race and cup, then either goes
 * back to the main menu or shows the cup's final standings. Outside multiplayer, click moves
 * progress forward, saves the user, and starts EntregaPremios when a cup has just ended, otherwise
 * FinCarrera. Start caches LocalInfo, the multiplayer connection and BackgroundFinal; click calls
 * Start itself if info is still unset.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EndOfRaceToMainMenu : ButtonCallback
{
    private LocalInfo info;
    /// <summary>
    /// Set on the first click and never cleared here, so later clicks do nothing.
    /// </summary>
    private bool botonApretado;
    private BackgroundFinal bckFinal;
    private GameObject multiplayer;

    public override void reproducirSonido()
    {
        info.ReproducirSonido(1);
    }

    public override void click()
    {
        if (!info)
        {
            Start();
        }
        if (!botonApretado)
        {
            botonApretado = true;
            // -1 means no cup ended; in multiplayer it stays -1, so that path always goes to
            // FinCarrera.
            info.end_of_cup = -1;
            if (!multiplayer)
            {
                // Cup 0 ends after any single race and moves on to cup 1, race 0.
                if (info.usuario.last_cup_selected == 0)
                {
                    info.end_of_cup = info.usuario.last_cup_selected;
                    info.usuario.last_cup_selected = 1;
                    info.usuario.last_race_selected = 0;
                }
                else
                {
                    info.usuario.last_race_selected += 1;
                    // Example: in a cup with 4 races, finishing race 3 makes the index 4, which
                    // ends the cup and resets the race to 0.
                    if ((info.usuario.last_race_selected >= Extensions.get_length((System.Array)info.jetbee_cups[info.usuario.last_cup_selected].races)))
                    {
                        info.end_of_cup = info.usuario.last_cup_selected;
                        info.usuario.last_race_selected = 0;
                    }
                }
            }
            info.GuardarUsuario();
            if ((info.end_of_cup >= 0) && !multiplayer)
            {
                StartCoroutine(EntregaPremios());
            }
            else
            {
                StartCoroutine(FinCarrera());
            }
        }
    }

    public virtual IEnumerator FinCarrera()
    {
        ((AudioSource)(((AudioSource)(UnityEngine.Camera.main.GetComponent(typeof(AudioSource))))).audio).mute = true;
        Destroy(GameObject.Find("RankingRace"));
        info.bComingFromCup = true;
        info.level_should_load = "Menu Principal";
        info.setDestiniLoad(TiposPantallas.MenuPrincipal);
        info.bOpenWelcomeMenu = true;
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
    }

    public virtual IEnumerator EntregaPremios()
    {
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty));
        Destroy(GameObject.Find("RankingRace"));
        // Started on LocalInfo rather than on this button, so that object runs the standings
        // coroutine.
        info.StartCoroutine(bckFinal.MostrarClasificacion("EndOfCup"));
    }

    public override void Start()
    {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
        multiplayer = GameObject.Find("multiplayerConnection");
        bckFinal = (BackgroundFinal)GameObject.Find("Background Final").GetComponent("BackgroundFinal");
    }
}
