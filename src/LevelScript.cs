using UnityEngine;

/// <summary>
/// Level script controller - which handles the landing state for the player
/// </summary>
public class LevelScript : MonoBehaviour
{
    
	/// <summary>
	/// Set each fixedTick: whether the player's vehicle stands inside the LevelGoal's collider.
	/// </summary>
	private static bool		inExitArea;
	public static bool		canLand = false;
    private static int      script_frame_count;
	
	public static void clearMe(  )
	{
		canLand = false;
        script_frame_count = 0;
	}
    
    /// <summary>
    /// Any missing reference, pausing or not-ready vehicle blocks landing checks for that step.
    /// </summary>
    public static bool validState()
    {
        return (LevelManager.playing &&
                Motorcycle_Controller.self &&
                Motorcycle_Controller.self.goodToGo &&
                DeleteTestStuff.current &&
                !Moo_PauseMenu.inPauseMenu
        );
    }
    
	public static void fixedTick()
	{
    	if (!LevelManager.playing)
    		return;
    	
    	if ( ! validState() )
            return;
	
        canLand = canLand || LoopScript.did_get_all_loops;
        inExitArea = LevelGoal.Instance && LevelGoal.Instance.collider.bounds.Contains( Motorcycle_Controller.self.transform.position );

        // is the player ready to get the 'Land Now' message??
        if (canLand) {
            float vel = Motorcycle_Controller.self.body.velocity.magnitude;
            // The level completes only when speed is under 1 unit per second, all wheels are
            // grounded and the player is inside the exit area, all in the same step.
            bool isVelLow = (vel < 1f && Motorcycle_Controller.self.isAllGrounded );
        
            // are we in the exit bounds, and on the ground??
            if(inExitArea && isVelLow)
            {
                LevelManager.LevelComplete();
            }
        }
        
        script_frame_count++;
	}
	
}
