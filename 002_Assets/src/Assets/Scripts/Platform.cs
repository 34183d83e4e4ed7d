using UnityEngine;
using System.Collections;

[System.Serializable]
public class Platform : MonoBehaviour {
	public bool plataformaInestable = false;					//¿Plataforma Inestable?
	public float esperaInestable = 0.5f;						//Tiempo de espera de la ineestabilidad de la plataforma	
	
	public float velocidadCaida = 0.15f;						//Velocidad de la caída de la plataforma

	public bool plataformaDeslizante = false;					//¿Plataforma deslizante?
	public float velocidadPlataformaDeslizante = 0.1f;			//Velocidad de la plataforma deslizante

	private string accion;										//Acción actual (cayendo, moviendose)
	
	private Collider block;										//Bloque que bloquea el paso por arriba
	
	private Vector3 puntoA, puntoB;								//Posiciones finales de la plataforma deslizante
	private Vector3 posicionInicial,posicionFinal;				//Posicion final e inicial de la plataforma deslizante 
	
	private GameObject player;									//Player

	public virtual void OnEnable () {
		//Si la plataforma está activada y el tag es esPlataforma
		//Quitamos la colisión entre el player y la plataforma
		if(gameObject.CompareTag("Plataforma")) {

			if(!block && transform.FindChild("Block"))block = transform.FindChild("Block").collider;
			if(!player)player = GameObject.Find("Player");
			// The player passes through the block until OnTriggerEnter decides otherwise.
			if(player && block)Physics.IgnoreCollision(player.collider,block,true);

		}
	}
	
	/* Plataforma Deslizante
	 	Asignar a la plataforma y crear como hijo "Posicion Final" para darle la posicion final donde se
	 	moverá entre ambas. Además recibe la velocidad de desplazamiento.
	
	 * Plataforma Inestable
	 	Plataforma que al caerse desaparece. Cuando el player entre en colisión, la plataforma 
	 	empezará a caer mientras se pone transparente y destruyendola de la escena. La velocidad
	 	y el tiempo de espera se puede cambiar dentro de la inspección del script.
	 	
	 * Soporte de Plataforma
	 	Encima de la plataforma básica hay un "Soporte" que al chocar con una plataforma, da igual el angulo,
	 	evitará que nos colemos por arriba.
	*/
	
	//Inicialización donde cogemos el punto inicial y final de la plataforma deslizante
	//Además iniciamos los tag y las capas tanto de la plataforma como del soporte
	//También seleccionamos la capa donde estarán los objetos plataforma y el soporte
	public virtual void Start () {	
		if(plataformaDeslizante) {								
			puntoA = transform.position;						
			// Requires a child named "Posicion Final", which sets the far end of the slide.
			puntoB = transform.FindChild("Posicion Final").transform.position;	
			
			posicionInicial = puntoA;
			posicionFinal = puntoB;		
				
			float x = 0.001f;
			var pos = transform.position;
			pos.z = x;
			transform.position = pos;
					
			// If both points are equal, accion is never set to "Moviendo" and the platform stays
			// still.
			if(puntoA != puntoB)accion = "Moviendo";
		}
		if(transform.FindChild("Block"))block = transform.FindChild("Block").collider;
			
		if(gameObject.CompareTag("Plataforma")) {
			//Si tiene algunos soporte, le asignamos el tag y layer
			if(transform.FindChild("Block")){	
				gameObject.tag = "Plataforma";
				block.tag = "Plataforma";
			
				gameObject.layer = 10;
				block.gameObject.layer = 10;
			}
				
			if(!collider){
				gameObject.AddComponent("BoxCollider");
				(collider as BoxCollider).size = new Vector3(1.1f,1.1f,1);
			}
			
			// The trigger only detects the player. Solid contact comes from the block.
			collider.isTrigger = true;
			if(!player)player = GameObject.Find("Player");
			if(player && block)Physics.IgnoreCollision(player.collider,block,true);
		} else {
			gameObject.tag = "Plataforma Solida";			
			if(block)block.tag = "Plataforma Solida";
			
			gameObject.layer = 11;
			if(block)block.gameObject.layer = 11;
		}
			
		//Ajustamos todas las plataformas a una profundidad determinada
		if(gameObject.name.StartsWith("Codo")) {
			if(gameObject.transform.position.z != -0.02f) {
				float x = -0.02f;
				var pos = gameObject.transform.position;
				pos.z = x;
				gameObject.transform.position = pos;
			}
		} else if(gameObject.name.Contains("Infinita")) {
			if(gameObject.transform.position.z != -0.01f) {
				float x = -0.01f;
				var pos = gameObject.transform.position;
				pos.z = x;			
				gameObject.transform.position = pos;
			}
		} else {
			if(gameObject.transform.position.z != 0) {
				float x = 0;
				var pos = gameObject.transform.position;
				pos.z = x;				
				gameObject.transform.position = pos;
			}
		}
	}
	
	public virtual void Update () {
		//Plataforma indestable de movimiento descendente
		if(plataformaInestable && accion == "Cayendo") {
			if(!player)player = GameObject.Find("Player");

			//Movimiento descendente
			float y = transform.position.y - velocidadCaida*Time.deltaTime;
			var pos = transform.position;
			pos.y = y;
			transform.position = pos;
			
			//Destrucción = cuando la plataforma está muy abajo del player
			if(!(transform.position.y + 15 >= player.transform.position.y)) {			
				Destroy(gameObject);
			}
		}
		
		//Movimiento de la plataforma deslizante
		if(accion == "Moviendo") {
			// The blend weight runs 1 → 0 → 1 once every 1/velocidadPlataformaDeslizante seconds,
			// so 0.1 gives a 10 s round trip. It is driven by Time.time, so platforms with the
			// same speed move in step.
			float angulo =  Mathf.Cos(Time.time*velocidadPlataformaDeslizante*2*Mathf.PI)*0.5f+0.5f;

			// This overwrites the whole position every frame, including the z depth set in Start,
			// with a mix of the two captured points.
			transform.position = puntoA*angulo+puntoB*(1-angulo);
		}
	}
	
	//Método que da información de la plataforma
	public virtual float LineSide2D(Vector3 p, Vector3 l, Vector3 l_2) {
		// Signed 2D cross product. With l=(0,0), l_2=(1,0) and p=(0,1) it gives 1, so a positive
		// value means p lies on the left of the line from l towards l_2.
		return ((l_2.x - l.x)*(p.y - l.y) - (l_2.y-l.y)*(p.x-l.x));
	}

	//Cambiar acción de la plataforma
	public virtual void CambiarAccion(string nuevaAccion) {
		accion = nuevaAccion;
	}
	
	//Obtener si la plataforma es deslizante
	public virtual bool ObtenerEsDeslizante() {
		return plataformaDeslizante;
	}
	
	//Obtener si la plataforma es inestable
	public virtual bool ObtenerEsInestable() {
		return plataformaInestable;
	}
	
	//Obtener el tiempo de la espera de la plataforma inestable
	public virtual float ObtenerEsperaInestable() {
		return esperaInestable;
	}
	
	//Método que se utiliza cuando el player entra en colisión
	public virtual IEnumerator OnTriggerEnter(Collider other) {
		//La plataforma se abre en su posición Y y permite saltar a través de ella
		
		if(block && other.CompareTag("Player")) {
			if(!player)player = GameObject.Find("Player");
			
			//Dependiendo de la posición X del player, "bloqueara" o permitira por los lados
			Vector3 lado2 = transform.position + transform.rotation * Vector3.right;
			float line_side = LineSide2D(other.transform.position,transform.position,lado2);
			
			//Si el lado del jugador es distinto al de la plataforma o la velocidad vertical
			//del player es superior a 0.01 entonces se desactivará la colisión con el block de la plataforma
			if(line_side < 0 || !(other.rigidbody.velocity.y < 0.01f)) {
				Physics.IgnoreCollision(other,block,true);
			}
			 else {
				Physics.IgnoreCollision(other,block,false);
				if(plataformaInestable) {
					// Unity runs this method as a coroutine, so the fall starts after the wait
					// even if the player has already left.
					yield return new WaitForSeconds(esperaInestable);
					accion = "Cayendo";
				}
			}
		}
	}
	
	//Se lanza cuando el player sale de la plataforma
	public virtual void OnTriggerExit(Collider other) {
		if(block && other.CompareTag("Player")) {
			//Desactivamos la colisión y dejando "bloqueado" el objeto
			Physics.IgnoreCollision(other,block,true);
		}
	}
	
	//Dibujos de la plataforma deslizante
	public virtual void OnDrawGizmos() {
		if(plataformaDeslizante) {
			Gizmos.color = Color.blue;
			if(!Application.isPlaying) {
				Gizmos.DrawIcon(transform.position,"baloon.png");
				if(transform.FindChild("Posicion Final")){
					Gizmos.DrawLine(transform.position,transform.FindChild("Posicion Final").position);
				}
				Gizmos.DrawIcon(transform.FindChild("Posicion Final").position,"baloon.png");
			} else {
				// In play mode the transform moves, so the ends captured in Start are drawn
				// instead.
				Gizmos.DrawIcon(posicionInicial,"baloon.png");
				if(transform.FindChild("Posicion Final")){
					Gizmos.DrawLine(posicionInicial,posicionFinal);
				}
				Gizmos.DrawIcon(posicionFinal,"baloon.png");
			}
		}
	}
}
