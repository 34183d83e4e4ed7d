/*
 * Looks up country entries in lista_paises by numeric id or by three-character code, returning a
 * name or an id, or loading a flag PNG from StreamingAssets/Flags onto a renderer's main texture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

[Serializable]
public class Paises : MonoBehaviour
{		
	public PaisInfo[] lista_paises;
	
	public IEnumerator ObtenerBandera(int valor,GameObject obj)
	{
		foreach(PaisInfo element in lista_paises)
		{
			if(element.id == valor)
			{
				string filePath=Path.Combine(Application.streamingAssetsPath,"Flags");
				filePath=Path.Combine(filePath, element.imgFile + ".png" );
				// Every space in the whole combined path becomes an underscore.
				filePath=filePath.Replace(" ","_");
				
				// Paths with a scheme load through WWW and wait for it; plain paths are read
				// synchronously, and a missing file leaves the texture unchanged.
				if ( filePath.Contains("://") ){
		        	WWW www = new WWW( filePath );
		        	yield return www;
					obj.renderer.material.mainTexture=www.texture;
				}else if(File.Exists(filePath)){
					Texture2D textura = new Texture2D(1, 1);
					textura.LoadImage(File.ReadAllBytes(filePath));
					obj.renderer.material.mainTexture=textura;
				}
			}
		}
	}
	
	public string ObtenerNombre(int valor)
	{
		foreach(PaisInfo element in lista_paises)
		{
			if(element.id == valor)
			{
				return element.nomPais;						
			}
		}
		return null;
	}
	
	public int getPaisByCode(string codigo)
	{
		foreach(PaisInfo element in lista_paises)
		{
			if(element.nom3char==codigo){
				return element.id;
			}
		}
		// Fallback id returned when no entry has this code.
		return 206;
	}
}
