/*
 * After other updates each frame, moves the camera's x toward the player's x at up to speed units
 * per second, leaving y and z unchanged.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {
    public Player player;
    public float speed = 5;

    private void LateUpdate() {
        var targetPosition = transform.position;
        targetPosition.x = player.transform.position.x;

        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
    }
}
