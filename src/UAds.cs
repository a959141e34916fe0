/*
 * Static wrappers over Unity Ads that check readiness and show an ad, either for the default
 * placement or for a named one with a result callback; FinishPlate uses the named overloads with
 * rewardedVideo.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class UAds {

    public static bool IsVideoReady() {
        return Advertisement.IsReady();
    }

    public static void ShowVideo() {
        Advertisement.Show();
    }

    public static bool IsVideoReady(string zoneId) {
        return Advertisement.IsReady(zoneId);
    }

    public static void ShowVideo(string zoneId, Action<ShowResult> callback) {
        // The callback goes in resultCallback, so it receives the ad's ShowResult when the ad
        // ends.
        var options = new ShowOptions
        {
            resultCallback = callback
        };

        Advertisement.Show(zoneId, options);
    }
}
