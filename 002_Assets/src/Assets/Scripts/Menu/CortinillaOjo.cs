/*
 * Keeps its game object alive across scene loads; Main does nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class CortinillaOjo : MonoBehaviour {

	public void Awake() {
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void Main () {
		
	}
}
