/*
 * Animates an image by its object name and spawns a copy of movil once. "ImagenIphone" rocks about
 * z, and "ImagenJoystick" slides its child "ImagenJoystickBull". Any other object, including the
 * iPhone image, repeatedly runs a coroutine that clears Animacion.unaVez for one frame after a
 * random wait. The first Player trigger contact attaches a single copy of movil to the camera.
 */
using UnityEngine;
using System;
using System.Collections;
[Serializable]
 public class CierreOjosAnimacion : MonoBehaviour
{
		public GameObject movil;
		private  GameObject nuevoMovil;
		private  bool movilInstanciado;
		private bool cierre_ojos;
		
		public virtual void  Start()
		{
			// Detached at start, so the object no longer follows its former parent.
			transform.parent=null;
		}
		
		public virtual void  Update()
		{
			if(gameObject.name=="ImagenIphone")
			{
				// PingPong(t*45, 30) - 15 swings z between -15 and +15 degrees.
				float rot_z = Mathf.PingPong(Time.time*45 , 30) - 15;	
				Quaternion rot = transform.localRotation;
				Vector3 rot_eu = rot.eulerAngles;
				rot_eu.z = rot_z;
				rot.eulerAngles = rot_eu;
				transform.localRotation = rot;	
			}
			else if(gameObject.name=="ImagenJoystick"){
				transform.FindChild("ImagenJoystickBull").localPosition=new Vector3(Mathf.PingPong(Time.time*1.78f,0.5f)-0.25f,0.27f,0);
				// Holding the flag true every frame keeps the joystick image from ever starting
				// CierreOjos.
				cierre_ojos=true;
				}
			if (!cierre_ojos)
			{
				cierre_ojos=true;
				StartCoroutine(CierreOjos());
			}
				
		}
		
		
		public virtual IEnumerator CierreOjos()
		{
			// Waits 1 to 4 seconds, then holds unaVez false for exactly one frame.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f,4f));
			(gameObject.GetComponent("Animacion") as Animacion).unaVez=false;
				yield return null;
			(gameObject.GetComponent("Animacion") as Animacion).unaVez=true;
			
			// Clearing the flag lets the next Update start another cycle.
			cierre_ojos=false;
		}

		public virtual void  OnTriggerEnter(Collider colision)
		{
			if (colision.CompareTag("Player")&&(!movilInstanciado))
			{
				movilInstanciado=true;
				nuevoMovil= (GameObject) Instantiate(movil);
				Color color_movil=nuevoMovil.renderer.material.color;
				color_movil.a=1;
				nuevoMovil.renderer.material.color=color_movil;
				nuevoMovil.transform.parent=Camera.main.transform;
				// Placed orthographicSize - 4 above the camera centre and 9.9 units forward in
				// camera space.
				nuevoMovil.transform.localPosition=new Vector3(0,Camera.mainCamera.orthographicSize-4,9.9f);
			}
		}
}
