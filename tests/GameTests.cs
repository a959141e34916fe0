using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

// The engine and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    public GameTests() {
        Time.timeScale = 1;
        Input.acceleration = new Vector3(0, 0, -1);
        SceneManager.builders[0] = Scene0.Build;
        SceneManager.LoadScene(0);
    }

    private static void Run(float seconds) {
        for (var frames = seconds * Application.targetFrameRate; frames > 0.5f; --frames) {
            Engine.Frame();
        }
    }

    private static void RunUntil(Func<bool> condition) {
        for (var frames = 0; !condition(); ++frames) {
            Assert.True(frames < 3000);
            Engine.Frame();
        }
    }

    private static Level[] Track() {
        return UnityEngine.Object.FindObjectsOfType<Level>().OrderBy(l => l.transform.position.x).ToArray();
    }

    [Fact]
    public void TiltSetsGravityOnlyAfterStart() {
        Input.acceleration = new Vector3(1, 0, 0);
        Run(1);
        Assert.Equal(-3, Scene0.player.transform.position.x);
        Assert.Equal(0, Physics2D.gravity.magnitude);

        Scene0.player.Activate();
        Run(1);
        Assert.Equal(3, Physics2D.gravity.x, 4);
        Assert.True(Scene0.player.transform.position.x > -2);

        Input.acceleration = new Vector3(0, 0, -1);
        Run(0.1f);
        Assert.Equal(0, Physics2D.gravity.magnitude);
    }

    [Fact]
    public void SpeedIsCappedAndGameOverStopsSteering() {
        Scene0.player.Activate();
        Input.acceleration = new Vector3(0, 1, 0);
        Run(10);
        // The cap runs before the physics step adds one frame of gravity.
        Assert.InRange(Scene0.player.rigid.velocity.magnitude, 10, 10 + 3f / 30);

        GameMessenger.Get<MessageGameOver>().Send();
        Input.acceleration = new Vector3(-1, 0, 0);
        var position = Scene0.player.transform.position;
        Run(1);
        Assert.True(Scene0.player.rigid.isKinematic);
        Assert.Equal(3, Physics2D.gravity.y, 4);
        Assert.Equal(position.y, Scene0.player.transform.position.y);
    }

    [Fact]
    public void TrackIsChainedWithAGapInEachWall() {
        var track = Track();
        Assert.Equal(6, track.Length);
        for (var i = 1; i < track.Length; ++i) {
            Assert.Equal(track[i - 1].finishPoint.position.x, track[i].startPoint.position.x, 4);
        }

        foreach (var level in track) {
            var rows = level.stoneLevels;
            var down = rows.FindIndex(r => !r.activeSelf);
            var hole = level.minHoleSize + 1;
            Assert.Equal(hole, rows.Count(r => !r.activeSelf));
            Assert.All(rows.Skip(down).Take(hole), r => Assert.False(r.activeSelf));
            Assert.InRange(down, level.minDown, rows.Count - level.minUp - hole);
            for (var i = 0; i < rows.Count; ++i) {
                Assert.All(rows[i].GetComponentsInChildren<SpriteRenderer>(true), r => Assert.Equal(i >= down ? "UpWall" : "DownWall", r.sortingLayerName));
            }
            Assert.Equal(rows[down + hole / 2].transform.GetChild(1).position.y, level.levelCenter.position.y);

            var decoration = level.GetComponentInChildren<RandomObject>();
            Assert.True(decoration == null || decoration.objects.Count(o => o.activeSelf) == 1);
        }
    }

    [Fact]
    public void TiersSetTheBearsSpeed() {
        var level = Scene0.levelGenerator.startLevelBlock;
        var speeds = new[] { 0.5f, 0.5f, 1, 1, 2, 2, 4, 4, 6 };
        var numbers = new[] { 0, 2, 3, 9, 10, 19, 20, 39, 40 };
        for (var i = 0; i < numbers.Length; ++i) {
            level.Init(numbers[i]);
            Assert.Equal(speeds[i], level.bearForwardSpeed);
        }
    }

    [Fact]
    public void PassingWallsCountsAndMovesTheOldestLevelToTheEnd() {
        var secondWall = Track()[1];
        Scene0.player.Activate();
        Input.acceleration = new Vector3(1, 0, 0);
        RunUntil(() => Scene0.levelGenerator.levelLabel.text == "3");
        var third = Time.time;
        Assert.Equal(10, secondWall.transform.position.x, 4);

        RunUntil(() => Scene0.levelGenerator.levelLabel.text == "4");
        Assert.Equal(60, secondWall.transform.position.x, 4);

        RunUntil(() => Time.time >= third + 4.9f);
        Assert.True(Scene0.levelGenerator.startLevelBlock != null);
        Run(0.2f);
        Assert.True(Scene0.levelGenerator.startLevelBlock == null);
    }

    [Fact]
    public void AWallFinishesOnceWhateverTheRabbitDoesInIt() {
        foreach (var x in new[] { 0f, -3f, 0f }) {
            Scene0.player.transform.position = new Vector3(x, 0, 0);
            Run(0.5f);
        }
        Assert.Equal("1", Scene0.levelGenerator.levelLabel.text);
    }

    [Fact]
    public void BearChasesFromTheStartAndClimbsToTheGapAfterAFinish() {
        var bear = Scene0.bear.transform;
        Scene0.player.transform.position = new Vector3(-3, 2, 0);
        Run(1);
        Assert.Equal(-7, bear.position.x);

        Scene0.bear.Activate();
        Run(0.2f);
        Assert.Equal(1, bear.position.y, 3);
        Assert.Equal(-6.9f, bear.position.x, 3);
        Assert.Equal(1, bear.localScale.x);

        var level = Scene0.levelGenerator.startLevelBlock;
        level.Init(40);
        Scene0.player.transform.position = new Vector3(35, 0, 0);
        var start = bear.position;
        var centre = level.levelCenter.position.y;
        GameMessenger.Get<MessageLevelFinish>().Send(level);
        Run(0.5f);
        Assert.Equal(start.x + 3, bear.position.x, 3);
        Assert.Equal(Math.Max(0, Math.Abs(centre - start.y) - 2.5f), Math.Abs(centre - bear.position.y), 3);
    }

    [Fact]
    public void CatchEndsTheGameAndOpensThePlateWithTheScore() {
        Scene0.player.Activate();
        Scene0.bear.Activate();
        Input.acceleration = new Vector3(-1, 0, 0);
        RunUntil(() => Scene0.player.rigid.isKinematic);
        var caught = Time.time;
        var bearX = Scene0.bear.transform.position.x;
        Run(2.4f);
        Assert.Equal(bearX, Scene0.bear.transform.position.x);
        Assert.False(Scene0.bear.finalScene.activeSelf);

        Run(0.2f);
        Assert.True(Scene0.bear.finalScene.activeSelf);
        Assert.False(Scene0.bear.gameObject.activeSelf || Scene0.player.gameObject.activeSelf);

        RunUntil(() => Scene0.finishPlate.gameObject.activeSelf);
        Assert.InRange(Time.time - caught, 5.99f, 6.1f);
        Assert.Equal("0", Scene0.finishPlate.currentScore.text);
    }

    [Fact]
    public void CameraFollowsTheRabbitAtItsSpeed() {
        Scene0.player.transform.position = new Vector3(1, 0, 0);
        Run(0.1f);
        Assert.Equal(0.5f, Scene0.cameraMover.transform.position.x, 4);
        Run(1);
        Assert.Equal(1, Scene0.cameraMover.transform.position.x, 4);
    }

    [Fact]
    public void FinishPlateKeepsTheBestScore() {
        var plate = Scene0.finishPlate;
        PlayerPrefs.SetInt("BeStScOrE", 5);
        plate.timeToShowVideo.Clear();
        plate.Finish(3);
        Assert.True(plate.gameObject.activeSelf);
        Assert.False(plate.pauseGO.activeSelf);
        Assert.Equal("3", plate.currentScore.text);
        Assert.Equal("5", plate.bestScore.text);
        Assert.False(plate.restartButton.activeSelf);

        plate.timeToShowVideo.AddRange(Enumerable.Range(1, 1000));
        plate.Finish(7);
        Assert.Equal("7", plate.bestScore.text);
        Assert.Equal(7, PlayerPrefs.GetInt("BeStScOrE", 0));
        Assert.True(plate.restartButton.activeSelf);
    }

    [Fact]
    public void RestartPlaysTheVideoOnlyOnAListedGame() {
        var shown = Advertisement.shown;
        var oldPlayer = Scene0.player;
        Scene0.finishPlate.timeToShowVideo.AddRange(Enumerable.Range(1, 1000));
        Scene0.finishPlate.Finish(1);
        Scene0.finishPlate.Restart();
        Assert.Equal(shown + 1, Advertisement.shown);
        Assert.NotSame(oldPlayer, Scene0.player);
        Assert.True(oldPlayer == null);

        oldPlayer = Scene0.player;
        Scene0.finishPlate.timeToShowVideo.Clear();
        Scene0.finishPlate.Restart();
        Assert.Equal(shown + 1, Advertisement.shown);
        Assert.NotSame(oldPlayer, Scene0.player);
        Assert.Equal("0", Scene0.levelGenerator.levelLabel.text);
    }

    [Fact]
    public void PauseFreezesMotionAndTimersAndCloseQuits() {
        Scene0.player.Activate();
        Scene0.bear.Activate();
        Input.acceleration = new Vector3(-1, 0, 0);
        Run(0.3f);
        Scene0.levelGenerator.Pause();
        var rabbit = Scene0.player.transform.position;
        var bear = Scene0.bear.transform.position;
        Run(10);
        Assert.Equal(rabbit.x, Scene0.player.transform.position.x);
        Assert.Equal(bear.x, Scene0.bear.transform.position.x);

        Scene0.levelGenerator.Pause();
        RunUntil(() => Scene0.player.rigid.isKinematic);
        Scene0.levelGenerator.Pause();
        Run(10);
        Assert.False(Scene0.bear.finalScene.activeSelf);

        Scene0.levelGenerator.Pause();
        Run(2.6f);
        Assert.True(Scene0.bear.finalScene.activeSelf);

        var closed = false;
        Action quit = () => closed = true;
        Application.quitting += quit;
        Scene0.levelGenerator.OnClosePressed();
        Application.quitting -= quit;
        Assert.True(closed);
    }

    [Fact]
    public void MessagesReachSubscribersUntilTheyLeave() {
        var subscriber = new Subscriber();
        GameMessenger.Subscribe<MessageGameOver>(subscriber);
        GameMessenger.Get<MessageGameOver>().Send();
        GameMessenger.Unsubscribe<MessageGameOver>(subscriber);
        GameMessenger.Get<MessageGameOver>().Send();
        Assert.Equal(1, subscriber.count);

        // Subscribers that join or leave from a callback: a send goes to the set it began with.
        var joining = new Subscriber { leave = true };
        var host = new Subscriber { join = joining };
        GameMessenger.Subscribe<MessageGameOver>(host);
        GameMessenger.Get<MessageGameOver>().Send();
        GameMessenger.Get<MessageGameOver>().Send();
        Assert.Equal(1, joining.count);
        GameMessenger.Unsubscribe<MessageGameOver>(host);

        UnityEngine.Object.Destroy(Scene0.player.gameObject);
        Assert.Null(GameMessenger.Get<MessageGameOver>().subscribers);
        GameMessenger.Get<MessageGameOver>().Send();
    }

    [Fact]
    public void AdsWrapperShowsVideos() {
        var shown = Advertisement.shown;
        Assert.True(UAds.IsVideoReady() && UAds.IsVideoReady("rewardedVideo"));
        UAds.ShowVideo();
        var result = ShowResult.Failed;
        UAds.ShowVideo("rewardedVideo", r => result = r);
        Assert.Equal(ShowResult.Finished, result);
        Assert.Equal(shown + 2, Advertisement.shown);
    }

    private class Subscriber : MessageGameOver.ISubscriber {
        public int count;
        public Subscriber join;
        public bool leave;

        public void OnGameOver() {
            ++count;
            if (join != null) {
                GameMessenger.Subscribe<MessageGameOver>(join);
            }
            else if (leave) {
                GameMessenger.Unsubscribe<MessageGameOver>(this);
            }
        }
    }
}
