/*
 * Key on the cheat code panel whose GameObject name decides its action. bt_0 to bt_9 append a
 * digit to the panel's numberDisplay, bt_back_space removes the last digit, and bt_ok submits the
 * code. After any key the string is cut to eight characters and the display is redrawn.
 */
using UnityEngine;
using System;

[System.Serializable]
public class cheatKey : ButtonCallback {

	private LocalInfo info;
	
	private cheatControls cheatControl;
	
	public override void Start () {
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		cheatControl = (cheatControls) GameObject.Find("mainmenu_cheatpanel/panel").GetComponent(typeof(cheatControls));
		// Every key except bt_ok gets a 0.1 second cooldown on its Button.
		if(gameObject.name != "bt_ok") (GetComponent(typeof(Button)) as Button).SetCooldown(0.1f);
	}

	public override void reproducirSonido () {
		info.ReproducirSonido(1);
	}
	
	public override void click () {
		var name_key = gameObject.name;
		// A name that matches no branch leaves numberDisplay unchanged but still reaches the cap
		// and the redraw below.
		if(name_key == "bt_0") cheatControl.numberDisplay = cheatControl.numberDisplay + "0";
		else if(name_key == "bt_1") cheatControl.numberDisplay = cheatControl.numberDisplay + "1";
		else if(name_key == "bt_2") cheatControl.numberDisplay = cheatControl.numberDisplay + "2";
		else if(name_key == "bt_3") cheatControl.numberDisplay = cheatControl.numberDisplay + "3";
		else if(name_key == "bt_4") cheatControl.numberDisplay = cheatControl.numberDisplay + "4";
		else if(name_key == "bt_5") cheatControl.numberDisplay = cheatControl.numberDisplay + "5";
		else if(name_key == "bt_6") cheatControl.numberDisplay = cheatControl.numberDisplay + "6";
		else if(name_key == "bt_7") cheatControl.numberDisplay = cheatControl.numberDisplay + "7";
		else if(name_key == "bt_8") cheatControl.numberDisplay = cheatControl.numberDisplay + "8";
		else if(name_key == "bt_9") cheatControl.numberDisplay = cheatControl.numberDisplay + "9";
		else if(name_key == "bt_ok") {
			// The visible checking text works as an in-progress flag that blocks a second OK.
			// pintarNumero hides it only once numberDisplay is non-empty again, so the empty
			// redraw after submitting keeps it visible.
			if(!cheatControl.txt_checking.activeInHierarchy) {
				FlurryUnityPlugin.LogEvent("Verify CheatCode");
				// An analytics event is logged without the code itself; the code then goes to
				// LocalInfo.probarCheto and the entry is cleared.
				info.probarCheto(cheatControl.numberDisplay);
				cheatControl.numberDisplay = string.Empty;
				LocalInfo.MutantSetActiveRecursively(cheatControl.txt_checking, true);
			}
		}
		else if(name_key == "bt_back_space") {
			if(cheatControl.numberDisplay.Length > 0) {
				cheatControl.numberDisplay = cheatControl.numberDisplay.Substring(0, cheatControl.numberDisplay.Length-1);
			}
		}
		// A ninth digit is dropped, so 12345678 followed by 9 stays 12345678, which keeps within
		// the 8 digits pintarNumero draws.
		if(cheatControl.numberDisplay.Length > 8) {
			cheatControl.numberDisplay = cheatControl.numberDisplay.Substring(0, 8);
		}
		cheatControl.pintarNumero();
	}
}
