using UnityEngine;

/// <summary>
/// The base of level pickups; each registers itself with LevelDetails, which activates and ticks it.
/// </summary>
public class CObject : MonoBehaviour {

    public enum STATE { NORMAL }

    public bool     m_isCollectable = true;
    public bool     m_mustDestroyOnClear = true;
    public bool     m_active;
    public STATE    m_state = STATE.NORMAL;

    private Vector3 startPosition;
    private Vector3 startAngles;

    void Awake() {
        startPosition = transform.position;
        startAngles = transform.eulerAngles;
        LevelDetails.RegisterObject( this );
    }

    public void Activate() {
        m_active = true;
    }

    public void Deactivate() {
        m_active = false;
    }

    // Pickups turn slowly about their vertical axis while active.
    public virtual void Tick() {
        transform.eulerAngles += new Vector3( 0, 2, 0 );
    }

    public void ResetObject() {
        transform.position = startPosition;
        transform.eulerAngles = startAngles;
        m_state = STATE.NORMAL;
    }
}
