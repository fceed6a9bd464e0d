/*
 * Forms one point of a track network. Each Connection leads to another node along a curve built
 * from this node's position, a forward handle, the target's back handle and the target's position,
 * and it may be gated by a ConditionalObject on its target. Start gives each linked node a
 * previous link so the player can walk back. CreateLines samples each curve into Points with
 * running lengths, after which GetPosition walks those samples through Travel instead of
 * evaluating the curve.
 */
using UnityEngine;
using UnityEngine.Serialization;
using GartaLio;

public class CNode : MonoBehaviour
{
    [System.Serializable]
    public class Connection
    {
        public CNode node;
        public Condition condition;
        public GameObject target;
        public int intValue;

        /// <summary>
        /// directionForward is read in this node's local space and directionBack in the target
        /// node's; TransformPoint turns both into the curve's inner handles.
        /// </summary>
        public Vector3 directionForward;
        public Vector3 directionBack;

        /// <summary>
        /// CreateLine fills this; while it is null or empty, GetPosition evaluates the curve
        /// directly.
        /// </summary>
        public Point[] positions;
    }

    [System.Serializable]
    public class Point
    {
        public Vector3 current;
        public Vector3 next;
        public float distance;
        public float distanceTraveled;

        /// <summary>
        /// Returns the new running total, which CreateLine feeds into the next point: from a total
        /// of 1.5 with a 0.5 segment, it stores and returns 2.
        /// </summary>
        public float SetPoint(Vector3 current, Vector3 next, float distanceTraveled)
        {
            this.current = current;
            this.next = next;

            distance = (next - current).magnitude;
            this.distanceTraveled = distanceTraveled + distance;
            return distanceTraveled + distance;
        }
    }

    public enum Condition
    {
        None,
        ConditionalObject
    }

    /// <summary>
    /// OnDrawGizmos copies each entry into the connection at the same index, then empties this
    /// array.
    /// </summary>
    [SerializeField]
    private CNode[] m_Next;

    [SerializeField, FormerlySerializedAs("m_Conditions")]
    private Connection[] m_Connections;

    /// <summary>
    /// Set by the Start of each node linking here; when several do, whichever Start runs last wins.
    /// </summary>
    public CNode previous;

    public CNode Next(int index)
    {
        return m_Connections[index].node;
    }
    public Connection GetConnection(int index)
    {
        return m_Connections[index];
    }

    public Connection GetConnection(CNode aNode)
    {
        foreach (Connection aConnection in m_Connections)
        {
            if (aConnection.node == aNode)
                return aConnection;
        }
        return null;
    }

    /// <summary>
    /// Tests conditions in array order and returns the first that passes; if none does, the last
    /// connection is returned anyway. A CDoor condition spends a key when it opens, so calling this
    /// has side effects.
    /// </summary>
    public Connection GetFirst()
    {
        if (m_Connections.Length == 0) return null;

        for (int i = 0; i < m_Connections.Length; i++)
        {
            if (ConditionMet(m_Connections[i]))
                return m_Connections[i];
        }
        return m_Connections[m_Connections.Length - 1];
    }

    bool ConditionMet(Connection aConnection)
    {
        // A ConditionalObject condition needs a target carrying that component.
        if (aConnection.condition == Condition.ConditionalObject)
            return aConnection.target.GetComponent<ConditionalObject>().ConditionMet();
        else
            return true;
    }

    public int NextLength()
    {
        return m_Connections.Length;
    }

    void Start()
    {
        foreach (Connection aConnection in m_Connections)
        {
            if (aConnection.node != null)
                aConnection.node.previous = this;
        }
    }

    public void CreateLines()
    {
        foreach (Connection aConnection in m_Connections)
        {
            if (aConnection.node != null)
            {
                CreateLine(aConnection);
            }
        }
    }

    void CreateLine(Connection aConnection)
    {
        if (aConnection.node != null)
        {
            float distance = GetDistance(aConnection.node);
            // With nodeStepsPerUnit 4 and a curve 2.6 long, RoundToInt(10.4) gives 10 segments
            // sampled at t = 0.1, 0.2 ... 1.0.
            int points = Mathf.RoundToInt(CGameManager.Inst.nodeStepsPerUnit * distance);
            aConnection.positions = new Point[points];
            Vector3 tLast = transform.position;
            float distanceTraveled = 0;
            for (int i = 0; i < aConnection.positions.Length; i++)
            {
                Vector3 tNext = CBezier.GetPoint(transform.position, transform.TransformPoint(aConnection.directionForward), aConnection.node.transform.TransformPoint(aConnection.directionBack), aConnection.node.transform.position, (i + 1f) / points);
                aConnection.positions[i] = new Point();
                distanceTraveled = aConnection.positions[i].SetPoint(tLast, tNext, distanceTraveled);
                tLast = tNext;
            }
        }
    }

    /// <summary>
    /// distance arrives as a fraction of the connection, and the last point's running total scales
    /// it into a length along the samples.
    /// </summary>
    public Vector3 Travel(Point[] points, float distance)
    {
        Point tPoint = null;
        int iter = 0;
        distance *= points[points.Length - 1].distanceTraveled;
        // Stops at the first point whose running total reaches the target length, or at the last
        // point if none does.
        for (tPoint = points[iter]; iter < points.Length && tPoint.distanceTraveled < distance; tPoint = points[iter], iter++) ;

        Debug.DrawLine(tPoint.current, tPoint.next, Color.blue);
        // Example: segments of length 1 with totals 1, 2, 3, 4 and fraction 0.6 give a length of
        // 2.4, the third segment (starting at 2) and a = 0.4.
        float a = distance - (tPoint.distanceTraveled - tPoint.distance);

        a /= (tPoint.distance);
        // Vector3.Lerp clamps a to 0..1, so a fraction above 1 ends at the last sample.
        return Vector3.Lerp(tPoint.current, tPoint.next, a);
    }

    private void OnDrawGizmos()
    {
        // m_Connections needs at least as many entries as m_Next.
        if (m_Next.Length > 0)
        {
            for (int i = 0; i < m_Next.Length; i++)
            {
                m_Connections[i].node = m_Next[i];
            }
            m_Next = new CNode[0];
        }
        for(int i = 0; i < m_Connections.Length; i++)
        {
            Connection aConnection = m_Connections[i];
            if (aConnection.node != null)
            {
                // Positions are ignored so the drawn line follows the exact curve in 10 straight
                // steps.
                Vector3 v = GetPosition(aConnection, 0, true), nv;
                for (int x = 0; x < 10f; x++)
                {
                    nv = GetPosition(aConnection, (x + 1) / 10f, true);
                    Debug.DrawLine(v, nv);
                    v = nv;
                }
            }
        }



        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.1f);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 0.2f);

        // A small flat cube 0.2 units from the node toward previous marks the back link.
        if(previous)
        {
            Gizmos.color = Color.blue;
            Vector3 tdir = previous.transform.position - transform.position;
            tdir.Normalize();
            tdir *= 0.2f;
            DrawCube(transform.position + tdir, Quaternion.LookRotation(tdir) * Quaternion.Euler(Vector3.right * 45), Vector3.right * 0.01f + (Vector3.forward + Vector3.up) * 0.1f);
        }
    }

    void DrawCube(Vector3 aPosition, Quaternion aRotation, Vector3 aScale)
    {
        Matrix4x4 m = Matrix4x4.TRS(aPosition, aRotation, aScale);
        Matrix4x4 tOld = Gizmos.matrix;
        Gizmos.matrix *= m;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.matrix = tOld;
    }

    public float GetDistance(CNode aNode)
    {
        for (int i = 0; i < m_Connections.Length; i++)
        {
            if (aNode == m_Connections[i].node)
                return GetDistance(i);
        }
        return 0;
    }

    public float GetDistance(int aIndex)
    {
        Connection aConnection = m_Connections[aIndex];
        // Length of the same four-point curve that GetPosition and CreateLine sample; the
        // connection's node must be set.
        return CBezier.Length(transform.position, transform.TransformPoint(aConnection.directionForward), aConnection.node.transform.TransformPoint(aConnection.directionBack), aConnection.node.transform.position);
    }

    public Vector3 GetPosition(CNode aNode, float t)
    {
        for (int i = 0; i < m_Connections.Length; i++)
        {
            if (aNode == m_Connections[i].node)
                return GetPosition(i,t);
        }
        return Vector3.zero;
    }

    public Vector3 GetVelocity(CNode aNode, float t)
    {
        for(int i = 0; i < m_Connections.Length; i++)
        {
            if (aNode == m_Connections[i].node)
                return GetVelocity(i,t);
        }
        return Vector3.zero;
    }

    public Vector3 GetVelocity(int aIndex, float t)
    {
        if (aIndex >= 0 && aIndex < NextLength())
        {
            Connection aConnection = m_Connections[aIndex];
            // Normalized, so callers get a direction; an index out of range yields zero.
            return CBezier.GetFirstDerivative(transform.position, transform.TransformPoint(aConnection.directionForward), aConnection.node.transform.TransformPoint(aConnection.directionBack), aConnection.node.transform.position, t).normalized;
        }
        return Vector3.zero;
    }

    public Vector3 GetPosition(int aIndex, float t)
    {
        if (aIndex >= 0 && aIndex < NextLength())
        {
            Connection aConnection = m_Connections[aIndex];
            return GetPosition(aConnection, t);
        }
        return Vector3.zero;
    }

    public Vector3 GetPosition(Connection aConnection, float t, bool aIgnorePositions = false)
    {
        // Sampled positions, once built, take priority unless aIgnorePositions is true.
        if (aConnection.positions != null && aConnection.positions.Length > 0 && aIgnorePositions == false)
            return Travel(aConnection.positions, t);
        else
            return CBezier.GetPoint(transform.position, transform.TransformPoint(aConnection.directionForward), aConnection.node.transform.TransformPoint(aConnection.directionBack), aConnection.node.transform.position, t);
    }
}
