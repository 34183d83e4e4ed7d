/*
 * The orthographic camera is sized so the visible half-width (limit_w) is 5 while the height/width
 * ratio is at least 1.5. Below that ratio, the half-height is held at 7.5 and the width grows.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CameraMenuPhoto : MonoBehaviour
{
	public static float  max_screen_ratio = 1.775f;
	public static float  min_screen_ratio = 1.5f;

	public float limit_w = 0;

	private float last_h = 0;
	private float last_w = 0;

	public  void Awake() {
		DoAspectRatio();
	}

	public virtual void Update()
	{
		if(last_h != Screen.height || last_w != Screen.width) {
			DoAspectRatio();		
		}
	}

	public virtual void DoAspectRatio()
	{
		float actual_ratio = (1.0f*Screen.height) / Screen.width;

		// Example: 1920×1080 gives a ratio of 0.5625, so limit_w = 5·1.5/0.5625 ≈ 13.33 and
		// orthographicSize = 13.33·0.5625 = 7.5.
		if(actual_ratio >= min_screen_ratio) limit_w = 5;
		else limit_w = 5 * min_screen_ratio / actual_ratio;
		
		Camera.mainCamera.orthographicSize = limit_w * (1.0f*Screen.height)/Screen.width;
		Camera.mainCamera.nearClipPlane = -2;
		last_h = Screen.height;
		last_w = Screen.width;
	}
}
