/*
 * Share button on the end-of-cup screen. Its post coroutine disables the button, triggers
 * LocalInfo's coin rain and marks the social share visited. OnEnable starts post itself when
 * auto_facebook_post is set; otherwise click starts it when internet is available. OnEnable also
 * shows a NewGift marker while the share is unvisited and past play time plus this session's
 * reaches 7200.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EndOfCupFacebookPost : ButtonCallback
{
    private LocalInfo info;

    public override void click()
    {
        if ((!info.usuario.auto_facebook_post) && info.tieneInternet(true))
        {
            StartCoroutine(post());
        }
    }

    public override void Start()
    {
        OnEnable();
    }

    public override void OnEnable()
    {
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        if (info.usuario.auto_facebook_post)
        {
            StartCoroutine(post());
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

    private IEnumerator post()
    {
        (transform.GetComponent("Button") as Button).DisableButton();
        info.LluviaDeMonedas();
        info.usuario.SetVisited(FirstVisit.SocialShare);
        Destroy(GameObject.Find("NewGift(Clone)"));
        yield return null;
        // Destroy takes effect at the end of the frame, so looking again a frame later reaches
        // another NewGift clone if one remains.
        Destroy(GameObject.Find("NewGift(Clone)"));
    }
}
