// Stand-in for the StartApp ads SDK (StartApp.StartAppWrapper): loads succeed and call back, a loaded rewarded video counts as watched, nothing is shown.
namespace StartApp
{
    public static class StartAppWrapper
    {
        public interface VideoListener
        {
            void onVideoCompleted();
        }

        public interface AdEventListener
        {
            void onReceiveAd();
            void onFailedToReceiveAd();
        }

        public enum AdMode
        {
            REWARDED_VIDEO
        }

        private static bool inited;
        private static bool videoLoaded;
        private static VideoListener videoListener;

        public static void init()
        {
            inited = true;
        }

        public static void setVideoListener(VideoListener listener)
        {
            videoListener = listener;
        }

        /// <summary>Loads at once after init(); before init() the load fails.</summary>
        public static void loadAd(AdMode mode, AdEventListener listener = null)
        {
            videoLoaded = inited;
            if (listener == null)
            {
                return;
            }
            if (inited)
            {
                listener.onReceiveAd();
            }
            else
            {
                listener.onFailedToReceiveAd();
            }
        }

        /// <summary>Plays the loaded rewarded video to the end (and uses it up); without one, nothing happens.</summary>
        public static void showAd()
        {
            if (!videoLoaded)
            {
                return;
            }
            videoLoaded = false;
            if (videoListener != null)
            {
                videoListener.onVideoCompleted();
            }
        }

        public static void showSplash()
        {
        }
    }
}
