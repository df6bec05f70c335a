// Stand-in for the video ad service's SDK (UnityEngine.Advertisements): every zone is ready once initialized, and a show finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized;
        public static bool isSupported { get { return true; } }
        public static bool isShowing { get; private set; }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string zoneId)
        {
            return isInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            if (!isInitialized)
                return;
            isShowing = true;
            Debug.Log("ad: " + (zoneId ?? "default"));
            isShowing = false;
            // Reports Finished before Show returns; in Unity Ads the callback comes only after the
            // ad closes.
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}
