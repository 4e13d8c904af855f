/*
 * Turns every listed object on when this component is enabled and off when it is disabled.
 */
using UnityEngine;

public class ControlObjectActive : MonoBehaviour {

    public GameObject[] objects;

    void OnEnable() {
        for (int i = 0; i < objects.Length; ++i) {
            objects[i].SetActive(true);
        }
    }
    
    void OnDisable() {
        for (int i = 0; i < objects.Length; ++i) {
            objects[i].SetActive(false);
        }
    }
}
