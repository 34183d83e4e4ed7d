/*
 * Sends invites or gift requests to the friends selected in MainMenuFacebook.seleccionados, then
 * records the outcome. A click starts Action, which joins the selected Facebook ids into a comma
 * list. For an Invite it posts the list at once; for Send or Request it hands off to
 * EnviarRegalos, which first settles which gift is meant. Every plugin post follows the same
 * order: wait while busy, post, wait while pending, read FinishOk, then setUnbusy. Only a
 * successful post stamps info.request_FB for each friend and, for gifts, queues a web-service
 * record and shows a count popup. Start must already have found the LocalInfo and menu objects by
 * name.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class MenuFBAccion : ButtonCallback {
	private MainMenuFacebook mm_facebook;
	private LocalInfo info;
	public string tipoTransaccion;
	private string list_amigos_fbid;
	private string list_amigos;
	public MenuFBAccion (){}

	public override void click () {
		StartCoroutine(Action());
	}

	public virtual IEnumerator Action (){ 
		string msg;
		// Goes ahead with at least one selection, or for an Invite under weibo, where an empty
		// recipient list is allowed.
		if((mm_facebook.seleccionados.Count > 0) || ((FacebookUnityPlugin.use_weibo) && (tipoTransaccion=="Invite"))){
			msg = String.Empty;
			list_amigos_fbid = String.Empty;
			list_amigos = String.Empty;			
			if(mm_facebook.seleccionados.Count>0){
				for(int i=0;i<mm_facebook.seleccionados.Count;i++){
					list_amigos_fbid+=mm_facebook.seleccionados[i]+",";
					if(tipoTransaccion!="Invite"){
						list_amigos+=info.getAmigoByFacebookId((string)mm_facebook.seleccionados[i]).codigo + ",";
					}
				}
				// Drops the trailing comma, so ids a and b give "a,b," and then "a,b"; guarded
				// because an empty string cannot be cut.
				list_amigos_fbid = list_amigos_fbid.Substring(0,list_amigos_fbid.Length-1);
			}
			if(tipoTransaccion!="Invite"){
				// Only Invite can get here with nothing selected, so for other types list_amigos
				// always ends in a comma.
				list_amigos = list_amigos.Substring(0,list_amigos.Length-1);
			}
			if(tipoTransaccion=="Invite"){
				// Unless comprarConDineroReal is set, tiempoAccSinInvitar becomes the total game
				// time plus this session's Time.time.
				if(!info.usuario.comprarConDineroReal)info.usuario.tiempoAccSinInvitar = info.usuario.totalGameTime + Time.time;
				msg = TextManager.GetText("Hey! Come to play JetBee with me! It's cool! ");
				// Falls back to the untranslated text when TextManager has no entry.
				if(string.IsNullOrEmpty(msg)) msg = "Hey! Come to play JetBee with me! It's cool! ";
				if(FacebookUnityPlugin.use_weibo) msg+=LocalInfo.game_url;
				// The plugin takes one request at a time: wait until it is free, post, poll until
				// no longer pending, read the result, and release it with setUnbusy.
				bool sended = true;
				while(FacebookUnityPlugin.isBussy()) yield return null;
				FacebookUnityPlugin.FacebookPostRequest(list_amigos_fbid,msg);
				while(FacebookUnityPlugin.isPending()) yield return null;
				sended	= FacebookUnityPlugin.FinishOk();
				FacebookUnityPlugin.setUnbusy();

				// Friends are stamped only when the post succeeded, so a failed invite can be
				// retried.
				if(sended)gastarAmigos();
				
				mm_facebook.ListadoInvitar();
				
			}else{
				
				StartCoroutine(EnviarRegalos());
			}
			
		}
	}

	/// <summary>
	/// "cancel" from the picker leaves msg empty, so nothing is posted, but the list is still
	/// rebuilt at the end.
	/// </summary>
	public virtual IEnumerator EnviarRegalos () {
		string msg = String.Empty;
		string ntfy=String.Empty;
		if(tipoTransaccion=="Request"){ //Request
			if(mm_facebook.seleccion_al_pedir){
				yield return StartCoroutine(seleccionar("Select the gift you want"));
			}else{
				mm_facebook.giftSelected = "random";
			}
			if(mm_facebook.giftSelected!="cancel"){
				switch (mm_facebook.giftSelected) { 
					case "random":msg = "Please, send me a gift in JetBee! Thanks!";	break;
					case "corazon":msg = "I need lives in JetBee! Please help me!";break;
					case "letra":msg = "Could you please send me some letters for the Bee of the Week in JetBee?";break;
					case "powerup":msg = "I've run out of Power Ups in JetBee! Please send me some!";break;
				}
				ntfy = "You've asked for #NUMBER# gifts. Remember that generosity is key to a lasting relationship!";
			}
		}else if(tipoTransaccion=="Send"){ //Send
			if(mm_facebook.seleccion_al_enviar){
				yield return StartCoroutine(seleccionar("Select the gift to send"));
				// For Send, a "random" choice is turned into a concrete gift before posting. For
				// Request it stays "random".
				if(mm_facebook.giftSelected=="random") RandomGift();
			}else{
				RandomGift();
			}
			if(mm_facebook.giftSelected!="cancel"){
				msg = "Happy Bee Day! I've sent you a gift in JetBee! ";
				ntfy="You've just sent #NUMBER# gifts! Your friends will love you!";
            
			}
                
		}
		if(!string.IsNullOrEmpty(msg)){
			if(!string.IsNullOrEmpty(TextManager.GetText(msg))){
				msg = TextManager.GetText(msg);
			}
			bool sended=true;
			while(FacebookUnityPlugin.isBussy()) yield return null;
			// Uses list_amigos_fbid filled by Action, so this coroutine depends on Action having
			// run first.
			FacebookUnityPlugin.FacebookPostRequestGift(list_amigos_fbid,msg);
			while(FacebookUnityPlugin.isPending()) yield return null;
			sended	= FacebookUnityPlugin.FinishOk();
	
			FacebookUnityPlugin.setUnbusy();
	
			if(sended){
				string data="";
				data+="transaccionRegalos\": {";
				data+="\"tipo\":\""+tipoTransaccion+"\"";
				data+=",\"idUser\":\""+info.usuario.idUser+"\"";
				// usuarios carries the codes looked up with getAmigoByFacebookId, not the Facebook
				// ids.
				data+=",\"usuarios\":["+list_amigos+"]";
                data += ",\"regalo\":\""+mm_facebook.giftSelected+"\"";
				data+="},\"";
				UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
				peticiones.Push(data);
				StartCoroutine(info.callWebService(peticiones,String.Empty));
				gastarAmigos();
				// The count is the number of selected friends, e.g. 3 turns #NUMBER# into "3".
				notifyEnviados(mm_facebook.seleccionados.Count,ntfy);
			}
		}	
		mm_facebook.ListadoRegalos(tipoTransaccion);
	}
	public virtual void RandomGift(){
		// The integer overload excludes 3, so r is 0, 1 or 2 and each maps to one gift.
		int r = UnityEngine.Random.Range(0,3);
		switch (r) { 
			case 0: mm_facebook.giftSelected="corazon"; break;
			case 1: mm_facebook.giftSelected="letra";	break;
			default:mm_facebook.giftSelected="powerup";	break;
		}
	}
	/// <summary>
	/// For each selected id, reuses or creates its Hashtable, sets today's date under
	/// tipoTransaccion and gives any missing kind a fixed early date, so all three keys are always
	/// present.
	/// </summary>
	public virtual void gastarAmigos () {	
		for(int i=0;i<mm_facebook.seleccionados.Count;i++){
			Hashtable amigo = new Hashtable();
			if(info.request_FB[mm_facebook.seleccionados[i]] != null){
				amigo = (Hashtable)info.request_FB[mm_facebook.seleccionados[i]];
			}
			amigo[tipoTransaccion] = System.DateTime.Now.Date;
			if(amigo["Invite"]==null) amigo["Invite"] = new System.DateTime(1970,1,1);
			if(amigo["Send"]==null) 	amigo["Send"]   = new System.DateTime(1970,1,1);
			if(amigo["Request"]==null) 	amigo["Request"]= new System.DateTime(1970,1,1);
			
			info.request_FB[mm_facebook.seleccionados[i]] = amigo;
		}
	}
	
	/// <summary>
	/// giftSelected is cleared first, otherwise the wait loop would end at once on a stale value;
	/// the loop ends when any handler writes it, such as CancelSeleccion writing "cancel".
	/// </summary>
	public virtual IEnumerator seleccionar (string msg) {
		mm_facebook.giftSelected = String.Empty;
		NotificationPopup ntfy = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent(typeof(NotificationPopup));
		ntfy.ChangeHeader("n_header_wait",1);
		ntfy.ChangeImage(String.Empty);
		ntfy.AddText(msg);
		ntfy.Giftbuttons();
		ntfy.AddButton("home_ranking_but_cancel",() => {CancelSeleccion();},0,false);
		ntfy.RepositionNotification(false);
		while(mm_facebook.giftSelected == String.Empty) yield return null;
		
		Destroy(ntfy.gameObject);
		
	}
	public virtual void CancelSeleccion(){
		mm_facebook.giftSelected = "cancel";
	}
	public virtual void notifyEnviados(int num_seleccionados, string msg){
		NotificationPopup notif = (NotificationPopup)(Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent(typeof(NotificationPopup));
		// The name lets the accept button find and destroy this popup.
		notif.name = "notifyEnviados";
		notif.ChangeHeader("n_header_attention",1);
		notif.ChangeImage("n_illust_giftbox");
		notif.AddButton("m_btext_accept",() => {Destroy(GameObject.Find("notifyEnviados"));},0,false);
		if(!string.IsNullOrEmpty(TextManager.GetText(msg))){
			msg = TextManager.GetText(msg);
		}
		msg = msg.Replace("#NUMBER#", num_seleccionados.ToString());
		notif.AddText(msg);
		notif.RepositionNotification(false);
	}


	/// <summary>
	/// Both references are found by object name, so those objects must exist when this runs.
	/// </summary>
	public virtual void Start () {
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		mm_facebook = GameObject.Find("mainmenu_facebook_friends").GetComponent(typeof(MainMenuFacebook)) as MainMenuFacebook;
		
	}
}
