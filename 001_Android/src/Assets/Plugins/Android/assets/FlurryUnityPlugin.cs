using UnityEngine;
using System.Collections.Generic;

#if UNITY_IPHONE
#endif

public class FlurryUnityPlugin : MonoBehaviour
{
	#region Singleton
	
	private static FlurryUnityPlugin m_Instance;

	public static bool firstlogin = false;
	public static Dictionary<string, string> AdMobJetBeeZones = new Dictionary<string, string>()
	{
		{"JetBeeLoading", "YOUR_LOADING_ZONE_ID"},
		{"JetBeeCinema", "YOUR_CINEMA_ZONE_ID"},
		{"JetBeeCinema1.03", "YOUR_ADMOB_CINEMA_UNIT_ID"},
		{"JetBeeLoading1.03", "YOUR_ADMOB_LOADING_UNIT_ID"},
		{"JetBeeLoadingBanner1.03", "YOUR_ADMOB_LOADING_BANNER_UNIT_ID"}
	};

	public static FlurryUnityPlugin Instance()
	{
		if (m_Instance != null)
			return m_Instance;
		
		GameObject go = new GameObject("FlurryUnityPlugin");
		m_Instance = go.AddComponent<FlurryUnityPlugin>();
		DontDestroyOnLoad(m_Instance);
		return m_Instance;
	}
	
	#endregion
	
#if UNITY_ANDROID
	private static AndroidJavaObject mFlurryAgent = new AndroidJavaObject("com.flurry.android.FlurryAgent");
	private static AndroidJavaClass unity_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    private static AndroidJavaObject launcher;

	public static void LogEvent(string EventString)
	{
		_LogEvent(EventString);
	}
	
	public static void LogEventWithTime(string EventString)
	{
		_LogEventWithTime(EventString);
	}
	
	public static void LogEventWithParams(string EventString, string StringValue, string StringName)
	{
		_LogEventWithParams(EventString, StringValue, StringName);
	}

	public static void EndTimeEvent(string eventName)
	{
		_EndTimeEvent(eventName);
	}

	public static void _InitFlurryPlugin()
	{
		AndroidJavaObject activity = unity_class.GetStatic<AndroidJavaObject>("currentActivity");
		mFlurryAgent.CallStatic("onStartSession", activity, "YOUR_FLURRY_API_KEY");

        //Inicializamos Launcher
        AndroidJavaClass launc = new AndroidJavaClass("com.weldator.jetbee.Launcher");
        launcher = launc.GetStatic<AndroidJavaObject>("launcher");

    }

	public static void _EndSesion()
	{
		AndroidJavaObject activity = unity_class.GetStatic<AndroidJavaObject>("currentActivity");
		mFlurryAgent.CallStatic("onEndSession", activity);
	}


	public static void _LogEvent(string EventString)
	{
		mFlurryAgent.CallStatic("logEvent", EventString);

	}
	
	public static void _LogEventWithTime(string EventString)
	{	
		mFlurryAgent.CallStatic("logEvent", EventString, true);
	}

	public static void _LogEventWithParams(string EventString, string StringValue, string StringName)
	{	
		AndroidJavaObject param = new AndroidJavaObject("java.util.HashMap");
		System.IntPtr put = AndroidJNIHelper.GetMethodID(param.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

		object[] args = new object[2]; 
		
		AndroidJavaObject stringName = new AndroidJavaObject("java.lang.String", StringName);
		AndroidJavaObject stringValue = new AndroidJavaObject("java.lang.String", StringValue);
		
		args[0] = stringName;
		args[1] = stringValue;
		
		AndroidJNI.CallObjectMethod(param.GetRawObject(), put, AndroidJNIHelper.CreateJNIArgArray (args));
	
		mFlurryAgent.CallStatic("logEvent", EventString, param);
	}

	public static void _EndTimeEvent(string eventName)
	{
		AndroidJavaObject param = new AndroidJavaObject("java.util.HashMap");
		mFlurryAgent.CallStatic("endTimedEvent", eventName, param);
	}

	public static void AdMobInitPlugin(int zone_count, string[] zone_ids)
	{
		Instance();
	}

	public static void AdMobCacheFullscreenAd(string AdZoneName)
	{
	}

	public static void AdMobShowFullscreenAd(string AdZoneName)
	{
        porcentaje_visto = 0;
        if (AdZoneName == AdMobJetBeeZones["JetBeeCinema1.03"]) {
            Debug.Log("Mostramos video de publicidad");
            bool perro = launcher.Call<bool>("displayIncentivizedAdvert", "--", false);
        }
	}

	public static bool AdMobIsReadyFullscreenAd(string AdZoneName)
	{
        bool isReady = false;
        if (AdZoneName == AdMobJetBeeZones["JetBeeCinema1.03"])
        {
            isReady = launcher.Call<bool>("isVideoAvailable", true);
        }
        return isReady;
    }

	public static bool AdMobIsFullscreenAdShown()
	{
		return playing_video;
	}

	private static bool playing_video = false;
	public void onVungleAdStart(string mensag)
	{
		playing_video = true;
	}
	
	public void onVungleAdEnd(string mensag)
	{
		playing_video = false;
	}


	private static int porcentaje_visto = 0;
	public void onVungleView(string mensag)
	{
		porcentaje_visto = System.Convert.ToInt32(mensag);
		playing_video=false;
	}
	
	public static bool AdMobWasLastVideoCompleted()
	{
		return porcentaje_visto>=80;
	}

	public static void AdMobCacheBannerAd(string AdZoneName)
	{
	}

	public static bool AdMobIsBannerAdShown()
	{
		return false;
	}

	public static bool AdMobIsBannerAdOpened()
	{
		return false;
	}
	
	public static void AdMobShowBannerAd(string AdZoneName)
	{
	}

	public static void AdMobHideBannerAd(string AdZoneName)
	{
	}

	public static string ObtainODIN1()
	{
		return "undefined";
	}
#endif
}
