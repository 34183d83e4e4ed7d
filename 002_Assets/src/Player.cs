/*
 * Drives one bee in a vertical race, either from local input (accelerometer, joystick, touch or
 * arrow keys) or, when esRival is set, from the replicated state of a network Jugador. Update
 * turns input into tilt_value and a target climb speed speed_obj, starts UpdateBeeAnim and
 * UpdateTrail each frame, and calls UpdateEnergy once the race has started. FixedUpdate reads
 * those values to push the Rigidbody sideways and upward, and applies wind, prop, honey and speed
 * caps. Collision and trigger callbacks change bee_state and hit_state through CambiarAccion,
 * collect flowers and items, and switch zones through ZonaActual or, in infinite mode,
 * CrearNuevaZona. Awake must run before Start, because Start reads info, and the PowerUpManager on
 * the same object is used without null checks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Player : MonoBehaviour
{
	/// <summary>
	/// Start resets item_points, FinalGoal fills it from the Puntuacion score, and FinCarrera
	/// copies race_time into it only while its own race_time is still zero or below.
	/// </summary>
	public BeeInfo bee_info;
	
	public int customBodySpeedPoints = 6;
	public int customBodyTurboPoints = 6;
	public int customBodyEnergyPoints = 6;
	public int customTrailSpeedPoints = 2;
	public int customTrailTurboPoints = 2;
	public int customTrailEnergyPoints = 2;
    /// <summary>
    /// Found or created in Awake; supplies the usuario settings (control type, tilt sensitivity,
    /// flower levels, coins, hearts, xp) and the trail asset bundles.
    /// </summary>
    private LocalInfo info ;
    private short zona_actual;
    private short zonaAnterior;
    private short zonaCentral;
    private short zonaSiguiente;

    private short altura_zona = 8;
    private GameObject zonaNueva;
    /// <summary>
    /// Filled in Start from the children "Zona 0", "Zona 1", … of the "Zonas" object, so the array
    /// index equals the zone number that ZonaActual and OnTriggerEnter use.
    /// </summary>
    public GameObject[] zonas;
    /// <summary>
    /// Set only by ModoInfinito; it skips the zone collection in Start, routes zone triggers to
    /// CrearNuevaZona instead of ZonaActual, and enables the rival-passing points in Update.
    /// </summary>
    private bool modo_infinito;
    public object[] zonas_mundo_actual;
    /// <summary>
    /// A rival instance skips customization and zone setup, takes no local input, and copies
    /// flight, tilt, velocity and position from netPlayer instead.
    /// </summary>
    public bool esRival;
    public Jugador netPlayer;
    /// <summary>
    /// bee_state is changed by CambiarAccion and SetRaceStarted; hit_state is set to land or block
    /// by CambiarAccion and to dizzy by Update, and UpdateBeeAnim puts land and block back to none
    /// after its wait.
    /// </summary>
    public BeeState bee_state;
    public BeeHitState hit_state;

    /// <summary>
    /// Written only by Fly from the requested flag plus its gating rules; FixedUpdate adds upward
    /// acceleration only while it is true.
    /// </summary>
    public bool bIsFlying;
    public bool pressingKeyboard;
    /// <summary>
    /// Set when energy reaches zero and cleared once energy climbs above recuperacionMinima, so
    /// after an empty tank Fly refuses until energy passes 0.25 with the default value.
    /// </summary>
    private bool recuperacion;
    public float recuperacionMinima = 0.25f;
    /// <summary>
    /// Makes the empty-energy sound play once per depletion; it is cleared together with
    /// recuperacion.
    /// </summary>
    bool bZeroEnergy;
    public AudioClip[] player_sounds;
    public AudioClip[] object_sounds;
    public AudioClip[] hitbumper_sounds;
    public AudioClip[] hitwall_sounds;
    public AudioClip[] walk_sounds;

	/// <summary>
	/// Copied into bee_info.race_time by FinCarrera when that value is still unset.
	/// </summary>
	public float race_time = 0;

    /// <summary>
    /// The source returned by PlaySound when flight begins; FadeJetpackSound takes it over and sets
    /// this field to null.
    /// </summary>
    AudioSource jetpack_source;

    /// <summary>
    /// Starts at 1.0 in Start; the ceiling is GetMaxEnergy(). Below 0.1 the bee is in reserve,
    /// which changes speed_obj, the drain rate and the trail effect.
    /// </summary>
    private float energia_actual;
    /// <summary>
    /// Count of yellow flowers collected. Each one raises the maximum energy by energia_boost - 1,
    /// so two flowers with 1.2 give a maximum of 1.4.
    /// </summary>
    private int extra_energia;

    public float energia_boost = 1.2f;
    /// <summary>
    /// The energy rates below are units per second and are multiplied by Time.deltaTime in
    /// UpdateEnergy.
    /// </summary>
    public float energia_consumption_speed = 0.2f;
    public float energia_consumption_speed_Poison = 2.0f;
    public float energia_recovery_speed = 1.0f;
    public float energia_fly_recovery_speed = 0.05f;
    public float energia_fly_recovery_speed_reserva = 0.01f;

    private Animacion animacion;
    /// <summary>
    /// Found or added in setCustom_body; UpdateBeeAnim exits at once while it is still missing.
    /// </summary>
    private AnimacionSheet animacion_sheet;
    /// <summary>
    /// Prefabs cloned under the main camera when blue and yellow flowers are collected.
    /// </summary>
    public GameObject bigSpeedUp;
    public GameObject smallSpeedUp ;
    /// <summary>
    /// getMultSpeed picks one of these three multipliers from the multiplayer game type or the
    /// selected difficulty.
    /// </summary>
    public float mult_speed_easy = 1;
    public float mult_speed_medium = 1.25f;
    public float mult_speed_hard = 1.5f;
    /// <summary>
    /// Target climb speed at normal energy. AplicarMultiplicadorMaxSpeed scales it in place, so
    /// every call compounds.
    /// </summary>
    public float max_speed = 15.0f;
    /// <summary>
    /// Multiplies the lateral velocity cap in FixedUpdate, which is enforced only while old_props
    /// is not empty.
    /// </summary>
    public float max_speed_lateral = 60;
    public float accel = 10;
    /// <summary>
    /// Thresholds for the slight (a) and strong (b) lean animations. The hysteresis lowers a
    /// threshold once the bee already leans past it and raises it otherwise, so the sprite does not
    /// flicker near the boundary.
    /// </summary>
    public float tilt_umbral1 = 0.2f;
    public float tilt_umbral2 = 0.4f;
    public float tilt_umbral_histeresis = 0.125f;
    /// <summary>
    /// Dead zone for the walking animation and for the raw accelerometer while walking.
    /// </summary>
    public float tilt_walk_umbral = 0.3f;
    /// <summary>
    /// Replaces speed_obj entirely while bonus is set.
    /// </summary>
    public float max_speed_bonus = 22.0f ;

    /// <summary>
    /// Each blue flower adds blue_flower_inc to the speed factor: two flowers at 0.33 give 1 + 0.66
    /// = 1.66 times the base speed.
    /// </summary>
    int num_blue_flowers = 0;
    public float blue_flower_inc = 0.33f;
    public float invencible_revive_time = 2.5f;

    /// <summary>
    /// In reserve (energy below 0.1), speed_obj uses vel_max_reserva in place of max_speed, and
    /// drain is scaled by consumo_reserva (consumo_reserva_bonus during bonus) divided by
    /// energia_consumption_speed.
    /// </summary>
    public float vel_max_reserva = 1.5f;
    public float consumo_reserva = 0.05f;
    public float consumo_reserva_bonus = 0.01f ;

    /// <summary>
    /// Used in place of the matching normal values when the Camara reports a tutorial.
    /// </summary>
    public float energia_recovery_speed_tutorial = 1.0f;
    public float max_speed_tutorial = 15.0f;
    public float energia_consumption_speed_tutorial = 0.2f;
    public float blue_flower_inc_tutorial = 0.33f;
    public float energia_boost_tutorial = 1.2f;
    /// <summary>
    /// Lateral input after sensitivity and factors, roughly within ±tilt_fly_factor or
    /// ±tilt_walk_factor. FixedUpdate treats it as the target sideways velocity; for rivals it is
    /// copied from netPlayer.last_tilt.
    /// </summary>
    public float tilt_value = 0;
    public float tilt_fly_factor = 3;
    public float tilt_walk_factor = 3;
    /// <summary>
    /// Screen x of the single touch at the moment flight began; touch control measures tilt from
    /// this point.
    /// </summary>
    private float tilt_center = 0;

    public GameObject trailPoison;
    public GameObject burbuja;
    public GameObject globo;
    public GameObject my_bubble;
    public GameObject my_balloon;
    /// <summary>
    /// Drag applied while falling with a balloon, which slows the descent.
    /// </summary>
    public float velCaidaGlobo = 5.0f;

    public float kill_points = 2000;

    PowerUpManager powerup_manager;
    /// <summary>
    /// Child trigger capsule on layer 8 built in Start and left inactive; other code reaches it
    /// through GetHoneyCollision.
    /// </summary>
    GameObject honeyCollisionGameObject;
    /// <summary>
    /// Velocity snapshot taken at the end of each FixedUpdate.
    /// </summary>
    private Vector3 actual_speed;
    /// <summary>
    /// Holds only looped sound objects; one-shot sounds destroy themselves after their clip ends.
    /// </summary>
    private ArrayList looped_sounds = new ArrayList();
    public bool reproducirSonidos = true;

    /// <summary>
    /// Both are components on the main camera; game_camara bounds race scenes and home_camara
    /// bounds the home scenes.
    /// </summary>
    private Camara game_camara;
    private CamaraPlayer home_camara;
    public string player_body;

    public GameObject GetHoneyCollision()
    {
        return honeyCollisionGameObject;
    }

    /// <summary>
    /// Returns the velocity recorded at the end of the last physics step rather than the live
    /// Rigidbody value.
    /// </summary>
    public Vector3 GetLastSpeed()
    {
        return actual_speed;
    }

    /// <summary>
    /// Muting also stops and destroys sounds that are already playing; unmuting only affects later
    /// PlaySound calls.
    /// </summary>
    public void Mute(bool _mute)
    {
        reproducirSonidos = !_mute;
        if (!reproducirSonidos)
            StopAllPlayerSounds();
    }

    public AudioSource PlaySound(AudioClip sound, Transform tf)
    {
        return PlaySound(sound, tf, false);
    }

    public AudioSource PlaySound(AudioClip sound, Transform tf, bool bLooped)
    {
        return PlaySound(sound, tf, bLooped, 1.0f);
    }

    /// <summary>
    /// Creates a new GameObject with its own AudioSource for every sound and parents it to tf so it
    /// follows that transform. Returns null while muted, so callers must allow for a null source.
    /// </summary>
    public AudioSource PlaySound(AudioClip sound, Transform tf, bool bLooped, float volume)
    {
        if (!reproducirSonidos)
            return null;

        // StopAllPlayerSounds finds leftover one-shot sounds among this object's children by this
        // exact name.
        GameObject sound_obj = new GameObject("Temporary GameObject (Sound)");
        sound_obj.tag = "Sound";
        AudioSource source = (AudioSource)sound_obj.AddComponent(typeof(AudioSource));
        source.clip = sound;
        source.volume = volume;
        source.pitch = 1.0f;
        // The parent is set first and the world position copied afterwards, so the sound sits
        // exactly on tf.
        sound_obj.transform.parent = tf;
        sound_obj.transform.position = tf.position;
        // A looped sound stays alive until StopLoopedSound or StopAllPlayerSounds; a one-shot is
        // destroyed 0.1 s after its clip length, e.g. 1.4 s for a 1.3 s clip.
        if (bLooped)
        {
            source.loop = true;
            looped_sounds.Add(sound_obj);
        }
        else Destroy(sound_obj, sound.length + 0.1f);
        source.Play();
        return source;
    }

    /// <summary>
    /// Matches entries by clip reference, then stops, removes and destroys each match.
    /// </summary>
    public void StopLoopedSound(AudioClip sound)
    {
        for (int i = 0; i < looped_sounds.Count; i++)
        {
            GameObject sound_obj = looped_sounds[i] as GameObject;
            if (sound_obj.audio.clip == sound)
            {
                sound_obj.audio.Stop();
                looped_sounds.RemoveAt(i);
                Destroy(sound_obj);
            }
        }
    }

    /// <summary>
    /// Checks only the looped list, so one-shot sounds are never reported, and it reports list
    /// membership rather than the AudioSource's playback state.
    /// </summary>
    public bool IsSoundPlaying(AudioClip sound)
    {
        for (int i = 0; i < looped_sounds.Count; i++)
        {
            GameObject sound_obj = looped_sounds[i] as GameObject;
            if (sound_obj.audio.clip == sound)
                return true;
        }
        return false;
    }

    /// <summary>
    /// UpdateBeeAnim uses this so a new random walking loop starts only when none is active.
    /// </summary>
    public bool IsWalkingSoundPlaying()
    {
        foreach (AudioClip walk_sound in walk_sounds)
            if (IsSoundPlaying(walk_sound))
                return true;
        return false;
    }

    public void StopWalkingSounds()
    {
        foreach (AudioClip walk_sound in walk_sounds)
            StopLoopedSound(walk_sound);
    }

    /// <summary>
    /// Works in two passes: first every tracked looped sound, then one-shot sound objects found by
    /// name among this transform's children. Sounds parented to other transforms are not reached.
    /// </summary>
    public void StopAllPlayerSounds()
    {
        foreach (GameObject sound_obj in looped_sounds)
        {
            sound_obj.audio.Stop();
            Destroy(sound_obj);
        }
        looped_sounds.Clear();

        foreach (Transform child in transform)
        {
            GameObject child_obj = child.gameObject;
            if (child_obj.name == "Temporary GameObject (Sound)")
            {
                child_obj.audio.Stop();
                Destroy(child_obj);
            }
        }
    }

    /// <summary>
    /// Guarantees that a LocalInfo exists by instantiating the Resources prefab when the scene
    /// lacks one.
    /// </summary>
    public void Awake()
    {
        if(!GameObject.Find("LocalInfo")) 
        {
            GameObject LocalInfoDestroyable = (GameObject)GameObject.Instantiate(Resources.Load("LocalInfo"));
            // Renaming drops the "(Clone)" suffix so the Find below and later lookups by name
            // succeed.
            LocalInfoDestroyable.name = "LocalInfo";
        }
        info = (LocalInfo) GameObject.Find ("LocalInfo").GetComponent("LocalInfo");
        // Either component may be missing depending on the scene; later code tests them before
        // use.
        game_camara = (Camara)Camera.main.GetComponent(typeof(Camara));
		home_camara = (CamaraPlayer)Camera.main.GetComponent(typeof(CamaraPlayer));

        // Kept for CrearNuevaZona, which parents and cleans the infinite-mode zones under this
        // container.
        zonas_container = GameObject.Find("Zonas");
    }
	// Use this for initialization
	public void Start () 
	{

		bee_info.item_points = 0;
		
		// Pins z to -0.1; Update does the same every frame when the application is not playing.
		Vector3 posicion = this.transform.position;
        posicion.z = -0.1f;
        this.transform.position = posicion;
		
		// Must exist on the same object: Fly, Update, FixedUpdate and the collision handlers call
		// it without null checks.
		powerup_manager = this.gameObject.GetComponent("PowerUpManager") as PowerUpManager;
		
		game_camara = (Camara)Camera.main.GetComponent("Camara");
        // The UI may not exist yet; Update retries the lookup while ui_score is still missing.
        if(GameObject.Find("UI"))
            ui_score = (Puntuacion)GameObject.Find("UI").GetComponent(typeof(Puntuacion));
		
        energia_actual = 1.0f;
        // Only the local bee loads its own customization and collects the level zones.
        if (!esRival)
        {
            // The trail name is only stored here; the body sheet loads asynchronously, and a
            // customization request is sent for this player.
            setCustom_trail(info.usuario.custom_trail);
            StartCoroutine(setCustom_body(info.usuario.custom_body));
            StartCoroutine(info.RequestCustomizePlayer(this));

            if (!modo_infinito)
            {
                GameObject zonas_container = GameObject.Find("Zonas");
                // Counts consecutive children named "Zona 0", "Zona 1", … and stops at the first
                // gap: with 0, 1, 2 and 4 present the count is 3.
                int num_zonas = 0;
                if (zonas_container)
                {
                    Transform next_zone = zonas_container.transform.FindChild("Zona " + num_zonas);
                    while (next_zone)
                    {
                        num_zonas++;
                        next_zone = zonas_container.transform.FindChild("Zona " + num_zonas);
                    }
                }

                if (num_zonas > 0)
                {
                    zonas = new GameObject[num_zonas];
                    // Ends as the last index whose top lies below the bee. With zone tops at 0, 15
                    // and 30 and the bee at y = 20, it ends at 1.
                    int zona_actual = 0;
                    for (num_zonas = 0; num_zonas < zonas.Length; num_zonas++)
                    {
                        zonas[num_zonas] = zonas_container.transform.FindChild("Zona " + num_zonas).gameObject;

                        // The zone top is its y plus the BoxCollider center y, or just its y
                        // without a BoxCollider.
                        float zona_top_pos = zonas[num_zonas].transform.position.y + ((zonas[num_zonas].collider as BoxCollider != null) ? (zonas[num_zonas].collider as BoxCollider).center.y : 0);
                        if (zona_top_pos < this.transform.position.y)
                            zona_actual = num_zonas;
                        // Every zone starts inactive; ZonaActual then activates the current zone
                        // and the next one.
                        LocalInfo.MutantSetActiveRecursively(zonas[num_zonas], false);

                        // Resizes the zone trigger: depth 12, height 6 and width twice the
                        // camera's limit_w. Each of the three assignments keeps the other two
                        // axes.
                        if (zonas[num_zonas].collider as BoxCollider)
                        {
                            (zonas[num_zonas].collider as BoxCollider).size = new Vector3((zonas[num_zonas].collider as BoxCollider).size.x, (zonas[num_zonas].collider as BoxCollider).size.y, 12);
                            (zonas[num_zonas].collider as BoxCollider).size = new Vector3((zonas[num_zonas].collider as BoxCollider).size.x, 6, (zonas[num_zonas].collider as BoxCollider).size.z);
                            (zonas[num_zonas].collider as BoxCollider).size = new Vector3(2 * game_camara.limit_w, (zonas[num_zonas].collider as BoxCollider).size.y, (zonas[num_zonas].collider as BoxCollider).size.z);
                        }
                    }
                    ZonaActual(zona_actual);
                }
            }
        }
		
		this.rigidbody.useGravity = true;

        //Capsule para destruir los honeys
        honeyCollisionGameObject = new GameObject();
        // A trigger capsule of height 1.9 and radius 0.6 on layer 8, parented at the bee's origin
        // and left inactive.
        honeyCollisionGameObject.name = "HoneyCollider";
        honeyCollisionGameObject.layer = 8;
        honeyCollisionGameObject.transform.parent = transform;
        honeyCollisionGameObject.transform.localPosition = Vector3.zero;
        CapsuleCollider cp = (CapsuleCollider)honeyCollisionGameObject.AddComponent(typeof(CapsuleCollider));
        cp.height = 1.9f;
        cp.radius = 0.6f;
        cp.isTrigger = true;
        LocalInfo.MutantSetActiveRecursively(honeyCollisionGameObject, false);
	}

    /// <summary>
    /// In a multiplayer game typed "VIP" the hard multiplier applies, in any other multiplayer game
    /// the easy one. Offline, last_difficult_selected 0, 1 and 2 map to easy, medium and hard, and
    /// any other value yields 0.
    /// </summary>
    public float getMultSpeed()
    {
        GameObject multi_conn = GameObject.Find("multiplayerConnection");
        if (multi_conn && ((Conexion)multi_conn.GetComponent(typeof(Conexion))).typeGame == "VIP")
           return mult_speed_hard;
        return !multi_conn ? info.usuario.last_difficult_selected == 0 ? mult_speed_easy : info.usuario.last_difficult_selected == 1 ? mult_speed_medium : info.usuario.last_difficult_selected == 2 ? mult_speed_hard : 0 : mult_speed_easy;
    }

    /// <summary>
    /// Compounds on every call: with 1.25, a max_speed of 15 becomes 18.75, then 23.4375.
    /// </summary>
    public void AplicarMultiplicadorMaxSpeed()
    {
        max_speed *= getMultSpeed();
    }

    /// <summary>
    /// Reuses or adds the AnimacionSheet, turns on mirrored animations, and waits for SetBeeSheet
    /// before setting the standing animation and enabling the sheet. An empty name falls back to
    /// "bee_original".
    /// </summary>
    public IEnumerator setCustom_body(string _body)
    {
        if (!animacion_sheet) animacion_sheet = (AnimacionSheet)gameObject.GetComponent(typeof(AnimacionSheet));
        if (!animacion_sheet) animacion_sheet = (AnimacionSheet)gameObject.AddComponent(typeof(AnimacionSheet));
        animacion_sheet.use_mirror_anim = true;
        player_body = _body;
        if (player_body == String.Empty)
            player_body = "bee_original";
        yield return StartCoroutine(animacion_sheet.SetBeeSheet(player_body));
        animacion_sheet.SetAnimation("bee_standl_r");
        animacion_sheet.enabled = true;
    }

    /// <summary>
    /// Stores the name only; LoadTrails instantiates it, and UpdateTrail substitutes a default when
    /// the name is empty.
    /// </summary>
    public void setCustom_trail(String _trail)
    {
        player_trail = _trail;
    }
	
	/// <summary>
	/// While the race is not started, Fly keeps bIsFlying false and Update skips UpdateEnergy.
	/// Stopping the race puts the bee into fall, or into walk for the object named PlayerHome.
	/// </summary>
	public void SetRaceStarted( bool new_state )
	{
		bRaceStarted = new_state;
		if( !bRaceStarted )
		{
			bee_state = BeeState.fall;
			if( name == "PlayerHome" )
				bee_state = BeeState.walk;
		}
	}
	
	/// <summary>
	/// Update starts a new copy of this coroutine every frame. It picks the sprite animation from
	/// hit_state first and from bee_state only when hit_state is none. Copies that wait on land,
	/// block or blink overlap, and each later writes hit_state or is_blinking.
	/// </summary>
	public IEnumerator UpdateBeeAnim()
    {
		if (!animacion_sheet) yield break;

        // A kinematic rival is always shown dizzy.
        if (esRival && rigidbody.isKinematic)
            hit_state = BeeHitState.dizzy;

        // Reset on every run; the fly and fall branches switch ping-pong back on.
        animacion_sheet.doPingPong = false;
        animacion_sheet.timeFrame = 0.09f;

        // With bee_direction 0, threshold_1 = 0.2 + 0.125 = 0.325; once leaning, it drops to 0.2 -
        // 0.125 = 0.075, so a started turn holds until the tilt falls well back.
        float threshold_1 = tilt_umbral1 + (bee_direction != 0 ? -tilt_umbral_histeresis : tilt_umbral_histeresis);
        float threshold_2 = tilt_umbral2 + (Mathf.Abs(bee_direction) >= 2 ? -tilt_umbral_histeresis : tilt_umbral_histeresis);

        //Primero dizzies
        switch (hit_state)
        {
            case BeeHitState.dizzy:
                animacion_sheet.SetAnimation("bee_dizzy_");
                break;

            //Se daña y choca en el suelo
            case BeeHitState.land:
                {
                    // The front pose uses a fixed ±0.1 band. A tilt such as 0.15 with threshold_1
                    // at 0.325 matches no branch, so the current animation is kept.
                    if (tilt_value < 0.1f && tilt_value > -0.1f) animacion_sheet.SetAnimation("bee_land_f");
                    else if (tilt_value < -threshold_1)
                    {
                        if (tilt_value > -threshold_2) animacion_sheet.SetAnimation("bee_land_la");
                        else animacion_sheet.SetAnimation("bee_land_lb");
                        dir_anterior = "l";
                    }
                    else if (tilt_value > threshold_1)
                    {
                        if (tilt_value < threshold_2) animacion_sheet.SetAnimation("bee_land_ra");
                        else animacion_sheet.SetAnimation("bee_land_rb");
                        dir_anterior = "r";
                    }

                    // Holds the landing pose for five frames, 0.45 s at 0.09 s per frame, before
                    // clearing hit_state.
                    yield return new WaitForSeconds(animacion_sheet.timeFrame * 5);

                    hit_state = BeeHitState.none;
                }
                break;

            //Te has chocado con una pared y te quedas bloqueado
            case BeeHitState.block:
                {
                    // Unlike landing, the front hit pose covers the whole band inside
                    // ±threshold_1.
                    if (tilt_value < threshold_1 && tilt_value > -threshold_1) animacion_sheet.SetAnimation("bee_hit_f");
                    else if (tilt_value < -threshold_1)
                    {
                        if (tilt_value > -threshold_2) animacion_sheet.SetAnimation("bee_hit_la");
                        else animacion_sheet.SetAnimation("bee_hit_lb");
                        dir_anterior = "l";
                    }
                    else if (tilt_value > threshold_1)
                    {
                        if (tilt_value < threshold_2) animacion_sheet.SetAnimation("bee_hit_ra");
                        else animacion_sheet.SetAnimation("bee_hit_rb");
                        dir_anterior = "r";
                    }

                    // The bee stays in the blocked pose for hit_wall_block_time before normal
                    // animation resumes.
                    yield return new WaitForSeconds(hit_wall_block_time);
                    hit_state = BeeHitState.none;
                }
                break;
            //Sin reacción a ningún input del mundo (correr normal o volar)
            case BeeHitState.none:
                switch (bee_state)
                {
                    //Walking
                    case BeeState.walk:
                        // Inside the walking dead zone the bee stands facing dir_anterior, and any
                        // walking loop is stopped.
                        if (tilt_value < tilt_walk_umbral && tilt_value > -tilt_walk_umbral)
                        {
                            animacion_sheet.SetAnimation("bee_standl_" + dir_anterior);
                            StopWalkingSounds();
                        }
                        else if (tilt_value < -tilt_walk_umbral)
                        {
                            // Starts one random walking loop at half volume, only when none is
                            // already playing.
                            if (!IsWalkingSoundPlaying())
                                PlaySound(walk_sounds[UnityEngine.Random.Range(0, walk_sounds.Length)], transform, true, 0.5f);
                            animacion_sheet.SetAnimation("bee_walkl_l");
                            dir_anterior = "l";
                        }
                        else if (tilt_value > tilt_walk_umbral)
                        {
                            if (!IsWalkingSoundPlaying())
                                PlaySound(walk_sounds[UnityEngine.Random.Range(0, walk_sounds.Length)], transform, true, 0.5f);
                            animacion_sheet.SetAnimation("bee_walkl_r");
                            dir_anterior = "r";
                        }
                        break;
                    //Fly
                    case BeeState.fly:
                        {
                            animacion_sheet.doPingPong = true;
                            // Maps tilt to a lean from -2 (strong left) to 2 (strong right) using
                            // the hysteresis thresholds.
                            int desired_direction = 0;
                            if (tilt_value < threshold_1 && tilt_value > -threshold_1) desired_direction = 0;
                            else if (tilt_value <= -threshold_1 && tilt_value > -threshold_2) desired_direction = -1;//Left
                            else if (tilt_value <= -threshold_1 && tilt_value <= -threshold_2) desired_direction = -2;
                            else if (tilt_value >= threshold_1 && tilt_value < threshold_2) desired_direction = 1;//Right
                            else if (tilt_value >= threshold_1 && tilt_value >= threshold_2) desired_direction = 2;

                            // The displayed lean moves one step toward the desired lean at most
                            // once per timeFrame, so going from 0 to 2 passes through the "ra"
                            // pose for at least 0.09 s.
                            if (bee_direction_last_time + animacion_sheet.timeFrame < Time.time && bee_direction != desired_direction)
                            {
                                bee_direction_last_time = Time.time;
                                if (bee_direction < desired_direction)
                                    bee_direction++;
                                if (bee_direction > desired_direction)
                                    bee_direction--;
                            }

                            // While a blink is showing, the sprite is left alone so the blink
                            // frame is not overwritten.
                            if (!is_blinking)
                            {
                                if (bee_direction == 0) animacion_sheet.SetAnimation("bee_fly_f");
                                else if (bee_direction == -1) animacion_sheet.SetAnimation("bee_fly_la");
                                else if (bee_direction == -2) animacion_sheet.SetAnimation("bee_fly_lb");
                                else if (bee_direction == 1) animacion_sheet.SetAnimation("bee_fly_ra");
                                else if (bee_direction == 2) animacion_sheet.SetAnimation("bee_fly_rb");

                                // On the first frame of the cycle there is a blink_prob chance
                                // (0.2) to show the matching blink animation for one timeFrame.
                                if (animacion_sheet.current_frame == 0 && UnityEngine.Random.value < blink_prob)//Blinking
                                {
                                    if (bee_direction == 0) animacion_sheet.SetAnimation("bee_fly_blink_f");
                                    else if (bee_direction == -1) animacion_sheet.SetAnimation("bee_fly_blink_la");
                                    else if (bee_direction == -2) animacion_sheet.SetAnimation("bee_fly_blink_lb");
                                    else if (bee_direction == 1) animacion_sheet.SetAnimation("bee_fly_blink_ra");
                                    else if (bee_direction == 2) animacion_sheet.SetAnimation("bee_fly_blink_rb");
                                    is_blinking = true;
                                    yield return new WaitForSeconds(animacion_sheet.timeFrame);
                                    is_blinking = false;
                                }
                            }
                        }
                        break;
                    //Falling
                    case BeeState.fall:
                        {
                            // Same lean stepping and blinking as the fly branch, using the fall
                            // animations.
                            animacion_sheet.doPingPong = true;
                            int desired_direction = 0;
                            if (tilt_value < threshold_1 && tilt_value > -threshold_1) desired_direction = 0;
                            else if (tilt_value <= -threshold_1 && tilt_value > -threshold_2) desired_direction = -1;//Left
                            else if (tilt_value <= -threshold_1 && tilt_value <= -threshold_2) desired_direction = -2;
                            else if (tilt_value >= threshold_1 && tilt_value < threshold_2) desired_direction = 1;//Right
                            else if (tilt_value >= threshold_1 && tilt_value >= threshold_2) desired_direction = 2;

                            if (bee_direction_last_time + animacion_sheet.timeFrame < Time.time && bee_direction != desired_direction)
                            {
                                bee_direction_last_time = Time.time;
                                if (bee_direction < desired_direction)
                                    bee_direction++;
                                if (bee_direction > desired_direction)
                                    bee_direction--;
                            }

                            if (!is_blinking)
                            {
                                if (bee_direction == 0) animacion_sheet.SetAnimation("bee_fall_f");
                                else if (bee_direction == -1) animacion_sheet.SetAnimation("bee_fall_la");
                                else if (bee_direction == -2) animacion_sheet.SetAnimation("bee_fall_lb");
                                else if (bee_direction == 1) animacion_sheet.SetAnimation("bee_fall_ra");
                                else if (bee_direction == 2) animacion_sheet.SetAnimation("bee_fall_rb");

                                if (animacion_sheet.current_frame == 0 && UnityEngine.Random.value < blink_prob)//Blinking
                                {
                                    if (bee_direction == 0) animacion_sheet.SetAnimation("bee_fall_blink_f");
                                    else if (bee_direction == -1) animacion_sheet.SetAnimation("bee_fall_blink_la");
                                    else if (bee_direction == -2) animacion_sheet.SetAnimation("bee_fall_blink_lb");
                                    else if (bee_direction == 1) animacion_sheet.SetAnimation("bee_fall_blink_ra");
                                    else if (bee_direction == 2) animacion_sheet.SetAnimation("bee_fall_blink_rb");
                                    is_blinking = true;
                                    yield return new WaitForSeconds(animacion_sheet.timeFrame);
                                    is_blinking = false;
                                }
                            }
                        }
                        break;
                }
                break;
        }

        // Leaving the walk state silences any walking loop.
        if (bee_state != BeeState.walk) StopWalkingSounds();
    }

    public void Fly(bool bActive)
    {
        Camara camara = this.game_camara;
        // Evaluates to false when there is no Camara.
        bool tutorial = camara ? camara.IsTutorial() : camara;
        // With ghost mode or the rainbow flower, the body collider becomes a trigger while flight
        // is requested, so the bee passes through solids; otherwise it is always solid.
        if (ghost_mode || powerup_manager.HasRainbowFlower())
            if (bActive)
                ((CapsuleCollider)(GetComponent(typeof(CapsuleCollider)) as CapsuleCollider)).isTrigger = true;
            else
                ((CapsuleCollider)(GetComponent(typeof(CapsuleCollider)) as CapsuleCollider)).isTrigger = false;
        else ((CapsuleCollider)(GetComponent(typeof(CapsuleCollider)) as CapsuleCollider)).isTrigger = false;
        
        // Kept to detect the start and end of flight.
        bool fPrevBIsFlying  = bIsFlying;
        // Priority order: race not started or kinematic forbids flight; invincible while
        // muertoCaliente forces it; bonus forces it; recovering at low energy, or a block or land
        // reaction, forbids it; a tutorial with x frozen forbids it; otherwise the request
        // decides.
        if( !bRaceStarted || rigidbody.isKinematic )
            bIsFlying = false;
        else if( powerup_manager.IsInvencible() && muertoCaliente )
            bIsFlying = true;
        else if (bonus)
            bIsFlying = true;
        else if (energia_actual <= recuperacionMinima && recuperacion || ( hit_state == BeeHitState.block || hit_state == BeeHitState.land ) )
            bIsFlying = false;
        else if (tutorial && (rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != 0) //Tutorial bloqueado
            bIsFlying = false;
        else
            bIsFlying = bActive;

        
        // Only the change from flying to not flying switches to fall, so repeated false calls
        // while walking do not knock the bee off a platform.
        if (bIsFlying)
            CambiarAccion("Volando");
        else if( fPrevBIsFlying )
            CambiarAccion("Cayendo");


       // When flight starts, a single-finger touch becomes the new tilt_center and the jetpack
       // sound starts.
       if (bIsFlying && !fPrevBIsFlying)
        {
            if (Input.touchCount == 1 && !esRival)
                tilt_center = Input.touches[0].position.x;
            jetpack_source = PlaySound(player_sounds[0], transform);
        }
    }

    public void Update()
    {
       if (Application.isPlaying)
       {
           Camara camara = this.game_camara;
           bool tutorial = camara ? camara.IsTutorial() : camara;
           // A paused game (timeScale 0) skips all per-frame logic.
           if (Time.timeScale <= 0) return;

           if (!ui_score && GameObject.Find("UI"))
               ui_score = (Puntuacion)GameObject.Find("UI").GetComponent(typeof(Puntuacion));

           if (modo_infinito)
           {
               // Looks right first and left only if that ray misses. A rival hit that still
               // carries points and lies below the bee awards 100, and its flag is cleared so each
               // overtake scores once.
               RaycastHit hit = new RaycastHit();
               if (Physics.Raycast(transform.position, Vector3.right, out hit) || Physics.Raycast(transform.position, -Vector3.right, out hit))
               {
                   if (hit.collider.CompareTag("Rival"))
                   {
                       GameObject enemigo = hit.collider.gameObject;
                       if ((enemigo.GetComponent("IAEnemiga") as IAEnemiga).GetPuntosModoInfinito())
                           if (enemigo.transform.position.y < gameObject.transform.position.y)
                           {
                               (enemigo.GetComponent("IAEnemiga") as IAEnemiga).SetPuntosModoInfinito(false);
                               ui_score.SumarPuntuacion(100);
                           }
                   }
               }
           }

           // After GhostMode, the alpha flickers with a 0.2 s period for ghost_feedback_duration
           // seconds: 0 or 1 in the first half depending on ghost_mode, then 0.75. Afterwards it
           // settles at 0.6 in ghost mode and 1 otherwise.
           if (control_ghost)
           { 
               if (ghost_feedback_duration > 0)
               {
                   ghost_feedback_duration -= Time.deltaTime;
                   float alfa = ghost_mode ? (Mathf.Repeat(Time.time, 0.2f) / 0.2f) <= 0.5f ? 0.0f : 0.75f : (Mathf.Repeat(Time.time, 0.2f) / 0.2f) <= 0.5f ? 1.0f : 0.75f;

                   Color tmp = renderer.material.color;
                   tmp.a = alfa;
                   renderer.material.color = tmp;
               }
               else
               {
                   float alfa = ghost_mode ? 0.6f : 1.0f;

                   Color tmp = renderer.material.color;
                   tmp.a = alfa;
                   renderer.material.color = tmp;
               }
           }

           if (!finCarrera)
           {
               // In race scenes x is clamped only while it is below 20. With ancho_nivel 5 and a
               // half width of 0.5, x stays within -4.5 to 4.5.
               if (Application.loadedLevelName != "DulceHogar" && Application.loadedLevelName != "DulceHogar_iap")
               {
                   if (!(this.transform.position.x >= 20))
                   {
                       if (game_camara)
                           if (transform.position.x >= (game_camara.ancho_nivel) - collider.bounds.extents.x)
                           {
                               Vector3 posicion = this.transform.position;
                               posicion.x = game_camara.ancho_nivel - this.collider.bounds.extents.x;
                               this.transform.position = posicion;
                           }
                           else if (this.transform.position.x <= -game_camara.ancho_nivel + this.collider.bounds.extents.x)
                           {
                               Vector3 posicion = this.transform.position;
                               posicion.x = collider.bounds.extents.x - game_camara.ancho_nivel;
                               this.transform.position = posicion;
                           }
                   }
               }
               else
               {
                   if (home_camara)
                   {
                       Vector3 posicion = this.transform.position;
                       // Home scenes clamp x the same way using home_ancho_nivel.
                       posicion.x = Mathf.Clamp(transform.position.x, collider.bounds.extents.x - home_camara.home_ancho_nivel, home_camara.home_ancho_nivel - collider.bounds.extents.x);
                       this.transform.position = posicion;
                   }
               }
           }
           else if (Mathf.Abs(transform.position.x) > 7)
               FinalGoal();

           // A rival follows its network player's flight flag and then applies every queued remote
           // power-up event.
           if (esRival)
           {
               if (gameObject)
               {
                   Fly(netPlayer.bif_Flying);

                   // Each NetPowerUp is dispatched on its tipo string. activo chooses activate or
                   // deactivate, shot types ignore activo, and unknown types are skipped.
                   while (netPlayer.powerUp.Count > 0)
                   {
                       NetPowerUp newPowerUp = (netPlayer.powerUp.Pop() as NetPowerUp);
                       string type = newPowerUp.tipo;
                       if (type == "HONEY")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateHoneyInvencible();
                           else
                               powerup_manager.DeactivateHoneyInvencible();
                       }
                       else if (type == "TURBO")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateTurbo();
                           else
                               powerup_manager.DeactivateTurbo();
                       }
                       else if (type == "BUBBLE")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateBubble();
                           else
                               StartCoroutine(powerup_manager.DeactivateBubble());
                       }
                       else if (type == "BALLOON")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateBalloon();
                           else
                               powerup_manager.DeactivateBalloon();
                       }
                       else if (type == "SPIDERSTICK")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateSpiderweb();
                           else powerup_manager.DeactivateSpiderweb();
                       }
                       else if (type == "SPIDERSHOOT")
                       {
                           powerup_manager.ShootSpiderweb();
                       }
                       else if (type == "FLYSHOOT")
                           powerup_manager.ShootFly();
					   else if (type == "FIREFLYSHOOT")
							powerup_manager.ShootFirefly();
					   else if (type == "REDFLYSHOOT")
							powerup_manager.ShootRedFly();
					   else if (type == "BLUEFLYSHOOT")
							powerup_manager.ShootBlueFly();
                       else if (type == "TICKSHOOT")
                           powerup_manager.ShootTick();
                       else if (type == "POISON")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivatePoison();
                           else powerup_manager.DeactivatePoison();
                       }
                       else if (type == "STONESHOOT")
                       {
                           powerup_manager.ShootStone();
                       }
                       else if (type == "CAKE")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateCake();
                           else powerup_manager.DeactivateCake();
                       }
                       else if (type == "GHOST")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateGhost();
                           else StartCoroutine(powerup_manager.DeactivateGhost());
                       }
                       else if (type == "BABY")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateBaby();
                           else powerup_manager.DeactivateBaby();
                       }
                       else if (type == "FRAINBOW")
                       {
                           if (newPowerUp.activo)
                               powerup_manager.ActivateFlowerRainbow();
                           else powerup_manager.DeactivateFlowerRainbow();
                       }

                       netPlayer.powerUp.Remove(0);
                   }
               }
           }
           else
           {
               // In bonus with no energy left, the bee steers toward dir_finCarrera at 3.3, set
               // once by FinCarrera.
               if (bonus && GetEnergy() <= 0)
                   tilt_value = dir_finCarrera * 3.3f;
               else if(!tutorial || (rigidbody.constraints & RigidbodyConstraints.FreezePositionX) == 0)
               {
                   // In a tutorial with x frozen this block is skipped, so tilt_value keeps its
                   // last value.
                   tilt_value = 0;

                   Vector2 accel = new Vector2();
                   if (bee_state == BeeState.walk)
                   {
                       // While walking, accelerometer axes within the dead zone count as zero.
                       accel.x = Mathf.Abs(Input.acceleration.x) <= tilt_walk_umbral ? 0 : Input.acceleration.x;
                       accel.y = Mathf.Abs(Input.acceleration.y) <= tilt_walk_umbral ? 0 : Input.acceleration.y;
                   }
                   else
                   {
                       accel.x = Input.acceleration.x;
                       accel.y = Input.acceleration.y;
                   }
                   // Accelerometer input longer than 1 is normalized to unit length.
                   if (accel.sqrMagnitude > 1.0f) accel = accel.normalized;

                   // Control type 10 reads the on-screen joystick, which is found lazily the first
                   // time.
                   if( info.usuario.control_type == 10 ) //simple_joystick
                   {
                       if( !joystick ) joystick = (JoystickController)GameObject.FindObjectOfType( typeof(JoystickController) );
                       if( joystick ) tilt_value = joystick.GetJoystickInput().x;
                   }
                   else if( info.usuario.control_type == 1 && bIsFlying && Input.touchCount == 1 ) //Touch
                   {
                       // Touch control: the finger's offset from tilt_center as a fraction of
                       // screen width. With a 1000-pixel width, center 400 and finger at 650, tilt
                       // is 0.25.
                       float screen_x = Input.touches[0].position.x;
                       tilt_value = (screen_x - tilt_center) / Screen.width;
                   }
                   else
                       tilt_value = accel.x;
                   // Arrow keys override every other input with a fixed ±0.15.
                   pressingKeyboard = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow);
                   if (Input.GetKey(KeyCode.RightArrow))
                       tilt_value = .15f;
                   else if (Input.GetKey(KeyCode.LeftArrow))
                       tilt_value = -.15f;

                   // Sensitivity s sets the divisor: below 0.5 it runs from 3 down to 1, above it
                   // from 1 down to 0.25. s = 1 turns a 0.15 tilt into 0.6; the result is clamped
                   // to ±1.
                   float div = 0;
                   float max = 0.25f;
                   float min = 3;

                   if (info.usuario.control_tilt_sensitibity < 0.5f)
                       div = Mathf.Lerp(min, 1.0f, (info.usuario.control_tilt_sensitibity) * 2);
                   else div = Mathf.Lerp(1.0f, max, (info.usuario.control_tilt_sensitibity - 0.5f) * 2);
                   tilt_value = Mathf.Clamp(tilt_value / div, -1, 1);

                   // Scales to the final range, ±3 with the default factors.
                   tilt_value *= (bee_state != BeeState.walk) ? tilt_fly_factor : tilt_walk_factor;
                   // The spiderweb factor takes precedence over poison when both are active.
                   tilt_value *= (powerup_manager.HasSpiderweb()) ? powerup_manager.spiderweb_tilt_factor : (powerup_manager.HasPoison() ? powerup_manager.poison_tilt_factor : 1.0f);
               }
           }

           // Reset every frame; FixedUpdate may set balloon drag instead.
           rigidbody.drag = 0;

           // speed_obj = turbo factor × (1 + inc × blue flowers) × cake and baby multipliers ×
           // base speed. With no turbo, two flowers and max_speed 15: 1.66 × 15 = 24.9; in
           // reserve: 1.66 × 1.5 = 2.49.
           float speed_obj = (powerup_manager.HasTurbo() ? (powerup_manager.HasRainbowFlower() ? powerup_manager.rainbow_flower_turbo_inc : powerup_manager.turbo_inc) : 1.0f)
                * (1 + ((tutorial) ? blue_flower_inc_tutorial : blue_flower_inc) * num_blue_flowers);
           if (powerup_manager.HasCake()) speed_obj *= powerup_manager.cake_mult_speed;
           if (powerup_manager.HasBaby()) speed_obj *= powerup_manager.baby_mult_speed;
           if (energia_actual < 0.1f)
               speed_obj *= vel_max_reserva;
           else if (tutorial)
               speed_obj *= max_speed_tutorial;
           else
               speed_obj *= max_speed;

           if (bonus) speed_obj = max_speed_bonus;

           // In reserve the field eases toward the new target at speed_adjust_factor units per
           // second; otherwise it snaps at once.
           if (energia_actual < 0.1f)
               this.speed_obj = Mathf.MoveTowards(this.speed_obj, speed_obj, Time.deltaTime * speed_adjust_factor);
           else this.speed_obj = speed_obj;
           
           StartCoroutine(UpdateBeeAnim());
           UpdateTrail();

           // The dizzy state lasts as long as IsImpacted; leaving it resets only a dizzy state, so
           // a pending land or block reaction survives.
           if (IsImpacted())
               hit_state = BeeHitState.dizzy;
           else if (hit_state == BeeHitState.dizzy)
               hit_state = BeeHitState.none;

           if (bRaceStarted)
               UpdateEnergy();
           // Fades out a jetpack sound that is still playing after flight ends. FadeJetpackSound
           // nulls jetpack_source, so this starts only once per flight.
           if (bee_state != BeeState.fly && jetpack_source &&
               jetpack_source.isPlaying)
           {
               StartCoroutine(FadeJetpackSound(true));
           }
	   }
       else
       {
           // Outside play mode only z is pinned.
           Vector3 posicion = this.transform.position;
           posicion.z = -0.1f;
           this.transform.position = posicion;
       }
    }

    /// <summary>
    /// Moves volume at 8 units per second, so a fade from 1 to 0 takes 0.125 s, and stops the
    /// source once it reaches zero. It ends early if the source is destroyed.
    /// </summary>
    public IEnumerator FadeJetpackSound(bool bFadeOut)
    {
        jetpack_volume_target = !bFadeOut ? 1.0f : 0;
        AudioSource jetpack_fade_sound = jetpack_source;
        // Detaching the source means the next flight gets a fresh jetpack sound and Update does
        // not start a second fade.
        jetpack_source = null;
        
        jetpack_fading = true;


        while (jetpack_fade_sound && jetpack_fade_sound.volume != jetpack_volume_target)
        {
            jetpack_fade_sound.volume = Mathf.MoveTowards(jetpack_fade_sound.volume, jetpack_volume_target, 8.0f * Time.deltaTime);
            yield return null;
        }

        if (jetpack_fade_sound && jetpack_fade_sound.volume <= 0)
        {
            jetpack_fade_sound.Stop();
            jetpack_fading = false;
            jetpack_fade_sound = null;
        }
        
    }

    //Actualiza la energia y demas wheys
    public void UpdateEnergy()
    {
        // Energy changes at a rate set by bee_state and the active power-ups, then the recovery
        // flags and the energy ceiling are applied.
        Camara camara = this.game_camara;
        bool tutorial = camara ? camara.IsTutorial() : camara;
        switch (bee_state)
        {
            // Walking recovers at the full rate, or the tutorial rate.
            case BeeState.walk:
                if (tutorial)
                    energia_actual += energia_recovery_speed_tutorial * Time.deltaTime;
                else
                    energia_actual += energia_recovery_speed * Time.deltaTime;
                break;
            case BeeState.fly:
                {
                    // While flying, invincibility and the balloon slowly recharge, poison drains
                    // fast, and otherwise the normal rate drains.
                    float re = 0;
                    if (powerup_manager.IsInvencible())
                        re = energia_fly_recovery_speed;
                    else if (powerup_manager.HasBalloon()) re = energia_fly_recovery_speed;
                    else if (powerup_manager.HasPoison()) re = -energia_consumption_speed_Poison;
                    else re = -(tutorial ? energia_consumption_speed_tutorial : energia_consumption_speed);

                    // Below 0.1 the drain is scaled by consumo_reserva /
                    // energia_consumption_speed: 0.05 / 0.2 = 0.25, so the normal drain of 0.2
                    // becomes 0.05 per second. The balloon skips that scaling, and bonus uses
                    // consumo_reserva_bonus.
                    if (bonus)
                        energia_actual += re * (energia_actual >= 0.1f ? 1.0f : consumo_reserva_bonus / energia_consumption_speed) * Time.deltaTime;
                    else
                        energia_actual += re * ((energia_actual >= 0.1f || powerup_manager.HasBalloon()) ? 1.0f : consumo_reserva / energia_consumption_speed) * Time.deltaTime;
                }
                break;
            case BeeState.fall:

                // While falling, the balloon always recharges. Otherwise recharge starts only 2 s
                // after fly_recharge_blocked_time, and runs slower in reserve.
                if (powerup_manager.HasBalloon()) energia_actual += energia_fly_recovery_speed * Time.deltaTime;
                else if (fly_recharge_blocked_time + 2 < Time.time)
                    if (energia_actual < 0.1f)
                        energia_actual += energia_fly_recovery_speed_reserva * Time.deltaTime;
                    else
                        energia_actual += energia_fly_recovery_speed * Time.deltaTime;
                break;
        }
		// Reaching zero enters recovery, plays the empty sound once outside bonus, and forces the
		// fall state.
		if( energia_actual <= 0 )
		{
			recuperacion = true;
			if( !bZeroEnergy && !bonus)
			{
				bZeroEnergy = true;
				PlaySound( object_sounds[11], transform, false );
			}

            // The timestamp is refreshed only while it is still inside its 2-second window.
            if (fly_recharge_blocked_time + 2 > Time.time)
                fly_recharge_blocked_time = Time.time;
			CambiarAccion("Cayendo");
		}
		else if( energia_actual > recuperacionMinima && recuperacion )
		{
			bZeroEnergy = false;
			recuperacion = false;
		}
        else if (energia_actual > GetMaxEnergy()) energia_actual = GetMaxEnergy();
        
    }

    public float GetEnergy()
    {
        return energia_actual;
    }

    public void SetEnergy(float energy)
    {
        energia_actual = energy;
    }

    public float GetMaxEnergy()
    {
        Camara camara = this.game_camara;
        // Maximum energy is 1 + extra_energia × (boost - 1): three yellow flowers at 1.2 give 1.6.
        return camara && camara.IsTutorial() ? 1 + extra_energia * (energia_boost_tutorial - 1) : 1 + (extra_energia * (energia_boost - 1));
    }

    public int GetExtraEnergy()
    {
        return extra_energia;
    }

    public void AddEnergy(float add_val)
    {
        energia_actual += add_val;
        // Clamped to between 0 and the maximum, so AddEnergy(100) simply fills the tank.
        energia_actual = Mathf.Clamp(energia_actual, 0, GetMaxEnergy());
    }

    public int GetExtraEnergia()
    {
        return extra_energia;
    }

	/// <summary>
	/// The target climb speed, written by Update and read by FixedUpdate for the thrust cutoff and
	/// the vertical cap.
	/// </summary>
	private float speed_obj;

    /// <summary>
    /// Units per second at which speed_obj approaches its target while in reserve.
    /// </summary>
    public float speed_adjust_factor = 1;
    /// <summary>
    /// The vertical cap is max_velo_extra × speed_obj; wind only pushes while the bee is below it.
    /// </summary>
    public float max_velo_extra = 2;
    /// <summary>
    /// Vertical cap after a prop launch, measured against max_speed instead of speed_obj.
    /// </summary>
    public float max_velo_prop = 2;

    public float max_velo_prop_lateral = 2;

    /// <summary>
    /// Perpendicular distance from a prop's axis within which the bee is captured;
    /// prop_atraction_strenght is the pull speed in units per second.
    /// </summary>
    public float prop_min_dist = 0.1f;
    public float prop_atraction_strenght = 10.0f;

    public void FixedUpdate()
    {
        // Flying adds upward acceleration. Otherwise drag becomes velCaidaGlobo only with a
        // balloon while not in a prop and not blocked or dizzy.
        float final_accel;
        if (bIsFlying)
        {
            // Thrust is accel scaled by the turbo (or rainbow turbo) and spiderweb factors, then
            // by the cake and baby factors.
            final_accel = accel *
                (powerup_manager.HasTurbo() ? (powerup_manager.HasRainbowFlower() ? powerup_manager.rainbow_flower_turbo_inc : powerup_manager.turbo_inc) : 1.0f) * 
                (powerup_manager.HasSpiderweb() ? powerup_manager.spiderweb_speed_factor : 1.0f);
            // The local bee stops thrusting once its vertical speed reaches speed_obj; rivals
            // always thrust.
            if (rigidbody.velocity.y >= speed_obj && !esRival)
                final_accel = 0;
            if (powerup_manager.HasCake()) final_accel *= powerup_manager.cake_mult_accel;
            if (powerup_manager.HasBaby()) final_accel *= powerup_manager.baby_mult_accel;
            rigidbody.AddForce(Vector3.up * final_accel, ForceMode.Acceleration);
        }
        else if (!powerup_manager.HasBalloon() || current_props.Count > 0 ||
            (hit_state == BeeHitState.block || hit_state == BeeHitState.dizzy))
            rigidbody.drag = 0;
        else rigidbody.drag = velCaidaGlobo;

        // A tick reverses the local player's lateral control.
        bool flip = powerup_manager.HasTick();
        if (esRival)
        {
            // Each new input timestamp is applied once: vertical velocity comes from the
            // replicated speed and horizontal velocity from last_tilt.
            if (netPlayer.timeInput != netpos_lasttime_input && !rigidbody.isKinematic)
            {
                rigidbody.velocity = new Vector3(rigidbody.velocity.x, netPlayer.velocidad, rigidbody.velocity.z);
                rigidbody.velocity = new Vector3(netPlayer.last_tilt, rigidbody.velocity.y, rigidbody.velocity.z);
                netpos_lasttime_input = netPlayer.timeInput;
            }

            // Copied so the rival's animations lean like the remote player.
            tilt_value = netPlayer.last_tilt;
            Vector3 prediccion = new Vector3(netPlayer.last_tilt, netPlayer.velocidad, 0);
            if (netPlayer.actualizar)
            {
                // A new position sample becomes the interpolation target. Between samples, dead
                // reckoning advances it by the predicted velocity, and a linecast against layers
                // 10 and 11 stops it 0.5 units off any surface hit.
                if (netPlayer.timePos != netpos_lasttime_position)
                {
                    netpos_interp_position = netPlayer.posicion;
                    netpos_lasttime_position = netPlayer.timePos;
                }
                else if (netpos_do_prediction)
                {
                    RaycastHit hit_pred = new RaycastHit();
                    Vector3 move_amount = Time.deltaTime * prediccion;
                    if (Physics.Linecast(netpos_interp_position, netpos_interp_position + move_amount,
                        out hit_pred, (1 << 10) | (1 << 11)))
                        move_amount = (hit_pred.point + (hit_pred.normal * 0.5f)) - netpos_interp_position;
                    netpos_interp_position += move_amount;
                }

                //ESTO ES COMO CONLLEGA INTERPOLACION A DONDE ESTÁ EL RIVAL
                netpos_interp_position.x = Mathf.Clamp(netpos_interp_position.x, -4.5f, 4.5f);

                // Once the target reaches z 2499, the rival is placed there with z -3.33, made
                // kinematic, and stops taking position updates.
                if (netpos_interp_position.z >= 2499.0f)
                {
                    this.transform.position = netpos_interp_position;
                    Vector3 tmp_pos = this.transform.position;
                    tmp_pos.z = -3.33f;
                    this.transform.position = tmp_pos;
                    rigidbody.isKinematic = true;
                    netPlayer.actualizar = false;
                }
                else
                {
                    // Network z is ignored; the rival keeps its own depth.
                    netpos_interp_position.z = this.transform.position.z;
                    if (rigidbody.isKinematic)
                        rigidbody.isKinematic = false;
                    // It snaps when within netpos_margen or farther than netpos_max_interp_dist.
                    // Otherwise it moves at netpos_interp_force units per second, so a 0.5 gap
                    // with defaults closes in about 0.033 s.
                    float dist = Vector3.Distance(netpos_interp_position, this.transform.position);
                    if (!rigidbody.isKinematic && dist < netpos_margen ||
                        dist > netpos_max_interp_dist)
                    {
                        this.transform.position = netpos_interp_position;
                        netPlayer.actualizar = false;
                    }
                    else
                        this.transform.position = Vector3.MoveTowards(this.transform.position, netpos_interp_position,
                        Time.deltaTime * Mathf.Max(netpos_interp_force));
                }
            }

            // The local bee is found lazily by the object name "Player".
            if (!localPlayer)
            {
                GameObject go = GameObject.Find("Player");
                if (go)
                    localPlayer = (Player)go.GetComponent(typeof(Player));
            }

            // A rival more than one zone away from the local bee is teleported to its replicated
            // position instead of interpolated.
            if (!bonus && localPlayer && Mathf.Abs(netPlayer.zonaActual - localPlayer.zonaActualNormal) > 1)
            {
                if (!rigidbody.isKinematic)
                {
                    rigidbody.velocity = new Vector3(rigidbody.velocity.x, netPlayer.velocidad, rigidbody.velocity.z);
                    rigidbody.velocity = new Vector3(netPlayer.last_tilt, rigidbody.velocity.y, rigidbody.velocity.z);
                }
                transform.position = netPlayer.posicion;
            }


        }
        else
        {
            
            // The impulse is the target lateral velocity minus the current one: tilt 1.8 against
            // vx 1.0 gives 0.8.
            final_accel = tilt_value * (flip ? -1 : 1) - rigidbody.velocity.x;
            // After an impact, lateral control recovers from 5% to 50% over the impact time.
            if (IsImpacted()) final_accel *= Mathf.Lerp(0.05f, 0.5f, (Time.time - last_impact_time) / impact_time);
            // Wind, a recent prop or a honey trap cut lateral control to 5%.
            if ((current_wind && current_wind.IsActive()) || (old_props.Count > 0 || (IsHoneyTrap() as Honey) != null)) final_accel *= 0.05f;
            // Next to a wall, force is applied only when its sign matches the side recorded by
            // OnCollisionStay.
            if (Mathf.Abs(final_accel) > 0)
                if( lateral_wall_collision == 0 || Mathf.Sign( lateral_wall_collision ) == Mathf.Sign( final_accel ) )
                    rigidbody.AddForce(Vector3.right * final_accel, ForceMode.Impulse);
        }
        // Cleared every step; OnCollisionStay sets it again while wall contact lasts.
        lateral_wall_collision = 0;

        // Wind acceleration is added only while vertical speed is below max_velo_extra ×
        // speed_obj.
        if (current_wind) //HOT PATCH IGUAL, el viento me mea constantemente
            if (rigidbody.velocity.y < max_velo_extra * speed_obj)
                rigidbody.AddForce(current_wind.GetCurrentWind(), ForceMode.Acceleration);

        // FISICAS CURRENT PROPS
        ArrayList props_to_remove = new ArrayList();
        // Destroyed props are skipped, and a kinematic bee is never captured.
        foreach (GameObject prop in current_props)
        {
            if (prop != null && !rigidbody.isKinematic)
            {

                Vector3 wind_point_1 = prop.transform.position;
                Vector3 wind_point_2 = prop.transform.position + prop.transform.up;
                Vector3 final_vec = transform.position;

                // d is the 2D cross product of the prop's up axis and the vector to the bee, i.e.
                // the signed perpendicular distance from the prop's axis.
                float d = (wind_point_2.x - wind_point_1.x) * (final_vec.y - wind_point_1.y) - (wind_point_2.y - wind_point_1.y) * (final_vec.x - wind_point_1.x);

                if (Mathf.Abs(d) < prop_min_dist)
                {
                    // Collisions between layers 8 and 14 are switched off during capture;
                    // EnterProp switches them back on after the last prop.
                    Physics.IgnoreLayerCollision(8, 14, true);
                    rigidbody.velocity = Vector3.zero; 


                    // Velocity is zeroed and the bee slides along the prop's right axis by d
                    // toward its center line.
                    transform.position = Vector3.MoveTowards(transform.position, transform.position + prop.transform.right * d, Time.fixedDeltaTime * prop_atraction_strenght);
                    
                    // Once centered within 0.01, the bee is launched with 0.155 times the prop's
                    // current vector and the prop is queued for removal.
                    if (Mathf.Abs(d) < 0.01f)
                    {
                        rigidbody.AddForce(((Prop)prop.GetComponent(typeof(Prop))).GetCurrentProp() * 0.155f, ForceMode.VelocityChange);
                        //Manera estúpida de borrar el prop
                        props_to_remove.Add(prop);
                    }
                }
            }
        }
        //Manera MUY MUY estúpida 
        foreach (GameObject property in props_to_remove)
        {
            // Removal happens after the loop because an ArrayList cannot change while a foreach is
            // enumerating it.
            current_props.Remove(property);
        }


        // GARBAGE COLLECTORS
        for (int i = old_props.Count - 1; i >= 0; i--) if (old_props[i] == null) old_props.RemoveAt(i);
        for (int i = current_props.Count - 1; i >= 0; i--) if (current_props[i] == null) current_props.RemoveAt(i);

        // FISICAS HONEY DE MOMENTO, STICKY TAMBIEN
        if (!powerup_manager.IsInvencible() && (IsHoneyTrap() as Honey) != null)
            rigidbody.AddForce(-rigidbody.velocity * honey_trap.drag_strength, ForceMode.Acceleration);

        // CONTROL VELOCIDAD MAXIMA
        if (!rigidbody.isKinematic)
        {
            // Vertical cap: max_velo_prop × max_speed after a prop, else max_velo_extra ×
            // speed_obj, e.g. 2 × 15 = 30.
            float max_velo_ver = old_props.Count > 0 ? max_velo_prop * max_speed : max_velo_extra * speed_obj;
            if (rigidbody.velocity.y > max_velo_ver) rigidbody.velocity = new Vector3(rigidbody.velocity.x, max_velo_ver, rigidbody.velocity.z);
            max_velo_ver = (old_props.Count > 0 ? max_velo_prop_lateral : 2000) * max_speed_lateral;
            // The lateral cap is enforced only while a prop is still recorded.
            if (old_props.Count > 0)
                if (Mathf.Abs(rigidbody.velocity.x) > max_velo_ver)
                    rigidbody.velocity = new Vector3(Mathf.Clamp(rigidbody.velocity.x, -max_velo_ver, max_velo_ver), rigidbody.velocity.y, rigidbody.velocity.z);
        }

        actual_speed = rigidbody.velocity;
    }

    //----------------------------------------------------
 
    public float hit_wall_block_time = 0.25f;
    /// <summary>
    /// The length of the dizzy and reduced-control window after a hit; cake and baby substitute
    /// their own lengths.
    /// </summary>
    public float impact_time = 1.0f;
    /// <summary>
    /// Far in the past so the bee does not start impacted.
    /// </summary>
    private float last_impact_time = -100;
    /// <summary>
    /// -1, 0 or 1: the sign of the x component of the current wall contact normal.
    /// </summary>
    private float lateral_wall_collision = 0;
    /// <summary>
    /// When both cake and baby are active, the baby's impact time wins because it is assigned last.
    /// </summary>
    public bool IsImpacted()
    {
        float impact_time_mod = impact_time;
        if (powerup_manager.HasCake()) impact_time_mod = powerup_manager.cake_impact_time;
        if (powerup_manager.HasBaby()) impact_time_mod = powerup_manager.baby_impact_time;
        return Time.time - last_impact_time < impact_time_mod;
    }

    /// <summary>
    /// Ignored during bonus, and while invincible unless the enemy is tagged Bumper. A bubble
    /// absorbs the hit: no impact timer, the bubble is removed, and the impulse drops to a third
    /// while HasBubble still reports true.
    /// </summary>
    public void AddImpact(Vector3 reaction, GameObject enemy)
    {
        if ((powerup_manager.IsInvencible() &&
            !enemy.CompareTag("Bumper")) || bonus)
            return;
        
        if (!powerup_manager.HasBubble()) last_impact_time = Time.time;
        else StartCoroutine(powerup_manager.DeactivateBubble());
        rigidbody.AddForce(reaction * (!powerup_manager.HasBubble() ? 1.0f : 0.33f), ForceMode.Impulse);
    }

    public void OnCollisionEnter(Collision colision)
    {
        // Uses the first contact's other collider, or the collision's object when there are no
        // contacts.
        GameObject collided_gameobject = colision.contacts.Length <= 0 ? colision.gameObject : colision.contacts[0].otherCollider.gameObject;
        // An Enemigo halves energy and Pinchos empty it, unless the bee is invincible or in a
        // bubble.
        if (collided_gameobject.CompareTag("Enemigo") && !powerup_manager.IsInvencible() && !powerup_manager.HasBubble())
        {
            energia_actual *= 0.5f;
            PlaySound(player_sounds[1], transform);
        }

		if (collided_gameobject.CompareTag ("Pinchos") && !powerup_manager.IsInvencible() && !powerup_manager.HasBubble()) {
			energia_actual = 0;
			PlaySound( player_sounds[8], transform );
		}

        // The other bee, if the collided object carries a Player.
        Player player_jugador = (Player)colision.gameObject.GetComponent(typeof(Player));
        
        //¡¡INVENCIBLE!!
        if (powerup_manager.IsInvencible())
        {
            // The push goes away from the contact, with any upward part reduced to 0.05 before
            // normalizing, so victims are pushed mostly sideways.
            Vector3 reaction = -colision.contacts[0].normal;
            if (reaction.y > 0) reaction.y = 0.05f;
            reaction = reaction.normalized;
                            
            // Another Player also loses half its energy; an IAEnemiga only receives the impact.
            if (player_jugador)
            {
                player_jugador.AddImpact(reaction * powerup_manager.honey_impact_strength, gameObject);
                player_jugador.SetEnergy(player_jugador.GetEnergy() * 0.5f);
                PlaySound(player_sounds[1], transform);
            }
            else if ((IAEnemiga)colision.gameObject.GetComponent(typeof(IAEnemiga)))
            {
                ((IAEnemiga)colision.gameObject.GetComponent(typeof(IAEnemiga))).AddImpact(reaction * powerup_manager.honey_impact_strength, gameObject, true);
                PlaySound(player_sounds[1], transform);
            }
        }
        
        // For a bee not walking, a normal over 0.7 upward counts as landing, and one under 0.7
        // along x as a blocking hit. Steep side contacts produce neither.
        if ((collided_gameobject.CompareTag("Plataforma") || collided_gameobject.CompareTag("Plataforma Solida") ||
            collided_gameobject.CompareTag("Bloque")) &&
            bee_state != BeeState.walk)
            if (Vector3.Dot(colision.contacts[0].normal, Vector3.up) > 0.7f)
            {
                PlaySound(object_sounds[10], transform);
                CambiarAccion("Golpe Plataforma");
            }
            else if (Mathf.Abs(Vector3.Dot(colision.contacts[0].normal, Vector3.right)) < 0.7f)
            {
                PlaySound(hitwall_sounds[UnityEngine.Random.Range(0, hitwall_sounds.Length)], transform);
                CambiarAccion("Golpe Plataforma Solida");
            }
    }
    
    /// <summary>
    /// Standing on a surface whose normal is within the collider's own up direction (dot ≥ 0.75)
    /// makes the bee walk.
    /// </summary>
    public void OnCollisionStay(Collision colision)
    {
        if (colision.contacts.Length > 0)
            if (colision.gameObject.CompareTag("Plataforma") || colision.gameObject.CompareTag("Plataforma Solida") || colision.gameObject.CompareTag("Bloque"))
            {
                Vector3 up = colision.contacts[0].thisCollider.transform.rotation * Vector3.up;
                if (Vector3.Dot(colision.contacts[0].normal, up) >= 0.75f)
                {
                    // Each frame on a platform pushes last_impact_time back by impact_time, so
                    // landing ends the impact window.
                    last_impact_time -= impact_time;
                    CambiarAccion("Plataforma");
                }
                {
                    // Records the side of a near-vertical wall (|dot| ≥ 0.75) for FixedUpdate;
                    // otherwise 0.
                    float lateral_collision = Vector3.Dot(colision.contacts[0].normal, Vector3.right);
                    lateral_wall_collision = Mathf.Abs(lateral_collision) < 0.75f ? 0 :
                        Mathf.Sign(lateral_collision);
                }
            }
    }

    public void OnCollisionExit(Collision colision)
    {
        // Leaving any platform-type object switches to fall, even if another contact remains.
        if (colision.gameObject.CompareTag("Plataforma") || colision.gameObject.CompareTag("Plataforma Solida") || colision.gameObject.CompareTag("Bloque"))
            CambiarAccion("Cayendo");
    }

    public void OnTriggerExit(Collider colision)
    {
        // Leaving the current challenge furniture resets its contact timer.
        if (colision.transform.parent != null && colision.transform.parent.CompareTag("Mueble"))
        {
            CargaInicial cargaInicial = (CargaInicial)Camera.main.GetComponent(typeof(CargaInicial));
            if (cargaInicial.ObtenerChallengeGo() &&
                ((InfoMueble)(colision.transform.parent.GetComponent(typeof(InfoMueble)))).idMueble == cargaInicial.idMuebleActual)
                tiempoColision = 0;
        }
        // Leaving wind stops its loop; a prop left here leaves current_props but stays in
        // old_props until EnterProp's wait ends.
        if (colision.CompareTag("Wind"))
        {
            StopLoopedSound(object_sounds[25]);
            ExitWind();
        }
        else if (colision.CompareTag("Prop"))
        {
            ExitProp(colision.gameObject);
        }
    }

    /// <summary>
    /// Closes the level-up popup.
    /// </summary>
    public void ContinueLevelUp()
    {
        Destroy(GameObject.Find("LevelUpNotificationPopup"));
        wait_notification = false;
    }

    /// <summary>
    /// Staying inside the current challenge furniture accumulates time and reports progress as a
    /// percentage. With tiempoColisionMueble 1, 0.5 s reports 50.
    /// </summary>
    public void OnTriggerStay(Collider colision)
    {
        if (colision.transform.parent != null && colision.transform.parent.CompareTag("Mueble"))
        {
            CargaInicial cargaInicial = (CargaInicial)Camera.main.GetComponent(typeof(CargaInicial));
            if (cargaInicial.ObtenerChallengeGo() &&
                ((InfoMueble)(colision.transform.parent.GetComponent(typeof(InfoMueble)))).idMueble == cargaInicial.idMuebleActual)
            {
                tiempoColision += Time.deltaTime;

                float progreso = (tiempoColision / tiempoColisionMueble) * 100;
                cargaInicial.RadarMueble(progreso);

                // When the time is reached, a sound plays, the next search starts and the timer
                // restarts.
                if (tiempoColision >= tiempoColisionMueble)
                {
                    PlaySound(object_sounds[18], transform);
                    StartCoroutine(cargaInicial.BuscarMueble());

                    tiempoColision = 0;
                }
            }
        }
    }

    private bool wait_notification = false;
    /// <summary>
    /// Seconds of contact needed to complete a furniture search.
    /// </summary>
    public float tiempoColisionMueble = 1;
    private float tiempoColision = 0;

    /// <summary>
    /// Upward impulse given on picking up a flower, plus a sideways push equal to tilt_value.
    /// </summary>
    public float impulso_flor = 2.0f;
    private Puntuacion ui_score;

    /// <summary>
    /// Runs as a coroutine so a level-up can pause the game and wait for its notification.
    /// </summary>
    public IEnumerator OnTriggerEnter(Collider colision)
    {
        // Touching "suelo" while not kinematic and with no popup open triggers the Exit button's
        // entrar routine.
        if (colision.name == "suelo" && !rigidbody.isKinematic &&
            !GameObject.Find("NotificationPopup"))
            StartCoroutine(((Button)GameObject.Find("Exit").GetComponent("Button")).entrar());
        if (colision.CompareTag("Zona"))
        {
            // The zone number is the name after its five-character prefix, so "Zona 12" gives 12;
            // a name without a number there throws a FormatException.
            int numeroZona = System.Int32.Parse(colision.name.Substring(5));
            if (zonaActualNormal != numeroZona)
            {
                // Normal mode switches zones. Infinite mode creates a new zone for zone numbers 2
                // and up and disables that trigger so it fires once.
                if (!modo_infinito)
                    ZonaActual(numeroZona);
                else
                    if (numeroZona + 1 > 2)
                    {
                        StartCoroutine(CrearNuevaZona(numeroZona));
                        ((BoxCollider)(colision.GetComponent(typeof(BoxCollider)))).enabled = false;
                    }
            }
        }
        if (colision.CompareTag("Wind"))
        {
            PlaySound(object_sounds[25], transform, true, 1);
            EnterWind(colision.gameObject);
        }
        if (colision.CompareTag("Prop"))
        {
            // Sets the impact time into the future by the prop's attraction time, so IsImpacted
            // stays true for that long plus impact_time.
            last_impact_time = Time.time + ((Prop)colision.GetComponent(typeof(Prop))).prop_attraction_time;
            StartCoroutine(EnterProp(colision.gameObject));
            PlaySound(object_sounds[21], transform);
        }
        // The web sound plays unless this bee created the web; webs without a Creador are
        // destroyed on contact.
        if (colision.CompareTag("SpiderWeb") && !powerup_manager.HasGhost())
        {
            Creador creadorComponent = colision.GetComponent("Creador") as Creador;
            if (creadorComponent != null && creadorComponent.ObtenerNombre() != this.gameObject.name)
                PlaySound(player_sounds[9], transform);
            if (creadorComponent == null)
            {
                PlaySound(player_sounds[9], transform);
                Destroy(colision.gameObject);
            }
        }

        // Pickups and rewards apply only to the local bee.
        if (!esRival)
        {
            // A white flower refills energy to the maximum and bounces the bee.
            if (colision.name == "Flor Blanca" || colision.name == "Flor Blanca(Clone)")
            {
                if (Application.loadedLevelName == "Nivel-Tutorial" && primeraFlorBlanca)
                {
                    primeraFlorBlanca = false;
                    ((Yayo)GameObject.Find("Yayo").GetComponent("Yayo")).MostrarMensajeFullEnergy();
                }
                energia_actual = GetMaxEnergy();
                Destroy(colision.gameObject);
                PlaySound(object_sounds[16], transform);
                rigidbody.AddForce(Vector3.up * impulso_flor + Vector3.right * tilt_value, ForceMode.Impulse);
            }
            if (colision.name == "Flor Roja" || colision.name == "Flor Roja(Clone)")
                if (Application.loadedLevelName == "Nivel-Tutorial" && primeraFlorRoja)
                {
                    primeraFlorRoja = false;
                    ((Yayo)GameObject.Find("Yayo").GetComponent("Yayo")).MostrarMensajeTurbo();
                }
            if (colision.name == "Flor Azul") //SpeedUp
            {
                // Blue flowers count up to the user's blue_flower_lvl; extra flowers are still
                // consumed but add no speed.
                if (num_blue_flowers < info.usuario.blue_flower_lvl)
                {
                    PlayerLeftDisplay ldsp = ((PlayerLeftDisplay)GameObject.Find("PlayerLeftDisplay").GetComponent("PlayerLeftDisplay"));
                    // The display is given the count before the increment.
                    ldsp.SumarFlorAzul(num_blue_flowers);
                    num_blue_flowers++;
                    // The prefab's own renderer is hidden before cloning, so the copies start
                    // hidden too.
                    bigSpeedUp.renderer.enabled = false;
                    GameObject speedUpArriba = (GameObject)Instantiate(bigSpeedUp);
                    speedUpArriba.transform.parent = Camera.main.transform;
                    speedUpArriba.transform.localPosition = new Vector3(0, Camera.mainCamera.orthographicSize - 3.5f, 3);
                    GameObject speedUpAbajo = (GameObject)Instantiate(smallSpeedUp);
                    speedUpAbajo.transform.parent = Camera.main.transform;
                    speedUpAbajo.transform.localPosition = new Vector3(4, -Camera.mainCamera.orthographicSize + 1.25f, 7);
                    speedUpAbajo.name = "Speed-Energy-Up";
                }
                Destroy(colision.gameObject);
                PlaySound(object_sounds[17], transform);
                rigidbody.AddForce(Vector3.up * impulso_flor + Vector3.right * tilt_value, ForceMode.Impulse);
            }
            if (colision.name == "Flor Amarilla") //EnergyUp
            {
                // Yellow flowers raise the energy ceiling up to both the UI's energy_levels and
                // the user's yellow_flower_lvl, then refill energy in any case.
                if (extra_energia < ((UIGameBar)GameObject.Find("UI").GetComponent("UIGameBar")).energy_levels
                    && extra_energia < info.usuario.yellow_flower_lvl)
                {
                    extra_energia++;
                    GameObject energyUp = (GameObject)Instantiate(smallSpeedUp);
                    energyUp.transform.parent = Camera.main.transform;
                    energyUp.transform.localPosition = new Vector3(-2.75f, Camera.mainCamera.orthographicSize - 0.66f, 0.5f);
                }
                AddEnergy(100);
                Destroy(colision.gameObject);
                PlaySound(object_sounds[2], transform);
                rigidbody.AddForce(Vector3.up * impulso_flor + Vector3.right * tilt_value, ForceMode.Impulse);
            }
            // Coins mark the profile for saving through guardar.
            if (colision.gameObject.CompareTag("Moneda"))
            {
                info.usuario.coins = info.usuario.coins + 1;
                info.usuario.guardar = "OK";
                PlaySound(object_sounds[5], transform);
            }
            else if (colision.gameObject.CompareTag("Corazon"))
            {
                PlaySound(object_sounds[6], transform);
                // A heart is added only below maxHearts.
                if (info.usuario.hearts < info.usuario.maxHearts)
                    info.usuario.AddHearts(1);
            }
            else if (colision.gameObject.CompareTag("Diamante"))
                PlaySound(object_sounds[7], transform);
            else if (colision.gameObject.name == "BeeLetter")
            {
                PlaySound(info.sonidos_menu[7], transform);
                ((PlayerLeftDisplay)GameObject.Find("PlayerLeftDisplay").GetComponent(typeof(PlayerLeftDisplay))).ShowBeeLetters();
            }

            Item item = (Item)colision.gameObject.GetComponent(typeof(Item));
            if (item)
            {
                // In race scenes an Item adds its points to the score; in DulceHogar its points
                // become experience.
                if (Application.loadedLevelName != "DulceHogar")
                {
                    ui_score.SumarPuntuacion(item.puntos);

                    // Above the camera's posGoal, diamonds of the colour named by the current
                    // mission complete it.
                    Camara camara = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
                    if (camara)
                        if (transform.position.y > camara.posGoal && info.mision_actual != null)
                            if (colision.gameObject.name == "Diamante Lila(Clone)" && info.mision_actual.mission_objective == MissionObjectivesEnum.morados_en_bonus ||
                                colision.gameObject.name == "Diamante Rojo(Clone)" && info.mision_actual.mission_objective == MissionObjectivesEnum.rojos_en_bonus ||
                                colision.gameObject.name == "Diamante Amarillo(Clone)" && info.mision_actual.mission_objective == MissionObjectivesEnum.amarillos_en_bonus)
                                info.ObjetivoMisionConseguido();
                }
                else
                {
                    info.usuario.xp = info.usuario.xp + item.puntos;
                    // At most one level per pickup: with 100 needed, 90 xp plus a 30-point item
                    // gives 120, which becomes 20 xp and the next level.
                    if (info.usuario.xp > Usuario.GetXPForLevel(info.usuario.level))
                    {
                        info.usuario.xp = info.usuario.xp - Usuario.GetXPForLevel(info.usuario.level);
                        info.usuario.level = info.usuario.level + 1;
                        // The level never exceeds 99.
                        if (info.usuario.level > 99)
                            info.usuario.level = 99;
                        // Time is frozen and the bee made kinematic while the level-up
                        // notification runs, then both are restored.
                        Time.timeScale = 0;
                        rigidbody.isKinematic = true;
                        yield return StartCoroutine(new LocalInfo.NotifyLevelUpGenerator(info).GetEnumerator());
                        Time.timeScale = 1.0f;
                        rigidbody.isKinematic = false;
                    }
                }
            }
        }
    }

    public void incHitBumpers()
    {
        info.usuario.UpdateHitBumpers();
    }

    /// <summary>
    /// Stops all three effects without clearing the particles already emitted.
    /// </summary>
    public void StopTrailFX()
    {
        StopNormalTrailFX(false);
        StopSmokeTrailFX(false);
        StopTurboTrailFX(false);
    }

    /// <summary>
    /// Stops the custom trail's particle systems. Particles are cleared when forced, or for systems
    /// emitting one particle per second or fewer.
    /// </summary>
    public void StopNormalTrailFX(bool force_clear)
    {
        if (trail_obj && trail_fx != null)
        {
            foreach (ParticleSystem element in trail_fx)
            {
                if (element.isPlaying)
                {
                    element.Stop();
                    if (element.emissionRate <= 1 || force_clear)
                        element.Clear();
                }
            }

            trail_active = false;
        }
    }

    /// <summary>
    /// The smoke and turbo stops below work the same way but clear only when forced.
    /// </summary>
    public void StopSmokeTrailFX(bool force_clear)
    {
        if (smoke_obj)
        {
            Component[] components = smoke_obj.GetComponentsInChildren(typeof(ParticleSystem));
            foreach (ParticleSystem element in components)
            {
                if (element.isPlaying)
                {
                    element.Stop();
                    if (force_clear) element.Clear();
                }
            }

            smoke_active = false;
        }

    }

    public void StopTurboTrailFX(bool force_clear)
    {
        if (turbo_obj)
        {
            Component[] components = turbo_obj.GetComponentsInChildren(typeof(ParticleSystem));
            foreach (ParticleSystem element in components)
            {
                if (element.isPlaying)
                {
                    element.Stop();
                    if (force_clear) element.Clear();
                }
            }

            turbo_active = false;
        }
    }

    /// <summary>
    /// The three effect objects are created by LoadTrails and switched by UpdateTrail.
    /// </summary>
    GameObject trail_obj, smoke_obj, turbo_obj;
    ParticleSystem[] trail_fx;
    /// <summary>
    /// These flags make UpdateTrail call Play once per activation instead of every frame.
    /// </summary>
    bool trail_active, smoke_active, turbo_active;

    public String player_trail = String.Empty;
    private bool loading_trails;
    /// <summary>
    /// Loads the custom trail and the basic smoke and turbo trails, at most one load at a time.
    /// info.last_cached_trail_asset holds each bundle after GetRequestedTrailAsset finishes.
    /// </summary>
    public IEnumerator LoadTrails()
    {
        if (loading_trails)
            yield break;
        loading_trails = true;

        // The custom trail is reloaded only when missing or when the name has changed.
        if (!trail_obj || trail_obj.name != player_trail)
        {
            Destroy(trail_obj);

            yield return StartCoroutine(info.GetRequestedTrailAsset(player_trail));
            AssetBundle trail_asset = info.last_cached_trail_asset;
            GameObject obj = (GameObject)trail_asset.Load(player_trail, typeof(GameObject));

            if (obj)
            {
                trail_obj = (GameObject)Instantiate(obj);
                trail_obj.name = player_trail;
                trail_obj.transform.parent = transform;
                trail_obj.transform.localPosition = new Vector3(0, -0.33f, 0.001f);

                Component[] components = trail_obj.GetComponentsInChildren(typeof(ParticleSystem));

                if (components.Length > 0)
                {
                    trail_fx = new ParticleSystem[components.Length];
                    // Each particle system is stored and cleared as it is collected.
                    for (int i = 0; i < components.Length; trail_fx[i].Clear(), i++)
                        trail_fx[i] = (ParticleSystem)components[i];
                }
            }

            // Unload(false) frees the bundle while keeping the instantiated trail alive.
            info.last_cached_trail_asset.Unload(false);
            info.last_cached_trail_asset = null;

            // Every effect starts stopped and cleared; UpdateTrail decides which to play.
            StopNormalTrailFX(true);
        }

        // Smoke and turbo load once and are kept for the bee's lifetime.
        if (!smoke_obj)
        {
            yield return StartCoroutine(info.GetRequestedTrailAsset("trail_basic_smoke"));
            AssetBundle trail_asset = info.last_cached_trail_asset;
            GameObject obj = (GameObject)trail_asset.Load("trail_basic_smoke", typeof(GameObject));
            if (obj)
                smoke_obj = (GameObject)Instantiate(obj);

            info.last_cached_trail_asset = null;

            smoke_obj.name = "SmokeTrailFX";
            smoke_obj.transform.parent = transform;
            smoke_obj.transform.localPosition = new Vector3(0, -0.33f, 0.001f);

            StopSmokeTrailFX(true);
        }

        if (!turbo_obj)
        {
            yield return StartCoroutine(info.GetRequestedTrailAsset("trail_basic_turbo"));
            AssetBundle trail_asset = info.last_cached_trail_asset;
            GameObject obj = (GameObject)trail_asset.Load("trail_basic_turbo", typeof(GameObject));
            if (obj)
                turbo_obj = (GameObject)Instantiate(obj);
            info.last_cached_trail_asset = null;

            turbo_obj.name = "TurboTrailFX";
            turbo_obj.transform.parent = transform;
            turbo_obj.transform.localPosition = new Vector3(0, -0.33f, 0.001f);

            StopTurboTrailFX(true);
        }

        loading_trails = false;
    }

    /// <summary>
    /// Picks one effect while flying: smoke at 0.1 energy or less, the turbo trail with turbo, the
    /// normal trail otherwise; anything else stops them all. It does nothing until all three
    /// objects exist.
    /// </summary>
    public void UpdateTrail()
    {
        if (player_trail == String.Empty)
            player_trail = "trail_basic_fire";
        if (!trail_obj || !smoke_obj || !turbo_obj) return;
        
        if (bee_state != BeeState.fly)
            StopTrailFX();
        else
        {
            if (energia_actual <= 0.1f)
            {
                StopNormalTrailFX(false);
                StopTurboTrailFX(false);
                if (smoke_obj)
                {
                    Component[] components = smoke_obj.GetComponentsInChildren(typeof(ParticleSystem));
                    foreach (ParticleSystem element in components)
                    {
                        if (!smoke_active)
                            element.Play();
                    }
                    smoke_active = true;
                }
            }
            else if (!powerup_manager.HasTurbo())
            {
                StopTurboTrailFX(false);
                StopSmokeTrailFX(false);
                if (trail_fx != null)
                {
                    foreach (ParticleSystem element in trail_fx)
                        if (!trail_active)
                            element.Play();
                    trail_active = true;
                }
            }
            else
            {
                StopNormalTrailFX(false);
                StopSmokeTrailFX(false);
                if (turbo_obj)
                {
                    Component[] components = turbo_obj.GetComponentsInChildren(typeof(ParticleSystem));
                    foreach (ParticleSystem element in components)
                    {
                        if (!turbo_active)
                            element.Play();
                    }
                    turbo_active = true;
                }
            }
        }
    }

    public GameObject GetTurboTrail()
    {
        return turbo_obj;
    }

    /// <summary>
    /// A kinematic walking bee ignores every action. Hit actions set only hit_state, the others
    /// only bee_state, and unknown strings do nothing.
    /// </summary>
    public void CambiarAccion(string opcion)
    {
        BeeState tmp = bee_state;
        if (this.rigidbody.isKinematic && tmp == BeeState.walk)
            return;

        if (opcion == "Golpe Plataforma")
        {
            hit_state = BeeHitState.land;
        }
        else if (opcion == "Golpe Plataforma Solida")
        {
            hit_state = BeeHitState.block;
        }
        else if (opcion == "Plataforma")
            bee_state = BeeState.walk;
        else if (opcion == "Cayendo")
            bee_state = BeeState.fall;
        else if (opcion == "Volando")
            bee_state = BeeState.fly;
    }

    /// <summary>
    /// Number of the last zone entered; rivals compare their own zone with it to decide on a hard
    /// teleport.
    /// </summary>
    public int zonaActualNormal;

    /// <summary>
    /// Rivals only record the number. The local bee cleans every zone two or more below the current
    /// one, then activates the current and next zones: entering zone 5 scans zones 3 down to 0 and
    /// activates 5 and 6.
    /// </summary>
    public void ZonaActual(int numero)
    {
        this.zonaActualNormal = numero;
		if( !esRival )
		{
	        int child;

	        for (int i = numero - 2; i >= 0; i--)
	        {
                // A destroyed zone tests false and is skipped.
                if (zonas[i])
                {
                    child = zonas[i].transform.childCount - 1;

                    while (child >= 0)
                    {
                        bool check_childs = false;
                        Transform trs = zonas[i].transform.GetChild(child);
                        // A child is removed only when it, and every one of its own children,
                        // lacks a renderer or is off-screen.
                        check_childs = !trs.renderer || !trs.renderer.isVisible;

                        for (var child_i = trs.childCount - 1; child_i >= 0; child_i--)
                        {
                            Transform child_trs = trs.GetChild(child_i);
                            check_childs = check_childs ? !child_trs.renderer || !child_trs.renderer.isVisible : false;
                        }

                        if (check_childs)
                            UnityEngine.Object.Destroy(trs.gameObject);

                        child--;
                    }

                    // A zone left with no children is destroyed too.
                    if (zonas[i].transform.childCount <= 0)
                        UnityEngine.Object.Destroy(zonas[i]);
                }
	        }

	        if (!zonas[numero].activeInHierarchy)
	        {
                LocalInfo.MutantSetActiveRecursively(zonas[numero], true);
	        }

	        if (numero + 1 < zonas.Length)
			{
				LocalInfo.MutantSetActiveRecursively(zonas[numero + 1], true);
			}
		}
    }

    public BeeState ObtenerAccion()
    {
        return bee_state;
    }

    public int GetMonedas()
    {
        return info.usuario.coins;
    }

    public void AddMoneda(int val)
    {
        info.usuario.coins += val;
    }

    public int GetCorazones()
    {
        return info.usuario.hearts;
    }

    public void AddCorazones(int val)
    {
        info.usuario.AddHearts(val);
    }

    public int GetFloresAzules()
    {
        return num_blue_flowers;
    }

    private bool muertoCaliente;
    private bool bonus;
    /// <summary>
    /// Once set, Update stops clamping x and calls FinalGoal when the bee passes |x| &gt; 7.
    /// </summary>
    public bool finCarrera;
    /// <summary>
    /// Bonus steering direction: +1 if the race ended with the bee left of center, -1 otherwise;
    /// chosen once.
    /// </summary>
    private int dir_finCarrera;

    public void MuertoCaliente(bool val)
    {
        muertoCaliente = val;
    }

    public bool IsInBonus()
    {
        return this.bonus;
    }

    /// <summary>
    /// Entering bonus refills energy to the maximum.
    /// </summary>
    public void Bonus()
    {
        this.bonus = true;
        SetEnergy(GetMaxEnergy());
    }

    public void FinCarrera(bool opcion)
    {
        this.finCarrera = opcion;
		if( bee_info.race_time <= 0 )
			bee_info.race_time = race_time;
        // The exit direction is chosen only on the first finishing call.
        if (opcion && dir_finCarrera == 0)
        {
            if (this.transform.position.x < 0) dir_finCarrera = 1;
            else dir_finCarrera = -1;
        }
    }

    private bool bInHoneyTrap;
    Honey honey_trap;
    /// <summary>
    /// Leaving clears the stored honey only when it is the same one, so overlapping traps do not
    /// drop each other.
    /// </summary>
    public void HoneyTrap(bool opcion, Honey newHoneyTrap)
    {
        bInHoneyTrap = opcion;
        if (bInHoneyTrap)
            honey_trap = newHoneyTrap;
        else if (newHoneyTrap == honey_trap) honey_trap = null;
    }

    public object IsHoneyTrap()
    {
        // Returns the current Honey while trapped, otherwise a boxed false; callers test with "as
        // Honey".
        return bInHoneyTrap ? honey_trap : (object)bInHoneyTrap;
    }

    Wind current_wind;

    public void EnterWind(GameObject new_wind)
    {
        current_wind = (Wind)new_wind.GetComponent("Wind");
    }

    public void ExitWind()
    {
        current_wind = null;
    }

    /// <summary>
    /// current_props are props pulling the bee now; old_props remember props touched during their
    /// attraction time, which blocks re-entry and triggers the damping and caps in FixedUpdate.
    /// </summary>
    ArrayList current_props = new ArrayList();
    ArrayList old_props = new ArrayList();

    public IEnumerator EnterProp(GameObject new_prop)
    {
        // A prop already recorded is ignored until its attraction time ends.
        if (!old_props.Contains(new_prop))
        {
            current_props.Add(new_prop);
            old_props.Add(new_prop);
            yield return new WaitForSeconds(((Prop)new_prop.GetComponent(typeof(Prop))).prop_attraction_time);
            current_props.Remove(new_prop);
            old_props.Remove(new_prop);
            for (int i = old_props.Count - 1; i >= 0; i--) if (old_props[i] == null) old_props.RemoveAt(i);
            for (int i = current_props.Count - 1; i >= 0; i--) if (current_props[i] == null) current_props.RemoveAt(i);
            // Layer 8 and 14 collisions return only after the last recorded prop expires.
            if (old_props.Count == 0) Physics.IgnoreLayerCollision(8, 14, false);
        }
    }

    public void ExitProp(GameObject old_prop)
    {
        current_props.Remove(old_prop);
    }

	private bool bRaceStarted;
    /// <summary>
    /// The displayed lean, from -2 to 2, stepped toward the input by UpdateBeeAnim.
    /// </summary>
    private int bee_direction = 0;
    private float bee_direction_last_time = 0;
    private string dir_anterior = "r";
    private bool is_blinking = false;
    /// <summary>
    /// Chance on each cycle start that a blink is shown.
    /// </summary>
    private float blink_prob = 0.2f;
    private JoystickController joystick;
    //Multiplayer NetPos
    public float netpos_margen = 0.25f;
    /// <summary>
    /// Gap beyond which a rival snaps instead of interpolating.
    /// </summary>
    public float netpos_max_interp_dist = 1;
    public float netpos_interp_force = 15;
    public bool netpos_do_prediction = true;
    private Vector3 netpos_interp_position;
    private float netpos_lasttime_position;
    private float netpos_lasttime_input;

    float jetpack_volume_target;
    /// <summary>
    /// Set while a jetpack fade runs and cleared when it reaches silence.
    /// </summary>
    bool jetpack_fading;

    /// <summary>
    /// Start of the 2-second window in which falling does not recharge energy.
    /// </summary>
    private float fly_recharge_blocked_time;

    private Player localPlayer;

    //**********************TUTORIAL**********************
    private bool primeraFlorBlanca;
    private bool primeraFlorRoja;
    private bool primerSuperHoney;

    /// <summary>
    /// Arms the one-time tutorial messages for the first white flower, red flower and super honey.
    /// </summary>
    public void Tutorial()
    {
        primeraFlorBlanca = true;
        primeraFlorRoja = true;
        primerSuperHoney = true;
    }

    public bool ObtenerSuperHoneyTutorial()
    {
        return primerSuperHoney;
    }

    public void CambiarSuperHoneyTutorial(bool opcion)
    {
        primerSuperHoney = opcion;
    }

    /// <summary>
    /// Alternates the scale between size and the original scale seven times, 0.05 s apart, starting
    /// and ending on size.
    /// </summary>
    public IEnumerator EfectoEscala(Vector3 size)
    {
        bool opcion = true;

        // A zero vector marks "no parent at start" for the restore step.
        Vector3 escala_padre = !transform.parent ? new Vector3(0, 0, 0) : transform.parent.localScale;
        Vector3 escala_actual = transform.localScale;

        for (short i = 0; i < 7; i++)
        {
            if (opcion)
            {
                // With a parent, size is divided by the parent's scale so the world size matches,
                // and z is set to 2.
                if (transform.parent) transform.localScale = new Vector3(size.x / transform.parent.localScale.x,
                    size.y / transform.parent.localScale.y, 2);
                else transform.localScale = size;
                opcion = false;
            }
            else
            {
                // The original scale is restored when the parent situation matches the start. If
                // the parent was removed since, it is multiplied by the old parent scale; if a
                // parent was added, nothing changes.
                if ((transform.parent && escala_padre.x != 0) || (!transform.parent && escala_padre.x == 0))
                    transform.localScale = escala_actual;
                else if (!transform.parent && escala_padre.x != 0 && escala_padre.y != 0) 
                    transform.localScale = new Vector3(escala_actual.x * escala_padre.x, 
                        escala_actual.y * escala_padre.y, 2);
                opcion = true;
            }

            yield return new WaitForSeconds(0.05f);
        }
    }
    //****************************************************

	public bool ghost_mode = false;
    public float ghost_feedback_duration = 0.0f;
    private bool control_ghost = false;
    /// <summary>
    /// Any change of ghost mode starts a 2-second alpha flicker in Update.
    /// </summary>
    public void GhostMode(bool opcion)
    {
        ghost_mode = opcion;
        control_ghost = true;
        ghost_feedback_duration = 2.0f;
    }

    public bool GetGhostMode()
    {
        return ghost_mode;
    }

    //MODO INFINITO
    public int startMediumZone = 0;
    public int startHardZone = 0;
    private short zona_anterior = 0;
    /// <summary>
    /// Takes every child of "Rivales", makes its collider solid and visible, and parks it 40 units
    /// below the bee.
    /// </summary>
    public void ModoInfinito()
    {
        modo_infinito = true;
        GameObject rivalsObj = GameObject.Find("Rivales");
        rivales = new GameObject[rivalsObj.transform.childCount];
        for (short i = 0; i < rivalsObj.transform.childCount; i++)
        {
            rivales[i] = rivalsObj.transform.GetChild(i).gameObject;
            ((CapsuleCollider)(rivales[i].GetComponent(typeof(CapsuleCollider)))).isTrigger = false;
            rivales[i].transform.position = new Vector3(rivales[i].transform.position.x, transform.position.y - 40, rivales[i].transform.position.z);
            rivales[i].renderer.enabled = true;
        }
    }

    public GameObject[] rivales;

    private GameObject zonas_container;
    /// <summary>
    /// Recycles rivals and zones around the bee and adds a new random zone when the bee nears the
    /// last one created.
    /// </summary>
    public IEnumerator CrearNuevaZona(int nZona)
    {
		if( !esRival )
		{
	        for (short i = 0; i < rivales.Length; i++)
	        {
	            // Rivals more than 10 units above are made visible and solid; those more than 10
	            // below are moved 20 above the bee and given points again.
	            if (rivales[i].transform.position.y > this.transform.position.y + 10)
	            {
	                if (!rivales[i].renderer.enabled)
	                    rivales[i].renderer.enabled = true;
	                if (((CapsuleCollider)(rivales[i].GetComponent(typeof(CapsuleCollider)))).isTrigger)
	                    ((CapsuleCollider)(rivales[i].GetComponent(typeof(CapsuleCollider)))).isTrigger = false;
	            }
	            else if (rivales[i].transform.position.y < this.transform.position.y - 10)
	            {
	                if (!rivales[i].renderer.enabled)
	                    rivales[i].renderer.enabled = true;
	                if (((CapsuleCollider)(rivales[i].GetComponent(typeof(CapsuleCollider)))).isTrigger)
	                    ((CapsuleCollider)(rivales[i].GetComponent(typeof(CapsuleCollider)))).isTrigger = false;
	                Vector3 pos = rivales[i].transform.position;
	                pos.y = transform.position.y + 20;
	                rivales[i].transform.position = pos;
	                ((IAEnemiga)(rivales[i].GetComponent("IAEnemiga"))).SetPuntosModoInfinito(true);
	            }
	        }

            foreach (Transform zona in zonas_container.transform)
            {
                if (zona.position.y <= this.transform.position.y)
                {
                    // Old zones are cleaned only when this object is not itself named pool_obj and
                    // its parent is.
                    if (transform.name != "pool_obj" && this.transform.parent && this.transform.parent.name == "pool_obj")
                    {
                        int child = zona.transform.childCount - 1;
                        while (child >= 0)
                        {
                            bool check_childs = false;
                            Transform trs = zona.GetChild(child);
                            check_childs = !trs.renderer || !trs.renderer.isVisible;

                            for (var child_i = trs.childCount - 1; child_i >= 0; child_i--)
                            {
                                Transform child_trs = trs.GetChild(child_i);
                                check_childs = check_childs ? !child_trs.renderer || !child_trs.renderer.isVisible : false;
                            }

                            if (check_childs)
                                Destroy(trs.gameObject);

                            child--;
                        }

                        if (zona.childCount <= 0)
                            Destroy(zona.gameObject);
                    }

                }           
            }

            // A new zone is added when the zone entered is the last one or beyond, and never the
            // same template twice in a row.
            if (nZona + 1 >= this.game_camara.nZonasCreadas)
            {
                int val_zona = UnityEngine.Random.Range(0, game_camara.zonasDisponibles.length);
                while (game_camara.zonaAnterior == val_zona)
                    val_zona = UnityEngine.Random.Range(0, game_camara.zonasDisponibles.length);
                game_camara.zonaAnterior = (short)val_zona;
                this.zonaNueva = (GameObject)UnityEngine.Object.Instantiate(game_camara.zonasDisponibles[val_zona] as GameObject);
                LocalInfo.MutantSetActiveRecursively(this.zonaNueva.gameObject, true);
                zonaNueva.transform.parent = zonas_container.transform;
                // Each zone is placed at the camera's running height, which grows by 15: zones at
                // 30, then 45.
                zonaNueva.transform.localPosition = new Vector3(0, game_camara.altura_zona, 0);
                zonaNueva.name = "Zona " + game_camara.nZonasCreadas;
                game_camara.altura_zona += 15;
                game_camara.nZonasCreadas++;
            }

            // Reaching the medium or hard start count loads that difficulty's templates before
            // continuing.
            if (game_camara.nZonasCreadas == game_camara.startMediumZone)
                yield return StartCoroutine(game_camara.LoadZonesWithDifficult("Medium"));
            else if (game_camara.nZonasCreadas == game_camara.startHardZone)
                yield return StartCoroutine(game_camara.LoadZonesWithDifficult("Hard"));
		}
    }

    /// <summary>
    /// Returns the short zona_actual field, which is separate from zonaActualNormal.
    /// </summary>
    public short ObtenerZonaActual()
    {
        return zona_actual;
    }

    /// <summary>
    /// Ends the run for this bee: notifies any multiplayer connection, records the score, shows the
    /// classification, tears down the race HUD and infinite-mode assets, and destroys this object.
    /// </summary>
    public void FinalGoal()
    {
        if (GameObject.Find("multiplayerConnection"))
        {
            string cadena = "/GOAL#-1.0";
            ((Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion))).enviar(cadena);
        }
        
        BackgroundFinal backgroundFinal = (BackgroundFinal)GameObject.Find("Background Final").GetComponent("BackgroundFinal");
        Puntuacion puntuacion = (Puntuacion)GameObject.Find("UI").GetComponent("Puntuacion");
		// The score is read before the UI object holding Puntuacion is destroyed below.
		bee_info.item_points = puntuacion.ObtenerPuntuacion();
        StartCoroutine(backgroundFinal.MostrarClasificacion("Local"));
		
        Destroy(GameObject.Find("UI"));

        Destroy(GameObject.Find("UI(Clone)"));
        Destroy(GameObject.Find("Goal"));
        Destroy(GameObject.Find("NightLayer"));
        Destroy(GameObject.Find("tmp_pool"));
        Destroy(GameObject.Find("RatioBandLeft"));
        Destroy(GameObject.Find("RatioBandRight"));

        // Infinite mode also removes the zone template containers and unloads the level bundle
        // with its objects.
        if (info.infinite_mode)
        {
            Destroy(GameObject.Find("ZonasEasy"));
            Destroy(GameObject.Find("ZonasMedium"));
            Destroy(GameObject.Find("ZonasHard"));
            if (game_camara.nivelAsset) game_camara.nivelAsset.Unload(true);
        }

        GameObject powerup_button = ((Camara)Camera.main.GetComponent(typeof(Camara))).GetPowerUpButton();
        if (powerup_button) LocalInfo.MutantSetActiveRecursively(powerup_button, false);
        // The camera is told to drop the player before this object is destroyed.
        if (game_camara)
            game_camara.eliminarPlayer();
        Destroy(this.gameObject);
    }

    public void Main()
    {

    }
}
