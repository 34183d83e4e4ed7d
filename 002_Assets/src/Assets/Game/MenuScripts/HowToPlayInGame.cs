/*
 * Adapts a how-to-play panel: removes the control hints that don't match the user's control type
 * and stretches its background to the camera view.
 */
using UnityEngine;

public class HowToPlayInGame : MonoBehaviour {
    public void Awake()
    {
		LocalInfo info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		
		if(info.usuario.control_type != 2) Destroy(transform.FindChild("ControlAlternativo").gameObject);
		if(info.usuario.control_type != 10)	Destroy(transform.FindChild("ControlArcade").gameObject);
		
		// Divides by the parent scale so the world size matches the view: orthographicSize 5 with
		// parent y scale 2 gives 5.
		float camRelation = Camera.main.orthographicSize*2/transform.localScale.y;
		transform.FindChild("bg").localScale = new Vector3(transform.FindChild("bg").localScale.x,camRelation,transform.FindChild("bg").localScale.z);
		
		camRelation = ((Camara) Camera.main.GetComponent(typeof(Camara))).limit_w * 2 / transform.localScale.x;
		transform.FindChild("bg").localScale = new Vector3(camRelation,transform.FindChild("bg").localScale.y,transform.FindChild("bg").localScale.z);
	}
}
