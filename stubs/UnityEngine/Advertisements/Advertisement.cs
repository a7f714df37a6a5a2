// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here; an ad is always ready and Show answers Failed, unless a test sets Advertisement.TestAnswersFinished.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Stand-in only, for tests: when true, Show answers Finished (the video watched to its end). Off by default.</summary>
        public static bool TestAnswersFinished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show " + placementId + ": no ad network, no ad shown");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(TestAnswersFinished ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
