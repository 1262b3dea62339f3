using UnityEngine;

//! The root of the persistent scene (scene 1), which stays loaded around every level.
public class Persistent : MonoBehaviour {

    public static Persistent self;
    public static bool forceTestLevels;
    public static bool inBackScreen;

    public GameObject radar_quad;

    void Awake() {
        self = this;
    }
}
