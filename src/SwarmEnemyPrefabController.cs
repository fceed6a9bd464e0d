using UnityEngine;

public class SwarmEnemyPrefabController : MonoBehaviour
{
    public int CrossingFrames;
    SwarmEnemyController swarmController;

    // Start is called before the first frame update
    void Start()
    {
        swarmController = GetComponentInChildren<SwarmEnemyController>();
    }

    // Update is called once per frame
    void Update()
    {
        // This overwrites the child's value every frame. A change takes effect at the next
        // crossing, since step is computed per cycle.
        swarmController.CrossingFrames = CrossingFrames;
    }
}
