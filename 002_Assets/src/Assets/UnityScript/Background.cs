/*
 * Background quad that loads its level image once and scrolls it every frame. Start stretches the
 * quad vertically to the camera's orthographic size and launches the loader. An assigned
 * texturaNivel is used as it is; otherwise a .jpg is sought in StreamingAssets under
 * RawLevelBackgrounds, then ContentDL, with the homemenu_bg material as the last fallback. Update
 * moves the texture offset from the parent Camara's speed and position.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[System.Serializable]
public class Background : MonoBehaviour
{
	// Variables
	public Texture2D texturaNivel;
	public string texturaNivelName;
	private LocalInfo info;
	private Camara main_camera;
	
	public float scrollSpeed = 0.5f;
	
	private float tex_offset;
	
	// Métodos
	public void  Start (){
		main_camera = transform.parent.GetComponent(typeof(Camara)) as Camara;
		Vector3 scale = transform.localScale;
		// Scales relative to a size of 7.5: an orthographic size of 15 doubles the height.
		scale.y *= (Camera.mainCamera.orthographicSize / 7.5f);
		transform.localScale = scale;
		
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		StartCoroutine(LoadBackgroundImage());
	}
	
	// Carga la imagen de fondo desde la carpeta /RawLevelBackgrounds/   en caso de no estar allí carga la del jugador en /ContentDL/
	public IEnumerator LoadBackgroundImage (){
		WWW www = null;
		string name = info.infinite_mode ? (info.jetbee_cups_InfMod[info.usuario.last_cup_selected_infinite_mode].BackgroundName + ".jpg") : (texturaNivelName + ".jpg");
		
 		if(!texturaNivel){
			string filePath = Path.Combine(Application.streamingAssetsPath, "RawLevelBackgrounds");
			filePath = Path.Combine(filePath, name);
			// A path with a URL scheme can't be read through File, so WWW fetches it; plain paths
			// are read straight from disk.
			if(filePath.Contains("://")){
				www = new WWW(filePath);
				yield return www;
				if(www != null && string.IsNullOrEmpty(www.error)) texturaNivel = www.texture;
			}else if(System.IO.File.Exists(filePath)){						
				texturaNivel = new Texture2D(1, 1);					
				texturaNivel.LoadImage(System.IO.File.ReadAllBytes(filePath));
			}
			
			if(!texturaNivel){
				filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "ContentDL");
				filePath = System.IO.Path.Combine(filePath, name);
				if(filePath.Contains("://")){
					www = new WWW(filePath);
					yield return www;
					if(www != null && string.IsNullOrEmpty(www.error)) texturaNivel = www.texture;
				}else if(System.IO.File.Exists(filePath)){						
					texturaNivel = new Texture2D(1, 1);					
					texturaNivel.LoadImage(System.IO.File.ReadAllBytes(filePath));
				}	
			}
			
			if(texturaNivel) renderer.material.mainTexture = texturaNivel;
			else renderer.material = Resources.Load("homemenu_bg", typeof(Material)) as Material;
			
			// Releases the download and unloads assets that are no longer referenced.
			if(www != null){
				www.Dispose();
				www = null;
				yield return Resources.UnloadUnusedAssets();
			}
		}
		renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
		// Tiles vertically by the same factor used for the quad scale, so the image keeps its
		// proportions.
		renderer.material.mainTextureScale = new Vector2(1.0f, Camera.mainCamera.orthographicSize / 7.5f);
		
	}
	
	// Hace scroll lateral de la imagen de fondo
	public void  Update (){
		// Stays idle whenever texturaNivel is null, including when the fallback material was used.
		if(texturaNivel == null) return;
		// The vertical offset advances by scrollSpeed times the camera speed per screen pixel and
		// wraps into [0,1), so 1.25 becomes 0.25. The horizontal offset follows the camera's x
		// times lateral_scroll_factor.
		tex_offset += scrollSpeed * main_camera.camera_vel / Screen.height;
		tex_offset = Mathf.Repeat(tex_offset, 1.0f);
		renderer.material.SetTextureOffset("_MainTex", new Vector2(main_camera.transform.position.x * main_camera.lateral_scroll_factor, tex_offset));
	}
}
