using UnityEngine;

public class CameraPhotoInterface {
	
	
#if UNITY_ANDROID
	
	private static AndroidJavaObject photo_android;
	
	private static void _ShowCamera(string url = "") {
		if(photo_android == null) {
			photo_android = new AndroidJavaObject("com.weldator.MutantPhoto.MutantPhoto");
		}
		photo_android.Call("_ShowCamera", url);
	}
	

	private static void _SetFrame(byte[] frame_texture, int frame_size, int number_frame, int total_frames) {
		photo_android.Call("_SetFrame", frame_texture, frame_size);
	}
	
	private static void _Liberate() {
		photo_android.Call("_Liberate");
		photo_android = null;
	}
	
	#else
	
	private static void _ShowCamera(string url = "") {}
	
	private static void _SetFrame(byte[] frame_texture, int frame_size, int number_frame, int total_frames) {}
	
	private static void _Liberate () {}
	
	#endif
	
	public static void ShowCamera(string url = "") {
		_ShowCamera(url);
	}
	
	public static void SetFrame(byte[] frame_texture, int frame_size, int number_frame, int total_frames) {
		_SetFrame(frame_texture, frame_size, number_frame, total_frames);
	}

	public static void Liberate() {
		_Liberate();
	}
}
