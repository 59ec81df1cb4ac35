// Stand-in for Unity Ads (legacy API): always supported, ready once initialised, and an ad shown after that reports Finished.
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
        public string gamerSid { get; set; }

        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool _initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId)
        {
            _initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return _initialized;
        }

        /// <summary>
        /// Calls back at once (synchronously); nothing is shown.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(_initialized ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
