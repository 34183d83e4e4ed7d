// The start: does what Unity does when the game's first scene opens, then runs the frames.
// Usage: dotnet run --project host -- [frames]   (default 100)
// GAME_SERVER_URL points LocalInfo's `url` (the game's server) at a server of this machine, such as stubs/GameServer.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 100;
        Open(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "");
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
            Thread.Sleep((int)(Time.Step * 1000));   // frames at the pace of the clock, so that answers arrive
        }
        Console.WriteLine("ran " + Time.frameCount + " frames");
        return 0;
    }

    // The objects of the first scene that the game's code finds by name: LocalInfo (with the countries
    // list, the language, the menu sounds and the cup's standings that its prefab holds), kept across levels by its own Main, and the main menu with its music.
    public static LocalInfo Open(string serverUrl)
    {
        var go = new GameObject("LocalInfo");
        go.SetActive(false);   // its prefab's values are there before it wakes
        var info = (LocalInfo)go.AddComponent(typeof(LocalInfo));
        info.paises = (Paises)go.AddComponent(typeof(Paises));
        info.idioma = "English";
        info.sonidos_menu = new AudioClip[17];   // its menu sounds (art: blank placeholders)
        for (int i = 0; i < info.sonidos_menu.Length; i++) info.sonidos_menu[i] = (AudioClip)Resources.Load("Sounds/menu_" + i, typeof(AudioClip));
        info.usuario.level = 1;   // a new player's level (its XP bar is a share of the level's XP, none at level 0)
        info.current_cup = new BeeCupInfo[8];   // the standings of the cup in play, a place for each bee of a race
        for (int i = 0; i < info.current_cup.Length; i++) info.current_cup[i] = new BeeCupInfo();
        info.url = serverUrl;
        go.SetActive(true);
        var menu = new GameObject("Menu Principal");
        menu.AddComponent(typeof(AudioSource));
        menu.AddComponent(typeof(MainMenu));
        return info;
    }
}
