using UnityEngine;

public class PoolManager {
    // a new instance of the prefab stored in Resources under that name
    public static GameObject make( string name ) {
        return (GameObject)Object.Instantiate( Resources.Load( name, typeof(GameObject) ) );
    }
}
