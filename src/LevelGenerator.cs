/*
 * Builds an endless chain of levels and counts the finished ones. Awake fixes the frame rate and
 * quality, initializes the start block as level 0 and chains five new Level instances after it. On
 * each MessageLevelFinish it raises the counter and label and queues the finished level. From the
 * fourth finish on, it moves the oldest queued level to the end of the chain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGenerator : MonoBehaviour, Message.ISubscriber, MessageLevelFinish.ISubscriber {
    public Level startLevelBlock;
    public Level levelPrefab;
    public Text levelLabel;

    private int _currentLevel;
    private List<Level> _levels = new List<Level>();
    private Level _lastLevel;
    private bool _paused;

    private void Awake() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
        QualitySettings.antiAliasing = 0;
        QualitySettings.shadowCascades = 0;
        QualitySettings.shadowDistance = 0f;

        GameMessenger.Subscribe<MessageLevelFinish>(this);

        _lastLevel = startLevelBlock;
        startLevelBlock.Init(0);

        CreateLevel();
        CreateLevel();
        CreateLevel();
        CreateLevel();
        CreateLevel();
    }

    private void OnDestroy() {
        GameMessenger.UnsubscribeAll(this);
    }

    public void OnClosePressed() {
        Application.Quit();
    }

    public void OnLevelFinish(Level level) {
        // At the third finish, while the counter still reads 2, the start block is scheduled for
        // destruction 5 seconds later.
        if (_currentLevel == 2) {
            Invoke("DestroyStartLevel", 5);
        }
        ++_currentLevel;
        // A level whose start and finish are the same Transform is never queued for reuse.
        if (level.startPoint != level.finishPoint) {
            _levels.Add(level);
        }
        if (_currentLevel > 3) {
            CreateLevel(true);
        }
        if (levelLabel != null) {
            levelLabel.text = _currentLevel.ToString();
        }
    }

    private void DestroyStartLevel() {
        if (startLevelBlock != null) {
            Destroy(startLevelBlock.gameObject);
        }
    }

    public void Pause() {
        // Setting timeScale to 0 stops physics and any motion scaled by deltaTime.
        _paused = !_paused;
        if (_paused) {
            Time.timeScale = 0;
        }
        else {
            Time.timeScale = 1;
        }
    }

    private void CreateLevel(bool reuse = false) {
        var level = reuse ? _levels[0] : Instantiate(levelPrefab);
        if (reuse) {
            _levels.RemoveAt(0);
        }
        // Uses the next level number, for example Init(5) at counter 4; in Awake the counter is 0,
        // so the first five levels all get Init(1).
        level.Init(_currentLevel + 1);
        // Parenting under the previous finishPoint and offsetting by minus startPoint's local
        // position puts the origin where startPoint meets that finishPoint; unparenting afterward
        // keeps the world position.
        level.transform.parent = _lastLevel.finishPoint;
        level.transform.localPosition = -level.startPoint.localPosition;
        level.transform.parent = null;

        _lastLevel = level;
    }
}
