/*
 * Button that sends the last photo taken by email with a localized subject and body. Start finds
 * the MenuPhoto two parents up and LocalInfo by name. A click posts only when an internet
 * connection is reported. If the mail composer cannot open, a popup tells the user to set up
 * email.
 */
using UnityEngine;

[System.Serializable]
public class TakePhotoMailPost : ButtonCallback {

	private MenuPhoto photo;
	
	private LocalInfo info;
	
	public override void Start () {
		this.photo = (MenuPhoto) this.transform.parent.parent.GetComponent (typeof(MenuPhoto));
		this.info = (LocalInfo) GameObject.Find ("LocalInfo").GetComponent(typeof(LocalInfo));
	}
	
	public override void click(){
		if(info.tieneInternet (true)){
			post ();
		}
	}
	
	private void post(){
		this.transform.GetComponent<Button>().DisableButton();
		string subject = "Greetings from JetBee!";
		if(!string.IsNullOrEmpty(TextManager.GetText(subject))){
			subject = TextManager.GetText(subject);
		}
		// The body uses HTML <br/> breaks; a translation replaces it only when it is not empty.
		string body = "Hey!<br/> How I look in JetBee? It's fun!.<br/>Download JetBee for free now and take your own pictures!";
		if(!string.IsNullOrEmpty(TextManager.GetText(body))){
			body = TextManager.GetText(body);
		}
		byte[] picture = this.photo.last_pick.EncodeToPNG();
		
		// A false return means no mail could be composed. It leads to the popup, whose accept
		// button destroys the popup by its name.
		if(StoreKitUnity.ComposeMailWithImage (subject, body, picture, picture.Length, (string) LocalInfo.game_url)){
			string notificationSend = "Your photo has been sent by email";
			if(!string.IsNullOrEmpty(TextManager.GetText(notificationSend))){
				notificationSend = TextManager.GetText(notificationSend);
			}
		}else{
			NotificationPopup notification = (GameObject.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			notification.name = "NotificationPopup";
		
			notification.ChangeHeader ("n_header_attention", 1);
			
			notification.ChangeImage ("n_illust_sad");
			notification.AddButton ("m_btext_accept", delegate {Destroy(GameObject.Find(("NotificationPopup")));}, 0);
			notification.AddTextLine ("You need to configure your email");
			notification.AddTextLine ("in order to use this functionality");
			
			notification.RepositionNotification ();
		}
	}

}
