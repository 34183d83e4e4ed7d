/// <summary>
/// Moves the end-of-cup balloon group along x toward a target set by the player's placing, bobbing
/// it around the camera height, and afterwards sways it in place. PosicionPlayer has to run first,
/// since Update does nothing while screen_size is still -1. It also waits until every
/// EndOfCupPlayersDestroy child reports loaded. Each balloon plays a sound once as it enters the
/// screen. On arrival a winner hears sound_winner, and 1.5 seconds later EndOfCup.PosicionCentral
/// starts.
/// </summary>
[System.Serializable]
public class AnimacionGlobosFinalCup : UnityEngine.MonoBehaviour
{
    private float posicionFinalRecorrido;
    private bool finRecorrido;
    private float screen_size = -1;
    private UnityEngine.Component[] players_end;
    private bool winner;
    public UnityEngine.AudioClip sound_winner;
    public UnityEngine.AudioClip sound_grobo;
    private bool[] posicion_sonido;

    public virtual void Start()
    {
        UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("Rivales"));
        // Places the Win and Lose children to the left using screen_size as it stands when Start
        // runs: with 5, Win goes to x -10 and Lose to -20.
        float offset = -screen_size * 2;
        UnityEngine.Vector3 position_win = this.transform.FindChild("Win").position;
        position_win.x = offset;
        this.transform.FindChild("Win").position = position_win;
        float offset2 = this.transform.FindChild("Win").position.x - screen_size * 2;
        UnityEngine.Vector3 position_lose = this.transform.FindChild("Lose").position;
        position_lose.x = offset2;
        this.transform.FindChild("Lose").position = position_lose;
        players_end = this.GetComponentsInChildren(typeof(EndOfCupPlayersDestroy));
        // One flag per grandchild balloon, indexed in the order they are visited in Update.
        posicion_sonido = new bool[4];
    }

    public virtual void Update()
    {
        bool loadedEnd = true;
        foreach (EndOfCupPlayersDestroy end in players_end)
        {
            if (!(end as EndOfCupPlayersDestroy).IsAlreadyLoaded())
            {
                loadedEnd = false;
                break;
            }
        }
        if (screen_size > 0 && loadedEnd)
        {
            // Bobs by up to 0.5 above and below the camera height.
            float ypos = UnityEngine.Camera.main.transform.position.y + UnityEngine.Mathf.Sin(UnityEngine.Time.time) * 0.5F;
            UnityEngine.Vector3 position = this.transform.position;
            position.y = ypos;
            this.transform.position = position;
            if (!finRecorrido)
            {
                if (this.transform.position.x != posicionFinalRecorrido)
                {
                    // Advances 2 units a second; MoveTowards lands exactly on the target, so the
                    // inequality above ends the trip.
                    float xpos = UnityEngine.Mathf.MoveTowards(this.transform.position.x, posicionFinalRecorrido, UnityEngine.Time.deltaTime * 2);
                    UnityEngine.Vector3 pos = this.transform.position;
                    pos.x = xpos;
                    this.transform.position = pos;
                    int id_sound = 0;
                    foreach (UnityEngine.Transform grobo in this.transform)
                    {
                        foreach (UnityEngine.Transform sub_grobo in grobo)
                        {
                            // The counter runs across the grandchildren of all children, so each
                            // balloon maps to the same flag every frame.
                            if (!posicion_sonido[id_sound] && sub_grobo.position.x > -screen_size)
                            {
                                 ((UnityEngine.AudioSource)this.GetComponent(typeof(UnityEngine.AudioSource))).audio.clip = sound_grobo;
                                 ((UnityEngine.AudioSource)this.GetComponent(typeof(UnityEngine.AudioSource))).audio.Play();
                                posicion_sonido[id_sound] = true;
                            }
                            id_sound++;
                        }
                    }
                    // Only a losing run, whose target is 4 times screen_size, stops the confetti,
                    // once it passes twice screen_size.
                    if (posicionFinalRecorrido == screen_size * 4 && this.transform.position.x > screen_size * 2)
                    {
                        UnityEngine.GameObject.Find("Background Final").GetComponent<BackgroundFinal>().DetenerConfeti();
                    }
                }
                else
                {
                    finRecorrido = true;
                    if (winner)
                    {
                        ((UnityEngine.AudioSource)this.GetComponent(typeof(UnityEngine.AudioSource))).audio.clip = sound_winner;
                        ((UnityEngine.AudioSource)this.GetComponent(typeof(UnityEngine.AudioSource))).audio.Play();
                    }
                    StartCoroutine(ExplotarGlobos());
                }
            }
            else
            {
                // Balanceo de los globos
                float duration = 1.0f;
                // Starting half a period back makes PingPong begin at 0.5, so the sway starts
                // exactly at the target x and then swings 0.5 either side.
                if (!(pingpong_start > 0)) pingpong_start = UnityEngine.Time.time - duration * 0.5f;
                float xpos = posicionFinalRecorrido + UnityEngine.Mathf.PingPong(UnityEngine.Time.time - pingpong_start, duration) - duration * 0.5f;
                UnityEngine.Vector3 pos = this.transform.position;
                pos.x = xpos;
                this.transform.position = pos;
            }
        }
    }
    private float pingpong_start;

    public virtual System.Collections.IEnumerator ExplotarGlobos()
    {
        yield return new UnityEngine.WaitForSeconds(1.5F);
        StartCoroutine((UnityEngine.GameObject.Find("EndOfCup").GetComponent("EndOfCup") as EndOfCup).PosicionCentral());
    }

    public virtual void PosicionPlayer(int pos)
    {
        screen_size = ((Camara)UnityEngine.Camera.mainCamera.GetComponent(typeof(Camara))).limit_w;
        // Places 0 to 2 count as winning; with limit_w 5, winners stop at x 10 and the others
        // travel on to 20.
        if (pos >= 0 && pos <= 2)
        {
            posicionFinalRecorrido = screen_size * 2;
            winner = true;
        }
        else
        {
            posicionFinalRecorrido = screen_size * 4;
            winner = false;
        }
    }
}
