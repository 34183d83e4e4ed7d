/*
 * Tab button: for tipo Invite, Send or Request it has the parent's MainMenuFacebook rebuild the
 * matching list; any other value does nothing.
 */
using UnityEngine;

[System.Serializable]
public class MenuFBChangeOption : ButtonCallback {
	public string tipo;
	public MenuFBChangeOption (){}

	public override void click () {
		switch(tipo){
			case "Invite": (gameObject.transform.parent.gameObject.GetComponent(typeof(MainMenuFacebook)) as MainMenuFacebook).ListadoInvitar(); break;
			case "Send":
			case "Request": (gameObject.transform.parent.gameObject.GetComponent(typeof(MainMenuFacebook)) as MainMenuFacebook).ListadoRegalos(tipo); break;
		}
	}
}
