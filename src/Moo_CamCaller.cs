using UnityEngine;


[ExecuteInEditMode]
public class Moo_CamCaller : MonoBehaviour
{
    public static float screenWidth = 1024;
    public static float screenHeight = 768;  
    
    // screen width is a constant here (and in the moocamposhorz)
    public static float screenRatio = 1; 
    public static float adjustedRatio = 1; 
    
    /// <summary>
    /// Raises the pre cull event before unity.oncam does its rendering - which
    /// lets us set up some info on screen sizes etc for camposhorz
    /// </summary>
    private void OnPreRender() {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        screenRatio = screenWidth / screenHeight;
        // Equals 1 on a 4:3 screen; e.g. 1920x1080 gives 1440 / 1080 = 1.333.
        adjustedRatio = (screenWidth * 3 / 4) / screenHeight;       
        
        // reset all view-port positions if we're in test mode!
        if( !Application.isPlaying ) {
            // Only in the editor, so HUD placements are captured from the current view size.
            MooCamPosHorz[] placements = MonoBehaviour.FindObjectsOfType(typeof(MooCamPosHorz)) as MooCamPosHorz[];
            foreach(MooCamPosHorz placement in placements) {
                placement.setScreenPoint( Screen.width, Screen.height );
            }
        }
    }	
}
