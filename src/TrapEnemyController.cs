/*
 * Makes a trap wait until OnTriggerBox is called, then shake sideways, drop and stay put.
 * OnTriggerBox sets a per-frame flag that the pattern checks each time base Update advances it,
 * and Update clears the flag right after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrapEnemyController : EnemyController
{
    public float ShakingRadius = 0.05f;
    public int TimesToShake = 3;
    protected bool triggeredOnFrame = false;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // Clearing it after base.Update means a trigger is seen only by the next pattern step and
        // is not kept for later frames.
        triggeredOnFrame = false;
    }

    public void OnTriggerBox()
    {
        triggeredOnFrame = true;
    }

    public override IEnumerable<EnemyCommand> EnemyPattern
    {

        get
        {
            while (true)
            {
                while (!triggeredOnFrame)
                {
                    yield return new EnemyCommand
                    {};
                }

                // Offsets the trap left by ShakingRadius in five steps (0.01 each with the default
                // 0.05) before shaking.
                for (int i = 0; i < 5; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(-ShakingRadius/5, 0)
                    };
                }

                // Each shake goes right by 4/5 of the radius and back again, so the loop leaves
                // the offset unchanged.
                for (int j = 0; j < TimesToShake; j++)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        yield return new EnemyCommand
                        {
                            vector = new Vector2(ShakingRadius/5, 0)
                        };
                    }

                    
                    for (int i = 0; i < 4; i++)
                    {
                        yield return new EnemyCommand
                        {
                            vector = new Vector2(-ShakingRadius/5, 0)
                        };
                    }
                }

                // Moves back the remaining radius, ending at the original x.
                for (int i = 0; i < 5; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(ShakingRadius/5, 0)
                    };
                }

                // Drops 20 × 0.05 = 1 unit.
                for (int i = 0; i < 20; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(0, -.05f)
                    };
                }

                // Holds still from here on; the outer loop is never re-entered, so later triggers
                // have no effect.
                while (true)
                {
                    yield return new EnemyCommand
                    { };
                }
            }
        }
    }
}
