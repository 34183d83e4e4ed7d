/*
 * Draws an on-screen joystick and turns a touch or mouse drag near it into a stick position, read
 * through GetJoystickInput. Update keeps map_finger on the controlling input, moves the knob
 * toward it and limits the knob to joy_max_radius.
 */
using UnityEngine; using System.Collections;




using Boo.Lang;

using UnityScript.Lang;


[System.Serializable]
public class JoystickController : MonoBehaviour
{
    private Transform stick_obj;
    private Vector3 stick_pos;

    public float joy_max_radius = 1.5f;

    public float joy_map_range_x = 3.5f;

    public float joy_map_range_y = 1.5f;

    public float joy_map_up_zone = 0.33f;

    public float joy_presh_zone_radius = 5f;

    /// <summary>
    /// -1 means no input owns the stick, 100 means the mouse, and any other value is a touch index.
    /// </summary>
    private int map_finger = -1;

    public virtual void Start()
    {
        stick_obj = transform.FindChild("joystick_stick");
    }

    public virtual void Update()
    {
        Vector3 new_touch = new Vector3(0, 0, -0.001f);
        Vector3 tmp;
        if (map_finger < 0)
        {
            if (Input.touchCount == 0 && Input.GetMouseButtonDown(0)) //Testing only
            {
                tmp = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position - stick_pos;
                tmp.z = 0;
                // Compared against the squared distance, so the zone's effective radius is the
                // square root of joy_presh_zone_radius.
                if (tmp.sqrMagnitude < joy_presh_zone_radius) //So we can't assign fingers outside of the joystick
                    map_finger = 100;
            }

            for (int i = 0; i < Input.touchCount; ++i)
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    tmp = Camera.main.ScreenToWorldPoint(Input.touches[i].position) - transform.position - stick_pos;
                    tmp.z = 0;
                    if (tmp.sqrMagnitude < joy_presh_zone_radius) //So we can't assign fingers outside of the joystick
                    {
                        map_finger = i;
                        break;
                    }
                }
        }
        else if (map_finger < 99 && Input.touchCount > 0)
        {
            // Touch indexes can shift between frames, so the owner is chosen again as the touch
            // closest to the knob.
            float greater_distance = 10000000;
            for (int i = 0; i < Input.touchCount; ++i)
            {
                tmp = Camera.main.ScreenToWorldPoint(Input.touches[i].position) - transform.position - stick_pos;
                tmp.z = 0;
                if (greater_distance > tmp.sqrMagnitude)
                {
                    map_finger = i;
                    greater_distance = tmp.sqrMagnitude;
                }
            }
        }
        else if (Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            // The stick is released only once there are no touches and the mouse button is up.
            map_finger = -1;
        }

        if (map_finger == 100)
            new_touch = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        else if (map_finger >= 0 && map_finger < Input.touchCount)
            new_touch = Camera.main.ScreenToWorldPoint(Input.touches[map_finger].position) - transform.position;

        // Scales the offset so that joy_map_range_x units sideways or joy_map_range_y units
        // vertically reach the rim; for example, 3.5 units right becomes 1.5.
        new_touch.x = new_touch.x * joy_max_radius / joy_map_range_x;
        new_touch.y = new_touch.y * joy_max_radius / joy_map_range_y;
        new_touch.z = -0.001f;
        // The knob moves at 20 units per second. With no owner, the target is the centre, so the
        // knob springs back.
        stick_pos = Vector3.MoveTowards(stick_pos, new_touch, Time.deltaTime * 20);
        stick_pos.x = Mathf.Clamp(stick_pos.x, -joy_max_radius, joy_max_radius);
        stick_pos.y = Mathf.Clamp(stick_pos.y, -joy_max_radius, joy_max_radius);
        // Tests the squared length against the radius, then rescales the stick to length
        // joy_max_radius.
        if (stick_pos.sqrMagnitude > joy_max_radius)
            stick_pos = stick_pos.normalized * joy_max_radius;
        if (stick_obj)
            stick_obj.localPosition = stick_pos;
    }

    public virtual Vector2 GetJoystickInput()
    {
        // x is scaled to -1..1. y is binary: it reads 1 only above joy_map_up_zone, so a knob 0.6
        // up gives 0.6 / 1.5 = 0.4 and reads as 1.
        return new Vector2(stick_pos.x / joy_max_radius, stick_pos.y / joy_max_radius <= joy_map_up_zone ? 0 : 1f);
    }
}
