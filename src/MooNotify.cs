using UnityEngine;

public class MooNotify : MonoBehaviour {
    
    // starting delay to allow for back/foward frames
    public int delayFrames;
    private int delayCounter = -1;

    public virtual void Start () {

    }

    // Update is called once per frame
    public virtual void Update () {
	}

    public virtual void FixedUpdate () {
        // -1 means idle; a countdown of N fires on the (N+1)th FixedUpdate after doPopup.
        if(delayCounter > -1) {
            delayCounter--;
            if(delayCounter == -1) {
                doPopupInternal();
            }
        }
    }

    public virtual void doPopup() {
        // Zero fires at once; a negative delayFrames sets no timer and the popup never fires.
        if(delayFrames == 0) {
            doPopupInternal();
        } else {
            delayCounter = delayFrames;
        }
    }
    
    public virtual void doPopupInternal() {
        
    }
}
