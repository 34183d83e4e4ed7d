/*
 * Share button on the end-of-cup screen that builds a tweet with the cup result and sends it
 * through LocalInfo.TwitterPost when internet is available. OnEnable also runs from Start. It
 * places a NewGift marker under the button by the same play-time and visited rule as the Facebook
 * buttons. It first removes any earlier marker, so repeated runs leave only one.
 */
using System;
using UnityEngine;

[Serializable]
public class EndOfCupTwitterPost : ButtonCallback
{
    private LocalInfo info;

    public override void click()
    {
        if (info.tieneInternet(true))
        {
            post();
        }
    }

    public override void Start()
    {
        OnEnable();
    }

    public override void OnEnable()
    {
        if (GameObject.Find("LocalInfo"))
        {
            info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        }
        if (transform.FindChild("NewGift(Clone)"))
        {
            Destroy(transform.FindChild("NewGift(Clone)").gameObject);
        }
        if (((info.usuario.HasAlreadyVisited(FirstVisit.SocialShare) == 0) && ((info.usuario.totalGameTime + Time.time) >= 7200)))
        {
            GameObject gift = Instantiate(Resources.Load("NewGift")) as GameObject;
            gift.transform.parent = transform;
            gift.transform.localPosition = new Vector3(0.2f, 0.35f, -1);
        }
    }

    private int getCupPosition()
    {
        // The place is one plus the index of the first current_cup entry whose id is 0, so that
        // entry at index 2 gives place 3; 0 when none matches.
        for (int index = 0; index < ((Array)info.current_cup).Length; index++)
        {
            if (info.current_cup[index].id == 0)
            {
                return index + 1;
            }
        }
        return 0;
    }

    private int getCupPoints()
    {
        // Same search as getCupPosition, returning that entry's points, or 0 when none matches.
        for (int index = 0; index < ((Array)info.current_cup).Length; index++)
        {
            if (info.current_cup[index].id == 0)
            {
                return info.current_cup[index].points;
            }
        }
        return 0;
    }

    private string getNameCup()
    {
        return info.jetbee_cups[info.usuario.last_cup_selected].cup_name;
    }

    private void post()
    {
        FlurryUnityPlugin.LogEventWithParams("Twitter share", "EndOfCup", "Location");
        (((Button)transform.GetComponent(typeof(Button)))).DisableButton();
        string message = "New JETBEE record: __1__# place in __2__ with __3__ pts. Play for free:";
        // Uses TextManager's text for the template when it has one, else the English text; either
        // way the text must keep __1__ to __3__ for the replacements below.
        if (!string.IsNullOrEmpty(TextManager.GetText(message)))
        {
            message = TextManager.GetText(message);
        }
        message = message.Replace("__1__", getCupPosition().ToString());
        message = message.Replace("__2__", getNameCup());
        message = message.Replace("__3__", getCupPoints().ToString());
        message = message + " " + LocalInfo.game_url;
        StartCoroutine(info.TwitterPost(message, (Texture2D)null));
    }
}
