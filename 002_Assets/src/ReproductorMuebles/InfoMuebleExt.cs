/*
 * Plain serialized data that ImportarMueble reads to fill each record; premium defaults to false
 * and is written as S or N.
 */
using System;

[Serializable]
public class InfoMuebleExt : UnityEngine.MonoBehaviour
{
    public TiposDeMueble tipoDeMueble;

    public string nombre;

    public string imagen;

    public int tammue;

    public int coleccion;

    public int categoria;

    public int color;

    public float precio;

    public bool premium = false;

    public int puntuacion;

    public virtual void Main()
    {
    }
}
