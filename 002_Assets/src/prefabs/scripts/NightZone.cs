/*
 * Darkens the screen while a non-rival player is inside this box trigger. Entering creates a black
 * overlay as a child of the main camera and raises its alpha toward night_max_darkness. Leaving
 * sets exiting_night, so Update fades the overlay back to zero, then destroys it and forgets the
 * player. Each frame the overlay material also gets the player's screen position and the fade
 * limits, which SetLightZone can change. The zone destroys itself once the camera view has moved
 * wholly above it.
 */
using UnityEngine;

[System.Serializable]
public class NightZone : MonoBehaviour
{
	public float night_max_darkness = 0.7f;
	public float night_transition_time = 0.88f;
	
	float current_fadein;
	float desired_fadein;
	float current_fadeout;
	float desired_fadeout;
	public float min_fadein = 0.025f;
	public float min_fadeout = 0.2f;
	
	public Material	night_material;
	public GameObject night_prefab;
	GameObject night_object;
	/// <summary>
	/// The -1 is never drawn, because OnTriggerEnter sets 0.01 before the first fade step.
	/// </summary>
	float current_alpha = -1;
	
	GameObject player;
	bool exiting_night;
	
	public void Start()
	{
		desired_fadein = min_fadein;
		desired_fadeout = min_fadeout;
		
		current_fadein = desired_fadein;
		current_fadeout = desired_fadeout;
		
		exiting_night = false;
	}
	
	public void Update()
	{
		if (night_object)
		{
			Color c = Color.black;
			
			// The step is night_max_darkness/night_transition_time per second, so a full fade
			// takes night_transition_time seconds; with 0.7 and 0.88, alpha moves about 0.8 per
			// second.
			current_alpha = Mathf.MoveTowards(current_alpha, exiting_night ? 0 : night_max_darkness, Time.deltaTime * night_max_darkness / night_transition_time);
			c.a = current_alpha;
			night_object.renderer.material.SetColor("_MainColor", c);
			
			if (player)	night_object.renderer.material.SetVector("_LightPos", Camera.mainCamera.WorldToScreenPoint(player.transform.position));
			
			night_object.renderer.material.SetFloat("_FadeInLimit", current_fadein);
			night_object.renderer.material.SetFloat("_FadeOutLimit", current_fadeout);
			
			// The step size grows with total game time, not frame time: at Time.time 10 the limits
			// move up to 0.01 per frame.
			current_fadein = Mathf.MoveTowards(current_fadein, desired_fadein, 0.001f * Time.time);
			current_fadeout = Mathf.MoveTowards(current_fadeout, desired_fadeout, 0.001f * Time.time);
			
			// Alpha only reaches zero while exiting, since entering starts it at 0.01 and
			// otherwise the target is night_max_darkness.
			if (current_alpha <= 0)
			{
				player = null;
				Destroy(night_object);
				night_object = null;
				exiting_night = false;
			}
		}
		
		// Destroys the zone when the camera's bottom edge (centre y minus orthographic size) is
		// above the box top; for example, camera y 40 with size 7.5 gives 32.5, which is above 25
		// for a zone at y 20 with height 10.
		float thisHalfHeight = (collider as BoxCollider).size.y * 0.5f;
		if (!exiting_night && (Camera.mainCamera.transform.position.y - Camera.mainCamera.orthographicSize > transform.position.y + thisHalfHeight))
			Destroy(gameObject);
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !((Player)other.gameObject.GetComponent(typeof(Player))).esRival)
		{
			// A re-entry during fade-out keeps the existing overlay and only clears exiting_night
			// below, so the overlay fades back in from its current alpha.
			if (!night_object)
			{
				night_object = (GameObject)Instantiate(night_prefab, Camera.mainCamera.transform.position, Quaternion.identity);
				night_object.name = "NightLayer";
				night_object.transform.parent = Camera.mainCamera.transform;
				night_object.transform.localPosition = new Vector3(night_object.transform.localPosition.x, night_object.transform.localPosition.y, 8.2f);
				night_object.renderer.material = night_material;
				
				current_fadein = min_fadein;
				current_fadeout = min_fadeout;
				
				current_alpha = 0.01f;
			}
			
			// This reads night_object's world z, so it has to run after the overlay has been
			// created above.
			GameObject[] temp=GameObject.FindGameObjectsWithTag("Firefly");
			for(int i=0;i<temp.Length;i++){					
					temp[i].transform.position = new Vector3(temp[i].transform.position.x, temp[i].transform.position.y, night_object.transform.position.z - 0.001f);					
			}
			
			player = other.gameObject;
			transform.parent = GameObject.Find("Zonas").transform;
			
			exiting_night = false;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player") && !((Player)other.gameObject.GetComponent(typeof(Player))).esRival)
		{
			exiting_night = true;
		}
	}
	
	public void SetLightZone(float fade_in, float fade_out)
	{
		// Values under the minimums are raised to them, and Update then eases the current limits
		// toward these.
		desired_fadein = Mathf.Max(fade_in, min_fadein);
		desired_fadeout = Mathf.Max(fade_out, min_fadeout);
	}
	
	public GameObject GetNightObject() { return night_object; }
	/// <summary>
	/// This stays true through the fade-out, because player is cleared only when the overlay is
	/// destroyed.
	/// </summary>
	public bool HasPlayerInside() { return player != null; }
	
	public void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.2f, 0.2f, 0.2f);
		Gizmos.DrawIcon(transform.position, "wind_g_big_a01.png");
		Gizmos.DrawWireCube(transform.position, new Vector3((collider as BoxCollider).size.x, (collider as BoxCollider).size.y, 0));
	}
}
