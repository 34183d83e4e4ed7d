/*
 * Moves a butterfly toward its child "Posicion Final" and destroys it on arrival. While it is not
 * dying, it drops a random prize every intervalo_premios seconds. Start flips the sprite to face
 * the direction of travel. It also turns the seven prize weights into cumulative probabilities,
 * which SoltarPremio compares against a random value to pick an index into premios.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ButterFly : MonoBehaviour
{
	public dataPremio porcentajesPremio;

	public float intervalo_premios;

	public float premio_desaparece;

	public float velocidad;

	public float hit_strenght;

	public GameObject[] premios;

	private Vector3 puntoFinal;

	private bool soltarPremio;

	public EnemyDeath enemyDeath;

	private GameObject pool;

	public ButterFly()
	{
		intervalo_premios = 1f;
		premio_desaparece = 3f;
		velocidad = 1f;
		hit_strenght = 6f;
	}

	public virtual void Start()
	{
		puntoFinal = base.transform.FindChild("Posicion Final").position;
		enemyDeath = (EnemyDeath)base.transform.GetComponent(typeof(EnemyDeath));
		// Flips the sprite by setting its x scale to +4 or -4, depending on which side the end
		// point lies.
		if (base.transform.position.x > puntoFinal.x)
		{
			Vector3 vector = base.transform.localScale;
			vector.x = 4f;
			base.transform.localScale = vector;
		}
		else
		{
			Vector3 vector = base.transform.localScale;
			vector.x = -4f;
			base.transform.localScale = vector;
		}
		// Example: with corazon 1, moneda 3 and all other weights 0, the total is 4. The
		// cumulative values are 0.25 for indices 0 to 5 and 1.0 for index 6.
		float num2 = porcentajesPremio.corazon + porcentajesPremio.diamanteVerde + porcentajesPremio.diamanteAzul + porcentajesPremio.diamanteAmarillo + porcentajesPremio.diamanteRojo + porcentajesPremio.diamanteLila + porcentajesPremio.moneda;
		float num3 = 0f;
		for (int i = 0; i < 7; i++)
		{
			switch (i)
			{
			case 0:
				num3 += porcentajesPremio.corazon;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			case 1:
				num3 += porcentajesPremio.diamanteVerde;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			case 2:
				num3 += porcentajesPremio.diamanteAzul;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			case 3:
				num3 += porcentajesPremio.diamanteAmarillo;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			case 4:
				num3 += porcentajesPremio.diamanteRojo;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			case 5:
				num3 += porcentajesPremio.diamanteLila;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			case 6:
				num3 += porcentajesPremio.moneda;
				porcentajesPremio.SetComputedProb(num3 / num2, i);
				break;
			}
		}
	}

	public virtual void Update()
	{
		// Also pulls z to -0.2 while moving at velocidad units per second.
		base.transform.position = Vector3.MoveTowards(base.transform.position, new Vector3(puntoFinal.x, puntoFinal.y, -0.2f), velocidad * Time.deltaTime);
		// soltarPremio stays true until the coroutine finishes, so only one drop is pending at a
		// time; the sound plays once per drop.
		if (!soltarPremio && !enemyDeath.IsDying())
		{
			base.audio.Play();
			soltarPremio = true;
			StartCoroutine(SoltarPremio());
		}
		// Arrival compares x and y only, since it uses the current z.
		if (base.transform.position == new Vector3(puntoFinal.x, puntoFinal.y, base.transform.position.z))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public virtual void OnCollisionEnter(Collision colision)
	{
		if (colision.gameObject.CompareTag("Player"))
		{
			Player player = colision.gameObject.GetComponent("Player") as Player;
			ContactPoint[] contacts = colision.contacts;
			foreach (ContactPoint p in contacts)
			{
				// Uses only the first contact: an impulse of hit_strenght along the reversed
				// normal.
				player.AddImpact(-p.normal * hit_strenght, base.gameObject);
				break;
			}
		}
	}

	public virtual IEnumerator SoltarPremio()
	{
		yield return new WaitForSeconds(intervalo_premios);
		float rand_premio = UnityEngine.Random.value;
		int j = 0;
		// Picks the first index whose cumulative value is above the random value. With the example
		// weights, 0.1 gives index 0 and 0.6 gives index 6.
		while (j < 7)
		{
			if (rand_premio < porcentajesPremio.GetComputedProb(j))
			{
				break;
			}
			j++;
		}
		GameObject new_premio = (GameObject)UnityEngine.Object.Instantiate(premios[j], new Vector3(base.transform.position.x, base.transform.position.y, -0.05f), Quaternion.identity);
		LocalInfo.MutantSetActiveRecursively(new_premio, value: true);
		new_premio.rigidbody.useGravity = true;
		// The "tmp_pool" parent is looked up once and cached in pool.
		if (!pool)
		{
			pool = GameObject.Find("tmp_pool");
		}
		if ((bool)pool)
		{
			new_premio.transform.parent = pool.transform;
		}
		// Prizes with an Item component vanish after premio_desaparece seconds, 3 by default.
		if ((bool)(new_premio.GetComponent("Item") as Item))
		{
			(new_premio.GetComponent("Item") as Item).destroy_timer = premio_desaparece;
		}
		soltarPremio = false;
	}

	/// <summary>
	/// In the editor, draws the flight path and icons at its start and end.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawIcon(base.transform.position, "baloon.png");
		Gizmos.DrawLine(base.transform.position, base.transform.FindChild("Posicion Final").position);
		Gizmos.DrawIcon(base.transform.FindChild("Posicion Final").position, "baloon.png");
	}
}
