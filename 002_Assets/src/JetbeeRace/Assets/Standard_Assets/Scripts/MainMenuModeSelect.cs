/*
 * Dims the multiplayer and infinite mode buttons by lowering their material's _Saturation and
 * _Alpha while LocalInfo reports them not accessible, and restores both to 1 once they are. Start
 * calls OnEnable itself because Unity runs the first OnEnable before Start, when the guard there
 * still sees null fields.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenuModeSelect : MonoBehaviour
{
	private LocalInfo info;

	private GameObject bt_multiplayer;
	private GameObject bt_infinite_mode;

	public virtual void Start()
	{
		info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
		bt_multiplayer = transform.Find("bt_multiplayer").gameObject;
		bt_infinite_mode = transform.Find("bt_infinitemode").gameObject;
		StartCoroutine(info.loadingScreen(string.Empty, "Blanco"));
		OnEnable();
	}

	public virtual void OnEnable()
	{
		if ( info && bt_multiplayer && bt_infinite_mode )
		{
			Update();
		}
	}

	public virtual void Update()
	{
		if ( bt_multiplayer )
		{
			if ( info.EsAccesible("multiplayer", false) )
			{
				bt_multiplayer.renderer.material.SetFloat("_Saturation", 1);
				bt_multiplayer.renderer.material.SetFloat("_Alpha", 1);
			}
			else
			{
				// Only the locked multiplayer button also switches to the lock shader.
				bt_multiplayer.renderer.material.shader = Shader.Find("Custom/LockShader");
				bt_multiplayer.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_multiplayer.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
		if ( bt_infinite_mode )
		{
			if ( info.EsAccesible("infinite mode", false) )
			{
				bt_infinite_mode.renderer.material.SetFloat("_Saturation", 1);
				bt_infinite_mode.renderer.material.SetFloat("_Alpha", 1);
			}
			else
			{
				bt_infinite_mode.renderer.material.SetFloat("_Saturation", 0.05f);
				bt_infinite_mode.renderer.material.SetFloat("_Alpha", 0.7f);
			}
		}
	}
}
