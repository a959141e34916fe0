/*
 * Tilt-controlled ball. Instead of pushing its own body, Update points the global 2D gravity along
 * the accelerometer's x and y, with a fixed strength of 10 × speedMultiplier. FixedUpdate clamps
 * the velocity to maxSpeed. The ball stays inert until Activate, and MessageGameOver makes it
 * inactive and kinematic.
 */
using UnityEngine;

public class Player : MonoBehaviour, Message.ISubscriber, MessageGameOver.ISubscriber {
    public Rigidbody2D rigid;
    public float speedMultiplier = 0.3f;
    public float maxSpeed = 10;

    private bool _active;

    public void OnGameOver() {
        _active = false;
        rigid.isKinematic = true;
    }

    private void Awake() {
        // Zeroing gravity stops any drift before activation; Physics2D.gravity is global and
        // affects every Rigidbody2D.
        Physics2D.gravity = Vector2.zero;
        GameMessenger.Subscribe<MessageGameOver>(this);
    }

    private void OnDestroy() {
        GameMessenger.UnsubscribeAll(this);
    }

    public void Activate() {
        _active = true;
    }

    private void FixedUpdate() {
        if (rigid.velocity.magnitude > maxSpeed) {
            rigid.velocity = rigid.velocity.normalized * maxSpeed;
        }
    }

    private void Update() {
        if (!_active) {
            return;
        }

        var forward = Vector2.zero;

        forward.x = Input.acceleration.x;
        forward.y = Input.acceleration.y;

        // Normalizing keeps only the tilt direction: with multiplier 0.3 the gravity strength is
        // always 3, and a zero reading normalizes to zero, which gives no gravity.
        Physics2D.gravity = forward.normalized * 10 * speedMultiplier;
    }
}
