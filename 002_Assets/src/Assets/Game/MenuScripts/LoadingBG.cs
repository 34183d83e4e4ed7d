/*
 * Lays out a three-layer cloud background for loading screens and scrolls the two front layers.
 * OnEnable sizes the back layer to the view height, sizes every layer to twice the width limit of
 * whichever camera script the main camera carries, matches texture tiling to that width and gives
 * each scrolling layer a random start phase. Update repeats the sizing whenever the orthographic
 * size changes and advances each layer's texture offset from real time.
 */
using UnityEngine;

public class LoadingBG : MonoBehaviour {
	public float[] scroll_speeds;
	/// <summary>
	/// One random phase per entry of scroll_speeds, so the layers don't scroll in step.
	/// </summary>
	float[] scroll_seeds;

	/// <summary>
	/// Index 0 is the middle cloud layer and index 1 the front one; they pair with scroll_speeds by
	/// index.
	/// </summary>
	UnityScript.Lang.Array fondos;
	Transform bg;

	public void Awake () {
		OnEnable();
	}
	
	public void OnEnable () {
		bg = transform.FindChild("loading/bg_cloud_back");
		float cam_relation = Camera.mainCamera.orthographicSize * 2;
		bg.localScale = new Vector3(
			bg.localScale.x,
			cam_relation,
			bg.localScale.z
		);
		CamaraMenu camMenu;
		CamaraPlayer camPlayer;
		Camara camJega;
		CameraMenuPhoto camPhoto;
		// Later checks override earlier ones, so if several camera scripts are present
		// CameraMenuPhoto wins; if none is present limit_w stays 0.
		float limit_w = 0;
		camMenu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
		if(camMenu) limit_w = camMenu.limit_w;
		camPlayer = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
		if(camPlayer) limit_w = camPlayer.limit_w;
		camJega = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
		if(camJega) limit_w = camJega.limit_w;
		camPhoto = (CameraMenuPhoto) Camera.mainCamera.GetComponent(typeof(CameraMenuPhoto));
		if(camPhoto) limit_w = camPhoto.limit_w;
		float scale_x = limit_w * 2;
		bg.localScale = new Vector3(
			scale_x,
			bg.localScale.y,
			bg.localScale.z
		);
		fondos = new UnityScript.Lang.Array();
		fondos.Add(transform.FindChild("loading/bg_cloud_middle").gameObject);
		fondos.Add(transform.FindChild("loading/bg_cloud_front").gameObject);
		
		Transform child1 = transform.FindChild("loading/bg_cloud_middle");
		child1.localScale = new Vector3(
			limit_w	* 2,
			child1.localScale.y,
			child1.localScale.z
		);
		// Tiling grows with width: a background 16 units wide gives 16 * 64 / 1024 = 1 repeat.
		float mtex_scale_x = bg.localScale.x * 64 / 1024;
		Vector2 mtex_scale = child1.renderer.material.mainTextureScale;
		mtex_scale.x = mtex_scale_x;
		child1.renderer.material.mainTextureScale = mtex_scale;

		Transform child2 = transform.FindChild("loading/bg_cloud_front");
		child2.localScale = new Vector3(
			limit_w	* 2,
			child2.localScale.y,
			child2.localScale.z
		);
		mtex_scale_x = bg.localScale.x * 64 / 1024;
		mtex_scale = child2.renderer.material.mainTextureScale;
		mtex_scale.x = mtex_scale_x;
		child2.renderer.material.mainTextureScale = mtex_scale;
		
		scroll_seeds = new float[scroll_speeds.Length];
		for(int i=0; i < scroll_seeds.Length; i++)
			scroll_seeds[i] = UnityEngine.Random.value;
	}
	
	public void Update () {
		float cam_relation = Camera.mainCamera.orthographicSize * 2;
		// Compares against the last applied height, so the whole relayout runs only after the
		// orthographic size changes.
		if(bg.localScale.y != cam_relation) {
			bg.localScale = new Vector3(
				bg.localScale.x,
				cam_relation,
				bg.localScale.z
			);
			CamaraMenu camMenu;
			CamaraPlayer camPlayer;
			Camara camJega;
			CameraMenuPhoto camPhoto;
			float limit_w = 0;
			camMenu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			if(camMenu) limit_w = camMenu.limit_w;
			camPlayer = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
			if(camPlayer) limit_w = camPlayer.limit_w;
			camJega = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
			if(camJega) limit_w = camJega.limit_w;
			camPhoto = (CameraMenuPhoto) Camera.mainCamera.GetComponent(typeof(CameraMenuPhoto));
			if(camPhoto) limit_w = camPhoto.limit_w;
			float scale_x = limit_w * 2;
			bg.localScale = new Vector3(
				scale_x,
				bg.localScale.y,
				bg.localScale.z
			);
			Transform child1= transform.FindChild("loading/bg_cloud_middle");
			child1.localScale = new Vector3(
				limit_w * 2,
				child1.localScale.y,
				child1.localScale.z
			);
			float mtex_scale_x = bg.localScale.x * 64 / 1024;
			Vector2 mtex_scale = child1.renderer.material.mainTextureScale;
			mtex_scale.x = mtex_scale_x;
			child1.renderer.material.mainTextureScale = mtex_scale;
			Transform child2 = transform.FindChild("loading/bg_cloud_front");
			child2.localScale = new Vector3(
				limit_w * 2,
				child2.localScale.y,
				child2.localScale.z
			);
			mtex_scale_x = bg.localScale.x * 64 / 1024;
			mtex_scale = child2.renderer.material.mainTextureScale;
			mtex_scale.x = mtex_scale_x;
			child2.renderer.material.mainTextureScale = mtex_scale;
		}
		// Layers without a matching scroll_speeds entry stay still.
		for(int i = 0; i < fondos.length; i++)
		if(i < scroll_speeds.Length) {
			// Repeat wraps the offset into [0, 1), and real time keeps clouds moving while the
			// time scale is 0; seed 0.3 with speed 0.1 at 10 seconds gives 1.3, which wraps to
			// 0.3.
			float offset = Mathf.Repeat(scroll_seeds[i] + Time.realtimeSinceStartup * scroll_speeds[i], 1.0f);
			Vector2 mos = (((GameObject)fondos[i])).renderer.material.mainTextureOffset;
			mos.x = offset;
			(((GameObject)fondos[i])).renderer.material.mainTextureOffset = mos;
		}
    }
}
