/*
 * Drives an altimeter needle pinned to a fixed screen position while the player's vehicle is ready
 * and no back screen is showing.
 */
using UnityEngine;

public class MeshAltimeter : MonoBehaviour {
    public static MeshAltimeter self;
    
    public GameObject   needleHolder;
    private bool allowUpdate;
    
    void Start () {
        self = this;
    }
    
    public static void setPos() {
        if( self != null ) {
            self.transform.position = MooCam.cam.ScreenToWorldPoint(new Vector3(Screen.width * -1, Screen.height * 0.666f,0.666f));
        }
    }
    
    void Update() {
        gameObject.SetActive( false );
        if( ! allowUpdate ) {
            return;
        }
        if( !Persistent.inBackScreen &&
            Motorcycle_Controller.self != null &&
            Motorcycle_Controller.self.goodToGo ) {            
            setPos();
            if(needleHolder != null){
                // The needle angle is altitude times -4, capped at 300 with no lower bound:
                // altitude -100 gives 400, which is capped to 300, and altitude 20 gives -80.
                float val = Motorcycle_Controller.altitude * -4;
                if( val > 300 ) {
                    val = 300;
                }
                needleHolder.transform.localEulerAngles = new Vector3( 0, 0, val);
            }     
            
        }      
	}
}
