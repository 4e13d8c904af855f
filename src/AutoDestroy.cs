/*
 * Destroys its own GameObject time seconds after Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    public float time = 1.0f;

    void Start() {
        DestroyObject(gameObject, time);
    }

}
