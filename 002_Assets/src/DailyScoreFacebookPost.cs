/*
 * Share button for the daily score panel. Each enable refreshes the cached references and places
 * one "NewGift" marker while the social share reward is unclaimed and stored play time plus this
 * session's time reaches 7200. A click with connectivity runs post, which disables the button,
 * starts the coin shower, records the share and removes the marker.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DailyScoreFacebookPost : ButtonCallback
{
	private HomeMenuDailyScore homeMenuDailyScore;
	private LocalInfo info;

    public override void Start()
	{
		OnEnable();
	}

    public override void OnEnable()
	{
		homeMenuDailyScore = (HomeMenuDailyScore) transform.parent.parent.FindChild("Fondo").GetComponent("HomeMenuDailyScore");
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");		
		// Removing an existing marker first keeps repeated enables from stacking copies.
		if (transform.FindChild("NewGift(Clone)")){
            Destroy(transform.FindChild("NewGift(Clone)").gameObject);
        }
		// HasAlreadyVisited returning 0 means the share was never recorded; Time.time adds this
		// session's seconds to the stored total.
		if (info.usuario.HasAlreadyVisited(FirstVisit.SocialShare) == 0 && info.usuario.totalGameTime + Time.time >= 7200){
		    var x = (GameObject) Instantiate(Resources.Load("NewGift"));
		    x.transform.parent = transform;
		    x.transform.localPosition = new Vector3(0.2f,0.35f,-1);
		}
	}
	
    public override void click()
	{
		if(info.tieneInternet(true)) StartCoroutine(post());
	}	    
	
	public virtual IEnumerator post()
	{
		((Button) transform.GetComponent(typeof(Button))).DisableButton();
		info.LluviaDeMonedas();		
		info.usuario.SetVisited(FirstVisit.SocialShare);


        Destroy(GameObject.Find("NewGift(Clone)"));

        // After one frame, any marker still found by name is destroyed as well.
        yield return null;

        Destroy(GameObject.Find("NewGift(Clone)"));
	}

}
