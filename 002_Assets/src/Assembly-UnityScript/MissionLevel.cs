/*
 * Shows a popup that describes a mission and its reward, and decides after a race whether a
 * mission's objective was met. A click shows the current mission from LocalInfo. The same
 * coroutine, called with is_completed true, also marks the popup as accomplished and starts the
 * reward animation. The message template comes from MissionMessage, and its #OBJETIVO1# and
 * #OBJETIVO2# placeholders are filled from the mission's two targets. EvaluateMissionComplete
 * compares those targets with the LocalInfo objective counter and the player's race result from
 * the EndOfRace object. The popup is renamed so that CloseMissionNotification can find it and
 * destroy it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MissionLevel : ButtonCallback
{
    [NonSerialized]
    private static MissionLevel m_Instance;
    private LocalInfo info;
    
    /// <summary>
    /// Returns the cached component. If there is none, or it has been destroyed (Unity's bool check
    /// treats a destroyed object as false), it first creates a GameObject named MissionLevel and
    /// adds the component to it.
    /// </summary>
    public static MissionLevel Instance()
    {
        if (!m_Instance)
        {
            GameObject go = new GameObject("MissionLevel");
            m_Instance = (MissionLevel)go.AddComponent(typeof(MissionLevel));
        }
        return m_Instance;
    }
    
    public override void Start()
    {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
    }
    
    public override void click()
    {
        // Shows the current mission without the accomplished line or the reward animation.
        StartCoroutine_Auto(ShowMissionNotification(info.mision_actual, false));
    }
    
    /// <summary>
    /// Coroutine that fills a shop-style item with the reward label and icon, then builds the popup
    /// and waits for the item to be applied to it. After that it repositions the popup. When
    /// is_completed is true it also adds the accomplished line and animates the reward.
    /// </summary>
    public virtual IEnumerator ShowMissionNotification(MissionClass this_mission, bool is_completed)
    {
        LocalInfo lInfo = (LocalInfo)FindObjectOfType(typeof(LocalInfo));
        ShopItemInfo item = new ShopItemInfo();
        item.shopId = -10000;
        
        // Only the first reward entry is shown. With no rewards, the item is passed on with only
        // shopId set here.
        if (this_mission.gift.premio.Length > 0)
        {
            PremiosLevelUp premio = this_mission.gift.premio[0];
            // cantidad is read in step with premio, so both arrays need an entry at index 0.
            int cantidad = this_mission.gift.cantidad[0];
            PlayerItemsDisplay display = (PlayerItemsDisplay)GameObject.Find("PlayerItemsDisplay").GetComponent(typeof(PlayerItemsDisplay));
            
            if (premio == PremiosLevelUp.PowerUps)
            {
                if (is_completed)
                {
                    display.bForceShowPowerups = true;
                    display.bForceShowPowerups = false;
                }
                // The label is the amount followed by the translated reward name; for example, an
                // amount of 5 gives "5 " followed by the PowerUps text.
                item.name = cantidad + " " + TextManager.GetText("PowerUps");
                item.iconName = "market_icon_powerup_10";
            }
            else if (premio == PremiosLevelUp.Corazones)
            {
                if (is_completed)
                {
                    display.bForceShowHearts = true;
                    display.bForceShowHearts = false;
                }
                item.name = cantidad + " " + TextManager.GetText("Hearts");
                item.iconName = "market_icon_heart_refill";
            }
            else if (premio == PremiosLevelUp.Monedas)
            {
                if (is_completed)
                {
                    display.bForceShowCoins = true;
                    display.bForceShowCoins = false;
                }
                item.name = cantidad + " " + TextManager.GetText("Beechips");
                item.iconName = "market_icon_coin_1500";
            }
        }
        
        // Loads the popup prefab from Resources and instantiates it. The rename lets
        // CloseMissionNotification find it with GameObject.Find.
        NotificationPopup popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
        popup.name = "MissionInfoNotificationPopup";
        popup.ChangeHeader("n_header_mision", 3);
        popup.ChangeImage("v_notification_box");
        popup.ChangeHeaderImage(string.Empty);
        popup.AddButton("m_btext_accept", CloseMissionNotification, 0, false);
        
        string message = MissionMessage(this_mission.mission_objective);
        // Time objectives hold seconds in objetive1 and are shown as mm:ss; for example, 125
        // becomes 02:05. Every other objective inserts the number as it is.
        if (this_mission.mission_objective == MissionObjectivesEnum.tiempo_meta)
        {
            string timeText = Mathf.Floor((float)(this_mission.objetive1 / 60)).ToString("00") + ":" + Mathf.Floor((float)(this_mission.objetive1 % 60)).ToString("00");
            message = message.Replace("#OBJETIVO1#", timeText);
        }
        else
        {
            message = message.Replace("#OBJETIVO1#", this_mission.objetive1.ToString());
        }
        // #OBJETIVO2# is replaced for every objective; templates without it are left unchanged.
        message = message.Replace("#OBJETIVO2#", this_mission.objetive2.ToString());
        popup.AddText(message);
        
        if (is_completed) popup.AddTextLine("-MISSION ACCOMPLISHED-");
        
        // Waits for the market info coroutine to finish, so repositioning happens only afterwards.
        yield return StartCoroutine_Auto(popup.ChangeMarketInfo(item));
        
        popup.RepositionNotification(false);
        // The reward animation runs only for completed missions that have a reward, and it uses
        // the same first entry that the popup shows.
        if (is_completed && this_mission.gift.premio.Length > 0)
        {
            StartCoroutine_Auto(lInfo.animarPremio((int)this_mission.gift.premio[0], this_mission.gift.cantidad[0]));
        }
        yield return null;
    }
    
    /// <summary>
    /// Maps an objective to an English template, which also serves as the TextManager key. Any
    /// objective not listed keeps the text MISSION.
    /// </summary>
    public virtual string MissionMessage(MissionObjectivesEnum objective)
    {
        string txt = "MISSION";
        MissionObjectivesEnum mOE = objective;
        
        if (mOE == MissionObjectivesEnum.mata_y_posicion)
        {
            txt = "Kill #OBJETIVO1# enemies or more and finish #OBJETIVO2# at least.";
        }
        else if (mOE == MissionObjectivesEnum.muere_y_posicion)
        {
            txt = "Don't die never and finish #OBJETIVO2# at least.";
        }
        else if (mOE == MissionObjectivesEnum.puntos_y_posicion)
        {
            txt = "Get #OBJETIVO1# points and finish #OBJETIVO2# at least.";
        }
        else if (mOE == MissionObjectivesEnum.posicion_exacta)
        {
            txt = "Finish in #OBJETIVO1# position.";
        }
        else if (mOE == MissionObjectivesEnum.powerups_y_posicion)
        {
            txt = "Use #OBJETIVO1# power-ups and finish #OBJETIVO2# at least.";
        }
        else if (mOE == MissionObjectivesEnum.matar_a_devo)
        {
            txt = "Kill Devo #OBJETIVO1# times or more.";
        }
        else if (mOE == MissionObjectivesEnum.matar_a_rocky)
        {
            txt = "Kill Rocky #OBJETIVO1# times or more.";
        }
        else if (mOE == MissionObjectivesEnum.matar_a_rojo)
        {
            txt = "Kill Rojo #OBJETIVO1# times or more.";
        }
        else if (mOE == MissionObjectivesEnum.morados_en_bonus)
        {
            txt = "Pick #OBJETIVO1# or more purple diamonds in the bonus.";
        }
        else if (mOE == MissionObjectivesEnum.rojos_en_bonus)
        {
            txt = "Pick #OBJETIVO1# or more red diamonds in the bonus.";
        }
        else if (mOE == MissionObjectivesEnum.amarillos_en_bonus)
        {
            txt = "Pick #OBJETIVO1# or more yellow diamonds in the bonus.";
        }
        else if (mOE == MissionObjectivesEnum.telarana_en_rival)
        {
            txt = "Hit #OBJETIVO1# opponents with a spider web.";
        }
        else if (mOE == MissionObjectivesEnum.tiempo_meta)
        {
            txt = "Get to the finish line before #OBJETIVO1#.";
        }
        else if (mOE == MissionObjectivesEnum.rebote_bumper_y_posicion)
        {
            txt = "Bounce #OBJETIVO1# with bumpers and finish #OBJETIVO2# at least.";
        }
        
        string transl = TextManager.GetText(txt);
        // Falls back to the English template when the translation comes back null or empty.
        return (string.IsNullOrEmpty(transl) || transl == string.Empty) ? txt : transl;
    }
    
    /// <summary>
    /// Returns true only when the objective's condition holds for the player bee of the finished
    /// race. A lower race_position is better, so objetive2 acts as the worst place allowed.
    /// Objectives not listed return false.
    /// </summary>
    public virtual bool EvaluateMissionComplete(MissionClass mission)
    {
        LocalInfo lInfo = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        EndRace eOR = (EndRace)GameObject.Find("EndOfRace").GetComponent(typeof(EndRace));
        BeeInfo box = eOR.getPlayerBee();
        // The same LocalInfo counter is compared for every count-based objective.
        int contadorObj = lInfo.GetContadorObjetivosMision();
        MissionObjectivesEnum mOEnum = mission.mission_objective;
        
        if (mOEnum == MissionObjectivesEnum.mata_y_posicion)
        {
            // For example, with objetive1 5 and objetive2 3, a counter of 6 in position 2 passes,
            // while the same counter in position 4 fails.
            if (contadorObj >= mission.objetive1 && box.race_position <= mission.objetive2) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.muere_y_posicion)
        {
            // Here the counter is an upper bound: it must be at most objetive1, together with the
            // position limit.
            if (contadorObj <= mission.objetive1 && box.race_position <= mission.objetive2) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.puntos_y_posicion)
        {
            if (box.item_points >= mission.objetive1 && box.race_position <= mission.objetive2) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.posicion_exacta)
        {
            // This objective needs the exact place, not a limit.
            if (box.race_position == mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.powerups_y_posicion)
        {
            if (contadorObj >= mission.objetive1 && box.race_position <= mission.objetive2) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.matar_a_devo)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.matar_a_rocky)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.matar_a_rojo)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.morados_en_bonus)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.rojos_en_bonus)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.amarillos_en_bonus)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.telarana_en_rival)
        {
            if (contadorObj >= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.tiempo_meta)
        {
            // race_time must not exceed objetive1, the same value the popup formats as mm:ss.
            if (box.race_time <= mission.objetive1) return true;
        }
        else if (mOEnum == MissionObjectivesEnum.rebote_bumper_y_posicion)
        {
            if (contadorObj >= mission.objetive1 && box.race_position <= mission.objetive2) return true;
        }
        
        return false;
    }
    
    public virtual void Main()
    {
    }
    
    /// <summary>
    /// Callback for the popup's accept button. It destroys the popup found by the name given to it
    /// when it was shown.
    /// </summary>
    internal void CloseMissionNotification()
    {
        Destroy(GameObject.Find("MissionInfoNotificationPopup"));
    }
}
