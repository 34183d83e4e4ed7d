/*
 * Runs a frog that hops in place and knocks players back. Landing on something below it plays a
 * short squash and starts Inicializar. That coroutine waits, blinks, and plays frames 2 through 8,
 * adding an upward impulse on frame 4. The inicializar flag keeps a new cycle from starting while
 * one is running. A frog that falls below y = -10 is destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Frog : MonoBehaviour
{
	public Texture2D[] imagenes;
	private bool inicializar;
	
	public float hit_strenght = 5;
	
	public float jump_strength = 7;
	public float jump_period = 1.5f;

	public virtual void Update() {
		if (transform.position.y < -10) Destroy(gameObject);
	}
	
	public virtual IEnumerator Inicializar()
	{
		inicializar = true;
		// imagenes needs at least 9 textures, because indices 0 through 8 are used.
		renderer.material.mainTexture = imagenes[0];
		yield return new WaitForSeconds(jump_period);
		renderer.material.mainTexture = imagenes[2];
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[1];
		yield return new WaitForSeconds(jump_period);
		renderer.material.mainTexture = imagenes[2];
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[3];
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[4];
		// The impulse is scaled by mass, so the launch speed equals jump_strength whatever the
		// mass.
		rigidbody.AddForce(Vector3.up * (jump_strength * rigidbody.mass), ForceMode.Impulse);
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[5];
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[6];
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[7];
		yield return new WaitForSeconds(0.05f);
		renderer.material.mainTexture = imagenes[8];
		inicializar = false;
	}
	
	public virtual IEnumerator OnCollisionEnter(Collision colision)
	{
		if (colision.gameObject.CompareTag("Player")) {
			Player player = colision.gameObject.GetComponent("Player") as Player;
			// The break limits the knockback to the first contact, pushing along the reversed
			// contact normal.
			for (int i = 0; i < colision.contacts.Length; i++) {
				player.AddImpact(-colision.contacts[i].normal * hit_strenght, gameObject);
				break;		//solo afecta una vez no las que haya
			}
		}
		else if (transform.position.y > colision.transform.position.y) {
			if (!inicializar) {
				renderer.material.mainTexture = imagenes[4];
				yield return new WaitForSeconds(0.05f);
				renderer.material.mainTexture = imagenes[3];
				yield return new WaitForSeconds(0.05f);
				StartCoroutine(Inicializar());
			}
		}
		else
			inicializar = false;
	}
	
	public virtual void OnDrawGizmos()
	{
		// The peak height is taken as v²/18.6; with jump_strength 7, that is 49/18.6 ≈ 2.63 units
		// above the frog.
		float max_height = (jump_strength * jump_strength) / 18.6f;
		
		Gizmos.color = Color.green;
		Gizmos.DrawIcon(new Vector3(transform.position.x, (transform.position.y + max_height), transform.position.z), "baloon.png");
		Gizmos.DrawLine(new Vector3(transform.position.x, (transform.position.y+max_height), transform.position.z), transform.position);

	}
}
