/*
 * Serves as a connection condition: ConditionMet passes while the door is open, or else spends one
 * of the player's keys with m_KeyID to open the door and raise the open event.
 */
using UnityEngine.Events;
using UnityEngine;

public class CDoor : ConditionalObject
{
    [SerializeField, Tooltip("True means open")]
    private bool m_DoorState;
    [SerializeField]
    private int m_KeyID;
    [SerializeField]
    private UnityEvent m_OnDoorOpen, m_OnDoorClose;
    
    override public bool ConditionMet()
    {
        if (m_DoorState)
            return true;

        if (CGameManager.Inst.Player.HasKey(m_KeyID))
        {
            // The key is spent before opening, so later calls pass on m_DoorState alone.
            CGameManager.Inst.Player.UseKey(m_KeyID);
            SetDoorState(true);
            return true;
        }
        return false;
    }

    public void SetDoorState(bool aState)
    {
        m_DoorState = aState;
        if (m_DoorState)
            m_OnDoorOpen.Invoke();
        else
            m_OnDoorClose.Invoke();
    }

}
