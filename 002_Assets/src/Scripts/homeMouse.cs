/*
 * Runs the home-editing scene: each frame it reads one touch or the mouse, raycasts to decide
 * whether the press grabs a furniture piece, an inventory-bar item or the background, and then
 * drags the piece, lets the bar scroll, or pans the camera with inertia. On release a piece is
 * snapped to the per-floor ceiling, floor and centre heights built by recargarLimites, which must
 * run before any snapping, and recolocarZ reorders info.muebles_casa, enforces max_floor_size,
 * updates the home score and saves. The bar only instantiates items near the strip's selected
 * index, keyed by furniture id in items_inventario. The loading_inv_texture flag makes sure only
 * one texture load or piece build runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class homeMouse : MonoBehaviour {
	/// <summary>
	/// Each reward prefab has a count range; recargarLimites calls Random.Range(min, max+1), so max
	/// is inclusive. For example, corazones falls between 0 and 2.
	/// </summary>
	public GameObject corazon;		public int minCorazones;	public int maxCorazones = 2;
	public GameObject diamanteVerde;public int minDiamantesVerdes = 5;	public int maxDiamantesVerdes = 30;
	public GameObject diamanteAzul;	public int minDiamantesAzules = 5;	public int maxDiamantesAzules = 20;
	public GameObject diamanteAmarillo;	public int minDiamantesAmarillos;	public int maxDiamantesAmarillos = 10;
	public GameObject diamanteRojo;	public int minDiamantesRojos;		public int maxDiamantesRojos = 5;
	public GameObject diamanteLila;	public int minDiamantesLilas;		public int maxDiamantesLilas = 1;
	public GameObject moneda;		public int minMonedas = 1;			public int maxMonedas = 5;
	
	/// <summary>
	/// Set by RecompensaWeekly and spawned once by recargarLimites when weeklyBonus is set.
	/// </summary>
	private int weeklyCorazones;
	private int weeklyDiamantesVerdes;
	private int weeklyDiamantesAzules;
	private int weeklyDiamantesAmarillos;
	private int weeklyDiamantesRojos;
	private int weeklyDiamantesLilas;
	private int weeklyMonedas;
	
	// Las alturas de cada pis para el calculo de anclado de muebles
	private float[] techos;
	/// <summary>
	/// Indexed by floor and filled by recargarLimites. anclarY and recolocarZ read these arrays, so
	/// they are unusable before that call.
	/// </summary>
	private float[] suelos;
	private float[] centro;
	
	// Máximos y mínimos de desplazamiento de la cámara según la casa
	public float maxX;
	/// <summary>
	/// Bound the camera x in desplazarCamara and the side edge of a placed piece in anclarX.
	/// </summary>
	public float minX;
	/// <summary>
	/// Start at 0 and are only widened by recargarLimites to the lowest floor and highest ceiling,
	/// never reset, so repeated calls keep the widest range seen.
	/// </summary>
	private float minY;
	private float maxY;
	// Variables
	public GameObject items;
	public GameObject itemInventario;
	public GameObject muebleVacio;
	public float separacionInv;
	// Raycasting
	private Ray ray;
	// Variables
	private LocalInfo info;
	private CargaInicial camara;
	private GameObject mobiliario;
	private GameObject habitaciones;
	private EliminarMueble papelera;
	private GameObject tejado;
	// Para v3
	private float gmenor;
	private float gmayor;
	// Private variables for checking whether or not it can create more inventory items and destroy those not visible onscreen
	private int itemVisMax = -1;
	private int itemVisMin = 0;
	private GameObject inventario;
	/// <summary>
	/// World point, 10 units along the ray, where a camera drag began; the pan offset is measured
	/// from it.
	/// </summary>
	private Vector2 puntoInicial;
	/// <summary>
	/// Vertical offset added to the pointer y so a dragged piece sits above the finger; the drop
	/// snap and SacarMuebleInventario use the same offset.
	/// </summary>
	public float desplazamiento=2;
	/// <summary>
	/// Piece currently held; objActZ and objActScale hold its z and scale before it is lifted to z
	/// -8 and enlarged by 1, so the drop can restore them.
	/// </summary>
	private GameObject objetoActivo;
	private float objActZ;
	private Vector3 objActScale;
	/// <summary>
	/// moverMue, moverInv and moverCam are the drag modes; Update only tries a new pick while all
	/// three are false.
	/// </summary>
	private bool moverMue;
	public bool moverInv;
	public bool moverCam;
	public bool modoEdicion;
	public bool recompensa;
	public bool votar;
	public bool weeklyBonus;
	// Variable del score para que se vaya actualizando al geenrar un nuevo mueble
	private UpdateHomeScore home_score;
	private MenuScrollStrip scroll_inv;
	public bool Tutorial;
	/// <summary>
	/// Rate at which old_cam_displace decays toward zero after a camera drag is released.
	/// </summary>
	public float editCameraInertia = 15;
	/// <summary>
	/// Last pointer displacement of a camera drag, reused every frame after release to keep the
	/// camera gliding.
	/// </summary>
	private Vector2 old_cam_displace;
	/// <summary>
	/// Strip index that desplazarInventario last synced the spawned items to.
	/// </summary>
	private int old_selected = -1;
	
	// Grupo actual que se muestra en el inventario
	private int grupoActual;
	/// <summary>
	/// Furniture id to spawned bar GameObject. Keyed by id, so the insert, remove and scroll paths
	/// find an item by its id, not its bar index.
	/// </summary>
	private Hashtable items_inventario = new Hashtable();
	
	/// <summary>
	/// Set by CambiarGrupoActual so a RecomputeInventoryBar already spawning items stops early.
	/// </summary>
	private bool requested_change_grupo;
	
	// how many items should be visible on screen
	private int visible_items_inv_limit = 10;
	
	/// <summary>
	/// Lets only one RecomputeInventoryBar run at a time; later calls wait on it.
	/// </summary>
	private bool recomputing_inventory;
	/// <summary>
	/// Entries of info.muebles_inventario that pass the current group filter, in order; an entry's
	/// index here is its bar position and strip index.
	/// </summary>
	private ArrayList current_inventario = new ArrayList();
	
	//Model inventory bar textures thread lock
	private bool loading_inv_texture;
	
	//The maximum area (in tiles) for floor decorations
	public int max_floor_size = 50;
	
	//Joystick gameobject
	private GameObject joystick;
	private GameObject player_bee;
	
	/// <summary>
	/// Repeats the OnEnable lookups, so they also run on Start.
	/// </summary>
	public virtual void Start()
	{
		OnEnable();
	}
	public virtual void OnEnable () {
		info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
		camara = (Camera.main.GetComponent("CargaInicial") as CargaInicial);
		mobiliario = GameObject.Find("Mobiliario");
		habitaciones = GameObject.Find("Habitaciones");
		// papelera is assigned only when an object named Eliminar exists in the scene.
		if (GameObject.Find("Eliminar")) papelera = (GameObject.Find("Eliminar").GetComponent("EliminarMueble") as EliminarMueble);
		home_score = (GetComponentInChildren(typeof(UpdateHomeScore)) as UpdateHomeScore);
		scroll_inv = (GetComponentInChildren(typeof(MenuScrollStrip)) as MenuScrollStrip);
	}
	
	public virtual void ZoomMuebleTutorial () {
		// Tutorial version of picking up the camera's newly generated piece: the piece is held by
		// the "Mano" hand instead of following the pointer.
		objetoActivo = camara.ultimoMuebleGenerado;
		InfoMueble infoActivo=(InfoMueble)objetoActivo.GetComponent(typeof(InfoMueble));
		// Objeto pieces are made kinematic so physics does not move them while they are parented
		// to the hand.
		if(infoActivo.TipoMueble==TiposMueble.Objeto) objetoActivo.rigidbody.isKinematic=true;
		objActZ = objetoActivo.transform.position.z;
		objActScale = objetoActivo.transform.localScale;
		Transform hand			= GameObject.Find("Mano").transform;
		objetoActivo.transform.localScale = new Vector3(objActScale.x+1, objActScale.y+1, objActScale.z);
		objetoActivo.transform.eulerAngles = Vector3.zero;
		objetoActivo.transform.parent = hand;
		Vector2 bb_size = GetMuebleBoundingBox(objetoActivo, false);
		// The piece is placed left of and below the glove by a share of the glove's scale minus
		// the piece's right and top extents. For example, glove scale x 2 and a box extent of 0.5
		// give x = -0.8 - 0.5 = -1.3.
		objetoActivo.transform.localPosition = new Vector3( -hand.FindChild("mano_enguantada").localScale.x * 0.4f - bb_size.x, -hand.FindChild("mano_enguantada").localScale.y * 0.25f -  bb_size.y, 0.01f);
	}
	
	/// <summary>
	/// Undoes ZoomMuebleTutorial and drops the piece into the house. The scale is restored before
	/// anclarX and anclarY because both size the snap from localScale.
	/// </summary>
	public virtual void AnclarMuebleTutorial (float x, float y) {
		objetoActivo = camara.ultimoMuebleGenerado;
		InfoMueble infoActivo=(InfoMueble)objetoActivo.GetComponent(typeof(InfoMueble));
		if(infoActivo.TipoMueble==TiposMueble.Objeto) objetoActivo.rigidbody.isKinematic=false;
		objetoActivo.transform.parent = mobiliario.transform;
		Vector3 pos = objetoActivo.transform.position;
		pos.z = objActZ;
		objetoActivo.transform.position = pos;
		objetoActivo.transform.localScale = objActScale;
		float anchura = anclarX(x);
		Vector3 pos2 = objetoActivo.transform.position;
		pos2.x = anchura;
		objetoActivo.transform.position = pos2;
		float altura = anclarY(objetoActivo.transform.position.y);
		Vector3 pos3 = objetoActivo.transform.position;
		pos3.y = altura;
		objetoActivo.transform.position = pos3;
		// Reorders and saves muebles_casa and updates the score, as a normal drop does.
		StartCoroutine(recolocarZ(false));
		moverMue=false;
		moverInv=false;
		moverCam=false; 
		objetoActivo = null;
		inventario = null;
		camara.muebleGenerado=false;
	}
	
	public virtual void Update () {
		// Runs before the tutorial early return, so the joystick is kept in sync in every mode.
		UpdateJoystick();
		if (Tutorial) return;
		// Se vuelven a asignar por si se han perdido en el cambio de habitación
		if (!mobiliario) mobiliario = GameObject.Find("Mobiliario");
		if (!habitaciones) habitaciones = GameObject.Find("Habitaciones");
		
		// All scene input waits for the initial load; the texture loader at the end of Update runs
		// regardless.
		if (camara.CargaCompleta()) {
			// Si tenemos generado un objeto lo ponemos encima del jugador
			if(modoEdicion && camara.muebleGenerado)
			{
				// A piece just built by the camera, for example from SacarMuebleInventario, is
				// lifted above the scene here.
				objetoActivo = camara.ultimoMuebleGenerado;
				if (objetoActivo) {
					// Only a piece not yet lifted to z -8 is handled, so its original z and scale
					// are saved once.
					if (objetoActivo.transform.position.z > -7.9f) {
						objActZ = objetoActivo.transform.position.z;
						objActScale = objetoActivo.transform.localScale;
						StartCoroutine(((UpdateHomeScore)transform.FindChild("home_score").GetComponent(typeof(UpdateHomeScore))).ReproducirSonido(0,1));
						
						int z = -8;
						Vector3 pos = objetoActivo.transform.position;
						pos.z = z;
						objetoActivo.transform.position = pos;
						
						objetoActivo.transform.localScale = objActScale + new Vector3(1,1,1);
						// Clearing the camera's flag stops this block from running again;
						// objetoActivo keeps the piece for the drag and drop code below.
						camara.ultimoMuebleGenerado = null;
						camara.muebleGenerado = false;					
					}
				} else {
					camara.muebleGenerado = false;
				}
			}
			
			// Si soltamos el mueble tras arrastar
			if(modoEdicion && Input.touchCount == 0 && !Input.GetMouseButton(0)) {
				if (objetoActivo)  if (objetoActivo.transform.position.z != -555.5f) {
					// Obtenemos la posición
					Vector3 mouse_pos = ray.GetPoint(10);
					// Si hemos arrastardo el mueble al inventario lo eliminamos.
					if (!papelera.eliminar()) {
						if (objetoActivo) {
							float z = objActZ;
							Vector3 pos = objetoActivo.transform.position;
							pos.z = z;
							objetoActivo.transform.position = pos;
							// The scale is restored before anclarX and anclarY, which compute
							// edges from localScale.
							objetoActivo.transform.localScale = objActScale;
							float x = anclarX(mouse_pos.x);
							Vector3 pos2 = objetoActivo.transform.position;
							pos2.x = x;
							objetoActivo.transform.position = pos2;
							float y = anclarY(mouse_pos.y + desplazamiento);
							Vector3 pos3 = objetoActivo.transform.position;
							pos3.y = y;
							objetoActivo.transform.position = pos3;
							info.ReproducirSonido(6);
						}
						// Le recolocamos si es posterior a otro mueble o no y si el mueble solapa con alguno
						StartCoroutine(recolocarZ(false));
					} else {
						StartCoroutine(recolocarZ(true));
					}			
					objetoActivo = null;	
					camara.ultimoMuebleGenerado=null;
					camara.muebleGenerado=false;					
				}
				inventario = null;
				moverMue=false;
				moverCam=false;
			}
			// Mientras pulsemos movemos el mueble y lo centramos al mover la camara
			RaycastHit hit = new RaycastHit();
			GameObject tag = null;
			// Only a single touch or the mouse updates the ray; with two or more touches the
			// previous ray is kept.
			if (Input.touchCount == 1){
				ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
			} else if (Input.GetMouseButton (0)){
				ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			}
			if (Input.touchCount == 1 || Input.GetMouseButton (0)) {
				if (!moverMue && !moverInv && !moverCam) {
					if (Physics.Raycast (ray, out hit)){
						tag = hit.collider.gameObject;
						// Colliders sit on children of the piece root tagged Mueble, so the root
						// is lifted to z -8 and enlarged, as a new piece is.
						if (tag.transform.parent && tag.transform.parent.gameObject.CompareTag("Mueble") && modoEdicion) {
							objetoActivo = hit.collider.transform.parent.gameObject;
							StartCoroutine(((UpdateHomeScore)transform.FindChild("home_score").GetComponent(typeof(UpdateHomeScore))).ReproducirSonido(0,1));
							objActZ = objetoActivo.transform.position.z;
							objActScale = objetoActivo.transform.localScale;
							int z = -8;
							Vector3 pos = objetoActivo.transform.position;
							pos.z = z;
							objetoActivo.transform.position = pos;
							objetoActivo.transform.localScale = objActScale + new Vector3(1,1,1);
							moverMue = true;
						} else if (tag.CompareTag ("Inventario")){
							// Remembers the pressed bar item; desplazarInventario turns it into a
							// piece once the pointer leaves the bar.
							inventario = tag;
						} else if (tag.CompareTag("Background") || tag.CompareTag("Plataforma Solida")){
							moverCam = true;
							// Start of a camera pan, measured 10 units along the ray like every
							// other pointer position here.
							puntoInicial = new Vector2(ray.GetPoint(10).x, ray.GetPoint(10).y);
						}
					}
				}
			}
			
			if (scroll_inv) {
				// The bar counts as moving only while its strip scrolls and no piece or camera
				// drag is active; either drag also halts the strip.
				moverInv = scroll_inv.IsInMovement() && !moverCam && !moverMue;
				if (moverMue || moverCam) {
					scroll_inv.ForceStop();
					inventario = null;
				}
			}
	
			// Si movemos el mueble lo movemos, sino movemos el inventario
			if (modoEdicion) {
				if(moverMue && objetoActivo!=null) desplazarMueble();
				if(moverInv) desplazarInventario();
	
				float displace_distance = old_cam_displace.magnitude;
				
				if (moverCam || displace_distance > 0) desplazarCamara(!moverCam);
				// After release the displacement decays by deltaTime × inertia × max(0.1, d²).
				// With d 0.5, inertia 15 and deltaTime 0.02, the step is 0.075, so d goes from 0.5
				// to 0.425, and the decay is fast for large glides and slow near the end.
				if (!moverCam && displace_distance > 0) old_cam_displace = Vector2.MoveTowards(old_cam_displace, Vector2.zero, Time.deltaTime * editCameraInertia * Mathf.Max(0.1f, displace_distance * displace_distance));
			}
	
			// Ocultar texturas que están lejos de la vista
			Transform target = Camera.main.transform;
			// Rooms more than 2.1 orthographic sizes above or below the camera are deactivated;
			// with size 5 that is 10.5 units.
			float maxDistance = Camera.main.orthographicSize * 2.1f;
			
			foreach(Transform habitacion in habitaciones.transform) {
				if (Mathf.Abs(habitacion.position.y - target.position.y) > maxDistance) {
					if (habitacion.gameObject.activeInHierarchy) {
						LocalInfo.MutantSetActiveRecursively(habitacion.gameObject, false);
					}
				} else {
					if (!habitacion.gameObject.activeInHierarchy) {
						LocalInfo.MutantSetActiveRecursively(habitacion.gameObject, true);
					}
				}
			}
		}
		
		// At most one bar texture load starts per frame, and none while another load holds the
		// flag.
		if (!loading_inv_texture && items_inventario != null && items_inventario.Count > 0) {
			int current_best_index = 99999;
			GameObject best_item = null;
			foreach(GameObject tmp in items_inventario.Values) {
				int tmp_selection = Mathf.Abs(((InfoMueble)tmp.transform.FindChild("Informacion").GetComponent(typeof(InfoMueble))).posMueble - scroll_inv.last_selected);
				// Items with local z at or above -500 already have their texture, since
				// cargarTextura moves them to -0.5. Among the rest, the one with posMueble nearest
				// the strip's selection wins, and ties keep the first found.
				if (tmp.transform.localPosition.z >= -500 || current_best_index <= tmp_selection) continue;
				current_best_index = tmp_selection;
				best_item = tmp;
			}
			if (best_item) StartCoroutine(cargarTextura(best_item));
		}
	}
	
	/// <summary>
	/// When with_inertia is false the displacement is recomputed from the pan start. In both cases
	/// the camera moves opposite to it, so the scene follows the finger.
	/// </summary>
	public virtual void desplazarCamara (bool with_inertia) {
		if (!with_inertia) {
			Vector3 mouse_pos = ray.GetPoint(10);
			old_cam_displace.x = mouse_pos.x - puntoInicial.x ;
			old_cam_displace.y = mouse_pos.y - puntoInicial.y ;
		}
		// The vertical range shifts down by orthographicSize / 7.5. With two floors (minY -7.01,
		// maxY 4.285625) and size 5, y is clamped to [-7.677, 3.869].
		float new_min_y = (minY - Camera.mainCamera.orthographicSize / 7.5f);
		float new_max_y = (maxY - Camera.mainCamera.orthographicSize / 7.5f - 0.75f);
		float pos_x = Mathf.Clamp(camara.transform.position.x - old_cam_displace.x, minX, maxX);
		Vector3 me_pos = camara.transform.position;
		me_pos.x = pos_x;
		camara.transform.position = me_pos;
		float pos_y = Mathf.Clamp(camara.transform.position.y - old_cam_displace.y, new_min_y, new_max_y + 1);
		Vector3 me_pos2 = camara.transform.position;
		me_pos2.y = pos_y;
		camara.transform.position = me_pos2;
	}
	
	/// <summary>
	/// Keeps only items within visible_items_inv_limit of the strip selection alive, then checks
	/// whether a pressed item was dragged off the bar.
	/// </summary>
	public virtual void desplazarInventario () {
		int selection_variation, from_index, to_index;
		
		if (scroll_inv.last_selected != old_selected) {
			selection_variation = Mathf.Abs(scroll_inv.last_selected - old_selected);
			from_index = 0;
			to_index = 0;
			if (old_selected < scroll_inv.last_selected) {
				// For each step of scroll, one item leaves on the trailing side and one enters on
				// the leading side. Going from 5 to 7 with limit 10, indices -5 and -4 are
				// destroyed and 17 then 16 are spawned.
				from_index = old_selected - visible_items_inv_limit;
				to_index = scroll_inv.last_selected + visible_items_inv_limit;
			} else {
				from_index = old_selected + visible_items_inv_limit;
				to_index = scroll_inv.last_selected - visible_items_inv_limit;
			}
			for(int i = 0; i < selection_variation; i++) {
				// An index outside current_inventario maps to the id -1 here.
				int old_id = (from_index >= 0 && from_index < current_inventario.Count) ? (current_inventario[from_index] as MuebleInv).mueble : -1;
				if (items_inventario.Contains(old_id)) {
					Destroy(items_inventario[old_id] as GameObject);
					items_inventario.Remove(old_id);
				}
				// controladorInventario itself ignores indices outside the list or the window.
				controladorInventario(to_index);
				if (old_selected < scroll_inv.last_selected) {
					from_index++;
					to_index--;
				} else {
					from_index--;
					to_index++;
				}
			}
			old_selected = scroll_inv.last_selected;
		}
		
		// si lo he hecho fuera del inventario lo dejo caer y lo elimino del inventario
		if (!(ray.GetPoint(10).y <= items.transform.position.y+items.transform.lossyScale.y * 0.5f)) {
			if (inventario) {
				scroll_inv.ForceStop();
				moverInv = false;
				int posicion = ((InfoMueble)inventario.GetComponent(typeof(InfoMueble))).posMueble;
				StartCoroutine(SacarMuebleInventario(posicion));
				inventario = null;
			}
		}
	}
	
	/// <summary>
	/// Turns one unit of a bar entry into a new piece under the pointer; nothing happens if the
	/// entry has no units.
	/// </summary>
	public virtual IEnumerator SacarMuebleInventario (int posicion) {
		MuebleInv mueble_inv = current_inventario[posicion] as MuebleInv;
		if (mueble_inv.unidades > 0) {
			MueblePos new_pos = new MueblePos();
			new_pos.mueble = mueble_inv.mueble;
			Vector3 rayo = ray.GetPoint(10);
			new_pos.pos.x = rayo.x;
			new_pos.pos.y = rayo.y + desplazamiento;
			new_pos.pos.z = (info.mueblesDB[new_pos.mueble] as Mueble).posZ;
			// piso -1 marks the entry as new, which recolocarZ reports with op code 1 and replaces
			// with the real floor.
			new_pos.piso = -1;
			info.muebles_casa.Add(new_pos);
			// The new entry is last in muebles_casa, and its index is what the camera builds from.
			int thisMueble = info.muebles_casa.Count-1;
			
			objetoActivo = null;	
			camara.muebleGenerado = false;		
			// moverMue is set before the build so Update keeps dragging the piece once
			// camara.ponerMueble has produced it.
			moverMue = true;
			while (loading_inv_texture) yield return null;
			loading_inv_texture = true;
			yield return StartCoroutine(camara.ponerMueble(thisMueble));
			loading_inv_texture = false;
			// The unit is taken from the bar only after the piece exists.
			RemoveFromInventoryBar(mueble_inv);
		}
	}
	
	/// <summary>
	/// Switches the bar to another group. Setting requested_change_grupo before waiting makes any
	/// recompute already running stop spawning, and the new recompute clears the flag once it
	/// starts.
	/// </summary>
	public virtual IEnumerator CambiarGrupoActual (int grupo) {
		grupoActual = grupo;
		if (!scroll_inv) scroll_inv = (GetComponentInChildren(typeof(MenuScrollStrip)) as MenuScrollStrip);
		float old_y = scroll_inv.transform.localPosition.y;
		scroll_inv.GoTo(0, true);
		requested_change_grupo = true;
		yield return StartCoroutine(RecomputeInventoryBar(grupoActual));
		scroll_inv.GoTo(0, true);
		// The strip was reset to 0 twice, so the scroll tracking restarts from 0.
		old_selected = 0;
	}
	
	#region Gestión del bucle de inventario
	
	/// <summary>
	/// Rebuilds the bar from scratch: every spawned item is destroyed, current_inventario is
	/// refiltered, and only items within the visible window of the strip selection are spawned.
	/// </summary>
	public virtual IEnumerator RecomputeInventoryBar (int grupo) {
		while(recomputing_inventory) yield return null;
		recomputing_inventory = true;
		requested_change_grupo = false;
		
		foreach(GameObject child in items_inventario.Values) Destroy (child);
		items_inventario.Clear();
		
		current_inventario.Clear();
		for(int i = 0; i < info.muebles_inventario.Count; i++) {
			int this_id = (info.muebles_inventario[i] as MuebleInv).mueble;
			int this_category = (info.mueblesDB[this_id] as Mueble).categoria;
			// Category 0 is left out for every group, group 0 included.
			if (this_category == 0) continue;
			// Group 0 shows every other category; any other group keeps entries whose category is
			// known and belongs to that group.
			if (grupo == 0 || (info.muebles_categorias.Contains(this_category) && (info.muebles_categorias[this_category] as Categoria).grupo == grupo)) current_inventario.Add(info.muebles_inventario[i]);
		}
		scroll_inv.SetItemCount(current_inventario.Count);
		old_selected = scroll_inv.last_selected;
		for(int i = 0; i < current_inventario.Count; i++) {
			int this_id = (current_inventario[i] as MuebleInv).mueble;
			
			if (Mathf.Abs(i - scroll_inv.last_selected) <= visible_items_inv_limit) controladorInventario(i);
			if (requested_change_grupo) {
				// we really need to break in case a group change request has been requested
				break;
			}
		}
		// Cleared both after a full pass and after an early break, so waiting callers resume.
		recomputing_inventory = false;
	}
	
	/// <summary>
	/// Takes one unit off a bar entry. At zero the entry leaves both lists, and the visible items
	/// after it shift one slot left.
	/// </summary>
	public virtual void RemoveFromInventoryBar (MuebleInv inv) {
		// MuebleInv is a reference type (it is used with as), so this count is also seen through
		// info.muebles_inventario.
		inv.unidades -= 1;
		GameObject item;
		if(inv.unidades>0)
		{
			item = items_inventario[inv.mueble] as GameObject;
			((TextMesh)item.transform.FindChild("Informacion/Cantidad").GetComponent(typeof(TextMesh))).text = "x"+inv.unidades;
		} else {
			int posEliminar = current_inventario.IndexOf(inv);
			current_inventario.Remove(inv);
			info.muebles_inventario.Remove(inv);
			Destroy (items_inventario[inv.mueble] as UnityEngine.Object);
			items_inventario.Remove(inv.mueble);
			
			// Only indices within visible_items_inv_limit of the strip selection are renumbered;
			// past the list's end the loop just skips until it leaves the window.
			for(int i = posEliminar; Mathf.Abs(i - scroll_inv.last_selected) <= visible_items_inv_limit; i++) {
				if (i >= current_inventario.Count) continue;
				int muebleid = (current_inventario[i] as MuebleInv).mueble;
				if (items_inventario.Contains(muebleid)) {
					item = items_inventario[muebleid] as GameObject;
					InfoMueble infoMue = (InfoMueble)item.transform.FindChild("Informacion").GetComponent(typeof(InfoMueble));
					infoMue.posMueble = i;
					item.name = "ItemInventario" + i;
					float z = item.transform.localPosition.z;
					// The x slot is (separacionInv - 2) × 0.5 + i × separacionInv, so with a
					// spacing of 3, index 4 sits at 12.5. z is kept so a loaded item stays out of
					// the texture picker.
					item.transform.localPosition = new Vector3(((separacionInv-2) * 0.5f) + i * separacionInv, 0.0f, z);
					((TextMesh)item.transform.FindChild("Informacion/Cantidad").GetComponent(typeof(TextMesh))).text = "x"+ (current_inventario[i] as MuebleInv).unidades;
				} else {
					// A slot that came into the window through the shift gets a new item.
					controladorInventario(i);
				}
			}
			scroll_inv.SetItemCount(current_inventario.Count);
		}
	}
	
	/// <summary>
	/// Adds a new entry at the front of the player's inventory and shows it at the strip's current
	/// selection when it fits the active group.
	/// </summary>
	public virtual void InsertInInventoryBar (MuebleInv inv) {
		int used_pos = scroll_inv.last_selected;
		info.muebles_inventario.Insert(0,inv);
		int muebleid = (info.mueblesDB[inv.mueble] as Mueble).categoria;
		// An unknown category falls back to the current group, so the group switch at the end does
		// not fire for it.
		int muebleg = info.muebles_categorias.Contains(muebleid) ? (info.muebles_categorias[muebleid] as Categoria).grupo : grupoActual;
		if (muebleid != 0 && (grupoActual == 0 || (info.muebles_categorias.Contains(muebleid) && muebleg == grupoActual) ) ) {
			current_inventario.Insert(used_pos, inv);
			
			controladorInventario(used_pos);
			int i = used_pos + 1;
			// Items after the insert shift one slot right and are renumbered while they stay
			// inside the window.
			for(; Mathf.Abs(i - scroll_inv.last_selected) <= visible_items_inv_limit; i++) if (i < current_inventario.Count) {
				int tmpid = (current_inventario[i] as MuebleInv).mueble;
				if (items_inventario.Contains(tmpid)) {
					GameObject item = items_inventario[tmpid] as GameObject;
					InfoMueble infoMue = (InfoMueble)item.transform.FindChild("Informacion").GetComponent(typeof(InfoMueble));
					infoMue.posMueble = i;
					item.name = "ItemInventario" + i;
					float z = item.transform.localPosition.z;
					item.transform.localPosition = new Vector3(((separacionInv-2) * 0.5f) + i * separacionInv, 0.0f, z);
					((TextMesh)item.transform.FindChild("Informacion/Cantidad").GetComponent(typeof(TextMesh))).text = "x"+ (current_inventario[i] as MuebleInv).unidades;
				}
			}
			// i is now the first index past the window, so the item pushed out of it is destroyed.
			if (i < current_inventario.Count) {
				int tmpid = (current_inventario[i] as MuebleInv).mueble;
				Destroy (items_inventario[tmpid] as UnityEngine.Object);
				items_inventario.Remove(tmpid);
			}
			scroll_inv.SetItemCount( current_inventario.Count );
		}
		// When a group other than 0 is shown and the new entry belongs to another group, the bar
		// is told to switch to that group.
		if (grupoActual != 0 && grupoActual != muebleg) ((ControladorInventario)GetComponentInChildren(typeof(ControladorInventario))).CambiarInventario(muebleg);
	}
	#endregion
	
	/// <summary>
	/// Returns one unit of a furniture id to the inventory; the search is linear over
	/// info.muebles_inventario.
	/// </summary>
	public virtual void incrementar(int idMueble)
	{
		// Incrementamos el valor del mueble en el inventario del jugador
		// lo busco en el vector
		bool encontrado = false;
		int i;
		
		for(i=0; i<info.muebles_inventario.Count; i++)
		{
			if ((info.muebles_inventario[i] as MuebleInv).mueble == idMueble)
			{
				(info.muebles_inventario[i] as MuebleInv).unidades++;
				encontrado = true;
				break;
			}
		}
		// si está lo pongo
		if(encontrado)
		{
			// Every bar child showing that id gets its count label updated; i still points at the
			// found entry after the break.
			foreach(Transform tmpitem in items.transform)
			{
				Transform tmpObj = tmpitem.FindChild("Informacion");
				InfoMueble infoMue = (InfoMueble)tmpObj.GetComponent("InfoMueble");
				if(infoMue.idMueble == idMueble)((TextMesh)tmpObj.FindChild("Cantidad").GetComponent(typeof(TextMesh))).text = "x"+ (info.muebles_inventario[i] as MuebleInv).unidades;
			}
		} else 
		{
			// si no está lo pongo como nuevo
			MuebleInv new_mue = new MuebleInv();
			new_mue.mueble = idMueble;
			new_mue.unidades = 1;
			// A first unit becomes a new entry through InsertInInventoryBar.
			InsertInInventoryBar(new_mue);
		}
	}
	/// <summary>
	/// Moves the held piece to the pointer plus desplazamiento and keeps it still while dragged.
	/// </summary>
	public virtual void desplazarMueble () {
		Vector3 mouse_pos = ray.GetPoint(10);
		float pos_x = mouse_pos.x;
		Vector3 me_pos = objetoActivo.transform.position;
		me_pos.x = pos_x;
		objetoActivo.transform.position = me_pos;
		float pos_y = mouse_pos.y + desplazamiento;
		Vector3 me_pos2 = objetoActivo.transform.position;
		me_pos2.y = pos_y;
		objetoActivo.transform.position = me_pos2;
		
		// Gravity is turned back on for Objeto pieces by recolocarZ.
		objetoActivo.rigidbody.useGravity = false;
		//mientras lo muevo me aseguro de que no se mueve
		if(!objetoActivo.rigidbody.isKinematic) objetoActivo.rigidbody.velocity = Vector3.zero;
		// si lo he llevado al inventario lo guardo en él
		if (mouse_pos.y < (items.transform.position.y + items.transform.lossyScale.y * 0.5f)) {
			InfoMueble infoActivo = (InfoMueble)objetoActivo.transform.GetComponent("InfoMueble");
			incrementar(infoActivo.idMueble);
			info.ReproducirSonido(6);
			StartCoroutine(recolocarZ(true));
		}
	}
	
	/// <summary>
	/// Snaps the piece's y by its type and stores it in its muebles_casa entry. The +100 terms in
	/// the distances cancel, so each distance is |rayo - level|.
	/// </summary>
	public virtual float anclarY (float rayo) {
		float calculo = new float();
		InfoMueble infoActivo=(InfoMueble)objetoActivo.GetComponent("InfoMueble");
		float distMenor = 200;
		int solucion = 0;
		bool encontrado = false;
		if(infoActivo.TipoMueble==TiposMueble.Techo)
		{
			int i;
			float dist;
			for (i=0;i<techos.Length;i++)
			{
				// Ceilings above the pointer are preferred. With ceilings [-1.98, 4.285625] and
				// rayo 0, only floor 1 qualifies, and a piece of height 1 hangs at 4.285625 - 0.5
				// = 3.785625.
				if(rayo<techos[i])
				{
					dist=rayo+100-(techos[i]+100);
					if(dist<0) dist = dist * -1;
					if(i==0) {
						distMenor=dist;
						solucion = i;
					}else if(distMenor>dist) {
						distMenor=dist;
						solucion = i;
					}
					encontrado = true;
				}
			}
			// si no hay ningún techo por encima buscamos el más cercano
			if(!encontrado)
			{
				for (i=0;i<techos.Length;i++)
				{
					dist=rayo+100-(techos[i]+100);
					if(dist<0) dist = dist * -1;
					if(i==0) {
						distMenor=dist;
						solucion = i;
					}else if(distMenor>dist) {
						distMenor=dist;
						solucion = i;
					}
				}
			}
			calculo = techos[solucion]-objetoActivo.gameObject.transform.localScale.y/2;
		} else if (infoActivo.TipoMueble==TiposMueble.Suelo)
		{
			int i;
			float dist;
			for (i=0;i<suelos.Length;i++)
			{
				// Floors below the pointer are preferred. With floors [-7.01, -0.744375] and rayo
				// 1, floor 1 is nearer (1.744), and a piece of height 2 rests at 0.255625.
				if(rayo>suelos[i])
				{
					dist=Mathf.Abs(rayo+100-(suelos[i]+100));
					if(distMenor==0) {
						distMenor=dist;
						solucion = i;
					}
					if(distMenor>dist) {
						distMenor=dist;
						solucion = i;
					}
					encontrado = true;
				}
			}
			// si no hay ningún suelo por debajo buscamos el más cercano
			if(!encontrado)
			{
				for (i=0;i<suelos.Length;i++)
				{
					dist=Mathf.Abs(rayo+100-(suelos[i]+100));
					if(distMenor==0) {
						distMenor=dist;
						solucion = i;
					}
					if(distMenor>dist) {
						distMenor=dist;
						solucion = i;
					}
				}
			}
			// The piece's centre is raised by half its height so its base lies on the floor.
			calculo = suelos[solucion]+objetoActivo.gameObject.transform.localScale.y/2;			
		} else if (infoActivo.TipoMueble==TiposMueble.Pared || infoActivo.TipoMueble==TiposMueble.Fondo)
		{
			int i;
			float dist;
			// Wall and background pieces centre on the nearest floor's mid height, wherever the
			// pointer is.
			for (i=0;i<centro.Length;i++)
			{
				dist=rayo+100-(centro[i]+100);
				if(dist<0) dist = dist * -1;
				if(distMenor==0) {
					distMenor=dist;
					solucion = i;
				}
				if(distMenor>dist) {
					distMenor=dist;
					solucion = i;
				}
			}
			calculo = centro[solucion];	
		} else {
			// si está escapándose por el lado lo pongo a la altura más baja
			if(rayo<minY) calculo = minY+objetoActivo.gameObject.transform.localScale.y/2;
			else if (rayo>maxY) calculo = maxY-objetoActivo.gameObject.transform.localScale.y/2;
			else calculo = rayo - ((BoxCollider)objetoActivo.transform.FindChild("Box").GetComponent(typeof(BoxCollider))).center.y * objetoActivo.transform.localScale.y;	
		}
		
		(info.muebles_casa[infoActivo.posMueble] as MueblePos).pos.y = calculo;
		return calculo;	
		
	}
	
	/// <summary>
	/// Returns the largest, or with return_min the smallest, child extent: centre plus half size
	/// scaled by the piece's localScale. Only children named Box or Capsule compute new values; any
	/// other child reuses the last values, which start at 0.
	/// </summary>
	public static Vector2 GetMuebleBoundingBox (GameObject objetoActivo, bool return_min) {
		Vector2 max_values = new Vector2(-100000f,-1000000);
		Vector2 min_values = new Vector2(+100000f,+1000000);
		float calculo1 = 0, calculo2 = 0;
		foreach(Transform child in objetoActivo.transform) {
			if (((Transform)child).gameObject.name == "Box") {
				calculo1 = ((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).center.x + (((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).size.x/2)*objetoActivo.gameObject.transform.localScale.x;
				calculo2 = ((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).center.y + (((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).size.y/2)*objetoActivo.gameObject.transform.localScale.y;
			}
			if (((Transform)child).gameObject.name == "Capsule")
			{
				// For a Capsule's x, a Y-axis capsule (direction 1) uses its radius, and an X-axis
				// capsule (direction 0) uses half its height.
				if(((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).direction==1)
		 			calculo1 = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.x + ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).radius*objetoActivo.gameObject.transform.localScale.x;
				calculo2 = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.y + ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).height/2 *objetoActivo.gameObject.transform.localScale.y;
				if(((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).direction==0) 
		 			calculo1 = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.x + ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).height/2*objetoActivo.gameObject.transform.localScale.x;
				calculo2 = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.y + ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).radius * objetoActivo.gameObject.transform.localScale.y;
			}
			
			if (calculo1 > max_values.x) max_values.x = calculo1;
			if (calculo1 < min_values.x) min_values.x = calculo1;
			if (calculo2 > max_values.y) max_values.y = calculo2;
			if (calculo2 < min_values.y) min_values.y = calculo2;
		}
		return return_min ? min_values : max_values;
	}
	
	/// <summary>
	/// Snaps x so the piece's edge on the pointer's side stays within minX..maxX, and stores the
	/// result in its muebles_casa entry.
	/// </summary>
	public virtual float anclarX (float rayo) {
		float maximoDerecha = 0;
		float calculo = 0;
		InfoMueble infoActivo=(InfoMueble)objetoActivo.GetComponent("InfoMueble");
		// On the right half the rightmost collider edge offset is used; on the left, the leftmost.
		// At rayo 0 the offset stays 0.
		if(rayo>0)
		{	
			foreach(Transform child in objetoActivo.transform)
			{
				if(((Transform)child).gameObject.name == "Box")
				 	calculo = ((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).center.x + ((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).size.x/2*objetoActivo.gameObject.transform.localScale.x;
				if(((Transform)child).gameObject.name == "Capsule")
				{
				 	if(((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).direction==1)
				 		calculo = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.x + ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).radius*objetoActivo.gameObject.transform.localScale.x;
					if(((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).direction==0) 
			 			calculo = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.x + ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).height/2*objetoActivo.gameObject.transform.localScale.x;
				}
				if (calculo>maximoDerecha||maximoDerecha==0) maximoDerecha = calculo;
			}
		}
		if(rayo<0)
		{
			foreach(Transform child in objetoActivo.transform)
			{
				if(((Transform)child).gameObject.name == "Box")
					calculo = ((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).center.x - ((BoxCollider)((Transform)child).gameObject.GetComponent(typeof(BoxCollider))).size.x/2*objetoActivo.gameObject.transform.localScale.x;
				if(((Transform)child).gameObject.name == "Capsule")
				{
					if(((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).direction==1)
				 		calculo = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.x - ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).radius*objetoActivo.gameObject.transform.localScale.x;
					if(((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).direction==0) 
			 			calculo = ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).center.x - ((CapsuleCollider)((Transform)child).gameObject.GetComponent(typeof(CapsuleCollider))).height/2*objetoActivo.gameObject.transform.localScale.x;
				}
				if (calculo<maximoDerecha||maximoDerecha==0) maximoDerecha = calculo;
			}
		}
		float calculo2;
		// anclamos lateral
		if(rayo+maximoDerecha<minX) calculo2 = minX-maximoDerecha;
		else if(rayo+maximoDerecha>maxX) calculo2 = maxX-maximoDerecha;
		else calculo2 = rayo;
			
		(info.muebles_casa[infoActivo.posMueble] as MueblePos).pos.x = calculo2;
		return calculo2;	
	}
	
	/// <summary>
	/// Builds the per-floor heights from a fixed floor pitch and then spawns any pending reward
	/// pickups.
	/// </summary>
	public virtual void recargarLimites(int pisos){
		techos = new float[pisos];			suelos = new float[pisos];				centro = new float[pisos];
		for(int i=0;i<pisos;i++){
			float calculo = 6.265625f * i;
			// Floor i starts at 6.265625 × i; for i = 1 the ceiling is 4.285625, the floor
			// -0.744375 and the centre 1.765625.
			techos[i] = calculo-1.98f;		suelos[i]= calculo-7.01f;				centro[i] = calculo-4.5f;
			maxY = maxY >= techos[i]? maxY: techos[i];		minY = minY <= suelos[i]? minY: suelos[i];
		}
		int j;
		GameObject ins = null;
		int corazones = 0;		int diamVerd = 0;		int diamAzul = 0;		int diamAmar = 0;		int diamRojo = 0;		int diamLilas = 0;		int monedas = 0;
		GameObject recompensasContainer = null;
		// recompensa takes priority. A pending weekly bonus stays set for a later call, and each
		// flag is cleared once used, so rewards spawn once.
		if (recompensa) {
			recompensasContainer = new GameObject();
			recompensasContainer.name = "ItemRewards";
			recompensasContainer.transform.parent = mobiliario.transform;
			// Ponemos aleatoriamente un número de cada item de recompensa
			corazones = UnityEngine.Random.Range(minCorazones,maxCorazones+1);
			diamVerd = UnityEngine.Random.Range(minDiamantesVerdes,maxDiamantesVerdes+1);
			diamAzul = UnityEngine.Random.Range(minDiamantesAzules,maxDiamantesAzules+1);
			diamAmar = UnityEngine.Random.Range(minDiamantesAmarillos,maxDiamantesAmarillos+1);
			diamRojo = UnityEngine.Random.Range(minDiamantesRojos,maxDiamantesRojos+1);
			diamLilas= UnityEngine.Random.Range(minDiamantesLilas,maxDiamantesLilas+1);
			monedas = UnityEngine.Random.Range(minMonedas,maxMonedas+1);
			recompensa = false;
		} else if (weeklyBonus) {
			recompensasContainer = new GameObject();
			recompensasContainer.name = "ItemRewards";
			recompensasContainer.transform.parent = mobiliario.transform;
			corazones = weeklyCorazones;
			diamVerd = weeklyDiamantesVerdes;
			diamAzul = weeklyDiamantesAzules;
			diamAmar = weeklyDiamantesAmarillos;
			diamRojo = weeklyDiamantesRojos;
			diamLilas= weeklyDiamantesLilas;
			monedas = weeklyMonedas;
			weeklyBonus = false;
		}
		// With neither flag set every count is 0, so no loop runs and the null container is never
		// used.
		for(j=0;j<corazones;j++)
		{
			ins = (GameObject)Instantiate(corazon, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}
		for(j=0;j<diamVerd;j++)
		{
			ins = (GameObject)Instantiate(diamanteVerde, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}
		for(j=0;j<diamAzul;j++)
		{
			ins = (GameObject)Instantiate(diamanteAzul, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}
		for(j=0;j<diamAmar;j++)
		{
			ins = (GameObject)Instantiate(diamanteAmarillo, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}
		for(j=0;j<diamRojo;j++)
		{
			ins = (GameObject)Instantiate(diamanteRojo, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}
		for(j=0;j<diamLilas;j++)
		{
			ins = (GameObject)Instantiate(diamanteLila, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}
		for(j=0;j<monedas;j++)
		{
			ins = (GameObject)Instantiate(moneda, getRandomPosItem(pisos), Quaternion.identity);
			ins.transform.parent = recompensasContainer.transform;
		}

	}
	
	/// <summary>
	/// Picks a random spawn point for a reward pickup.
	/// </summary>
	private Vector3 getRandomPosItem(int pisos){
		
		Vector3 nuevoItem = new Vector3();
		//La z es contante
		nuevoItem.z = -0.1f;
		// Posición aleatoria en Y de acuerdo a los límites de los pisos
		nuevoItem.y = UnityEngine.Random.Range(minY-6, maxY+8);
		// x is drawn over [-15, 15], excluding the bands where 7 < |x| < 9.
		do{
			nuevoItem.x = UnityEngine.Random.Range(-15f, 15f);
		}while((nuevoItem.x>0 && nuevoItem.x>7 && nuevoItem.x<9) || (nuevoItem.x<0 && nuevoItem.x<-7 && nuevoItem.x>-9));
		
		bool descartado;
		// Inside |x| < 7 a y is accepted only within a floor band (above its floor, more than 1
		// below its ceiling), below minY - 6, or above maxY + 2.7; any y is accepted outside that
		// width.
		do{
			nuevoItem.y = UnityEngine.Random.Range(minY-10, maxY+8);
			descartado = false;
			if(Mathf.Abs(nuevoItem.x)<7){
				//No colisión con los muebles
				descartado = true;
				for(int k=0; k<pisos; k++){
					if(nuevoItem.y > suelos[k] && nuevoItem.y < techos[k]-1) descartado=false;								
				}
				// Si queda por debajo del sótano no colisiona con la casa
				if(descartado && nuevoItem.y < minY) if(nuevoItem.y < minY-6) descartado=false;
				// Si queda por encima de la buhardilla no colisiona con la casa
				if(descartado && nuevoItem.y > maxY) if(nuevoItem.y > maxY+2.7f) descartado=false;
			}
		}while(descartado);
		
		// Si queda más abajo o más arriba de la pradera De esta forma en las habitaciones caerán normalmente.
		if(nuevoItem.y < minY-6 || nuevoItem.y > maxY+2.7f) nuevoItem.x = UnityEngine.Random.Range(-15f, 15f);
		
		return nuevoItem;
	}
	
	/**
	 * Inserción del item i de muebles_inven en el menu scrollable del inventario dependiendo de su categoria.
	 * i sería el índice del mueble en muebles_inven
	 * En items_inventario está el GameObject con el mueble en cada posición
	 */
	public virtual void controladorInventario (int a) {
		homeMouse self = this;
		// Callers may pass any index; only one inside the list and within visible_items_inv_limit
		// of the selection is spawned. With selection 3 and limit 10, that is 0 to 13.
		if (a >= 0 && a < current_inventario.Count && Mathf.Abs(a - scroll_inv.last_selected) <= visible_items_inv_limit) {
			GameObject nuevoItem = (GameObject)Instantiate(itemInventario);
			LocalInfo.MutantSetActiveRecursively(nuevoItem, true);
			nuevoItem.transform.parent = items.transform;
			// New items start at z -525, below the -500 cut-off, so Update's picker queues them
			// for a texture.
			nuevoItem.transform.localPosition = new Vector3(((separacionInv-2) * 0.5f) + a * separacionInv, 0.0f, -525f);
			nuevoItem.name = "ItemInventario" + a;
			((TextMesh)nuevoItem.transform.FindChild("Informacion").FindChild("Nombre").GetComponent(typeof(TextMesh))).text = (info.mueblesDB[(current_inventario[a] as MuebleInv).mueble] as Mueble).nombre;
			((TextMesh)nuevoItem.transform.FindChild("Informacion").FindChild("Cantidad").GetComponent(typeof(TextMesh))).text = "x"+ (current_inventario[a] as MuebleInv).unidades;
			InfoMueble infoMue = (InfoMueble)nuevoItem.transform.FindChild("Informacion").GetComponent(typeof(InfoMueble));
			infoMue.idMueble = (current_inventario[a] as MuebleInv).mueble;
			infoMue.posMueble = a;
			// This id entry is how the scroll, insert and remove paths find the item again.
			items_inventario[infoMue.idMueble] = nuevoItem;
			self.iniciarMueble(nuevoItem, (current_inventario[a] as MuebleInv).mueble);
		}
	}	
	
	// le damos las propiedades en arrays y es el que lo mete en el inventario de la escena del juego
	private void iniciarMueble (GameObject nuevoItem, int muebleid) {
		// INICIAR PRIMERA TEXTURA [VACIO]:
		GameObject mueble = null;
		// A blank placeholder named Mueble is added under Informacion; cargarTextura later puts
		// the real texture on it.
		mueble = (GameObject)Instantiate(muebleVacio);
		LocalInfo.MutantSetActiveRecursively(mueble, true);
		mueble.name = "Mueble";
		mueble.transform.parent = nuevoItem.transform.FindChild("Informacion").transform;
		mueble.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
		mueble.transform.localScale = new Vector3(0.5f, 0.5f, 1);
	}
	
	//Background process we do to avoid the delayed load due to a lack of responsiveness by main thread
	private IEnumerator cargarTextura (GameObject inv_item) {
		while (loading_inv_texture) yield return null;
		int muebleid = ((InfoMueble)inv_item.transform.FindChild("Informacion").GetComponent(typeof(InfoMueble))).idMueble;
		Transform img_mueble = inv_item.transform.FindChild("Informacion/Mueble");
		loading_inv_texture = true;
		yield return StartCoroutine(info.RequestMueble(muebleid, false, false));
		yield return StartCoroutine(info.RequestMueble(muebleid, true));
		if (img_mueble) {
			img_mueble.renderer.material.mainTexture = info.GetLastLoadedMueble();
			
			// Moving the item to z -0.5 removes it from the picker. Without a Mueble child, the
			// item keeps z -525 and stays a candidate.
			float pos_z = -0.5f;
			Vector3 me_pos = inv_item.transform.localPosition;
			me_pos.z = pos_z;
			inv_item.transform.localPosition = me_pos;
		}
		loading_inv_texture = false;
	}
	
	/// <summary>
	/// Settles the held piece after a drop or delete: it finds the floor, reorders muebles_casa,
	/// reassigns z and parents, checks the floor size limit, reports a score change and saves.
	/// </summary>
	public virtual IEnumerator recolocarZ(bool is_delete)
	{
		int current_floor_size = 0;
		InfoMueble infoActivo=(InfoMueble)objetoActivo.transform.GetComponent("InfoMueble");
		// Restores the gravity that desplazarMueble turned off.
		if (infoActivo.TipoMueble==TiposMueble.Objeto) objetoActivo.rigidbody.useGravity = true;
		if (infoActivo) {
			MueblePos muebleI = info.muebles_casa[infoActivo.posMueble] as MueblePos;
			bool posterior = false;
			bool is_new  = (muebleI.piso == -1);
			int old_piso = muebleI.piso;
			int i = 0;
			// The first floor whose floor-to-ceiling range holds y wins, and anything else goes to
			// the top floor. With two floors, y -3 gives floor 0 and y 2 gives floor 1.
			for(; i<suelos.Length-1; i++)
			{
				if (muebleI.pos.y >= suelos[i] && muebleI.pos.y <= techos[i]) {
					muebleI.piso = i;
					break;
				}
			}
			if (i == suelos.Length-1) muebleI.piso = i;
			bool is_same_floor = (muebleI.piso == old_piso);
			// A piece of type F is never kept as furniture. It sets the floor's entry in
			// info.pisos and repaints the room's wall and floor colours, and the previous one goes
			// back to the inventory.
			if ((info.mueblesDB[muebleI.mueble] as Mueble).tipo == "F") {
				if (!is_delete) {
					GameObject fondo = GameObject.Find("Habitacion "+muebleI.piso);
					int old_fondo = (int)info.pisos[muebleI.piso];
					info.pisos[muebleI.piso] = muebleI.mueble;
					GameObject pared = fondo.transform.FindChild("pared/Pared").gameObject;
					while (loading_inv_texture) yield return null;
					loading_inv_texture = true;
					yield return StartCoroutine(info.RequestMueble(muebleI.mueble, false));
					pared.renderer.material.mainTexture = info.GetLastLoadedMueble();
					pared.renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
					// The wall texture repeats 8 × 2.0859375 times across the wall.
					pared.renderer.material.SetTextureScale("_MainTex", new Vector2(8, 2.0859375f));
					loading_inv_texture = false;
					fondo.transform.FindChild("pared/sueloUp").gameObject.renderer.material.SetColor("_Color", (info.paredes[muebleI.mueble] as Pared).up);
					fondo.transform.FindChild("pared/sueloDown").gameObject.renderer.material.SetColor("_Color", (info.paredes[muebleI.mueble] as Pared).down);
					incrementar(old_fondo);
				}
				info.muebles_casa.RemoveAt(info.muebles_casa.Count - 1);
				Destroy(muebleI.obj_mueble);
				
				objetoActivo = null;
				inventario = null;
				is_delete = false;
				is_new = false;
				// With these flags cleared, the score update below reports op code 0.
				is_same_floor = false;
			} else {		
				info.muebles_casa.RemoveAt(infoActivo.posMueble);
				// The moved piece is appended, so it becomes the last entry.
				if (!is_delete) info.muebles_casa.Add(muebleI);
				else {
					// delete item
					Destroy(muebleI.obj_mueble);
					
					objetoActivo = null;
					inventario = null;
				}
				
				current_floor_size = 0;
				for(i=0; i<info.muebles_casa.Count; i++) {
					if (i >= info.muebles_casa.Count) continue;
					MueblePos this_muebleP = info.muebles_casa[i] as MueblePos;
					GameObject tmp_m = this_muebleP.obj_mueble;
					if(tmp_m!= null)
					{
						tmp_m.name = "Mueble"+i;
						// z is rounded to 2 decimals, which drops any earlier offset, and then
						// each later entry gets a slightly smaller z: z 0.5 at index 3 becomes
						// 0.499996.
						float z = ((Mathf.Round(tmp_m.transform.position.z * 100.0f) /100.0f) - (0.000002f*(i-1))) ;
						Vector3 me_pos = tmp_m.transform.position;
						me_pos.z = z;
						tmp_m.transform.position = me_pos;
						this_muebleP.pos.z = tmp_m.transform.position.z;
						tmp_m.transform.parent = habitaciones.transform.FindChild("Habitacion " + this_muebleP.piso);
						InfoMueble infoActual=(InfoMueble)tmp_m.GetComponent("InfoMueble");
						infoActual.posMueble = i;
					}
					// Sums the size of every piece on the dropped piece's floor.
					if (this_muebleP.piso == muebleI.piso) current_floor_size += (info.mueblesDB[this_muebleP.mueble] as Mueble).tamano;
				}
			}
			// Over the limit, the last entry is removed, its unit goes back to the inventory, and
			// a full-room message is shown.
			if (current_floor_size > max_floor_size) {
				MueblePos del_mueble = info.muebles_casa[info.muebles_casa.Count - 1] as MueblePos;
				info.muebles_casa.RemoveAt(info.muebles_casa.Count - 1);
				Destroy(del_mueble.obj_mueble);
				incrementar(del_mueble.mueble);
				objetoActivo = null;
				inventario = null;
				StartCoroutine(home_score.ShowFullRoom());
			} else if (muebleI != null && info.mueblesDB.Contains(muebleI.mueble)) {
				int mueble_op_code;
				// Op codes: -1 for a delete, 1 for a new piece, 999 for a move within a floor, 0
				// for a move to another floor.
				if (is_delete) mueble_op_code = -1;
				else if (is_new) mueble_op_code = 1;
				else if (is_same_floor) mueble_op_code = 999;
				else mueble_op_code = 0;
				home_score.RecomputeHomeScore(muebleI.piso, (info.mueblesDB[muebleI.mueble] as Mueble), mueble_op_code);
			}
			info.GuardarTodo(false);
		}
	}
	
	/// <summary>
	/// Only stores the counts; they spawn at the next recargarLimites call that does not also have
	/// recompensa set.
	/// </summary>
	public virtual void RecompensaWeekly(int corazones, int diamanteVerdes, int diamanteAzules, int diamanteAmarillos, int diamanteRojos, int diamanteLilas, int monedas) {
		weeklyCorazones = corazones;
		weeklyDiamantesVerdes = diamanteVerdes;
		weeklyDiamantesAzules = diamanteAzules;
		weeklyDiamantesAmarillos = diamanteAmarillos;
		weeklyDiamantesRojos = diamanteRojos;
		weeklyDiamantesLilas = diamanteLilas;
		weeklyMonedas = monedas;
		weeklyBonus = true;
	}
	
	public virtual bool ObtenerRecompensa() {return recompensa;}
	
	public virtual void setTejado(GameObject obj) {
		tejado = obj;
	}
	
	public virtual void UpdateJoystick() {
		// Looked up here too because Update calls this before anything else, even in tutorial
		// mode.
		if (!info) info = (LocalInfo)FindObjectOfType(typeof(LocalInfo));
		if (!player_bee) player_bee = GameObject.Find("PlayerHome");
		// The joystick shows only for control type 10 while PlayerHome's local z is under 999.9;
		// otherwise it is hidden, not destroyed.
		if (info && info.usuario.control_type == 10 && player_bee && player_bee.transform.localPosition.z < 999.9f) {
			if(!joystick){
				joystick = (GameObject) Instantiate(Resources.Load("JoystickControl"));
				joystick.name = "JoystickControl";
				joystick.transform.parent = this.transform;
				// Created once from Resources, 2 units above the bottom of the view, relative to
				// this object.
				joystick.transform.localPosition = new Vector3(0.0f, -Camera.main.orthographicSize+2, 5);
			}else{
				if(!joystick.activeSelf)
					joystick.SetActive(true);
			}
		}else{
			if (joystick && joystick.activeSelf) joystick.SetActive(false);
		}
		
	}
	
	public virtual void Main () {}
}
