using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stores information about the level, and what level number it is.
/// </summary>
public class LevelDetails : MonoBehaviour
{
    // singleton reference
    public static LevelDetails         self; 
    
    /// <summary>
    /// Matched against a level id elsewhere when the surrounding game is loaded around this level.
    /// </summary>
    public int m_levelID; // id to load around this level
    public GameObject []m_startPoints; //  all the players will be spawned at one of these start points
    public GameObject []m_coopStartPoints; //  all the players will be spawned at one of these start points in coop mode
    public List<Motorcycle_Controller> spawnedCars = new List<Motorcycle_Controller>();
    
    /// <summary>
    /// Compared squared in tick, so 80 means an activation radius of 80 units (6400 squared).
    /// </summary>
    public static int   CObjectDistance = 80; // distance in which pickups will activate
    
    //! the _objectList holds the references to all the pickups
    private static List<CObject> _objectList = new List<CObject>();
    
    //! the _persistentObjectList holds the references to all partent object pickups
    private static List<CObject> _persistentObjectList = new List<CObject>();

    void OnValidate ()
    {
       

    }

    /// <summary>
    /// Start this instance, and enable the singleton reference to self
    /// </summary>
    public void Start()
    {
        // Without a selected level this instance never becomes self, so loadVehicles logs an error
        // and spawns nothing.
        if( ! LevelManager.has_selected_one_level)
        {
            return;
        }

        // Set before the standalone load so anything started by the additive scene finds this
        // level.
        self = this;
        
        // am i running standalone??
        if(!(Persistent.self)){
            Debug.Log ("Loading game around level: " + gameObject);
            // Scene index 1 is loaded additively when no Persistent exists, so a level opened on
            // its own in the editor still gets the rest of the game.
            Application.LoadLevelAdditive ( 1 );
        }        

        // A level that appears while LevelManager is not loading is not expected; unless test
        // levels are forced, it and its pickups are removed.
        if(LevelManager.loading)
            LevelManager.LoadingComplete();
        else {
            if(Persistent.forceTestLevels)
                Debug.LogWarning("Test level left in scene " + gameObject);
            else
            {
                Debug.LogWarning("Rogue Level left in scene " + gameObject);
                DeleteLevelAndObjects();
            }
        }
        
    }

    /// <summary>
    /// Tick the pickup objects.
    /// </summary>
    void FixedUpdate()
    {
        if(LevelManager.playing)
            tick ();

    }

    /// <summary>
    /// Persistent objects are never cleared by DeleteLevelAndObjects, only reset and ticked.
    /// </summary>
    public static void RegisterPersistentObject(CObject inObject)
    {
        if(!_persistentObjectList.Contains(inObject))
            _persistentObjectList.Add(inObject);
        else
            Debug.LogError ("RegisterPersistentObject: Attempt to add dupliate object: " + inObject);
    }
    
    /// <summary>
    /// Registers objects in the level that may be created and destroyed between levels
    /// </summary>
    /// <param name='inObject'>
    /// In object.
    /// </param>
    public static void RegisterObject( CObject inObject )
    {
        // A duplicate would be ticked and reset twice per call, so it is refused with an error.
        if( !_objectList.Contains( inObject ) )
            _objectList.Add( inObject );
        else
            Debug.LogError ("RegisterObject: Attempt to add duplicate object: " + inObject);
    }
    
    /// <summary>
    /// Resets the objects.
    /// </summary>
    public static void ResetObjects(  )
    {
        // Null checks skip entries whose objects Unity has already destroyed; the lists keep such
        // dead references until cleared.
        foreach( CObject eachObject in _objectList ) 
        {
            if(eachObject != null)
                eachObject.ResetObject();
        }
        foreach( CObject eachObject in _persistentObjectList ) 
        {
            if(eachObject != null)
                eachObject.ResetObject();
        }
        
    }    

    public static void DeleteLevelAndObjects(  )
    {
        foreach( CObject eachObject in _objectList ) 
        {
            // Only objects flagged m_mustDestroyOnClear are destroyed, but every entry leaves the
            // list when it is cleared.
            if(eachObject != null && eachObject.m_mustDestroyOnClear)
            {
                eachObject.name += "destroyed";
                // Deactivated first so the object stops acting this frame even when a network
                // destroy completes later.
                eachObject.gameObject.SetActive(false);
                // Network objects go through PhotonNetwork.Destroy so other clients remove them
                // too; plain objects are destroyed at once.
                if(NetplayManager.onlineMode && eachObject.GetComponent<PhotonView>())
                    PhotonNetwork.Destroy(eachObject.gameObject);
                else
                    DestroyImmediate(eachObject.gameObject);
            }
        }
        _objectList.Clear ();
        
        // Also destroys this level's own GameObject, so self is cleared afterwards and
        // loadVehicles will fail until a new level starts.
        if (self) {
            DestroyImmediate (self.gameObject);
        }
        self = null;
    }       


    /// <summary>
    /// Init this level & load props (planes)
    /// </summary>
    public static void init() {        
        loadVehicles ();        
    }

    /// <summary>
    /// Loads the planes into the level at the start-points
    /// </summary>
    public static void loadVehicles()
    {
        if (self) {

            // if using photon
            if(PhotonNetwork.inRoom)
            {
                // pick a random cpoint
                int targetIdx = Random.Range(0, self.m_coopStartPoints.Length);
                // In a room each client spawns only its own vehicle, at a random co-op start
                // point; two players may draw the same point.
                GameObject playerStartPoint = self.m_coopStartPoints[targetIdx];
                                                     
                self.spawnedCars = new List<Motorcycle_Controller>();
                int compet_idx = 0;
                // default path
                string      path   = "MAINBOOTY_police1";
                // Competitor 0 is always used here, so the local player's character picks the
                // prefab; the default path is always overwritten.
                Airplane    plane  = AirportManager.airplaneFromId( RaceManager.getCharacterForCompetitor( compet_idx ) );
                
                // but look up the path for this plane id
                path = plane.resString;
                
                // Group 0 is the Photon interest group; the object is created for all clients in
                // the room.
                GameObject go = PhotonNetwork.Instantiate(path, playerStartPoint.transform.position, playerStartPoint.transform.rotation, 0);
                go.name = go.name + "player " + PhotonNetwork.player.ID.ToString ();

                go.SetActive(true);

                compet_idx++;
                self.spawnedCars.Add( go.GetComponent<Motorcycle_Controller>() );
            }else{ // not in a photon room, single player spawning (no player detail components)
            
                self.spawnedCars = new List<Motorcycle_Controller>();
                int compet_idx = 0;
                // Inactive start points are skipped, so compet_idx counts only active points and
                // the number of racers equals the number of active start points.
                foreach (GameObject startPoint in self.m_startPoints) {
                    if (startPoint.activeSelf) {
                        // default path
                        string      path   = "MAINBOOTY_police1";
                        Airplane    plane  = AirportManager.airplaneFromId( RaceManager.getCharacterForCompetitor( compet_idx ) );
                        // but look up the path for this plane id
                        path = plane.resString;
                        
                        GameObject go = (GameObject)Object.Instantiate(Resources.Load(path, typeof(GameObject)));
                        // Raised 1 unit above the start point so the vehicle does not spawn
                        // intersecting the ground.
                        go.transform.position = startPoint.transform.position + Vector3.up * 1;
                        go.transform.eulerAngles = startPoint.transform.eulerAngles;
                        go.name += compet_idx;
                        go.GetComponent<Motorcycle_Controller>().myID = compet_idx;

                        // Racers 1 and 2 get head starts of 2 and 6; racer 0 and any from 3 upward
                        // keep the prefab value.
                        if( compet_idx == 1 )
                            go.GetComponent<Motorcycle_Controller>().headStartAmount = 2;
                        if( compet_idx == 2 )
                            go.GetComponent<Motorcycle_Controller>().headStartAmount = 6;
                        compet_idx++;
                        
                        self.spawnedCars.Add( go.GetComponent<Motorcycle_Controller>() );
                    }
                }
                // Applies the current AI visibility to the racers just spawned.
                RaceManager.hideAI(RaceManager.isAIHidden);
            }
        } else {
            Debug.LogError("LevelDetails.loadVehicles(): No self, has not initialised!");
        }

    }


	
    /// <summary>
    /// Tick this instance. used for things like moving around pickups.
    /// </summary>
    public static void tick() {
        // bug-fix for time it takes to get player car loaded.
        if( Motorcycle_Controller.playerCar != null ){
            // Objects beyond the radius are deactivated every tick, so Activate and Deactivate are
            // called each physics step, not only on change.
            foreach( CObject eachObject in _objectList ) {
                if(eachObject != null && eachObject.m_isCollectable) {
                    float sqrDist = (eachObject.transform.position - Motorcycle_Controller.playerCar.transform.position).sqrMagnitude;
                    // Strict less-than: an object exactly 80 units away counts as out of range.
                    bool isInDistance = sqrDist < (CObjectDistance * CObjectDistance);
                    
                    // if the object is within activation distance
                    if(isInDistance) {
                        eachObject.Activate();
                    }
                    // the object needs to be deactivated
                    else {
                        eachObject.Deactivate();
                    }
                    
                    // if the object is active, tick it.
                    if(eachObject.m_active) {
                        eachObject.Tick();
                    }
                }
            }
            
            // for each of the persistent objects, check the distance and activate etc. just like the other object list
            foreach( CObject eachObject in _persistentObjectList )
            {
                if(eachObject != null)
                {
                    float sqrDist = (eachObject.transform.position - Motorcycle_Controller.playerCar.transform.position).sqrMagnitude;
                    bool isInDistance = sqrDist < (CObjectDistance * CObjectDistance);
                    
                    // if the object is within activation distance
                    if(isInDistance) {
                        eachObject.Activate();
                    }
                    // the object needs to be deactivated
                    else {
                        eachObject.Deactivate();
                    }
                    
                    // if the object is active, tick it.
                    if(eachObject.m_active) {
                        eachObject.Tick();
                    }
                }
                
            }
            
        }
    }
    
    /// <summary>
    /// Find the nearest pickup from the given GameObject.
    /// </summary>
    /// <returns>
    /// The nearest pickup.
    /// </returns>
    /// <param name='inSourceObject'>
    /// The GameObject to find the nearest object to.
    /// </param>
    /// <param name='inMinDistance'>
    /// The minimum distance to search.
    /// </param>
    public static CObject findNearestPickup (GameObject inSourceObject, float inMinDistance)
    {
        // -1 marks "none found yet"; squared distances are never negative.
        float nearestSqrDist = -1;
        CObject nearestObj = null; 
        float targetSqrMinimum = inMinDistance * inMinDistance;
        
        // for each collectible object, find the one within minDistance that is
        // nearest to the inSourceObject.
        foreach( CObject eachObject in _objectList ) 
        {
            if(eachObject != null && eachObject.m_isCollectable && eachObject.m_state == CObject.STATE.NORMAL )
            {
                float eachSqrDist = (eachObject.transform.position - inSourceObject.transform.position).sqrMagnitude ;

                // Only pickups strictly inside inMinDistance qualify, so despite its name this is
                // a maximum search radius; returns null when none qualify.
                if( eachSqrDist < targetSqrMinimum ) 
                {
                    if( eachSqrDist < nearestSqrDist || nearestSqrDist == -1 ) 
                    {
                        nearestObj = eachObject;
                        nearestSqrDist = eachSqrDist;
                    }
                }
            }
        }
        return nearestObj;
    }    

    public static Motorcycle_Controller getCar( int inCar )
    {
        // Returns null for an index past the spawned list or before spawning; a negative index is
        // not guarded.
        if(self && (self.spawnedCars != null) && self.spawnedCars.Count > inCar)
            return self.spawnedCars[inCar];
        return null;
    }
    
}
