// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialises at once; a share completes with no error and no post id.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        /// <summary>Completes at once: no error and no post id, or an error when Init has not been called.</summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
            {
                callback(new ShareResult(IsInitialized ? null : "FB.Init has not been called"));
            }
        }

        private class ShareResult : IShareResult
        {
            public ShareResult(string error)
            {
                Error = error;
            }

            public bool Cancelled { get; private set; }
            public string Error { get; private set; }
            public string PostId { get; private set; }
        }
    }
}
