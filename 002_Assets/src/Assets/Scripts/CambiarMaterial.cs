/*
 * Swaps the renderer's material for nuevoMaterial once tiempo seconds have passed after Start.
 */
using UnityEngine;
using System;
using System.Collections;
[Serializable]
 public class CambiarMaterial : MonoBehaviour
{
		public float tiempo;
		public Material nuevoMaterial;
		
		
		public virtual IEnumerator Start()
		{
			yield return new WaitForSeconds(tiempo);
			renderer.material=nuevoMaterial;
		}
}
