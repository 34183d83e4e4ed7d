/*
 * Drives a rectangular wind zone. On play start it fills its box collider with randomly placed
 * leaf instances. Each frame it drifts them downward with the current wind, fades them in bands
 * above and below the box, and wraps them around its edges. A timer cycle switches the wind
 * between blowing and paused and, while blowing, between two directions; GetCurrentWind turns that
 * state into a vector. In the editor it only pins the object to z = 0, and in play it destroys
 * itself once the main camera climbs well above it.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class Wind : MonoBehaviour
{
	public float wind_strength = 12f;
	/// <summary>
	/// Seconds the wind blows before pausing; zero or less keeps it blowing forever.
	/// </summary>
	public float wind_duration;
	/// <summary>
	/// Seconds the wind stays off before restarting; zero or less restarts it on the next frame.
	/// </summary>
	public float wind_pause;
	public PropDir wind_direction1;
	public PropDir wind_direction2;
	/// <summary>
	/// Seconds between swaps of wind_direction1 and wind_direction2 while blowing; zero or less
	/// keeps direction 1.
	/// </summary>
	public float wind_dir_change_time;
	public GameObject[] leave_prefabs;
	/// <summary>
	/// Height of each band above and below the box in which leaves fade out before being recycled.
	/// </summary>
	public float wind_fade_zone = 1.5f;

	private PropDir cur_wind_dir;
	private bool active_wind;
	private float last_wind_active_time;
	private float last_wind_dir_change_time;

	public float leaves_per_unit = 0.25f;
	public float leaves_rotation_speed = 88.93f;

	private UnityScript.Lang.Array leaves_array = new UnityScript.Lang.Array();

	public void Start()
	{
		if (Application.isPlaying)
		{
			last_wind_active_time = Time.time;
			last_wind_dir_change_time = Time.time;
			active_wind = true;
			cur_wind_dir = wind_direction1;

			// Leaf count is density times box area, and the float loop bound rounds up: 0.25 × 3 ×
			// 3 = 2.25 gives three leaves. The attached collider must be a BoxCollider.
			float num_leaves = leaves_per_unit * (collider as BoxCollider).size.y * (collider as BoxCollider).size.x;
			for (int i = 0; i < num_leaves; ++i)
			{
				GameObject l = (GameObject)Instantiate(leave_prefabs[Random.Range(0, leave_prefabs.Length)], this.transform.position, this.transform.rotation);
				LocalInfo.MutantSetActiveRecursively(l, true); //Como no esta instalado debem activarse expresamente
				// Random.value − 0.5 lies in [−0.5, 0.5], so each offset spans the whole box size
				// around the centre.
				float new_pos_y = l.transform.position.y + (Random.value - 0.5f) * (collider as BoxCollider).size.y;
				l.transform.position = new Vector3(l.transform.position.x, new_pos_y, l.transform.position.z);
				float new_pos_x = l.transform.position.x + (Random.value - 0.5f) * (collider as BoxCollider).size.x;
				l.transform.position = new Vector3(new_pos_x, l.transform.position.y, l.transform.position.z);
				l.transform.parent = this.gameObject.transform;
				leaves_array.Add(l);
			}
		}
	}

	public void Update()
	{
		if (!Application.isPlaying)
		{
			//Forzamos a que se quede en z 0
			if (transform.position.z != 0)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, 0);
			}
		}
		else
		{
			// Only set inside the loop, so with no leaves it stays 0 and the camera check at the
			// end measures from the box centre.
			float half_height = 0f;
			//Actualizamos las hojas
			for (int i = 0; i < leaves_array.length; ++i)
			{
				GameObject l = leaves_array[i] as GameObject;
				//Actualizamos la caida
				float new_pos_y = l.transform.position.y - (active_wind ? 0.33f : 0.98f) * Time.deltaTime;
				l.transform.position = new Vector3(l.transform.position.x, new_pos_y, l.transform.position.z);
				//Sumamos un poco random
				l.transform.position = l.transform.position + new Vector3((Random.value - 0.5f) * 0.15f, (Random.value - 0.5f) * 0.15f, 0);
				// The random jitter above is per frame and not scaled by deltaTime; the wind push
				// is half the wind vector per second.
				l.transform.position = l.transform.position + GetCurrentWind() * Time.deltaTime * 0.5f;
				//Rotamos un poco
				l.transform.Rotate(Vector3.forward * Time.deltaTime * leaves_rotation_speed * (Random.value - 0.5f) * 25);

				//Aqui comprobamos si se salen de los limites y si es asi empezamos a desvanecerlas
				half_height = (collider as BoxCollider).size.y * 0.5f;
				float half_width = (collider as BoxCollider).size.x * 0.5f;
				if (l.transform.position.y > this.transform.position.y + half_height || l.transform.position.y < this.transform.position.y - half_height)
				{
					// Inside the fade band alpha = (half_height + fade − |dy|) / fade. With
					// half_height 2 and fade 1.5, a leaf 2.5 above centre gets 1 / 1.5 ≈ 0.67; it
					// is opaque at the box edge and transparent at the band's outer edge.
					if (l.transform.position.y < this.transform.position.y + half_height + wind_fade_zone && l.transform.position.y > this.transform.position.y - half_height - wind_fade_zone)
					{
						//Se desvanece
						float fading_factor = Mathf.Lerp(0, 1, (Mathf.Abs(Mathf.Abs(l.transform.position.y - this.transform.position.y) - (half_height + wind_fade_zone))) / wind_fade_zone);
						Color new_c = l.renderer.material.color;
						new_c.a = fading_factor;
						l.renderer.material.color = new_c;
					}
					else
					{
						// Past the band the leaf is made opaque and moved to the outer edge of the
						// opposite band, so a leaf that fell out the bottom reappears above the
						// top; next frame it sits in that band and its alpha is recomputed.
						Color new_color = l.renderer.material.color; new_color.a = 1; l.renderer.material.color = new_color; //Se hace visible
						float new_limit = this.transform.position.y - ((l.transform.position.y > this.transform.position.y) ? 1 : -1) * (half_height + wind_fade_zone);
						l.transform.position = new Vector3(l.transform.position.x, new_limit, l.transform.position.z);
					}
				}

				// Horizontal exits wrap by one full box width: with width 6 centred at 0, a leaf
				// at x 3.1 moves to −2.9.
				if (l.transform.position.x > this.transform.position.x + half_width || l.transform.position.x < this.transform.position.x - half_width)
				{
					float new_limit2 = l.transform.position.x - ((l.transform.position.x > this.transform.position.x) ? 1 : -1) * (half_width * 2);
					l.transform.position = new Vector3(new_limit2, l.transform.position.y, l.transform.position.z);
				}
			}

			if (!active_wind)
			{
				// Reactivation also pushes the direction timer forward by the pause length, so
				// paused time does not count toward the next direction swap.
				if (wind_pause <= 0 || (last_wind_active_time + wind_pause < Time.time))
				{
					active_wind = true;
					last_wind_active_time = Time.time;
					last_wind_dir_change_time += wind_pause;
				}
			}
			else
			{
				// last_wind_active_time marks when the current blowing or paused phase began.
				if (wind_duration > 0 && (last_wind_active_time + wind_duration < Time.time))
				{
					active_wind = false;
					last_wind_active_time = Time.time;
				}

				// Directions only alternate while the wind is blowing.
				if (wind_dir_change_time > 0 && (wind_dir_change_time + last_wind_dir_change_time < Time.time))
				{
					if (cur_wind_dir == wind_direction1) cur_wind_dir = wind_direction2;
					else cur_wind_dir = wind_direction1;
					last_wind_dir_change_time = Time.time;
				}
				else if (wind_dir_change_time <= 0)
					cur_wind_dir = wind_direction1;
			}

			// Self-destructs once the camera's y minus 8 passes the top edge of the box.
			if (Camera.mainCamera.transform.position.y - 8 > this.transform.position.y + half_height)
				Destroy(this.gameObject);
		}
	}

	public Vector3 GetCurrentWind()
	{
		// The direction's integer value picks a multiple of 45° counterclockwise from +x; a value
		// of 2 gives 90°, straight up. The result is scaled by wind_strength, and it is zero while
		// the wind is paused.
		float angle = Mathf.PI / 4 * (int)cur_wind_dir;
		return (active_wind) ? (wind_strength * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0)) : Vector3.zero;
	}

	public bool IsActive()
	{
		return active_wind;
	}

	public void OnDrawGizmos()
	{
		// Draws the box in green and the two fade bands, each wind_fade_zone tall, in pale green
		// just above and below it.
		Gizmos.color = Color.green;
		Gizmos.DrawIcon(transform.position, "wind_g_big_a01.png");
		Gizmos.DrawWireCube(transform.position, new Vector3((collider as BoxCollider).size.x, (collider as BoxCollider).size.y, 0));
		Gizmos.color = new Color(0.66f, 1f, 0.66f);
		Gizmos.DrawWireCube(transform.position + Vector3.up * ((collider as BoxCollider).size.y * 0.5f + wind_fade_zone * 0.5f), new Vector3((collider as BoxCollider).size.x, wind_fade_zone, 0));
		Gizmos.DrawWireCube(transform.position - Vector3.up * ((collider as BoxCollider).size.y * 0.5f + wind_fade_zone * 0.5f), new Vector3((collider as BoxCollider).size.x, wind_fade_zone, 0));
	}

	public void OnTriggerEnter(Collider other)
	{
		// When the player enters the trigger, this zone is reparented under the scene object named
		// "Zonas".
		if (other.CompareTag("Player"))
			transform.parent = GameObject.Find("Zonas").transform;
	}
}
