/*
 * Defines empty Unity lifecycle hooks plus click and sound methods, all virtual and doing nothing
 * here.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonCallback : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void click()
	{
	}

	public virtual void reproducirSonido()
	{
	}
}
