/*
 * When clicked, stores but_control_type as the LocalInfo user's control type and sets its guardar
 * flag to OK.
 */
using UnityEngine;

[System.Serializable]
public class ToggleControlButton : ButtonCallback {
	public int but_control_type;

	public override void click() {
		LocalInfo luc = (LocalInfo) GameObject.Find("LocalInfo").GetComponent (typeof(LocalInfo));
		luc.usuario.control_type = but_control_type;
		luc.usuario.guardar = "OK";
	}
}
