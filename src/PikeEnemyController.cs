/*
 * Raises and lowers an enemy on a fixed, hard-coded timetable and leaves the Animator alone, since
 * no command carries a property change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PikeEnemyController : EnemyController
{

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override IEnumerable<EnemyCommand> EnemyPattern
    {
        get
        {
            while (true)
            { 
                // 10 steps of 0.2 lift it 2 units quickly.
                for(int i = 0; i < 10; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(0, .2f)
                    };
                }

                // Empty commands hold it still for 50 frames.
                for (int i = 0; i < 50; i++)
                {
                    yield return new EnemyCommand
                    {
                    };
                }

                // 100 steps of 0.02 bring it down the same 2 units ten times more slowly, so each
                // 210-frame cycle returns to its start.
                for (int i = 0; i < 100; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(0, -.02f)
                    };
                }

                for (int i = 0; i < 50; i++)
                {
                    yield return new EnemyCommand
                    {
                    };
                }
            }
        }
    }
}
