/*
 * Spikes that knock the player back along the reversed contact normal unless the PowerUpManager
 * reports invincibility. On the mill objects, a hit counts only if Mill.ObtenerPinchos accepts the
 * propeller that touched.
 */
using UnityEngine;

[System.Serializable]
public class Pinchos : MonoBehaviour
{	
	public float hit_strenght;
	
	public Pinchos()
	{
		// Default strength 7, used below as the scale of the impact.
		this.hit_strenght = 7;
	}
	
	public void OnCollisionEnter(Collision colision)
	{
		if(colision.gameObject.name == "Player")
		{	
			Player player = (colision.gameObject.GetComponent("Player") as Player);
			PowerUpManager powerups = (colision.gameObject.GetComponent("PowerUpManager") as PowerUpManager);
			
			if(player && powerups && !powerups.IsInvencible())
			{
				foreach(var contact in colision.contacts)
				{
					if(gameObject.name == "Mill_Big" || gameObject.name == "Mill_Small")
					{
						Mill comp = (Mill)gameObject.GetComponent(typeof(Mill));
						if(comp)
						{
							// Mira quÈ propeller fue el que chocÛ con nosotros
							var temp = (contact.thisCollider.name == "Player") ? contact.otherCollider : contact.thisCollider;
							
							// The propeller is identified by the parent name of whichever collider
							// in the contact is not the player's.
							if(comp.ObtenerPinchos(temp.transform.parent.name)) player.AddImpact(-contact.normal * hit_strenght, gameObject);
						}
					}
					else player.AddImpact(-contact.normal * hit_strenght, gameObject);
					break; // Solo una colisiÛn.
				}
			}
		}
	}
}
