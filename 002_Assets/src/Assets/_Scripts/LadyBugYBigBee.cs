using UnityEngine;

/// <summary>
/// Runs in the editor too. Update keeps the waypoint children in step with puntosTrayecto while
/// editing and moves the object only in Play Mode.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class LadyBugYBigBee : MonoBehaviour {

	// Variables públicas
		
	// Establece la cantidad de puntos que ha de tener en cuenta este objeto móvil
	public int puntosTrayecto;
	// Establece el radio de giro del recorrido del objeto
	public float radio = 3;
	// Establece la velocidad del recorrido
	public float velocidad = 30;
	// Establece, en caso de colisión, la fuerza con la que ha de colisionar el jugador
	public float hit_strenght = 7;
	
	// Variables privadas
	
	// Establece el vector de posición inicial del objeto
	private Vector2 puntoInicial;
	// Establece el punto actual en el que se encuentra el objeto móvil
	private int puntoActual = 0;
	// Establece los vectores de puntos de trayecto del objeto móvil
	private Vector2[] puntos;
	// Establece el objeto Player en caso de que exista
	private GameObject player;
	
	// Función que se ejecuta al inicio del Script
	// Establece los parámetros de posición ideales para el objeto móvil
	public void Start () 
	{
		if( Application.isPlaying )
		{
			this.puntoInicial = transform.position;
		
			// Waypoints are used only when radio is zero or less. A positive radio means circular
			// motion.
			if( radio <= 0 )
			{
				// One extra slot holds the start position so the route returns home. For example,
				// 3 children give 4 points, and index 3 is the start.
				puntos = new Vector2[ puntosTrayecto + 1 ];
							
				for ( int i = 0; i < puntos.Length; i++ )
				{
					if( i < puntosTrayecto )
					{
						// Child i is taken as waypoint i, so child order sets the route.
						puntos[i].x = transform.GetChild(i).position.x;
						puntos[i].y = transform.GetChild(i).position.y;
					}else{
						puntos[i].x = puntoInicial.x;
						puntos[i].y = puntoInicial.y;
					}
				}
			}
			
			player = GameObject.Find( "Player" );
		}
	}
	
	// Función que comprueba en cada Update() si el juego se encuentra en Play Mode y actúa en consecuencia
	public void Update () 
	{
		if( !Application.isPlaying )
		{
			this.puntoInicial = transform.position;
		
			// Removal works from the highest index down by name. New points are created only for
			// the names that are missing.
			if( puntosTrayecto != transform.childCount )
			{
				if( puntosTrayecto < transform.childCount )
				{
					for ( int i = transform.childCount - 1; i >= puntosTrayecto; i-- )
					{
						DestroyImmediate( transform.FindChild( "Punto Final " + i ).gameObject );
					}
				}else{
					for ( int i = 0; i < puntosTrayecto; i++ )
					{
						if( !transform.FindChild("Punto Final " + i ) )
						{
							var new_point = new GameObject();
							new_point.name = "Punto Final " + i;
							new_point.AddComponent( "Posicion Final" );
													
							new_point.transform.parent = transform;
							// New waypoints appear on the object itself until they are dragged
							// away.
							new_point.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
			
			puntos = new Vector2[ puntosTrayecto + 1 ];
			
			for ( int i = 0; i < puntos.Length; i++ )
			{
				if( i < puntosTrayecto )
				{
					puntos[i].x = transform.GetChild(i).position.x;
					puntos[i].y = transform.GetChild(i).position.y;
				}else{
					puntos[i].x = puntoInicial.x;
					puntos[i].y = puntoInicial.y;
				}
			}
			
		}
		else
		{
			if( radio > 0 )
			{
				// The orbit centre sits radio units to the right of the start point. With radio 3
				// and a start of (0,0), the centre is (3,0). The object turns clockwise at
				// velocidad degrees per second.
				Vector2 new_point = puntoInicial + Vector2.right * radio;
					
				transform.RotateAround( new Vector3( new_point.x, new_point.y, transform.position.z ), -Vector3.forward, velocidad * Time.deltaTime );
			}else if( puntosTrayecto > 0 ){

				bool puntoAlcanzado = false;
					
				// Exact equality works because MoveTowards returns the target itself once it is
				// within one step. Only x and y are compared, since z is forced to -0.2.
				if( transform.position.x == puntos[puntoActual].x )
				{
					if( transform.position.y == puntos[puntoActual].y )
					{
						// After the last entry, which is the start, the index wraps to 0.
						this.puntoActual = ++this.puntoActual % puntos.Length;
						puntoAlcanzado = true;
					}
				}
				
				if( !puntoAlcanzado )
				{
					transform.position = Vector3.MoveTowards( transform.position, new Vector3( puntos[puntoActual].x, puntos[puntoActual].y, -0.2f ), velocidad * Time.deltaTime );
					
					// Si es la abeja vamos a orientar la dirección del sprite, sino no lo hacemos
					if( name == "BigBee" )
					{
						// The x scale is positive when the target is at or to the left of the
						// object, and negative otherwise.
						float nuevaEscalaEnX = Mathf.Abs( transform.localScale.x ) * ( transform.position.x >= puntos[puntoActual].x ? 1 : -1 );
						
						Vector3 nuevaEscala = transform.localScale;
						nuevaEscala.x = nuevaEscalaEnX;
						
						this.transform.localScale = nuevaEscala;
					}
				}
			}
			
			// Ahora condicionaremos la orientación del sprite en función de la posición del Player
			if( player != null )
			{
				if( player.transform.position.x <= transform.position.x )
				{
					if( transform.name == "LadyBug" )
					{
						// For LadyBug, the x scale is overwritten each frame with a magnitude of
						// 2. Its sign depends only on the player's side.
						int nuevaEscalaEnX = -2;
				
						Vector3 nuevaEscala = transform.localScale;
						nuevaEscala.x = nuevaEscalaEnX;
						
						this.transform.localScale = nuevaEscala;
					}
				}else{
					if( transform.name == "LadyBug" )
					{
						int nuevaEscalaEnX = 2;
				
						Vector3 nuevaEscala = transform.localScale;
						nuevaEscala.x = nuevaEscalaEnX;
						
						this.transform.localScale = nuevaEscala;
					}
				}
			}else {
				// The lookup is retried every frame until a Player object exists.
				player = GameObject.Find( "Player" );
			}
		}
		
		for ( int i = 0; i < transform.childCount; i++ )
		{
			// Waypoint children are shown only while editing a path-mode object. They stay hidden
			// during play.
			LocalInfo.MutantSetActiveRecursively( transform.GetChild( i ).gameObject, !Application.isPlaying && radio <= 0 );
		}
	}
	
	// Función para relacionar el contacto entre coliders
	public void OnCollisionEnter( Collision colision )
	{
		if( colision.gameObject.CompareTag("Player") )
		{
			Player player = colision.gameObject.GetComponent( "Player" ) as Player;
			
			foreach ( ContactPoint point in colision.contacts ) 
			{
				// Only the first contact is used. The player is pushed opposite the contact
				// normal.
				player.AddImpact( -point.normal * hit_strenght, this.gameObject );
                break;
			}
		}
	}
	
	// Función para mostrar los datos del objeto móvil en escena
	public void OnDrawGizmos()
	{
		if( radio > 0 )
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere( puntoInicial + Vector2.right * radio, radio );
		}else if( puntos != null ) {
			Gizmos.color = Color.red;
			
			for( int i=0; i < puntos.Length; i++ )
			{
				Vector2 puntoActual = puntos[i];
                // Point 0 is joined to the last entry, the start, which closes the drawn loop.
                Vector2 puntoAnterior = i != 0 ? puntos[ i - 1 ] : puntos[ puntosTrayecto ];
				
				Gizmos.DrawIcon( puntoActual, "baloon.png" );
				Gizmos.DrawLine( puntoActual, puntoAnterior );
			}
		}
	}
}
