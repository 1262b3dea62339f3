using UnityEngine;

//! The LoopManager holds the materials used for enabled and disabled loops.
public class LoopManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so LoopScript material swaps before that would find no instance.
	/// </summary>
	public static LoopManager self;

    public Material   mat_loop_enabled;
    public Material   mat_loop_disabled;
    
        // Use this for initialization
	void Start ()
	{
		self = this;
    }

	// Update is called once per frame
	void Update ()
	{
        
		
	}
	

}
