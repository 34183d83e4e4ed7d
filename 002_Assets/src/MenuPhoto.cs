/*
 * Runs the photo-taking screen. Awake hides the result buttons, frame and panel and deletes the
 * share buttons. Load sizes the header, frame, visor and panel to the main camera, waits for
 * PhotoFrames to finish loading, then opens the native camera writing to media.png. The
 * string-argument methods PhotoSeted, PhotoCanceled and changeFrame respond to camera messages.
 * ShowPhoto places the shot and the selected frame on the snap rig, copies photo_texture into a
 * Texture2D, shows it through SetPick and saves it through WallpaperInterface when permissions
 * allow.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MenuPhoto : MonoBehaviour
{
	/// <summary>
	/// Index into photoFrames.photo_frames; changeFrame wraps it into range, and UpdateFrame and
	/// ShowPhoto read it.
	/// </summary>
	int num_frame_actual = 0;

	private Transform frame;
	private Transform camara_snap;

	LocalInfo info;
	PhotoFrames photoFrames;
	
	/// <summary>
	/// ShowPhoto reads its whole area into an RGB24 texture, so the composed snapshot must be
	/// rendered into it.
	/// </summary>
	public RenderTexture photo_texture;
	/// <summary>
	/// Lets only one ShowPhoto run the save at a time; any later one waits a frame at a time until
	/// it clears.
	/// </summary>
	bool haciendo_foto = false;
	public Texture2D last_pick;
	
	
	
	
	
	public virtual void Awake()
	{
		// Needs an object named "LocalInfo" in the scene, or the GetComponent call fails.
		info=((LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)));
		Transform cosas=transform.FindChild("botones");
		// These stay hidden until SetPick shows them; the share buttons are destroyed, so they
		// never appear.
		LocalInfo.MutantSetActiveRecursively(cosas.gameObject,false);
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("frame").gameObject,false);
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("panel").gameObject,false);
		Object.Destroy(cosas.FindChild("bt_facebook").gameObject);
		Object.Destroy(cosas.FindChild("bt_Mail").gameObject);
		Object.Destroy(cosas.FindChild("bt_twitter").gameObject);
		}
	
	
	public virtual void Start()
	{
	StartCoroutine(Load());
	}
	
	public virtual IEnumerator Load()
	{
		FlurryUnityPlugin.LogEvent("Open Picture Camera");

		photoFrames=(PhotoFrames)GetComponent(typeof(PhotoFrames));
		
		camara_snap=transform.FindChild("snap");
		
		//Tamanio camara
		CamaraMenu camaraMenu = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
		// The last camera component found wins, so CameraMenuPhoto overrides the others; with none
		// of the four, width stays 0.
		float width = 0;
		if (camaraMenu) width = camaraMenu.limit_w;

		CamaraPlayer camaraPlayer = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
		if (camaraPlayer) width = camaraPlayer.limit_w;
		
		Camara camara = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
		if (camara) width = camara.limit_w;

		CameraMenuPhoto cameraMenuPhoto = (CameraMenuPhoto)Camera.mainCamera.GetComponent(typeof(CameraMenuPhoto));
		if (cameraMenuPhoto) width = cameraMenuPhoto.limit_w;

		Transform header = (Transform)GameObject.Find("header").transform;
		if (header)
		{
			Vector3 headerPosition = header.position;
			// Aligns the header's top edge with the top of the view: ortho size 5 and header
			// height 1 give y = 4.5.
			headerPosition.y = Camera.mainCamera.orthographicSize - header.lossyScale.y/2;
			header.position = headerPosition;
			float originalWidth = header.localScale.x;
			Vector3 headerScale = header.localScale;
			headerScale.x = width*2;
			header.localScale = headerScale;
			foreach(Transform childs in header.transform)
			{
				LocalInfo.MutantSetActiveRecursively(childs.gameObject,false);
				
				Vector3 childScale = childs.localScale;
				// Undoes the header's stretch so children keep their width: stretching 2 to 8 is a
				// factor of 4, so a child at 1 becomes 0.25.
				childScale.x = childs.localScale.x / (header.localScale.x / originalWidth);
				childs.localScale = childScale;

				LocalInfo.MutantSetActiveRecursively(childs.gameObject,true);
			}
		
			//frame
			Transform frame = (Transform)transform.FindChild("frame");
			if (frame)
			{
				Vector3 frameScale = frame.localScale;
				frameScale.x = width*2;
				frameScale.y = width*2;
				frame.localScale = frameScale;
				
				Vector3 framePosition = frame.position;
				// Sits the frame just below the header: ortho 5, header 1 and frame 6 give y = 5 -
				// (1 + 3) = 1.
				framePosition.y = Camera.mainCamera.orthographicSize - (header.lossyScale.y + frame.lossyScale.y / 2);
				frame.position = framePosition;
				
				//Visor
				Transform visor = (Transform)transform.FindChild("visor");
				if (visor)
				{
					Vector3 visorScale = visor.localScale;
					// The visor is 80% of the frame's size and is centred on it.
					visorScale.y = 8f * frame.localScale.y / 10;
					visorScale.x = 8f * frame.localScale.x / 10;
					visor.localScale = visorScale;
					Vector3 visorPosition = visor.position;
					visorPosition.y = frame.position.y;
					visorPosition.x = frame.position.x;
					visor.position = visorPosition;
				}
			}
		
			//panel
			Transform panel = (Transform)transform.FindChild("panel");
			if (panel)
			{
				Vector3 panelScale = panel.localScale;
				// The panel fills the height left below the header and frame: 10 - 1 - 6 = 3, and
				// y = -5 + 1.5 = -3.5 puts it on the bottom edge.
				panelScale.y = Camera.mainCamera.orthographicSize*2 - header.lossyScale.y - frame.lossyScale.y;
				panelScale.x = width*2;
				panel.localScale = panelScale;
				
				Vector3 panelPosition = panel.position;
				panelPosition.y = -Camera.mainCamera.orthographicSize + panel.localScale.y / 2;
				panel.position = panelPosition;
				
				Transform botones = (Transform)transform.FindChild("share/botones");
				if (botones)
				{
					Vector3 botonesPosition = botones.position;
					botonesPosition.y = panel.position.y;
					botones.position = botonesPosition;
				}
			}
		}

		last_pick = null;

		// Frame lookups index photo_frames, so the camera opens only after the list is loaded.
		while(!photoFrames.carga_finalizada)
		{
			yield return null;
		}
		
		// ShowPhoto reads the captured image back from this media.png path.
		CameraPhotoInterface.ShowCamera(Application.persistentDataPath + "/media.png");
		
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(info.loadingScreen("","Blanco"));
	}
	
	
	public virtual IEnumerator UpdateFrame()
	{
		byte[] frame_data = null;

		while(!photoFrames.carga_finalizada)
		{
			yield return null;
		}

		// Tries the 512 frame in Resources first, then a downloaded PNG of the same name under
		// asset_bundles.
		Texture2D frame_texture = (Texture2D)Resources.Load("PhotoFrames/frames_512/" + photoFrames.photo_frames[num_frame_actual], typeof(Texture2D));
		if (frame_texture) frame_data = frame_texture.EncodeToPNG();
		else
		{
			WWW www = new WWW("file://" + Application.persistentDataPath + "/asset_bundles/photo_frames/frames_512/" + photoFrames.photo_frames[num_frame_actual] + ".png");

			yield return www;

			if (www != null && string.IsNullOrEmpty(www.error))
			{
				frame_data = www.bytes;
			}
		}

		yield return Resources.UnloadUnusedAssets();

		// Sends the frame's PNG bytes to the camera with the current index and the frame count.
		CameraPhotoInterface.SetFrame(frame_data, frame_data.Length, num_frame_actual, photoFrames.photo_frames.length);
	}
	
	public virtual IEnumerator PhotoSeted(string message)
	{
		// Expects "flag#number", e.g. "reflect#1.5": "reflect" mirrors the image, and float.Parse
		// throws if the second part is not a number.
		string[] message_cortado = message.Split(("#")[0]);
		yield return StartCoroutine(info.loadingScreen("Blanco",""));
		
		// The camera is released only after the loading screen coroutine has finished.
		CameraPhotoInterface.Liberate();
	
		StartCoroutine(ShowPhoto((message_cortado[0] == "reflect"), float.Parse(message_cortado[1])));
	}
	
	public virtual void PhotoCanceled(string message)
	{
		// Sets the destination and welcome flag before starting the loading screen, which runs as
		// a coroutine on info.
		info.level_should_load="Menu Principal";
		info.bOpenWelcomeMenu=true;
		info.setDestiniLoad(TiposPantallas.MenuPrincipal);
		info.StartCoroutine(info.loadingScreen("Blanco","",false,false));
		
		CameraPhotoInterface.Liberate();
	}
	
	public virtual void changeFrame(string mensage)
	{
		// The message is a signed step. Values past the end wrap to 0, values below 0 to the last
		// index: with 5 frames, 4+1 gives 0 and 0-1 gives 4.
		num_frame_actual += int.Parse(mensage);
		if (num_frame_actual >= photoFrames.photo_frames.length) num_frame_actual = 0;
		else if (num_frame_actual < 0) num_frame_actual = photoFrames.photo_frames.length-1;
		StartCoroutine(UpdateFrame());
	}
	
	public virtual IEnumerator ShowPhoto(bool reflect, float height)
	{
		FlurryUnityPlugin.LogEvent("Set Picture");
		info.photo_coldown = System.DateTime.Now;
		float visor_y = camara_snap.FindChild("visor").position.y;
		
		WWW www = new WWW("file:///" + Application.persistentDataPath + "/media.png");
		yield return www;

		LocalInfo.MutantSetActiveRecursively(camara_snap.gameObject,true);

		// The camera has to see the captured image on the snap visor before photo_texture is read.
		camara_snap.FindChild("visor").renderer.material.mainTexture = www.texture;
		
		//girar visor
		if (reflect)
		{
			Vector3 visorScale = camara_snap.FindChild("visor").localScale;
			// Negating y scale flips the visor vertically for mirrored shots.
			visorScale.y = (camara_snap.FindChild("visor").localScale.y * -1);
			camara_snap.FindChild("visor").localScale = visorScale;
		}
		
		System.IO.File.Delete(Application.temporaryCachePath + "/media.png");
		
		// Prefers the 1024 frame and falls back to the downloaded 512 PNG.
		Texture2D frame_texture = (Texture2D)Resources.Load("PhotoFrames/frames_1024/" + photoFrames.photo_frames[num_frame_actual], typeof(Texture2D));

		if (!frame_texture)
		{
			//Busca frame por si se ha descargado por assets
			www = new WWW("file://" + Application.persistentDataPath + "/asset_bundles/photo_frames/frames_512/" + photoFrames.photo_frames[num_frame_actual] + ".png");
			
			yield return www;

			if (www != null && string.IsNullOrEmpty(www.error))
			{
				frame_texture = www.texture;
			}
		}

		yield return Resources.UnloadUnusedAssets();

		camara_snap.FindChild("frame").renderer.material.mainTexture = frame_texture;

		// Waits one frame so the new visor and frame textures are rendered before photo_texture is
		// read.
		yield return null;

		Texture2D photo_2d = new Texture2D(photo_texture.width, photo_texture.height, TextureFormat.RGB24, false);
		// ReadPixels copies from the active RenderTexture, so it is set just for the read; Apply
		// uploads the pixels.
		RenderTexture.active = photo_texture;
		photo_2d.ReadPixels(new Rect(0,0,photo_texture.width,photo_texture.height),0,0);
		RenderTexture.active = null;
		photo_2d.Apply();

		LocalInfo.MutantSetActiveRecursively(camara_snap.gameObject,false);
		
		SetPick(photo_2d);

		if (WallpaperInterface.havePermisions())
		{
			//esperar que no se este haciendo ya otra foto
			while(haciendo_foto) yield return null;
			haciendo_foto = true;
			
			WallpaperInterface.error = false;
			
			byte[] data = photo_2d.EncodeToPNG();
			
			WallpaperInterface.havePermisions();
		
			WallpaperInterface.SaveImage (data, data.Length);
			
			data = null;
			
			// Polls each frame until WallpaperInterface reports the save done.
			while (WallpaperInterface.finish == false)
			{
				yield return null;
			}

			yield return Resources.UnloadUnusedAssets ();

			haciendo_foto = false;
		}
		// Permissions are checked again, and without them a notice is shown instead of a save.
		if (!WallpaperInterface.havePermisions())
		{
			NotificationPopup new_popup = (NotificationPopup)((GameObject)Instantiate((GameObject)Resources.Load("Notification/NotificationPopup", typeof(GameObject)))).GetComponent(typeof(NotificationPopup));
			new_popup.name = "NotPermisionsNotificationPopup";
			new_popup.ChangeHeader("n_header_attention", 1);
			new_popup.ChangeImage("n_illust_atencion");
			// The button finds the popup by the name set above, so the two names must match.
			new_popup.AddButton("m_btext_accept", () => {Destroy(GameObject.Find("NotPermisionsNotificationPopup"));}, 0, false);
			new_popup.AddText("Please, activate permissions to access the camera\nin order to start downloading the image.");
			new_popup.RepositionNotification(false);
		}
	}

	public virtual void SetPick (Texture2D pick)
	{
		// Shows the result UI with the picture on the visor, then starts the loading screen.
		last_pick = pick;
		Transform botones = transform.FindChild("botones");
		LocalInfo.MutantSetActiveRecursively(botones.gameObject,true);
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("frame").gameObject,true);
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("panel").gameObject,true);
		
		Transform cosa = transform.FindChild("visor");
		LocalInfo.MutantSetActiveRecursively(cosa.gameObject,true);
		cosa.renderer.material.mainTexture = last_pick;
		
		StartCoroutine(info.loadingScreen("","Blanco"));
	}
}
