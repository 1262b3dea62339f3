using UnityEngine;

/// <summary>
/// A racer's vehicle. The driving itself (wheels, engine, AI steering) is not part of these scripts.
/// </summary>
public class Motorcycle_Controller : MonoBehaviour {

    // the player's vehicle (myID 0)
    public static Motorcycle_Controller self;
    public static Motorcycle_Controller playerCar;
    public static float altitude;

    public Rigidbody    body;
    public bool         goodToGo;
    public bool         isAllGrounded; // all wheels touch the ground, as physics reports it
    public int          myID;
    public float        headStartAmount;

    void Awake() {
        body = GetComponent<Rigidbody>();
    }

    void Start() {
        if( myID == 0 ) {
            self = this;
            playerCar = this;
        }
        goodToGo = true;
    }

    void FixedUpdate() {
        if( this == self ) {
            altitude = body.position.y;
        }
    }

    public float getForwardSpeed() {
        return Vector3.Dot( body.velocity, transform.forward );
    }

    public float getSideSpeed() {
        return Vector3.Dot( body.velocity, transform.right );
    }

    // The engine calls this when the vehicle enters a trigger, such as a hoop.
    void OnTriggerEnter( Collider other ) {
        LoopScript loop = other.GetComponent<LoopScript>();
        if( this == self && loop != null ) {
            loop.planeContact();
        }
    }
}
