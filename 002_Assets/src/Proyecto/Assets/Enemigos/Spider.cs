/*
 * Each frame, while an object named "Player" exists, the spider turns to face it and picks one of
 * two idle animations depending on whether the player is more than one unit above. It also fires a
 * web when the player is within 5 units and the cooldown has passed. Facing and firing first test
 * which of four 90° bands of z rotation the spider sits in, so left and right are worked out along
 * the surface it is mounted on. Disparar raises disparando for 0.15 s, and while it is up the
 * facing and idle animation are not updated. Touching the player pushes it with AddImpact.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Spider : MonoBehaviour {
	
	public GameObject tela;
	private GameObject instancia;
	private string direccion;
	public float shoot_speed = 7.5f;
	public float shoot_period = 4;
	private bool disparando = false;
	private float last_time_shot = 0;
	
	public float hit_strenght = 5;
	
	private Animacion animacion;
	private GameObject target;
	
	public virtual void Start () {
		
		animacion = transform.GetComponent("Animacion") as Animacion;
		
		target = GameObject.Find("Player");
		
		// Without gravity the spider is fixed in place by freezing every position and rotation
		// axis.
		if(!rigidbody.useGravity) rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
	}
	
	
	public virtual void Update () {
		// If the player is missing, the else branch at the end retries GameObject.Find every frame
		// until it appears.
		if(target)
		{
			if(!disparando)
			{
				if(target.transform.position.y > transform.position.y+1) animacion.CambiarAnimacion(3,6,10);
				else animacion.CambiarAnimacion(0,2,10);	
								
				// Facing is done only through the sign of the x scale (±2). For example, z = 90
				// falls in the 45–135 band, where a player higher than the spider gives -2.
				if((transform.eulerAngles.z >= 315) || (transform.eulerAngles.z < 45))
				{
					if(target.transform.position.x > transform.position.x ) transform.localScale = new Vector3(-2, transform.localScale.y, transform.localScale.z);
					else transform.localScale = new Vector3(2, transform.localScale.y, transform.localScale.z);
				}
				else if((transform.eulerAngles.z >= 45) && (transform.eulerAngles.z < 135))
				
				{
					if(target.transform.position.y > transform.position.y ) transform.localScale = new Vector3(-2, transform.localScale.y, transform.localScale.z);
					else transform.localScale = new Vector3(2, transform.localScale.y, transform.localScale.z);
				}
				else if((transform.eulerAngles.z >= 135) && (transform.eulerAngles.z < 225))
				
				{
					if(target.transform.position.x > transform.position.x ) transform.localScale = new Vector3(2, transform.localScale.y, transform.localScale.z);
					else transform.localScale = new Vector3(-2, transform.localScale.y, transform.localScale.z);
				}
				else if((transform.eulerAngles.z >= 225) && (transform.eulerAngles.z < 315))
				
				{
					if(target.transform.position.y > transform.position.y ) transform.localScale = new Vector3(2, transform.localScale.y, transform.localScale.z);
					else transform.localScale = new Vector3(-2, transform.localScale.y, transform.localScale.z);
				}
			}
			
			// The cooldown uses the time of the last shot. With last_time_shot = 0 and
			// shoot_period = 4, the first shot can come only once Time.time exceeds 4. After a
			// shot at 10, the next can come only after 14.
			if((Vector3.Distance(target.transform.position,transform.position) < 5) && ( last_time_shot +shoot_period < Time.time ) )
			{
				// Within each rotation band, the spawn offset, the web's rotation and the
				// direction string passed to Tela.Direccion depend on which side of the spider the
				// player is on.
				if((transform.eulerAngles.z >= 315) || (transform.eulerAngles.z < 45))
				{
					if(target.transform.position.y <= transform.position.y)
					{
						if(target.transform.position.x > transform.position.x ){ instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x - 0.25f, transform.position.y - 0.15f, -0.5f), Quaternion.Euler(0,0,-90)); ((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Derecha", shoot_speed);}
						else {instancia = (GameObject)Instantiate(tela,new Vector3(transform.position.x + 0.25f, transform.position.y - 0.15f, -0.5f), Quaternion.Euler(0,0,90)); ((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Izquierda", shoot_speed);}
					}
					else
					{
						if(target.transform.position.x > transform.position.x ) instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x + 0.5f, transform.position.y - 0.15f, -0.5f), Quaternion.identity);
						else instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x - 0.5f, transform.position.y - 0.15f, -0.5f), Quaternion.identity);
						((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Arriba", shoot_speed);
					}
				}
				else if((transform.eulerAngles.z >= 45) && (transform.eulerAngles.z < 135))
				
				{
					if(target.transform.position.y >= transform.position.y) instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x + 0.15f, transform.position.y + 0.25f, -0.5f), Quaternion.Euler(0,0,90));
					else instancia = (GameObject)Instantiate(tela,new Vector3(transform.position.x - 0.15f, transform.position.y - 0.25f, -0.5f), Quaternion.Euler(0,0,90));
					((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Izquierda", shoot_speed);
				}
				else if((transform.eulerAngles.z >= 135) && (transform.eulerAngles.z < 225))
				
				{
					if((target.transform.position.y >= transform.position.y))
					{
						if(target.transform.position.x > transform.position.x ) { instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x - 0.25f, transform.position.y - 0.15f, -0.5f), Quaternion.Euler(0,0,-90)); ((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Derecha", shoot_speed);}
						else { instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x + 0.25f, transform.position.y - 0.15f, -0.5f), Quaternion.Euler(0,0,90)); ((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Izquierda", shoot_speed);}
					}
					else
					{
						if(target.transform.position.x > transform.position.x ) instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x + 0.5f, transform.position.y - 0.15f, -0.5f), Quaternion.Euler(0,0,180));					
						else instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x - 0.5f, transform.position.y - 0.15f, -0.5f), Quaternion.Euler(0,0,180));						
						((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Abajo", shoot_speed);
					}
				}
				else if((transform.eulerAngles.z >= 225) && (transform.eulerAngles.z < 315))
				
				{
					if(target.transform.position.y >= transform.position.y) instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x + 0.15f, transform.position.y + 0.25f, -0.5f), Quaternion.Euler(0,0,-90));
					else instancia = (GameObject)Instantiate(tela, new Vector3(transform.position.x - 0.15f, transform.position.y - 0.25f, -0.5f), Quaternion.Euler(0,0,-90));
					((instancia.AddComponent("Tela") as Tela) as Tela).Direccion("Derecha", shoot_speed);
				}
				
				if(instancia != null)
				{
					// As a trigger, the web reports overlaps and does not push bodies physically.
					// Parenting it to the spider makes it follow the spider's transform.
					instancia.collider.isTrigger = true;
					instancia.transform.parent = this.transform;
					StartCoroutine(Disparar());
					last_time_shot = Time.time;
					// Clearing the reference makes each frame's null check reflect only a web
					// spawned in that frame.
					instancia = null;
				}
			}
		}
		else target = GameObject.Find("Player");
	}
	
	
	public virtual IEnumerator Disparar()
	{
		disparando = true;
		
		// This tests the height threshold against the object tagged "Player", not against the
		// cached target, and uses 0.5 units instead of the 1 unit used in Update.
		if(GameObject.FindWithTag("Player").transform.position.y > transform.position.y + 0.5f)
		{
			animacion.CambiarAnimacion(11,13);
			yield return new WaitForSeconds(0.15f);
		}
		
		else
		{
			animacion.CambiarAnimacion(7,10);
			yield return new WaitForSeconds(0.15f);
		}
		
			
		disparando = false;
	}
	
	
	public void OnCollisionEnter(Collision colision)
	{
		if(colision.gameObject.CompareTag("Player"))
		{
			// This local shadows the target field and is the Player component of the colliding
			// object.
			var target = colision.gameObject.GetComponent("Player") as Player;
			
			// The break means only the first contact point is used, so the push is the negated
			// normal of that contact scaled by hit_strenght.
			foreach (ContactPoint contacto in colision.contacts)
			{
				target.AddImpact(-contacto.normal * hit_strenght, gameObject);
				break;
			}
		}
	}
}
