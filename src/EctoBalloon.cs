/*
 * Controls a balloon that moves under 2D physics inside the camera view. Start measures the
 * collider extents once, and FixedUpdate uses them to bounce the balloon off the side edges of the
 * view and to freeze it at the bottom of the view or at a randomised resting height. After
 * landing, Update runs a random countdown, flickers the sprite and destroys the balloon. PopBaloon
 * removes it sooner, during play only, and spawns value-many effect particles.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
public class EctoBalloon : MonoBehaviour
{
    public Rigidbody2D Rigidbody { get; private set; }
    /// <summary>
    /// Resting height; each balloon adds its own randomYOffset, so landed balloons do not line up.
    /// </summary>
    public float lockAtYValue;
    public int value = 10;
    public SpriteRenderer spriteRenderer;
    public Sprite baseSprite;
    public Sprite twentyFiveSprite;
    public Sprite fiftySprite;
    public Sprite aboveSprite;
    private Animator animator;
    public enum BaloonColor
    {
        Green,
        Blue,
        Red,
        Purple
    }
    public float randomMaxOffset = 1f;
    private float randomYOffset;
    private bool isLanded;
    private bool beingKilled;
    public float minKillTimer = 5f;
    public float maxKillTimer = 7f;
    private float killTimer;

    private Camera camera;
    private Bounds bounds;

    [Space]
    public UnityEvent onPop = new UnityEvent();

    void Awake()
    {
        Rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        // With the default offset of 1 and lockAtYValue 0, a balloon comes to rest somewhere
        // between y = -1 and y = 1.
        randomYOffset = UnityEngine.Random.Range(-randomMaxOffset, randomMaxOffset);
        // Seconds to live after landing, 5 to 7 with the defaults.
        killTimer = UnityEngine.Random.Range(minKillTimer, maxKillTimer);
        camera = LevelManager.Instance.mainCamera;

        bounds = new Bounds(transform.position, Vector3.zero);

        // Bounds start at the balloon with zero size, so Encapsulate grows them from there; only
        // extents are read later, never the center.
        Collider2D[] colliders = new Collider2D[Rigidbody.attachedColliderCount];
        Rigidbody.GetAttachedColliders(colliders);

        foreach (var coll in colliders)
        {
            bounds.Encapsulate(coll.bounds);
        }
    }

    async void Update()
    {
        // Zero horizontal speed changes nothing, so the balloon keeps its last facing.
        if (Rigidbody.velocity.x < 0)
        {
            spriteRenderer.flipX = true;
        }
        else if (Rigidbody.velocity.x > 0)
        {
            spriteRenderer.flipX = false;
        }

        // Death timer
        if (isLanded && !beingKilled)
        {
            killTimer -= Time.deltaTime;
            if (killTimer <= 0)
            {
                // Set before the first await so that later frames skip this block instead of
                // starting a second flicker.
                beingKilled = true;
                // 12 toggles at 0.1 s, then 24 at 0.05 s, give about 2.4 s of flicker; both counts
                // are even, so the sprite ends in the state it started in.
                for (int i = 0; i < 12; i++)
                {
                    // Unity's overloaded null check turns true once the object is destroyed, for
                    // example when it is popped mid-flicker, so the loop stops there.
                    if (this == null) return;
                    spriteRenderer.enabled = !spriteRenderer.enabled;
                    await new WaitForSeconds(0.1f);
                }
                for (int i = 0; i < 24; i++)
                {
                    if (this == null) return;
                    spriteRenderer.enabled = !spriteRenderer.enabled;
                    await new WaitForSeconds(0.05f);
                }
                if (this != null) Destroy(gameObject);
            }
        }
    }

    void FixedUpdate()
    {
        // Visible area of an orthographic camera: its height is 2 × orthographicSize and its width
        // is that times aspect, so size 5 at 16:9 gives extents of about 8.89 × 5.
        var rect = new Bounds(camera.transform.position, new Vector3(camera.orthographicSize * 2 * camera.aspect, camera.orthographicSize * 2));

        if (Rigidbody.velocity.x < 0 && transform.position.x - (bounds.extents.x) < camera.transform.position.x - rect.extents.x)
        {
            // Reverses and damps the speed only while the balloon moves toward the edge, so -3
            // becomes 2.4 and the next step cannot flip it back.
            Rigidbody.velocity = new Vector2(-Rigidbody.velocity.x * 0.8f, Rigidbody.velocity.y);
        }
        if (Rigidbody.velocity.x > 0 && transform.position.x + bounds.extents.x > camera.transform.position.x + rect.extents.x)
        {
            Rigidbody.velocity = new Vector2(-Rigidbody.velocity.x * 0.8f, Rigidbody.velocity.y);
        }

        // Lands when the bottom of the balloon reaches the bottom of the view or when its centre
        // drops to its resting height.
        if (transform.position.y - bounds.extents.y <= camera.transform.position.y - rect.extents.y || transform.position.y <= lockAtYValue + randomYOffset)
        {
            Rigidbody.isKinematic = true;
            Rigidbody.velocity = Vector2.zero;

            isLanded = true;
            animator.SetBool("IsGrounded", true);
        }
    }

    public void PopBaloon()
    {
        // Can't pop if game is not running !
        if (GameManager.Instance.CurrentGameState != GameManager.GameState.Game)
        {
            return;
        }

        // The particle count equals value, so a default balloon releases 10.
        EctoVFXManager.Instance.SpawnEffect(transform.position, value);

        onPop?.Invoke();

        Destroy(gameObject);
    }

    public void UpdateColor() 
    {
        // Turns value into an animator colour index: up to 5 gives 0, 6–25 gives 1, 26–50 gives 2
        // and above 50 gives 3, so the default of 10 gives 1.
        if (value <= 5) 
        {
            animator.SetFloat("Color", 0);
        } 
        else if (value > 5 && value <= 25) 
        {
            animator.SetFloat("Color", 1);
        }
        else if (value > 25 && value <= 50) 
        {
            animator.SetFloat("Color", 2);
        }
        else 
        {
            animator.SetFloat("Color", 3);
        }
}
}
