using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools instances per prefab; an instance that is inactive again is handed out before a new one is made.
/// </summary>
public static class CFX_SpawnSystem
{
    static Dictionary<GameObject, List<GameObject>> m_Pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject GetNextObject(GameObject aPrefab, bool aActivateObject)
    {
        List<GameObject> tPool;
        if (!m_Pools.TryGetValue(aPrefab, out tPool))
        {
            tPool = new List<GameObject>();
            m_Pools.Add(aPrefab, tPool);
        }
        tPool.RemoveAll(o => o == null);
        GameObject tObject = tPool.Find(o => !o.activeSelf);
        if (tObject == null)
        {
            tObject = Object.Instantiate(aPrefab);
            tPool.Add(tObject);
        }
        tObject.SetActive(aActivateObject);
        return tObject;
    }
}
