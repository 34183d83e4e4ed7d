/*
 * A mail button that, on Start, shows a NewGift marker if the mail gift has not been viewed and
 * the game has run at least five times. On click it collects the user's level, scores, unlock
 * state and endless records, and passes them to ComposeMail. If that succeeds, the gift is marked
 * visited and the marker removed. Otherwise a popup asks the player to configure email.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MainMenuGoMail : ButtonCallback{

	private MainMenu mainMenu;
	private LocalInfo info;

	public override void Start(){
		mainMenu=GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;	
		info=GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// Any leftover marker is removed first, so at most one marker exists after Start.
		if(transform.FindChild("NewGift(Clone)"))
			GameObject.Destroy(transform.FindChild("NewGift(Clone)").gameObject);
		if(info.usuario.HasAlreadyVisited(FirstVisit.MailViewGift)==0 && info.num_ejecuciones >= 5){
			GameObject newGift=Instantiate(Resources.Load("NewGift")) as GameObject;
			newGift.transform.parent=transform;
			newGift.transform.localPosition=new Vector3(0.4f,0.5f,-1f);
		}	
	}

	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}
	
	public override void click(){
		int level=info.usuario.level;
		int home_score=info.usuario.home_score;
		int puntos_online=info.usuario.puntos_online;
		bool allUnlocked=info.usuario.IsallMapClassicUnlocked;
		int endlessBestPoints=info.usuario.getClassicEndlessRecord();
		int endlessBestNormalPoints=info.usuario.getClassicNormalEndlessRecord();
		int endlessBestHardPoints=info.usuario.getClassicHardEndlessRecord();
		// A true result marks the gift as visited. A false result shows the email-configuration
		// popup.
		if(StoreKitUnity.ComposeMail(level,home_score, puntos_online, LocalInfo.game_url,allUnlocked,endlessBestPoints, endlessBestNormalPoints, endlessBestHardPoints)){
			info.usuario.SetVisited(FirstVisit.MailViewGift);
			if(transform.FindChild("NewGift(Clone)"))
				GameObject.Destroy(transform.FindChild("NewGift(Clone)").gameObject);
		}else{
			NotificationPopup noConnection_popup=((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).GetComponent("NotificationPopup") as NotificationPopup;
			noConnection_popup.name="NotificationPopup";
			noConnection_popup.ChangeHeader("n_header_attention",0);
			noConnection_popup.ChangeImage("n_illust_sad");
			// The button destroys the popup by the name set on the line above.
			noConnection_popup.AddButton("m_btext_accept",delegate{	
				GameObject.Destroy(GameObject.Find("NotificationPopup"));
			},0,false);
			noConnection_popup.AddTextLine("You need to configure your email");
			noConnection_popup.AddTextLine("in order to use this functionality");
			noConnection_popup.RepositionNotification(false);				
		}
	}
}
