/*
 * Moves a projectile straight along one of four string-named directions at a speed set by
 * Direccion, and destroys it once x reaches 6 or -6 or y strays 12 units from where it started.
 */
using UnityEngine;

[System.Serializable]
public class Tela : MonoBehaviour {

	string direccion;
	float shoot_speed;
	float origen_y;

	// Use this for initialization
	public virtual void Start () {

	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Each branch aims 100 units ahead, so MoveTowards moves a steady shoot_speed units per
		// second without ever arriving; z is pinned to -0.5.
		if(direccion == "Derecha")
			transform.position = Vector3.MoveTowards(transform.position,
													new Vector3(transform.position.x+100,transform.position.y,-0.5f),
													Time.deltaTime*shoot_speed);
		if(direccion == "Izquierda")
			transform.position = Vector3.MoveTowards(transform.position,
													new Vector3(transform.position.x-100,transform.position.y,-0.5f),
													Time.deltaTime*shoot_speed);
		if(direccion == "Arriba")
			transform.position = Vector3.MoveTowards(transform.position,
													new Vector3(transform.position.x,transform.position.y+100,-0.5f),
													Time.deltaTime*shoot_speed);
		if(direccion == "Abajo")
			transform.position = Vector3.MoveTowards(transform.position,
													new Vector3(transform.position.x,transform.position.y-100,-0.5f),
													Time.deltaTime*shoot_speed);
		if(transform.position.x >= 6 || transform.position.x <= -6 || transform.position.y >= origen_y + 12 || transform.position.y <= origen_y - 12)
			Destroy(gameObject);
	}

	/// <summary>
	/// Call right after spawning: until then no direction string matches and the object stays
	/// still, and origen_y taken here anchors the 12-unit vertical limit.
	/// </summary>
	public virtual void Direccion (string dir, float speed) {
		direccion = dir;
		shoot_speed = speed;
		origen_y = transform.position.y;
	}
}
