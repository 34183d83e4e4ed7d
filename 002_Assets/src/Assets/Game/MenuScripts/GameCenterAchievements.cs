/*
 * Button that opens the Game Center achievements screen, logging an analytics event once when the
 * run counter is 1 and no first press was yet recorded.
 */
using UnityEngine;

public class GameCenterAchievements : ButtonCallback {
	LocalInfo info;
	
	public override void Start(){
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
	
	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}
	
    public override void click()
    {
		if(info.num_ejecuciones_date == 1 && !info.FirstButtonPressed)
		{
			FlurryUnityPlugin.LogEventWithParams("First button pressed", "GameCenter", "button");
			info.FirstButtonPressed = true;
		}
		
        GameCenterSingleton.Instance.ShowAchievementUI();
    }
}
