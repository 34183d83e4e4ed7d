/*
 * Per-frame input check for the how-to-play index. A press on a collider carrying
 * HowToPlayIndexPage makes the grandparent HowToPlay load that entry's paginaSiguiente.
 */
using System;
using UnityEngine;

[Serializable]
public class HowToPlayIndex : MonoBehaviour
{
    public virtual void Update()
    {
        Ray ray = default(Ray);
        RaycastHit hit = default(RaycastHit);
        // A single touch takes priority over the mouse when the ray is built; with neither input,
        // the ray stays default.
        if (Input.touchCount == 1)
        {
            ray = Camera.main.ScreenPointToRay((Vector3)Input.touches[0].position);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        // The raycast runs only on the frame a touch begins or the mouse button goes down, so a
        // held touch doesn't trigger it again.
        if (
            (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            || Input.GetMouseButtonDown(0)
        )
        {
            if (
                Physics.Raycast(ray, out hit)
                && ((HowToPlayIndexPage)hit.collider.GetComponent("HowToPlayIndexPage"))
            )
            {
                StartCoroutine(
                    (
                        (HowToPlay)
                        transform.parent.parent.GetComponent("HowToPlay")
                    ).CargarPagina(
                        ((HowToPlayIndexPage)hit.collider.GetComponent("HowToPlayIndexPage"))
                            .paginaSiguiente
                    )
                );
            }
        }
    }

    public virtual void Main() {}
}
