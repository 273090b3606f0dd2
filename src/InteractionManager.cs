using UnityEngine;

/// <summary>
/// Holds the ghosts the game knows and drops the ecto balloons that clicked ghosts give.
/// </summary>
public class InteractionManager : MonoBehaviour
{
    public static InteractionManager Instance { get; private set; }

    public InteractionDatabase InteractionDatabase;
    public EctoBalloon ectoBalloonPrefab;
    public float balloonMaxSpeed = 2f;

    // Victory conditions may turn balloons off for their level.
    [HideInInspector]
    public bool spawnEcto = true;

    private void Awake()
    {
        Instance = this;
    }

    public void SpawnEctoBalloon(Vector3 position)
    {
        EctoBalloon balloon = Instantiate(ectoBalloonPrefab);
        balloon.transform.position = position;
        // A sideways start so it drifts and bounces off the view's sides as it falls.
        balloon.Rigidbody.velocity = new Vector2(Random.Range(-balloonMaxSpeed, balloonMaxSpeed), 0f);
        balloon.UpdateColor();
    }
}
