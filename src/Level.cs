/*
 * One generated wall segment. Init picks a random gap in a column of stone rows, hides the gap
 * rows and sets sorting layers. It also rerolls the RandomObject decorations and moves levelCenter
 * to the gap's middle row for the bear. Thresholds on the level number choose a Vector3 whose x
 * and y bound the extra hole size and whose z becomes bearForwardSpeed. When a Player enters the
 * trigger, the collider is disabled so it fires only once, and MessageLevelFinish is sent with
 * this level.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour {
    public Transform startPoint;
    public Transform finishPoint;
    public Transform levelCenter;
    public float bearForwardSpeed { get; private set; }

    public int minUp = 2;
    public int minDown = 2;
    public int minHoleSize = 3;
    public List<GameObject> stoneLevels = new List<GameObject>();

    public int bronzeLevel = 3;
    public int silverLevel = 10;
    public int goldLevel = 20;
    public int platinumLevel = 40;

    public Vector3 defaultDifficulty = new Vector3(1, 2, 0.5f);
    public Vector3 bronzeLevelDifficulty = new Vector3(1, 2, 1);
    public Vector3 silverLevelDifficulty = new Vector3(1, 2, 2);
    public Vector3 goldLevelDifficulty = new Vector3(1, 2, 4);
    public Vector3 platinumLevelDifficulty = new Vector3(1, 2, 6);

    private Collider2D _collider;

    private List<SpriteRenderer[]> _renderers = new List<SpriteRenderer[]>();
    private List<RandomObject> _randomObjects = new List<RandomObject>();

    public void Init(int level) {
        if (_collider == null) {
            _collider = GetComponent<Collider2D>();
        }
        _collider.enabled = true;

        // The float Random.Range(1, 2) returns a value from 1 to 2, and the int cast gives 1
        // unless it is exactly 2, so with default values hole is usually minHoleSize + 1, here 4.
        var hole = minHoleSize + GetLevelDifficulty(level);

        // The integer Random.Range excludes its max: with 10 rows, minUp 2 and hole 4, downLevel
        // is 2 or 3, which leaves at least minDown rows below and more than minUp above.
        var downLevel = Random.Range(minDown, stoneLevels.Count - minUp - hole);
        var upLevel = downLevel + hole;
        // Integer middle of the gap: downLevel 2 with hole 4 gives row 4.
        var bearLevel = downLevel + hole / 2;

        // The renderer and RandomObject caches fill only on the first Init, so a reused level
        // skips the component search.
        if (_renderers.Count == 0) {
            for (var i = 0; i < stoneLevels.Count; ++i) {
                _renderers.Add(stoneLevels[i].GetComponentsInChildren<SpriteRenderer>(true));
            }
        }

        if (_randomObjects.Count == 0) {
            _randomObjects.AddRange(gameObject.GetComponentsInChildren<RandomObject>(true));
        }

        for (var i = 0; i < stoneLevels.Count; ++i) {
            stoneLevels[i].SetActive(i < downLevel || i >= upLevel);
            foreach (var r in _renderers[i]) {
                // Rows from the gap upward use the UpWall sorting layer, and rows below use
                // DownWall.
                r.sortingLayerName = i >= downLevel ? "UpWall" : "DownWall";
            }
        }

        for (var i = 0; i < _randomObjects.Count; ++i) {
            _randomObjects[i].RandomAll();
        }

        // Each stone row needs at least two children; the second child marks where the bear aims.
        levelCenter.position = stoneLevels[bearLevel].transform.GetChild(1).position;
    }

    private int GetLevelDifficulty(int level) {
        var difficulty = defaultDifficulty;
        if (level >= platinumLevel) {
            difficulty = platinumLevelDifficulty;
        }
        else if (level >= goldLevel) {
            difficulty = goldLevelDifficulty;
        }
        else if (level >= silverLevel) {
            difficulty = silverLevelDifficulty;
        }
        else if (level >= bronzeLevel) {
            difficulty = bronzeLevelDifficulty;
        }

        // A side effect: the chosen tier's z sets the bear speed that this level reports.
        bearForwardSpeed = difficulty.z;

        return (int)Random.Range(difficulty.x, difficulty.y);
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        var player = collider.GetComponent<Player>();
        if (player != null) {
            _collider.enabled = false;
            GameMessenger.Get<MessageLevelFinish>().Send(this);
        }
    }
}
