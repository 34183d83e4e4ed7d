using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Analytics (Flurry), video recording (Kamcord) and more games: Java plug-ins and SDKs that record the calls.
[Collection("Engine")]
public class ServicesTests
{
    static GameObject ButtonFor(string name, Type callback)
    {
        var go = new GameObject(name, typeof(MeshRenderer), typeof(Button));
        ((Button)go.GetComponent(typeof(Button))).accion = callback.Name;
        go.AddComponent(callback);
        return go;
    }

    // The menu sounds that the scene gives LocalInfo.
    static void Sounds(LocalInfo info)
    {
        info.sonidos_menu = Enumerable.Range(0, 20).Select(_ => (AudioClip)Resources.Load("sound", typeof(AudioClip))).ToArray();
    }

    [Fact]
    public void A_start_opens_a_Flurry_session_and_the_first_button_of_the_day_is_reported()
    {
        AndroidJavaObject.Calls.Clear();
        LocalInfo info = Play.Start();
        Assert.Contains("com.flurry.android.FlurryAgent.onStartSession", Play.JavaCalls);
        Assert.Contains("com.weldator.jetbee.Launcher.launcher", Play.JavaCalls);

        Sounds(info);
        new GameObject("bee_flying", typeof(AnimacionSheet));
        GameObject play = ButtonFor("Play", typeof(MainMenuPlay));
        info.num_ejecuciones_date = 1;
        Engine.Run(2);
        AndroidJavaObject.Calls.Clear();
        Play.Press(play);
        Assert.Equal(new[] { "new java.util.HashMap", "new java.lang.String", "new java.lang.String", "JNI.CallObjectMethod",
            "com.flurry.android.FlurryAgent.logEvent" }, Play.JavaCalls);
        Assert.True(info.FirstButtonPressed);

        AndroidJavaObject.Calls.Clear();
        Play.Press(play);
        Assert.DoesNotContain("com.flurry.android.FlurryAgent.logEvent", Play.JavaCalls);
    }

    [Fact]
    public void More_games_opens_the_studios_page_through_the_launcher()
    {
        LocalInfo info = Play.Start();
        Sounds(info);
        info.usuario.unlockAll = true;
        GameObject more = ButtonFor("MoreGames", typeof(MoreGames));
        Engine.Run(2);
        AndroidJavaObject.Calls.Clear();
        Play.Press(more);
        Assert.Equal(new[] { "new com.weldator.jetbee.Launcher", "com.weldator.jetbee.Launcher.launcher", "new launcher",
            "launcher._OpenWebPage" }, Play.JavaCalls);
        Assert.True(info.usuario.tiempoAccSinEntrarMoreGames > 0);
    }

    [Fact]
    public void The_record_button_records_nothing_without_its_fade_curtain()
    {
        var console = new System.IO.StringWriter();
        System.IO.TextWriter stdout = Console.Out;
        LocalInfo info = Play.Start();
        Sounds(info);
        new GameObject("CamaraHome", typeof(Camera), typeof(AudioSource)) { tag = "MainCamera" };
        var edit = new GameObject("Edit");
        new GameObject("Exit");
        new GameObject("home_score");
        var bar = new GameObject("Barra");
        var window = new GameObject("KamcordWindow");
        window.transform.parent = bar.transform;
        window.SetActive(false);
        GameObject record = ButtonFor("Kamcord", typeof(KamcordButton));
        record.transform.parent = bar.transform;
        new GameObject("Text").transform.parent = record.transform;
        Console.SetOut(console);
        try { Engine.Run(2); } finally { Console.SetOut(stdout); }
        Assert.Contains("The Object you want to instantiate is null", console.ToString());
        Assert.Contains("KamcordButton.Start", console.ToString());
        AndroidJavaObject.Calls.Clear();
        Play.Press(record);
        Assert.DoesNotContain("com.flurry.android.FlurryAgent.logEvent", Play.JavaCalls);
        Assert.False(window.activeSelf);
        Assert.True(edit.activeSelf);
    }
}
