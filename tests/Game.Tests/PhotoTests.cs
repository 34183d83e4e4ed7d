using System;
using System.IO;
using System.Linq;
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

    public void Dispose() => AndroidJavaObject.Answers.Clear();

    [Fact]
    public void The_photo_button_opens_the_photo_scene_and_its_back_button_leaves_it()
    {
        LocalInfo info = Play.Start();
        info.bloqueo_nivel = new[] { new Bloqueo { name = "photo", nivel = 4 } };   // as the scene's LocalInfo holds it
        info.usuario.level = 4;
        GameObject menu = GameObject.Find("Menu Principal");
        Play.Press(Play.Button(menu, "bt_photo", typeof(MainMenuPhoto)));
        Assert.Equal("TakePhoto", info.level_should_load);
        Assert.Equal(TiposPantallas.MenuPrincipalPhoto, info.getDestiniLoad());

        GameObject back = Play.Button(menu, "bt_back_photo", typeof(MenuPhotoBack));
        back.GetComponent<MenuPhotoBack>().exit = true;
        Play.Press(back);
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.Equal(TiposPantallas.MenuPrincipal, info.getDestiniLoad());
        Assert.True(info.bOpenWelcomeMenu);
    }

    [Fact]
    public void The_photo_menu_downloads_the_servers_new_frame_shows_the_camera_and_frames_the_photo_taken()
    {
        // The server names the frame that the game ships (CargaInicial/photoframes) and a new one, which it serves.
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "PhotoFrames.json"), "{\"end\":\"OK\",\"photoframes\":{\"Status\":\"OK\",\"frames\":[\"frame_basic\",\"frame_c\"]}}");
        byte[] png = new Texture2D(4, 4).EncodeToPNG();
        foreach (string size in new[] { "frames_512", "frames_1024" })
        {
            Directory.CreateDirectory(Path.Combine(data, "asset_bundles", "photo_frames", size));
            File.WriteAllBytes(Path.Combine(data, "asset_bundles", "photo_frames", size, "frame_c.png"), png);
        }
        LocalInfo info = Play.Start(Play.Server(data));
        info.url_download_server = info.url;   // the download server, as the player's data (URLDownloadServer) names it
        Resources.NotShipped("PhotoFrames/frames_512/frame_c");
        Resources.NotShipped("PhotoFrames/frames_1024/frame_c");
        Prefabs.NotificationPopup();
        Prefabs.LoadingScreen();
        Assert.True(Play.RunUntil(() => info.there_is_internet));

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

        // The new frame is not on the device: the game offers to download it, the player accepts, then the camera shows.
        GameObject popup = null;
        Assert.True(Play.RunUntil(() => (popup = GameObject.Find("NotificationPopup")) != null));
        Play.Press((GameObject)popup.GetComponent<NotificationPopup>().current_buttons[0]);
        Assert.True(Play.RunUntil(() => photoPath != null));
        Engine.Run(3);
        Assert.Null(take.transform.Find("botones/bt_twitter"));   // the share buttons are taken out at Awake
        Assert.NotNull(take.transform.Find("botones/bt_back"));
        Assert.Equal(Application.persistentDataPath + "/media.png", photoPath);
        Assert.Equal(new object[] { "frame_basic", "frame_c" }, take.GetComponent<PhotoFrames>().photo_frames.ToBuiltin(typeof(object)));
        Assert.Contains("frame_c", File.ReadAllText(Path.Combine(Application.persistentDataPath, "JB_PhotoFrames.json")));
        Assert.Equal(png, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "asset_bundles", "photo_frames", "frames_1024", "frame_c.png")));
        Assert.DoesNotContain(Camera_ + "._SetFrame", Play.JavaCalls);   // after a download the camera gets no frame until one is picked

        // The player picks the next frame (the downloaded one) on the camera screen, then takes the photo.
        take.SendMessage("changeFrame", "1");
        Assert.True(Play.RunUntil(() => Play.JavaCalls.Contains(Camera_ + "._SetFrame")));
        Assert.Equal(png, (byte[])AndroidJavaObject.Calls.Single(c => c.name == Camera_ + "._SetFrame").args[0]);
        File.WriteAllBytes(photoPath, png);
        take.SendMessage("PhotoSeted", "reflect#0.5");
        Engine.Run(3);
        Assert.True(Play.RunUntil(() => photo.last_pick != null));
        Assert.NotNull(snap.transform.Find("frame").renderer.material.mainTexture);
        Assert.True(snap.transform.Find("visor").localScale.y < 0);
        Assert.Same(photo.last_pick, take.transform.Find("visor").renderer.material.mainTexture);
        Assert.True(botones.activeSelf);
        Assert.True((DateTime.Now - info.photo_coldown).TotalMinutes < 1);

        // Saving it to the gallery asks the wallpaper plug-in, which has no permission: nothing is saved, the player is told.
        Engine.Run(3);
        Assert.Contains(Wallpaper + ".havePermisions", Play.JavaCalls);
        Assert.DoesNotContain(Wallpaper + ".saveImage", Play.JavaCalls);
        Assert.NotNull(GameObject.Find("NotPermisionsNotificationPopup"));
    }
}
