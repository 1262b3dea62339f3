/*
 * Turns a speedometer needle using whichever of the vehicle's forward or sideways speed is larger
 * in magnitude, while the vehicle is ready and no back screen is showing.
 */
using UnityEngine;

public class MeshVelo : MonoBehaviour
{
    public static MeshVelo self = null;
    public static bool discharging;
    private bool allowUpdate;

    public GameObject needleHolder;

    void Start()
    {
        self = this;
    }

    private bool isPointOverTank(float inX, float inY)
    {
        // True for points in the left fifth of the screen and between 50% and 80% of its height;
        // for example, (100, 500) on 1024x768 gives 0.098 and 0.65.
        float percentageX = inX / Screen.width;
        float percentageY = inY / Screen.height;
        return (percentageX < 0.2f && percentageY > 0.5f && percentageY < 0.8f);
    }

    public void FixedUpdate() {}

    void Update()
    {
        gameObject.SetActive( false );
        if( !allowUpdate ) {
            return;
        }        
        if( ! Persistent.inBackScreen && 
            Motorcycle_Controller.self != null && 
            Motorcycle_Controller.self.goodToGo ) {
            
            if(needleHolder != null){
                float        forward_speed = Motorcycle_Controller.self.getForwardSpeed();
                forward_speed = Mathf.Abs( forward_speed );

                float        side_speed = Motorcycle_Controller.self.getSideSpeed();
                side_speed = Mathf.Abs( side_speed );
                
                 float        speed_val = forward_speed > side_speed ? forward_speed : side_speed;
    
                // The combined effect is an angle of speed_val times 40: speed 5 gives 5 * 100 /
                // 700 * 140 * 2 = 200, so the needle turns to -200 degrees.
                float speed = ( speed_val * 100 ) / 700;
                speed *= 140;
                float val = speed * 2;
                if( val < 0 ) {
                    val = 0;
                }
                needleHolder.transform.localEulerAngles = new Vector3( 0, 0, -val);
            }
        }        
    }
}
