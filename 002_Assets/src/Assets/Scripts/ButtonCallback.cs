using System;
using UnityEngine;

[Serializable]
public class ButtonCallback : MonoBehaviour
{
	public virtual void click()
	{
	}

	public virtual void reproducirSonido()
	{
	}
}
