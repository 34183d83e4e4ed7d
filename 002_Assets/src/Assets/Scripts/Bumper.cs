/*
 * Bounces a player that collides with this object. It counts the hit, pushes the player, can
 * complete the current mission objective and plays a random hit sound. An animation coroutine then
 * runs through the textures and, unless the player is kinematic, clears its horizontal velocity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Bumper : MonoBehaviour
{
	public Texture2D[] imagenes;

	public float hit_strenght_up;

	public float hit_strenght_down;

	private LocalInfo info;

	public Bumper()
	{
		hit_strenght_up = 8f;
		hit_strenght_down = 2f;
	}

	public virtual void Start()
	{
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}

	public virtual void OnCollisionEnter(Collision colision)
	{
		if (colision.gameObject.CompareTag("Player"))
		{
			Player player = colision.gameObject.GetComponent("Player") as Player;
			Puntuacion component = (Puntuacion)GameObject.Find("UI").GetComponent("Puntuacion");
			player.incHitBumpers();
			ContactPoint[] contacts = colision.contacts;
			// Only the first contact is used, since both branches break. Example: a normal of
			// (0,-1,0) gives -normal.y = 1, so the push is (0,8,0). A side normal (1,0,0) gives
			// (-2,0,0).
			foreach (ContactPoint contactPoint in contacts)
			{
				if (-contactPoint.normal.y > 0f)
				{
					player.AddImpact(-contactPoint.normal * hit_strenght_up, base.gameObject);
					break;
				}
				player.AddImpact(-contactPoint.normal * hit_strenght_down, base.gameObject);
				break;
			}
			if (info.mision_actual != null && info.mision_actual.mission_objective == MissionObjectivesEnum.rebote_bumper_y_posicion)
			{
				info.ObjetivoMisionConseguido();
			}
			player.PlaySound(player.hitbumper_sounds[UnityEngine.Random.Range(0, player.hitbumper_sounds.Length)], player.transform);
			StartCoroutine(Animacion(colision.gameObject));
		}
	}

	public virtual IEnumerator Animacion(GameObject player)
	{
		for (int i = 0; i < imagenes.Length; i++)
		{
			base.renderer.material.mainTexture = imagenes[i];
			// With n images the animation lasts n × 0.05 seconds before the x velocity is cleared.
			yield return new WaitForSeconds(0.05f);
		}
		if (!player.rigidbody.isKinematic)
		{
			Vector3 vector = player.rigidbody.velocity;
			vector.x = 0f;
			player.rigidbody.velocity = vector;
		}
	}
}
