/*
 * Twitter twin of the Facebook share button, with the same gift marker rule on enable. Its post
 * also logs a Flurry event and builds a tweet from the daily score panel's total score and earned
 * coins before handing it to LocalInfo.TwitterPost.
 */
using UnityEngine;

[System.Serializable]
public class DailyScoreTwitterPost : ButtonCallback
{
    private HomeMenuDailyScore homeMenuDailyScore;
	private LocalInfo info;	

    public override void click()
	{
		if(info.tieneInternet(true)) post();
	}

    public override void Start()
	{
		OnEnable();
	}
	public override void OnEnable()
	{
		if(GameObject.Find("LocalInfo"))
            info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		if (transform.parent.parent.FindChild("Fondo"))
			homeMenuDailyScore = (HomeMenuDailyScore) transform.parent.parent.FindChild("Fondo").GetComponent(typeof(HomeMenuDailyScore));
        if (transform.FindChild("NewGift(Clone)")){
            Destroy(transform.FindChild("NewGift(Clone)").gameObject);
        }
		if (info.usuario.HasAlreadyVisited(FirstVisit.SocialShare) == 0 && info.usuario.totalGameTime + Time.time >= 7200){
		    var x = (GameObject) Instantiate(Resources.Load("NewGift"));
		    x.transform.parent = transform;
		    x.transform.localPosition = new Vector3(0.2f,0.35f,-1);
		}
	}
	
    private void post()
	{
		FlurryUnityPlugin.LogEventWithParams("Twitter share","DailyScore","Location");
		((Button) transform.GetComponent(typeof(Button))).DisableButton();
		
		var post = "New JETBEE record: My home score: __1__, has granted __2__ BeeChips today. Play for free:";
        // A translation is used only when TextManager returns non-empty text; otherwise the
        // English template stays.
        if(!string.IsNullOrEmpty(TextManager.GetText(post))) post = TextManager.GetText(post);

        // Any translation must keep the __1__ and __2__ tokens. With a score of 1500 and 30 coins
        // the text reads "My home score: 1500, has granted 30 BeeChips today."
        post =  post.Replace("__1__",homeMenuDailyScore.puntuacion_total.ToString());
        post =  post.Replace("__2__",homeMenuDailyScore.monedas_optenidas.ToString());
        post += " " + LocalInfo.game_url;
        
        StartCoroutine(info.TwitterPost(post, null));
	}
}
