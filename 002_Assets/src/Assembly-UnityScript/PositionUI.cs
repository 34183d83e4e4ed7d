using UnityEngine;
using System;

[Serializable]
[ExecuteInEditMode]
public class PositionUI : MonoBehaviour 
{
	//Posición con porcentajes de la resolución de pantalla.
	public Rect position_pct;
	
	//Valores en pixel según pos/tamaño de posición_pct.
	private Rect current_PixelInset;
	
	//Ultimo porcentaje utilizado.
	private Rect last_pct;
	
	// Se actualiza el posicionamiento cada vez que cambia 
	// la posición o la resolución de la ventana.
	private Vector2 last_resolution;
	
	//Referencia para saber donde se encuentra la posición x,y.
	//Por defecto la esquina inferior izquierda.
	public RefCorner ref_corner = RefCorner.bottom_left;
	
	void Start () 
	{
		Vector3 pos = transform.position;
		pos.x = 0;
		transform.position = pos;
		
		float instance_position_y = 0;
		pos = transform.position;
		pos.y = instance_position_y;
		transform.position = pos;
		
		// With zero scale and the object at the origin, the GUITexture is sized and placed only by
		// pixelInset.
		transform.localScale = Vector3.zero;
		AdjustInsetToScreen();
	}
		
	// Devuelve los valores pixel de la textura.
	public Rect GetCurrentPixelInset ()
	{
		return current_PixelInset;
	}
	
	// Calcula según resolución los valores del posicionamiento.
	public void AdjustInsetToScreen ()
	{
		float height_screen = Screen.height;
		float width_screen = Screen.width;
		
		//Si no ha habido cambios salimos.
		if(last_pct == position_pct && last_resolution.x == width_screen && last_resolution.y == height_screen)
			return;
			
		//Cogemos las medidas de la textura.
		float img_aspect = 0;
		float img_height = 0;
		float img_width = 0;
		if(guiTexture && guiTexture.texture)
		{
			img_aspect = guiTexture.texture.width / guiTexture.texture.height;
			img_height = guiTexture.texture.height;
			img_width = guiTexture.texture.width;
		}
		else
		{
			img_aspect = 1;
			img_height = 1;
			img_width = 1;
		}
		//Valores mayores que 1 se interpretan como pixeles.
		float height = position_pct.height > 1 ? position_pct.height / height_screen : position_pct.height;
		float width = position_pct.width > 1 ? position_pct.width / width_screen : position_pct.width;
		float screen_aspect = width_screen / height_screen;
		float texture_aspect = img_width / img_height;
		
		//En caso de que pueda, se posiciona la coordenada x,y según el pixel.
		float pos_x = Mathf.Abs(position_pct.x) > 1 ? position_pct.x / width_screen : position_pct.x;
		float pos_y = Mathf.Abs(position_pct.y) > 1 ? position_pct.y / height_screen : position_pct.y;
		
		//Ajustamos a la relacion de aspecto de la foto si no se ha establecido alguno. 
		if(width <= 0 && height <= 0) {
			width = img_width / width_screen;
			height = img_height / height_screen;
		}
		else if(width <= 0)
			width = height * texture_aspect / screen_aspect;
		else if(height <= 0)
			height = width / texture_aspect * screen_aspect;
		
		//En caso de que no se trabaje desde la esquina inferior izquierda 
		if(ref_corner == RefCorner.top_left || ref_corner == RefCorner.top_right)
		{	
			// For top corners y is measured from the top edge. A pos_y of 0.1 with a height of 0.2
			// becomes 0.7 from the bottom.
			pos_y = 1 - height - pos_y;
		}
		
		if(ref_corner == RefCorner.bottom_right || ref_corner == RefCorner.top_right)
		{	
			pos_x = 1 - width - pos_x;
		}
		
		//Guardamos los valores de la posición de pixeles.
		current_PixelInset = new Rect(width_screen*pos_x,height_screen*pos_y,width_screen*width,height_screen*height);
		
		//Para el caso de Guitextures cambiamos el posicionamiento.
		if(guiTexture)
			guiTexture.pixelInset = current_PixelInset;
		
		//Guardamos los datos para futuras comparaciones.
		last_resolution.x = width_screen;
		last_resolution.y = height_screen;
		
		last_pct = position_pct;
	}
	
	void Update () 
	{
		AdjustInsetToScreen();
	}
	
	void OnGUI () 
	{
		AdjustInsetToScreen();
	}
	
}
