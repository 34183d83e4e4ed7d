/*
 * Runs the race start. It puts the local-language texture in the last countdown slot, pins itself
 * to the main camera and stretches the start line to the camera's width. StartCountdown then lines
 * up the rivals, frees the player and raises current_count once per second. Update shows the
 * matching texture and destroys the object when current_count reaches the array length. Space or a
 * one-finger touch calls Pulsacion, which counts presses made near each whole second after
 * StartFastStartTimer. Four presses in time by the last texture trigger one turbo.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RaceStart : MonoBehaviour
{
	public AudioClip sonido_go;
	public int current_count = -1;
	public Texture2D[] countdown_tex;
	private GameObject count_obj;
	public float flash_duration = 0.25f;

	//Variables booster inicio carrera
	private int opcionTurbo;
	private bool pulsacion;
	private float fast_start_time;
	private bool bFastStart = false;

	private Player playerScript;

	private BotonFly btn_fly;
	private bool in_race;

	public float faststart_threeshold = 0.4f;

	public void Awake() {
		LocalInfo another_lang = (LocalInfo)FindObjectOfType(typeof(LocalInfo));
		string file_name;
		if (another_lang) {
			// Builds Localization/<idioma>/<name>_<idioma> from slot 3's name; the slot keeps its
			// texture if nothing loads, and the array needs at least four entries.
			file_name = "Localization/" + another_lang.idioma + "/" + countdown_tex[3].name + "_" + another_lang.idioma;
			Texture2D another_tex = (Texture2D)Resources.Load(file_name, typeof(Texture2D));

			if(another_tex) countdown_tex[3] = another_tex;

		}

	}

	public void Start() {

		if(Camera.main.transform.FindChild("Boton Fly")) btn_fly = (BotonFly)Camera.main.transform.FindChild("Boton Fly").GetComponent(typeof(BotonFly));
		// Outside races, presses never reach Pulsacion, so no turbo can build up.
		in_race = Application.loadedLevelName != "Nivel-Tutorial" && Application.loadedLevelName != "DulceHogar";

		bFastStart = false;

		if(GameObject.Find("Player")) playerScript = (Player)GameObject.Find("Player").GetComponent(typeof(Player));
		else if(GameObject.Find("PlayerHome")) playerScript = (Player)GameObject.Find("PlayerHome").GetComponent(typeof(Player));

		// Parks the counter at x = 1000, out of view, until Update moves it to 0 for a valid
		// index.
		count_obj = transform.FindChild("StartLine/StartCounter").gameObject;
		int initial_pos = 1000;
		Vector3 count_pos = count_obj.transform.localPosition;
		count_pos.x = initial_pos;
		count_obj.transform.localPosition = count_pos;

		// Re-parents to the camera and zeroes local x and y so it stays centred in view; z is
		// kept.
		transform.parent = Camera.mainCamera.transform;
		float pos_numerico;
		Vector3 local_pos;

		pos_numerico = 0;
		local_pos = transform.localPosition;
		local_pos.x = pos_numerico;
		transform.localPosition = local_pos;
		pos_numerico = 0;
		local_pos = transform.localPosition;
		local_pos.y = pos_numerico;
		transform.localPosition = local_pos;

		Transform meta = transform.FindChild("StartLine");
		if (meta) {
			CamaraMenu camara_menu = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			float limit = 0;
			// The last script found wins, Camara over CamaraPlayer over CamaraMenu; with none, the
			// width is 0.
			if (camara_menu) limit = camara_menu.limit_w;

			CamaraPlayer camara_player = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
			if (camara_player) limit = camara_player.limit_w;

			Camara camara = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
			if (camara) limit = camara.limit_w;

			float prev_scale = meta.localScale.x;
			Vector3 meta_scale = meta.localScale;
			meta_scale.x = limit * 2;
			meta.localScale = meta_scale;

			foreach (Transform one_box in meta.transform) {
				Vector3 box_scale = one_box.localScale;
				// Dividing by the parent's stretch keeps each child's world width: prev scale 1,
				// limit 5 gives meta 10, so a child of 2 becomes 0.2.
				box_scale.x = one_box.localScale.x / (meta.localScale.x / prev_scale);
				one_box.localScale = box_scale;
			}
		}
	}

	public void Update() {
		// Start may find no button, so it is looked up again each frame under the camera parent.
		if(!btn_fly && transform.parent.FindChild("Boton Fly")) btn_fly = (BotonFly)transform.parent.FindChild("Boton Fly").GetComponent(typeof(BotonFly));
	//REINICIAR/INICIAR CARRERA
		bool fastStart = Input.GetKey(KeyCode.Space);
		if(Input.touchCount == 1) fastStart = true;

		if(in_race) {
			// Edge detection: only the first frame of a press counts, until the key or touch is
			// released.
			if(fastStart && !pulsacion) {
				pulsacion = true;
				Pulsacion();
			}
			if(!fastStart) pulsacion = false;
		}

		if(btn_fly) btn_fly.CambiarImagen(fastStart);

		if (count_obj) {
			if (current_count >= 0 && current_count < countdown_tex.Length) {
				count_obj.renderer.enabled = true;
				int initial_pos = 0;
				Vector3 count_pos = count_obj.transform.localPosition;
				count_pos.x = initial_pos;
				count_obj.transform.localPosition = count_pos;
				count_obj.renderer.material.mainTexture = countdown_tex[current_count];

			} else count_obj.renderer.enabled = false;

			if (current_count == 3) { //123_go!
				// Cancels the parent's x scale so this texture's world width is 8: a parent of 10
				// gives 0.8.
				float new_scale = 8.0f / count_obj.transform.parent.localScale.x;
				Vector3 count_scale = count_obj.transform.localScale;
				count_scale.x = new_scale;
				count_obj.transform.localScale = count_scale;
			}
		}

		if(current_count >= (countdown_tex.Length-1) && opcionTurbo == 4){
			bFastStart = true;
			((PowerUpManager)playerScript.gameObject.GetComponent(typeof(PowerUpManager))).ActivateTurbo();
			if(btn_fly) btn_fly.TurboInicial();
			// Pushing the counter far below 4 stops the turbo from firing again.
			opcionTurbo = -1000;
		}

		// StartCountdown's final increment reaches this value, so its last step ends the
		// countdown.
		if (current_count == countdown_tex.Length) Destroy (gameObject);
	}

	public IEnumerator StartCountdown() {
		LocalInfo info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");

		GameObject[] rivales = GameObject.FindGameObjectsWithTag("Rival");

		Camara my_cam = (Camara)Camera.main.GetComponent(typeof(Camara));
		bool is_tutorial = false;
		if (my_cam) is_tutorial = my_cam.IsTutorial();

		float x_pos = is_tutorial ? -2.5f : -4.1f;

		for (int i = 0; i < rivales.Length; i++) {
			// Infinite mode starts rivals 1.4 above the top of the view; otherwise 1 below the
			// camera centre. Kinematic bodies keep them in place.
			float start_y = info.infinite_mode ? (Camera.mainCamera.transform.position.y + Camera.mainCamera.orthographicSize + 1.4f) : (Camera.mainCamera.transform.position.y - 1);
			Vector3 rival_pos = rivales[i].transform.position;
			rival_pos.y = start_y;
			rival_pos.x = x_pos;
			rival_pos.z = rival_pos.z - 0.01f; //Offset para que el visual pixel a pixel de correctamente
			rivales[i].transform.position = rival_pos;

			// Outside the tutorial, four rivals land at -4.1, -2.73, -1.37 and about 0.
			x_pos += is_tutorial ? 5f : 1.36666666f;
			rivales[i].rigidbody.isKinematic = true;
		}

		yield return new WaitForSeconds(0.1f);
		GameObject player = GameObject.Find("Player");
		if(!player) player = GameObject.Find("PlayerHome");


		yield return StartCoroutine(info.loadingScreen("","Blanco"));

		// The clock starts after the loading screen, so each rise in current_count falls near a
		// whole second of it.
		StartFastStartTimer();

		yield return new WaitForSeconds(1);

		player.rigidbody.isKinematic = false;
		player.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		Player playerScript = (Player)player.GetComponent(typeof(Player));
		playerScript.bee_state = BeeState.walk;

		while (current_count < countdown_tex.Length) {
			// The index rises before use, so the first texture shown is slot 0 and the last pass
			// sets current_count to the array length.
			current_count++;

			if (current_count == countdown_tex.Length-1) {
				audio.clip = sonido_go;
				if (my_cam) my_cam.StartFlash(flash_duration);

				if(player.name == "PlayerHome") {
					CargaInicial cam_script = (CargaInicial)Camera.main.GetComponent(typeof(CargaInicial));
					if(cam_script.ObtenerChallenge()) {
						Player player_script = (Player)player.GetComponent(typeof(Player));
						player_script.SetRaceStarted(true);
						cam_script.ChallengeGo();
					}

				} else if (my_cam) my_cam.StartRace();
			}

			audio.Play();

			yield return new WaitForSeconds(1);
		}
	}

	public void Pulsacion () {
		// Presses made while paused are ignored.
		if(Time.timeScale > 0.0f) {

			float now = Time.time - fast_start_time;
			// A press at 2.7 s rounds to 3, off by 0.3, so it counts if fewer than 3 are counted;
			// at 1.45 s it is off by 0.45 and 1000 is subtracted, spoiling the start.
			float start_diff = Mathf.Round(now) - now;

			if(Mathf.Abs(start_diff) < faststart_threeshold && opcionTurbo < Mathf.Round(now)) opcionTurbo++;
			else opcionTurbo -= 1000;
		}
	}

	public bool IsFastStart() {
		return bFastStart;
	}

	public void StartFastStartTimer() {
		fast_start_time = Time.time;
	}
}
