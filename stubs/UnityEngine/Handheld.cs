// Stand-in for UnityEngine.Handheld (Unity engine): the phone's full-screen video player. The movie
// ends at once, as when the user skips it.
namespace UnityEngine
{
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            return true;
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full
    }

    public enum FullScreenMovieScalingMode
    {
        Fill = 3
    }
}
