// Stand-in for the Twitter plug-in (namespace Twitter: OAuth sign-in and tweeting): nobody is signed in, so every call answers with failure, without network.
using System.Collections;
using UnityEngine;

namespace Twitter
{
    public class RequestTokenResponse
    {
        public string Token;
        public string TokenSecret;
        public string TokenVerifier;
    }

    public class AccessTokenResponse
    {
        public string Token;
        public string TokenSecret;
        public string UserId;
        public string ScreenName;
    }

    public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);

    public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);

    public delegate void PostTweetCallback(bool success, bool unauthorized);

    public class API
    {
        // Coroutine: no request token is granted.
        public static IEnumerator GetRequestToken(string consumerKey, string consumerSecret, RequestTokenCallback callback)
        {
            if (callback != null) callback(false, null);
            yield break;
        }

        // No authorization page opens, so the user never verifies the token.
        public static void OpenAuthorizationPage(string requestToken, RequestTokenCallback callback)
        {
            if (callback != null) callback(false, null);
        }

        // Coroutine: no access token is granted.
        public static IEnumerator GetAccessToken(string consumerKey, string consumerSecret, string requestToken, string verifier, AccessTokenCallback callback)
        {
            if (callback != null) callback(false, null);
            yield break;
        }

        // Coroutine: the tweet is refused as unauthorized (no valid sign-in).
        public static IEnumerator PostTweet(string text, Texture2D image, string consumerKey, string consumerSecret, AccessTokenResponse response, PostTweetCallback callback)
        {
            if (callback != null) callback(false, true);
            yield break;
        }
    }
}
