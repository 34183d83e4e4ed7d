/*
 * Marks an index entry; paginaSiguiente is the page it opens.
 */
using System;
using UnityEngine;

[Serializable]
public class HowToPlayIndexPage : MonoBehaviour
{
    public int paginaSiguiente = default(int);

    public virtual void Main() {}
}
