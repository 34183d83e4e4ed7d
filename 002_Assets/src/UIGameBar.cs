/*
 * Updates the in-game HUD each frame: an energy bar whose textures and fill follow the player's
 * energy, a six-digit scoreboard, and an on-screen joystick for one control setting. Start caches
 * the children, player, camera script and score component that Update's three steps read. Player
 * and local info are searched again while missing.
 */
using System;
using UnityEngine;

[Serializable]
public class UIGameBar : MonoBehaviour
{
    public Texture2D[] energy_bar_tex;
    private LocalInfo info;
    private GameObject energy_bar;
    private GameObject bar_bg;
    private Player player;
    private Camara game_camara;
    private Puntuacion puntos;
    private GameObject scoreboard;
    public Material[] digitos;
    private GameObject joystick;
    public int energy_levels = 4;

    public virtual void Start()
    {
        bar_bg = transform.FindChild("UIBackground").gameObject;
        energy_bar = transform.FindChild("EnergyBar").gameObject;
        if ((bool) GameObject.FindWithTag("Player"))
            player = (Player) GameObject.FindWithTag("Player").GetComponent(typeof (Player));
        game_camara = Camera.main.GetComponent("Camara") as Camara;
        puntos = (Puntuacion) gameObject.GetComponent("Puntuacion");
        scoreboard = transform.FindChild("Scoreboard").gameObject;
    }

    public virtual void Update()
    {
        UpdateEnergyBar();
        UpdatePuntuacion();
        UpdateJoystick();
    }
    
	public virtual void UpdateEnergyBar()
    {
        Texture2D texture2D1 = null;
        Texture2D texture2D2 = null;
        if (!(bool) player && (bool) GameObject.Find("Player"))
            player = (Player) GameObject.Find("Player").GetComponent(typeof (Player));
        if (!(bool) player)
            return;
        // Level 0 covers energy up to 1, and each later level covers another max_energy - 1. With
        // max_energy 3 and energy 4, level 1 gives (4-1)/2 = 1.5 and level 2 gives (4-1-2)/2 =
        // 0.5, so index stops at 2. The full texture is then energy_bar_tex[3]. If no level fits,
        // index ends at energy_levels.
        float energy = 0.0f;
        int index = 0;
        for (; index < energy_levels; ++index)
        {
            energy = player.GetEnergy();
            float max_energy = !game_camara.IsTutorial() ? player.energia_boost : player.energia_boost_tutorial;
            if (index > 0)
            {
                energy = player.GetEnergy() - 1 - (max_energy - 1.0f) * (index - 1);
                energy /= max_energy - 1;
            }
            if (energy <= 1.0f)
                break;
        }
        texture2D2 = energy_bar_tex[index + 1];
        texture2D1 = energy_bar_tex[0];
        // At 0.1 energy or less, the empty texture switches every 0.1 seconds between
        // energy_bar_tex[0] and the second-to-last texture, and the last texture becomes the full
        // one.
        if ((double) player.GetEnergy() <= 0.100000001490116)
        {
            texture2D1 = (double) Mathf.Repeat(Time.time, 0.2f) <= 0.100000001490116 ? energy_bar_tex[energy_bar_tex.Length - 2] : energy_bar_tex[0];
            texture2D2 = energy_bar_tex[energy_bar_tex.Length - 1];
        }
        energy = player.GetEnergy() / player.GetMaxEnergy();
        energy_bar.renderer.material.SetFloat("_ProgressValue", energy);
        energy_bar.renderer.material.SetTexture("_EmptyTex", texture2D1);
        energy_bar.renderer.material.SetTexture("_FullTex", texture2D2);
    }

	public virtual void UpdatePuntuacion()
    {
        float score = puntos.ObtenerVisualPuntuacion();

        // Score0 gets the units digit. For 1234 the children read 4, 3, 2, 1, 0, 0, and any digits
        // above the sixth are dropped.
        for (int index = 0; index < 6; ++index)
        {
            scoreboard.transform.FindChild("Score" + index).gameObject.renderer.material = digitos[(int)(score % 10)];
            score *= 0.1f;
        }
    }

	public virtual void UpdateJoystick()
    {
        if (!(bool) info)
            info = (LocalInfo) UnityEngine.Object.FindObjectOfType(typeof (LocalInfo));
        if ((bool)info && info.usuario.control_type == 10)
        {
            if (!(bool)joystick)
            {
                // Created only once and parented to the bar; later frames just toggle it active.
                joystick = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("JoystickControl"));
                joystick.name = "JoystickControl";
                joystick.transform.parent = transform;
                joystick.transform.localPosition = new Vector3(0, -Camera.main.orthographicSize * 2f + 2f, 20f);
            }
            else if (!joystick.activeSelf)
                joystick.SetActive(true);
        }
        else if ((bool)joystick && joystick.activeSelf)
            joystick.SetActive(false);
    }
}
