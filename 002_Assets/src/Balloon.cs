/*
 * Once Libre is called, the balloon sways 0.5 units either side of its release x, rises toward ten
 * units above the camera at 4 units per second, and is destroyed once it leaves the view plus a
 * two-unit margin.
 */
using UnityEngine;

[System.Serializable]
public class Balloon : MonoBehaviour {
	public float balloon_time = 8.0f;
	public Texture2D explode_tex;
	public float balloon_left_time;
	
	private bool libre = false;
	private float posX;

	public void Update () {
		if(libre) {
			Vector3 pos = transform.position;
			pos.x = posX + Mathf.Sin(Time.time)*0.5f;
			transform.position = pos;
			pos = transform.position;
			pos.y = Mathf.MoveTowards(transform.position.y, Camera.main.transform.position.y+10, Time.deltaTime*4);
			transform.position = pos;
			if(transform.position.y <= Camera.main.transform.position.y+UnityEngine.Camera.main.orthographicSize+2 && transform.position.y >= Camera.main.transform.position.y-UnityEngine.Camera.main.orthographicSize-2)
				return;
			GameObject.Destroy(gameObject);
		}
	}
	
	public void Libre() {
		libre = true;
		posX = transform.position.x;
	}
}
