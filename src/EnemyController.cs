/*
 * Drives an enemy from an endless sequence of per-frame commands. Start gets an enumerator from
 * the overridable EnemyPattern, and each Update advances it once, moves the object by the
 * command's vector and may set one Animator parameter. Subclasses override EnemyPattern with
 * yield-based iterators, so commands are produced lazily, one per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A default command moves nothing, and its empty propertyChange leaves the animator untouched.
/// </summary>
public class EnemyCommand
{
    public Vector2 vector = new Vector2(0, 0);
    public string propertyChange = string.Empty;
}
public class EnemyController : MonoBehaviour
{
    IEnumerator<EnemyCommand> currentSequence;
    EnemyCommand currentCommand;
    Animator animator;
    BoxCollider2D trigger;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        animator = GetComponent<Animator>();
        currentSequence = EnemyPattern.GetEnumerator();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        currentSequence.MoveNext();
        currentCommand = currentSequence.Current;
        // Translate takes the Vector2 as a Vector3 with z 0 in the object's own space, so pattern
        // distances are per frame rather than per second.
        transform.Translate(currentCommand.vector);
        if(currentCommand.propertyChange.Length > 0)
        {
            string[] split = currentCommand.propertyChange.Split(' ');
            // Expects exactly "type name value", e.g. "bool moving true" sets moving to true. Any
            // other part count or an unknown type does nothing, and a value that fails to parse
            // sets false, 0 or 0f.
            if(split.Length == 3)
            {
                string type = split[0];
                string propertyName = split[1];
                string scriptValue = split[2];
                switch (type)
                {
                    case "bool":
                        bool tempBool;
                        bool.TryParse(scriptValue, out tempBool);
                        animator.SetBool(propertyName, tempBool);
                        break;
                    case "int":
                        int tempInt;
                        int.TryParse(scriptValue, out tempInt);
                        animator.SetInteger(propertyName, tempInt);
                        break;
                    case "float":
                        float tempFloat;
                        // The invariant culture makes "1.5" parse the same under any system
                        // locale.
                        float.TryParse(scriptValue, NumberStyles.Float, CultureInfo.InvariantCulture, out tempFloat);
                        animator.SetFloat(propertyName, tempFloat);
                        break;
                }



            }
        }
    }
    public virtual IEnumerable<EnemyCommand> EnemyPattern
    {
        get
        {
            while (true)
            {
                yield return new EnemyCommand();
            }
        }
    }
}
