using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 built in code, as the editor's scene would give it: the level prefab, the start block,
/// the rabbit, the bear, the camera, the level generator and the finish plate, with their fields wired.
/// </summary>
public static class Scene0 {
    public static Player player;
    public static Bear bear;
    public static CameraMover cameraMover;
    public static LevelGenerator levelGenerator;
    public static FinishPlate finishPlate;

    public static void Build() {
        var levelPrefab = MakeLevel(false);
        levelPrefab.gameObject.isPrefab = true;

        var rabbit = Make(null, -3, 0);
        rabbit.layer = LayerMask.NameToLayer("Rabbit");
        rabbit.AddComponent<Collider2D>();
        player = rabbit.AddComponent<Player>();
        player.rigid = rabbit.AddComponent<Rigidbody2D>();

        cameraMover = Make(null, 0, 0).AddComponent<CameraMover>();
        cameraMover.player = player;

        levelGenerator = Make(null, 0, 0).AddComponent<LevelGenerator>();
        levelGenerator.startLevelBlock = MakeLevel(true);
        levelGenerator.levelPrefab = levelPrefab;
        levelGenerator.levelLabel = MakeText("0");

        var plate = Make(null, 0, 0);
        plate.SetActive(false);
        finishPlate = plate.AddComponent<FinishPlate>();
        finishPlate.pauseGO = Make(null, 0, 0);
        finishPlate.restartButton = Make(plate, 0, 0);
        finishPlate.currentScore = MakeText("");
        finishPlate.bestScore = MakeText("");
        finishPlate.timeToShowVideo.Add(2);

        var bearObject = Make(null, -7, 0);
        bearObject.AddComponent<Animator>();
        bearObject.AddComponent<Collider2D>().size = new Vector2(2, 3);
        bear = bearObject.AddComponent<Bear>();
        bear.player = player;
        bear.finishPlate = finishPlate;
        bear.levelGenerator = levelGenerator;
        bear.deathEffect = Make(null, 0, 0);
        bear.deathEffect.isPrefab = true;
        bear.finalScene = Make(null, 0, 0);
        bear.finalScene.SetActive(false);
    }

    // A wall of 12 stone rows at x 0 with a trigger across it; the start block's start point is its
    // finish point.
    private static Level MakeLevel(bool startBlock) {
        var root = Make(null, 0, 0);
        root.AddComponent<Collider2D>().size = new Vector2(1, 12);
        var level = root.AddComponent<Level>();
        level.finishPoint = Make(root, 5, 0).transform;
        level.startPoint = startBlock ? level.finishPoint : Make(root, -5, 0).transform;
        level.levelCenter = Make(root, 0, 0).transform;
        for (var i = 0; i < 12; ++i) {
            var row = Make(root, 0, i - 5.5f);
            Make(row, -0.25f, 0).AddComponent<SpriteRenderer>();
            Make(row, 0.25f, 0).AddComponent<SpriteRenderer>();
            level.stoneLevels.Add(row);
        }

        var decoration = Make(root, 2, -6).AddComponent<RandomObject>();
        decoration.randomDestroy = true;
        for (var i = 0; i < 3; ++i) {
            decoration.objects.Add(Make(decoration.gameObject, 0, 0));
        }
        return level;
    }

    private static Text MakeText(string text) {
        var label = Make(null, 0, 0).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static GameObject Make(GameObject parent, float x, float y) {
        var go = new GameObject();
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
