using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

// Starts the game as the host does, each time on a fresh device (its own data folder), and the
// game's server stand-in on a free loopback port with the answers that a test gives it.
public static class Play
{
    // The names of the Java plug-in calls made so far.
    public static List<string> JavaCalls => AndroidJavaObject.Calls.Select(c => c.name).ToList();

    public static string NewFolder()
    {
        // A GUID gives each start its own folder, a device with no earlier data.
        string dir = Path.Combine(Path.GetTempPath(), "jetbee-test-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static LocalInfo Start(string serverUrl = "", string device = null)
    {
        Engine.Reset();
        // A test can pass a folder again to start a second time on the same device.
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", device ?? NewFolder());
        LocalInfo info = Program.Open(serverUrl);
        // One frame runs so the game's first setup takes place before the test goes on.
        Engine.Step();
        return info;
    }

    // Runs frames until the condition holds (the server answers on another thread), at most ~10 s.
    public static bool RunUntil(Func<bool> condition)
    {
        // At most 1000 frames with 10 ms sleeps, about 10 s. The condition is checked once more
        // after the loop, so a condition met on the last frame still counts.
        for (int i = 0; i < 1000 && !condition(); i++)
        {
            Engine.Step();
            System.Threading.Thread.Sleep(10);
        }
        return condition();
    }

    public static string Server(string dataFolder)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GameServer.Start(port, dataFolder);
        return "http://127.0.0.1:" + port + "/";
    }

    // A part of the scene under its parent, with a renderer as the game's sprites have.
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(MeshRenderer));
        if (parent != null) go.transform.parent = parent.transform;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // A button at a path under its parent (or a new object of the scene), its Button naming the ButtonCallback that it clicks.
    public static GameObject Button(GameObject parent, string path, Type callback)
    {
        GameObject go = parent != null ? Prefabs.Part(parent, path, typeof(Button), callback) : new GameObject(path, typeof(MeshRenderer), typeof(Button), callback);
        // The Button names its callback by the callback type's name.
        go.GetComponent<Button>().accion = callback.Name;
        return go;
    }

    // The open popup's button that shows the label (in the player's language), pressed.
    public static void Choose(GameObject popup, string label) => Press(popup.GetComponentsInChildren(typeof(NotificationPopupButton))
        .Select(b => b.gameObject).First(b => b.transform.Find("btn_label").renderer.material.mainTexture.name.StartsWith(label)));

    // A button pressed and let go as the player's finger does, once its cool-down has passed.
    public static void Press(GameObject button)
    {
        // Frames run before the press so its cool-down has passed, and after it so the click's
        // effects take place.
        Engine.Run(50);
        var b = button.GetComponent<Button>();
        b.apretar();
        b.soltar(true);
        Engine.Run(50);
    }
}
