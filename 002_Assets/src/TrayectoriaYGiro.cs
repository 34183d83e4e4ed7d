using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in the editor too, so Update and OnDrawGizmos check Application.isPlaying before moving or
/// drawing the live path.
/// </summary>
[ExecuteInEditMode]
public class TrayectoriaYGiro : MonoBehaviour
{
	public float velocidad = 1;											// Velocidad de desplazamiento del enemigo.
	public float hit_strenght = 7;										// Fuerza con la que "empuja" al jugador cuando colisiona.
	private int finIdle, finGiro;										// Inicio y fin del Giro para la Animacion.

	private Vector3 puntoA, puntoB;										// Puntos de la trayectoria.
	private Vector3 posicionInicial, posicionFinal,
					siguientePunto;										// Auxiliares.

	private bool giro;													// Auxiliar para la animación rotatoria.
	
	// Use this for initialization
	public void Start ()
	{
		if(Application.isPlaying)
		{
			// Frame ranges of the idle and turn animations, chosen by enemy name. Any other name
			// leaves both at 0.
			if(this.gameObject.name == "Beetle")
			{
				finIdle = 4;
				finGiro = 6;
			}
			else if(this.gameObject.name == "Poison")
			{
				finIdle = 7;
				finGiro = 12;
			}
			else if(this.gameObject.name == "Worm")
			{
				finIdle = 7;
				finGiro = 11;
			}
			
			puntoA = this.transform.position;							// La posicion actual es el punto A
			puntoB = this.transform.FindChild("Posicion Final").position;// El punto B es el punto dibujado en escena.
			
			// Auxiliares:
			posicionInicial = puntoA;
			posicionFinal = puntoB;
			
			siguientePunto = puntoB;									// El siguiente punto al que debe ir es hacia acá.
			
			// Corregimos la dirección que mira el sprite.
			this.transform.localScale = new Vector3(this.transform.position.x > siguientePunto.x ? 2 : -2, this.transform.localScale.y, this.transform.localScale.z);
		}
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if(Application.isPlaying)
		{
			if(!giro)
			{
				// Only x is compared, because collisions can shift the path vertically.
				if (Mathf.Abs(this.transform.position.x - siguientePunto.x) < 0.25f)
				{
					// Esto para no tener que esperar que llegue al punto con exactitud, sino que lo hace cerca de ahí.
					giro = true;				// Auxiliar para la animación de giro.
					StartCoroutine(Giro());		// Empieza a girar.
				}
				else
				{
					this.transform.position = Vector3.MoveTowards(this.transform.position, siguientePunto, Time.deltaTime * velocidad);
				}
			}
			
			
			// Algoritmo para la destrucción del gameObject si se cae.
			if(this.transform.position.y < -10)
			{
				Destroy(this.gameObject);
			}
		}
		else
		{
			puntoA = this.transform.position;
		}
	}
	
	// Colisiones.
	public void OnCollisionEnter(Collision colision)
	{
	    if (colision.gameObject.CompareTag("Player"))					// Si colisiona con Player
	    {
			if(this.gameObject.name != "Worm")
			{
		        Player player = colision.gameObject.GetComponent("Player") as Player;	// Hacemos una variable player de tipo Player que sea igual a colisionador.objeto.componentet(objeto)
		        // Only the first contact point pushes the player; the break skips the rest.
		        foreach (ContactPoint contact in colision.contacts)		// Recorremos los contactos que existieron en la colisión.
		        {
					player.AddImpact(-contact.normal * hit_strenght,  this.gameObject);// variableplayer.AñadirImpacto(direccion).
		            break;
		        }
			}
			else
			{
				(this.gameObject.AddComponent("EnemyDeath") as EnemyDeath).Muerte(false);
			}
	    }
		else if (colision.gameObject.CompareTag("Plataforma") || colision.gameObject.CompareTag("Plataforma Solida") || colision.gameObject.CompareTag("Bloque"))
		{
			// Shifts the whole path by the vertical distance moved since puntoA, while x stays.
			// For example, spawning at y 3 and landing at y 1 moves every point down by 2.
			Vector3 diferenciaY = this.transform.position - puntoA;
			
			puntoA.y += diferenciaY.y;
			puntoB.y += diferenciaY.y;
			siguientePunto.y += diferenciaY.y;
		}
	}
	
	// Corrutina de giro de la animación.
	public IEnumerator Giro()
	{
		Animacion animacion = this.gameObject.GetComponent("Animacion") as Animacion;
		// Plays frames finIdle+1 to finGiro. giro stays true meanwhile, so Update neither moves
		// nor starts another turn.
		animacion.CambiarAnimacion(finIdle + 1, finGiro);
		
		while(true)
		{
			yield return null;
			
			if(animacion.ObtenerImagen() == finGiro)
			{
				break;
			}
		}
		
		animacion.CambiarAnimacion(finGiro, finGiro);

		yield return new WaitForSeconds(0.05f);
		
		// Exact comparison works because siguientePunto is only ever assigned puntoA or puntoB,
		// and collisions shift only y, equally on all three.
		siguientePunto = siguientePunto.x == puntoA.x ? puntoB : puntoA;
		
		// Corregimos la dirección que mira el sprite.
		this.transform.localScale = new Vector3(this.transform.position.x > siguientePunto.x ? 2 : -2, this.transform.localScale.y, this.transform.localScale.z);
		
		animacion.CambiarAnimacion(0, finIdle);
		giro = false;
	}
	
	// Dibujaremos el trayecto que recorrerá.
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.gray;
		
		if(!Application.isPlaying)
		{
			// Dibujaremos la línea.
			Gizmos.DrawIcon(this.transform.position, "baloon.png");
			Gizmos.DrawLine(this.transform.position, this.transform.FindChild ("Posicion Final").position);
			Gizmos.DrawIcon(this.transform.FindChild ("Posicion Final").position, "baloon.png");
		}
		else
		{
			// In play mode this draws the path stored at Start, not the shifted one.
			Gizmos.DrawIcon(posicionInicial, "baloon.png");
			Gizmos.DrawLine(posicionInicial, posicionFinal);
			Gizmos.DrawIcon(posicionFinal, "baloon.png");
		}
	}
}
