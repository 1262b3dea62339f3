using UnityEngine;

public class DeleteTestStuff : MonoBehaviour {
    public static DeleteTestStuff current;

    void Awake() {
        current = this;
    }
}
