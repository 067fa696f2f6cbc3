// Plain stand-in for the Unity Ads service: ready once initialised; a shown video finishes.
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
        static bool initialized;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady() => initialized;
        public static void Show(string placementId, ShowOptions options) => options.resultCallback(ShowResult.Finished);
    }
}
