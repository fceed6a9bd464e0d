/*
 * Default connection condition: passes unless a subclass overrides it.
 */
using UnityEngine;

public class ConditionalObject : MonoBehaviour
{
    public virtual bool ConditionMet()
    {
        return true;
    }
}
