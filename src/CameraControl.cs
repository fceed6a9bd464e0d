/*
 * Follows the player each frame, shifting the camera so its orthographic view stays inside
 * m_Bounds, and toggles a reverse effect for CPlayer.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraControl : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D m_Bounds;
    [SerializeField]
    private float m_Offset = 10;
    [SerializeField]
    private GameObject m_ReverseEffect;

    private Camera m_Camera;

    public static CameraControl Inst { get; private set; }

    private void Awake()
    {
        Inst = this;
        m_Camera = GetComponent<Camera>();
    }

    void Update()
    {
        Vector3 tPosition = CGameManager.Inst.Player.transform.position;
        // Half the view width: orthographicSize 5 on a 1920x1080 screen gives about 8.89.
        float tXOffset = m_Camera.orthographicSize * Screen.width / Screen.height;
        // Bounds narrower than the view match only their left edge, since the right check sits in
        // the else branch; y likewise matches only the bottom.
        if (tPosition.x - tXOffset < m_Bounds.bounds.min.x)
            tPosition.x += m_Bounds.bounds.min.x - tPosition.x + tXOffset;
        else if (tPosition.x + tXOffset > m_Bounds.bounds.max.x)
            tPosition.x += m_Bounds.bounds.max.x - tPosition.x - tXOffset;

        if (tPosition.y - m_Camera.orthographicSize < m_Bounds.bounds.min.y)
            tPosition.y += m_Bounds.bounds.min.y - tPosition.y + m_Camera.orthographicSize;
        else if (tPosition.y + m_Camera.orthographicSize > m_Bounds.bounds.max.y)
            tPosition.y += m_Bounds.bounds.max.y - tPosition.y - m_Camera.orthographicSize;

        // Places the camera m_Offset units toward negative z.
        tPosition.z = -m_Offset;

        transform.position = tPosition;
    }

    public void SetReverseMode(bool value)
    {
        m_ReverseEffect.SetActive(value);
    }
}
