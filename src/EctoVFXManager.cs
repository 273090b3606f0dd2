/*
 * A scene singleton that tracks where ecto particles should fly. Each frame it copies the UI
 * bank's position, flattened to z = 0, plus targetOffset into VFXTarget.
 */
using UnityEngine;

public class EctoVFXManager : MonoBehaviour
{
    public Vector3 targetOffset = Vector3.zero;
    public Vector3 VFXTarget { get; private set; } = Vector3.zero;
    public ObjectPool objectPool;
    public UIEctoBank uiTarget;
    public Camera camera;

    public static EctoVFXManager Instance { get; private set; } = null;

    void Awake() 
    {
        Instance = this;
    }

    void Start()
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
    }

    void Update()
    {
        VFXTarget = new Vector3(uiTarget.transform.position.x, uiTarget.transform.position.y, 0) + targetOffset;
    }

    public void SpawnEffect(Vector3 position, int count)
    {
        // Takes count pooled particles, resets each one, then initialises it with the spawn point
        // and this manager.
        var instances = objectPool.GetInstances<EctoVFXBehaviour>(count);
        instances.ForEach(x =>
        {
            x.Reset();
            x.Init(position, this);
        });
    }
}
