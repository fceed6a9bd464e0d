/*
 * Moves an enemy up and down in place by overriding the base pattern. Each cycle rises
 * MovementLength over MovementFrames frames, holds for PauseFrames, descends the same distance and
 * holds again, setting the Animator bool moving to match each phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossingEnemyController : EnemyController
{
    public float MovementLength = 1f;
    public int MovementFrames = 10;
    public int PauseFrames = 50;
    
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
                // Each step is MovementLength / MovementFrames, e.g. 1 / 10 = 0.1 up per frame, so
                // the full length is covered; with MovementFrames 0 the loop runs no steps.
                for (int i = 0; i < MovementFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(0, MovementLength / MovementFrames),
                        propertyChange = "bool moving true"
                    };
                }

                for (int i = 0; i < PauseFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        propertyChange = "bool moving false"
                    };
                }

                // Mirrors the rise, so each cycle (120 frames with the defaults) ends where it
                // began.
                for (int i = 0; i < MovementFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = new Vector2(0, -MovementLength / MovementFrames),
                        propertyChange = "bool moving true"
                    };
                }

                for (int i = 0; i < PauseFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        propertyChange = "bool moving false"
                    };
                }
            }
        }
    }
}
