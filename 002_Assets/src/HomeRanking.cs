/*
 * Builds the home ranking list from a server response and manages its paging buttons and loading
 * bar. BorrarRanking clears the list and shows the loading bar; it runs on Awake, on every
 * OnEnable, and before each page request made by HomeRankingSelectPage. ActualizarRanking reads
 * the paging fields and creates one slot per user entry, starting a LoadBeeRankThumb coroutine for
 * each slot. Those coroutines share thumb_pending and loading_thumb. The flag lets thumbnail
 * requests run one at a time, and whichever of ActualizarRanking or the last coroutine sees the
 * counter at zero hides the loading bar and shows the paging and My Position buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HomeRanking : MonoBehaviour
{
	public GameObject slot;

	public GameObject inviteFB;

	public Texture2D[] tex_slots;

	public Texture2D[] fondos;

	/// <summary>
	/// Page numbers from the last response whose Status was OK; HomeRankingSelectPage copies one of
	/// the other three into paginaActual before requesting a page.
	/// </summary>
	public int paginaActual;

	public int paginaAnterior;

	public int paginaSiguiente;

	public int paginaUsuario;

	public int visitas;

	/// <summary>
	/// Ranking type of the last OK response, compared with MenuPrincipalHome.ObtenerUltimoRanking
	/// to decide whether rows are built.
	/// </summary>
	public string tipo;

	private GameObject botonUp;

	private GameObject botonDown;

	private GameObject myPosition;

	private LocalInfo info;

	public Transform Loading_bar;

	/// <summary>
	/// Number of LoadBeeRankThumb coroutines started and not yet finished; the buttons are shown
	/// only once it is zero or less.
	/// </summary>
	private int thumb_pending;

	/// <summary>
	/// True while one coroutine has a RequestBodyRank in flight; the other coroutines wait on it.
	/// </summary>
	private bool loading_thumb;

	public virtual void Awake()
	{
		// These objects are found by name and must exist when Awake runs, or reading .gameObject
		// on the null result throws.
		botonUp = GameObject.Find("Up").gameObject;
		botonDown = GameObject.Find("Down").gameObject;
		myPosition = GameObject.Find("My Position").gameObject;
		BorrarRanking();
	}

	public virtual void OnEnable()
	{
		// On first activation Awake and OnEnable both run, so this is the second pass; it finds
		// the Loading_bar child made by the first and does not create another.
		BorrarRanking();
	}

	public virtual void Start()
	{
		// LocalInfo is instantiated from Resources only when none is in the scene, and it is
		// renamed so the lookup below finds it.
		if (!GameObject.Find("LocalInfo"))
		{
			var gameObject = (GameObject)Instantiate(Resources.Load("LocalInfo"));
			gameObject.name = "LocalInfo";
		}
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		// A result of 0 from HasAlreadyVisited shows the welcome popup, after which SetVisited is
		// called for the same entry.
		if (RuntimeServices.EqualityOperator(info.usuario.HasAlreadyVisited(FirstVisit.HomeRanking), 0))
		{
			var notificationPopup = (NotificationPopup)((Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup"));
			((notificationPopup).gameObject).name = "FirstVisitNotificationPopup";
			notificationPopup.ChangeHeader("n_header_welcome", 1);
			notificationPopup.ChangeImage("n_illust_maribee");
			// The popup gets a fixed name so the accept button's callback can find and destroy it.
			notificationPopup.AddButton("m_btext_accept", new System.Action(() => Destroy(GameObject.Find("FirstVisitNotificationPopup"))), 0, false);
			notificationPopup.AddTextLine("Awesome!");
			notificationPopup.AddTextLine("You can visit your neighbors");
			notificationPopup.AddTextLine("Your friend's houses are");
			notificationPopup.AddTextLine("plenty of surprises!");
			notificationPopup.AddTextLine("Visit me, darling, and don't forget");
			notificationPopup.AddTextLine("to rate it!");
			notificationPopup.RepositionNotification(false);
			info.usuario.SetVisited(FirstVisit.HomeRanking);
		}
	}

	public virtual void BorrarRanking()
	{
		LocalInfo.MutantSetActiveRecursively(botonUp, false);
		LocalInfo.MutantSetActiveRecursively(botonDown, false);
		LocalInfo.MutantSetActiveRecursively(myPosition, false);
		// Removes the rows built by ActualizarRanking; only objects carrying the RankingSlot tag
		// are destroyed here.
		var array = GameObject.FindGameObjectsWithTag("RankingSlot");
		int num = 0;
		GameObject[] array2 = array;
		for (int length = array.Length; num < length; num++)
		{
			Destroy(array2[num]);
		}
		if (GameObject.Find("BotonInvitarFB"))
		{
			Destroy(GameObject.Find("BotonInvitarFB").gameObject);
		}
		// An existing child is reused, and a bar is instantiated only when none exists, so
		// repeated calls do not stack bars.
		Loading_bar = transform.FindChild("Loading_bar");
		if (!Loading_bar)
		{
			Loading_bar = ((Instantiate(Resources.Load("DulceHogar/Loading_bar")) as GameObject).transform);
			((Loading_bar).gameObject).name = "Loading_bar";
			Loading_bar.parent = transform;
			Vector3 localPosition = Loading_bar.localPosition;
			float num2;
			localPosition.z = num2 = -2.5f;
			Loading_bar.localPosition = localPosition;
			var x = Loading_bar.localScale.x;
			Vector3 localScale = Loading_bar.localScale;
			// Sets the bar's width to 2 × limit_w from the camera's CamaraPlayer, divided by the
			// parent's x scale to turn that world width into a local scale.
			localScale.x = (((CamaraPlayer)((UnityEngine.Camera.main).GetComponent(typeof(CamaraPlayer)))).limit_w*2f)/Loading_bar.parent.localScale.x;
			Loading_bar.localScale = localScale;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(((Loading_bar).transform));
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (!(obj is Transform))
				{
					obj = RuntimeServices.Coerce(obj, typeof(Transform));
				}
				var transform = (Transform)obj;
				// Each child's x scale is divided by the bar's stretch factor (new x / old x) so
				// the child keeps its width; e.g. a bar going from 1 to 4 turns a child x of 2
				// into 0.5.
				float x2 = transform.localScale.x/((Loading_bar.localScale.x)/x);
				Vector3 localScale2 = transform.localScale;
				localScale2.x = x2;
				transform.localScale = localScale2;
				UnityRuntimeServices.Update(enumerator, transform);
			}
		}
		LocalInfo.MutantSetActiveRecursively((Loading_bar).gameObject, true);
		thumb_pending = 0;
		loading_thumb = false;
	}

	public virtual void ActualizarRanking(Dictionary<string, object> json)
	{
		thumb_pending = 0;
		loading_thumb = false;
		// Nothing is built unless end is OK and a ranking entry exists; the loading bar then stays
		// as BorrarRanking left it.
		if (RuntimeServices.EqualityOperator(json["end"], "OK") && json.ContainsKey("ranking"))
		{
			object obj = json["ranking"];
			if (!(obj is Dictionary<string, object>))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Dictionary<string, object>));
			}
			var dictionary = (Dictionary<string, object>)obj;
			// Paging fields and tipo change only when Status is OK; otherwise the previous values
			// stay, but the user rows are still processed.
			if (RuntimeServices.EqualityOperator(dictionary["Status"], "OK"))
			{
				paginaAnterior = RuntimeServices.UnboxInt32(dictionary["pagant"]);
				paginaActual = RuntimeServices.UnboxInt32(dictionary["pagact"]);
				paginaSiguiente = RuntimeServices.UnboxInt32(dictionary["pagsig"]);
				paginaUsuario = RuntimeServices.UnboxInt32(dictionary["pagusr"]);
				visitas = RuntimeServices.UnboxInt32(dictionary["visitas"]);
				HomeRanking homeRanking = this;
				object obj2 = dictionary["tipo"];
				if (!(obj2 is string))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(string));
				}
				homeRanking.tipo = (string)obj2;
			}
			// Y of the next row: it starts at 3.3 and drops by 1.2 for each entry, so the third
			// entry sits at 0.9.
			float num = 3.3f;
			// A response whose tipo differs from the ranking currently selected builds no rows, so
			// a late reply for the other list is dropped.
			if (((GameObject.Find("MenuPrincipalHome").GetComponent("MenuPrincipalHome")) as MenuPrincipalHome).ObtenerUltimoRanking() == tipo)
			{
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(dictionary["usuarios"]);
				while (enumerator.MoveNext())
				{
					object obj3 = enumerator.Current;
					if (!(obj3 is Dictionary<string, object>))
					{
						obj3 = RuntimeServices.Coerce(obj3, typeof(Dictionary<string, object>));
					}
					var dictionary2 = (Dictionary<string, object>)obj3;
					GameObject gameObject = null;
					// An entry whose codusr equals 999999999 gets the inviteFB prefab instead of a
					// player slot.
					if (RuntimeServices.EqualityOperator(dictionary2["codusr"], 999999999))
					{
						gameObject = (GameObject)Instantiate(inviteFB, new Vector3(0f, num, -1f), Quaternion.identity);
						LocalInfo.MutantSetActiveRecursively(gameObject, true);
						gameObject.name = "BotonInvitarFB";
					}
					else if (!GameObject.Find(RuntimeServices.op_Addition("Posicion ", dictionary2["numpos"].ToString())))
					{
						// A row is created only when no object named "Posicion N" exists yet; a
						// skipped row still uses up its y step.
						gameObject = (GameObject)Instantiate(slot, new Vector3(0f, num, -1f), Quaternion.identity);
						LocalInfo.MutantSetActiveRecursively(gameObject, true);
						gameObject.name = RuntimeServices.op_Addition("Posicion ", dictionary2["numpos"].ToString());
						UnityRuntimeServices.Update(enumerator, dictionary2);
						if (!RuntimeServices.EqualityOperator(dictionary2["codusr"], info.usuario.idUser))
						{
							// The player's own row gets tex_slots[1], and every other row gets
							// tex_slots[0].
							gameObject.renderer.material.mainTexture = tex_slots[0];
						}
						else
						{
							gameObject.renderer.material.mainTexture = tex_slots[1];
						}
						int num2 = RuntimeServices.UnboxInt32(dictionary2["numpos"]);
						UnityRuntimeServices.Update(enumerator, dictionary2);
						((TextMesh)(((gameObject.transform.FindChild("Position")).GetComponent(typeof(TextMesh))))).text = num2.ToString();
						// Shrinks the position label by 0.9 for each digit past the third: 12345
						// gives 12, then 1, so the scale is 0.81; anything under 1000 keeps scale
						// 1.
						float num3 = 1f;
						num2 = (int)(((float)(int)(num2/1000f)));
						while (num2 > 0)
						{
							num3 *= 0.9f;
							num2 = (int)(((float)(int)(num2/10f)));
						}
						gameObject.transform.FindChild("Position").localScale = gameObject.transform.FindChild("Position").localScale*num3;
						StartCoroutine_Auto(info.paises.ObtenerBandera(RuntimeServices.UnboxInt32(dictionary2["codpai"]), ((Component)gameObject.transform.FindChild("Flag")).gameObject));
						UnityRuntimeServices.Update(enumerator, dictionary2);
						var text = dictionary2["nomusr"].ToString();
						UnityRuntimeServices.Update(enumerator, dictionary2);
						((TextMesh)(((gameObject.transform.FindChild("Name")).GetComponent(typeof(TextMesh))))).text = text;
						((TextMesh)(((gameObject.transform.FindChild("Points")).GetComponent(typeof(TextMesh))))).text = RuntimeServices.op_Addition(dictionary2["puncas"].ToString(), "pts");
						UnityRuntimeServices.Update(enumerator, dictionary2);
						((VisitHome)(((gameObject.transform.FindChild("Home")).GetComponent("VisitHome")))).idCasa = RuntimeServices.UnboxInt32(dictionary2["codusr"]);
						UnityRuntimeServices.Update(enumerator, dictionary2);
						((VisitHome)(((gameObject.transform.FindChild("Home")).GetComponent("VisitHome")))).challenge = RuntimeServices.EqualityOperator(dictionary2["percha"], "S");
						UnityRuntimeServices.Update(enumerator, dictionary2);
						if (RuntimeServices.EqualityOperator(dictionary2["codusr"], info.usuario.idUser))
						{
							LocalInfo.MutantSetActiveRecursively(((Component)gameObject.transform.FindChild("Home")).gameObject, false);
						}
						// The row is pushed to z 1000 until LoadBeeRankThumb applies its thumbnail
						// and moves it back to z 0.
						float num4 = 1000f;
						Vector3 localPosition = gameObject.transform.localPosition;
						float num5;
						localPosition.z = num5 = num4;
						gameObject.transform.localPosition = localPosition;
						object obj4 = dictionary2["cusbod"];
						if (!(obj4 is string))
						{
							obj4 = RuntimeServices.Coerce(obj4, typeof(string));
						}
						// StartCoroutine runs the coroutine up to its first yield at once, so
						// thumb_pending is already incremented before the check after the loop.
						StartCoroutine_Auto(LoadBeeRankThumb(gameObject, (string)obj4));
						UnityRuntimeServices.Update(enumerator, dictionary2);
					}
					num -= 1.2f;
				}
				// This branch fires only when no slot was created (an empty list, only the invite
				// entry, or only duplicates); otherwise the last thumbnail coroutine shows the
				// buttons.
				if (thumb_pending <= 0)
				{
					LocalInfo.MutantSetActiveRecursively((Loading_bar).gameObject, false);
					// Up is shown for any paginaAnterior of 0 or more, Down only for a
					// paginaSiguiente above 0.
					if (paginaAnterior >= 0)
					{
						LocalInfo.MutantSetActiveRecursively(botonUp, true);
					}
					if (paginaSiguiente > 0)
					{
						LocalInfo.MutantSetActiveRecursively(botonDown, true);
					}
					LocalInfo.MutantSetActiveRecursively(myPosition, true);
				}
			}
		}
	}

	public virtual IEnumerator LoadBeeRankThumb(GameObject instancia, string skin)
	{
		thumb_pending++;
		// Waiting coroutines poll once per frame, so no other RequestBodyRank starts between this
		// request and the GetLastLoadedCustom read after it.
		while (loading_thumb)
		{
			yield return null;
		}

		loading_thumb = true;
		yield return StartCoroutine_Auto(info.RequestBodyRank(skin));
		// The slot may have been destroyed by BorrarRanking during the wait; Unity's
		// destroyed-object check then skips the texture and position update, but the counters
		// still change.
		if (instancia)
		{
			instancia.transform.FindChild("Player").renderer.material.mainTexture = info.GetLastLoadedCustom();
			float num;
			float num2;
			Vector3 localPosition;
			float z;
			Vector3 localPosition2;
			localPosition = (localPosition2 = instancia.transform.FindChild("Player").localPosition);
			Vector3 vector = (localPosition2 = localPosition);
			// The Player child is set to local z -0.001, and the slot returns from z 1000 to 0.
			num = (num2 = -0.001f);
			z = (vector.z = num2);
			Vector3 vector2 = (localPosition2 = vector);
			instancia.transform.FindChild("Player").localPosition = localPosition2;
			Vector3 localPosition3;
			localPosition = (localPosition3 = instancia.transform.localPosition);
			Vector3 vector3 = (localPosition3 = localPosition);
			num = (num2 = 0f);
			z = (vector3.z = num2);
			Vector3 vector4 = (localPosition3 = vector3);
			instancia.transform.localPosition = localPosition3;
		}
		loading_thumb = false;
		thumb_pending--;
		if (thumb_pending <= 0)
		{
			// When the counter reaches zero, the last coroutine to finish applies the same button
			// rules as ActualizarRanking.
			LocalInfo.MutantSetActiveRecursively((Loading_bar).gameObject, false);
			if (paginaAnterior >= 0)
			{
				LocalInfo.MutantSetActiveRecursively(botonUp, true);
			}
			if (paginaSiguiente > 0)
			{
				LocalInfo.MutantSetActiveRecursively(botonDown, true);
			}
			LocalInfo.MutantSetActiveRecursively(myPosition, true);
		}
	}

	/// <summary>
	/// Returns the visitas value from the last response whose Status was OK.
	/// </summary>
	public virtual int ObtenerVisitas()
	{
		return visitas;
	}

	public virtual void Main()
	{
	}
}
