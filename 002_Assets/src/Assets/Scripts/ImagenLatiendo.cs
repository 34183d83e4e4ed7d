/*
 * Makes an object pulse in scale between its starting size and escalaMaxima times that size. It
 * pulses continuously when loop is set, or once and faster after UnaVez is called.
 */
using UnityEngine; using System.Collections;




using Boo.Lang;

using UnityScript.Lang;


[System.Serializable]
public class ImagenLatiendo : MonoBehaviour
{
    public bool loop = false;
    public float escalaMaxima = 1.1f;
    private bool zoom;
    private Vector3 scale;
    private bool unaVez;

    public virtual void Start()
    {
        // The base size keeps the starting x and y but forces z to 1.
        scale = new Vector3(transform.localScale.x, transform.localScale.y, 1f);
    }

    public virtual void Update()
    {
        if (unaVez || loop)
        {
            if (zoom)
            {
                // The step per frame is Time.fixedDeltaTime, five times larger during a one-shot
                // pulse.
                transform.localScale = Vector3.MoveTowards(transform.localScale, scale * escalaMaxima, Time.fixedDeltaTime * ((!unaVez ? 1f : 5f)));

                if (transform.localScale == scale * escalaMaxima)
                    zoom = false;
            }
            else
            {
                transform.localScale = Vector3.MoveTowards(transform.localScale, scale, Time.fixedDeltaTime * (!unaVez ? 1f : 5f));

                // Returning to base size ends a one-shot pulse and sets up the next grow phase.
                if (transform.localScale == scale)
                {
                    if (unaVez)
                        unaVez = false;
                    zoom = true;
                }
            }
        }
    }

    public virtual void UnaVez()
    {
        unaVez = true;
        if (!zoom)
            zoom = true;
    }
}
