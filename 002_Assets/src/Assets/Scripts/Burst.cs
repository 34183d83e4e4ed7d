/*
 * Shows a bubble sprite with a random texture from bubbles, raises it 2 units per second, and
 * destroys its object one second after Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Trail_Poison : MonoBehaviour {

	public Texture2D[] bubbles;

	public virtual void Start () {
		renderer.material.mainTexture = bubbles[Random.Range(0,bubbles.Length)];
		StartCoroutine(Destroy());
	}

	public virtual void Update () {
  		Vector3 position = transform.position;
  		position.y = transform.position.y + 2 * Time.deltaTime;
  		transform.position = position;
	}
	
	public virtual IEnumerator Destroy () {
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
	}
}
