// The start: does what Unity does when the game's first scene opens, then runs the frames.
// Usage: dotnet run --project host -- [frames]   (default 100)
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 100;
        var menu = new GameObject("Menu Principal");
        menu.AddComponent(typeof(AudioSource));
        Engine.Run(frames);
        Console.WriteLine("ran " + Time.frameCount + " frames");
        return 0;
    }
}
