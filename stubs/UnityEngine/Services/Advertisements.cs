// Stand-in for Unity Ads (UnityEngine.Advertisements), not the library itself: a plain stand-in that
// lets the game's code run; every ad is ready and a shown ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ads: " + placementId + " shown and finished");
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
