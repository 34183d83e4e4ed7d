/*
 * Plays a pooled particle effect at this object's renderer centre, on z 0, when the player, its
 * honey collider, a firefly or one of the named rivals enters the trigger.
 */
using UnityEngine;

[System.Serializable]
public class Particula_Item : MonoBehaviour
{
	public GameObject particula_item;
	LocalInfo info=null;
	
	public void Start(){
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		// Asks LocalInfo to precache five pooled copies before any trigger calls GetPooledFX.
		if (particula_item)	info.PrecachePooledFX(particula_item, 5);
	}
	
	public void OnTriggerEnter(Collider colision)
	{
		if (colision.name == "Player" || colision.name=="HoneyCollider" || colision.CompareTag("Firefly")
		 || colision.name == "Rival A" || colision.name == "Rival B" || colision.name == "Rival C"
		|| colision.name == "Rival D" || colision.name == "Rival E" || colision.name == "Rival F" || colision.name == "Rival G"
		)
		{
			if(particula_item)
			{
				var part = info.GetPooledFX(particula_item);
				part.transform.position = new Vector3(renderer.bounds.center.x, renderer.bounds.center.y, 0);
			}
		}
	}
}
