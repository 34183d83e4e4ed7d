using System;
using System.IO;
using UnityEngine;
using Xunit;

// The photo: the menu opened, the frames from the server, the camera plug-in's Java calls and the wallpaper plug-in.
[Collection("Game")]
public class PhotoTests : IDisposable
{
    const string Camera_ = "com.weldator.MutantPhoto.MutantPhoto";
    const string Wallpaper = "com.weldator.MutantWallpaper.MutantWallpaper";

    public PhotoTests()
    {
        AndroidJavaObject.Answers.Clear();
        AndroidJavaObject.Calls.Clear();
    }

    public void Dispose()
    {
        AndroidJavaObject.Answers.Clear();
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
    }

    static LocalInfo Open(string serverUrl = "")
    {
        LocalInfo info = Play.Start(serverUrl);
        info.sonidos_menu = new AudioClip[30];
        for (int i = 0; i < 30; i++) info.sonidos_menu[i] = (AudioClip)Resources.Load("sound" + i, typeof(AudioClip));
        return info;
    }

    static GameObject MakeButton(GameObject parent, string name, Type callback)
    {
        GameObject go = Play.Child(parent, name);
        go.AddComponent<Button>().accion = callback.Name;
        go.AddComponent(callback);
        return go;
    }

    [Fact]
    public void The_photo_button_opens_the_photo_scene_and_its_back_button_leaves_it()
    {
        LocalInfo info = Open();
        info.bloqueo_nivel = new[] { new Bloqueo { name = "photo", nivel = 4 } };   // as the scene's LocalInfo holds it
        info.usuario.level = 4;
        GameObject menu = GameObject.Find("Menu Principal");
        Play.Press(MakeButton(menu, "bt_photo", typeof(MainMenuPhoto)));
        Assert.Equal("TakePhoto", info.level_should_load);
        Assert.Equal(TiposPantallas.MenuPrincipalPhoto, info.getDestiniLoad());

        GameObject back = MakeButton(menu, "bt_back_photo", typeof(MenuPhotoBack));
        back.GetComponent<MenuPhotoBack>().exit = true;
        Play.Press(back);
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.Equal(TiposPantallas.MenuPrincipal, info.getDestiniLoad());
        Assert.True(info.bOpenWelcomeMenu);
    }

    [Fact]
    public void The_photo_menu_loads_the_servers_frames_shows_the_camera_and_frames_the_photo_taken()
    {
        // The game ships its default frames; the server names one of them and one downloaded before.
        string resources = Play.NewFolder(), shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string file in Directory.Exists(shipped) ? Directory.GetFiles(shipped, "*", SearchOption.AllDirectories) : new string[0])
        {
            string to = Path.Combine(resources, Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        Directory.CreateDirectory(Path.Combine(resources, "CargaInicial"));
        File.WriteAllText(Path.Combine(resources, "CargaInicial", "photoframes.json"), "{\"photoframes\":{\"frames\":[\"frame_a\",\"frame_b\"]},\"end\":\"OK\"}");
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", resources);
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "PhotoFrames.json"), "{\"end\":\"OK\",\"photoframes\":{\"Status\":\"OK\",\"frames\":[\"frame_b\",\"frame_c\"]}}");
        LocalInfo info = Open(Play.Server(data));
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        byte[] png = new Texture2D(4, 4).EncodeToPNG();
        foreach (string size in new[] { "frames_512", "frames_1024" })
        {
            string dir = Path.Combine(Application.persistentDataPath, "asset_bundles", "photo_frames", size);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "frame_c.png"), png);
        }

        // The camera plug-in saves the photo where the game asks it to.
        string photoPath = null;
        AndroidJavaObject.Answers[Camera_ + "._ShowCamera"] = a => photoPath = (string)a[0];

        // The TakePhoto scene.
        var cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.AddComponent<CameraMenuPhoto>();
        new GameObject("header", typeof(MeshRenderer));
        var take = new GameObject("take_photo");
        GameObject botones = Play.Child(take, "botones");
        foreach (string name in new[] { "bt_facebook", "bt_Mail", "bt_twitter", "bt_back" }) Play.Child(botones, name);
        foreach (string name in new[] { "frame", "panel", "visor" }) Play.Child(take, name);
        GameObject snap = Play.Child(take, "snap");
        Play.Child(snap, "visor");
        Play.Child(snap, "frame");
        take.AddComponent<PhotoFrames>();
        MenuPhoto photo = take.AddComponent<MenuPhoto>();
        photo.photo_texture = new RenderTexture { width = 8, height = 8 };
        Assert.True(Play.RunUntil(() => photoPath != null));
        Engine.Run(3);
        Assert.Null(take.transform.Find("botones/bt_twitter"));   // the share buttons are taken out at Awake
        Assert.NotNull(take.transform.Find("botones/bt_back"));
        Assert.Equal(Application.persistentDataPath + "/media.png", photoPath);
        Assert.Equal(new object[] { "frame_b", "frame_c" }, take.GetComponent<PhotoFrames>().photo_frames.ToBuiltin(typeof(object)));
        Assert.Contains("frame_c", File.ReadAllText(Path.Combine(Application.persistentDataPath, "JB_PhotoFrames.json")));
        Assert.Single(Play.JavaCalls.FindAll(c => c == Camera_ + "._SetFrame"));

        // The player picks the next frame on the camera screen, then takes the photo.
        take.SendMessage("changeFrame", "1");
        Engine.Run(3);
        Assert.Equal(2, Play.JavaCalls.FindAll(c => c == Camera_ + "._SetFrame").Count);
        File.WriteAllBytes(photoPath, png);
        take.SendMessage("PhotoSeted", "reflect#0.5");
        Engine.Run(3);
        Assert.True(Play.RunUntil(() => photo.last_pick != null));
        Assert.Equal("frame_c", snap.transform.Find("frame").renderer.material.mainTexture.name);
        Assert.True(snap.transform.Find("visor").localScale.y < 0);
        Assert.Same(photo.last_pick, take.transform.Find("visor").renderer.material.mainTexture);
        Assert.True(botones.activeSelf);
        Assert.True((DateTime.Now - info.photo_coldown).TotalMinutes < 1);

        // Saving it to the gallery asks the wallpaper plug-in, which has no permission: nothing is saved.
        Engine.Run(3);
        Assert.Contains(Wallpaper + ".havePermisions", Play.JavaCalls);
        Assert.DoesNotContain(Wallpaper + ".saveImage", Play.JavaCalls);
    }
}
