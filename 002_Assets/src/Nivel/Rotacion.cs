/*
 * Spins the object about its z axis every frame, or rocks it back and forth, and places a pooled
 * particle effect at its renderer's centre when the player, honey collider or a firefly enters its
 * trigger. Start must run first so the effect pool is filled.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Rotacion : MonoBehaviour
{
	public float rot_speed = 100;
	public bool pingPong;
	public GameObject particula;
	private float dt;
	private float lastUpdate;
	private LocalInfo info;

	public void Start () {
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));

		if(particula) info.PrecachePooledFX(particula, 5);
	}

	public void Update () {
		// Real time ignores Time.timeScale, so the steady spin keeps going while the game is
		// paused.
		dt = Time.realtimeSinceStartup - lastUpdate;
		lastUpdate = Time.realtimeSinceStartup;

		if (pingPong) {
		  // Rocks between -8 and +8 degrees: PingPong(Time.time * 50, 16) climbs 0..16 and back at
		  // 50 degrees per second, whatever rot_speed holds.
		  if (dt > 0)
			  transform.rotation = Quaternion.Euler(0, 0, Mathf.PingPong(Time.time * 50, 16) - 8);
		}  else {
			if (dt > 0)
				transform.Rotate(Vector3.forward * dt * rot_speed);
		}
	}

	public void OnTriggerEnter (Collider colision) {
		if(colision.name == "Player" || colision.name == "HoneyCollider" || colision.CompareTag("Firefly")) {
			if(particula) {
				GameObject fx = info.GetPooledFX(particula);
				fx.transform.position = new Vector3(renderer.bounds.center.x,renderer.bounds.center.y,0);
			}
		}
	}


	public void PingPong (float velocidadRotacion) {
		pingPong = true;
		rot_speed = velocidadRotacion;
	}

}
