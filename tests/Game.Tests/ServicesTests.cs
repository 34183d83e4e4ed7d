using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Analytics (Flurry), video recording (Kamcord) and more games: Java plug-ins and SDKs that record the calls.
[Collection("Engine")]
public class ServicesTests
{
    [Fact]
    public void A_start_opens_a_Flurry_session_and_the_first_button_of_the_day_is_reported()
    {
        AndroidJavaObject.Calls.Clear();
        LocalInfo info = Play.Start();
        Assert.Contains("com.flurry.android.FlurryAgent.onStartSession", Play.JavaCalls);
        Assert.Contains("com.weldator.jetbee.Launcher.launcher", Play.JavaCalls);

        new GameObject("bee_flying", typeof(MeshRenderer), typeof(AnimacionSheet));
        GameObject play = Play.Button(null, "Play", typeof(MainMenuPlay));
        info.num_ejecuciones_date = 1;
        Engine.Run(2);
        AndroidJavaObject.Calls.Clear();
        Play.Press(play);
        Assert.Equal(new[] { "new java.util.HashMap", "new java.lang.String", "new java.lang.String", "JNI.CallObjectMethod",
            "com.flurry.android.FlurryAgent.logEvent" }, Play.JavaCalls);
        Assert.Equal(new object[] { "button", "Play" }, AndroidJavaObject.Calls.Skip(1).Take(2).Select(c => c.args[0]));
        Assert.Equal("First button pressed", AndroidJavaObject.Calls[4].args[0]);
        Assert.True(info.FirstButtonPressed);

        AndroidJavaObject.Calls.Clear();
        Play.Press(play);
        Assert.DoesNotContain("com.flurry.android.FlurryAgent.logEvent", Play.JavaCalls);
    }

    [Fact]
    public void More_games_opens_the_studios_page_through_the_launcher()
    {
        LocalInfo info = Play.Start();
        info.usuario.unlockAll = true;
        GameObject more = Play.Button(null, "MoreGames", typeof(MoreGames));
        Engine.Run(2);
        AndroidJavaObject.Calls.Clear();
        Play.Press(more);
        Assert.Equal(new[] { "new com.weldator.jetbee.Launcher", "com.weldator.jetbee.Launcher.launcher", "new launcher",
            "launcher._OpenWebPage" }, Play.JavaCalls);
        Assert.Equal(new object[] { "http://studio.example" }, AndroidJavaObject.Calls[3].args);
        Assert.True(info.usuario.tiempoAccSinEntrarMoreGames > 0);
    }

    [Fact]
    public void The_record_button_fades_the_home_into_recording_with_its_window_open()
    {
        Play.Start();
        Prefabs.Curtain();
        // The home's camera, its edit and exit buttons and score, and the bar with the record button and its window.
        new GameObject("CamaraHome", typeof(Camera), typeof(AudioSource)) { tag = "MainCamera" };
        var edit = new GameObject("Edit");
        new GameObject("Exit");
        var score = new GameObject("home_score");
        var bar = new GameObject("Barra");
        GameObject window = Play.Child(bar, "KamcordWindow");
        window.SetActive(false);
        GameObject record = Play.Button(bar, "Kamcord", typeof(KamcordButton));
        Play.Child(record, "Text");
        Engine.Run(2);
        AndroidJavaObject.Calls.Clear();

        // Kamcord records nothing here (nobody is signed in), but the game goes into recording all the same.
        Play.Press(record);
        Assert.Equal(new object[] { "Kamcord Record Button Pressed" },
            AndroidJavaObject.Calls.Single(c => c.name == "com.flurry.android.FlurryAgent.logEvent").args);
        Assert.True(window.activeSelf);
        Assert.False(edit.activeSelf);
        Assert.False(score.activeSelf);
    }
}
