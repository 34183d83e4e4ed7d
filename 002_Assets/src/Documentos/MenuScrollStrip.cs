/*
 * Runs a horizontal strip of evenly spaced items that is dragged by touch or mouse, then springs
 * to the nearest slot and reports the selection in last_selected. Item i rests with the strip at
 * origin - i * item_dist, and origin is recorded the first time the strip is enabled. Update reads
 * input, starts a drag when a ray hits the strip or an "Inventario" collider, and calls DoScroll
 * every frame while moving. DoScroll either follows the finger or, after release, settles toward
 * the selected slot. GoTo moves to a slot through the same settle path at a fixed speed, and
 * DoItemsVisible hides far children when auto_hide is set.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuScrollStrip : MonoBehaviour
{
    public float item_dist = 3.5f;
    public int item_count = 2;
    public int last_selected = 0;
    /// <summary>
    /// Any value below -99999 means origin is not recorded yet.
    /// </summary>
    private float origin = -100000f;
    private LocalInfo info;
    private Ray ray;
    private Vector3 initial_touch;
    /// <summary>
    /// Distance the finger has travelled since the drag began, added up in DoScroll.
    /// </summary>
    private float finger_dist = 9999;
    private bool is_moving = false;
    private bool stop_moving = false;
    private bool bForceStop = false;
    /// <summary>
    /// Frame time is measured with realtimeSinceStartup, so scrolling does not depend on
    /// Time.timeScale.
    /// </summary>
    private float my_delta_time = 0;
    public float spring_force = 10f;
    public float spring_speed = 10f;
    public bool auto_hide = false;
    private float scroll_last_speed = 0;
    private float prev_time = 0;
    private bool bForceGo = false;
    /// <summary>
    /// Set by GoTo so the move takes about half a second.
    /// </summary>
    private float ForceGoSpeed = 95;

    public virtual void Awake()
    {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
        var current_camera = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
        float limit_w = 0;
        if ((bool)current_camera)
            limit_w = current_camera.limit_w;
        var current_camera_0 = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
        if ((bool)current_camera_0)
            limit_w = current_camera_0.limit_w;
        var current_camera_1 = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
        if ((bool)current_camera_1)
            limit_w = current_camera_1.limit_w;
        // Collider spans all items plus margins. With item_dist 3.5, 2 items and limit_w 1, the
        // width is 11 and the center x is 5.5 - 3.5 = 2.
        float calc_w = ((item_dist * item_count) + (4 * limit_w));
        ((BoxCollider)collider).size = new Vector3(calc_w, ((BoxCollider)collider).size.y, ((BoxCollider)collider).size.z);
        ((BoxCollider)collider).center = new Vector3(((((BoxCollider)collider).size.x * 0.5f) - item_dist), ((BoxCollider)collider).center.y, ((BoxCollider)collider).center.z);
        // Records origin and sets child visibility right away, without waiting for Unity's own
        // OnEnable.
        OnEnable();
    }

    public virtual void OnEnable()
    {
        // Origin is taken only once, so enabling the strip again keeps the same slot positions.
        if (!(origin >= -99999.9f))
            origin = transform.position.x + (last_selected * item_dist);
        DoItemsVisible();
    }

    public virtual void SetItemCount(int new_item_count)
    {
        this.item_count = new_item_count;
        var current_camera = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
        float limit_w = 0;
        if ((bool)current_camera)
            limit_w = current_camera.limit_w;
        var current_camera_0 = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
        if ((bool)current_camera_0)
            limit_w = current_camera_0.limit_w;
        var current_camera_1 = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
        if ((bool)current_camera_1)
            limit_w = current_camera_1.limit_w;
        float calc_w = ((item_dist * item_count) + (4 * limit_w));
        ((BoxCollider)collider).size = new Vector3(calc_w, ((BoxCollider)collider).size.y, ((BoxCollider)collider).size.z);
        ((BoxCollider)collider).center = new Vector3(((((BoxCollider)collider).size.x * 0.5f) - item_dist), ((BoxCollider)collider).center.y, ((BoxCollider)collider).center.z);
        // Moves a selection that is now out of range onto the last item with an animated GoTo.
        if (last_selected >= item_count)
            GoTo((item_count - 1), false);
    }

    public virtual bool IsInMovement()
    {
        // Returns true while dragging and also while settling after release.
        bool is_mov = is_moving;
        if (!is_mov)
        {
            is_mov = stop_moving;
        }
        return is_mov;
    }

    public virtual void ForceStop()
    {
        // The flag is read at the start of the next Update and turns the drag into a settle.
        if (is_moving)
            bForceStop = true;
    }

    public virtual void Update()
    {
        my_delta_time = (Time.realtimeSinceStartup - prev_time);
        prev_time = Time.realtimeSinceStartup;
        // On release or a forced stop, the drag becomes a spring settle toward last_selected.
        if (is_moving)
            if (((Input.touchCount == 0 && !Input.GetMouseButton(0)) || bForceStop))
            {
                if (!(finger_dist >= 0.35f))
                    finger_dist = 9999;
                stop_moving = true;
            }
        // Recomputed every frame, so the flag stays set while no touch or mouse button is down.
        bForceStop = ((Input.touchCount == 0) && !Input.GetMouseButton(0));
        if (is_moving)
            DoScroll();
        RaycastHit hit;
        GameObject obj = null;
        if ((Input.touchCount == 1))
            ray = Camera.main.ScreenPointToRay((Vector3)Input.touches[0].position);
        else
            if (Input.GetMouseButton(0))
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // A new drag can start only when idle or while settling, and never in the middle of a
        // drag.
        if (((Input.touchCount == 1) || Input.GetMouseButton(0)))
            if ((!is_moving || stop_moving))
                if (Physics.Raycast(ray, out hit))
                {
                    obj = ((RaycastHit)hit).collider.gameObject;
                    if (((obj.GetInstanceID() == this.gameObject.GetInstanceID()) || obj.CompareTag("Inventario")))
                    {
                        is_moving = true;
                        stop_moving = false;
                        // The point 10 units along the ray is the reference for horizontal finger
                        // movement.
                        initial_touch = ray.GetPoint((float)10);
                        finger_dist = 0;
                    }
                }
    }

    public virtual void DoScroll()
    {
        float new_pos = ray.GetPoint((float)10).x;
        int old_last_selected = last_selected;
        if (stop_moving)
        {
            float finalpos = 0;
            if (!(origin <= -99999))
                finalpos = (origin - (item_dist * last_selected));
            // Spring: the speed is eased toward distance times spring_force, then applied as an
            // offset over the frame.
            float diffx = (finalpos - transform.localPosition.x);
            scroll_last_speed = Mathf.Lerp(scroll_last_speed, (diffx * spring_force), (my_delta_time * 10));
            // During GoTo the strip moves at the constant ForceGoSpeed, and the spring speed is
            // held at zero.
            if (bForceGo)
            {
                float new_transform = Mathf.MoveTowards(transform.localPosition.x, finalpos, (my_delta_time * ForceGoSpeed));
                transform.localPosition = new Vector3(new_transform, transform.localPosition.y, transform.localPosition.z);
                scroll_last_speed = 0;
            }
            else
            {
                transform.localPosition = new Vector3((transform.localPosition.x + (scroll_last_speed * my_delta_time)), transform.localPosition.y, transform.localPosition.z);
            }
            // Snaps exactly to the slot and stops once both the speed (< 0.1) and the distance (<
            // 0.075) are small.
            if (!(Mathf.Abs(scroll_last_speed) >= 0.1f) && !(Mathf.Abs(diffx) >= 0.075f))
            {
                transform.localPosition = new Vector3(finalpos, transform.localPosition.y, transform.localPosition.z);
                is_moving = false;
                stop_moving = false;
            }
        }
        else
        {
            // While dragging, scroll_last_speed first holds the old x, then becomes the drag speed
            // in units per second, which carries into the settle.
            scroll_last_speed = transform.localPosition.x;
            transform.localPosition = new Vector3((transform.localPosition.x + (new_pos - initial_touch.x)), transform.localPosition.y, transform.localPosition.z);
            scroll_last_speed = ((transform.localPosition.x - scroll_last_speed) / my_delta_time);
        }
        if (bForceGo && !is_moving)
            bForceGo = false;
        else
            if (!bForceGo)
            {
                // Nearest slot: with origin 0, x = -5.6 and item_dist 3.5, the value 1.6 rounds to
                // 2. Skipped during GoTo, so the chosen target is not overwritten.
                last_selected = (int)Mathf.Round(((origin - transform.localPosition.x) / item_dist));
                if (((old_last_selected != last_selected) && (bool)info))
                    info.ReproducirSonido(6);
            }
        // Dragging past either end clamps the selection and forces a settle back inside the range.
        if (item_count > 0)
        {
            if (last_selected < 0)
            {
                last_selected = 0;
                stop_moving = true;
                scroll_last_speed = 0;
            }
            if (last_selected >= item_count)
            {
                last_selected = (item_count - 1);
                stop_moving = true;
                scroll_last_speed = 0;
            }
        }
        else
        {
            if (!(origin <= -99999))
                transform.localPosition = new Vector3(origin, transform.localPosition.y, transform.localPosition.z);
            // With no items the strip returns to origin, and the selection is 1 in infinite mode
            // or 0 otherwise.
            last_selected = !info.infinite_mode ? 0 : 1;
            stop_moving = false;
            scroll_last_speed = 0;
        }
        finger_dist += Vector3.Distance(ray.GetPoint((float)10), initial_touch);
        // The reference point is moved up each frame, so the next drag step is relative to it.
        initial_touch = ray.GetPoint((float)10);
        DoItemsVisible();
    }

    public virtual void DoItemsVisible()
    {
        if (auto_hide)
        {
            // Half the orthographic view width plus two items. Children farther than this from the
            // camera are turned off.
            float show_dist = ((((Camera.main.orthographicSize * Screen.width) / Screen.height) + (2 * item_dist)));
            foreach (Transform child in transform)
            {
                if (!(Mathf.Abs((child.position.x - Camera.main.transform.position.x)) <= show_dist))
                    LocalInfo.MutantSetActiveRecursively(child.gameObject, false);
                else
                    LocalInfo.MutantSetActiveRecursively(child.gameObject, true);
            }
        }
    }

    public virtual void GoTo(int new_selection, bool bInmediate)
    {
        // Speed grows with the number of slots to cross, so the move takes about 0.5 s. Going from
        // 0 to 3 with item_dist 3.5 gives 21 units/s over 10.5 units.
        ForceGoSpeed = (Mathf.Max(Mathf.Abs((new_selection - last_selected)), 1) * item_dist) / 0.5f;
        // An out-of-range index is ignored. Slot 0 is still accepted when the strip is empty.
        if (((new_selection >= 0) && (new_selection < item_count)) || ((new_selection == 0) && (item_count == 0)))
        {
            bForceGo = true;
            last_selected = new_selection;
            stop_moving = true;
            is_moving = true;
        }
        if (bInmediate)
        {
            if (!(origin <= -99999))
            {
                float finalpos = (origin - (item_dist * last_selected));
                transform.localPosition = new Vector3(finalpos, transform.localPosition.y, transform.localPosition.z);
            }
            // With the strip already at the slot, this pass snaps into place, stops the motion and
            // clears bForceGo.
            DoScroll();
        }
    }
}
