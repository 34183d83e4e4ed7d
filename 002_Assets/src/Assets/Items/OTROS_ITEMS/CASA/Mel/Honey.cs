/*
 * Works as a sticky trap for the object named "Player" through trigger callbacks. Start caches
 * LocalInfo, pools the drop effects and sets the idle animation. When the player enters, the trap
 * switches to the active animation. It then either pops the player's bubble, or traps the player
 * and spawns one drop near them. While the player stays, Update's timer raises drop every
 * timeNextDrop seconds so OnTriggerStay adds more drops, and leaving releases the player and
 * resets the animation.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class Honey : MonoBehaviour
{
	public float timeNextDrop = 0.2f;

	public GameObject[] drops;

	public float drag_strength = 3f;

	/// <summary>
	/// Update sets this true each time the timer elapses and clears it on the next Update, so
	/// OnTriggerStay calls in between see it and spawn a drop.
	/// </summary>
	private bool drop;

	private float lastUpdate;

	private float dt;

	private Animacion animacion;

	private AnimacionSheet animacion_sheet;

	private LocalInfo info;

	public virtual void Start()
	{
		this.info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		int num = 0;
		while (num < this.drops.Length)
		{
			// Five pooled copies of each drop prefab are prepared so the GetPooledFX calls in the
			// triggers can reuse them.
			this.info.PrecachePooledFX(this.drops[num], 5);
			num++;
		}
		this.animacion = (Animacion)base.gameObject.GetComponent(typeof(Animacion));
		this.animacion_sheet = (AnimacionSheet)base.gameObject.GetComponent(typeof(AnimacionSheet));
		if (this.animacion_sheet)
		{
			this.animacion_sheet.timeFrame = 0;
		}
		else if (this.animacion)
		{
			this.animacion.CambiarAnimacion(0, 0);
		}
		this.lastUpdate = Time.time;
	}

	public virtual void OnTriggerEnter(Collider colision)
	{
		if (colision.name == "Player")
		{
			PowerUpManager powerUpManager = (object)colision.gameObject.GetComponent("PowerUpManager") as PowerUpManager;
			Player player;
			player = (object)colision.gameObject.GetComponent("Player") as Player;
			if (this.animacion_sheet)
			{
				this.animacion_sheet.timeFrame = 0.05f;
			}
			else if (this.animacion)
			{
				this.animacion.CambiarAnimacion(0, 3);
			}
			// A bubble absorbs the trap: it is deactivated and the player is not trapped. A ghost
			// or rainbow flower skips both trapping and the drop.
			if (powerUpManager.HasBubble())
			{
				this.StartCoroutine(powerUpManager.DeactivateBubble());
			}
			else if (!powerUpManager.HasGhost() && !powerUpManager.HasRainbowFlower())
			{
				player.HoneyTrap(true, this);
				// Picks one of drops[0] to drops[3] and places it within 0.7 units of the player
				// in x and y, at z = -0.5.
				GameObject pooledFX = this.info.GetPooledFX(this.drops[UnityEngine.Random.Range(0, 4)]);
				pooledFX.transform.position = new Vector3((float)((float)colision.transform.position.x + UnityEngine.Random.Range(-0.7f, 0.7f)), (float)((float)colision.transform.position.y + UnityEngine.Random.Range(-0.7f, 0.7f)), (float)-0.5f);
			}
		}
	}

	public virtual void OnTriggerStay(Collider colision)
	{
		if (colision.name == "Player")
		{
			Player player = (object)colision.gameObject.GetComponent("Player") as Player;
			PowerUpManager powerUpManager = (object)colision.gameObject.GetComponent("PowerUpManager") as PowerUpManager;
			// Traps again on any stay step where the player is not yet trapped and has no
			// invincibility, bubble or ghost. A player whose protection ends while inside the
			// honey therefore still gets caught.
			if (!powerUpManager.IsInvencible() && !powerUpManager.HasBubble() && !Boo.Lang.Runtime.RuntimeServices.ToBool(player.IsHoneyTrap()) && !powerUpManager.HasGhost())
			{
				player.HoneyTrap(true, this);
			}
			if (this.drop && !powerUpManager.HasGhost() && !powerUpManager.HasRainbowFlower())
			{
				GameObject pooledFX = this.info.GetPooledFX(this.drops[UnityEngine.Random.Range(0, 4)]);
				pooledFX.transform.position = new Vector3((float)((float)colision.transform.position.x + UnityEngine.Random.Range(-0.7f, 0.7f)), (float)((float)colision.transform.position.y + UnityEngine.Random.Range(-0.7f, 0.7f)), (float)-0.5f);
			}
		}
	}

	public virtual void OnTriggerExit(Collider colision)
	{
		if (colision.name == "Player")
		{
			Player player = (object)colision.gameObject.GetComponent("Player") as Player;
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(player.IsHoneyTrap()))
			{
				player.HoneyTrap(false, this);
			}
			if (this.animacion_sheet)
			{
				this.animacion_sheet.timeFrame = 0;
				this.animacion_sheet.current_frame = 0;
			}
			else if (this.animacion)
			{
				this.animacion.CambiarAnimacion(0, 0);
			}
		}
	}

	public virtual void Update()
	{
		this.drop = false;
		// Example: timeNextDrop 0.2 with frames 1/60 s apart gives dt ≈ 0.2 after 12 frames. Drop
		// then turns true, and dt restarts from 0.
		this.dt += Time.time - this.lastUpdate;
		if (this.dt >= this.timeNextDrop)
		{
			this.dt = 0;
			this.drop = true;
		}
		this.lastUpdate = Time.time;
	}

	public virtual void Main()
	{
	}
}
