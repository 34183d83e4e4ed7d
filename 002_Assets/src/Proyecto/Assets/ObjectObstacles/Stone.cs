/*
 * The stone breaks apart on collision. Start pools three copies of each fragment prefab and, when
 * an activador child exists, constrains the rigidbody. A collision with anything except the object
 * named by its Creador hurts or pushes a Player or IAEnemiga, or kills an enemy if the Player
 * threw it. It then spawns its fragments, plays a sound and destroys itself. A trigger entered by
 * "Player" lifts the activador constraints.
 */
using UnityEngine;

[System.Serializable]
public class Stone : MonoBehaviour
{

	public GameObject[] trozos;
	public float hit_strenght = 7;
	
	LocalInfo info;
	Transform activador;
	
	public virtual void  Start ()
	{
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		
		for(int i=0; i<trozos.Length; i++)
			info.PrecachePooledFX(trozos[i], 3);
		
		activador = transform.FindChild("activador");
		if(activador) {
			// With BreakableDownUpper, only z position and x/y rotation are frozen, and the
			// activador is removed so no trigger has to release the stone.
			if(GetComponent(typeof(BreakableDownUpper))) {
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
				Destroy(activador.gameObject);
			}
			else {
				// Otherwise, vertical movement and all rotation are added to the existing
				// constraints until the player enters the trigger.
				rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
				rigidbody.constraints |= RigidbodyConstraints.FreezeRotation;
			}
		}
	}
	
	public virtual void  Update ()
	{
		if((rigidbody.constraints | RigidbodyConstraints.FreezeRotationZ) == 0)
			transform.Rotate(Vector3.forward);
	}
	
	public virtual void OnCollisionEnter(Collision colision)
	{
		
		// With no Creador component, creator is empty. Hitting the object whose name equals
		// creator leaves the stone intact.
		string creator = GetComponent("Creador") ? (GetComponent("Creador") as Creador).ObtenerNombre() : "";
		
		GameObject  destructo = null;
		PowerUpManager combo_honey = null;
		
		Player player = (Player)FindObjectOfType(typeof(Player));
		
		if(colision.gameObject.name != creator) {
		
			Player target = (Player)colision.gameObject.GetComponent(typeof(Player));
			
			if(target) {
				combo_honey = (PowerUpManager)target.gameObject.GetComponent(typeof(PowerUpManager));
				// Without honey invincibility, each contact point applies an impact and sound. The
				// player's whole energy is drained unless it has a bubble. With invincibility, the
				// player's last speed is restored instead.
				if(!combo_honey.IsHoneyInvencible()) {
				foreach (ContactPoint contacto in colision.contacts) {
					if(!combo_honey.HasBubble()) target.AddEnergy(target.GetMaxEnergy() * -1);
						target.AddImpact(-contacto.normal * hit_strenght , gameObject);
						target.PlaySound(target.player_sounds[8], target.transform);
					}
				}
				else target.rigidbody.velocity = target.GetLastSpeed();
			}
			
			else if(colision.gameObject.CompareTag("Enemigo") && creator != "" && GameObject.Find(creator).CompareTag("Player")) {
				// This branch is reached only for enemies hit by a stone whose creator is tagged
				// Player. The bool passed to Muerte marks whether the enemy is named "BigBee".
				EnemyDeath target_death = (EnemyDeath)colision.gameObject.GetComponent(typeof(EnemyDeath));
				if(target_death)
					target_death.Muerte(colision.gameObject.name == "BigBee");
			}
			
			else  {
				IAEnemiga target_ia = (IAEnemiga)colision.gameObject.GetComponent(typeof(IAEnemiga));
				if(target_ia) {
					combo_honey = (PowerUpManager)target_ia.gameObject.GetComponent(typeof(PowerUpManager));
					if(!combo_honey.IsHoneyInvencible()) {
						if(target_ia.renderer.isVisible) player.PlaySound(player.object_sounds[28], player.transform);
						foreach (ContactPoint contacto in colision.contacts) {
							// The last argument is true only when the creator's name is "Player".
							target_ia.AddImpact(-contacto.normal * hit_strenght, gameObject ,  creator=="Player" );
						}
					}
					else target_ia.rigidbody.velocity = target_ia.GetLastSpeed();
				}
			}
		
			for(int i = 0; i < trozos.Length; i++) {
				if(!info) info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
				// A pooled fragment is used when available; otherwise a new one is instantiated
				// and activated.
				if((destructo = info.GetPooledFX(trozos[i]))==null) {
					destructo = (GameObject)Instantiate(trozos[i], transform.position, Quaternion.identity);
					LocalInfo.MutantSetActiveRecursively(destructo, true);
				}
				destructo.transform.position = transform.position;
				
				// During honey invincibility, fragments get mass 0.1 and a velocity change with x
				// in [0, 15) and y in [3, 9).
				if(combo_honey && combo_honey.IsHoneyInvencible()) {
					destructo.rigidbody.mass = 0.1f;
					Vector3 porciones = new Vector3(Random.value * 15, Random.value * 6 + 3, 0);
					destructo.rigidbody.AddForce(porciones, ForceMode.VelocityChange);
		 		}
		
			}
			
			// destructo holds the last fragment placed, so the break sound plays at that fragment.
			if(destructo && player)player.PlaySound(player.player_sounds[3], destructo.transform);
		
			Destroy(this.gameObject);
		
		}
	}
	
	public  void  OnTriggerEnter ( Collider colision  ){
		// This checks the object's name, not its tag. It leaves only z position and x/y rotation
		// frozen and removes the activador.
		if ( colision.gameObject.name == "Player" ) {
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			rigidbody.WakeUp();
			if(activador) Destroy(activador.gameObject);
		}
	}
}
