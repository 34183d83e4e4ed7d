/*
 * Animates a localized "Loading" caption with cycling dots. If the object itself holds the
 * TextMesh, the dots step every 0.13 seconds and the object shifts with them; otherwise the object
 * is a bar stretched to the camera width whose child "loading_text" shows the caption, plus a
 * download percentage and a different tint while downloadable content is still pending.
 */
using UnityEngine;
using System.Linq;

public class LoadingTextAnim : MonoBehaviour {
	
	float last_infobar_change;
	string infobar_text;
	string infobar_points;
	/// <summary>
	/// Highest percentage shown so far, so the displayed value never goes down.
	/// </summary>
	float dlc_pct;
	LocalInfo info;
	
	void Start () {
		infobar_text = TextManager.GetText("Loading.");
		if(string.IsNullOrEmpty(infobar_text) ) infobar_text = "Loading.";
		infobar_points = "...";
		last_infobar_change = Time.realtimeSinceStartup;
		dlc_pct = 0;
		info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
		if(!GetComponent(typeof(TextMesh)))
		{
			CamaraMenu camMenu;
			CamaraPlayer camPlayer;
			Camara camJega;
			float limit_w = 0;
			camMenu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			if(camMenu) limit_w = camMenu.limit_w;
			camPlayer = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
			if(camPlayer) limit_w = camPlayer.limit_w;
			camJega = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
			if(camJega) limit_w = camJega.limit_w;
			float scale_x = transform.localScale.x;
			// Widens the bar to twice limit_w and divides each child's x scale by the same factor
			// so children keep their world width: old width 10 and limit_w 8 give factor 1.6, so a
			// child at 1 becomes 0.625.
			transform.localScale = new Vector3(limit_w * 2,transform.localScale.y,transform.localScale.z);
			foreach(Transform child in transform)
			{
				child.localScale = new Vector3((child.localScale.x / ((limit_w*2)/scale_x)),child.localScale.y,child.localScale.z);
			}
		}
	}
	void Update () {
		infobar_text = TextManager.GetText("Loading.");
		if(string.IsNullOrEmpty(infobar_text) ) infobar_text = "Loading.";
		float parp=0;
		// Offsets -0.1125, +0.05625 and +0.05625 cancel over three steps; parp stays 0 on frames
		// with no step.
		if (last_infobar_change < Time.realtimeSinceStartup - 0.13f ) {
			if (infobar_points == "...") {
				infobar_points = ".";
				parp = -0.075f * 1.5f;
			}
			else if (infobar_points == "..") {
				infobar_points = "...";
				parp += 0.0375f * 1.5f;
			}
			else if (infobar_points == "."){
				infobar_points = "..";
				parp += 0.0375f * 1.5f;
			}
			last_infobar_change = Time.realtimeSinceStartup;
		}
		
		while( infobar_text.LastIndexOf(".") == infobar_text.Length-1 )
			infobar_text = infobar_text.Substring(0,infobar_text.Length-1);
		
        
        		
		TextMesh text_bar;
		text_bar = (TextMesh) GetComponent(typeof(TextMesh));
		if (text_bar) {
			text_bar.text = infobar_text + infobar_points;
			float extra_pos_x_axis  = transform.position.x + (parp);
			transform.position = new Vector3(		extra_pos_x_axis,		transform.position.y,		transform.position.z	);
		}
		else {
			text_bar = (TextMesh) transform.FindChild("loading_text").GetComponent(typeof(TextMesh));
			if(info.DLCpendientes != info.DLCinstalados)
			{
				gameObject.renderer.material.SetColor("_Color", new Color(128f/255f, 37f/255f, 37f/255f));
				// Installed share plus the current download's share of one item: 1 of 4 installed
				// with the download half done gives 25 + 12.5 = 37.5, shown as "38".
				float pct = (float)((float)info.DLCinstalados * 1.0f / ((float)info.DLCpendientes * 1.0f) * 100);
				if(LoadingScreen.current_www != null)
					pct += LoadingScreen.current_www.progress * 100 / info.DLCpendientes;

				dlc_pct = Mathf.Max(dlc_pct, pct);
				infobar_text = infobar_text + " " + dlc_pct.ToString("00") + "%";
			}else
				gameObject.renderer.material.SetColor("_Color", new Color(88f/255f, 62f/255f, 29f/255f));
            
			if (text_bar) {
				text_bar.text = infobar_text + infobar_points;
				float extra_pos_x_axis  = text_bar.transform.position.x + (parp);
				text_bar.transform.position = new Vector3(		extra_pos_x_axis,		text_bar.transform.position.y,		text_bar.transform.position.z	);
			}
		}
	}
}
