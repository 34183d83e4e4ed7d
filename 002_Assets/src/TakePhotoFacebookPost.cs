/*
 * Button that posts the last photo taken to a Facebook album. Start finds the MenuPhoto two
 * parents up and the LocalInfo object by name. A click starts RevisarAlbum only when an internet
 * connection is reported. RevisarAlbum waits for the plugin, logs in if needed, and then either
 * asks for an album or calls SendImage with the stored one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TakePhotoFacebookPost : ButtonCallback {
	
	private MenuPhoto photo;
	
	private LocalInfo info;
	
	public override void Start () {
		this.photo = (MenuPhoto) this.transform.parent.parent.GetComponent (typeof(MenuPhoto));
		this.info = GameObject.Find ("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
	
	public override void click(){
		if(info.tieneInternet (true)){
			StartCoroutine (RevisarAlbum ());
		}
	}

	/// <summary>
	/// The button stays disabled unless login fails. The album name and description use
	/// translations when they exist.
	/// </summary>
	public IEnumerator RevisarAlbum(){
		this.transform.GetComponent<Button>().DisableButton();
		string album = "JetBee Photos";
		if (!string.IsNullOrEmpty(TextManager.GetText(album))) {
			album = TextManager.GetText(album);
		}
		string descripcion = "JetBee is cool!";
		if (!string.IsNullOrEmpty(TextManager.GetText(descripcion))) {
			descripcion = TextManager.GetText(descripcion);
		}
		while(FacebookUnityPlugin.isBussy()){
			yield return null;
		}
		// Logs in again when there is no valid session or no stored album, and waits for the
		// plugin to finish.
		if(!FacebookUnityPlugin.FacebookIsSessionValid ()||string.IsNullOrEmpty(this.info.usuario.galeria_Facebook)){
			FacebookUnityPlugin.FacebookLogin();
			while(FacebookUnityPlugin.isPending()){
				yield return null;
			}
			if(FacebookUnityPlugin.FinishOk ()){
				this.info.FirstFBLogin();
			}else{
				this.transform.GetComponent<Button>().EnableButton();
				FacebookUnityPlugin.setUnbusy();
				yield break;
			}
			FacebookUnityPlugin.setUnbusy();
		}
		if(FacebookUnityPlugin.FacebookIsSessionValid ()){
			if(string.IsNullOrEmpty(this.info.usuario.galeria_Facebook)){
				FacebookUnityPlugin.GetAlbum (album, descripcion);
			}else{
				SendImage (this.info.usuario.galeria_Facebook);
			}
		}
	}
	
	
	/// <summary>
	/// Stores the album only when none is saved yet, then posts the photo as PNG bytes and triggers
	/// LluviaDeMonedas.
	/// </summary>
	public virtual void SendImage(string album){
		if(string.IsNullOrEmpty(this.info.usuario.galeria_Facebook)){
			this.info.usuario.galeria_Facebook = album;
		}
		string descripcion = "Hello from JetBee!";
			
		if(!string.IsNullOrEmpty(TextManager.GetText(descripcion))){
			descripcion = TextManager.GetText(descripcion);
		}
		byte[] picture = this.photo.last_pick.EncodeToPNG();
		FacebookUnityPlugin.FacebookPostImage (picture, picture.Length, album, descripcion);
		this.info.LluviaDeMonedas ();
	}

}
