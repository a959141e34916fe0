// Stand-in for the Unity Ads service (not the real one): it always has a video ready, and each show
// ends at once, handing ShowResult.Finished to the callback when there is one.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        /// <summary>
        /// How many videos were shown in this process.
        /// </summary>
        public static int shown;

        public static bool IsReady(string placementId = null) {
            return true;
        }

        public static void Show(string placementId = null, ShowOptions options = null) {
            shown++;
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
