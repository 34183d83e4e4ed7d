/*
 * Runs a paged help screen. Pages are children named "Pagina" plus a number, and they are turned
 * by tapping or clicking colliders named ZonaDerecha and ZonaIzquierda. Awake mutes the camera's
 * music, and Start fits the background to the view, adds side bands when the view width differs
 * from 5, shows the starting page and runs the loading screen. Update then fades the music in.
 * CambioPagina animates a turn, shows the new page and hides the old one after a delay through
 * OcultarPagina, while CargarPagina jumps several pages by chaining turns.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class HowToPlay : MonoBehaviour
{
	public int paginaActual;

	private bool musicaFadeIn;

	private LocalInfo info;

	public HowToPlay()
	{
		this.paginaActual = 1;
	}

	/// <summary>
	/// Music starts silent here so Update can fade it in once the loading screen is gone.
	/// </summary>
	public virtual void Awake()
	{
		((AudioSource)((Component)Camera.main).GetComponent(typeof(AudioSource))).audio.volume = 0f;
		this.info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
	}

	public virtual void Start()
	{
		this.musicaFadeIn = true;
		// Dividing by this object's own scale makes bg's world height equal the orthographic view
		// height (2 × orthographicSize) and its world width 2 × limit_w.
		float num = Camera.main.orthographicSize * 2f / base.transform.localScale.y;
		Vector3 localScale = base.transform.FindChild("bg").localScale;
		float num2;
		localScale.y = num2 = num;
		Vector3 vector;
		base.transform.FindChild("bg").localScale = vector = localScale;
		float num3 = ((CamaraMenu)((Component)Camera.main).GetComponent(typeof(CamaraMenu))).limit_w * 2f / base.transform.localScale.x;
		Vector3 localScale2 = base.transform.FindChild("bg").localScale;
		float num4;
		localScale2.x = num4 = num3;
		Vector3 vector2;
		base.transform.FindChild("bg").localScale = vector2 = localScale2;
		LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Header/bt_home")).gameObject, false);
		if (base.transform.FindChild("Pagina" + this.paginaActual))
		{
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Pagina" + this.paginaActual)).gameObject, true);
		}
		float num5 = 5f;
		float num6 = ((CamaraMenu)((Component)Camera.main).GetComponent(typeof(CamaraMenu))).limit_w;
		// Bands fill the space between x = 5 and limit_w on each side. Example limit_w 6: the
		// right band sits at x 5.5 with width 1 and full view height, and its clone is mirrored to
		// x −5.5.
		if (num6 != num5)
		{
			Transform transform2 = ((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)((GameObject)Resources.Load("Backgrounds/RatioBand", typeof(GameObject))))).transform;
			transform2.position = new Vector3((float)num5 + (num6 - num5) * 0.5f, 0f, 0f);
			float z;
			Vector3 localPosition = transform2.localPosition;
			float num7;
			localPosition.z = z = num7 = -10.59f;
			Vector3 vector3;
			transform2.localPosition = vector3 = localPosition;
			transform2.localScale = new Vector3((float)(num6 - num5), (float)(Camera.main.orthographicSize * 2f), 0f);
			transform2.name = "RatioBandRight";
			transform2.rotation = base.transform.FindChild("bg").rotation;
			transform2.parent = base.transform.parent;
			float y;
			Vector3 localPosition2 = transform2.localPosition;
			float num8;
			localPosition2.y = y = num8 = 0f;
			Vector3 vector4;
			transform2.localPosition = vector4 = localPosition2;
			((Renderer)((Component)transform2).renderer).material.mainTextureScale = new Vector2((float)(((Renderer)((Component)transform2).renderer).transform.lossyScale.x * 64f / 34f), (float)(((Renderer)((Component)transform2).renderer).transform.lossyScale.y * 64f / 60f));
			transform2 = ((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)transform2.gameObject)).transform;
			transform2.position = new Vector3((float)(0f - ((float)num5 + (num6 - num5) * 0.5f)), 0f, 0f);
			float z2;
			Vector3 localPosition3 = transform2.localPosition;
			float num9;
			localPosition3.z = z2 = num9 = -10.59f;
			Vector3 vector5;
			transform2.localPosition = vector5 = localPosition3;
			transform2.localScale = new Vector3((float)(num6 - num5), (float)(Camera.main.orthographicSize * 2f), 0f);
			transform2.rotation = base.transform.FindChild("bg").rotation;
			transform2.parent = base.transform.parent;
			float y2;
			Vector3 localPosition4 = transform2.localPosition;
			float num10;
			localPosition4.y = y2 = num10 = 0f;
			Vector3 vector6;
			transform2.localPosition = vector6 = localPosition4;
			transform2.name = "RatioBandLeft";
		}
		this.StartCoroutine(this.ShowHTP());
	}

	public virtual IEnumerator ShowHTP()
	{
		string empty = string.Empty;
		yield return this.StartCoroutine(this.info.loadingScreen(empty, "Blanco"));
	}

	public virtual void Update()
	{
		// Volume rises by up to Time.deltaTime per frame, so from 0 it reaches 0.4 in about 0.4 s,
		// and then fading stops.
		if (this.musicaFadeIn && !this.info.loading_screen)
		{
			((AudioSource)((Component)Camera.main).GetComponent(typeof(AudioSource))).audio.volume = Mathf.MoveTowards(((AudioSource)((Component)Camera.main).GetComponent(typeof(AudioSource))).audio.volume, 0.4f, Time.deltaTime);
			if (((AudioSource)((Component)Camera.main).GetComponent(typeof(AudioSource))).audio.volume == 0.4f)
			{
				this.musicaFadeIn = false;
			}
		}
		Ray ray = default(Ray);
		RaycastHit raycastHit = default(RaycastHit);
		// A single touch takes priority over the mouse for building the ray. The raycast runs only
		// on the frame the touch begins or the button goes down.
		if (Input.touchCount == 1)
		{
			ray = Camera.main.ScreenPointToRay((Vector3)Input.touches[0].position);
		}
		else if (Input.GetMouseButton(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		}
		if ((Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
		{
			if (Physics.Raycast(ray, out raycastHit))
			{
				// Forward is allowed only while paginaActual is below childCount − 2. For example,
				// with 7 children the last reachable page is 5.
				if (((UnityEngine.Object)raycastHit.collider.gameObject).name == "ZonaDerecha" && this.paginaActual < base.transform.childCount - 2)
				{
					this.StartCoroutine(this.CambioPagina(true));
				}
				if (((UnityEngine.Object)raycastHit.collider.gameObject).name == "ZonaIzquierda" && this.paginaActual > 1)
				{
					this.StartCoroutine(this.CambioPagina(false));
				}
			}
		}
	}

	public virtual IEnumerator CambioPagina(bool direccion)
	{
		((AudioSource)((Component)this).GetComponent(typeof(AudioSource))).audio.Play();
		Animation ani_actual;
		// Forward animates the current page and increments before yielding, so paginaActual
		// changes at once. Backward decrements first, so the page animated is the one coming back.
		if (direccion)
		{
			ani_actual = ((Component)base.transform.FindChild("Pagina" + this.paginaActual)).animation;
			ani_actual["paginaAlante"].time = 0f;
			ani_actual.Play("paginaAlante");
			this.StartCoroutine(this.OcultarPagina(this.paginaActual, 0.4f));
			this.paginaActual++;
			yield return null;
			this.MostrarPagina(this.paginaActual);
		}
		else
		{
			this.paginaActual--;
			ani_actual = ((Component)base.transform.FindChild("Pagina" + this.paginaActual)).animation;
			ani_actual["paginaAtras"].time = 0f;
			ani_actual.Play("paginaAtras");
			this.StartCoroutine(this.OcultarPagina(this.paginaActual + 1, 0.3f));
			this.MostrarPagina(this.paginaActual);
		}
		if (this.paginaActual > 1)
		{
			if (!((Component)base.transform.FindChild("Header/bt_home")).gameObject.activeInHierarchy)
			{
				LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Header/bt_home")).gameObject, true);
			}
		}
		else
		{
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Header/bt_home")).gameObject, false);
		}
	}

	public virtual IEnumerator OcultarPagina(int pag, float espera)
	{
		yield return new WaitForSeconds((float)espera);
		// Skips hiding if a later turn made this page current again during the wait.
		if (pag != this.paginaActual)
		{
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Pagina" + pag)).gameObject, false);
		}
	}

	public virtual void MostrarPagina(int pag)
	{
		Transform transform = base.transform.FindChild("Pagina" + pag);
		// Puts the page back at the origin with no rotation before activating it, undoing any
		// transform left from an earlier turn animation.
		transform.position = new Vector3(0f, 0f, 0f);
		transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		LocalInfo.MutantSetActiveRecursively(((Component)transform).gameObject, true);
	}

	public virtual IEnumerator CargarPagina(int pagina)
	{
		// Turns one page at a time for up to five turns, 0.05 s apart, stopping once the target is
		// reached.
		int diferencia = pagina - this.paginaActual;
		bool avanzar = diferencia > 0;
		int i = 0;
		while (i < 5)
		{
			this.StartCoroutine(this.CambioPagina(avanzar));
			yield return new WaitForSeconds((float)0.05f);
			if (this.paginaActual == pagina)
			{
				break;
			}
			i++;
		}
		// Longer jumps hide the current page, set paginaActual next to the target and do one last
		// turn. Example 1 to 9: five turns reach 6, then page 6 is hidden, paginaActual becomes 8,
		// and a forward turn lands on 9.
		if (this.paginaActual != pagina)
		{
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Pagina" + this.paginaActual)).gameObject, false);
			this.paginaActual = ((!avanzar) ? (pagina + 1) : (pagina - 1));
			this.StartCoroutine(this.CambioPagina(avanzar));
		}
	}

	public virtual void Main()
	{
	}
}
