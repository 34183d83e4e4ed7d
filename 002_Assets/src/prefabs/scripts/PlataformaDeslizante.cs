/*
 * Carries the player along with a sliding platform. While the player touches this piece and the
 * parent Platform reports sliding, the player is parented to that platform; on exit the player is
 * released.
 */
using UnityEngine;

[System.Serializable]
public class PlataformaDeslizante : MonoBehaviour
{
	GameObject player=null;
	
	public void Start()
	{
		player = GameObject.Find("Player");
	}
	
	public void OnCollisionStay(Collision colision)
	{
		if(colision.gameObject.name == "Player")
		{
			Platform platform = (Platform)transform.parent.GetComponent("Platform");
			if(platform.ObtenerEsDeslizante()) player.transform.parent = transform.parent;
		}
	}
	
	public void OnCollisionExit(Collision colision)
	{
		if(colision.gameObject.name == "Player")
		{
			Platform platform = (Platform)transform.parent.GetComponent("Platform");
			if(platform.ObtenerEsDeslizante()) player.transform.parent=null;
		}
	}
}
