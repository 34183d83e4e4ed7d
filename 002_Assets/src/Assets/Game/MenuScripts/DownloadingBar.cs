/*
 * Animates a child label by cycling one to three trailing dots every 0.75 real-time seconds,
 * shifting the label sideways on each step.
 */
using UnityEngine;

public class DownloadingBar : MonoBehaviour {
	
	GameObject text_bar;
	TextMesh text_bar_text;
	string infobar_points;
	float last_infobar_change;
	
	void Start () {
		text_bar = transform.FindChild("Downloading ...").gameObject;
		text_bar_text = (TextMesh) text_bar.GetComponent(typeof(TextMesh));
		infobar_points = ".";
	}
	// Update is called once per frame
	void Update ()
	{
		string infobar_text = text_bar_text.text;
		// Real time keeps the dots moving when the time scale is 0; last_infobar_change starts at
		// 0, so the first frame steps at once.
		if (last_infobar_change < Time.realtimeSinceStartup - 0.75f ) {
			// Shifts are +0.05625, +0.05625, then -0.1125, so the label returns to its start after
			// every three steps.
			if (infobar_points == "...") {
				infobar_points = ".";
				text_bar.transform.position = new Vector3(		text_bar.transform.position.x - 0.1125f,		text_bar.transform.position.y,		text_bar.transform.position.z	);
			}
			else if (infobar_points == "..") {
				infobar_points = "...";
				text_bar.transform.position = new Vector3(		text_bar.transform.position.x + 0.05625f,		text_bar.transform.position.y,		text_bar.transform.position.z	);
			}
			else if (infobar_points == "."){
				infobar_points = "..";
				text_bar.transform.position = new Vector3(		text_bar.transform.position.x + 0.05625f,		text_bar.transform.position.y,		text_bar.transform.position.z	);
			}
			last_infobar_change = Time.realtimeSinceStartup;
		}
		
		// Strips trailing dots from the current text before appending, so dots never pile up
		// across frames.
		while( infobar_text.LastIndexOf(".") == infobar_text.Length-1 )
			infobar_text = infobar_text.Substring(0,infobar_text.Length-1);
		
        text_bar_text.text = infobar_text + infobar_points;
	}
}
