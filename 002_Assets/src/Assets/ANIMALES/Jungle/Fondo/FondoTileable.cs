/*
 * Sizes a background quad to the menu camera's view and tiles its texture to match. It takes the
 * width as 2·limit_w from CamaraMenu, using 0 if that is absent, and the height as the full
 * orthographic height. It uses 8 tiles across and keeps the aspect: a 10 by 20 quad gets tiling
 * (8, 16).
 */
using UnityEngine;

[System.Serializable]
public class FondoTileable : MonoBehaviour
{
	public virtual void Start() {
		CamaraMenu script_camara_menu = Camera.mainCamera.GetComponent(typeof(CamaraMenu)) as CamaraMenu;
		float limit_w = script_camara_menu ? script_camara_menu.limit_w : 0;
		float size_w = limit_w * 2.0f;
		transform.localScale = new Vector3(size_w, transform.localScale.y, transform.localScale.z);
		
		float size_h = Camera.mainCamera.orthographicSize * 2.0f;
		transform.localScale = new Vector3(transform.localScale.x, size_h, transform.localScale.z);
		
		this.renderer.material.SetTextureScale("_MainTex", new Vector2(8, 8 * size_h / size_w));
	}
}
