// Stand-in for UnityEngine.Handheld (Unity engine): the phone's full-screen video player. The movie
// is recorded as played and ends at once, as when the user skips it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Handheld
    {
        public static readonly List<string> moviesPlayed = new List<string>();

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            moviesPlayed.Add(path);
            return true;
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public enum FullScreenMovieScalingMode
    {
        None,
        AspectFit,
        AspectFill,
        Fill
    }
}
