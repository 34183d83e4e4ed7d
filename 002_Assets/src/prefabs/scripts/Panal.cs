/*
 * Runs in the editor only. It snaps this object to x 0, a whole-number y and z 1, and files it
 * under a "Zona N" group, with N = ceil((y - 7.5) / 15); y 20 gives Zona 1 and y 7 gives Zona 0.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class Panal : MonoBehaviour
{
	public void Update()
	{
		if (Application.isEditor)
		{
			if (transform.position.x != 0)
				transform.position = new Vector3(0, transform.position.y, transform.position.z);
	
			if (transform.position.y != Mathf.Floor(transform.position.y))
				transform.position = new Vector3(transform.position.x, Mathf.Floor(transform.position.y), transform.position.z);
				
			if (transform.name != "Zona " + Mathf.CeilToInt((transform.position.y - 7.5f)/15))
				if((GameObject.Find("Zona " +  Mathf.CeilToInt((transform.position.y - 7.5f)/15))) == null)
				{
					GameObject zona = new GameObject();
					zona.transform.parent = GameObject.Find ("Zonas").transform;
					zona.name = "Zona " + Mathf.CeilToInt((transform.position.y - 7.5f)/15);
				}
				else
					transform.parent = GameObject.Find ("Zona " + Mathf.CeilToInt((transform.position.y - 7.5f)/15)).transform;
			
			if (transform.position.z != 1)
				transform.position = new Vector3(transform.position.x, transform.position.y, 1);
		}
	}
}
