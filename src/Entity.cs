/*
 * Fires onDestroy whenever Unity destroys this component or its GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
public class Entity : MonoBehaviour
{
    public string name = "New Entity";

    public UnityEvent onDestroy = new UnityEvent();

    private void OnDestroy()
    {
        onDestroy?.Invoke();
    }
}
