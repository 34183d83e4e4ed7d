/*
 * Shows or hides the child named Informacion through LocalInfo.MutantSetActiveRecursively,
 * following the opcion flag.
 */
using System;
using UnityEngine;

[Serializable]
public class InformacionInventario : MonoBehaviour
{
	public virtual void Informacion(bool opcion)
    {
        LocalInfo.MutantSetActiveRecursively(base.transform.FindChild("Informacion").gameObject, opcion);
    }

    public virtual void Main()
    {
    }
}
