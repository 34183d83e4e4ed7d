/*
 * Scrolls the texture layers of a parallax background. Start gives each layer its own copy of
 * paralax_mat, and Update moves each layer's offset vertically or horizontally, wrapping it to
 * 0..1.
 */
using UnityEngine;

[System.Serializable]
public class ParalaxBG : MonoBehaviour
{
	public Material   paralax_mat;
	
	public ParalaxLayer[] paralax_layers;
	
	Camara main_camera;
	
	public void Start()
	{		
		Material[] new_mat = new Material[paralax_layers.Length];
		for (var i=0; i < new_mat.Length; i++)
		{
			new_mat[i] = new Material(paralax_mat);
			new_mat[i].mainTexture = paralax_layers[i].tex;
			new_mat[i].SetTextureScale("_MainTex", paralax_layers[i].tex_scale);
			paralax_layers[i].tex_offset = 0;
		}
		
		renderer.materials = new_mat;
		main_camera = transform.parent.GetComponent("Camara") as Camara;
		
		Vector3 scale = transform.localScale;
		// Stretches the height in proportion to the camera's orthographic size, measured against a
		// base of 7.5.
		scale.y *= Camera.mainCamera.orthographicSize / 7.5f;
		transform.localScale = scale;
	}
	
	public void Update()
	{
		for (var i=0; i < paralax_layers.Length; i++)
		{
			// The per-frame step is speed, times camera_vel for camera-linked layers when the
			// parent has a Camara, divided by screen height or width; speed 10 at height 1000
			// gives 0.01, a full cycle in 100 frames.
			paralax_layers[i].tex_offset += paralax_layers[i].speed * (!main_camera || !paralax_layers[i].bCameraLinked ? 1 : main_camera.camera_vel) / (!paralax_layers[i].bIsHorizontal ? Screen.height : Screen.width);
			paralax_layers[i].tex_offset = Mathf.Repeat(paralax_layers[i].tex_offset, 1);
			renderer.materials[i].SetTextureOffset("_MainTex", new Vector2((!paralax_layers[i].bIsHorizontal ? 0 : paralax_layers[i].tex_offset), (!paralax_layers[i].bIsHorizontal ? paralax_layers[i].tex_offset : 0)));
			renderer.materials[i].mainTexture.wrapMode = TextureWrapMode.Repeat;
		}
	}
}
