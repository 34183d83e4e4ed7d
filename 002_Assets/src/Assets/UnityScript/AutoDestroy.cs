/*
 * When enabled, waits tiempo seconds, then removes the object at once or, with fadeOut, lets
 * Update ease the material alpha toward zero each frame first. Removal clears the particle systems
 * of pooled objects and deactivates them; other objects are destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AutoDestroy : MonoBehaviour
{
	// Variables
	public float tiempo;
	public bool fadeOut;
	public bool is_pooled;
	private bool desvanecer;
	private float alphaInicial;
	
	// Métodos
	public void  OnEnable () {StartCoroutine(this.StartAutoDestroyCount());}
	
	public IEnumerator  StartAutoDestroyCount (){
		yield return new WaitForSeconds(tiempo);
		
		if(fadeOut){
			alphaInicial = renderer.material.color.a;
			desvanecer = true;
		}
		else this.DoDestroy();
	}
	
	public void  Update (){
		if(desvanecer){
			Color color = renderer.material.color;
			color.a = Mathf.Lerp(color.a, 0, Time.deltaTime * 10);
			renderer.material.color = color;
			if(renderer.material.color.a < 0.01f){
				desvanecer = false;
				// Restores the starting alpha so a pooled object is opaque again when it is next
				// enabled.
				color.a = alphaInicial;
				renderer.material.color = color;
				this.DoDestroy();
			}
		}
	}
	
	public void  DoDestroy (){
		if(is_pooled){
			Component[] psystems = GetComponentsInChildren(typeof(ParticleSystem));
			
			for(int i = 0; i < psystems.Length; i++) (psystems[i] as ParticleSystem).Clear();
			
			LocalInfo.MutantSetActiveRecursively(gameObject, false);
		}else Destroy(gameObject);
	}
}
