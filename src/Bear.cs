/*
 * A chasing enemy that, once activated, climbs toward the player or toward the center of the last
 * finished level and drifts to the right. It ends the run when it touches an object on the Rabbit
 * layer. It learns of finished levels through MessageLevelFinish. On contact it sends
 * MessageGameOver and shows a pre-spawned death effect. After 2.5 seconds it swaps itself and the
 * player for the final scene, and after 6 seconds it passes the level label's number to the finish
 * plate as the score.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bear : MonoBehaviour, Message.ISubscriber, MessageLevelFinish.ISubscriber {
    public Player player;
    public FinishPlate finishPlate;
    public LevelGenerator levelGenerator;

    public float speed = 5;
    public float forwardSpeed = 0.5f;
    public float forwardAfterLevel = 0.5f;

    public List<float> difficulty;
    public GameObject deathEffect;
    public GameObject finalScene;

    /// <summary>
    /// Set from the Rabbit layer name in Awake; NameToLayer gives -1 if that layer is missing, and
    /// then no collider matches.
    /// </summary>
    private int _playerLayer = -1;
    /// <summary>
    /// Set by OnLevelFinish and cleared in Update once the bear is forwardAfterLevel or more past
    /// that level's center on x.
    /// </summary>
    private Level _targetLevel;

    private Animator _animator;
    private GameObject _spawnedDeathEffect;
    private bool _active;

    private void Awake() {
        GameMessenger.Subscribe<MessageLevelFinish>(this);

        _playerLayer = LayerMask.NameToLayer("Rabbit");

        _animator = GetComponentInChildren<Animator>();

        // Spawned once and kept hidden, so the collision only has to move it and enable it.
        _spawnedDeathEffect = Instantiate(deathEffect);
        _spawnedDeathEffect.SetActive(false);

        // Animation stays frozen until Activate sets the speed to 1.
        _animator.speed = 0;
    }

    private void OnDestroy() {
        GameMessenger.UnsubscribeAll(this);
    }

    public void Activate() {
        _active = true;

        _animator.speed = 1;
    }

    private void Update() {
        if (!_active) {
            return;
        }

        var targetPoint = player.transform;
        var xScale = 1.0f;

        if (_targetLevel != null) {
            var point = _targetLevel.levelCenter.position;
            // Example: with the center at x 10 and forwardAfterLevel 0.5, the bear at x 10.4 still
            // aims at the center, and at 10.5 it switches back to the player.
            if (point.x + forwardAfterLevel > transform.position.x) {
                targetPoint = _targetLevel.levelCenter;
            }
            else {
                // Only while following the player is the bear turned toward the player; while it
                // heads for a level center, xScale stays 1.
                xScale = Mathf.Sign(player.transform.position.x - transform.position.x);
                _targetLevel = null;
            }
        }
        else {
            xScale = Mathf.Sign(player.transform.position.x - transform.position.x);
        }

        // The vertical step is capped at speed * deltaTime and never overshoots: with speed 5 at
        // 30 fps the cap is about 0.167, so a target 0.1 away is reached exactly.
        var yForward = Mathf.Min(Mathf.Abs(targetPoint.position.y - transform.position.y), speed * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, transform.position.y + yForward * Mathf.Sign(targetPoint.position.y - transform.position.y), transform.position.z);

        var curForwardSpeed = forwardSpeed;
        // While a level is targeted, the bear moves at that level's bearForwardSpeed, and the
        // field forwardSpeed is overwritten with half of it; for example, 2 inside the level
        // becomes 1 once the bear follows the player again.
        if (_targetLevel != null) {
            forwardSpeed = _targetLevel.bearForwardSpeed / 2;
            curForwardSpeed = _targetLevel.bearForwardSpeed;
        }

        var targetPosition = transform.position + Vector3.right * curForwardSpeed * Time.deltaTime;

        // When following the player, a step that would pass the player's x becomes a small lerp
        // toward it, so the bear eases in instead of overtaking; with forwardSpeed 0.5 at 30 fps,
        // that is about 0.8% of the gap per frame.
        if (_targetLevel == null) {
            if (targetPosition.x > player.transform.position.x) {
                targetPosition.x = Mathf.Lerp(transform.position.x, player.transform.position.x, Time.deltaTime * (forwardSpeed / 2));
            }
        }

        // Keeps the scale magnitude and only flips its sign to face the chosen direction.
        transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * xScale, transform.localScale.y, transform.localScale.z);
        transform.position = targetPosition;
    }

    public void OnLevelFinish(Level level) {
        _targetLevel = level;
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        var go = collider.gameObject;
        if (go.layer == _playerLayer) {
            GameMessenger.Get<MessageGameOver>().Send();

            // The death effect is placed halfway between the bear and the player.
            _spawnedDeathEffect.transform.position = transform.position + (go.transform.position - transform.position) / 2;
            _spawnedDeathEffect.SetActive(true);
            _active = false;

            // Invoke finds methods by their string name, so renaming StartFinalCutscene or Reload
            // silently stops these timers.
            Invoke("StartFinalCutscene", 2.5f);

            _animator.Stop();

            Invoke("Reload", 6);
        }
    }

    private void StartFinalCutscene() {
        finalScene.transform.position = transform.position;
        finalScene.SetActive(true);
        gameObject.SetActive(false);
        player.gameObject.SetActive(false);
    }

    private void Reload() {
        // The score is parsed back from the level label's text, so that label must hold a plain
        // integer when this runs.
        finishPlate.Finish(int.Parse(levelGenerator.levelLabel.text));
    }
}
