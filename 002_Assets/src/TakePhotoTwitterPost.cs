/*
 * Button that shares the last photo on Twitter through LocalInfo.TwitterPost. The message uses a
 * translation when one exists, and sharing runs only when an internet connection is reported.
 */
using UnityEngine;

[System.Serializable]
public class TakePhotoTwitterPost : ButtonCallback {

	private MenuPhoto photo;
	
	private LocalInfo info;
	
	public override void Start () {
		this.photo = (MenuPhoto) this.transform.parent.parent.GetComponent (typeof(MenuPhoto));
		this.info = GameObject.Find ("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
	
	public override void click(){
		if(info.tieneInternet (true)){
			post ();
		}
	}
	
	private void post(){
		this.transform.GetComponent<Button>().DisableButton();
		string message = "Look at me in JetBee!";
		if(!string.IsNullOrEmpty(TextManager.GetText(message))){
			message = TextManager.GetText(message);
		}
		StartCoroutine (this.info.TwitterPost (message, this.photo.last_pick));
	}

}
