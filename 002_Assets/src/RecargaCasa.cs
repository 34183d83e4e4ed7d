/*
 * Handles moving from the home menu into a home, as the player's own home, a challenge home or a
 * neighbour's home. Start puts the main home menu under the camera. Each entry coroutine waits for
 * a loading screen, clears menu objects, sets info.visitar_vecino, spawns a fixed "PlayerHome"
 * player and then starts ActualizarCasa(true). ActualizarCasa shows or hides the home controls and
 * camera components, and with false destroys the rooms, furniture and player. Every coroutine
 * reads the LocalInfo cached in Start, so Start must run before any of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RecargaCasa : MonoBehaviour
{
	private GameObject habitaciones;

	private GameObject mobiliario;

	private LocalInfo info;

	public int ultimoRanking;

	public RecargaCasa()
	{
	}

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		// Cached for all the coroutines; they dereference it without a null check.
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		// The menu prefab is parented to the camera, and local x and y are zeroed one after the
		// other while local z is kept, so it sits on the camera axis.
		GameObject gameObject = Instantiate(Resources.Load("MenuPrincipalHome")) as GameObject;
		gameObject.transform.parent = Camera.main.transform;
		Vector3 localPosition = gameObject.transform.localPosition;
		localPosition.x = 0f;
		gameObject.transform.localPosition = localPosition;
		Vector3 localPosition2 = gameObject.transform.localPosition;
		localPosition2.y = 0f;
		gameObject.transform.localPosition = localPosition2;
		// The fixed name lets the entry coroutines find and destroy the menu later.
		gameObject.name = "MenuPrincipalHome";
		// Set false here and set true by ActualizarCasa(true), so the flag follows whether a home
		// is shown.
		FondoHome fondoHome = GetComponentInChildren(typeof(FondoHome)) as FondoHome;
		fondoHome.inHome = false;
	}

	public virtual IEnumerator EntrarEnCasa()
	{
		info.setDestiniLoad(TiposPantallas.MenuHomeMyHome);
		// Everything after this runs only once the loading screen coroutine has finished.
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
		Destroy(GameObject.Find("MenuPrincipalHome"));
		// Zero stands for the player's own home; ActualizarCasa publishes a visit only for a
		// friend whose codigo equals this value.
		info.visitar_vecino = 0;
		FlurryUnityPlugin.LogEventWithTime("Time spent in Home");
		GameObject player = Instantiate(Resources.Load("player")) as GameObject;
		// The name badge is removed and the body is made kinematic with Y frozen, so physics
		// cannot move it off the fixed floor height of -6.15.
		Destroy(player.transform.FindChild("name_bg").gameObject);
		player.transform.position = new Vector3(0f, -6.15f, -0.1f);
		// ActualizarCasa(false) finds and destroys the player by this name.
		player.name = "PlayerHome";
		player.rigidbody.isKinematic = true;
		player.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		Player playerScript = player.GetComponent("Player") as Player;
		playerScript.energia_consumption_speed = 0;
		playerScript.SetRaceStarted(true);
		// Not yielded, so the home refresh runs alongside the rest of this coroutine.
		StartCoroutine(ActualizarCasa(true));
		CargaInicial carga = Camera.main.GetComponent(typeof(CargaInicial)) as CargaInicial;
		carga.challenge = false;
	}

	public virtual IEnumerator ActualizarCasa(bool opcion)
	{
		// The break means at most one visit action is published, even if several friends share the
		// code.
		foreach (Amigo amigo in info.amigos)
		{
			if (amigo.codigo == info.visitar_vecino)
			{
				info.publishAction("visit", "home", amigo);
				break;
			}
		}
		LocalInfo localInfo = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// Hiding also covers the Kamcord child, but the showing branch below never turns it back
		// on.
		if (!opcion)
		{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Inventario").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Eliminar").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("home_score").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Edit").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Kamcord").gameObject, false);
			(gameObject.GetComponent("CamaraPlayer") as CamaraPlayer).enabled = false;
			(gameObject.GetComponent("homeMouse") as homeMouse).enabled = false;
			(gameObject.GetComponent("CargaInicial") as CargaInicial).enabled = false;
		}
		if (!opcion)
		{
			// Rooms are named by index, one per entry in pisos; with 3 floors, Habitacion 0, 1 and
			// 2 are destroyed. Furniture follows the same pattern, using the child count of
			// Mobiliario.
			for (int i = 0; i < localInfo.pisos.Count; i++)
			{
				Destroy(GameObject.Find("Habitacion " + i));
			}
			if ((bool)GameObject.Find("Mobiliario"))
			{
				for (int j = 0; j < GameObject.Find("Mobiliario").transform.GetChildCount(); j++)
				{
					Destroy(GameObject.Find("Mueble" + j));
				}
			}
			Destroy(GameObject.Find("PlayerHome"));
			FondoHome fondoHome = GetComponentInChildren(typeof(FondoHome)) as FondoHome;
			fondoHome.inHome = false;
		}
		else
		{
			FondoHome fondoHome2 = GetComponentInChildren(typeof(FondoHome)) as FondoHome;
			fondoHome2.inHome = true;
		}
		// The fly button child is switched to match opcion only when an object named "Boton Fly"
		// exists.
		if ((bool)(GameObject.Find("Boton Fly") as GameObject))
		{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("BotonFly").gameObject, opcion);
		}
		// Controls are switched back on only after unused assets have been unloaded.
		yield return Resources.UnloadUnusedAssets();
		if (opcion)
		{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Inventario").gameObject, true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Eliminar").gameObject, true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("home_score").gameObject, true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Edit").gameObject, true);
			(gameObject.GetComponent("CamaraPlayer") as CamaraPlayer).enabled = true;
			(gameObject.GetComponent("homeMouse") as homeMouse).enabled = true;
			(gameObject.GetComponent("CargaInicial") as CargaInicial).enabled = true;
		}
	}

	/// <summary>
	/// Same steps as EnterVisitHome, but it also switches the music, flags a challenge and logs no
	/// timed event.
	/// </summary>
	public virtual IEnumerator EnterChallenge(int idCasa)
	{
		info.setDestiniLoad(TiposPantallas.MenuHomeChallenge);
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
		FadeMusica fade = Camera.main.GetComponent(typeof(FadeMusica)) as FadeMusica;
		StartCoroutine(fade.CambiarMusica(0));
		Destroy(GameObject.Find("NotificationPopup"));
		Destroy(GameObject.Find("VisitHomeText"));
		// Ranking slots are found by tag, so every tagged slot is removed, however many there are.
		GameObject[] slots = GameObject.FindGameObjectsWithTag("RankingSlot");
		int j = 0;
		GameObject[] array = slots;
		for (int length = array.Length; j < length; j++)
		{
			Destroy(array[j]);
		}
		if ((bool)GameObject.Find("BotonInvitarFB"))
		{
			Destroy(GameObject.Find("BotonInvitarFB").gameObject);
		}
		// The house id is stored before getCasaVecino is called.
		info.visitar_vecino = idCasa;
		info.getCasaVecino();
		GameObject player = Instantiate(Resources.Load("Player")) as GameObject;
		Destroy(player.transform.FindChild("name_bg").gameObject);
		player.transform.position = new Vector3(0f, -6.15f, -0.1f);
		player.name = "PlayerHome";
		player.rigidbody.isKinematic = true;
		player.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		Player playerScript = player.GetComponent("Player") as Player;
		playerScript.energia_consumption_speed = 0;
		playerScript.SetRaceStarted(true);
		// Runs ActualizarCasa on the RecargaCasa component of the main camera, not necessarily on
		// this instance.
		StartCoroutine((Camera.main.GetComponent(typeof(RecargaCasa)) as RecargaCasa).ActualizarCasa(true));
		(Camera.main.GetComponent(typeof(CargaInicial)) as CargaInicial).challenge = true;
		// The menu hierarchy is hidden and the menu object destroyed only after the player and
		// refresh are set up.
		LocalInfo.MutantSetActiveRecursively(GameObject.Find("Home").gameObject, false);
		Destroy(GameObject.Find("MenuPrincipalHome"));
	}

	/// <summary>
	/// Unlike EnterChallenge, it starts a timed analytics event, keeps the current music and clears
	/// the challenge flag.
	/// </summary>
	public virtual IEnumerator EnterVisitHome(int idCasa)
	{
		FlurryUnityPlugin.LogEventWithTime("Time spent in Neighbor's Home");
		info.setDestiniLoad(TiposPantallas.MenuHomeOtherHome);
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
		Destroy(GameObject.Find("NotificationPopup"));
		Destroy(GameObject.Find("VisitHomeText"));
		GameObject[] slots = GameObject.FindGameObjectsWithTag("RankingSlot");
		int j = 0;
		GameObject[] array = slots;
		for (int length = array.Length; j < length; j++)
		{
			Destroy(array[j]);
		}
		if ((bool)GameObject.Find("BotonInvitarFB"))
		{
			Destroy(GameObject.Find("BotonInvitarFB").gameObject);
		}
		info.visitar_vecino = idCasa;
		info.getCasaVecino();
		GameObject player = Instantiate(Resources.Load("Player")) as GameObject;
		Destroy(player.transform.FindChild("name_bg").gameObject);
		player.transform.position = new Vector3(0f, -6.15f, -0.1f);
		player.name = "PlayerHome";
		player.rigidbody.isKinematic = true;
		player.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		Player playerScript = player.GetComponent("Player") as Player;
		playerScript.energia_consumption_speed = 0;
		playerScript.SetRaceStarted(true);
		StartCoroutine((Camera.main.GetComponent(typeof(RecargaCasa)) as RecargaCasa).ActualizarCasa(true));
		(Camera.main.GetComponent(typeof(CargaInicial)) as CargaInicial).challenge = false;
		LocalInfo.MutantSetActiveRecursively(GameObject.Find("Home").gameObject, false);
		Destroy(GameObject.Find("MenuPrincipalHome"));
	}

	public virtual void Main()
	{
	}
}
