/*
 * Shows an on-screen fly button. In Awake its textures are swapped for language-specific versions
 * when they exist. The button is hidden for control types 10 and 2 and shown again for type 0.
 * Unless a Yayo object is present, it starts fading after duracionBoton seconds. It destroys
 * itself once the material alpha drops below 0.05.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BotonFly : MonoBehaviour
{
	public Texture2D botonFlyOff;

	public Texture2D botonFlyOn;

	public float duracionBoton;

	private bool desvanecer;

	private LocalInfo info;

	public BotonFly()
	{
		duracionBoton = 5f;
	}

	public virtual void Awake()
	{
		if (!GameObject.Find("LocalInfo"))
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LocalInfo"));
			gameObject.name = "LocalInfo";
		}
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		// Looks for "Localization/<idioma>/<texture name>_<idioma>". Only the off texture is
		// applied to the material right away.
		UnityEngine.Object x = Resources.Load("Localization/" + info.idioma + "/" + botonFlyOff.name + "_" + info.idioma);
		if ((bool)x)
		{
			botonFlyOff = (Texture2D)Resources.Load("Localization/" + info.idioma + "/" + botonFlyOff.name + "_" + info.idioma, typeof(Texture2D));
			base.renderer.material.mainTexture = botonFlyOff;
		}
		UnityEngine.Object x2 = Resources.Load("Localization/" + info.idioma + "/" + botonFlyOn.name + "_" + info.idioma);
		if ((bool)x2)
		{
			botonFlyOn = (Texture2D)Resources.Load("Localization/" + info.idioma + "/" + botonFlyOn.name + "_" + info.idioma, typeof(Texture2D));
		}
	}

	public virtual void Start()
	{
		// Creates LocalInfo from Resources again if no object with that name exists yet, before
		// reading it.
		if (!GameObject.Find("LocalInfo"))
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LocalInfo"));
			gameObject.name = "LocalInfo";
		}
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		if (!(Yayo)UnityEngine.Object.FindObjectOfType(typeof(Yayo)))
		{
			StartCoroutine(Desvanecer(duracionBoton));
		}
	}

	public virtual void Update()
	{
		if (info.usuario.control_type == 10 || info.usuario.control_type == 2)
		{
			if (base.renderer.enabled)
			{
				base.renderer.enabled = false;
				base.collider.enabled = false;
			}
		}
		else if (info.usuario.control_type == 0 && !base.renderer.enabled)
		{
			base.renderer.enabled = true;
			base.collider.enabled = true;
		}
		if (desvanecer)
		{
			// Moves alpha a fraction 1.5 × deltaTime of the way toward 0 each frame. At 60 fps
			// that is about 2.5% of the remaining alpha per frame.
			float a = Mathf.Lerp(base.renderer.material.color.a, 0f, Time.deltaTime * 1.5f);
			Color color = base.renderer.material.color;
			color.a = a;
			base.renderer.material.color = color;
		}
		// Runs every frame, even before fading starts.
		if (!(base.renderer.material.color.a >= 0.05f))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public virtual IEnumerator Desvanecer(float duracion)
	{
		yield return new WaitForSeconds(duracion);
		desvanecer = true;
	}

	public virtual void TurboInicial()
	{
		base.renderer.material.color = Color.green;
		base.audio.Play();
	}

	/// <summary>
	/// true shows the on texture and false shows the off texture.
	/// </summary>
	public virtual void CambiarImagen(bool opcion)
	{
		base.renderer.material.mainTexture = ((!opcion) ? botonFlyOff : botonFlyOn);
	}
}
