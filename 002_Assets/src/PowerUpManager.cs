/*
 * Tracks the timed power-ups of one racer, which is either a local Player or an IAEnemiga AI on
 * the same GameObject. Pickups arrive through OnTriggerEnter and OnCollisionEnter, or through
 * direct calls to the Activate and Shoot methods. Each Activate either sets a countdown field or
 * spawns a child object. Update lowers each countdown by Time.deltaTime and calls the matching
 * Deactivate once it drops below zero. When Start finds a Conexion, most changes are also sent as
 * "/POWERUP#NAME#FLAG" messages, except from a Player marked esRival. InitPowerUpManager must run
 * before cake or baby so their original scale, mass and tilt can be restored.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PowerUpManager : MonoBehaviour
{
	public virtual bool IsHoneyInvencible()
	{
		// Active while the countdown is above zero; Update drives it below zero and then calls
		// DeactivateHoneyInvencible, which sets it back to exactly 0.
		return honey_invencible_left > 0;
	}

	public virtual void ActivateHoneyInvencible()
	{
		// The start message is sent only when honey is not already running, so a second pickup
		// just refreshes the timer without sending again.
		if (conexion && (!player || !player.esRival) && !IsHoneyInvencible())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#HONEY";
			peticion = peticion + "#S";
			conexion.enviar(peticion);
		}
		// The duration is picked in order. A player at z -4.9 or lower gets its revive time, any
		// other player gets a time chosen by honey level, and a racer without a Player gets the AI
		// duration.
		if (player && player.transform.position.z <= -4.9f)
		{
			honey_invencible_left = player.invencible_revive_time;
		}
		else if (player)
		{
			// honey_lvl must be 1 to 3, because a Vector3 indexer only accepts 0 to 2. For
			// example, level 2 reads the y component, 11 seconds by default.
			honey_invencible_left = invencible_honey_time[info.usuario.honey_lvl - 1];
		}
		else
		{
			honey_invencible_left = honey_invencible_duration_ia;
		}
		if (player && player.transform.position.z > -4.9f)
		{
			player.PlaySound(player.object_sounds[3], transform);
			((Camara) Camera.mainCamera.GetComponent(typeof(Camara))).DoFadeOut(0.25f);
			// Enables the honey collision object, and kills every tagged enemy that has an
			// EnemyDeath. A Tick riding this racer is detached and released before it dies, and
			// every such enemy is then told it can be killed by this racer.
			LocalInfo.MutantSetActiveRecursively(player.GetHoneyCollision(), true);
			GameObject[] enemigos = GameObject.FindGameObjectsWithTag("Enemigo");
			for (int i = 0; i < enemigos.Length; i++)
			{
				if (enemigos[i].GetComponent(typeof(EnemyDeath)))
				{
					if (enemigos[i].name == "Tick" && enemigos[i].transform.parent == transform)
					{
						enemigos[i].transform.parent = null;
						((Tick) enemigos[i].GetComponent(typeof(Tick))).Soltar();
						((EnemyDeath) enemigos[i].GetComponent(typeof(EnemyDeath))).Muerte(false);
					}
					((EnemyDeath) enemigos[i].GetComponent(typeof(EnemyDeath))).EnableDeadWithPlayer(this);
				}
			}
			// The looped honey sound is started only if it is not already playing, so refreshing
			// honey does not stack loops. DeactivateHoneyInvencible stops it.
			if (!player.IsSoundPlaying(player.object_sounds[4]))
			{
				player.PlaySound(player.object_sounds[4], transform, true);
			}
		}
		// An AI drops and kills any Tick attached as a child. Update repeats this each frame while
		// honey lasts, so ticks that attach later are removed too.
		if (ia)
		{
			foreach (Transform child in transform)
			{
				if (child.gameObject.name == "Tick")
				{
					child.transform.parent = null;
					((Tick) child.GetComponent(typeof(Tick))).Soltar();
					((EnemyDeath) child.GetComponent(typeof(EnemyDeath))).Muerte(false);
				}
			}
			if (renderer.isVisible && ia.active_honey_sound)
			{
				// Reuses the AI's AudioSource or adds one, then sets it to linear rolloff between
				// 10 and 20 units. The sound plays only when the renderer is visible.
				AudioSource source = (AudioSource) GetComponent(typeof(AudioSource));
				if (!source)
				{
					source = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
				}
				source.clip = ia.active_honey_sound;
				source.loop = false;
				source.volume = 1f;
				source.playOnAwake = false;
				source.minDistance = 10f;
				source.maxDistance = 20f;
				source.rolloffMode = AudioRolloffMode.Linear;
				source.Play();
			}
		}
		// Invincibility clears a web and poison. Each of these calls also sends its own "#N"
		// message.
		DeactivateSpiderweb();
		DeactivatePoison();
	}

	public virtual void DeactivateHoneyInvencible()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#HONEY";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		// Forces the countdown to 0 so both IsHoneyInvencible and Update stop treating honey as
		// active, even when this is called early from outside.
		honey_invencible_left = 0;
		if (player)
		{
			LocalInfo.MutantSetActiveRecursively(player.GetHoneyCollision(), false);
			player.StopLoopedSound(player.object_sounds[4]);
			player.MuertoCaliente(false);
			// Puts the player back to z -0.1, which ends the at-or-below -4.9 state that changed
			// the duration and the blinking.
			Vector3 position = player.gameObject.transform.position;
			position.z = -0.1f;
			player.gameObject.transform.position = position;
			((Camara) Camera.mainCamera.GetComponent(typeof(Camara))).DoFadeOut(0.55f);
		}
		// Resets the tint that Update was cycling toward yellow. Poison uses the same black base.
		renderer.material.color = Color.black;
	}

	public virtual bool HasRainbowFlower()
	{
		return rainbow_flower_left > 0;
	}

	public virtual bool IsInvencible()
	{
		// Honey and rainbow flower both count as invincible. While this is true AddImpact ignores
		// hits and Update ends any poison.
		return HasRainbowFlower() || IsHoneyInvencible();
	}

	public virtual bool HasTurbo()
	{
		// Rainbow also counts as turbo, so TrailTurbo keeps its effect running until both have
		// ended.
		return HasTurboFlower() || HasRainbowFlower();
	}

	public virtual void ActivateFlowerRainbow()
	{
		if (conexion && (!player || !player.esRival) && !HasRainbowFlower())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#FRAINBOW";
			peticion = peticion + "#S";
			conexion.enviar(peticion);
		}
		// A racer without a Player gets the AI duration, and every player gets the fixed
		// rainbow_flower_duration, whatever its level.
		rainbow_flower_left = !player ? rainbow_flower_duration_ia : rainbow_flower_duration;
		if (player && player.transform.position.z > -4.9f)
		{
			// Refills energy, shows the same honey collision and enemy-killing effects as honey,
			// and sets the turbo trail particles to 30 per second against 12 for a normal turbo.
			player.SetEnergy(player.GetMaxEnergy());
			player.PlaySound(player.object_sounds[24], transform);
			((Camara) Camera.mainCamera.GetComponent(typeof(Camara))).DoFadeOut(0.25f);
			LocalInfo.MutantSetActiveRecursively(player.GetHoneyCollision(), true);
			GameObject[] enemigos = GameObject.FindGameObjectsWithTag("Enemigo");
			for (int i = 0; i < enemigos.Length; i++)
			{
				if (enemigos[i].GetComponent(typeof(EnemyDeath)))
				{
					if (enemigos[i].name == "Tick" && enemigos[i].transform.parent == transform)
					{
						enemigos[i].transform.parent = null;
						((Tick) enemigos[i].GetComponent(typeof(Tick))).Soltar();
						((EnemyDeath) enemigos[i].GetComponent(typeof(EnemyDeath))).Muerte(false);
					}
					((EnemyDeath) enemigos[i].GetComponent(typeof(EnemyDeath))).EnableDeadWithPlayer(this);
				}
			}
			Component[] particulas = player.GetTurboTrail().GetComponentsInChildren(typeof(ParticleSystem));
			for (int i = 0; i < particulas.Length; i++)
			{
				((ParticleSystem) particulas[i]).emissionRate = 30f;
			}
		}
		DeactivateSpiderweb();
		DeactivatePoison();
	}

	public virtual void DeactivateFlowerRainbow()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#FRAINBOW";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		rainbow_flower_left = 0;
		if (player)
		{
			LocalInfo.MutantSetActiveRecursively(player.GetHoneyCollision(), false);
			player.MuertoCaliente(false);
			Vector3 position = player.gameObject.transform.position;
			position.z = -0.1f;
			player.gameObject.transform.position = position;
			((Camara) Camera.mainCamera.GetComponent(typeof(Camara))).DoFadeOut(0.55f);
		}
		renderer.material.color = Color.black;
	}

	public virtual bool HasTurboFlower()
	{
		return turbo_left > 0;
	}

	public virtual void ActivateTurbo()
	{
		// The "#Y" message is sent only when turbo was not already active, so a refresh stays
		// silent.
		if (conexion && (!player || !player.esRival) && !HasTurboFlower())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#TURBO";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// Taken before turbo_left changes, so TrailTurbo is started only on a fresh activation and
		// runs once.
		bool hadTurbo = HasTurboFlower();
		LocalInfo localInfo = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// When there is no "RaceStart" object, raceStart stays null and the fast-start branch is
		// skipped.
		RaceStart raceStart = !GameObject.Find("RaceStart") ? null : GameObject.Find("RaceStart").GetComponent("RaceStart") as RaceStart;
		// A fast start takes priority over level-based and AI durations.
		if (raceStart && raceStart.IsFastStart())
		{
			turbo_left = turbo_fast_start_time;
		}
		else if (player)
		{
			// Uses a LocalInfo looked up again here instead of the cached info. red_flower_lvl
			// must be 1 to 3. For example, level 3 gives the z component, 4 seconds.
			turbo_left = turbo_time[localInfo.usuario.red_flower_lvl - 1];
		}
		else
		{
			turbo_left = turbo_duration_ia;
		}
		if (!hadTurbo)
		{
			StartCoroutine_Auto(TrailTurbo());
		}
		if (player)
		{
			player.PlaySound(player.object_sounds[0], transform);
			player.PlaySound(player.object_sounds[1], transform);
			Component[] particulas = player.GetTurboTrail().GetComponentsInChildren(typeof(ParticleSystem));
			for (int i = 0; i < particulas.Length; i++)
			{
				((ParticleSystem) particulas[i]).emissionRate = 12f;
			}
		}
	}

	public virtual void DeactivateTurbo()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#TURBO";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		// Zeroing ends HasTurboFlower, so TrailTurbo stops on its next frame unless rainbow is
		// still running.
		turbo_left = 0;
	}

	public virtual IEnumerator TrailTurbo()
	{
		// Only AI racers get the trail started and stopped here. For a Player the coroutine ends
		// at once.
		if (ia)
		{
			ia.StartTurboTrailFX();
			while (HasTurbo())
			{
				yield return null;
			}
			ia.StopTurboTrailFX(false);
		}
	}

	public virtual bool HasBubble()
	{
		// The bubble's lifetime is tied to the my_bubble object, not to bubble_left. It stays true
		// during the 0.2 second pop delay in DeactivateBubble.
		return my_bubble != null;
	}

	public virtual void ActivateBubble()
	{
		if (conexion && (!player || !player.esRival) && !HasBubble())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#BUBBLE";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// Each pickup resets the timer to the full duration. A new bubble is spawned only if none
		// exists.
		bubble_left = bubble_duration;
		if (player)
		{
			player.PlaySound(player.object_sounds[8], transform);
		}
		if (!my_bubble)
		{
			// The bubble is a child of this racer, scaled by 2 and placed just in front of it at
			// local z -0.1, on layer 8.
			my_bubble = (GameObject) Instantiate(burbuja, transform.position, transform.rotation);
			my_bubble.transform.parent = transform;
			my_bubble.transform.localScale = new Vector3(2, 2, 2);
			Vector3 position = my_bubble.transform.localPosition;
			position.z = -0.1f;
			my_bubble.transform.localPosition = position;
			my_bubble.layer = 8;
		}
	}

	/// <summary>
	/// Runs as a coroutine. It swaps in the burst texture if the Bubble script has one, plays a
	/// sound for a player, waits 0.2 seconds and then destroys the bubble.
	/// </summary>
	public virtual IEnumerator DeactivateBubble()
	{
		if (conexion)
		{
			if (!player || !player.esRival)
			{
				string peticion = "/POWERUP";
				peticion = peticion + "#" + "BUBBLE";
				peticion = peticion + "#" + "N";
				conexion.enviar(peticion);
			}
		}
		if (my_bubble)
		{
			// Assumes the bubble prefab carries a Bubble component.
			Bubble buble_script = my_bubble.GetComponent("Bubble") as Bubble;
			if (buble_script.explode_tex)
			{
				my_bubble.renderer.material.mainTexture = buble_script.explode_tex;
			}
			if (player)
			{
				player.PlaySound(player.object_sounds[9], transform);
			}
			yield return new WaitForSeconds(0.2f);
			Destroy(my_bubble);
			my_bubble = null;
		}
	}

	public virtual bool HasBalloon()
	{
		return my_balloon != null;
	}

	public virtual void ActivateBalloon()
	{
		if (conexion && (!player || !player.esRival) && !HasBalloon())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#BALLOON";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// As with the bubble, a repeated pickup only refreshes the timer, and the balloon object
		// is created once.
		balloon_left = balloon_duration;
		if (player)
		{
			player.PlaySound(player.object_sounds[23], transform);
		}
		if (!my_balloon)
		{
			my_balloon = (GameObject) Instantiate(globo, transform.position, transform.rotation);
			my_balloon.transform.parent = transform;
			my_balloon.transform.localScale = new Vector3(0.453125f, 0.9765625f, 1);
			my_balloon.transform.localPosition = new Vector3(0, 0.65f, 0.0001f);
			my_balloon.layer = 8;
			// The balloon's collider is turned off, so it is only a visual attachment.
			my_balloon.collider.enabled = false;
		}
	}

	public virtual void DeactivateBalloon()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#BALLOON";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		balloon_left = 0;
		if (my_balloon)
		{
			if (player)
			{
				player.PlaySound(player.object_sounds[9], transform);
			}
			// The balloon is handed back to the pool object and freed through Libre instead of
			// being destroyed, and the reference is cleared so HasBalloon turns false.
			my_balloon.transform.parent = pool_obj;
			((Balloon) my_balloon.GetComponent(typeof(Balloon))).Libre();
			my_balloon = null;
		}
	}

	public virtual Transform HasSpiderweb()
	{
		// The web's presence is the child named "SpiderWebPlayer". The Transform is used as a bool
		// through Unity's implicit conversion.
		return transform.FindChild("SpiderWebPlayer");
	}

	public virtual void ActivateSpiderweb()
	{
		if (conexion && (!player || !player.esRival) && !HasSpiderweb())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#SPIDERSTICK";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		bool hadSpiderweb = HasSpiderweb();
		// Each hit refreshes the timer to spiderweb_duration. The child is only spawned when none
		// is attached.
		spiderweb_left = spiderweb_duration;
		if (!hadSpiderweb)
		{
			// Loads the prefab from Resources at z -1. It is named so that HasSpiderweb and
			// DeactivateSpiderweb can find it with FindChild.
			GameObject web = (GameObject) Instantiate(Resources.Load("PowerUps/SpiderWebPlayer"), new Vector3(transform.position.x, transform.position.y, -1), Quaternion.identity);
			web.name = "SpiderWebPlayer";
			web.transform.parent = transform;
		}
	}

	public virtual void DeactivateSpiderweb()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#SPIDERSTICK";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		if (HasSpiderweb())
		{
			Destroy(transform.FindChild("SpiderWebPlayer").gameObject);
		}
	}

	public virtual void ShootSpiderweb()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#SPIDERSHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		if (player)
		{
			player.PlaySound(player.player_sounds[9], transform);
		}
		// Fires three webs, one for each direction label. NewShootSpiderweb puts the label into
		// each web's name.
		NewShootSpiderweb("Izquierda");
		NewShootSpiderweb("Central");
		NewShootSpiderweb("Derecha");
	}

	private void NewShootSpiderweb(string direccion)
	{
		GameObject web = (GameObject) Instantiate(flying_web, new Vector3(transform.position.x, transform.position.y, -0.5f), Quaternion.identity);
		// A Creador records the shooter's name, so hit code can tell who fired it. OnTriggerEnter
		// only reacts to webs whose Creador name is empty.
		Creador creador = web.AddComponent("Creador") as Creador;
		creador.AsignarNombre(gameObject.name);
		PowerUpTela tela = web.AddComponent("PowerUpTela") as PowerUpTela;
		web.collider.isTrigger = true;
		web.layer = 8;
		if (gameObject.CompareTag("Player"))
		{
			web.name = "TelaPlayer" + direccion;
		}
		else
		{
			web.name = "TelaRival" + direccion;
		}
		// Only upward speed is added. For example, with rigidbody velocity.y 3 the web gets
		// shoot_speed + 3, and with velocity.y -2 it keeps shoot_speed.
		tela.shoot_speed = tela.shoot_speed + (rigidbody.velocity.y <= 0 ? 0 : rigidbody.velocity.y);
		// Projectiles are parented to pool_obj. Until Update finds "tmp_pool" this is null, and
		// the web stays at the root.
		web.transform.parent = pool_obj;
	}

	public virtual void ShootFly()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#FLYSHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// Projectiles from ShootFly, ShootFirefly, ShootRedFly and ShootBlueFly spawn 0.5 below
		// the racer at z -0.5, and each is tagged with a Creador naming the shooter.
		GameObject fly = (GameObject) Instantiate(mosca, new Vector3(transform.position.x, transform.position.y - 0.5f, -0.5f), Quaternion.identity);
		fly.name = "Fly";
		fly.layer = 14;
		fly.transform.parent = pool_obj;
		Creador creador = fly.AddComponent("Creador") as Creador;
		creador.AsignarNombre(gameObject.name);
	}

	public virtual void ShootFirefly()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#FIREFLYSHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		GameObject firefly = (GameObject) Instantiate(superLuciernaga, new Vector3(transform.position.x, transform.position.y - 0.5f, -0.5f), Quaternion.identity);
		Creador creador = firefly.AddComponent("Creador") as Creador;
		creador.AsignarNombre(gameObject.name);
		firefly.transform.parent = pool_obj;
		Firefly firefly_script = firefly.GetComponent("Firefly") as Firefly;
		// Adds 10 seconds to the firefly's alive time through its Firefly component.
		firefly_script.AddAliveTime(10f);
		if (player)
		{
			player.PlaySound(player.object_sounds[22], transform);
		}
	}

	public virtual void ShootRedFly()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#REDFLYSHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		GameObject fly = (GameObject) Instantiate(mosca_roja, new Vector3(transform.position.x, transform.position.y - 0.5f, -0.5f), Quaternion.identity);
		Creador creador = fly.AddComponent("Creador") as Creador;
		creador.AsignarNombre(gameObject.name);
		fly.layer = 14;
		fly.transform.parent = pool_obj;
	}

	public virtual void ShootBlueFly()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#BLUEFLYSHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		GameObject fly = (GameObject) Instantiate(mosca_azul, new Vector3(transform.position.x, transform.position.y - 0.5f, -0.5f), Quaternion.identity);
		Creador creador = fly.AddComponent("Creador") as Creador;
		creador.AsignarNombre(gameObject.name);
		fly.layer = 14;
		fly.transform.parent = pool_obj;
	}

	public virtual Transform HasTick()
	{
		return transform.FindChild("Tick");
	}

	public virtual void ActivateTick()
	{
	}

	public virtual void DeactivateTick()
	{
	}

	public virtual void ShootTick()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#TICKSHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// In a networked game, a rival that is 20 or more units above the local player does not
		// spawn the tick. The message above has already been handled by then.
		if (conexion && player.esRival)
		{
			if (transform.position.y - local_player.transform.position.y >= 20f)
			{
				return;
			}
		}
		GameObject tick = (GameObject) Instantiate(garrapata, new Vector3(transform.position.x, transform.position.y - 0.5f, -0.5f), Quaternion.identity);
		tick.name = "Tick";
		tick.layer = 8;
		tick.transform.parent = pool_obj;
		Creador creador = tick.AddComponent("Creador") as Creador;
		creador.AsignarNombre(gameObject.name);
		if (player)
		{
			tick.audio.Play();
		}
	}

	public virtual bool HasPoison()
	{
		return poison_left > 0;
	}

	public virtual void ActivatePoison()
	{
		if (conexion && (!player || !player.esRival) && !HasPoison())
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#POISON";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// Read before poison_left changes, so the trail and flash start only on a fresh poisoning.
		bool hadPoison = HasPoison();
		// A bubble absorbs the poison. The bubble pops instead, and poison_left is left unchanged.
		if (!HasBubble())
		{
			poison_left = poison_duration;
			if (!hadPoison)
			{
				StartCoroutine_Auto(TrailPoison());
			}
		}
		else
		{
			StartCoroutine_Auto(DeactivateBubble());
		}
		// The screen flash is shown only to the local, non-rival player and only on first
		// poisoning.
		if (player && !hadPoison && !player.esRival)
		{
			StartCoroutine_Auto(ActivateFlashPoison());
		}
	}

	public virtual IEnumerator ActivateFlashPoison()
	{
		player.PlaySound(player.player_sounds[10], transform);
		// Only one flash exists at a time. It is parented to the main camera, centred on it, and
		// stretched to the full orthographic height, 2 × orthographicSize.
		if (!flash_obj)
		{
			flash_time = flash_duration;
			flash_obj = (GameObject) Instantiate(flash, transform.position, Quaternion.identity);
			flash_obj.transform.parent = Camera.main.transform;
			Vector3 position = flash_obj.transform.localPosition;
			position.x = 0;
			flash_obj.transform.localPosition = position;
			position = flash_obj.transform.localPosition;
			position.y = 0;
			flash_obj.transform.localPosition = position;
			float alto = Camera.mainCamera.orthographicSize * 2;
			Vector3 scale = flash_obj.transform.localScale;
			scale.y = alto;
			flash_obj.transform.localScale = scale;
			// Restarts the countdown after 0.15 seconds, so the full fade runs from then on.
			// Update fades it and destroys it when the countdown ends.
			yield return new WaitForSeconds(0.15f);
			flash_time = flash_duration;
		}
	}

	public virtual void DeactivatePoison()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#POISON";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		poison_left = 0;
		// Keeps the current alpha, so resetting the tint to black does not undo the transparency
		// that the honey or rainbow blinking may have set.
		float originalAlpha = renderer.material.color.a;
		renderer.material.color = Color.black;
		Color color = renderer.material.color;
		color.a = originalAlpha;
		renderer.material.color = color;
	}

	public virtual IEnumerator TrailPoison()
	{
		// Drops a trail object about every 0.578 seconds, jittered by up to 0.5 sideways. It stops
		// on the first check after poison ends.
		while (HasPoison())
		{
			GameObject instancia = (GameObject) Instantiate(trailPoison, new Vector3(transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), transform.position.y, transform.position.z), Quaternion.identity);
			instancia.transform.parent = pool_obj;
			yield return new WaitForSeconds(0.578f);
		}
	}

	public virtual void ShootStone()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#STONESHOOT";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// As in ShootTick, a networked rival 20 or more units above the local player skips the
		// stone.
		if (conexion && player.esRival)
		{
			if (transform.position.y - local_player.transform.position.y >= 20f)
			{
				return;
			}
		}
		// A player hears its own sound. A visible AI plays the sound through the local Player
		// found in the scene, if there is one.
		if (player)
		{
			player.PlaySound(player.hitwall_sounds[0], transform);
		}
		else if (ia && ia.renderer.isVisible)
		{
			Player localPlayer = (Player) FindObjectOfType(typeof(Player));
			if (localPlayer)
			{
				localPlayer.PlaySound(localPlayer.hitwall_sounds[0], transform);
			}
		}
		// The stone spawns 2.05 below the racer at z -0.5.
		GameObject stone = (GameObject) Instantiate(roca, new Vector3(transform.position.x, transform.position.y - 2.05f, -0.5f), Quaternion.identity);
		stone.name = "Stone";
		stone.layer = 8;
		stone.transform.parent = pool_obj;
		Creador creador = (Creador) stone.AddComponent(typeof(Creador));
		creador.AsignarNombre(gameObject.name);
	}

	public virtual bool HasCake()
	{
		return cake_left > 0;
	}

	public virtual void ActivateCake()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#CAKE";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// Cake and baby cannot be active together. DeactivateBaby runs while cake_left still holds
		// its old value, so it restores the originals and sends "BABY#N" before the cake values
		// are applied.
		if (HasBaby())
		{
			DeactivateBaby();
		}
		cake_left = cake_duration;
		if (player)
		{
			player.PlaySound(player.object_sounds[26], transform);
			StartCoroutine_Auto(player.EfectoEscala(new Vector3(cake_scale, cake_scale, 1)));
			player.tilt_walk_factor = cake_tilt_walk_factor;
			player.tilt_fly_factor = cake_tilt_fly_factor;
		}
		else if (ia)
		{
			StartCoroutine_Auto(ia.EfectoEscala(new Vector3(cake_scale, cake_scale, 1)));
			if (ia.renderer.isVisible)
			{
				Player localPlayer = (Player) FindObjectOfType(typeof(Player));
				if (localPlayer)
				{
					localPlayer.PlaySound(localPlayer.object_sounds[26], transform);
				}
			}
		}
		// Mass is set for both players and AI. The scale change is started as a coroutine on the
		// Player or the IAEnemiga.
		rigidbody.mass = cake_mass;
	}

	public virtual void DeactivateCake()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#CAKE";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		cake_left = 0;
		// The originals are restored only when baby is not active. Otherwise baby's scale, tilt
		// and mass are kept.
		if (!HasBaby())
		{
			if (player)
			{
				player.PlaySound(player.object_sounds[26], transform);
				StartCoroutine_Auto(player.EfectoEscala(new Vector3(orig_scale, orig_scale, 1)));
				player.tilt_walk_factor = orig_tilt_walk_factor;
				player.tilt_fly_factor = orig_tilt_fly_factor;
			}
			else if (ia)
			{
				StartCoroutine_Auto(ia.EfectoEscala(new Vector3(orig_scale, orig_scale, 1)));
				if (ia.renderer.isVisible)
				{
					Player localPlayer = (Player) FindObjectOfType(typeof(Player));
					if (localPlayer)
					{
						localPlayer.PlaySound(localPlayer.object_sounds[26], transform);
					}
				}
			}
			// orig_mass holds whatever InitPowerUpManager captured, and stays 0 if that method
			// never ran.
			rigidbody.mass = orig_mass;
		}
	}

	public virtual bool HasGhost()
	{
		return ghost_left > 0;
	}

	public virtual void ActivateGhost()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#GHOST";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		ghost_left = ghost_duration;
		if (player)
		{
			player.PlaySound(player.object_sounds[27], transform);
			// Only a player gets ghost mode toggled. For an AI only the timer runs.
			player.GhostMode(true);
		}
	}

	public virtual IEnumerator DeactivateGhost()
	{
		if (conexion)
		{
			if (!player || !player.esRival)
			{
				string peticion = "/POWERUP";
				peticion = peticion + "#" + "GHOST";
				peticion = peticion + "#" + "N";
				conexion.enviar(peticion);
			}
		}
		// Zeroed at once, so Update, which starts this coroutine when ghost_left drops below 0,
		// does not start it again.
		ghost_left = 0;
		if (player)
		{
			player.GhostMode(false);
			// The end sound plays after the player's ghost_feedback_duration, after ghost mode is
			// already off.
			yield return new WaitForSeconds(player.ghost_feedback_duration);
			player.PlaySound(player.object_sounds[27], transform);
		}
	}

	public virtual bool HasBaby()
	{
		return baby_left > 0;
	}

	public virtual void ActivateBaby()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#BABY";
			peticion = peticion + "#Y";
			conexion.enviar(peticion);
		}
		// Mirrors ActivateCake: a running cake is cleared first, so the two size changes never
		// overlap.
		if (HasCake())
		{
			DeactivateCake();
		}
		baby_left = baby_duration;
		if (player)
		{
			player.PlaySound(player.object_sounds[26], transform);
			StartCoroutine_Auto(player.EfectoEscala(new Vector3(baby_scale, baby_scale, 1f)));
			player.tilt_walk_factor = baby_tilt_walk_factor;
			player.tilt_fly_factor = baby_tilt_fly_factor;
		}
		// Unlike ActivateCake this is a separate if rather than an else, so a racer with both
		// components would get both scale effects.
		if (ia)
		{
			StartCoroutine_Auto(ia.EfectoEscala(new Vector3(baby_scale, baby_scale, 1f)));
			if (ia.renderer.isVisible)
			{
				Player localPlayer = (Player) FindObjectOfType(typeof(Player));
				if (localPlayer)
				{
					localPlayer.PlaySound(localPlayer.object_sounds[26], transform);
				}
			}
		}
		rigidbody.mass = baby_mass;
	}

	public virtual void DeactivateBaby()
	{
		if (conexion && (!player || !player.esRival))
		{
			string peticion = "/POWERUP";
			peticion = peticion + "#BABY";
			peticion = peticion + "#N";
			conexion.enviar(peticion);
		}
		baby_left = 0;
		// The originals are restored only when cake is not active.
		if (!HasCake())
		{
			if (player)
			{
				player.PlaySound(player.object_sounds[26], transform);
				StartCoroutine_Auto(player.EfectoEscala(new Vector3(orig_scale, orig_scale, 1f)));
				player.tilt_walk_factor = orig_tilt_walk_factor;
				player.tilt_fly_factor = orig_tilt_fly_factor;
			}
			else if (ia)
			{
				StartCoroutine_Auto(ia.EfectoEscala(new Vector3(orig_scale, orig_scale, 1f)));
				if (ia.renderer.isVisible)
				{
					Player localPlayer = (Player) FindObjectOfType(typeof(Player));
					if (localPlayer)
					{
						localPlayer.PlaySound(localPlayer.object_sounds[26], transform);
					}
				}
			}
			rigidbody.mass = orig_mass;
		}
	}

	public virtual void Start()
	{
		// Caches the racer components. Either may be null, and most methods branch on which one
		// exists.
		player = (Player) gameObject.GetComponent(typeof(Player));
		ia = (IAEnemiga) gameObject.GetComponent(typeof(IAEnemiga));
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		// conexion and local_player are set only when a "multiplayerConnection" object exists.
		// Otherwise no power-up messages are sent and the rival distance checks are skipped.
		if (GameObject.Find("multiplayerConnection"))
		{
			local_player = GameObject.Find("Player");
			conexion = (Conexion) GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));
		}
	}

	/// <summary>
	/// Captures the original tilt factors, mass and y scale that cake and baby restore. For an AI
	/// only mass and scale are captured, and the tilt values stay as before.
	/// </summary>
	public virtual void InitPowerUpManager()
	{
		if (!player)
		{
			player = (Player) gameObject.GetComponent(typeof(Player));
		}
		if (player)
		{
			orig_tilt_walk_factor = player.tilt_walk_factor;
			orig_tilt_fly_factor = player.tilt_fly_factor;
			orig_mass = rigidbody.mass;
			orig_scale = transform.localScale.y;
		}
		if (!ia)
		{
			ia = (IAEnemiga) gameObject.GetComponent(typeof(IAEnemiga));
		}
		if (ia)
		{
			orig_mass = rigidbody.mass;
			orig_scale = transform.localScale.y;
		}
	}

	public virtual void Update()
	{
		// Looks up "tmp_pool" each frame until it is found. Spawned objects are parented to it
		// from then on.
		if (!pool_obj)
		{
			GameObject poolo = GameObject.Find("tmp_pool");
			if (poolo)
			{
				pool_obj = poolo.transform;
			}
		}
		if (flash_obj)
		{
			if (flash_time > 0)
			{
				// The fade is quadratic. For example, with flash_duration 0.25 and flash_time
				// 0.125, ratio is 0.5 and the alpha is 0.25.
				float ratio = flash_time / flash_duration;
				ratio *= ratio;
				flash_obj.renderer.material.SetColor("_Color", new Color(0.5f, 0, 1f, ratio));
				flash_time -= Time.deltaTime;
			}
			else
			{
				Destroy(flash_obj);
			}
		}
		if (IsHoneyInvencible())
		{
			honey_invencible_left -= Time.deltaTime;
			if (ia)
			{
				var enumerator = transform.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Transform child = (Transform) enumerator.Current;
					if (child.gameObject.name == "Tick")
					{
						child.transform.parent = null;
						((Tick)child.GetComponent(typeof(Tick))).Soltar();
						((EnemyDeath)child.GetComponent(typeof(EnemyDeath))).Muerte(false);
					}
				}
			}
			// At z -4.9 or lower, alpha switches between 0 and 1 every 0.1 seconds, because the
			// phase Repeat(time, 0.2) / 0.2 is compared with 0.5. Elsewhere the tint cycles from
			// yellowish to black every 0.5 seconds.
			if (player && player.transform.position.z <= -4.9f)
			{
				float alpha = ((Mathf.Repeat(Time.time, 0.2f) / 0.2f <= 0.5f) ? 0 : 1);
				Color color = renderer.material.color;
				color.a = alpha;
				renderer.material.color = color;
			}
			else
			{
				renderer.material.color = Vector4.Lerp(new Vector4(0.75f, 0.75f, 0.14f, 1f), new Vector4(0, 0, 0, 1f), Mathf.Repeat(Time.time, 0.5f) / 0.5f);
			}
			// Checked after the effects above, so the last frame still blinks before the
			// deactivation resets things.
			if (honey_invencible_left < 0)
			{
				DeactivateHoneyInvencible();
			}
		}
		if (HasTurboFlower())
		{
			turbo_left -= Time.deltaTime;
			if (turbo_left < 0)
			{
				DeactivateTurbo();
			}
		}
		if (HasBubble())
		{
			// After the timer hits zero it is pinned to 0 and stops decreasing. While
			// DeactivateBubble waits its 0.2 seconds, HasBubble is still true, and this guard
			// keeps the pop coroutine from starting again every frame.
			if (bubble_left != 0)
			{
				bubble_left -= Time.deltaTime;
			}
			if (bubble_left < 0)
			{
				bubble_left = 0;
				StartCoroutine_Auto(DeactivateBubble());
			}
		}
		if (HasBalloon())
		{
			balloon_left -= Time.deltaTime;
			if (balloon_left < 0)
			{
				DeactivateBalloon();
			}
		}
		if (HasSpiderweb())
		{
			spiderweb_left -= Time.deltaTime;
			if (spiderweb_left < 0)
			{
				DeactivateSpiderweb();
			}
		}
		if (HasPoison())
		{
			poison_left -= Time.deltaTime;
			// Invincibility ends poison at once. Otherwise the tint cycles from blue to black
			// every 0.5 seconds while the existing alpha is kept.
			if (poison_left < 0 || IsInvencible())
			{
				DeactivatePoison();
			}
			else
			{
				float originalAlpha = renderer.material.color.a;

				renderer.material.color = Vector4.Lerp(new Vector4(0, 0, 1f, 1f), new Vector4(0, 0, 0, 1f), Mathf.Repeat(Time.time, 0.5f) / 0.5f);

				Color color = renderer.material.color;
				color.a = originalAlpha;

				renderer.material.color = color;
			}
		}
		if (HasCake())
		{
			cake_left -= Time.deltaTime;
			if (cake_left < 0)
			{
				DeactivateCake();
			}
		}
		if (HasGhost())
		{
			ghost_left -= Time.deltaTime;
			if (ghost_left < 0)
			{
				// Started as a coroutine because DeactivateGhost waits before its sound. It zeroes
				// ghost_left right away.
				StartCoroutine_Auto(DeactivateGhost());
			}
		}
		if (HasBaby())
		{
			baby_left -= Time.deltaTime;
			if (baby_left < 0)
			{
				DeactivateBaby();
			}
		}
		if (HasRainbowFlower())
		{
			rainbow_flower_left -= Time.deltaTime;
			// Rainbow shares honey's visuals: blinking at z -4.9 or lower and the yellow-to-black
			// cycle elsewhere.
			if (player && player.transform.position.z <= -4.9f)
			{
				float alpha = ((Mathf.Repeat(Time.time, 0.2f) / 0.2f <= 0.5f) ? 0 : 1);

				Color color = renderer.material.color;
				color.a = alpha;
				renderer.material.color = color;
			}
			else
			{
				renderer.material.color = Vector4.Lerp(new Vector4(0.75f, 0.75f, 0.14f, 1f), new Vector4(0, 0, 0, 1f), Mathf.Repeat(Time.time, 0.5f) / 0.5f);
			}
			if (rainbow_flower_left < 0)
			{
				DeactivateFlowerRainbow();
			}
		}
	}

	public virtual void OnTriggerEnter(Collider colision)
	{
		// Pickups and hazards are handled only for a Player not marked esRival. AI and rival
		// objects ignore these triggers here.
		if (player && !player.esRival)
		{
			if (colision.name == "Honey")
			{
				Destroy(colision.gameObject);
				ActivateHoneyInvencible();
			}
			else
			{
				if (colision.name == "Balloon")
				{
					Destroy(colision.gameObject);
					ActivateBalloon();
				}
				else
				{
					if (colision.name == "Flor Roja")
					{
						if (player)
						{
							// A red flower gives an upward impulse plus a sideways impulse set by
							// the current tilt before turbo starts.
							player.gameObject.rigidbody.AddForce(Vector3.up * player.impulso_flor + Vector3.right * player.tilt_value, ForceMode.Impulse);
						}
						Destroy(colision.gameObject);
						ActivateTurbo();
					}
					else
					{
						if (colision.name == "Bubble")
						{
							Destroy(colision.gameObject);
							ActivateBubble();
						}
						else
						{
							if (colision.CompareTag("SpiderWeb"))
							{
								if (!IsInvencible())
								{
									if (!HasGhost())
									{
										// Only webs whose Creador name is empty, or that have no
										// Creador, affect the racer here. Webs from a named
										// shooter are skipped on this path.
										string quien = !colision.gameObject.GetComponent("Creador") ? string.Empty : ((Creador)colision.gameObject.GetComponent("Creador")).ObtenerNombre();
										if (quien == string.Empty)
										{
											// Pushes with a unit vector pointing from the racer
											// toward the web.
											Vector3 reaction = colision.transform.position - transform.position;
											reaction.Normalize();
											AddImpact(reaction * 1f, gameObject, false);
											// A bubble pops instead of the web sticking.
											if (!HasBubble())
											{
												if (!conexion || (conexion && !player.esRival))
												{
													ActivateSpiderweb();
												}
											}
											else
											{
												StartCoroutine_Auto(DeactivateBubble());
											}
										}
									}
								}
							}
							else
							{
								if (colision.name == "FlowerRainbow")
								{
                                    Destroy(colision.gameObject);
                                    if (player)
                                    {
                                        player.gameObject.rigidbody.AddForce(Vector3.up * player.impulso_flor + Vector3.right * player.tilt_value, ForceMode.Impulse);
                                    }
									ActivateFlowerRainbow();
								}
							}
						}
					}
				}
			}
		}
	}

	public virtual void OnCollisionEnter(Collision colision)
	{
		if (player && !player.esRival)
		{
			// Webs hitting the solid collider are destroyed whether they stick, pop a bubble, or
			// meet a Player that is a networked rival.
			if (colision.gameObject.CompareTag("SpiderWeb") && !HasGhost())
			{
				if (!HasBubble())
				{
					if (!conexion || (conexion && !player.esRival))
					{
						Creador creador = (Creador) colision.gameObject.GetComponent(typeof(Creador));
						// The flag is true only when this object is tagged "Rival" and the web's
						// creator is named "Player".
						bool nombre = gameObject.CompareTag("Rival") && creador && creador.ObtenerNombre() == "Player";
						// The offset is not normalized, so the push grows with the distance
						// between centres. For example, an offset of (1, 0.5, 0) becomes (2, 1,
						// 0).
						AddImpact((colision.gameObject.transform.position - transform.position) * 2.0f, colision.gameObject, nombre);
						ActivateSpiderweb();
					}
				}
				else
				{
					StartCoroutine_Auto(DeactivateBubble());
				}
				Destroy(colision.gameObject);
			}
			else
			{
				// The Poison object is not destroyed here, so it can hit again. A bubble absorbs
				// the hit instead.
				if (colision.gameObject.name == "Poison")
				{
					if (!HasBubble())
					{
						ActivatePoison();
					}
					else
					{
						StartCoroutine_Auto(DeactivateBubble());
					}
				}
			}
		}
	}

	public virtual void AddImpact(Vector3 reaction, GameObject enemy, bool isPlayer)
	{
		// Invincible racers ignore impacts. Otherwise the impact goes to the Player, or to the AI
		// with the isPlayer flag.
		if (!IsInvencible())
		{
			if (player)
			{
				player.AddImpact(reaction, enemy);
			}
			else
			{
				if (ia)
				{
					ia.AddImpact(reaction, enemy, isPlayer);
				}
			}
		}
	}

	// El jugador tiene el sonido silenciado (Player.Mute)
	public virtual bool HasMuteItem()
	{
		// False whenever no Player component exists.
		return player && !player.reproducirSonidos;
	}

	public virtual bool Steamed()
	{
		return HasBubble();
	}

	public virtual bool IsImpacted()
	{
		// Asks the Player first, then the AI. It is false when neither exists.
		return player ? player.IsImpacted() : ia && ia.IsImpacted();
	}

	public virtual BeeInfo GetBeeInfo()
	{
		// Returns the Player's bee_info, or else the AI's, or null when neither component exists.
		return player ? player.bee_info : !ia ? null : ia.bee_info;
	}

	private Player player;

	private IAEnemiga ia;

	/// <summary>
	/// Null unless Start found "multiplayerConnection". Every network message depends on it.
	/// </summary>
	private Conexion conexion;

	private LocalInfo info;

	private GameObject local_player;

	public GameObject flash;

	private GameObject flash_obj;

	/// <summary>
	/// Counts down in Update. The flash is destroyed when it reaches zero or below.
	/// </summary>
	private float flash_time;

	public float flash_duration = 0.25f;

	public GameObject burbuja;

	public GameObject flying_web;

	public GameObject stick_web;

	public GameObject garrapata;

	public GameObject mosca;

	public GameObject globo;

	public GameObject superLuciernaga;

	public GameObject mosca_roja;

	public GameObject mosca_azul;

	public GameObject roca;

	public GameObject trailPoison;

	private bool trail;

	public float honey_impact_strength = 8f;

	/// <summary>
	/// Seconds of honey left. A value above zero means honey is active.
	/// </summary>
	private float honey_invencible_left;

	public float honey_invencible_duration_ia = 2f;

	/// <summary>
	/// Honey durations by honey_lvl: x for level 1, y for level 2, z for level 3.
	/// </summary>
	public Vector3 invencible_honey_time = new Vector3(9f, 11f, 13f);

	public float rainbow_flower_impact_strength = 8f;

	private float rainbow_flower_left;

	public float rainbow_flower_duration_ia = 2f;

	public float rainbow_flower_duration = 5f;

	public float rainbow_flower_turbo_inc = 2f;

	private float turbo_left;

	public float turbo_duration_ia = 2f;

	public float turbo_fast_start_time = 3f;

	/// <summary>
	/// Turbo durations by red_flower_lvl, indexed like invencible_honey_time.
	/// </summary>
	public Vector3 turbo_time = new Vector3(2f, 3f, 4f);

	public float turbo_inc = 2f;

	/// <summary>
	/// Non-null exactly while a bubble exists. HasBubble reads it directly.
	/// </summary>
	private GameObject my_bubble;

	private float bubble_left;

	public float bubble_duration = 8f;

	private GameObject my_balloon;

	private float balloon_left;

	public float balloon_duration = 8f;

	private float spiderweb_left;

	public float spiderweb_duration = 2f;

	public float spiderweb_tilt_factor = 0.5f;

	public float spiderweb_speed_factor = 0.5f;

	private float poison_left;

	public float poison_tilt_factor = 1f;

	public float poison_duration = 10f;

	private float cake_left;

	public float cake_duration = 8f;

	public float cake_mult_speed = 0.8f;

	public float cake_mult_accel = 0.8f;

	public float cake_impact_time = 0.1f;

	public float cake_tilt_walk_factor = 4;

	public float cake_tilt_fly_factor = 14;

	public float cake_mass = 3f;

	public float cake_scale = 3f;

	/// <summary>
	/// The orig_ values are captured by InitPowerUpManager and written back when cake or baby ends
	/// with no other size effect active.
	/// </summary>
	private float orig_tilt_walk_factor;

	private float orig_tilt_fly_factor;

	private float orig_mass;

	private float orig_scale;

	private float ghost_left;

	public float ghost_duration = 8f;

	private float baby_left;

	public float baby_duration = 8f;

	public float baby_mult_speed = 1.5f;

	public float baby_mult_accel = 1.5f;

	public float baby_impact_time = 0.1f;

	public float baby_tilt_walk_factor = 13;

	public float baby_tilt_fly_factor = 30;

	public float baby_mass = 0.52f;

	public float baby_scale = 1f;

	/// <summary>
	/// Parent for spawned projectiles, trails and returned balloons. It stays null until "tmp_pool"
	/// exists.
	/// </summary>
	private Transform pool_obj;
}
