/*
 * Button that logs the user into Facebook when no session is valid and grants a one-time reward on
 * success.
 */
using UnityEngine;
using System.Collections;

public class LoginFacebook : ButtonCallback {
	LocalInfo info;
	public override void Start(){
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	}
	
	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}
	
    public override void click()
    {
		StartCoroutine_Auto(Login());
    }
	
	public IEnumerator Login()
	{
		while(FacebookUnityPlugin.isBussy()) yield return null;
		if(!FacebookUnityPlugin.FacebookIsSessionValid())
		{
	        FacebookUnityPlugin.FacebookLogin();
			while(FacebookUnityPlugin.isPending()) yield return null;
			if(FacebookUnityPlugin.FinishOk())
			{
				info.FirstFBLogin();
				// The "FB_connect" entry limits the reward to once per user.
				if(!info.usuario.custom_special_unlock.Contains("FB_connect"))
				{
					info.usuario.custom_special_unlock.Add("FB_connect");
					StartCoroutine_Auto(info.animarPremio(3, 1000, transform.position, 50));
				}
			}
		
			// Releases the plugin after the login attempt, whatever its result.
			FacebookUnityPlugin.setUnbusy();
		}
	}
}
