/*
 * Moves the player along node connections. In Forward, m_NodePosition grows by m_Speed, and on
 * arrival the player takes the reached node's chosen connection; a key press reverses along
 * previous links at m_BackwardsSpeed for as long as any key is held. Each frame, Locate turns the
 * distance into a fraction for CNode.GetPosition and feeds the curve direction to the animator.
 * SetState drives the rail sound, the reverse particles and the camera's reverse effect, and
 * touching an EnemyController kills the player. Keys are counts per ID that CDoor checks and
 * spends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CPlayer : MonoBehaviour
{
    private enum State
    {
        Waiting,
        Forward,
        Backward,
        Stopped,
        Dead
    }

    [SerializeField]
    private Animator m_Animator;
    [SerializeField, Tooltip("Units per second")]
    private float m_Speed = 3;
    [SerializeField]
    private float m_BackwardsSpeed = 6;
    [SerializeField]
    private UnityEvent m_OnDie;
    [SerializeField]
    private GameObject m_DieParticles;
    [SerializeField]
    private ParticleSystem m_ReverseParticles;
    [SerializeField]
    private AudioSource m_RailSound;

    private CNode m_CurrentNode;
    private CNode.Connection m_NextConnection;

    /// <summary>
    /// Curve length of m_NextConnection, in the same units as m_NodePosition.
    /// </summary>
    private float m_Distance;

    /// <summary>
    /// Distance travelled along the current connection, from 0 up to m_Distance.
    /// </summary>
    private float m_NodePosition;

    /// <summary>
    /// Key count per ID; Starting creates it, so key calls need Starting first.
    /// </summary>
    Dictionary<int, int> m_Keys;

    State m_State;

    private void Start()
    {
        m_ReverseParticles.Stop();
    }

    public void Starting(CNode aNode)
    {
        m_Keys = new Dictionary<int, int>();
        SetNode(aNode, false);
        m_NodePosition = 0;
        Locate(0);
        SetState(State.Waiting);
    }

    public void StartMoving()
    {
        SetState(State.Forward);
    }

    /// <summary>
    /// Backwards ignores aNode and steps to m_CurrentNode.previous, taking the connection that
    /// leads to the node just left; forwards takes aNode's first passing connection.
    /// </summary>
    bool SetNode(CNode aNode, bool aBackwards = false)
    {
        if (aBackwards)
        {
            if(m_CurrentNode.previous == null)
            {
                // The first node has nothing behind it, so reversing there turns back into forward
                // motion.
                SetState(State.Forward);
                return false;
            }

            CNode tLast = m_CurrentNode;
            m_CurrentNode = m_CurrentNode.previous;
            m_NextConnection = m_CurrentNode.GetConnection(tLast);
        }
        else
        {
            CNode.Connection tNextConnection = null;
            if (aNode != null)
            {
                tNextConnection = aNode.GetFirst();
            }
            // With a dead end or no node, the current node stays unchanged and the player stops
            // until a key sends it back.
            if (tNextConnection == null || tNextConnection.node == null)
            {
                SetState(State.Stopped);
                return false;
            }
            m_CurrentNode = aNode;
            m_NextConnection = tNextConnection;
        }
        m_Distance = m_CurrentNode.GetDistance(m_NextConnection.node);

        return true;
    }

    void Locate(float aPosition)
    {
        transform.position = m_CurrentNode.GetPosition(m_NextConnection, aPosition);
        // The animator receives the normalized direction of the curve, not a speed.
        Vector3 tVelocity = m_CurrentNode.GetVelocity(m_NextConnection.node, aPosition);
        m_Animator.SetFloat("velocityx", tVelocity.x);
        m_Animator.SetFloat("velocityy", tVelocity.y);
    }

    void SetState(State aState)
    {
        m_State = aState;
        if (m_State != State.Backward)
            CameraControl.Inst.SetReverseMode(false);

        if (m_State == State.Forward)
        {
            if(!m_RailSound.isPlaying)
                m_RailSound.Play();
            m_RailSound.pitch = 1;
            m_ReverseParticles.Stop();
        }
        else if (m_State == State.Backward)
        {
            if (!m_RailSound.isPlaying)
                m_RailSound.Play();
            // Negative pitch plays the rail clip in reverse.
            m_RailSound.pitch = -1;
            CameraControl.Inst.SetReverseMode(true);
            m_ReverseParticles.Play();
        }
        else if(m_State == State.Dead)
        {
            m_RailSound.Stop();
            m_OnDie.Invoke();
            CFX_SpawnSystem.GetNextObject(m_DieParticles, true).transform.position = transform.position;
        }
        else if(m_State == State.Stopped)
        {
            m_RailSound.Stop();
        }
    }
    
    private void Update()
    {
        if (m_State == State.Forward)
        {
            Locate(m_NodePosition / m_Distance);

            // On arrival, the next connection is chosen from the reached node; on failure, SetNode
            // has already changed the state.
            if (m_NodePosition >= m_Distance)
            {
                if (!SetNode(m_NextConnection.node))
                    return;
                m_NodePosition = 0;
            }
            m_NodePosition += Time.deltaTime * m_Speed;

            if(KeyDown())
            {
                SetState(State.Backward);
            }
        }
        else if (m_State == State.Backward)
        {
            Locate(m_NodePosition / m_Distance);

            if (m_NodePosition <= 0)
            {
                if (!SetNode(m_CurrentNode.previous, true))
                    return;
                // Backing into the previous node resumes at the far end of its connection to the
                // node just left.
                m_NodePosition = m_Distance;
            }
            m_NodePosition -= Time.deltaTime * m_BackwardsSpeed;

            // Backward lasts only while a key is held.
            if(!Input.anyKey)
            {
                SetState(State.Forward);
            }
        }
        else if(m_State == State.Stopped)
        {
            if(KeyDown())
            {
                SetState(State.Backward);
            }
        }

    }

    public bool HasKey(int aID)
    {
        if (!m_Keys.ContainsKey(aID))
            return false;
        return m_Keys[aID] > 0;
    }

    public void UseKey(int aID)
    {
        // Throws for an ID never given; callers check HasKey first, as CDoor does.
        m_Keys[aID]--;
    }

    public void GetKey(int aID)
    {
        if (m_Keys.ContainsKey(aID))
            m_Keys[aID]++;
        else
            m_Keys.Add(aID, 1);
    }

    bool KeyDown()
    {
        if (CGameManager.Inst.InputObstructed())
            return false;
        return Input.anyKeyDown;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        EnemyController tEnemy = collision.GetComponent<EnemyController>();
        // The Dead check keeps a second enemy contact from calling Die again.
        if(tEnemy != null && m_State != State.Dead)
        {
            Kill();
        }
    }

    void Kill()
    {
        // The manager starts the death fade before the player's own death effects run.
        CGameManager.Inst.Die();
        SetState(State.Dead);
    }
}
