/*
 * Share button on the end-of-race screen. When internet is available, click disables the button,
 * triggers LocalInfo's coin rain, marks the social share visited and removes the NewGift marker.
 * OnEnable also runs from Start. It caches LocalInfo, the multiplayer Conexion and the EndRace
 * component when their objects exist. It shows the NewGift marker while the share is unvisited and
 * past play time plus this session's reaches 7200.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EndOfRaceFacebookPost : ButtonCallback
{
    private EndRace endRace;
    private LocalInfo info;
    private Conexion multi_conexion;

    public override void click()
    {
        if (info.tieneInternet(true))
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
        if (GameObject.Find("LocalInfo"))
        {
            info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        }
        if (GameObject.Find("multiplayerConnection"))
        {
            multi_conexion = (Conexion)(GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion)));
        }
        if (GameObject.Find("EndOfRace"))
        {
            endRace = GameObject.Find("EndOfRace").GetComponent("EndRace") as EndRace;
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

    public override void Update()
    {
        // EndOfRace can appear after this button is enabled, so every frame retries the lookup
        // until it succeeds, refreshing info at the same time.
        if ((!endRace) && GameObject.Find("EndOfRace"))
        {
            endRace = GameObject.Find("EndOfRace").GetComponent("EndRace") as EndRace;
            info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        }
    }

    private IEnumerator post()
    {
        (transform.GetComponent("Button") as Button).DisableButton();
        info.LluviaDeMonedas();
        info.usuario.SetVisited(FirstVisit.SocialShare);
        Destroy(GameObject.Find("NewGift(Clone)"));
        // After one frame the deferred Destroy has run, so a second lookup reaches any remaining
        // NewGift clone.
        yield return null;
        Destroy(GameObject.Find("NewGift(Clone)"));
    }
}
