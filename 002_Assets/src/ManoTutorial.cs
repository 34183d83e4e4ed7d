using UnityEngine;
using System.Collections;

public class ManoTutorial : MonoBehaviour
{
	public float tiempoActivo;											// Tiempo que estará en escena.
	private bool desvanecer;											// Si no ha pasado el tiempo, no desaparecerá.
	
	// Use this for initialization
	public IEnumerator Start ()
	{
		yield return new WaitForSeconds(tiempoActivo);					// Esperamos un rato ...
		
		desvanecer = true;												// ... y Desvanecemos el sprite. Que lo destruya el sprite.
	}
	
	// Update is called once per frame
	public void Update ()
	{	
		// Desvanecemos el sprite.
		if(desvanecer == true)
		{
			Color color = this.renderer.material.color;
			// Each frame removes deltaTime*1.5 of the remaining alpha, e.g. about 2.5% at 60 fps.
			color.a = Mathf.Lerp(this.renderer.material.color.a, 0, Time.deltaTime * 1.5f);
			this.renderer.material.color = color;
		}
		
		// Checked every frame, even before fading; the fade only approaches zero, so this
		// threshold ends it.
		if(this.renderer.material.color.a <= 0.01f)
		{
			Destroy(this.gameObject);
		}
	}
}
