/*
 * Raises enter and exit events for 2D trigger contacts whose layer is in m_LayerMask.
 */
using UnityEngine;
using UnityEngine.Events;

public class CTriggerSwitch : MonoBehaviour
{
    [SerializeField]
    private LayerMask m_LayerMask;
    [SerializeField]
    private UnityEvent m_OnTriggerEnter;
    [SerializeField]
    private UnityEvent m_OnTriggerExit;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Layer 8 maps to bit 1 << 8 = 256, which is tested against the mask.
        if ((m_LayerMask & (1 << collision.gameObject.layer)) != 0)
            m_OnTriggerEnter.Invoke();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if ((m_LayerMask & (1 << collision.gameObject.layer)) != 0)
            m_OnTriggerExit.Invoke();
    }
}
