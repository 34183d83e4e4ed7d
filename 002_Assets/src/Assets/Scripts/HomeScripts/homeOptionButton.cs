/*
 * Animates the home-screen option button and then leaves edit mode. A click starts two phases run
 * from Update: first the inventory slides down and the trash button slides left, then the edit
 * button slides up and the exit button slides right. The esconder and mostrar flags pass control
 * from one phase to the next, and each phase snaps its transforms to exact targets once both have
 * arrived. When the second phase ends it turns the home camera back on, places or spawns the
 * PlayerHome character, hides the inventory and writes furniture positions back to LocalInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class homeOptionButton : ButtonCallback
{
	/// <summary>
	/// Set by click; while true, ocultarInventario animates every frame. Cleared when the hide
	/// phase finishes.
	/// </summary>
	private bool esconder;

	/// <summary>
	/// Set when the hide phase finishes; while true, mostrarBotones animates. It is cleared after
	/// the player is placed, so that work runs once per click.
	/// </summary>
	private bool mostrar;

	private UnityEngine.Transform inventario;

	private UnityEngine.Transform camara;

	private CamaraPlayer cam_home;

	private UnityEngine.Transform papelera;

	private UnityEngine.Transform editar;

	private UnityEngine.Transform salir;

	private LocalInfo info;

	public override void Awake()
	{
		// Looked up in Awake so reproducirSonido and guardar can use it; Unity runs Awake before
		// Start.
		info = (LocalInfo)UnityEngine.GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	}

	public override void Start()
	{
		// Buttons are found by object name; if any is missing, Find returns null and the
		// .transform access throws.
		inventario = UnityEngine.GameObject.Find("Inventario").transform;
		camara = UnityEngine.Camera.main.transform;
		papelera = UnityEngine.GameObject.Find("Eliminar").transform;
		editar = UnityEngine.GameObject.Find("Edit").transform;
		salir = UnityEngine.GameObject.Find("Exit").transform;
		cam_home = (CamaraPlayer)camara.GetComponent(typeof(CamaraPlayer));
	}

	public override void reproducirSonido()
	{
		info.ReproducirSonido(1);
	}

	public override void click()
	{
		esconder = true;
	}

	public override void Update()
	{
		// Hide runs before show, so on the frame the hide phase sets mostrar, the show phase
		// already takes its first step.
		ocultarInventario();
		mostrarBotones();
	}

	public virtual void ocultarInventario()
	{
		if (esconder)
		{
			// Targets sit 4 units below the bottom edge of the orthographic view and 2 units left
			// of the camera limit. Each transform is aimed 0.1 past its target because MoveTowards
			// never overshoots, so the threshold is actually crossed. At 8 units per second, a
			// 10-unit slide takes about 1.25 s.
			float num = (0f - UnityEngine.Camera.mainCamera.orthographicSize) - 4f;
			float num2 = (0f - cam_home.limit_w) - 2f;
			UnityEngine.Vector3 localPosition = inventario.localPosition;
			localPosition.z = 1.75f;
			inventario.localPosition = localPosition;
			localPosition = inventario.localPosition;
			float value2;
			localPosition.y = (value2 = UnityEngine.Mathf.MoveTowards(inventario.localPosition.y, num - 0.1f, UnityEngine.Time.deltaTime * 8f));
			inventario.localPosition = localPosition;
			localPosition = papelera.localPosition;
			float value3;
			localPosition.x = (value3 = UnityEngine.Mathf.MoveTowards(papelera.localPosition.x, num2 - 0.1f, UnityEngine.Time.deltaTime * 8f));
			papelera.localPosition = localPosition;
			// Waits until both have crossed; whichever arrives first keeps heading toward its
			// overshoot point in the meantime.
			if (!(inventario.localPosition.y <= num) || !(papelera.localPosition.x <= num2))
			{
				return;
			}
			// Snaps both back onto the exact targets, then hands over to the show phase.
			UnityEngine.Vector3 localPosition2 = inventario.localPosition;
			localPosition2.y = num;
			inventario.localPosition = localPosition2;
			UnityEngine.Vector3 localPosition3 = papelera.localPosition;
			localPosition3.x = num2;
			papelera.localPosition = localPosition3;
			esconder = false;
			mostrar = true;
		}
	}

	public virtual void mostrarBotones()
	{
		if (!mostrar)
		{
			return;
		}
		// Exit's target x is 0.7 inside the left limit. Edit's target y rests its bottom 0.1 above
		// the view's lower edge: orthographicSize 5 and height 1 give -5 + 0.5 + 0.1 = -4.4,
		// approached via -4.3.
		float num = (0f - cam_home.limit_w) + 0.7f;
		float num2 = (0f - UnityEngine.Camera.mainCamera.orthographicSize) + editar.lossyScale.y * 0.5f + 0.1f;
		UnityEngine.Vector3 localPosition = editar.localPosition;
		localPosition.y = UnityEngine.Mathf.MoveTowards(editar.localPosition.y, num2 + 0.1f, UnityEngine.Time.deltaTime * 8f);
		editar.localPosition = localPosition;
		localPosition = salir.localPosition;
		float value2;
		localPosition.x = (value2 = UnityEngine.Mathf.MoveTowards(salir.localPosition.x, num + 0.1f, UnityEngine.Time.deltaTime * 8f));
		salir.localPosition = localPosition;
		// These buttons move up or right, so arrival is tested with >=.
		if (!(salir.localPosition.x >= num) || !(editar.localPosition.y >= num2))
		{
			return;
		}
		// Snaps both buttons to their targets, then turns the home camera script back on and
		// clears homeMouse's edit mode before the player is placed.
		UnityEngine.Vector3 localPosition2 = salir.localPosition;
		localPosition2.x = num;
		salir.localPosition = localPosition2;
		UnityEngine.Vector3 localPosition3 = editar.localPosition;
		localPosition3.y = num2;
		editar.localPosition = localPosition3;
		((CamaraPlayer)((UnityEngine.Transform)camara).gameObject.GetComponent("CamaraPlayer")).enabled = true;
		((homeMouse)((UnityEngine.Transform)camara).gameObject.GetComponent("homeMouse")).modoEdicion = false;
		UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find("PlayerHome");
		if ((bool)gameObject)
		{
			// A z of about 1000 or more marks a player parked out of view. It is brought to the
			// camera's x and y at z -0.1; otherwise it is reset to a fixed start point.
			if (gameObject.transform.position.z >= 999.9f)
			{
				gameObject.transform.position = ((UnityEngine.Transform)camara).gameObject.transform.position;
				UnityEngine.Vector3 position = gameObject.transform.position;
				position.z = -0.1f;
				gameObject.transform.position = position;
			}
			else
			{
				gameObject.transform.position = new UnityEngine.Vector3(0f, -6.1f, -0.1f);
			}
			bool flag = UnityEngine.Physics.CheckSphere(gameObject.transform.position, 75f, 3072);
			UnityEngine.Vector3 position2 = gameObject.transform.position;
			// result starts at the origin, so a wall replaces it only when nearer than the origin.
			// Walls are flattened to the player's z, so only x and y distance counts.
			UnityEngine.Vector3 result = new UnityEngine.Vector3(0f, 0f, 0f);
			UnityEngine.GameObject gameObject2 = UnityEngine.GameObject.Find("Habitaciones");
			IEnumerator enumerator = gameObject2.transform.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					UnityEngine.Transform transform = (UnityEngine.Transform)enumerator.Current;
					UnityEngine.Transform transform2 = transform.FindChild("pared/Pared");
					if ((bool)transform2)
					{
						UnityEngine.Vector3 position3 = transform2.position;
						position3.z = position2.z;
						if (UnityEngine.Vector3.Distance(position2, position3) < UnityEngine.Vector3.Distance(position2, result))
						{
							result = position3;
						}
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			((Player)gameObject.GetComponent(typeof(Player))).bee_state = BeeState.fall;
			// While still overlapping, the player steps along the line from its start toward the
			// chosen point in 1% increments, up to 99 steps; t = 0.5 puts it halfway.
			for (float num3 = 0.01f; flag && num3 < 1f; num3 += 0.01f, flag = UnityEngine.Physics.CheckSphere(gameObject.transform.position, 0.75f, 3072))
			{
				gameObject.transform.position = UnityEngine.Vector3.Lerp(position2, result, num3);
			}
			// A hit within 0.1 units below means ground, so the player starts walking instead of
			// falling.
			if (UnityEngine.Physics.Linecast(gameObject.transform.position, gameObject.transform.position + UnityEngine.Vector3.down * 0.1f, 3072))
			{
				((Player)gameObject.GetComponent(typeof(Player))).bee_state = BeeState.walk;
			}
		}
		else
		{
			// With no existing player, one is spawned from the Player resource at the camera
			// position, without its name_bg child. It is named PlayerHome so that later clicks
			// find it.
			gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Player"));
			UnityEngine.Object.Destroy(((UnityEngine.Transform)gameObject.transform.FindChild("name_bg")).gameObject);
			gameObject.transform.position = ((UnityEngine.Transform)camara).gameObject.transform.position;
			((UnityEngine.Object)gameObject).name = "PlayerHome";
			((Player)gameObject.GetComponent(typeof(Player))).bee_state = BeeState.fall;
			if (UnityEngine.Physics.Linecast(gameObject.transform.position, gameObject.transform.position + UnityEngine.Vector3.down * 0.1f, 3072))
			{
				((Player)gameObject.GetComponent(typeof(Player))).bee_state = BeeState.walk;
			}
		}
		// Physics is switched on, energy drain set to zero and the race flag raised for play in
		// the home.
		gameObject.rigidbody.isKinematic = false;
		Player player = gameObject.GetComponent("Player") as Player;
		player.energia_consumption_speed = 0;
		player.SetRaceStarted(true);
		UnityEngine.Transform transform3 = UnityEngine.GameObject.Find("Mobiliario").transform.FindChild("ItemRewards");
		if ((bool)transform3)
		{
			LocalInfo.MutantSetActiveRecursively(transform3.gameObject, true);
		}
		// Clearing mostrar stops this work until the next click. The inventory is then deactivated
		// and furniture positions are saved.
		mostrar = false;
		LocalInfo.MutantSetActiveRecursively(inventario.gameObject, false);
		guardar();
	}

	/// <summary>
	/// Walks each room under Habitaciones and only its direct children. Every child tagged Mueble
	/// whose type is Objeto is made kinematic, and its world position is stored in
	/// info.muebles_casa at its posMueble index.
	/// </summary>
	public virtual void guardar()
	{
		UnityEngine.Transform transform = UnityEngine.GameObject.Find("Habitaciones").transform;
		IEnumerator enumerator = transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				UnityEngine.Transform c = (UnityEngine.Transform)enumerator.Current;
				IEnumerator enumerator2 = c.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						UnityEngine.Transform transform2 = (UnityEngine.Transform)enumerator2.Current;
						if (((UnityEngine.Component)transform2).CompareTag("Mueble"))
						{
							if (((InfoMueble)((UnityEngine.Component)transform2).GetComponent(typeof(InfoMueble))).TipoMueble == TiposMueble.Objeto)
							{
								((UnityEngine.Component)transform2).rigidbody.isKinematic = true;
								((MueblePos)info.muebles_casa[((InfoMueble)((UnityEngine.Component)transform2).GetComponent(typeof(InfoMueble))).posMueble]).pos = transform2.position;
							}
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator2 as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
	}
}
