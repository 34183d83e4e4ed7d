/*
 * Centrar must be called first: it sets the action and caches the parent's Player. After that,
 * Update moves this object toward the player's x,y at z = -1, at up to one unit per second.
 */
using UnityEngine;

[System.Serializable]
public class SpiderWebPlayer : MonoBehaviour {
	
	public float tiempoDestruccion = 5;
	
	
	private string accion;
	
	private Player player;
	public virtual void OnTriggerEnter (Collider colision)
	{
	}
	
	public virtual void Update () {
		
		switch(accion)
		{
			case "Centrar":
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, -1), Time.deltaTime);
				break;
		}
		
	}
	
	public virtual void Centrar()
	{
		accion = "Centrar";
		if (player == null)
			player = (Player)transform.parent.GetComponent(typeof(Player));
		Autodestruccion();
	}
	
	public virtual void Autodestruccion()
	{
	}
}
