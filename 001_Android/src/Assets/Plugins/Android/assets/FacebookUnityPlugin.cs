using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MiniJSON;

public class FacebookUnityPlugin : MonoBehaviour
{

	#region Singleton
	private static FacebookUnityPlugin m_Instance;
	private static string user_name=null;
	private static string user_id=null;
	public static bool use_weibo = true;
	private static AndroidJavaObject facebook_android;
	private static int statusPostfacebook = -2;
	private static List<FacebookFriend> friends_list = new List<FacebookFriend>(); 
	
	public static FacebookUnityPlugin Instance()
	{
		if (m_Instance != null)
			return m_Instance;
		
		GameObject go = new GameObject("FacebookUnityPlugin");
		m_Instance = go.AddComponent<FacebookUnityPlugin>();
		DontDestroyOnLoad(m_Instance);
		return m_Instance;
	}
	#endregion
	
	//......FACEBOOK CORE........

	public static void FacebookInit()
	{
		Instance();
		if(facebook_android == null) facebook_android = new AndroidJavaObject("com.weldator.unityplugins.weibo.MutantWeibo");
	}

	private static void RequestPermissions(string permissions)
	{
#if UNITY_ANDROID
		if(facebook_android == null) FacebookInit();
		facebook_android.Call("authorize");

#endif
	}

	private static void FacebookGetAlbum(string album, string description)
	{

	}
	
	public static bool FacebookIsSessionValid()
	{
#if UNITY_ANDROID
		if(facebook_android == null) FacebookInit();
		return facebook_android.Call<bool>("isSessionValid");
#else
		return false;
#endif
	}
	
	private static void FacebookIsLikePage()
	{
#if UNITY_ANDROID
		postKOFacebookUnity();
#endif
	}
	

	public static void FacebookRequestUserInfo()
	{
		if(use_weibo) {}
	}
	
	private static string FacebookGetName()
	{
		return user_name;
	}

	private static string FacebookGetUserID()
	{
		return user_id;
	}

	private static void _FacebookRequestFriendInfo()
	{
#if UNITY_ANDROID
		if( (facebook_android != null) && (FacebookIsSessionValid())  ) {
			facebook_android.Call("requestUserFriends");
		
		}
		else {
			FacebookInit();
			postKOFacebookUnity();
		}
#endif
	}

	public static int FacebookGetNumberOfFriends()
	{
		return friends_list.Count;
	}

	private static void FacebookPostRequestTo(string friendID, string message)
	{
#if UNITY_ANDROID
		facebook_android.Call("_ShareText", message);
#endif
	}
	
	private static void FacebookPostToFeed(string name, string caption, string description, string link, string pictureLink)
	{
#if UNITY_ANDROID
			if(use_weibo && FacebookIsSessionValid()) {
				facebook_android.Call("_ShareText", description + " " + link);
			}
			else postKOFacebookUnity();
#endif
	}
	

	public static void FacebookPostImage(byte[] texture, int size, string album, string description)
	{
#if UNITY_ANDROID
			FlurryUnityPlugin.LogEvent("Share Picture");
			facebook_android.Call("_ShareImage", album);
#endif
	}

	private static void FacebookPostToFriendFeed(System.IntPtr to, System.IntPtr name, System.IntPtr caption, System.IntPtr description, System.IntPtr link, System.IntPtr pictureLink)
	{
#if UNITY_ANDROID
		postOKFacebookUnity();
#endif
	}

	private static void FacebookPublishOpengraph(System.IntPtr accion, System.IntPtr objeto, System.IntPtr url)
	{
#if UNITY_ANDROID
		postOKFacebookUnity();
#endif
	}


	public void setFriends(string nothing)
	{
		AndroidJavaObject list=facebook_android.Call<AndroidJavaObject>("getFriends");
		friends_list = new List<FacebookFriend>();
		for(int i=0;i<list.Call<int>("total");i++)
		{
			FacebookFriend friend;
			friend=new FacebookFriend();
			AndroidJavaObject temp=list.Call<AndroidJavaObject>("getFriend",i);
			friend.friend_id=temp.Call<string>("getCode");
			friend.friend_name=temp.Call<string>("getName");
			friends_list.Add(friend);
		}
		postOKFacebookUnity();
	}
	
	public void setUserInfo(string json_string)
	{
		Dictionary<string, object> user_data_dic = MiniJSON.Json.Deserialize(json_string) as Dictionary<string, object>;
		user_id = user_data_dic["id"].ToString();
		user_name = user_data_dic["screen_name"].ToString();
	
		postOKFacebookUnity();
	}
	
	
	

	public void postFacebookUnity(string mensage) {
		if(mensage=="OK") postOKFacebookUnity();
		else if(mensage=="KO") postKOFacebookUnity();
		else if(mensage=="ERROR") postERRORFacebookUnity();
	}
	
	public static List<FacebookFriend> GetAllFacebookFriends()
	{
		return friends_list;
	}

	public static void FacebookPostRequest(string friendID, string message)
	{
		setBussy();
		FacebookPostRequestTo(friendID, message);
	}
	
	public static void FacebookPostRequestGift(string friendID, string message)
	{
		setBussy();
		if(use_weibo) { 
			postOKFacebookUnity();
		} 
		else { 
			FacebookPostRequestTo(friendID, message);
		}
	}

	public static void FacebookRequestFriendInfo()
	{
		setBussy();

		_FacebookRequestFriendInfo();
	}

	public static string GetUserID()
	{
		return FacebookGetUserID();
	}
	
	public static string GetUserName()
	{
		return FacebookGetName();
	}
	
	public static void FacebookLogin()
	{
		setBussy();
		RequestPermissions("read_friendlists,publish_stream,publish_actions,user_likes,user_photos");
	}
	
	public static void FacebookPostFeedMessage(string name, string caption, string description, string link,  string pictureLink)
	{
		setBussy();
		FacebookPostToFeed(name, caption, description, link, pictureLink);
	}
	
	public static void FacebookPostFeedFriendMessage(string to, string name, string caption, string description, string link,  string pictureLink)
	{
		setBussy();
		FacebookPostToFriendFeed(Marshal.StringToHGlobalAnsi(to), 
		                         Marshal.StringToHGlobalAnsi(name), 
		                         Marshal.StringToHGlobalAnsi(caption), 
		                         Marshal.StringToHGlobalAnsi(description),
		                         Marshal.StringToHGlobalAnsi(link),
		                         Marshal.StringToHGlobalAnsi(pictureLink));
	}
	
	public static void FacebookReadPermission()
	{
		setBussy();
		RequestPermissions("read_friendlists,publish_stream,user_likes");
	}
	
	public static void FacebookWritePermission()
	{
		setBussy();
		RequestPermissions("publish_actions,publish_stream,user_photos");
	}
	
	public static void FacebookPublisAction(string accion, string objeto, string url)
	{
		setBussy();
		FacebookPublishOpengraph(Marshal.StringToHGlobalAnsi(accion), Marshal.StringToHGlobalAnsi(objeto), Marshal.StringToHGlobalAnsi(url));
	}
	
	public static  void FacebookLikeJetbee()
	{
		setBussy();
		FacebookIsLikePage();
	}
	
	public static  void FacebookPostMessageDone()
	{
#if UNITY_ANDROID
		FlurryUnityPlugin.LogEvent("Facebook post message");
#endif
	}
	
	public static  void FacebookInvite()
	{
#if UNITY_ANDROID
		FlurryUnityPlugin.LogEvent("Facebook post message");
#endif
	}
	
	public static void GetAlbum(string album, string descripcion)
	{
		setBussy();
		FacebookGetAlbum(album, descripcion);
	}
		
	public static void postOKFacebookUnity() {
		if(isPending()) 
			statusPostfacebook = 1;
	}

	public static void postKOFacebookUnity() {
		if(isPending()) 
			statusPostfacebook = 0;
	}
	
	public static void postERRORFacebookUnity() {
		if(isPending()) {
			if(FacebookIsSessionValid()) FacebookLogin();
			statusPostfacebook = 2;
		}
	}
	
	public static bool isBussy() {
		return statusPostfacebook>-2;
	}
	
	public static bool isPending() {
		return statusPostfacebook==-1;
	}
	
	public static void setBussy() {
		statusPostfacebook = -1;
	}

	public static void setUnbusy() {
		statusPostfacebook = -2;
	}

	public static bool FinishCanceled() {
		return statusPostfacebook == 0;
	}

	public static bool FinishOk() {
		return statusPostfacebook == 1;
	}
	
	public static bool FinishError() {
		return statusPostfacebook == 2;
	}
	
}
