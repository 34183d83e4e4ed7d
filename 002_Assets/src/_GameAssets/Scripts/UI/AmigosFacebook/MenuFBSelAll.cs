/*
 * Toggles between selecting every friend and none in the shared MainMenuFacebook.seleccionados. A
 * click flips selectAll, rebuilds the selection and hides the friend strips. Update brings the
 * flag and texture back in step when the count changes elsewhere.
 */
using UnityEngine;

[System.Serializable]
public class MenuFBSelAll : ButtonCallback  {
	public Texture2D imgA;
	public Texture2D imgB;
	public bool selectAll = true;
	private Button button;
	private MainMenuFacebook invitaciones;
	private LocalInfo info;
	public virtual void Awake(){
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		// A localized texture replaces the default only when a resource exists at that language
		// path.
		if(Resources.Load("Localization/"+ info.idioma+ "/"+imgA.name+"_"+info.idioma)) imgA = Resources.Load("Localization/"+ info.idioma+ "/"+imgA.name+"_"+info.idioma,typeof(Texture2D)) as Texture2D;
		if(Resources.Load("Localization/"+ info.idioma+ "/"+imgB.name+"_"+info.idioma)) imgB = Resources.Load("Localization/"+ info.idioma+ "/"+imgB.name+"_"+info.idioma,typeof(Texture2D)) as Texture2D;
		
		if(imgA)transform.FindChild("bt_text").renderer.material.mainTexture = imgB;
	}
	public override void click (){
		selectAll = !selectAll;
		invitaciones.seleccionados = new UnityScript.Lang.Array();
		if (selectAll){
			transform.FindChild("bt_text").gameObject.renderer.material.mainTexture = imgB;
			foreach(FacebookFriend amigo in invitaciones.amigos){
				// Outside Invite, at most 5 friends are selected, so five friends out of eight
				// gives a selection of 5.
				if( invitaciones.apartado=="Invite" || invitaciones.seleccionados.Count<5){
					invitaciones.seleccionados.Push(amigo.friend_id);
				}
			}
		}else
			transform.FindChild("bt_text").gameObject.renderer.material.mainTexture = imgA;
		foreach(Transform strip in transform.parent.FindChild("amigos_strip")){
			LocalInfo.MutantSetActiveRecursively(strip.gameObject, false);
		}
		
	}
	public virtual void Start () {
		button=gameObject.GetComponent("Button") as Button;
		invitaciones = GameObject.Find("mainmenu_facebook_friends").GetComponent(typeof(MainMenuFacebook)) as MainMenuFacebook;
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
	}
	
	public virtual void Update () {
		// A selection equal to tot_friends minus play_friends counts as all, so the button
		// switches to its selected state.
		if(!selectAll && invitaciones.seleccionados.Count == invitaciones.tot_friends-invitaciones.play_friends) {
			transform.FindChild("bt_text").gameObject.renderer.material.mainTexture = imgB;
			selectAll = !selectAll;
		}
		
		
		// An empty selection switches it back.
		if(selectAll && invitaciones.seleccionados.Count == 0) {
			transform.FindChild("bt_text").gameObject.renderer.material.mainTexture = imgA;
			selectAll = !selectAll;
		}
	}
}
