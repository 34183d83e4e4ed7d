/*
 * Runs a computer-controlled racing bee. The bee climbs the track, weaves sideways, shoves rivals,
 * fires power-ups and records its finish time. Start picks a difficulty profile and starts the
 * init coroutine. Init waits for the Player and then sets load. Once the turbo trail exists,
 * Update computes a steering force each frame and FixedUpdate applies it after
 * SetRaceStarted(true). Collisions, wind triggers and AddImpact change the shared impact timer and
 * forces. SelectPowerUp reschedules itself through Invoke until the bee has a race time or reaches
 * the goal.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
[ExecuteInEditMode]
    public class IAEnemiga : MonoBehaviour
    {
        /// <summary>
        /// One parameter set per difficulty, indexed by the user's last selected difficulty (0 to
        /// 2) in Start.
        /// </summary>
        public IAParams[] ia_params = new IAParams[3];
        IAParams current_ia_params;
        /// <summary>
        /// Per-bee top speed. It starts randomised around init_speed and then drifts each frame in
        /// Update, clamped to [0, max_speed].
        /// </summary>
        float cur_max_speed;
        float cur_max_accel;


        public AudioClip active_honey_sound;

        /// <summary>
        /// 0 means the bee is falling (fall animation, no thrust in FixedUpdate); 1 is normal
        /// flight.
        /// </summary>
        int accion = 1;

        bool goal = false;

        /// <summary>
        /// Gate shared by init, LoadTrails and Update: init sets it once the Player exists.
        /// LoadTrails clears it while loading and restores it afterwards. Update runs the AI only
        /// while it is true and the turbo trail exists.
        /// </summary>
        bool load = false;

        bool sumar_puntos_modo_infinito = false;

        LocalInfo info;

        //Animaciones
        Animacion animacion;
        AnimacionSheet anim_sheet;
        PowerUpManager powerup_manager;

        //Race info
        public BeeInfo bee_info;
        string bee_id_name;
                
        public AudioClip[] fly_sounds;

        /// <summary>
        /// Velocity sampled at the end of each FixedUpdate and returned by GetLastSpeed.
        /// </summary>
        Vector3 actual_speed;

        bool es_multiplayer = false;

        public GameObject[] rivales;

        GameObject turbo_obj;
        bool turbo_active = false;
        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        Vector3 avoid_target;

        GameObject player;
        Player playerScript;

        GameObject goal_obj;
        bool keeping_distance = false;

        //EMOTION SPEED BOOST
        float emotion_speed_boost = 0;
        /// <summary>
        /// Seconds left on the emotion boost. Update counts it down and zeroes the boost at or
        /// below 0.
        /// </summary>
        float emotion_speed_bost_duration = 0;

        //LATERAL
        GameObject try_to_push = null;
        float cur_lateral_nervious_time = 0;
        float actual_maxspeed;
        Vector3 cur_force;

        public float avoidance_speed = 7.5f;
        public float ahead_dist = 12.5f;
        
        /// <summary>
        /// Target x position the bee steers toward. It is drawn from [-4.5, 4.5) or copied from the
        /// push target.
        /// </summary>
        public float lateral_lifeness; //Controla el movimiento lateral

        /// <summary>
        /// Time of the last lateral target change. It drives the random retarget interval and the
        /// 2.1 s push timeout.
        /// </summary>
        float last_lateral_lifeness_time; //El último cambio de movimiento del eje x       
        
        /// <summary>
        /// Previous frame's x velocity, used to add a small lateral-acceleration term to the tilt.
        /// </summary>
        float last_lat_speed;

        public Vector3 steering;

        Wind current_wind;

        bool bRaceStarted = false;
        
        public float impact_time = 0.33f;
        /// <summary>
        /// Starts far in the past so IsImpacted is false until the first hit.
        /// </summary>
        float last_impact_time = -100;
                        
        //POWERUPS
        public Vector2 powerup_use_init_range = new Vector2(1,25);
        /// <summary>
        /// Seconds between later power-up attempts; the init range sets the delay before the first
        /// one.
        /// </summary>
        public Vector2 powerup_use_interval_range = new Vector2(50,60);

        //Probabilidad de lanzar un powerup cuando se lanza
        public float powerup_prob_honey = 0.2f;
        public float powerup_prob_poison = 0.03f;
        public float powerup_prob_turbo = 0.4f;
        public float powerup_prob_redfly = 0.09f;
        public float powerup_prob_bluefly = 0.03f;
        public float powerup_prob_tick = 0.05f;
        public float powerup_prob_bubble = 0.1f;
        public float powerup_prob_web = 0.1f;
        public float powerup_prob_stone = 0.1f;
        public float powerup_prob_cake = 0.1f;
        public float powerup_prob_baby = 0.1f;
        public float powerup_prob_flowRain = 0;

        public virtual IAParams GetCurrentAIParams(){return current_ia_params;}	
        public virtual bool HasReachGoal(){return goal;}
        
        public virtual Vector3 GetLastSpeed(){ return actual_speed; }
        
        public virtual void Start ()
        {  
            // The presence of the connection object switches every AI method into a no-op
            // multiplayer mode.
            if(GameObject.Find("multiplayerConnection")) es_multiplayer = true;

            if(Application.isPlaying && !es_multiplayer)
            {
                info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;

                if(info.usuario.last_difficult_selected == 0) 
                    current_ia_params = ia_params[0];
                else if(info.usuario.last_difficult_selected == 1)
                    current_ia_params = ia_params[1];
                else if(info.usuario.last_difficult_selected == 2)
                    current_ia_params = ia_params[2];

                // The bee's acceleration is drawn uniformly within ±accel_variation of max_accel,
                // so bees of one difficulty differ slightly.
                cur_max_accel = UnityEngine.Random.Range(current_ia_params.max_accel - current_ia_params.accel_variation,current_ia_params.max_accel + current_ia_params.accel_variation);

                cur_max_speed = UnityEngine.Random.Range(current_ia_params.init_speed - current_ia_params.init_speed_variation,current_ia_params.init_speed + current_ia_params.init_speed_variation);

                //NAME
                bee_id_name = gameObject.name.Substring(gameObject.name.Length-1,1).ToLower();

                //Animacion
                animacion = GetComponent(typeof(Animacion)) as Animacion;
                anim_sheet = GetComponent(typeof(AnimacionSheet)) as AnimacionSheet;

                if(anim_sheet) 
                {
                    //CAMBIO ANIMACION
                    anim_sheet.SetAnimation("bee_"+bee_id_name+"_fly");
                    anim_sheet.timeFrame = 0.09f;
                    anim_sheet.doPingPong = true;

                    if(animacion) animacion.enabled = false;
                }
                else if(animacion)
                    animacion.CambiarAnimacion(6,11);

                accion = 1;
                // Init polls every frame until a "Player" object exists, so references to the
                // player, rivals and goal are filled in later, not here.
                StartCoroutine(init());
            }
        }

        public virtual IEnumerator LoadTrails()
		{
			// Returns at once unless init has finished or a previous load has completed. Clearing
			// the flag stops a second call from loading while this one waits on the asset request.
			if(!load) yield break;
			load = false;
						
			if(!turbo_obj)
			{
                // Waits for the trail asset to be fetched; info.last_cached_trail_asset holds the
                // result afterwards.
                yield return StartCoroutine(info.GetRequestedTrailAsset("trail_basic_turbo"));
                    
                GameObject turbo_o = info.last_cached_trail_asset.Load("trail_basic_turbo",typeof (GameObject)) as GameObject;
                if(turbo_o) turbo_obj = Instantiate(turbo_o) as GameObject;
                turbo_obj.name = "TurboTrailFX";
                turbo_obj.transform.parent = this.transform;

                turbo_obj.transform.localPosition = new Vector3(0,-0.33f,0.001f);

                // Stops and clears the freshly spawned particles so the trail stays hidden until
                // StartTurboTrailFX.
                StopTurboTrailFX(true);

                // Releases the cached asset reference once the instance exists.
                info.last_cached_trail_asset = null;
            }			
            
            // Reopening the gate is what lets Update begin running the AI, because Update also
            // requires turbo_obj.
            load = true;
		}            
		
		public virtual void StopTurboTrailFX(bool force_clear)
		{
            if(turbo_obj)
            {
                Component[] ps = turbo_obj.GetComponentsInChildren(typeof(ParticleSystem));
                
                foreach(ParticleSystem p in ps)
                    if(p.isPlaying) {p.Stop();if(force_clear) p.Clear();};

                turbo_active = false;
            }
        }

        public virtual void StartTurboTrailFX()
        {
            if(turbo_obj)
            {                
                Component[] ps = turbo_obj.GetComponentsInChildren(typeof(ParticleSystem));
                    
                foreach(ParticleSystem p in ps)
                   if(!turbo_active)    p.Play();

                turbo_active = true;
            }
        }

        IEnumerator init()
        {
            while(!GameObject.Find("Player")) yield return null;

            rivales = GameObject.FindGameObjectsWithTag("Rival");            
            player = GameObject.Find("Player");
            playerScript = player.GetComponent("Player") as Player;
            goal_obj = GameObject.Find("Goal");

            // The bee's own PowerUpManager. Update, AddImpact and SelectPowerUp call it without
            // checks, so it must be present once init finishes.
            powerup_manager = gameObject.GetComponent("PowerUpManager") as PowerUpManager;

            //Para crear los trails
            load = true;
            
        }

        public virtual void StartFlySound()
        {
            // Only the first slot is checked, but any clip in the array may be picked.
            if(fly_sounds[0])
            {
                // Each call adds another AudioSource component. The source is audible at full
                // volume up to 10 units and fades linearly to silence at 20.
                AudioSource source = gameObject.AddComponent("AudioSource") as AudioSource;
                source.clip = fly_sounds[UnityEngine.Random.Range(0,fly_sounds.Length)];
                source.loop = true;
                source.volume = 1f;
                source.playOnAwake = true;

                source.minDistance = 10f;
                source.maxDistance = 20f;
                source.rolloffMode = AudioRolloffMode.Linear;
                source.Play();
            }
        }
        
        public virtual void SetKeepDistance(bool _val)
        {
            keeping_distance = _val;
        }

        public virtual void UpdateEmotionSpeedBoost(float _val)
        {
            // A boost that is still running cannot be replaced or extended; a new value only takes
            // effect after the timer runs out.
            if(emotion_speed_bost_duration > 0) return;

            emotion_speed_boost = _val;
            emotion_speed_bost_duration = current_ia_params.speed_boost_duration;
        }


        public virtual void TryToPush(GameObject _target)
        {
            // Only one push target at a time; later requests are ignored until Update releases the
            // current one.
            if(!try_to_push)
            {
                try_to_push = _target;
                lateral_lifeness = try_to_push.transform.position.x;
            }
        }

        public virtual void Update ()
        {
            if(Application.isPlaying && !es_multiplayer)
            {
                if(load && turbo_obj) 
                {
                    // The random term spans [-0.25, 0.75), so speed drifts upward on average. With
                    // speed_inc 10 and fixedDeltaTime 0.02, each frame changes speed by between
                    // -0.05 and +0.15.
                    cur_max_speed = Mathf.Clamp(cur_max_speed + ((UnityEngine.Random.value - 0.25f)*current_ia_params.speed_inc*Time.fixedDeltaTime),0,current_ia_params.max_speed);

                    //Nitro
                    actual_maxspeed = cur_max_speed * (powerup_manager.HasTurbo()? 2:1) * (powerup_manager.HasPoison()? 0.25f:1) * (powerup_manager.HasTick()? 0.66f:1) * (powerup_manager.HasSpiderweb()? 0.33f:1);

                    //EMOTION SPEED BOOST
                    emotion_speed_bost_duration -= Time.deltaTime;
                    if(emotion_speed_bost_duration <= 0) emotion_speed_boost = 0;

                    // The emotion boost is added after the multipliers, so slowdowns do not scale
                    // it.
                    actual_maxspeed += emotion_speed_boost;
                    
                    
                    //LATERAL
                    cur_lateral_nervious_time = current_ia_params.lateral_random_time * (!powerup_manager.HasTick()? 1:0.15f);

                    float push_strength = 1;

                    if(try_to_push)
                    {
                        lateral_lifeness = try_to_push.transform.position.x;  
                        float dist = transform.position.y - try_to_push.transform.position.y;
                        // Close behind or level (within 0.95 units) uses push_strength; farther
                        // ahead uses push_annoy.
                        push_strength = (dist <= 0.95f)?current_ia_params.push_strength:current_ia_params.push_annoy;

                        // The push ends when the bee is more than 1.8 units below or 4 units above
                        // the target. It also ends 2.1 s after the last lateral change, which
                        // TryToPush does not reset.
                        if(dist < -1.8f || dist > 4f || last_lateral_lifeness_time + 2.1f < Time.time)
                        {
                            
                            try_to_push = null;
                            lateral_lifeness = UnityEngine.Random.value * 9 - 4.5f;
                            last_lateral_lifeness_time = Time.time;
                        }

                    }
                    else if(last_lateral_lifeness_time + cur_lateral_nervious_time < Time.time)
                    {
                        lateral_lifeness = UnityEngine.Random.value * 9 - 4.5f;
                        last_lateral_lifeness_time = Time.time;
                    }
                    
                    // Force grows with horizontal distance to the target and is capped by
                    // lateral_random_strenght. For speed 5 and dif 2.5, potencia is 5 × 0.5 = 2.5.
                    // push_strength only enters the product when try_to_push is null at this
                    // point, including the frame it was just released.
                    float dif = Mathf.Abs(lateral_lifeness - transform.position.x), potencia = (cur_max_speed * ((dif/5)))*((try_to_push)?1:push_strength), 
                    force = Mathf.Min(potencia, current_ia_params.lateral_random_strenght*((try_to_push)?1:push_strength));

                    // A push strength above 30 sets a floor on the sideways force while a target
                    // is held.
                    if(push_strength > 30) force = Mathf.Max(force, ((try_to_push)?push_strength:0));


                    // Dividing by dif scales the offset vector to length force, pointing straight
                    // toward the target x. A zero distance gives no sideways component.
                    Vector3 lateral_direction = (dif > 0)? force / dif * (new Vector3(lateral_lifeness,transform.position.y,transform.position.z) - transform.position) : Vector3.zero; 

                    //Para elevar
                    lateral_direction.y = actual_maxspeed * 1.5f;

                    // Steering is desired velocity minus current velocity, added to a constant
                    // upward acceleration. FixedUpdate then applies the sum.
                    steering = lateral_direction - rigidbody.velocity;
                    cur_force = Vector3.up * cur_max_accel + steering; 

                    // Stops accelerating upward once vertical speed reaches 1×actual_maxspeed,
                    // although the desired y is 1.5×.
                    if(rigidbody.velocity.y >= actual_maxspeed)
                        cur_force.y = 0;

                    if(audio)
                        if(Time.timeScale == 0) audio.volume = 0;
                        else audio.volume = 1;
                    
                    UpdateAnims();
                    
                    if(!player && !goal) player = GameObject.Find("Player");

                    // While paused, nothing below this line runs: no clamping, tilting or finish
                    // detection.
                    if(Time.timeScale <= 0) return;

                    //Limite posiciones
                    if(transform.position.x > 4.4f) 
                    {
                        transform.position = new Vector3(4.4f,transform.position.y,transform.position.z);
                    }
                    else if(transform.position.x < -4.4f) 
                    {                        
                        transform.position = new Vector3(-4.4f,transform.position.y,transform.position.z);
                    }
                    

                    float rotate_acel = Mathf.Clamp(last_lat_speed - rigidbody.velocity.x,-0.005f,0.005f);
                    // Tilts the bee against its sideways velocity, capped at ±15 degrees. For vx =
                    // 2 and no change from last frame, the roll is -8 degrees; the acceleration
                    // term adds at most ±0.75.
                    float actual_rotacion = Mathf.Clamp(-rigidbody.velocity.x*4 + rotate_acel * 150,-15f,15f);
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,actual_rotacion);
                    last_lat_speed = rigidbody.velocity.x;



                    //Si llego a la meta pero yo no he llegado significa que acabaron todas y yo estoy mas lejos, o sea en el puesto máximo

                    if(!goal_obj && !goal)
                    {
                        goal = true;

                        powerup_manager.enabled = false;

                        Camara mycamara = Camera.main.GetComponent(typeof(Camara)) as Camara;

                        //Para cuando acaba la carrera le doy un valor aleatoreo a su tiempo de carrera para que no lleguen todos juntos pero que el tiempo dependa de cuando llegue braid
                        float imposible_time = bee_info.race_position*(bee_info.race_position - 1f)*0.5f + (UnityEngine.Random.value * (bee_info.race_position)*0.75f);

                        
                        // Only fills in a time that has not been recorded already, for example by
                        // EnviarDatos.
                        if(bee_info.race_time <= 0) bee_info.race_time = Time.time - mycamara.GetRaceStartTime() + imposible_time;
                    }
                }
            }

            else if(!es_multiplayer)
                if(transform.position.z != -0.1f)
                    transform.position = new Vector3(transform.position.x,transform.position.y,-0.1f);
        }

        public virtual void UpdateAnims()
        {           
            string anim;
            Vector2 interval;

            // The fall animation shows while an impact is recent or accion is 0; otherwise the bee
            // uses its fly animation.
            if(IsImpacted() || accion == 0)
            {
                //CAMBIO ANIMACION
                anim = "bee_"+bee_id_name+"_fall";
                interval = new Vector2(0,5);
            }
            else
            {
                //CAMBIO ANIMACION
                anim = "bee_"+bee_id_name+"_fly";
                interval = new Vector2(6,11);
            }

            if(anim_sheet) 
            {
                //CAMBIO ANIMACION
                anim_sheet.timeFrame = 0.09f;
                anim_sheet.SetAnimation(anim);
                anim_sheet.doPingPong = true;
            }
            else if(animacion)
                animacion.CambiarAnimacion((int)interval.x,(int)interval.y);
        }

        public virtual void FixedUpdate()
        {
            // No forces are applied until SetRaceStarted(true), and none in edit mode or
            // multiplayer.
            if(!bRaceStarted || !Application.isPlaying || es_multiplayer) return;

            //Fuerza de avance de la Avispa
            if(accion == 0 || IsImpacted()) {}
            else if(!IsImpacted())
                rigidbody.AddForce(cur_force,ForceMode.Acceleration);

            //Añado el viento
            if(current_wind)
                rigidbody.AddForce(current_wind.GetCurrentWind(),ForceMode.Acceleration);            

            actual_speed = rigidbody.velocity;
        }
        
        public virtual void OnCollisionEnter(Collision colision)
        {
            if(es_multiplayer) return;

            if(colision.gameObject.CompareTag("Plataforma Solida") || colision.gameObject.CompareTag("Bloque"))
            {
                // A hit on a solid platform or block zeroes the velocity and starts the impact
                // window. Thrust pauses for impact_time through IsImpacted.
                accion = 0;
                last_impact_time = Time.time;
                rigidbody.velocity = Vector3.zero;
                accion = 1;
            }

            PowerUpManager powerupmanager = colision.gameObject.GetComponent(typeof(PowerUpManager)) as PowerUpManager;
            Player playerScript = colision.gameObject.GetComponent(typeof(Player)) as Player;

            if(powerup_manager.IsInvencible())
            {
                 //Put us above to prevent the player get stuck
                Vector3 reaction = -colision.contacts[0].normal;
                
                // Upward push is limited before normalising. A reaction of (0.6, 0.8) becomes
                // (0.6, 0.05), which normalises to about (0.997, 0.083), so the victim is pushed
                // mostly sideways.
                if(reaction.y > 0) reaction.y = 0.05f;
              
                reaction = reaction.normalized;
                
                if(playerScript)
                {                
                    playerScript.AddImpact(reaction*powerup_manager.honey_impact_strength,gameObject);
                    //Le resta energia igual a la mitad de su energia actual
                    playerScript.SetEnergy(((Player)colision.gameObject.GetComponent(typeof(Player))).GetEnergy()*0.5f);
                    this.playerScript.PlaySound(this.playerScript.player_sounds[8] , transform);
                }
                else if(colision.gameObject.GetComponent("IAEnemiga"))
                {
                    (colision.gameObject.GetComponent("IAEnemiga") as IAEnemiga).AddImpact(reaction*powerup_manager.honey_impact_strength,gameObject,false);
                }
            }
            else if(powerupmanager && powerupmanager.IsInvencible())
            {
            }
        }

        public virtual void OnCollisionStay(Collision colision)
        {
            if(es_multiplayer) return;
            
            if(colision.gameObject.CompareTag("Rival"))
            {            
                // A random sideways impulse in [-1.25, 1.25) on about 20% of contact frames keeps
                // rivals from sticking together.
                if(UnityEngine.Random.value > 0.8f)
                {
                    rigidbody.AddForce(Vector3.right*(UnityEngine.Random.value - 0.5f)*2.5f,ForceMode.Impulse);
                }
            }
        }
        
        public virtual void OnTriggerExit(Collider colision)
        {
            if(es_multiplayer) return;

            if(colision.CompareTag("Wind"))
                ExitWind();
        }        
        
        public virtual void OnTriggerEnter(Collider colision)
        {
            if(es_multiplayer) return;

            if(colision.CompareTag("Wind"))
                EnterWind(colision.gameObject);
        }

        
        public virtual int ObtenerPosicion()
        {
            return bee_info.race_position;
        }



        /// <summary>
        /// Only the last wind entered is tracked; leaving any wind trigger clears it.
        /// </summary>
        public virtual void EnterWind(GameObject new_wind){current_wind = new_wind.GetComponent("Wind") as Wind;}	
        public virtual void ExitWind(){current_wind = null;}

        public virtual void EnviarDatos()
        {
            // The goal flag makes this run once. Unlike the missing-goal path in Update, it
            // records the real elapsed time with no added offset.
            if(!goal)
            {
                goal = true;

                powerup_manager.enabled = false;

                Camara mycamara = Camera.main.GetComponent(typeof(Camara)) as Camara;               
                
                if(bee_info.race_time <= 0) bee_info.race_time = Time.time - mycamara.GetRaceStartTime();
            }
        }
    
        public virtual void SetRaceStarted(bool new_state)
        {
            bRaceStarted = new_state;
            // Before the start the body is kinematic with no gravity, so it stays in place.
            rigidbody.useGravity = new_state;
            rigidbody.isKinematic = !new_state;

            // Picks a fresh lateral target from [-4.5, 4.5) for the start.
            lateral_lifeness = UnityEngine.Random.value * 9 - 4.5f; 

            // Schedules the first power-up attempt after a random delay in the init range, which
            // defaults to 1 to 25 seconds. A non-positive bound disables power-ups.
            if(bRaceStarted && powerup_use_init_range.x > 0 && powerup_use_init_range.y > 0)
                Invoke("SelectPowerUp",UnityEngine.Random.Range(powerup_use_init_range.x,powerup_use_init_range.y));

        }

        
        //IMPACT
        public virtual bool IsImpacted(){
            // True for impact_time seconds (default 0.33) after the last recorded hit.
            return Time.time - last_impact_time < impact_time;
        }
        	
		public virtual void AddImpact(Vector3 reaction,GameObject enemy,bool isPlayer)
        {
            // Invincible or finished bees ignore hits entirely.
            if(powerup_manager.IsInvencible() || goal) return;

            if(powerup_manager.HasBubble()) 
            {
                // A bubble absorbs the hit instead of starting the impact window.
                StartCoroutine(powerup_manager.DeactivateBubble());
            }
            else
            {
                last_impact_time = Time.time;

                // A player hit on a specific named bee completes the matching kill mission.
                if(isPlayer && info.mision_actual != null)    
                    if((bee_info.bee_name == "Devo" && info.mision_actual.mission_objective == MissionObjectivesEnum.matar_a_devo) || 
                       (bee_info.bee_name == "Rocky" && info.mision_actual.mission_objective == MissionObjectivesEnum.matar_a_rocky) || 
                       (bee_info.bee_name == "Rojo" && info.mision_actual.mission_objective == MissionObjectivesEnum.matar_a_rojo)) info.ObjetivoMisionConseguido();
            }

            
            // The impulse is cut to a third while HasBubble still reports true.
            rigidbody.AddForce(reaction*((powerup_manager.HasBubble())?0.33f:1),ForceMode.Impulse);
        }


        //POWERUPS
        public virtual void SelectPowerUp()
        {
            // Hidden bees do not use power-ups, and they also do not schedule further attempts.
            if(renderer.enabled)
            {               
                // The argument order matches the index used by LaunchPowerup. Slots 3, 6, 8 and 13
                // get zero weight.
                powerUps powerUpList= new powerUps(
                powerup_prob_turbo,//0
                powerup_prob_honey,//1
                powerup_prob_bubble,//2
                0,//3
                powerup_prob_web,//4
                powerup_prob_tick,//5
                0,//6
                powerup_prob_poison,//7
                0,//8
                powerup_prob_redfly,//9
                powerup_prob_bluefly,//10
                powerup_prob_stone,//11
                powerup_prob_cake,//12
                0,//13
                powerup_prob_baby,//14
                powerup_prob_flowRain);//15

                powerUpList.ListPoweUp(info.usuario.level);

                    //Activo un nuevo ciclo para seleccionar si hay suerte el powerup
                    if(bee_info.race_time <= 0 && !goal)
                        Invoke("SelectPowerUp", UnityEngine.Random.Range(powerup_use_interval_range.x,powerup_use_interval_range.y));
                    else
                        return;
              
                    //Obtenemos en que posición estoy
                    int pos = -1;
                    
                    if(UnityEngine.Random.value > 0.5f && player)
                    {
                        Vector3 diff = transform.position - player.transform.position;
                        
                        if(Mathf.Abs(diff.x) < 1.5f && Mathf.Abs(diff.y) < 2f) pos = 12;
                        else if(Mathf.Abs(diff.x) < 1.5f && diff.y < -1f) pos = 4; //telarana tras el jugador
                        else if(diff.y > -10f && diff.y < -1f)    pos = 0; //tras el jugador
                        else                                        pos = -1; //random en función del tipo de carrera 
                    }

                     PowerUpBox.powerupLevelBlocks.ListPoweUp(0);

                    float prob_total = powerUpList.getTotalProvabilidad();

                    float[] prob_list = new float[powerUpList.list_powerups.Length];
                    float last_prob = 0;

                    // Builds a cumulative distribution from the weights, divided by the total.
                    // With weights 0.4, 0.2 and 0.1 and a total of 0.7, the entries are 0.571,
                    // 0.857 and 1.0.
                    for(int i=0;i<powerUpList.list_powerups.Length;i++)
                    {
                        last_prob += powerUpList.list_powerups[i];

                        prob_list[i] = last_prob/prob_total;
                    }

                    float my_prob = UnityEngine.Random.value;
                    pos = 0;
                    // Takes the first index whose cumulative value exceeds the random draw. In the
                    // example above, a draw of 0.6 picks index 1 (honey).
                    for(;pos<prob_list.Length;pos++) 
                        if(my_prob < prob_list[pos]){
                            break;
                        }
                    LaunchPowerup(pos);

                }
                
        }
        
        public virtual void LaunchPowerup(int pow)
        {            
            int p = pow;

            // Indices 3, 6, 8, 13 and 15 and any index above 15 launch nothing.
            if(p == 0)
            {
                powerup_manager.ActivateTurbo();
            }
            else if(p == 1)
            {
                powerup_manager.ActivateHoneyInvencible();
            }
            else if(p == 2) {powerup_manager.ActivateBubble();}
            else if(p == 3) {}
            else if(p == 4){powerup_manager.ShootSpiderweb();}
            else if(p == 5){powerup_manager.ShootTick();}
            else if(p == 6){}
            else if(p == 7)
            {
                //Actívalo pa todos mientras yo esté activo
                GameObject[] rivales = GameObject.FindGameObjectsWithTag("Rival");

                // Poison affects every other rival and the player but not the bee that launched
                // it.
                for(int i=0; i< rivales.Length;i++)
                    if(rivales[i].GetInstanceID() != this.gameObject.GetInstanceID())
                        (rivales[i].GetComponent("PowerUpManager") as PowerUpManager).ActivatePoison();

                if(GameObject.Find("Player"))
                    (GameObject.Find("Player").GetComponent(typeof(PowerUpManager)) as PowerUpManager).ActivatePoison();
            }
            else if(p == 8){}
            else if(p == 9){powerup_manager.ShootRedFly();}
            else if(p == 10){powerup_manager.ShootBlueFly();}
            else if(p == 11){powerup_manager.ShootStone();}
            else if(p == 12)
            {
                // Cake and baby are only activated when not already active, so a repeat roll is
                // wasted.
                if(!powerup_manager.HasCake())
                {
                    powerup_manager.ActivateCake();
                }
            }
            else if(p == 13){}            
            else if(p == 14)
            {
                if(!powerup_manager.HasBaby())
                {
                    powerup_manager.ActivateBaby();
                }
            }
            else if(p == 15)
            {
            }
        }

        public virtual IEnumerator EfectoEscala(Vector3 size)
		{
			bool opcion = true;
			Vector3 escala_actual = transform.localScale;
			// Seven steps alternate between the given size and the original scale, 0.05 s apart.
			// Starting with size means the object is left at size after about 0.35 s.
			for(short i = 0; i < 7; i++){
				if(opcion){
					transform.localScale = size;
					opcion = false;				
				}else{
					transform.localScale = escala_actual;
					opcion = true;	
				}
				yield return new WaitForSeconds(0.05f);	

			}

		}

        


        public virtual void SetPuntosModoInfinito(bool opcion){sumar_puntos_modo_infinito = opcion;}
		public virtual bool GetPuntosModoInfinito(){return sumar_puntos_modo_infinito;}

	}
