/*
 * Each frame, destroys this object once its x position is no longer at least -7.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemInventario : MonoBehaviour
{
    public virtual void Update()
    {
        if (!(base.transform.position.x >= -7f))
        {
                 Destroy(base.transform.gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
