/*
 * Stretches the object to the camera's full vertical view, twice the orthographic size.
 */
using UnityEngine;

[System.Serializable]
public class FondoRetina : MonoBehaviour
{
	public virtual void Start() {
		float size = Camera.mainCamera.orthographicSize * 2;
		transform.localScale = new Vector3(transform.localScale.x, size, transform.localScale.z);
	}
}
