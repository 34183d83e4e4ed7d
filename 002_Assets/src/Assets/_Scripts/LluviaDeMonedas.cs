using UnityEngine;
using System.Collections;

[System.Serializable]
public class LluviaDeMonedas : MonoBehaviour {

	// Variables públicas
	public GameObject moneda;
	public int monedasTotales;
	public float freno_caida;
	
	// Variables privadas
	private int monedasConcedidas = 0;
	private Ray ray;
	LocalInfo info;
	private float time;
	
	// Función inicial
	public void Start()
	{
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent( "LocalInfo" );
	}
	
	// Función de Actualización de juego
	public void Update () 
	{
		instaceCoin();
		
		// A new coroutine starts every frame. Each one, once all coins are spawned, waits 0.5 s
		// and then checks for coins still falling.
		StartCoroutine( finiquitarRegalo() );
		
		RaycastHit hit = new RaycastHit();
		
		// The ray changes only on a single touch or a click. Otherwise the previous ray is kept.
		if ( Input.touchCount == 1 )
			ray = Camera.main.ScreenPointToRay( Input.touches[0].position );
		else if ( Input.GetMouseButtonDown( 0 ) )
			ray = Camera.main.ScreenPointToRay( Input.mousePosition );


		if ( ( Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began ) || Input.GetMouseButtonDown( 0 ) )
		{
			if ( Physics.Raycast( ray, out hit ) && hit.collider.gameObject.CompareTag("Moneda") ) 
			{
				info.ReproducirSonido( SoundList.ITEM_COIN );
				
				// En caso de tocar una moneda, recolectamos el item
				( (Item)hit.collider.gameObject.GetComponent(typeof(Item))).Capture();
				
                // The coin balance and the collected total both rise by one per tap.
                info.usuario.coins = info.usuario.coins + 1;
				info.usuario.guardar = "OK";
				info.usuario.coinsCollected = info.usuario.coinsCollected + 1;
				
				info.checkAchievementsCoinsCollected();
			}
		}
	}
	
	// Función de parada
	public IEnumerator finiquitarRegalo()
	{
		if( monedasConcedidas >= monedasTotales )
		{
			yield return new WaitForSeconds( 0.5f );

			// En caso de que ya hayamos lanzado todas las monedas y no tengamos alguna cayendo por el juego, desactivamos el objeto
			if( !GameObject.Find( "monedaTocable" ) )
				LocalInfo.MutantSetActiveRecursively( this.gameObject, false );
		}
	}
	
	// Función de instanciacción de monedas
	public void instaceCoin()
	{
		// Hemos de instanciar hasta que hayamos conseguido sacar las monedas totales
		if ( monedasConcedidas < monedasTotales )
		{
			time += Time.deltaTime;
			// A new random threshold is drawn each frame, so gaps fall between 0.25 and 0.5 s.
			if( time >= Random.Range( 0.25f, 0.5f ) )
			{
				monedasConcedidas++;
				
				float posX = Random.Range(-4.3f, 4.3f);
				// This is the top edge of the orthographic view. Adding half the coin height
				// spawns the coin just above it.
				float posY = Camera.mainCamera.transform.position.y + Camera.mainCamera.orthographicSize;
				
				// Generamos la altura del objeto
				Vector3 coinPosition = new Vector3( posX, posY + (moneda.transform.localScale.y / 2 ), -9.5f );

				var instaceCoin = (GameObject)Instantiate( moneda, coinPosition, Quaternion.identity);
				// finiquitarRegalo finds falling coins by this name.
				instaceCoin.name = "monedaTocable";
				instaceCoin.rigidbody.drag = freno_caida;
				instaceCoin.rigidbody.useGravity = true;
				
				// Establecemos el alto y el ancho del objeto necesario para coger el objeto
				Vector3 temporalSizeCoin = ((BoxCollider)instaceCoin.GetComponent(typeof(BoxCollider))).size;
				// The hit box becomes 1.5 by 1.5 so taps land more easily.
				temporalSizeCoin.x = 1.5f;
				((BoxCollider)instaceCoin.GetComponent(typeof(BoxCollider))).size = temporalSizeCoin;
				
				temporalSizeCoin = ((BoxCollider)instaceCoin.GetComponent(typeof(BoxCollider))).size;
				temporalSizeCoin.y = 1.5f;
				((BoxCollider)instaceCoin.GetComponent(typeof(BoxCollider))).size = temporalSizeCoin;
				
				// Establecemos que las monedas destruyan a los 5 segundos de vida
				((Item)instaceCoin.GetComponent(typeof(Item))).destroy_timer = 5;

				time = 0;
			}
		}
	}
}
