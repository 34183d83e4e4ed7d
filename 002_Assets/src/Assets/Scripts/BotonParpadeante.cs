/*
 * Makes a button blink between black and a yellow tint, moving its material colour toward each
 * target in turn. Steps are based on real time, so the blink does not depend on Time.timeScale.
 * With blink_speed 1, each leg covers a Vector4 distance of about 1.41 and so takes roughly 1.4
 * seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class BotonParpadeante : MonoBehaviour
{
	private bool pingPong;

	public float blink_speed;

	private float last_time;

	public BotonParpadeante()
	{
		blink_speed = 1f;
	}

	public virtual void Awake()
	{
		base.renderer.material.shader = Shader.Find("Custom/BeeShader");
		base.renderer.material.color = new Vector4(0f, 0f, 0f, 1f);
		last_time = Time.realtimeSinceStartup;
	}

	public virtual void Update()
	{
		float num = Time.realtimeSinceStartup - last_time;
		if (pingPong)
		{
			// MoveTowards returns the target exactly once it is within one step, which is what
			// lets the equality check below flip direction.
			base.renderer.material.color = Vector4.MoveTowards(base.renderer.material.color, new Vector4(0f, 0f, 0f, 1f), num * blink_speed);
			if (base.renderer.material.color == new Color(0f, 0f, 0f, 1f))
			{
				pingPong = false;
			}
		}
		else
		{
			base.renderer.material.color = Vector4.MoveTowards(base.renderer.material.color, new Vector4(1f, 0.93f, 0.34f, 1f), num * blink_speed);
			if (base.renderer.material.color == new Color(1f, 0.93f, 0.34f, 1f))
			{
				pingPong = true;
			}
		}
		last_time = Time.realtimeSinceStartup;
	}
}
