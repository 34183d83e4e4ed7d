/*
 * Loads the list of photo frame names and makes sure each frame's image is on disk at both 512 and
 * 1024 sizes before the photo menu uses it. Start reads the bundled default list and then, when
 * online, hands off to LocalInfo.callWebService; offline it calls loadPhotoFrames with null.
 * loadPhotoFrames falls back to a saved JSON file or the bundled resource and then calls
 * ComprobarFrames. If any image is missing, a popup offers a download: accepting fetches the
 * missing files, and cancelling drops the frames that are not available locally. Either way
 * carga_finalizada becomes true at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boo.Lang.Runtime;

[System.Serializable]
public class PhotoFrames : MonoBehaviour {
	/// <summary>
	/// Frame names as strings; this list is rebuilt on each successful load and filtered in place
	/// by UpdateFramesWithLocalData.
	/// </summary>
	public UnityScript.Lang.Array photo_frames = new UnityScript.Lang.Array();
	
	public bool carga_finalizada = false;

	private LocalInfo info;
	
	/// <summary>
	/// Frame names from the bundled resource; these count as present on disk even when no PNG
	/// exists.
	/// </summary>
	private List<string> default_frames;
	
	public virtual void Start () {
		// Must run before any other method here, because they all read info or default_frames.
		info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
			
		LoadDefaultFrames ();
		
		if (info.tieneInternet(false)){
			UnityScript.Lang.Array parameters = new UnityScript.Lang.Array();
			parameters.Push ("getPhotoFrames");

			StartCoroutine(info.callWebService (parameters, "PhotoFrames"));
		}else{
			StartCoroutine(loadPhotoFrames (null, false));
		}
	}

	public IEnumerator loadPhotoFrames(Dictionary<string,object> json, bool save){
		// Accepts only a response whose "end" is "OK" and which has a "photoframes" object;
		// anything else, including null, goes to the fallback branch.
		if (json != null && RuntimeServices.EqualityOperator(json["end"], "OK") && json.ContainsKey("photoframes")) {
			this.photo_frames = new UnityScript.Lang.Array();
			Dictionary<string,object> jframes = (Dictionary<string,object>) json["photoframes"];
			foreach (object frame in (IEnumerable) jframes["frames"]) {
				this.photo_frames.Push((string) frame);
			}
			if (save){
				this.localSavePhotoFrames();
			}
			ComprobarFrames ();
		} else {
			// Fallback order is the saved copy first, then the bundled resource; the parsed result
			// is fed back into this method.
			if (File.Exists(Application.persistentDataPath + "/JB_PhotoFrames.json")) {
				WWW www = new WWW("file://" + Application.persistentDataPath + "/JB_PhotoFrames.json");
				yield return www;
				Dictionary<string,object> json_inicial = LocalInfo.jsonToString(www.text);
				// The recursive call happens only when the parsed dictionary does not compare
				// equal to the rejected input. For example, null input with no saved file loads
				// the resource and recurses once with it.
				if (!RuntimeServices.EqualityOperator(json_inicial, json)){
					// A saved copy is never saved again, so save is forced to false here.
					this.StartCoroutine(this.loadPhotoFrames (json_inicial, false));
				}
			} else {
				TextAsset textAsset = ((TextAsset)(Resources.Load("CargaInicial/photoframes", typeof(TextAsset))));
				Dictionary<string,object> json_inicial = LocalInfo.jsonToString(textAsset.text);
				if (!RuntimeServices.EqualityOperator(json_inicial, json)){
					this.StartCoroutine(this.loadPhotoFrames (json_inicial, save));
				}
			}
		}
	}

	
	public virtual void LoadDefaultFrames(){
		default_frames = new List<string>();
		
		TextAsset textAsset = ((TextAsset)(Resources.Load("CargaInicial/photoframes", typeof(TextAsset))));
		Dictionary<string,object> json_inicial = LocalInfo.jsonToString(textAsset.text);

		Dictionary<string, object> jcategory = (Dictionary<string, object>)json_inicial ["photoframes"];
		
		foreach (object frame in (IEnumerable)jcategory["frames"]) {
			this.default_frames.Add ((string) frame);
		}
	}
	
	
	/// <summary>
	/// Writes JSON in the same shape loadPhotoFrames reads, e.g. for frames a and b:
	/// {"photoframes":{"frames":["a","b"],"Status":"OK"},"end":"OK"}.
	/// </summary>
	public virtual void localSavePhotoFrames(){
		string json = null;
		json = "{";
		json += ("\"photoframes\":{");
		json += ("\"frames\":[");
		for (int j = 0; j < this.photo_frames.Count; j++) {
			json += (("\"" + this.photo_frames[j] + "\""));
			// A comma goes after every name except the last: with Count 2, j=0 appends one and j=1
			// does not.
			if (j != (this.photo_frames.Count - 1)){
				json += (",");
			}
		}
		json += ("]");
		json += (",\"Status\":\"OK\"");
		json += ("}");
		json += (",\"end\":\"OK\"");
		json += ("}");

		this.info.setLocalInfo("PhotoFrames", json, false);
	}
	
	/// <summary>
	/// Shows the download prompt when any frame is missing. Otherwise it refreshes MenuPhoto right
	/// away and marks loading finished.
	/// </summary>
	public virtual void ComprobarFrames(){
		if (!HasAllPhotoFramesInLocal ()) {
			NotificationPopup notification = (NotificationPopup) ((GameObject) Instantiate (Resources.Load ("Notification/NotificationPopup"))).GetComponent (typeof(NotificationPopup));
			notification.name = "NotificationPopup";
			
			notification.ChangeHeader ("n_header_attention", 1);
			
			notification.ChangeImage ("n_illust_sad");
			notification.AddButton ("m_btext_accept", delegate {this.ApceptDownload();}, 0);
			notification.AddButton ("home_ranking_but_cancel", delegate {this.CancelDownload();}, 0);
			
			string notificationText = TextManager.GetText ("You need to download new content\nto access this option (#MB# MB)\nDo you want to continue?");
			
			// Uses the English text when no translation exists, so the #MB# replacement always has
			// a string to work on.
			if (string.IsNullOrEmpty (notificationText)) {
				notificationText = "You need to download new content\nto access this option (#MB# MB)\nDo you want to continue?";
			}
			
			notificationText = notificationText.Replace ("#MB#", "7.4");
			
			notification.AddText (notificationText);
			
			notification.RepositionNotification ();
			
			Vector3 position = notification.transform.position;
			position.z = -10.67f;
			notification.transform.position = position;
		}else{
			UpdateFramesWithLocalData();	
			
			StartCoroutine (((MenuPhoto)this.GetComponent(typeof(MenuPhoto))).UpdateFrame());
			
			this.carga_finalizada = true;
		}
	}
	
	public virtual bool UpdateFramesWithLocalData(){
		// Keeps the old list and rebuilds photo_frames with only the frames whose two sizes are
		// both local.
		UnityScript.Lang.Array temp_frameLists = this.photo_frames;
		
		this.photo_frames = new UnityScript.Lang.Array();
		
		for (int p = 0; p < temp_frameLists.Count; p++) {
			if (this.IsPhotoFrameInLocal((string) temp_frameLists[p])){
				photo_frames.Push (temp_frameLists[p]);
			}
		}
		
		return false;
	}
	
	public virtual void ApceptDownload(){
		this.StartCoroutine (StratDownload ());
	}

	public virtual IEnumerator StratDownload(){
		Destroy(GameObject.Find(("NotificationPopup")));
		yield return StartCoroutine(DowloadAllPhotoFrames());
		this.carga_finalizada = true;
	}
	
	
	public virtual void CancelDownload(){
		Destroy(GameObject.Find(("NotificationPopup")));
		
		UpdateFramesWithLocalData();
		
		StartCoroutine (((MenuPhoto)this.GetComponent(typeof(MenuPhoto))).UpdateFrame());
		
		this.carga_finalizada = true;
	}
	
	/// <summary>
	/// Does not stop at the first missing frame, so DLCpendientes grows by 2 for each missing
	/// frame, one for each image size.
	/// </summary>
	public virtual bool HasAllPhotoFramesInLocal(){
		bool has_all = true;
		
		for (int p = 0; p < this.photo_frames.Count; p++) {
			if (!IsPhotoFrameInLocal((string)this.photo_frames[p])){
				info.DLCpendientes += 2;
				has_all = false;
			}
		}
		
		return has_all;
	}
	
	
	/// <summary>
	/// True only when both sizes are present; the big check runs only if the small one passed.
	/// </summary>
	public virtual bool IsPhotoFrameInLocal(string frame){
		
		bool haveBundle = IsPhotoFrameInLocalSmall (frame);
		
		if(haveBundle){
			haveBundle = IsPhotoFrameInLocalBig (frame);
		}
			
		return haveBundle;
	}

	/// <summary>
	/// The 512 and 1024 checks differ only in folder; both accept a bundled default frame without a
	/// file.
	/// </summary>
	public virtual bool IsPhotoFrameInLocalSmall(string frame){
		if(File.Exists(Application.persistentDataPath + "/asset_bundles/photo_frames/frames_512/" + frame + ".png")){
			return true;
		} else {
			for (int i = 0; i < default_frames.Count; i++) {
				if (default_frames[i] == frame) {
					return true;
				}
			}
			return false;
		}
	}

	public virtual bool IsPhotoFrameInLocalBig(string frame){
		if(File.Exists(Application.persistentDataPath + "/asset_bundles/photo_frames/frames_1024/" + frame + ".png")){
			return true;
		} else {
			for (int i = 0; i < default_frames.Count; i++) {
				if (default_frames[i] == frame) {
					return true;
				}
			}
			return false;
		}
	}

	
	/// <summary>
	/// Shows the loading screen and then downloads the missing sizes one at a time, waiting for
	/// each. The final loadingScreen call is started but not awaited.
	/// </summary>
	public virtual IEnumerator DowloadAllPhotoFrames(){
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
	
		for(int i=0; i < this.photo_frames.Count; i++){
			if(!IsPhotoFrameInLocalSmall((string)this.photo_frames[i])){
				yield return StartCoroutine(DownloadPhotoframe("frames_512/" + this.photo_frames[i]));
			}
			
			if (!IsPhotoFrameInLocalBig((string)this.photo_frames[i])) {
				yield return StartCoroutine(DownloadPhotoframe("frames_1024/" + this.photo_frames[i]));
			}
		}

		StartCoroutine(info.loadingScreen(string.Empty, "Blanco" ));
	}

	/// <summary>
	/// The frame argument carries the size folder, e.g. "frames_512/name". The request URL and the
	/// target file both come from that value.
	/// </summary>
	public virtual IEnumerator DownloadPhotoframe(string frame){
		Directory.CreateDirectory (Application.persistentDataPath + "/asset_bundles/photo_frames/");
		Directory.CreateDirectory (Application.persistentDataPath + "/asset_bundles/photo_frames/frames_512/");
		Directory.CreateDirectory (Application.persistentDataPath + "/asset_bundles/photo_frames/frames_1024/");
		
		string targetPath = ResolveFramePath (frame);
		// An unresolvable path skips the request but still counts as installed, so the installed
		// count can still reach the pending total.
		if (targetPath == null) {
			info.DLCinstalados ++;
			yield break;
		}
		
		WWW www = new WWW(info.url_download_server + "asset_bundles/photo_frames/" + frame + ".png");
		// peticionesActivas counts requests in flight, and LoadingScreen.current_www exposes the
		// pending request while it runs.
		info.peticionesActivas++;
		LoadingScreen.current_www = www;
		
		yield return www;

		LoadingScreen.current_www = null;
			
		// Writes the file only when the request finished without error. The counters below change
		// whether or not the request succeeded.
		if (www != null && string.IsNullOrEmpty(www.error)){
			File.WriteAllBytes(targetPath, www.bytes);
		}
		info.peticionesActivas--;
		info.DLCinstalados ++;
	}

	private string ResolveFramePath(string frame){
		string baseDir = Path.GetFullPath (Application.persistentDataPath + "/asset_bundles/photo_frames/");
		// Trims any trailing separator and then adds exactly one, so the prefix check matches a
		// whole directory name and not a sibling such as photo_frames_x.
		baseDir = baseDir.TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath (baseDir + frame + ".png");
		// Returns null when the normalized path leaves the base folder, e.g. a name containing
		// "../../"; "frames_512/x" resolves inside it and is kept.
		if (!fullPath.StartsWith (baseDir, System.StringComparison.Ordinal)) {
			return null;
		}
		return fullPath;
	}
}
