using UnityEngine;

public class WallpaperInterface {
	
	public static bool finish;
	public static bool error;
	public static string lastImage;
	
#if UNITY_ANDROID
	
	private static AndroidJavaObject wallpaper_android;
	
	private static AndroidJavaObject _Plugin() {
		if(wallpaper_android == null) {
			wallpaper_android = new AndroidJavaObject("com.weldator.MutantWallpaper.MutantWallpaper");
		}
		return wallpaper_android;
	}
	
	private static bool _havePermisions() {
		return _Plugin().Call<bool>("havePermisions");
	}
	
	private static string _SaveImage(byte[] image, int size) {
		return _Plugin().Call<string>("saveImage", image, size);
	}
	
	private static bool _SetWallpaper(byte[] image, int size) {
		return _Plugin().Call<bool>("setWallpaper", image, size);
	}
	
	#else
	
	private static bool _havePermisions() { return false; }
	
	private static string _SaveImage(byte[] image, int size) { return null; }
	
	private static bool _SetWallpaper(byte[] image, int size) { return false; }
	
	#endif
	
	public static bool havePermisions() {
		return _havePermisions();
	}
	
	// Guarda la imagen en la galeria; lastImage es la ruta de la imagen guardada
	public static void SaveImage(byte[] image, int size) {
		finish = false;
		lastImage = _SaveImage(image, size);
		error = string.IsNullOrEmpty(lastImage);
		finish = true;
	}
	
	public static void SetWallpaper(byte[] image, int size) {
		finish = false;
		error = !_SetWallpaper(image, size);
		finish = true;
	}
}
