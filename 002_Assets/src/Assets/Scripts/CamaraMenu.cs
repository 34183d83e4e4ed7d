/*
 * Fits the orthographic main camera to the current screen shape, then stretches the main-menu
 * splash backgrounds and loading bar to the resulting view. Awake runs the fit once. Update reruns
 * it whenever the screen size differs from the one stored at the end of the previous fit. limit_w
 * ends up as half the visible world width, and every stretch below is derived from it and the new
 * orthographicSize.
 */
using UnityEngine;
using System;
[Serializable]
 public class CamaraMenu : MonoBehaviour
{
		/// <summary>
		/// Half the visible world width: 5 when the screen is at least min_screen_ratio tall for
		/// its width, larger otherwise.
		/// </summary>
		public float limit_w;
		private  float last_h;
		private  float last_w;
		[System.NonSerialized] public static float max_screen_ratio=1.775f;
		/// <summary>
		/// Height-to-width ratio below which the view widens instead of keeping a width of 10
		/// units.
		/// </summary>
		[System.NonSerialized] public static float min_screen_ratio=1.5f;
    
    	public virtual void  Awake()
		{
			DoAspectRatio();
		}


		public virtual void  Update()
		{
			if (last_h != Screen.height||last_w!=Screen.width)
			{
				DoAspectRatio();
			}
		}
	//Canvia el tamany de camara per evitar les franjes negres
	public virtual void  DoAspectRatio()
	{
		// 1f forces float division; 640x1136 (width x height) gives 1.775.
		float current_ratio=(1f*Screen.height)/Screen.width;
		
		if (current_ratio>=min_screen_ratio)
		{
			limit_w=5.0f;
		}
		else
		{
			// Keeps the half-height at 5*1.5 = 7.5. For 1024x768, the ratio is 0.75, so limit_w =
			// 10 and orthographicSize = 10*768/1024 = 7.5.
			limit_w=5 * min_screen_ratio / current_ratio;
		}
		// orthographicSize is the half-height, so half-height*width/height = limit_w, the
		// half-width.
		Camera.mainCamera.orthographicSize = (limit_w*Screen.height/Screen.width);

		
		Camera.mainCamera.nearClipPlane = -2;
		
		//ajustar tamaño del background splash
		GameObject menu=GameObject.Find("Menu Principal");
		Transform fondo=null;
		
		// If the menu is missing, fondo stays null and the whole resize block is skipped.
		if(menu)
		fondo=menu.transform.FindChild("mainmenu_mutantsplash/bg_mutant");
		if(fondo)
		{
			
			
			int h=Screen.height/Screen.width;
			// Vertical texture tiling from the full view height; a size of 7.5 gives 15*64/800 =
			// 1.2.
			float scale=Camera.mainCamera.orthographicSize*2*64/800;
			
			Vector2 ajust_textura=fondo.gameObject.renderer.material.mainTextureScale;
			ajust_textura.y=scale;
			fondo.gameObject.renderer.material.mainTextureScale=ajust_textura;
			// Centres the tiled window: scale 1.2 gives offset -0.1, spreading the excess evenly
			// top and bottom.
			float newoffset=(1-scale)/2;
			
			Vector2 ajust_offset=fondo.gameObject.renderer.material.mainTextureOffset;
			ajust_offset.y=newoffset;
			fondo.gameObject.renderer.material.mainTextureOffset=ajust_offset;
			
			float new_scale=(limit_w)*2;
			Vector3 ajust_escala=fondo.localScale;
			ajust_escala.x=new_scale;
			fondo.localScale=ajust_escala;

			float new_scalea=Camera.mainCamera.orthographicSize*2;
			Vector3 ajust_escalaa=fondo.localScale;
			ajust_escalaa.y=new_scalea;
			fondo.localScale=ajust_escalaa;

		
		
			// Horizontal counterpart: limit_w 5 gives 10*64/576 ≈ 1.11 and offset ≈ -0.056.
			scale=limit_w*2*64/576;
			ajust_textura=fondo.gameObject.renderer.material.mainTextureScale;
			ajust_textura.x=scale;
			fondo.gameObject.renderer.material.mainTextureScale=ajust_textura;
			newoffset=(1-scale)/2;
			ajust_offset=fondo.gameObject.renderer.material.mainTextureOffset;
			ajust_offset.x=newoffset;
			fondo.gameObject.renderer.material.mainTextureOffset=ajust_offset;
		
			//ajustar tamaño del logo melvifen
			
			fondo=menu.transform.FindChild("mainmenu_mutantsplash/bg_melvifen");
			new_scale=(limit_w)*2;
			ajust_escala=fondo.localScale;
			ajust_escala.x=new_scale;
			fondo.localScale=ajust_escala;

			new_scalea=Camera.mainCamera.orthographicSize*2;
			ajust_escalaa=fondo.localScale;
			ajust_escalaa.y=new_scalea;
			fondo.localScale=ajust_escalaa;
	
			// The logo is destroyed on every fit where it still exists.
			Transform logo=menu.transform.FindChild("mainmenu_mutantsplash/logo_melvifen");
			if(logo)
			Destroy(logo.gameObject);
			
			//Ajustar longitud de la barra del loading
			
			Transform barra=menu.transform.FindChild("mainmenu_mutantsplash/splash_loading_bar");
			// Read before the bar is stretched, so its children can be scaled back by the same
			// factor.
			float originalsize=barra.localScale.x;
			new_scale=(limit_w)*2;
			ajust_escala=barra.localScale;
			ajust_escala.x=new_scale;
			barra.localScale=ajust_escala;
			
			foreach (Transform trozo in barra.transform)
			{
				
				// Divides by the stretch factor so each piece keeps its world width. With an
				// original width of 4 and limit_w 5, the factor is 2.5, so a child scale of 1
				// becomes 0.4.
				new_scalea=trozo.localScale.x/((limit_w*2)/originalsize);
				ajust_escalaa=trozo.localScale;
				ajust_escalaa.x=new_scalea;
				trozo.localScale=ajust_escalaa;
				
			}
			
		  
		}
		
		// Stored last so Update refits only after a real size change.
		last_h = Screen.height;
		last_w = Screen.width;
		
		
	}
}
