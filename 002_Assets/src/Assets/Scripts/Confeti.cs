/*
 * Gives a confetti piece a random frame group from its Animacion and a random spin direction. It
 * parents the piece to "ConfetiParent", or to the main camera if that is absent. Each frame it
 * spins and drops in local space, and it destroys itself once it is 10 world units below the
 * camera.
 */
using UnityEngine;
using System;
[Serializable]
 public class Confeti : MonoBehaviour
{
    public float rot_speed;
    public float fall_speed;
    private bool rot_direction;
    
    
    public Confeti(){
    rot_speed=400;
    fall_speed=2.0f;
    }    
    

	public virtual void  Start()
	{
		Animacion anim=(gameObject.GetComponent("Animacion") as Animacion);
		// Frames come in groups of six; group n covers frames n*6 to n*6+5.
		int n_anim=UnityEngine.Random.Range(0,anim.imagenes.Length /6-1 );
		
		anim.CambiarAnimacion(n_anim*6,(n_anim*6)+5);
		// The integer Range excludes its maximum, so the starting frame is 0 to 4.
		anim.imagenActual=UnityEngine.Random.Range(0,5);
        rot_direction = UnityEngine.Random.value > 0.5f;
        if(GameObject.Find("ConfetiParent"))
		{
			transform.parent = GameObject.Find("ConfetiParent").transform;
		}
		else
		{		
			transform.parent = Camera.main.transform;
		}
	}

	public virtual void  Update()
	{
		transform.Rotate((!rot_direction ? -1 : 1) * Vector3.forward * Time.deltaTime * rot_speed);
        Vector3 posicion = transform.localPosition;
        posicion.y = transform.localPosition.y - fall_speed * Time.deltaTime;
        transform.localPosition = posicion;
		
        // Compared in world space, so a moving camera parent still counts.
        if (transform.position.y < Camera.mainCamera.transform.position.y - 10f)
			GameObject.Destroy(this.gameObject);
	}
}
