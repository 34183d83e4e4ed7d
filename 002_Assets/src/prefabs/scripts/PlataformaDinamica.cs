/*
 * Grows and shrinks a row of platform pieces over time. Awake creates numeroInstancias inactive
 * copies of pieza, 0.5 apart starting 0.5 from this object, to the right, to the left or on both
 * sides, with the right run first in the array. Update switches on one piece (or one per side)
 * every velocidadCreciente seconds until all are shown, then switches them off in reverse every
 * velocidadDecreciente seconds, and repeats.
 */
using UnityEngine;

[System.Serializable]
public class PlataformaDinamica : MonoBehaviour
{
	public Direcciones direccion;
	public GameObject pieza;
	bool crecer;
	public int numeroInstancias;
	public float velocidadCreciente=1;
	public float velocidadDecreciente=1;
	
	/// <summary>
	/// Index of the next piece to change; for Ambas, the left partner sits at this index plus
	/// numeroInstancias.
	/// </summary>
	int ultimaInstancia;
	float ultimaPosXpos;
	float ultimaPosXneg;
	GameObject[] instancias;
	
	float lastUpdate=0;
	float dt=0;
	PlataformaDinamica script;
	
	public void Awake()
	{
		crecer = true;
		ultimaPosXpos = transform.position.x;
		ultimaPosXneg = transform.position.x;
		if(numeroInstancias>0)
		{
			switch(direccion)
			{
				case Direcciones.Derecha:
					instancias = new GameObject[numeroInstancias];
					for(int i=0;i<instancias.Length;i++)
					{
						instancias[i] = (GameObject)Instantiate(pieza, new Vector3(ultimaPosXpos+0.5f,transform.position.y,transform.position.z), Quaternion.identity);
						instancias[i].transform.parent = gameObject.transform;
						this.ultimaPosXpos += 0.5f;
						instancias[i].SetActive(false);
					}
					break;
				case Direcciones.Izquierda:
					instancias = new GameObject[numeroInstancias];
					for(int k=0;k<instancias.Length;k++)
					{
						instancias[k] = (GameObject)Instantiate(pieza, new Vector3(ultimaPosXneg-0.5f,transform.position.y,transform.position.z), Quaternion.identity);
						instancias[k].transform.parent = gameObject.transform;
						this.ultimaPosXneg -= 0.5f;
						instancias[k].SetActive(false);
					}
					break;
				case Direcciones.Ambas:
					instancias = new GameObject[numeroInstancias*2];
					int a = 0;
					for(int j=0;j<instancias.Length;j++)
					{
						// The first numeroInstancias slots go right and the rest go left, so slot
						// i and slot i + numeroInstancias are mirror pieces at equal distance.
						if (a < numeroInstancias)
						{
							instancias[j] = (GameObject)Instantiate(pieza, new Vector3(ultimaPosXpos+0.5f,transform.position.y,transform.position.z), Quaternion.identity);
							instancias[j].transform.parent = gameObject.transform;
							this.ultimaPosXpos += 0.5f;
							instancias[j].SetActive(false);
						}
						else
						{
							instancias[j] = (GameObject)Instantiate(pieza, new Vector3(ultimaPosXneg-0.5f,transform.position.y,transform.position.z), Quaternion.identity);
							instancias[j].transform.parent = gameObject.transform;							
							this.ultimaPosXneg -= 0.5f;
							instancias[j].SetActive(false);
						}						
						a++;
					}
					break;
			}
		}
		// Starts the timer so the first Update does not count time from before Awake.
		lastUpdate = Time.time;
	}
	
	public void Update()
	{
		if(numeroInstancias>0)
		{
			// Adds the time since the previous frame, so dt holds the seconds since the last
			// change.
			dt += Time.time - lastUpdate;
			if(crecer)
			{
				if(dt >= velocidadCreciente)
				{
					dt = 0;
					switch(direccion)
					{
						case Direcciones.Derecha:
						case Direcciones.Izquierda:
							instancias[ultimaInstancia].SetActive(true);
							break;
						case Direcciones.Ambas:
							instancias[ultimaInstancia].SetActive(true);
							instancias[ultimaInstancia + numeroInstancias].SetActive(true);
							break;
					}
					ultimaInstancia++;
					// With 3 pieces, the order is on 0, 1, 2, then off 2, 1, 0, then on 0 again;
					// the index is pulled back to the last slot before shrinking starts.
					if(ultimaInstancia == numeroInstancias)
					{
						ultimaInstancia = numeroInstancias - 1;
						crecer = false;
					}
				}
			}
			else
			{
				if(dt >= velocidadDecreciente)
				{
					dt = 0;
					switch(direccion)
					{
						case Direcciones.Derecha:
						case Direcciones.Izquierda:
							instancias[ultimaInstancia].SetActive(false);
							break;
						case Direcciones.Ambas:
							instancias[ultimaInstancia].SetActive(false);
							instancias[ultimaInstancia + numeroInstancias].SetActive(false);
							break;
					}
					ultimaInstancia--;
					// Below zero, the index returns to 0 and growth restarts from the piece
					// nearest the centre.
					if(ultimaInstancia < 0)
					{
						ultimaInstancia = 0;
						crecer = true;
					}
				}
			}
			lastUpdate = Time.time;
		}
	}
}
