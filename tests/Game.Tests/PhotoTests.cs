using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The photo: the menu opened, the frames from the server, the camera plug-in's Java calls and the wallpaper plug-in.
[Collection("Game")]
public class PhotoTests : IDisposable
{
    /// <summary>
    /// The Java classes whose calls are recorded and answered as "Class.method".
    /// </summary>
    const string Camera_ = "com.weldator.MutantPhoto.MutantPhoto";
    const string Wallpaper = "com.weldator.MutantWallpaper.MutantWallpaper";
    const string Weibo = "com.weldator.unityplugins.weibo.MutantWeibo";

    /// <summary>
    /// The Java answers and calls are shared static state. Tests in the same xUnit collection run
    /// one at a time, and each starts with none recorded.
    /// </summary>
    public PhotoTests()
    {
        AndroidJavaObject.Answers.Clear();
        AndroidJavaObject.Calls.Clear();
        FacebookUnityPlugin.setUnbusy();
    }

    public void Dispose()
    {
        AndroidJavaObject.Answers.Clear();
        FacebookUnityPlugin.setUnbusy();
    }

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
        // With exit set, the back button leaves the photo scene for the main menu.
        back.GetComponent<MenuPhotoBack>().exit = true;
        Play.Press(back);
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.Equal(TiposPantallas.MenuPrincipal, info.getDestiniLoad());
        Assert.True(info.bOpenWelcomeMenu);
    }

    // The main menu's photo button pressed: TakePhoto loads behind the loading screen, and once it is loaded the level's scene
    // content is made: its camera, the header and take_photo with its buttons (the share button among them), its frame, panel,
    // viewer and the snapshot's viewer and frame.
    static GameObject TakePhoto(LocalInfo info)
    {
        info.bloqueo_nivel = new[] { new Bloqueo { name = "photo", nivel = 4 } };   // as the scene's LocalInfo holds it
        info.usuario.level = 4;
        Prefabs.NotificationPopup();
        Prefabs.LoadingScreen();
        Resources.Prefab("NewAlert");   // the badge on the button until the first visit
        new GameObject("MenuCamera", typeof(Camera)) { tag = "MainCamera" }.AddComponent<CamaraMenu>();
        Play.Press(Play.Button(GameObject.Find("Menu Principal"), "bt_photo", typeof(MainMenuPhoto)));
        Assert.True(Play.RunUntil(() => Application.loadedLevelName == "TakePhoto"));
        // The level's own content is made only once TakePhoto is the loaded level.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.AddComponent<CameraMenuPhoto>();
        new GameObject("header", typeof(MeshRenderer));
        var take = new GameObject("take_photo");
        foreach (string part in new[] { "botones/bt_facebook", "botones/bt_Mail", "botones/bt_twitter", "frame", "panel", "visor", "snap/visor", "snap/frame" })
            Prefabs.Part(take, part);
        Play.Button(take, "botones/bt_share", typeof(ShareContent)).GetComponent<ShareContent>().origen = OrigenPost.CameraPhoto;
        take.AddComponent<PhotoFrames>();
        // A tiny render texture is enough for the photo to be drawn into.
        take.AddComponent<MenuPhoto>().photo_texture = new RenderTexture { width = 8, height = 8 };
        return take;
    }

    // The camera plug-in's answer to the photo taken (saved where the game asked), while the loading screen still fades out behind
    // the camera; then the photo is framed: the snapshot shows it reflected in its frame, and the viewer shows the picture made.
    static MenuPhoto Snap(GameObject take, string photoPath)
    {
        // The photo file must exist where the game asked before PhotoSeted tells it to read that
        // file.
        File.WriteAllBytes(photoPath, new Texture2D(4, 4).EncodeToPNG());
        // The curtain is still shown but the loading sprite is gone: the answer arrives mid
        // fade-out.
        Assert.True(Play.RunUntil(() => GameObject.Find("LoadingScreen/Cortinilla") && !GameObject.Find("LoadingScreen/loading")));
        take.SendMessage("PhotoSeted", "reflect#0.5");
        var photo = take.GetComponent<MenuPhoto>();
        Assert.True(Play.RunUntil(() => photo.last_pick != null));
        Assert.NotNull(take.transform.Find("snap/frame").renderer.material.mainTexture);
        // The reflect option shows as a negative y scale on the snapshot's viewer.
        Assert.True(take.transform.Find("snap/visor").localScale.y < 0);
        Assert.Same(photo.last_pick, take.transform.Find("visor").renderer.material.mainTexture);
        Assert.True(take.transform.Find("botones").gameObject.activeSelf);
        Assert.True(Play.RunUntil(() => !GameObject.Find("LoadingScreen")));
        return photo;
    }

    [Fact]
    public void The_photo_taken_in_TakePhoto_with_the_servers_new_frame_is_framed_and_not_saved_without_the_storage_permission()
    {
        // The server names the frame that the game ships (CargaInicial/photoframes) and a new one, which it serves.
        string data = Play.NewFolder();
        // frame_basic ships with the game; frame_c exists only on the server, in both sizes.
        File.WriteAllText(Path.Combine(data, "PhotoFrames.json"), "{\"end\":\"OK\",\"photoframes\":{\"Status\":\"OK\",\"frames\":[\"frame_basic\",\"frame_c\"]}}");
        byte[] png = new Texture2D(4, 4).EncodeToPNG();
        foreach (string size in new[] { "frames_512", "frames_1024" })
        {
            Directory.CreateDirectory(Path.Combine(data, "asset_bundles", "photo_frames", size));
            File.WriteAllBytes(Path.Combine(data, "asset_bundles", "photo_frames", size, "frame_c.png"), png);
        }
        LocalInfo info = Play.Start(Play.Server(data));
        info.url_download_server = info.url;   // the download server, as the player's data (URLDownloadServer) names it
        // frame_c is kept out of the shipped resources, so the game must download it.
        Resources.NotShipped("PhotoFrames/frames_512/frame_c");
        Resources.NotShipped("PhotoFrames/frames_1024/frame_c");
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        string photoPath = null;
        // The answer records the path that the game hands to the camera.
        AndroidJavaObject.Answers[Camera_ + "._ShowCamera"] = a => photoPath = (string)a[0];
        GameObject take = TakePhoto(info);

        // The new frame is not on the device: the game offers to download it, the player accepts, then the camera shows.
        GameObject popup = null;
        Assert.True(Play.RunUntil(() => (popup = GameObject.Find("NotificationPopup")) != null));
        Play.Press((GameObject)popup.GetComponent<NotificationPopup>().current_buttons[0]);
        Assert.True(Play.RunUntil(() => photoPath != null));
        Assert.Null(take.transform.Find("botones/bt_twitter"));   // the share buttons of the other networks are taken out at Awake
        Assert.Equal(Application.persistentDataPath + "/media.png", photoPath);
        // The new frame list is saved on the device.
        Assert.Contains("frame_c", File.ReadAllText(Path.Combine(Application.persistentDataPath, "JB_PhotoFrames.json")));
        Assert.Equal(new object[] { "frame_basic", "frame_c" }, take.GetComponent<PhotoFrames>().photo_frames.ToBuiltin(typeof(object)));
        Assert.Equal(png, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "asset_bundles", "photo_frames", "frames_1024", "frame_c.png")));
        Assert.DoesNotContain(Camera_ + "._SetFrame", Play.JavaCalls);   // after a download the camera gets no frame until one is picked

        // The player picks the next frame (the downloaded one) on the camera screen, then takes the photo.
        take.SendMessage("changeFrame", "1");
        Assert.True(Play.RunUntil(() => Play.JavaCalls.Contains(Camera_ + "._SetFrame")));
        // Exactly one frame is sent to the camera, and it carries the downloaded PNG's bytes.
        Assert.Equal(png, (byte[])AndroidJavaObject.Calls.Single(c => c.name == Camera_ + "._SetFrame").args[0]);
        Snap(take, photoPath);
        Assert.Contains(Camera_ + "._Liberate", Play.JavaCalls);

        // Saving it to the gallery asks the wallpaper plug-in, which has no permission: nothing is saved, the player is told.
        Assert.True(Play.RunUntil(() => GameObject.Find("NotPermisionsNotificationPopup")));
        Assert.Contains(Wallpaper + ".havePermisions", Play.JavaCalls);
        Assert.DoesNotContain(Wallpaper + ".saveImage", Play.JavaCalls);
    }

    [Fact]
    public void The_photo_taken_in_TakePhoto_is_saved_with_the_storage_permission_and_shared_after_the_Facebook_sign_in()
    {
        LocalInfo info = Play.Start(Play.Server(Play.NewFolder()));
        Assert.True(Play.RunUntil(() => info.there_is_internet));

        // The player signs in with Facebook on the main menu: the Java side signs the player in, then reports no friends.
        Play.Press(Play.Button(null, "bt_login_fb", typeof(LoginFacebook)));
        // Answered before the user info arrives, so the sign-in finds a valid session.
        AndroidJavaObject.Answers[Weibo + ".isSessionValid"] = a => true;
        FacebookUnityPlugin.Instance().setUserInfo("{\"id\":\"900\",\"screen_name\":\"Maya\"}");
        Assert.True(Play.RunUntil(() => Play.JavaCalls.Contains(Weibo + ".requestUserFriends")));
        AndroidJavaObject.Answers[Weibo + ".getFriends"] = a => new AndroidJavaObject("FriendList");
        FacebookUnityPlugin.Instance().setFriends("");
        Assert.True(Play.RunUntil(() => !FacebookUnityPlugin.isBussy()));

        // The wallpaper plug-in has the storage permission and saves the picture in the gallery.
        string photoPath = null;
        byte[] saved = null;
        AndroidJavaObject.Answers[Camera_ + "._ShowCamera"] = a => photoPath = (string)a[0];
        AndroidJavaObject.Answers[Wallpaper + ".havePermisions"] = a => true;
        // The path returned here is the one the share button passes on below.
        AndroidJavaObject.Answers[Wallpaper + ".saveImage"] = a => { saved = (byte[])a[0]; return "/sdcard/Pictures/JetBee/photo.png"; };
        GameObject take = TakePhoto(info);
        Assert.True(Play.RunUntil(() => photoPath != null));
        MenuPhoto photo = Snap(take, photoPath);
        // The gallery receives the framed picture's PNG, not the raw photo file.
        Assert.Equal(photo.last_pick.EncodeToPNG(), saved);
        Assert.Null(GameObject.Find("NotPermisionsNotificationPopup"));

        // Shared: the share button hands the saved picture to the Facebook plug-in.
        Play.Press(take.transform.Find("botones/bt_share").gameObject);
        Assert.Equal("/sdcard/Pictures/JetBee/photo.png", AndroidJavaObject.Calls.Single(c => c.name == Weibo + "._ShareImage").args[0]);
    }
}
