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
		// Starts empty, never null, so it can be compared with String.Empty before a price is
		// loaded.
		priceLocale = String.Empty;
	}

	// premium: un codigo de una letra ("N", "C"...) o, en los muebles premium, el id del producto de la tienda con el que se pagan
	public virtual Boolean isPremium()
	{
		return !String.IsNullOrEmpty(premium) && premium.Length > 1;
	}
}
