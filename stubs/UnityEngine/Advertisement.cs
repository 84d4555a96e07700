// Stand-in for the Unity Ads service: no ads are ever ready unless a test sets them up with SetTestState; a shown ad is printed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool ready;
        static ShowResult result = ShowResult.Failed;
        /// <summary>
        /// Ignores placementId, unlike Unity Ads, which checks that placement.
        /// </summary>
        public static bool IsReady(string placementId) => ready;
        public static void Show(string placementId, ShowOptions options)
        {
            if (ready) Console.WriteLine("[Ad] " + placementId);
            options?.resultCallback?.Invoke(ready ? result : ShowResult.Failed);
        }

        public static void SetTestState(bool ready, ShowResult result)
        {
            Advertisement.ready = ready;
            Advertisement.result = result;
        }

        internal static void Reset() => SetTestState(false, ShowResult.Failed);
    }
}
