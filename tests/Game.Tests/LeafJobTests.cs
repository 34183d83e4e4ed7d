using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs that the files with no game dependency carry out, run by the engine stand-in.
public class LeafJobTests : IDisposable
{
    public LeafJobTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        // Cleared so a later test does not read language files from this test's temporary folder.
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
        Input.touches = new Touch[0];
        // Three entries per array, one for each mouse button index.
        Input.mouseButton = new bool[3];
        Input.mouseButtonDown = new bool[3];
    }

    [Fact]
    public void TextManager_reads_a_language_file_and_translates()
    {
        string root = Path.Combine(Path.GetTempPath(), "jetbee-lang-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(root, "Languages"));
        foreach (string other in new[] { "Chinese", "French", "Italian", "Spanish" })
            File.WriteAllText(Path.Combine(root, "Languages", other + ".txt"), "");
        // The second entry holds a backslash and an n as text, which the manager has to turn into
        // a real newline; the third has an empty translation.
        File.WriteAllText(Path.Combine(root, "Languages", "English.txt"),
            "msgid \"PLAY\"\nmsgstr \"Play now\"\nmsgid \"TWO\"\nmsgstr \"one\\ntwo\"\nmsgid \"EMPTY\"\nmsgstr \"\"\n");
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", root);

        Assert.True(TextManager.LoadLanguage("English"));
        Assert.Equal("Play now", TextManager.GetText("PLAY"));
        Assert.Equal("one\ntwo", TextManager.GetText("TWO"));
        // An empty translation falls back to the key itself, while an unknown key gives null.
        Assert.Equal("EMPTY", TextManager.GetText("EMPTY"));
        Assert.Null(TextManager.GetText("MISSING"));
        Assert.False(TextManager.LoadLanguage("Klingon"));
        Assert.False(TextManager.LoadLanguage(null));
        // A failed load leaves no language in place, so a key that was translated before now gives
        // null.
        Assert.Null(TextManager.GetText("PLAY"));
    }

    [Fact]
    public void HSBColor_round_trips_through_Color()
    {
        var orange = new Color(1f, 0.5f, 0.25f, 0.8f);
        HSBColor hsb = HSBColor.FromColor(orange);
        // Worked example: max 1, min 0.25, spread 0.75, so saturation is 0.75/1 and brightness 1;
        // red is the max, so hue is 60 × (0.5 − 0.25) / 0.75 = 20 degrees, stored as a fraction of
        // 360.
        Assert.Equal(20f / 360f, hsb.h, 4);
        Assert.Equal(0.75f, hsb.s, 4);
        Assert.Equal(1f, hsb.b, 4);
        Color back = hsb.ToColor();
        Assert.Equal(orange.r, back.r, 4);
        Assert.Equal(orange.g, back.g, 4);
        Assert.Equal(orange.b, back.b, 4);
        Assert.Equal(orange.a, back.a, 4);
        // Black has brightness 0, the case where saturation would divide by zero.
        Assert.Equal(0f, HSBColor.FromColor(Color.black).b);
    }

    [Fact]
    public void StoreKitUnity_lists_the_products_and_answers_unpaid()
    {
        StoreKitUnity.InitPlugin();
        Assert.Equal(StoreKitUnity.storeKitState.Initializated, StoreKitUnity.storeState);
        StoreKitUnity.Product p = StoreKitUnity.GetProductOfThisId("com.melvifen.jetbee.inapp.016");
        Assert.Equal("2 CNY", p.price);
        Assert.Equal(2f, p.productValue);
        // An unknown id gives a product whose id is "noID" instead of null.
        Assert.Equal("noID", StoreKitUnity.GetProductOfThisId("nothing").id);

        StoreKitUnity.purchaseProduct("com.melvifen.jetbee.inapp.016", 1);
        // A purchase does not leave the store waiting, and the transaction is not reported as
        // paid.
        Assert.False(StoreKitUnity.WaitingForPurchase());
        Assert.False(StoreKitUnity.isOKTransaction());

        StoreKitUnity.failedTransaction(1);
        Assert.True(StoreKitUnity.ShowFailedTransaction());
    }

    [Fact]
    public void Joystick_follows_the_finger_within_its_radius()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var joystick = new GameObject("joystick");
        new GameObject("joystick_stick").transform.parent = joystick.transform;
        var controller = (JoystickController)joystick.AddComponent(typeof(JoystickController));
        Engine.Step();
        // With no touch yet, the stick reads zero.
        Assert.Equal(0f, controller.GetJoystickInput().x);

        // A finger up and to the right of the stick: it is mapped, and the stick moves to its edge.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(440f, 300f) } };
        // The touch lies beyond the stick's radius, so the stick is clamped to its edge and the
        // vertical input saturates at 1.
        Engine.Run(60);
        Vector2 input = controller.GetJoystickInput();
        Assert.InRange(input.x, 0.2f, 0.5f);
        Assert.Equal(1f, input.y);
        Assert.True(joystick.transform.Find("joystick_stick").localPosition.magnitude <= controller.joy_max_radius + 0.001f);

        // Released: the stick goes back to the middle.
        Input.touches = new Touch[0];
        Engine.Run(60);
        Assert.Equal(0f, controller.GetJoystickInput().x, 3);
    }

    [Fact]
    public void Flipper_drops_its_drive_while_the_player_pushes()
    {
        var hinge = new GameObject("flipper", typeof(ConfigurableJoint));
        var joint = hinge.GetComponent<ConfigurableJoint>();
        joint.angularXDrive = new JointDrive { mode = JointDriveMode.Position };
        var paddle = new GameObject("paddle", typeof(FlipperController));
        paddle.transform.parent = hinge.transform;
        Engine.Step();
        var player = new GameObject("Player", typeof(BoxCollider)) { tag = "Player" };
        var hit = new Collision { collider = player.GetComponent<BoxCollider>() };

        paddle.SendMessage("OnCollisionEnter", hit);
        // A Player hit turns the hinge's drive off, and leaving restores the position drive.
        Assert.Equal(JointDriveMode.None, joint.angularXDrive.mode);
        paddle.SendMessage("OnCollisionExit", hit);
        Assert.Equal(JointDriveMode.Position, joint.angularXDrive.mode);
    }

    [Fact]
    public void MutantTime_measures_the_frame_and_survives_a_level_load()
    {
        // Before any frame has run, dt is zero.
        Assert.Equal(0f, MutantTime.dt());
        Engine.Run(3);
        Assert.Equal(Time.Step, MutantTime.dt(), 4);
        Application.LoadLevelAsync("Home");
        Engine.Step();
        // The timer object is still found after the level load.
        Assert.NotNull(GameObject.Find("MutantTimer"));
    }

    [Fact]
    public void Puntuacion_counts_up_to_the_score_it_is_given()
    {
        var score = (Puntuacion)new GameObject("Puntos").AddComponent(typeof(Puntuacion));
        Engine.Step();
        score.SumarPuntuacion(50);
        Assert.Equal(50, score.ObtenerPuntuacion());
        Engine.Step();
        // The score itself is set at once, but the shown value climbs over frames: part of the way
        // after one step, all of it after twenty more.
        Assert.InRange(score.ObtenerVisualPuntuacion(), 1f, 49f);
        Engine.Run(20);
        Assert.Equal(50f, score.ObtenerVisualPuntuacion());
    }

    [Fact]
    public void DownloadingBar_cycles_its_dots()
    {
        var bar = new GameObject("bar");
        var label = new GameObject("Downloading ...", typeof(TextMesh));
        label.transform.parent = bar.transform;
        label.GetComponent<TextMesh>().text = "Downloading";
        bar.AddComponent(typeof(DownloadingBar));
        Engine.Step();
        Assert.Equal("Downloading.", label.GetComponent<TextMesh>().text);
        // Each 38 frames add a dot; after three dots it goes back to one.
        Engine.Run(38);
        Assert.Equal("Downloading..", label.GetComponent<TextMesh>().text);
        Engine.Run(38);
        Assert.Equal("Downloading...", label.GetComponent<TextMesh>().text);
        Engine.Run(38);
        Assert.Equal("Downloading.", label.GetComponent<TextMesh>().text);
    }
}
