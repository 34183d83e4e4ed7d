/*
 * While playing, hands this object to LocalInfo.MutantSetActiveRecursively with false once it
 * falls below the main camera's view; in the editor, it keeps its z at -0.1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Trozo : MonoBehaviour
{	
	// Update is called once per frame
	public void Update ()
	{
		if(Application.isPlaying)
		{
			// The threshold is the view's bottom edge less the object's y scale. For example, a
			// camera at y 0 with size 5 and a scale of 1 gives -6.
			if(this.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize - this.transform.localScale.y)
			{
				LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
			}
		}
		else if(this.transform.position.z != -0.1f)
		{
			Vector3 posicion = this.transform.position;
			posicion.z = -0.1f;
			this.transform.position = posicion;
		}
	}
}
