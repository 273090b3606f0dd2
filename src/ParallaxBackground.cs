using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves each layer from where it started by the offset times the layer's factor, so far layers
/// move less than near ones.
/// </summary>
public class ParallaxBackground : MonoBehaviour
{
    [Serializable]
    public struct Layer
    {
        public Transform transform;
        public float factor;
    }

    public List<Layer> layers = new();

    private readonly List<Vector3> startPositions = new();

    private void Awake()
    {
        layers.ForEach(x => startPositions.Add(x.transform.localPosition));
    }

    public void SetParallax(Vector2 offset)
    {
        for (int i = 0; i < layers.Count; i++)
        {
            layers[i].transform.localPosition = startPositions[i] + (Vector3)(offset * layers[i].factor);
        }
    }
}
