/*
 * On its first collision, drops monedas copies of the moneda prefab one every 0.1 s, each up to a
 * unit sideways and half a unit up; ObtenerMonedasCompletado turns true after the last.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EndOfCupPlayersDestroy : MonoBehaviour
{
	public GameObject moneda;
	public int monedas = 10;

	private bool loaded;
	private bool monedas_soltadas;
	private bool monedas_completado;

	public virtual void Start()
	{
		loaded = true;
	}

	// Al caer al suelo de la zona final la abeja suelta sus monedas
	public virtual IEnumerator OnCollisionEnter(Collision colision)
	{
		if (monedas_soltadas || !moneda) yield break;
		// Set before the first wait, so later collisions start no second drop.
		monedas_soltadas = true;
		for (int i = 0; i < monedas; i++)
		{
			Instantiate(moneda, transform.position + new Vector3(Random.Range(-1f, 1f), 0.5f, 0), Quaternion.identity);
			yield return new WaitForSeconds(0.1f);
		}
		monedas_completado = true;
	}

	public virtual bool ObtenerMonedasCompletado()
	{
		return monedas_completado;
	}

	public virtual bool IsAlreadyLoaded()
	{
		return loaded;
	}
}
