/*
 * Fills the Bee of the Week panel. Start sizes the background to the camera, sets the six letter
 * sprites from the user's collected letters, and starts loading the gift bee's thumbnail and name.
 * Update rewrites the remaining-time text every frame from the user's deadline.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MenuBeeOfTheWeek : MonoBehaviour {
	// Bee of the Week
	
	private LocalInfo info;

	// Use this for initialization
	public virtual void Start () {
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		
		Transform bg = transform.FindChild("beeoftheweek_bg");
		
		// Twice the orthographic size is the visible height in world units, so the background
		// covers the screen vertically; its width is CamaraMenu.limit_w taken on both sides.
		float scaleY = Camera.main.orthographicSize*2;
		Vector3 new_scale = bg.localScale;
		new_scale.y = scaleY;
		bg.localScale = new_scale;
		
		float scaleX = (((CamaraMenu) Camera.main.GetComponent(typeof(CamaraMenu))).limit_w * 2);
		new_scale = bg.localScale;
		new_scale.x = scaleX;
		bg.localScale = new_scale;
		
		// Handles letters 0 to 5 and skips any missing letter object. When HasBeeLetter(i) is
		// nonzero the letter shows its own animation, which plays at 0.1 seconds per frame only if
		// all letters are held and otherwise stays on frame 0; any other letter shows the empty
		// sprite.
		for (int i = 0; i < 6; i++){
			Transform l = transform.FindChild("beeoftheweek_letters/bee_letter" + i);
			if (l){
				if (info.usuario.HasBeeLetter(i) != 0){
					((AnimacionSheet)l.GetComponent(typeof(AnimacionSheet))).SetAnimation("week_letter_" + info.usuario.BeeLetterName(i));
					if (info.usuario.HasAllBeeLetters()) ((AnimacionSheet)l.GetComponent(typeof(AnimacionSheet))).timeFrame = 0.1f;
					else {
						((AnimacionSheet)l.GetComponent(typeof(AnimacionSheet))).SetFrame(0);
						((AnimacionSheet)l.GetComponent(typeof(AnimacionSheet))).timeFrame = 0;
					}
				} else ((AnimacionSheet)l.GetComponent(typeof(AnimacionSheet))).SetAnimation("week_letter_empty");
			}
		}
		
		// The ":OK" marker is removed so that only the bee id is passed on.
		StartCoroutine(LoadBeeThumb(info.usuario.bee_letter_gift.Replace(":OK", string.Empty)));
	}
	
	// Loading Gift Bee Thumb
	public virtual System.Collections.IEnumerator LoadBeeThumb(string bee){
		Transform bee_thumb = transform.FindChild("beeoftheweek_bee_thumb");
		if (!string.IsNullOrEmpty(bee) && bee != string.Empty){
			string custom_name = string.Empty;
			// The last entry whose id_name matches gives the display name; with no match the name
			// stays empty.
			foreach (CustomInfo c in info.custom_bodies_list){
				if (bee == c.id_name){
					custom_name = c.name;
				}
			}

			Transform bee_name = transform.FindChild("beeoftheweek_bee_thumb/beeoftheweek_bee_text");
			if (bee_name) ((TextMesh)bee_name.GetComponent(typeof(TextMesh))).text = custom_name;
			
			TextMesh bee_info = (TextMesh)transform.FindChild("beeoftheweek_info_text").GetComponent(typeof(TextMesh));
			string txt_info = TextManager.GetText("beeoftheweek_info_text");
			// Falls back to the text already in the scene when TextManager returns nothing or the
			// key itself, then puts the bee name in place of __1__.
			if (string.IsNullOrEmpty(txt_info) || txt_info == "beeoftheweek_info_text") txt_info = bee_info.text;
			txt_info = txt_info.Replace("__1__", custom_name);
			bee_info.text = txt_info;
			
			// The thumbnail request must finish before GetLastLoadedCustom returns its texture.
			yield return StartCoroutine(info.RequestBodyThumb(bee));
			bee_thumb.renderer.material.mainTexture = info.GetLastLoadedCustom();
			StartCoroutine(info.ReminderBeeOfTheWeek());
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		TextMesh t = (TextMesh) transform.FindChild("beeoftheweek_remaintime_text").GetComponent(typeof(TextMesh));
		System.TimeSpan dif = info.usuario.bee_letter_limit_time - System.DateTime.Now;
		// Clamped to zero so that an expired deadline shows 0:0.0 rather than a negative time.
		if (dif < System.TimeSpan.FromSeconds(0)) dif = System.TimeSpan.FromSeconds(0);
		
		string tras = null;
		// Having already earned the bee takes precedence over the time messages. The chosen
		// English sentence is also the TextManager key and is used unchanged when no translation
		// comes back. With 1 day, 3 h, 5 min and 9 s left it reads "Bee of the Week ends in 1 day,
		// 3:5.9", since the time parts are not zero-padded.
		if (info.usuario.BeeOfTheWeekAlreadyGift()) tras = "You've already earned the Bee of this Week!";
		else if (dif.TotalSeconds <= 0) tras = "Bee of the Week has already ended.";
		else if (dif.Days > 1) tras = "Bee of the Week ends in #NDAYS# days, #TIME#";
		else if (dif.Days == 1) tras = "Bee of the Week ends in #NDAYS# day, #TIME#";
		else tras = "Bee of the Week ends today, in #TIME#";
		
		string text = TextManager.GetText(tras);
		if (string.IsNullOrEmpty(text)) text = tras;
		
		string nice_time = dif.Hours + ":" + dif.Minutes + "." + dif.Seconds;
		
		text = text.Replace("#NDAYS#", dif.Days.ToString());
		text = text.Replace("#TIME#", nice_time);
		
		t.text = text;
	}
	
	public virtual void Main () {}
}
