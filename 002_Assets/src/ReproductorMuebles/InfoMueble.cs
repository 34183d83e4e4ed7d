/*
 * Plain data component holding a TiposMueble value, a name, idMueble and posMueble.
 */
using System;

[Serializable]
public class InfoMueble : UnityEngine.MonoBehaviour
{
    public TiposMueble TipoMueble;

    public string nombre;

    public int idMueble;

    public int posMueble;

    public virtual void Main()
    {
    }
}
