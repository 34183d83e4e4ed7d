/*
 * Controls a pickup before and after collection. Before capture, it is kept inside horizontal
 * bounds, expires on a timer or when it falls below the camera, and settles on platforms. Once a
 * collector touches it, Capture picks a HUD target and Update flies the item there and destroys
 * it. The player, goal and camera references are static, so every Item shares one lookup.
 */
using UnityEngine; using System.Collections;

using System.Collections.Generic;



using Boo.Lang;

using UnityScript.Lang;


[System.Serializable]
public class Item : MonoBehaviour
{
    public int puntos = 0;

    private bool monedaCaldero = false;

    /// <summary>
    /// Seconds before an uncaptured item destroys itself; a starting value of zero or less turns
    /// the timer off.
    /// </summary>
    public float destroy_timer = 4f;

    private bool captured = false;
    /// <summary>
    /// Counts down from 1 after capture; Update uses 1 minus this value as the lerp factor.
    /// </summary>
    private float captured_time = 1f;

    /// <summary>
    /// Shared by every Item and found by name in Awake.
    /// </summary>
    [System.NonSerialized]
    private static GameObject the_player = null;
    [System.NonSerialized]
    private static GameObject the_goal = null;

    [System.NonSerialized]
    private static Camera my_cam = null;

    [System.NonSerialized]
    private static Transform my_cam_t = null;

    /// <summary>
    /// Set by Capture. If no display is found it stays null, and the item flies to the fallback
    /// spot near the top of the camera.
    /// </summary>
    private Transform pid; //player item display

    public virtual void Awake()
    {
        if (!the_player)
            the_player = GameObject.Find("Player");
        if (!the_goal)
            the_goal = GameObject.Find("Goal");

        if (!my_cam)
            my_cam = Camera.main;
        if (!my_cam_t)
            my_cam_t = my_cam.transform;
    }

    public virtual void Update()
    {
        // Fetched again when the cached camera no longer exists.
        if (!my_cam)
        {
            my_cam = Camera.main;
            my_cam_t = my_cam.transform;
        }

        if (!captured)
        {
            if (!monedaCaldero)
            {
                //Calcular lugar máximo en x para las monedas
                float max_x_lim = 0f;

                // The limit is 15 while the player is below the goal, otherwise 5 minus half the
                // item's width, so an item 1 unit wide stays within ±4.5.
                if (the_goal && the_player)
                    max_x_lim = (the_player.transform.position.y < the_goal.transform.position.y) ? 15f : 5f - transform.localScale.x * 0.5f;
                else
                    max_x_lim = 15f;

                float x_pos = transform.position.x;
                if (x_pos < -max_x_lim || x_pos > max_x_lim)
                {
                    Vector3 clamped_pos = transform.position;
                    clamped_pos.x = Mathf.Clamp(x_pos, -max_x_lim, max_x_lim);
                    transform.position = clamped_pos;
                }
            }

            // The item is destroyed on the frame the timer drops below zero.
            if (destroy_timer > 0)
            {
                destroy_timer -= Time.deltaTime;
                if (destroy_timer < 0)
                    Destroy(gameObject);
            }

            //Y bounds and destruction
            if (transform.position.y + 2f < my_cam_t.position.y - my_cam.orthographicSize && Application.loadedLevelName != "DulceHogar")
                Destroy(gameObject);
        }
        else
        {
            // Fallback target: 3 units right of the camera centre (3 left in "Menu Principal") and
            // 0.84 below the top edge.
            Vector3 dest_pos = my_cam_t.position;

            if (Application.loadedLevelName == "Menu Principal")
                dest_pos.x += -3f; 
            else
                dest_pos.x += 3f;

            dest_pos.y += my_cam.orthographicSize - 0.84f;

            //post-capture
            if (pid) //Coin display
                if (gameObject.CompareTag("Moneda"))
                {
                    Transform target_display = pid.FindChild("player_coins_display/coins_display_bg_cap/coins_display_bg_icon");
                    if (target_display)
                        dest_pos = target_display.position;
                }
                else if (gameObject.CompareTag("Corazon"))
                {
                    Transform target_display = pid.FindChild("player_hearts_display/hearts_display_bg_cap/hearts_display_bg_icon");
                    if (target_display)
                    {
                        // Also sets this display's heart show time to the camera display's
                        // showtime_duration while the heart flies to it.
                        dest_pos = target_display.position;
                        (pid.gameObject.GetComponent(typeof(PlayerItemsDisplay)) as PlayerItemsDisplay).showtime_hearts_left = (my_cam_t.FindChild("PlayerItemsDisplay").GetComponent(typeof(PlayerItemsDisplay)) as PlayerItemsDisplay).showtime_duration;
                    }
                }
                else if (gameObject.CompareTag("Diamante"))
                {
                    Transform scoreboard = my_cam_t.FindChild("UI/Scoreboard");
                    if (scoreboard)
                    {
                        dest_pos = scoreboard.position;
                        dest_pos.y += 0.05f;
                    }
                }
                else if (gameObject.name == "BeeLetter")
                    dest_pos = pid.position;

            dest_pos.z += 0.05f;

            // The factor 1 - captured_time grows by the frame time. After half a second, each
            // frame covers half the remaining distance, and from one second on the factor is
            // clamped to 1 and the item snaps to the target.
            transform.position = Vector3.Lerp(transform.position, dest_pos, 1f - captured_time);
            captured_time -= Time.deltaTime;

            // Within 0.05 units counts as arrived; a bee letter hands its letter to the user
            // before the object is destroyed.
            if (Vector3.Distance(transform.position, dest_pos) < 0.05f)
            {
                if (gameObject.name == "BeeLetter")
                {
                    LocalInfo lInfo = FindObjectOfType(typeof(LocalInfo)) as LocalInfo;
                    lInfo.usuario.GiveBeeLetter((GetComponent(typeof(BeeLetterItem)) as BeeLetterItem).selected_letter, false);
                }
                Destroy(gameObject);
            }
        }
    }

    public virtual void OnTriggerEnter(Collider collision)
    {
        if (captured) return;

        // A falling item that touches a platform or block stops and hovers, and that trigger event
        // cannot also collect it.
        if (GetComponent<Rigidbody>() && GetComponent<Rigidbody>().velocity.y < 0)
            if (collision.gameObject.CompareTag("Plataforma") || collision.gameObject.CompareTag("Plataforma Solida") || collision.gameObject.CompareTag("Bloque"))
            {
                if (GetComponent<Rigidbody>())
                {
                    GetComponent<Rigidbody>().useGravity = false;
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
                return;
            }
            
        // Collectors are matched by object name, including instantiated fireflies.
        if (collision.gameObject.name == "Player" || collision.gameObject.name == "PlayerHome" || collision.gameObject.name == "Firefly" || collision.gameObject.name == "Firefly(Clone)")
        {
            gameObject.layer = 0; //Default
            Capture();
        }
    }

    public virtual void Capture()
    {
        captured = true;

        // A bee letter targets its own slot under PlayerLeftDisplay, whose name ends with the
        // selected letter; other items target PlayerItemsDisplay.
        if (gameObject.name == "BeeLetter")
            pid = GameObject.Find("PlayerLeftDisplay").transform.FindChild("player_bee_letters/bee_letter" + (GetComponent(typeof(BeeLetterItem)) as BeeLetterItem).selected_letter);
        else
        {
            GameObject tmp = GameObject.Find("PlayerItemsDisplay");
            if (tmp)
                pid = tmp.transform;
        }

        // Moved to z -1.5 and, when tmp_pool exists, reparented under it for the flight.
        Vector3 captured_pos = transform.position;
        captured_pos.z = -1.5f;
        transform.position = captured_pos;
        GameObject tmp_pool = GameObject.Find("tmp_pool");
        if (tmp_pool)
            transform.parent = tmp_pool.transform;
    }

    public virtual IEnumerator MonedaCaldero()
    {
        // Marks a cauldron coin so Update no longer clamps its x; after 0.3 seconds it is moved to
        // z -3.
        monedaCaldero = true;
        yield return new WaitForSeconds(.3f);
        Vector3 caldero_pos = transform.position;
        caldero_pos.z = -3;
        transform.position = caldero_pos;
    }
}
