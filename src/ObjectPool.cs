using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out instances of its prefab, reusing released ones before making new ones.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public GameObject prefab;

    private readonly List<GameObject> released = new();

    public List<T> GetInstances<T>(int count)
    {
        var instances = new List<T>();
        for (int i = 0; i < count; i++)
        {
            GameObject obj;
            if (released.Count > 0)
            {
                obj = released[released.Count - 1];
                released.RemoveAt(released.Count - 1);
            }
            else
            {
                obj = Instantiate(prefab, transform);
            }
            instances.Add(obj.GetComponent<T>());
        }
        return instances;
    }

    /// <summary>
    /// Deactivates the object until GetInstances hands it out again.
    /// </summary>
    public void Release(GameObject obj)
    {
        obj.SetActive(false);
        released.Add(obj);
    }
}
