/*
 * Destroys this object's parent when it touches a collider whose object is named "panel".
 */
using UnityEngine;

[System.Serializable]
public class chetosSalir : MonoBehaviour
{
	public void OnTriggerEnter(Collider colision)
	{
		if (colision.transform.name == "panel")
		{
			Destroy(transform.parent.gameObject);
		}
	}
}
