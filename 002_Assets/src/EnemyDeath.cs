using UnityEngine;

[System.Serializable]
public class EnemyDeath : MonoBehaviour
{
	public float velocidad_caida = 12;
	public float velocidad_giro = 720;

	private bool muriendo;
	private PowerUpManager muerte_con_jugador;

	// El enemigo muere: deja de chocar y cae girando hasta salir de la pantalla; matar al grande da puntos al jugador
	public virtual void Muerte(bool grande)
	{
		// Guard so a second hit cannot award points twice.
		if (muriendo) return;
		muriendo = true;
		// Detached and no longer physical, so only Update moves it.
		transform.parent = null;
		if (collider) collider.enabled = false;
		if (rigidbody) rigidbody.isKinematic = true;
		if (grande) ((Puntuacion)GameObject.Find("UI").GetComponent("Puntuacion")).SumarPuntuacion((int)((Player)FindObjectOfType(typeof(Player))).kill_points);
	}

	// Mientras el jugador sea invencible por la miel, el enemigo muere al tocarlo
	public virtual void EnableDeadWithPlayer(PowerUpManager jugador)
	{
		muerte_con_jugador = jugador;
	}

	public virtual bool IsDying()
	{
		return muriendo;
	}

	public virtual void Update()
	{
		if (!muriendo) return;
		transform.position = transform.position + new Vector3(0, -velocidad_caida * Time.deltaTime, 0);
		transform.Rotate(Vector3.forward * velocidad_giro * Time.deltaTime);
		// Removed 2 units below the view: camera y 0 and size 5 give y < -7.
		if (transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize - 2) Destroy(gameObject);
	}

	public virtual void OnCollisionEnter(Collision colision)
	{
		OnTriggerEnter(colision.collider);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// Honey kills award no points.
		if (muerte_con_jugador && other.gameObject == muerte_con_jugador.gameObject && muerte_con_jugador.IsHoneyInvencible()) Muerte(false);
	}
}
