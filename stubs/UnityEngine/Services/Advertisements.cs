// Stand-in for the Unity Ads service (UnityEngine.Advertisements): once initialised, an ad is ready, and
// showing it reports its result through ShowOptions.resultCallback straight away (Finished unless a test
// sets NextResult). Tests may also make it not ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Test hooks: whether an ad is loaded, and how the next shown ad ends.
        public static bool Ready { get; set; } = true;
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        private static bool initialized;

        // An ad plays out within Show, so none is ever showing between frames.
        public static bool isShowing => false;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            UnityEngine.PlayerLoop.Log("[Ads] initialised (game " + gameId + (testMode ? ", test mode" : "") + ")");
        }

        public static bool IsReady(string placementId) => initialized && Ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? NextResult : ShowResult.Failed;
            UnityEngine.PlayerLoop.Log("[Ads] show " + placementId + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
