/*
 * Toggles screen recording through the Kamcord plugin on each click and rearranges the home screen
 * to match. click starts the ButtonPressed coroutine. On start, that coroutine fades in a curtain,
 * begins recording and hides the edit and score objects. On stop, it ends recording, restores
 * those objects, opens the Kamcord view and freezes time until the callback handler reports the
 * view closed. Update blinks the button texture while recording, and Start must run first to
 * resolve every scene reference.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class KamcordButton : ButtonCallback
{
    private LocalInfo info;

    /// <summary>
    /// Registered with Kamcord in Start; the stop paths poll KCCallbackHandler's static view-closed
    /// flag rather than this instance.
    /// </summary>
    private KCCallbackHandler handler = new KCCallbackHandler();

    /// <summary>
    /// Real seconds gathered since the last blink toggle; reset to 0 on each toggle and when
    /// recording stops.
    /// </summary>
    private float dt = 0f;

    /// <summary>
    /// Only updated while recording, so the first frame after a start adds the whole gap since the
    /// last recording frame to dt and toggles at once (for example, 0 here at 30 s gives dt 30).
    /// </summary>
    private float lastUpdate = 0f;

    /// <summary>
    /// True for the whole ButtonPressed coroutine, including the fade and the time the Kamcord view
    /// is open; click ignores presses meanwhile.
    /// </summary>
    private bool processingClick = false;

    public Texture2D imgA;

    public Texture2D imgB;

    public Texture2D imgVideo;

    public Texture2D imgRecording;

    private bool isRecording = false;

    private bool ocultar = true;

    private bool kamcordExit = false;

    private Transform editar;

    private Transform salir;

    /// <summary>
    /// Distance of the exit object to the left of the camera, captured in Start; the stop path
    /// reapplies it and the start path adds 3 more units.
    /// </summary>
    private float salir_pos_init;

    private Transform score;

    private GameObject KCWindow;

    private float buttonSalirFinalPos = 0f;

    private GameObject cortinilla;

    public virtual void Awake()
    {
    }

    public override void click()
    {
        if (processingClick)
        {
            return;
        }
        this.info.ReproducirSonido(1);
        base.StartCoroutine_Auto(this.ButtonPressed());
    }

    public virtual void Start()
    {
        // The curtain is created once, parented to the main camera so it follows the view, and
        // kept inactive until a recording starts.
        this.cortinilla = (GameObject) Instantiate(Resources.Load("Cortinillas/Cortinilla_Fade_Color"));
        this.cortinilla.transform.transform.parent = Camera.mainCamera.transform;
        LocalInfo.MutantSetActiveRecursively(this.cortinilla, false);
        ((Cortinilla_Fade_Color) this.cortinilla.GetComponent(typeof(Cortinilla_Fade_Color))).transition_time = 0.1f;
        // These lookups need objects named LocalInfo, Edit, Exit and home_score in the scene and a
        // KamcordWindow sibling; a missing one throws here.
        this.info = (LocalInfo) ((GameObject) GameObject.Find("LocalInfo")).GetComponent(typeof(LocalInfo));
        this.editar = GameObject.Find("Edit").transform;
        this.salir = GameObject.Find("Exit").transform;
        // Example: camera at x 10 and exit at x 5.7 give 4.3, so the exit can later be put back at
        // camera x minus 4.3.
        this.salir_pos_init = Camera.mainCamera.transform.position.x - this.salir.position.x;
        this.score = GameObject.Find("home_score").transform;
        this.KCWindow = ((Component) base.transform.parent.FindChild("KamcordWindow")).gameObject;
        ((Renderer)((Component) base.transform.FindChild("Text")).renderer).material.mainTexture = this.imgVideo;
        // The share texts are set once, each with the game URL from LocalInfo appended.
        Kamcord.AddListener(this.handler);
        Kamcord.SetDefaultTitle("JetBee Home Sweet Home");
        Kamcord.SetYouTubeSettings("JetBee. Play for free now!  " + LocalInfo.game_url, "ios, unity, kamcord, jetbee, glowfrog, games, iphone");
        Kamcord.SetFacebookSettings("JetBee is fun!", "JetBee is one of the coolest games for your smartphone and tablet.", "Play for free now!  " + LocalInfo.game_url);
        Kamcord.SetTwitterDescription("Play JetBee now in your smartphone or tablet for FREE! Download it now: " + LocalInfo.game_url);
        Kamcord.SetDefaultEmailSubjectAndBody("JetBee is fun!", "JetBee is one of the coolest games for your smartphone and tablet. Download JetBee now in your smartphone or tablet for FREE! " + LocalInfo.game_url);
    }

    public virtual void Update()
    {
        if (this.isRecording)
        {
            // Real time is used, so blinking does not depend on Time.timeScale.
            this.dt += Time.realtimeSinceStartup - this.lastUpdate;
            // The texture toggles only after more than half a second; exactly 0.5 waits another
            // frame.
            if (!(this.dt <= 0.5f))
            {
                this.dt = 0f;
                ((Renderer)((Component) this).renderer).material.mainTexture = !(((Renderer)((Component) this).renderer).material.mainTexture == this.imgA) ? this.imgA : this.imgB;
            }
            this.lastUpdate = Time.realtimeSinceStartup;
        }
    }

    public virtual IEnumerator ButtonPressed()
    {
        this.processingClick = true;
        // Stopping: end the recording, restore the idle textures and layout, then open the Kamcord
        // view.
        if (this.isRecording)
        {
            Kamcord.StopRecording();
            this.isRecording = false;
            this.dt = 0f;
            ((Renderer)((Component) this).renderer).material.mainTexture = (GameObject.Find("Kamcord").GetComponent("Button") as Button).imgA;
            ((Renderer)((Component) this.transform.FindChild("Text")).renderer).material.mainTexture = this.imgVideo;
            LocalInfo.MutantSetActiveRecursively(this.KCWindow.gameObject, false);
            float position_x = Camera.main.transform.position.x - this.salir_pos_init;
            Vector3 vector = this.salir.position;
            vector.x = position_x;
            this.salir.position = vector;
            LocalInfo.MutantSetActiveRecursively(((Component) this.editar).gameObject, true);
            LocalInfo.MutantSetActiveRecursively(((Component) this.score).gameObject, true);
            // Cleared before showing the view so that a value left from an earlier close does not
            // end the wait at once.
            KCCallbackHandler.setViewDidDisappear(false);
            Kamcord.ShowView();
            ((AudioSource) GameObject.Find("CamaraHome").GetComponent(typeof(AudioSource))).mute = true;
            ((Player) GameObject.Find("PlayerHome").GetComponent(typeof(Player))).Mute(true);
            // Time is frozen and both audio sources are muted while the view is open; yield return
            // null still resumes every frame at timeScale 0.
            Time.timeScale = 0f;
            for (;;)
            {
                yield return null;
                if (KCCallbackHandler.isViewDidDisappear())
                {
                    break;
                }
            }
            ((AudioSource) GameObject.Find("CamaraHome").GetComponent(typeof(AudioSource))).mute = false;
            ((Player) GameObject.Find("PlayerHome").GetComponent(typeof(Player))).Mute(false);
            // Cleared again so the next stop starts from false.
            KCCallbackHandler.setViewDidDisappear(false);
            Time.timeScale = 1f;
        }
        else
        {
            // Starting: log the event and wait for the curtain fade to Blanco to finish before
            // recording begins.
            FlurryUnityPlugin.LogEvent("Kamcord Record Button Pressed");
            LocalInfo.MutantSetActiveRecursively(this.cortinilla, true);
            yield return base.StartCoroutine_Auto(((Cortinilla_Fade_Color) this.cortinilla.GetComponent(typeof(Cortinilla_Fade_Color))).FadeTo("Blanco", true));
            this.isRecording = true;
            ((Renderer)((Component) this.transform.FindChild("Text")).renderer).material.mainTexture = this.imgRecording;
            Kamcord.StartRecording();
            LocalInfo.MutantSetActiveRecursively(((Component) this.editar).gameObject, false);
            // Example: camera x 10 and an offset of 4.3 put the exit at 2.7, three units left of
            // its resting spot.
            float position_x2 = Camera.main.transform.position.x - this.salir_pos_init - 3f;
            Vector3 vector2 = this.salir.position;
            vector2.x = position_x2;
            this.salir.position = vector2;
            LocalInfo.MutantSetActiveRecursively(((Component) this.score).gameObject, false);
            LocalInfo.MutantSetActiveRecursively(this.KCWindow.gameObject, true);
        }
        // Both branches end by hiding the curtain and accepting clicks again.
        LocalInfo.MutantSetActiveRecursively(this.cortinilla, false);
        this.processingClick = false;
    }

    /// <summary>
    /// Stops an active recording without the click guard and does nothing when not recording.
    /// Unlike ButtonPressed, it puts the exit a fixed 4.3 left of the camera, mutes only the camera
    /// audio and does not clear the view flag before showing the view.
    /// </summary>
    public virtual IEnumerator StopRecording()
    {
        if (this.isRecording)
        {
            Kamcord.StopRecording();
            this.isRecording = false;
            this.dt = 0f;
            ((Renderer)((Component) this).renderer).material.mainTexture = (GameObject.Find("Kamcord").GetComponent("Button") as Button).imgA;
            ((Renderer)((Component) this.transform.FindChild("Text")).renderer).material.mainTexture = this.imgVideo;
            LocalInfo.MutantSetActiveRecursively(this.KCWindow.gameObject, false);
            float position_x = Camera.main.transform.position.x - 4.3f;
            Vector3 vector = this.salir.position;
            vector.x = position_x;
            this.salir.position = vector;
            LocalInfo.MutantSetActiveRecursively(((Component) this.editar).gameObject, true);
            LocalInfo.MutantSetActiveRecursively(((Component) this.score).gameObject, true);
            Kamcord.ShowView();
            (GameObject.Find("CamaraHome").GetComponent("AudioSource") as AudioSource).mute = true;
            Time.timeScale = 0f;
            // Waits frame by frame, even at timeScale 0, until the handler flag reports the view
            // closed, then clears it.
            while (!KCCallbackHandler.isViewDidDisappear())
            {
                yield return null;
            }
            (GameObject.Find("CamaraHome").GetComponent("AudioSource") as AudioSource).mute = false;
            KCCallbackHandler.setViewDidDisappear(false);
            Time.timeScale = 1f;
        }
    }
}
