/*
 * Runs a numbered sequence of hoops that the player passes through in order from id 0 upward.
 * Static fields hold the shared progress: currentId is the next hoop expected, highestId the last
 * one, and activeLoops every non-beacon hoop. Each hoop's init registers its radar dot.
 * FixedUpdate reacts when currentId reaches or passes the hoop, and planeContact scores a hit and
 * advances currentId. Beacons only show on the radar and are never counted.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level loop script:
/// Handles the shootable loop things
/// </summary>
public class LoopScript : MonoBehaviour {
    
    public List<GameObject> arrows;
    public List<GameObject> hoopQuads;
    public GameObject       go_enabled;
    public GameObject       go_disabled;
    
    public int              id; // id of this LoopScript
    public bool             isBeacon;

    private bool            hidSelf;
    private bool            lastCurrent;
    private bool            already_got_me;
    
    public bool             isCurrent {
        get {return currentId == id;}
    }
    
    public static int       currentId = 0;
    public static int       highestId = 0;
    public static int       numCollected = 0;
    public static int       numCollectedAnyOrder = 0;
    public static List<LoopScript> activeLoops = new List<LoopScript>();
    public static bool did_get_all_loops = false;
    public static bool missed_one_hoop = false;
    
    /// <summary>
    /// Clears the shared static progress; it needs to run between levels, since highestId and
    /// activeLoops otherwise keep values from the previous level's hoops.
    /// </summary>
    public static void reset() {
        currentId = 0;
        did_get_all_loops = false;
        highestId = 0;
        numCollected = 0;
        numCollectedAnyOrder = 0;
        missed_one_hoop = false;
        activeLoops.Clear();
        
    }
    
    /// <summary>
    /// Gathers children named Quad or Arrow, plus same-named grandchildren under them, into the
    /// inspector lists; deeper levels are not searched.
    /// </summary>
    void Awake() {
        // find the meshrenderers recursively.
        foreach (Transform child in transform) {
            if (child.name == "Quad") {
                hoopQuads.Add(child.gameObject);
                foreach (Transform child2 in child) {                    
                    if (child2.name == "Quad") {
                        hoopQuads.Add(child2.gameObject);
                    }
                }
            }
        }
        foreach (Transform child in transform) {
            if (child.name == "Arrow") {
                arrows.Add(child.gameObject);
                foreach (Transform child2 in child) {
                    if (child2.name == "Arrow") {
                        arrows.Add(child2.gameObject);
                    }
                }
            }
        }
    }
    
    // Use this for initialization
    void Start () 
	{
		if( LevelManager.has_selected_one_level )
        {
            init( id );
		}
	}
    
    public void init( int inId ) {
        id = inId;
        gameObject.name = "PlaneHoop:" + id;
        // one of the serious pain in the neck level designer jobs, is to fill in all the ids for
        // each numbered plane hoop from 0, to some arbitrary high number, with no gaps.
        if( isBeacon ) {
            // Beacons get an uncoloured dot and skip the sequence bookkeeping below.
            MeshRadar.registerTarget( gameObject, false, false, false, false, false );
        } else {
            deactivateMe();

            // Hoop 0 is expected first, so it gets the white current-target dot; later hoops start
            // green until FixedUpdate swaps them to white.
            if( id != 0 ) {
                MeshRadar.registerTarget( gameObject, true, false, false, false, false );
            } else {
                MeshRadar.registerTarget( gameObject, false, true, false, false, false );
            }

            // The IndexOf guard keeps a hoop listed once if init runs again; highestId ends as the
            // largest id seen, which marks the final hoop.
            if( activeLoops.IndexOf( this ) == -1 ) {
                activeLoops.Add( this );
            }
            if( id > highestId ) {
                highestId = id;
            }
        }

        if( id == 0 ) {
            activateMe();
        }
    }
	
	// Update is called once per frame
	void FixedUpdate () 
	{
        if( ! isBeacon ) {
            // Edge-triggered on the frame currentId reaches this hoop: light it and replace its
            // green dot with a white one.
            if( isCurrent && ! lastCurrent ) {
                activateMe();
                MeshRadar.removeTarget( gameObject );
                MeshRadar.registerTarget( gameObject, false, true, false, false, false );
            }
            // Once the sequence has moved past this hoop its dot is removed, and hidSelf makes
            // that happen only once.
            if( currentId > id && ! hidSelf ) {
                hidSelf = true;
                MeshRadar.removeTarget( gameObject );
            }
        }
        lastCurrent = isCurrent;
	}
    
    private void activateMe() {
        // The enabled material comes from LoopManager.self, so LoopManager must have started
        // first.
        foreach( GameObject eachQuad in hoopQuads ) {
            if( eachQuad != null ) {
                eachQuad.SetActive( true );
                if( eachQuad.renderer != null && eachQuad.renderer.material != null ) {
                    eachQuad.renderer.material = LoopManager.self.mat_loop_enabled;
                }
            }
        }
        
        // Arrows are only shown for hoop 0; deactivateMe hides them for every hoop.
        if( id == 0 ) {
            foreach( GameObject eachArrow in arrows ) {
                eachArrow.SetActive( true );
            }
        }
    }
    
    private void deactivateMe() {
        // Unlike activateMe, this keeps the quads visible and only swaps in the disabled material.
        foreach( GameObject eachQuad in hoopQuads ) {
            if( eachQuad != null && eachQuad.renderer != null && eachQuad.renderer.material != null ) {
                eachQuad.renderer.material = LoopManager.self.mat_loop_disabled;
            }
        }
        foreach( GameObject eachArrow in arrows ) {
            eachArrow.SetActive( false );
        }
    }

    public bool collectable {
        get {return ! already_got_me;}
    }
    
    public void planeContact() {
        if( isBeacon ) // targets dont do anything
        {
            
        }
        else if( Motorcycle_Controller.self.goodToGo && ! already_got_me ) {
            // A hoop scores once, through already_got_me. With highestId 3 and hits on 0, 1, then
            // 3, the hit on 3 arrives while currentId is 2, so missed_one_hoop becomes true,
            // numCollected stays 2, numCollectedAnyOrder reaches 3 and currentId jumps to 4.
            if( ! already_got_me ) {
                numCollectedAnyOrder++;
            }
            if( ! isCurrent && ! already_got_me ) {
                missed_one_hoop = true;
            }
            already_got_me = true;
            // True only when the hit hoop is both current and the last one; any later contact
            // rewrites it, so LevelScript latches it into canLand.
            did_get_all_loops = isCurrent && (id == highestId);

            SoundHandler.playClip( SoundHandler.self.clip_Cone , true, 1);

            deactivateMe();
            // Counted before currentId moves; hitting a later hoop skips the sequence forward to
            // the hoop after it.
            if( isCurrent ) {
                numCollected++;
            }
            currentId = id + 1;
        }
    }    
}
