using UnityEngine;

/// <summary>
/// Lives in the persistent scene; takes the game into a level and out of it.
/// </summary>
public class LevelManager : MonoBehaviour {

    public static bool has_selected_one_level;
    public static bool loading;
    public static bool playing;

    public static void LoadLevel( int sceneIndex ) {
        LevelDetails.DeleteLevelAndObjects();
        LoopScript.reset();
        MeshRadar.clearTargets();
        LevelScript.clearMe();
        has_selected_one_level = true;
        loading = true;
        playing = false;
        Application.LoadLevelAdditive( sceneIndex );
    }

    public static void LoadingComplete() {
        loading = false;
        playing = true;
        LevelDetails.init();
    }

    public static void LevelComplete() {
        playing = false;
        Debug.Log( "Level complete" );
    }

    void FixedUpdate() {
        LevelScript.fixedTick();
    }
}
