/*
 * Destroys its own GameObject, either at Start when flagged or whenever Destroy is called.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public bool destroyOnStart;
    
    void Start()
    {
        if (destroyOnStart)
        {
            Destroy();
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
