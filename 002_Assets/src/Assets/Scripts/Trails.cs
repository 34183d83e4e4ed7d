/*
 * Animates a particle in one of three modes: fire sinks and shrinks until its parent is destroyed,
 * stars drift sideways, fall and spin with a random texture, and smoke, chosen 0.2 seconds after
 * Start when neither flag is set, falls while its two child outputs fade out. Every frame z is
 * pinned to -0.01.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Trails : MonoBehaviour {

	public Texture2D[] estrellas;
	public bool fire;
	public bool stars;
	bool smoke;
	int direccion;
	public int vertical = 1;
	
	public virtual IEnumerator Start () {
		if(!fire && !stars) {
		yield return new WaitForSeconds(0.2f);
		smoke = true;
		}
		if(stars) {
		direccion = Random.Range(0,2);
		// Picks index 0 to 7, so estrellas needs at least eight textures.
		renderer.material.mainTexture = estrellas[Random.Range(0,8)];
		}
	}

	public virtual void Update () {
  		Vector3 position = transform.position;
  		position.z = -0.01f;
  		transform.position = position;
		if(fire) {
			position = transform.position;
			position.y = transform.position.y - 0.02f;
			transform.position = position;
			// Movement here is per frame, not per second: a unit scale reaches zero after 20
			// frames.
			transform.localScale -= new Vector3(0.05f,0.05f,0.05f);
			if(transform.localScale.x <= 0)
				Destroy(transform.parent.gameObject);
		}
		else if(stars) {
			if(transform.position.y < Camera.mainCamera.transform.position.y -15 || Mathf.Abs(transform.position.x) > 6) {
				Destroy(renderer.material);
				Destroy(transform.parent.gameObject);
			}
			// With vertical not 1, about a third of frames skip the sideways step.
			if(vertical != 1 && Random.value < 0.33f) {
				position = transform.position;
				position.x = transform.position.x + 0;
				transform.position = position;
			}
			else if(direccion == 0) {
				position = transform.position;
				position.x = transform.position.x + 0.05f;
				transform.position = position;
			}else {
				position = transform.position;
				position.x = transform.position.x - 0.05f;
				transform.position = position;
			}
			position = transform.position;
			position.y = transform.position.y - vertical*0.02f;
			transform.position = position;
			transform.Rotate(Vector3.forward * Time.deltaTime * 500);
		}
		else if(smoke) {
			position = transform.position;
			position.y = transform.position.y - 0.05f;
			transform.position = position;
			transform.FindChild("Salida 1").renderer.material.
				SetColor("_Color",Color.Lerp(transform.FindChild("Salida 1").renderer.material.
				GetColor("_Color"),new Color(0,0,0,0),Time.deltaTime * 5));
			transform.FindChild("Salida 2").renderer.material.
				SetColor("_Color",Color.Lerp(transform.FindChild("Salida 2").renderer.material.
				GetColor("_Color"),new Color(0,0,0,0),Time.deltaTime * 5));
			// Smoke is removed 10 units below the Player object, or at once when none exists.
			if((bool) GameObject.Find("Player")) {
				if(transform.position.y < GameObject.Find("Player").transform.position.y - 10)
					Destroy(gameObject);
			}else Destroy(gameObject);
		}
	}
}
