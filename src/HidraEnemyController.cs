/*
 * Pushes an enemy left and pulls it back in an endless cycle: it idles, advances MoveDistance to
 * the left, holds, then returns right over a longer count, setting the Animator bool moving to
 * match each phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HidraEnemyController : EnemyController
{
    public int WaitFrames = 100;
    public int MoveFowardFrames = 120;
    public int HoldFrames = 60;
    public int MoveBackFrames = 240;
    public float MoveDistance = 2f;
    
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
                for (int i = 0; i < WaitFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        propertyChange = "bool moving false"
                    };
                }

                // With the defaults each step is 2 / 120 ≈ 0.0167 units to the left.
                for (int i = 0; i < MoveFowardFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = Vector2.left * MoveDistance / MoveFowardFrames,
                        propertyChange = "bool moving true"
                    };
                }

                for (int i = 0; i < HoldFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        propertyChange = "bool moving false"
                    };
                }

                // Covers the same distance over MoveBackFrames, so with the defaults the return (2
                // / 240 ≈ 0.0083 per frame) is half as fast, and the 100 + 120 + 60 + 240 =
                // 520-frame cycle ends at the start point.
                for (int i = 0; i < MoveBackFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = Vector2.right * MoveDistance  / MoveBackFrames,
                        propertyChange = "bool moving true"
                    };
                }
            }
        }
    }
}
