/*
 * Holds a push of prop_strength in one of eight 45-degree directions, returned as a vector by
 * GetCurrentProp; in the editor, Update rotates the object to show it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
[ExecuteInEditMode]
public class Prop : MonoBehaviour
{
    public float prop_strength;
    public PropDir prop_direction;
    public float prop_attraction_time;

    public Prop() : base()
    {
        prop_strength = 5;
        prop_attraction_time = 0.99f;
    }

    public virtual void Update()
    {
        if (!Application.isPlaying)
        {
            transform.rotation = Quaternion.Euler(0, 0, 45f * UnityBuiltins.parseInt((int)prop_direction - 2));
        }
    }

    public virtual Vector3 GetCurrentProp()
    {
        // The direction value times 45 degrees in radians; value 2 with strength 5 gives (0, 5,
        // 0), which the editor shows as zero rotation.
        float angle = 0.7853982f * UnityBuiltins.parseInt((int)prop_direction);
        return prop_strength * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
    }
}
