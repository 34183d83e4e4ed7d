/*
 * A breakable piñata. Start pre-builds inactive prize and shard objects under "Zonas/pool_obj",
 * choosing each prize by a weighted random draw from porcentajesPremio. A player whose last
 * vertical speed is beyond velocidadRigidbody in either direction breaks it: the shards are shown,
 * the prizes are scattered once, the player keeps that vertical speed, and the parent object is
 * destroyed.
 */
using UnityEngine;

[System.Serializable]
public class Pinat : MonoBehaviour
{
	public dataPremio porcentajesPremio;
	public float velocidadRigidbody=2.0f;  // Velocidad m√≠nima a la que puedes romper la pi√±ata.
	public int numeroPremios=10;
	public GameObject[] premios;
	public GameObject[] trozos;
	bool premiosIniciados;
	GameObject[] premios_inst;
	GameObject[] trozos_inst;
	
	public void Start() 
	{
		PreInstantiatePremios();
	}
	
	public void OnCollisionEnter(Collision colision)
	{	
		
		Player player = (Player)colision.gameObject.GetComponent(typeof(Player));
		if(player)
		{		
			// Only the vertical component counts; with 2.0, y must be above 2 or below -2.
			if((player.GetLastSpeed().y > velocidadRigidbody) || (player.GetLastSpeed().y < -velocidadRigidbody))
			{
				
				for(int i=0;i<trozos.Length;i++)
				{
					
					trozos_inst[i].transform.position = new Vector3(transform.position.x,transform.position.y,-0.5f);
					trozos_inst[i].SetActive(true);
				}
						
				// premiosIniciados limits Premios to a single call.
				if(!premiosIniciados)
				{				
					premiosIniciados = true;
					Premios();
				}
				// Sets the player's y velocity to the GetLastSpeed().y value tested above, so the
				// impact does not cancel its vertical motion.
				player.rigidbody.velocity = new Vector3(player.rigidbody.velocity.x,player.GetLastSpeed().y,player.rigidbody.velocity.z);
				
				Destroy(transform.parent.gameObject);
			}
		}
	}
	
	public void PreInstantiatePremios()
	{
		// Turns the seven weights into cumulative fractions of their total; weights 1, 1, 0, 0, 0,
		// 0, 2 give 0.25, 0.5, 0.5, 0.5, 0.5, 0.5, 1.0.
		float totalProbabilidad = porcentajesPremio.corazon + porcentajesPremio.diamanteVerde + porcentajesPremio.diamanteAzul + porcentajesPremio.diamanteAmarillo + porcentajesPremio.diamanteRojo + porcentajesPremio.diamanteLila + porcentajesPremio.moneda;
		float computedValue=0;
		for(int i=0;i<7;i++)
		{
			switch(i)
			{
				case 0:
					computedValue += porcentajesPremio.corazon;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
				case 1:
					computedValue += porcentajesPremio.diamanteVerde;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
				case 2:
					computedValue += porcentajesPremio.diamanteAzul;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
				case 3:
					computedValue += porcentajesPremio.diamanteAmarillo;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
				case 4:
					computedValue += porcentajesPremio.diamanteRojo;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
				case 5:
					computedValue += porcentajesPremio.diamanteLila;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
				case 6:
					computedValue += porcentajesPremio.moneda;
					porcentajesPremio.SetComputedProb(computedValue/totalProbabilidad,i);
					break;
			}
		}
		
		premios_inst = new GameObject[numeroPremios];
		for(int i=0;i<numeroPremios;i++)
		{
			float obtainedValue = Random.value;
			int premioIndex=0;
			// Picks the first slot whose cumulative bound is above the draw; with the bounds
			// above, 0.6 passes slots 0 to 5 and stops at 1.0, giving index 6, so premios needs
			// seven entries in weight order.
			for(int j=0;j<7;j++)
			{
				if(obtainedValue >= porcentajesPremio.GetComputedProb(j)) premioIndex=j+1; else break;			
			}
			premios_inst[i] = (GameObject)Instantiate(premios[premioIndex]);
			premios_inst[i].SetActive(false);
			premios_inst[i].transform.parent = GameObject.Find("Zonas/pool_obj").transform;
		}
		
		trozos_inst = new GameObject[trozos.Length];
		for(int i=0;i<trozos.Length;i++)
		{
			trozos_inst[i] = (GameObject)Instantiate(trozos[i]);
			trozos_inst[i].SetActive(false);
			trozos_inst[i].transform.parent = GameObject.Find("Zonas/pool_obj").transform;
		}
	}
	
	public void Premios()	
	{
		for(int i=0;i<numeroPremios;i++)
		{			
			premios_inst[i].SetActive(true);
			// Each prize appears within one unit of the centre at z -0.1 and is thrown upward with
			// an impulse of 5 to 10, plus up to 2 sideways.
			premios_inst[i].transform.position = new Vector3(transform.position.x + Random.Range(-1.0f,1.0f), transform.position.y + Random.Range(-1.0f,1.0f),-0.1f);
			premios_inst[i].rigidbody.useGravity=true;
			premios_inst[i].rigidbody.AddForce(new Vector3(Random.Range(-2.0f,2.0f),Random.Range(5.0f,10.0f),0),ForceMode.Impulse);
		}
	}
}
