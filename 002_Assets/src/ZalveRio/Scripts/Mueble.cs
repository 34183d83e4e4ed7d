using System;
using UnityEngine;

[Serializable]
public class Mueble
{
	public Int32 mueble;
	public String nombre;
	public String tipo;
	public Single precio;
	public String premium;
	public Int32 puntuacion;
	public String atlas;
	public String atlas_inventario;
	public String imagen;
	public Single posZ;
	public Vector3 scale;
	public Int32 tamano;
	public String coleccion;
	public String color;
	public Int32 categoria;
	public Int32 numcol;
	public Colision[] colisiones;
	public String priceLocale;
	public Boolean isLocal;
	
	public Mueble()
	{ 
		priceLocale = String.Empty;
	}
}
