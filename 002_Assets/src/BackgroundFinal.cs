/*
 * Drives the end-of-race background. init waits for the Player object, fits the background to the
 * camera view and turns the prize weights in porcentajesPremio into cumulative thresholds. Update
 * watches two heights. When the camera reaches the background, it is reattached to the camera and
 * starts scrolling. When the player rises past it, the race ends and, while the player still has
 * energy, prizes drop one at a time. Confetti, the ranking screen and scrolling are started from
 * outside through the public methods.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BackgroundFinal : MonoBehaviour {
	public dataPremio porcentajesPremio;
	public GameObject[] premios;
	
	private int 	estado = 0;
	
	private float 	tex_offset = 0.0f;
	
	private bool 	scroll = false;
	/// <summary>
	/// Set while a SoltarPremio coroutine is pending, so Update starts at most one. The coroutine
	/// clears it after spawning, which gives about premio_freq drops per second; with premio_freq
	/// 4, one prize every 0.25 s.
	/// </summary>
	private bool 	soltarPremio = false;
	private bool 	soltarConfeti = false;
		
	private LocalInfo info;	
	
	private GameObject 	player;
	private Player 		playerScript;
	private Camara 		main_camera;
	private Conexion 	conexion;
	
	private bool multiplayerMode = false;
	
	public Texture ranking_tex;
	public float scrollSpeed = 0.05f;
	public float colorSpeed = 0.2f;
	private Color current_bg_color = Color.red;
	private GameObject pool;
	public float premio_freq = 4;
	private bool bSoltandoConfeti;
	public GameObject confeti_prefab;

	void Start () {
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		
		StartCoroutine(init());
	}

	IEnumerator init () {
		// We keep the Background in place until the player starts
		Vector3 pos = transform.position;
		pos.z = 2;
		transform.position = pos;
		// Polls once per frame until an object named Player exists, since everything below needs
		// it.
		while(!GameObject.Find("Player"))
			yield return null;
		
		player = GameObject.Find("Player");
		playerScript = (Player)player.GetComponent("Player");
		if(GameObject.Find("multiplayerConnection")) {
			multiplayerMode = true;
			conexion = GameObject.Find("multiplayerConnection").GetComponent("Conexion") as Conexion;
		}
		
		renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
		main_camera = (Camara)Camera.main.GetComponent("Camara");
		
		// Compute Probabilities
		float sum_prob = porcentajesPremio.corazon + porcentajesPremio.diamanteVerde + porcentajesPremio.diamanteAzul + porcentajesPremio.diamanteAmarillo + porcentajesPremio.diamanteRojo + porcentajesPremio.diamanteLila + porcentajesPremio.moneda;
		// Each threshold is the running weight sum divided by the total. With weights
		// 2,1,1,0,0,0,4 (sum 8), the thresholds are 0.25, 0.375, 0.5, 0.5, 0.5, 0.5, 1.0, and
		// zero-weight prizes share the previous threshold.
		float accum_prob = 0;
		for(int i=0; i<7; i++) {
			switch (i) {
				case 0:
					accum_prob += porcentajesPremio.corazon;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
				case 1:
					accum_prob += porcentajesPremio.diamanteVerde;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
				case 2:
					accum_prob += porcentajesPremio.diamanteAzul;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
				case 3:
					accum_prob += porcentajesPremio.diamanteAmarillo;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
				case 4:
					accum_prob += porcentajesPremio.diamanteRojo;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
				case 5:
					accum_prob += porcentajesPremio.diamanteLila;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
				case 6:
					accum_prob += porcentajesPremio.moneda;
					porcentajesPremio.SetComputedProb(accum_prob / sum_prob, i);
					break;
			}
		}	
		
		// Local y scale that makes the world height equal the camera's view height. For
		// orthographicSize 5 and a parent lossy y scale of 2, this gives 5 locally and 10 in world
		// units.
		float new_scale = UnityEngine.Camera.mainCamera.orthographicSize*2/transform.parent.lossyScale.y;
		Vector3 scale = transform.localScale;
		scale.y = new_scale;
		transform.localScale = scale;
		
		// Treats the mesh as one unit tall and moves its bottom edge onto the parent's bottom
		// edge.
		float new_pos = transform.parent.position.y-0.5f*transform.parent.lossyScale.y+0.5f*transform.lossyScale.y;
		pos = transform.position;
		pos.y = new_pos;
		transform.position = pos;
		
		float prof = ((Camara)UnityEngine.Camera.mainCamera.GetComponent(typeof(Camara))).limit_w;
		// Ajustamos la escala del background
		new_scale = prof*2/transform.parent.localScale.x;
		scale = transform.localScale;
		scale.x = new_scale;
		transform.localScale = scale;
		
		// One texture repeat per 16 world units (1024/64), so a background 10 units tall shows
		// 0.625 repeats.
		renderer.material.mainTextureScale = new Vector2(1,transform.lossyScale.y*64/1024);
	}
	
	void Update () { 
		// Runs CambiarBackground only once: afterwards the background is a child of the camera and
		// this test fails.
		if(!(transform.parent == Camera.main.transform))
			if(Camera.main.transform.position.y >= transform.position.y)
				CambiarBackground();
		
		if(player) {
			if(player.transform.position.y > transform.position.y) {
				
				GameObject.Destroy(GameObject.Find("PowerUpButton"));
				
				// FinCarrera is called every frame the player stays above the background, with
				// true only when energy has run out.
				if(playerScript.GetEnergy() > 0) {
					playerScript.FinCarrera(false);
				
					if(soltarPremio == false) {
						soltarPremio = true;
						StartCoroutine(SoltarPremio());
					}
				}
				else
					playerScript.FinCarrera(true);
			}
		}
		
		if(scroll) {
			// The offset advances with camera speed relative to screen height and is wrapped into
			// [0,1). With scrollSpeed 0.05, camera_vel 600 and a 600-pixel screen, it advances
			// 0.05 per frame.
			tex_offset += scrollSpeed * main_camera.camera_vel / Screen.height;
			tex_offset = Mathf.Repeat(tex_offset, 1.0f);
			renderer.material.SetTextureOffset("_MainTex", new Vector2(main_camera.transform.position.x * main_camera.lateral_scroll_factor, tex_offset));
		}
	}
	
	public void Scroll() {
		scroll = true;
	}
	
	public IEnumerator SoltarPremio () {
		yield return new WaitForSeconds(1.0f/premio_freq); // Esperar n segundos
		
		float rand_premio = Random.value;
		int indice = 0;
		// Picks the first index whose cumulative threshold exceeds the random value. With the
		// thresholds above, 0.45 selects index 2.
		while (indice < 7) {
			if(rand_premio < porcentajesPremio.GetComputedProb(indice))
				break;
			indice++;
		}
		
		// Spawns at a random x in [-5,5], two units above the top of the camera view, then falls
		// under gravity as a trigger.
		GameObject instancia = (GameObject)GameObject.Instantiate(premios[indice], new Vector3(Random.Range(-5f,5f), UnityEngine.Camera.main.transform.position.y+UnityEngine.Camera.main.orthographicSize+2, -0.05f), Quaternion.identity);
		LocalInfo.MutantSetActiveRecursively(instancia, true);
		instancia.rigidbody.useGravity = true;
		((BoxCollider)instancia.GetComponent(typeof(BoxCollider))).isTrigger = true;
		
		// Lo ponemos en la pool
		if(!pool)
			pool = GameObject.Find("tmp_pool");
		// tmp_pool is looked up lazily and cached; without it, the prize stays at the scene root.
		if(pool)
			instancia.transform.parent = pool.transform;
		soltarPremio = false;
	}
	
	public void IniciarConfeti () {
		GameObject objeto = (GameObject)GameObject.Instantiate(confeti_prefab, transform.position + new Vector3(0, UnityEngine.Camera.main.orthographicSize, -0.25f), Quaternion.identity);
		objeto.name = "ConfetiFX";
		objeto.transform.parent = transform;
		
		Component[] psys_array = objeto.GetComponentsInChildren(typeof(ParticleSystem));
		float prof = ((Camara)UnityEngine.Camera.mainCamera.GetComponent(typeof(Camara))).limit_w;
		
		foreach (ParticleSystem psys in psys_array) {
			Vector3 psys_scale = psys.transform.localScale;
			// Stretches each system to 2*limit_w on the assumption that the prefab is 10 units
			// wide. Emission is scaled by the same factor to keep density: limit_w 7.5 gives scale
			// 1.5 and turns a rate of 20 into 30.
			psys_scale.x = prof*2/10;
			psys.transform.localScale = psys_scale;
			psys.emissionRate = psys.emissionRate * psys.transform.localScale.x;
			psys.Play();
		}
		
		bSoltandoConfeti = true;
	}
	
	public void DetenerConfeti () {
		// Relies on the ConfetiFX child created by IniciarConfeti. The systems are stopped but not
		// destroyed.
		GameObject objeto = transform.FindChild("ConfetiFX").gameObject;
		Component[] psys_array = objeto.GetComponentsInChildren(typeof(ParticleSystem));
		
		foreach (ParticleSystem psys in psys_array)
			psys.Stop();
		
		bSoltandoConfeti = false;
	}
	
	public IEnumerator MostrarClasificacion(string tipo) {
		// Quitamos el rotaciones
		if(info.infinite_mode)
			CambiarBackground();
		
		// Swaps in the ranking texture tiled per world unit and freezes scrolling so it stays
		// still behind the results screen.
		renderer.material.mainTexture = ranking_tex;
		renderer.material.mainTextureScale = new Vector2(transform.lossyScale.x*64/34.0f,transform.lossyScale.y*64/60);
		renderer.material.mainTextureOffset = new Vector2(0,0);
		scrollSpeed = 0;
		scroll = false;
		
		GameObject screen = null;
		
		// Each screen is created only if no object of that name exists; otherwise the coroutine
		// ends without changes.
		if(tipo == "Local" && !GameObject.Find("EndOfRace")) {
			Resources.UnloadUnusedAssets();
			screen = Instantiate(Resources.Load("EndOfRace")) as GameObject;
			screen.name = "EndOfRace";
		}
		else if(tipo == "Global" && !GameObject.Find("RankingRace")) {
			// The Global and EndOfCup paths wait for the unload to finish before loading, while
			// Local continues at once.
			yield return Resources.UnloadUnusedAssets();
			screen = Instantiate(Resources.Load("RankingRace")) as GameObject;
			screen.name = "RankingRace";
		}
		else if(tipo == "EndOfCup" && !GameObject.Find("EndOfCup")) {
			yield return Resources.UnloadUnusedAssets();
			screen = Instantiate(Resources.Load("EndOfCup")) as GameObject;
			screen.name = "EndOfCup";
		}
		else
			yield break;
		
		screen.transform.parent = UnityEngine.Camera.mainCamera.transform;
		Vector3 screen_pos = screen.transform.localPosition;
		screen_pos.y = 0;
		screen.transform.localPosition = screen_pos;
		
		yield return null;
	}
	
	
	/* UTILITIES */
	/*********************************************************************************/
	
	private void CambiarBackground() {
		// Attaches the background to the camera centred vertically, so it follows the view from
		// now on.
		transform.parent = Camera.main.transform;
		Vector3 local_pos = transform.localPosition;
		local_pos.y = 0;
		transform.localPosition = local_pos;
		
		if(!info.infinite_mode)
			Scroll();
		// destruimos la rueda y el background viejo
		GameObject.Destroy(GameObject.Find("Zonas"));
		// Removes the previous scenery by object name before unused assets are released.
		GameObject.Destroy(GameObject.Find("Background"));
		// descargamos los assets que no se usan
		Resources.UnloadUnusedAssets();
	}
}
