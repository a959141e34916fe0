/*
 * End-of-run panel: Finish shows the score, stores a new best in PlayerPrefs and decides whether
 * the restart button appears, and Restart reloads scene 0. When the current game count is listed
 * and the video is ready, Restart first plays a rewarded video. The static gamesCount survives
 * scene reloads, so it counts games since the app started.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class FinishPlate : MonoBehaviour {
    public GameObject pauseGO;
    public GameObject restartButton;
    public Text currentScore;
    public Text bestScore;

    public List<int> timeToShowVideo = new List<int>();

    private static int gamesCount = 0;

    public void Finish(int score) {
        gameObject.SetActive(true);

        pauseGO.SetActive(false);

        restartButton.SetActive(false);

        currentScore.text = score.ToString();

        var bestScoreVal = PlayerPrefs.GetInt("BeStScOrE", 0);
        if (score > bestScoreVal) {
            bestScoreVal = score;
            PlayerPrefs.SetInt("BeStScOrE", bestScoreVal);
        }

        bestScore.text = bestScoreVal.ToString();

        gamesCount++;
        // Example: with the list {3, 6}, the button appears after the third and sixth games, and
        // only if the video is ready.
        restartButton.SetActive(timeToShowVideo.Contains(gamesCount) && UAds.IsVideoReady("rewardedVideo"));
    }

    public void Restart() {
        if (timeToShowVideo.Contains(gamesCount) && UAds.IsVideoReady("rewardedVideo")) {
            // Reload runs on any ad result: finished, skipped or failed.
            UAds.ShowVideo("rewardedVideo", (ShowResult result) =>
            {
                Reload();
            }
            );
        }
        else {
            Reload();
        }
    }

    private void Reload() {
        restartButton.transform.parent.gameObject.SetActive(false);

        SceneManager.LoadScene(0);
    }
}
