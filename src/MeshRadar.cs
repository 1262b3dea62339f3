/*
 * Draws a top-down radar in which each registered target gets a pooled dot sprite parented under
 * the radar. targetList, texes and enabledList are parallel lists: registerTarget appends to all
 * three and removeTarget deletes the same index from each, so they stay the same length. Update
 * turns the radar with the vehicle's yaw and places each dot by the target's horizontal offset.
 * LoopScript adds and removes its hoops here as the sequence advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshRadar : MonoBehaviour {

    public static float             dotScale = 1f;
    
    // The list of all the current targets.
    public static List<GameObject>  texes = new List<GameObject>();
    public static List<GameObject>  targetList = new List<GameObject>();
    public static List<bool>        enabledList = new List<bool>();
    public Material                 mat_yellow;
    public Material                 mat_green;
    public Material                 mat_white;
    public Material                 mat_red;
    public Material                 mat_grey;

    
    public static int               frameCount = 0;
    public static Vector2           staticPosition;
    
    private Rect                    defaultRect;
    
    // for faster access to static functions
    public static MeshRadar         self;
    
    // the bit of the radar that actually contains the dots.
    public GameObject               planeOverlay; 
    /// <summary>
    /// World distance mapped to the radar's rim: at 74, a target 74 units away lands exactly on the
    /// edge before boundaryScalar is applied.
    /// </summary>
    public float                    deltaScale = 74; // the distance to look for hoops. (higher = smaller apparent view)
    public float                    boundaryScalar = 0.4f; // How far out to project the points on the 'in view' radar
    
    public bool                     doSin = false;
    
    public GameObject               needleBit;
    public GameObject               otherNeedleBit;
    /// <summary>
    /// Sentinel reset by getClosest; it stays 1000000 when no collectable hoop exists.
    /// </summary>
    private float                   shortestDistance = 1000000;
    private bool allowUpdate;
    
    void Start () {
        self = this;
        
        needleBit.gameObject.SetActive( false );
        otherNeedleBit.gameObject.SetActive( false );
    }
    
    void Awake() {
        self = this;
    }

    /// <summary>
    /// Scans only hoops not yet collected, leaving the nearest distance to the vehicle in
    /// shortestDistance.
    /// </summary>
    public void getClosest(){
        shortestDistance = 1000000;
        foreach(LoopScript thisScript in LoopScript.activeLoops) {
            if(thisScript.collectable) {
                measureDistance(thisScript.gameObject);
            }
        }
    }

    private void measureDistance(GameObject go){
        if(go != null) {
            // Requires Motorcycle_Controller.self to exist.
            float distToTarget =(go.transform.position - Motorcycle_Controller.self.transform.position ).magnitude;
            if(distToTarget < shortestDistance) {
                shortestDistance = distToTarget;
            }
        }
    }
    
    void Update ()
    {
        gameObject.SetActive( false );
        if( ! allowUpdate ) {
            return;
        }
        if( Motorcycle_Controller.self != null &&
            Motorcycle_Controller.self.goodToGo ) {

            // The radar turns with the vehicle's yaw, while planeOverlay is reset to zero world
            // rotation each frame.
            transform.localEulerAngles = new Vector3(0, 0, Motorcycle_Controller.self.body.transform.eulerAngles.y);
            planeOverlay.transform.eulerAngles = Vector3.zero;
            
            // Only X and Z are used, so height differences never move a dot.
            Vector2 sourcePos = new Vector2( Motorcycle_Controller.self.body.position.x, Motorcycle_Controller.self.body.position.z );

            float targetRadarDist = 1f / deltaScale;

            for( int idx = 0; idx < targetList.Count; idx++ ) {
                if( targetList[idx] != null ) {
                    // Worked example with doSin off: a target 37 units along +X gives projPos
                    // (0.5, 0), magnitude 0.5, zfactor 0.4 + 0.5 * 0.6 = 0.7, and a local position
                    // of (0.2, 0) after boundaryScalar. Targets beyond deltaScale are normalised
                    // onto the rim.
                    Vector2 projPos = new Vector2( targetList[idx].transform.position.x, targetList[idx].transform.position.z ) - sourcePos;
                    projPos *= targetRadarDist;

                    if( projPos.sqrMagnitude > 1f ) {
                        projPos = projPos.normalized;
                        texes[idx].transform.localScale = Vector3.one * dotScale * 0.8f;
                    } else {
                        texes[idx].transform.localScale = Vector3.one * dotScale;
                    }
                    
                    // Dots shrink linearly from full dotScale at the centre to 0.4 of it on the
                    // rim.
                    float zfactor = 0.4f + (1f - projPos.magnitude) * 0.6f;
                    texes[idx].transform.localScale = Vector3.one * dotScale * zfactor;
                    
                    if( doSin ) {
                        // Optional easing pulls near dots toward the centre: magnitude 0.5 is
                        // multiplied by sin(pi/4), about 0.71.
                        projPos *= Mathf.Sin( projPos.magnitude * Mathf.PI / 2 );            
                    }

                    projPos *= boundaryScalar;

                    texes[idx].transform.localPosition = new Vector3( projPos.x, projPos.y, 0 );

                    Vector2 dotPos = new Vector2( targetList[idx].transform.position.x, targetList[idx].transform.position.z ) - sourcePos;
                    // The angle uses the unclamped offset, and subtracting 90 degrees means a
                    // target straight along +Z gives zero rotation.
                    float angle = Mathf.Atan2( dotPos.y, dotPos.x );
                    texes[idx].transform.localEulerAngles = new Vector3( 0, 0, angle * Mathf.Rad2Deg - 90f);

                }
            }
        }

        frameCount++;
    }
    
    public static void registerTarget( GameObject inObj, bool forceGreen = false, bool forceWhite = false, bool forceRed = false, bool forceGrey = false, bool forceForward = false ) {
        // Falls back to the MeshRadar on Persistent's radar quad when no instance has set self
        // yet; if that also yields none, nothing is registered.
        if( self == null ) {
            self = Persistent.self.radar_quad.GetComponent<MeshRadar>();
        }
        if( self != null ) {
            
            GameObject tex = PoolManager.make("radarsphere");
            NGUITools.AddChild(tex);
            tex.transform.parent = self.transform;
            
            targetList.Add( inObj );
            texes.Add( tex );
            enabledList.Add( true );
            tex.name = inObj.name;
            tex.transform.localPosition = new Vector3( 0, 0 , -0.04f);
            tex.transform.localScale = Vector3.one * dotScale;
            tex.transform.localEulerAngles = Vector3.zero;
            
            UISprite sprite = tex.GetComponent<UISprite>();
            
            // The first true flag wins, in the order green, white, red, grey. forceForward also
            // gives grey, and with no flag the pooled sprite keeps its existing colour.
            if( forceGreen ) {
                sprite.color = Color.green;
            } else if( forceWhite ) {
                sprite.color = Color.white;
            } else if( forceRed ) {
                sprite.color = Color.red;
            } else if( forceGrey ) {
                sprite.color = Color.grey;
            } else if( forceForward ) {
                sprite.color = Color.grey;
            }
        }  
        
    }
	
    public static void removeTarget( GameObject inObj ) {
        if( inObj != null ) {
            // An object that was never registered is ignored.
            int idx = targetList.IndexOf( inObj );
            if( idx > -1 ) {
                GameObject tex = texes[idx];
                if( tex != null ) {
                    Destroy( tex );
                }
                targetList.RemoveAt( idx );
                texes.RemoveAt( idx );
                enabledList.RemoveAt( idx );
            }
        }
    }
    
    public static void enableTarget( GameObject inObj, bool inState = true ) {
        if( inObj != null ) {
            int idx = targetList.IndexOf( inObj );
            if( idx > -1 ) {
                // Only flips the flag stored beside the target; the dot and the other lists are
                // untouched.
                enabledList[idx] = inState;
            }
        }
    }
	
    public static void clearTargets() {
        frameCount = 0;
        if( targetList != null ) {
            // Walks backwards because removeTarget shrinks the lists, which keeps every remaining
            // index valid.
            for( int idx = targetList.Count-1; idx >= 0; idx-- ) {
                removeTarget( targetList[idx] );
            }
        }
        // Destroys any dots still left, then replaces all three lists with fresh empty ones.
        for( int idx = 0; idx < texes.Count; idx++ ) {
            if( texes[idx] != null ) {
                Destroy( texes[idx] );
            }
        }
        targetList = new List<GameObject>();
        texes = new List<GameObject>();
        enabledList = new List<bool>();
    }
}
