/*
 * Shows one of its listed variants at random and hides the rest. With randomDestroy, it adds one
 * more outcome that hides this whole object. Level calls it on every Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomObject : MonoBehaviour {
    public bool randomDestroy;
    public List<GameObject> objects = new List<GameObject>();

    public void RandomAll() {
        // The integer Random.Range excludes its max: 3 objects with randomDestroy give idx 0 to 3,
        // and idx 3 hides everything, so each outcome has a 1-in-4 chance.
        var idx = Random.Range(0, objects.Count + (randomDestroy ? 1 : 0));

        if (idx == objects.Count) {
            if (gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
            return;
        }

        // Re-enables an object that an earlier roll hid, since levels are reused.
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        for (var i = 0; i < objects.Count; ++i) {
            var activeState = i == idx;
            if (objects[i].activeSelf != activeState) {
                objects[i].SetActive(activeState);
            }
        }
    }
}
