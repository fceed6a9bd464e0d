/*
 * Sends a swarm sprite across a SpriteMask from right to left, over and over. Each cycle snaps it
 * just past the mask's right edge, waits EmptyFrames, then moves it to just past the left edge in
 * CrossingFrames equal steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwarmEnemyController : EnemyController
{
    public SpriteMask spriteMask;
    public int CrossingFrames = 300;
    public int EmptyFrames = 180;
    GameObject swarmSprite;
    Bounds spriteMaskBounds;
    Bounds spriteBounds;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        // Bounds are cached once here. The pattern body first runs on the first Update, after
        // this, even though base.Start has already created the enumerator.
        spriteMaskBounds = spriteMask.GetComponent<Renderer>().bounds;
        spriteBounds = GetComponent<Renderer>().bounds;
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
                Vector2 initialPosition = SwarmInitialPosition();
                Vector2 finalPosition = SwarmDestinationPosition();
                // E.g. a mask at x 0 with half-width 3 and a sprite half-width of 1 give x 4 to
                // -4, so the step is -8 / 300 ≈ -0.027 per frame.
                Vector2 step = (finalPosition - initialPosition) / CrossingFrames;
                transform.position = SwarmInitialPosition();

                for (int i = 0; i < EmptyFrames; i++)
                {
                    yield return new EnemyCommand
                    {};
                }

                for (int i = 0; i < CrossingFrames; i++)
                {
                    yield return new EnemyCommand
                    {
                        vector = step
                    };
                }
            }
        }
    }

    Vector2 SwarmInitialPosition()
    {
        return new Vector2(spriteMask.transform.position.x + spriteMaskBounds.extents.x + spriteBounds.extents.x, spriteMask.transform.position.y);
    }

    Vector2 SwarmDestinationPosition()
    {
        return new Vector2(spriteMask.transform.position.x - spriteMaskBounds.extents.x - spriteBounds.extents.x, spriteMask.transform.position.y);
    }
}
