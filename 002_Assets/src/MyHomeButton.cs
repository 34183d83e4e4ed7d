/*
 * On click, advances the weekly-bonus day counter on the shared LocalInfo, records today's date,
 * and starts the main camera's RecargaCasa coroutine that enters the house.
 */
using System;
using UnityEngine;

[Serializable]
public class MyHomeButton : ButtonCallback
{
    private bool fade;
    private LocalInfo info;

    public virtual void Start()
    {
        this.info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
    }

    public override void reproducirSonido()
    {
        this.info.ReproducirSonido(1);
    }

    public override void click()
    {
        this.info.dias_consecutivos_weekly_bonus = this.info.dias_consecutivos_weekly_bonus + 1;
        this.info.last_date_weekly_bonus = DateTime.Now.Date;
        // The counter wraps before reaching 5: a stored 4 becomes 5, which is reset to 0.
        if (this.info.dias_consecutivos_weekly_bonus == 5)
            this.info.dias_consecutivos_weekly_bonus = 0;
        base.StartCoroutine(((RecargaCasa) Camera.main.GetComponent(typeof(RecargaCasa))).EntrarEnCasa());
    }
}
