/*
 * This is a hand-rolled physics step for every weighted object. Each frame, gravity scaled by
 * weight lowers velocity.y down to a max fall speed, and the vertical move is resolved against
 * floors. The horizontal move is then resolved against walls using box overlap tests. velocity.y
 * is in units per second (scaled by deltaTime), while velocity.x is a per-frame displacement added
 * directly. Subclasses set velocity and call base.Update.
 */
using UnityEngine;

public class WeightedObject : MonoBehaviour
{
    public BoxCollider2D bc;
    [SerializeField]
    private float impulse;
    public Transform stuckTo;
    public Vector2 velocity = new Vector2(0, 0);
    public int weight;
    public bool ignoreFriction = false;
    public bool grounded = false;
    public bool stuck = false;
    private bool falling = false;

    public virtual void Start()
    {
        bc = GetComponent<BoxCollider2D>();
    }

    public virtual void Update()
    {
        bool onGround = false;
        float h = velocity.x;
        float v = 0;

        // Heavier objects gain downward speed faster, and Mathf.Max caps the fall speed. While
        // stuck, the vertical velocity is zero.
        if (!stuck)
            v = Mathf.Max(velocity.y - GameManager.instance.GetGravity() * weight, -GameManager.instance.GetMaxFallSpeed());

        velocity = new Vector2(velocity.x, v);

        transform.position = new Vector2(transform.position.x, transform.position.y + velocity.y * Time.deltaTime);

        foreach (GameObject floor in GameManager.instance.GetFloors())
        {
            var floorCollider = floor.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>();

            if (CheckCollision(floorCollider))
            {
                onGround = true;
                grounded = true;

                // Landing sounds play only after falling faster than 5. Item-tagged objects of
                // weight 3 or more also crash and shake the camera, and weight 1 or 2 plays the
                // fall sound.
                if (falling && velocity.y < -5 && CompareTag("Item") && weight >= 3)
                {
                    GameManager.instance.PlayCrash();
                    StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
                }
                else if (falling && velocity.y < -5 && weight >= 2)
                {
                    GameManager.instance.PlayFall();
                }
                else if (falling && velocity.y < -5 && weight >= 1)
                {
                    GameManager.instance.PlayFall();
                }

                falling = false;

                if (Mathf.Abs(velocity.x) <= Mathf.Epsilon)
                {
                    h = 0;
                }
                else
                {
                    // Friction removes a fifth of horizontal speed on each grounded frame: 0.5
                    // becomes 0.4, then 0.32.
                    if (!ignoreFriction)
                        h = Mathf.Sign(velocity.x) * (Mathf.Abs(velocity.x) - Mathf.Abs(velocity.x) / 5);
                }

                // The object is snapped to rest on top of the floor's bounds, and only the first
                // overlapping floor is resolved.
                transform.position = new Vector2(transform.position.x, floorCollider.bounds.max.y + bc.bounds.size.y / 2);
                velocity = new Vector2(h, 0);
                break;
            }
        }

        transform.position = new Vector2(transform.position.x + velocity.x, transform.position.y);

        foreach (GameObject wall in GameManager.instance.GetWalls())
        {
            var wallCollider = wall.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>();

            if (CheckCollision(wallCollider))
            {
                // The object is pushed out to the wall's near side and its horizontal velocity
                // reversed, so it bounces.
                h = -velocity.x;
                float position;

                if (velocity.x > 0)
                {
                    position = wallCollider.bounds.min.x - bc.bounds.size.x / 2;
                }
                else
                    position = wallCollider.bounds.max.x + bc.bounds.size.x / 2;

                transform.position = new Vector2(position, transform.position.y);
                velocity = new Vector2(h, velocity.y);
                break;
            }
        }

        // falling stays set until the next floor contact, which is what enables the landing
        // sounds.
        if (velocity.y < 0)
            falling = true;

        if (!onGround)
            grounded = false;
    }

    protected void Jump()
    {
        if (grounded)
        {
            grounded = false;
            // impulse is applied only when grounded, so there is no jumping in mid-air.
            velocity = new Vector2(velocity.x, impulse);
            GameManager.instance.PlayJump();
        }
    }

    public void Unstuck()
    {
        stuck = false;
    }

    protected void Launch(Vector2 trajectory)
    {
        velocity = new Vector2(velocity.x + trajectory.x, velocity.y + trajectory.y);
    }


    /// <summary>
    /// The comparisons are strict, so boxes that only share an edge do not count as overlapping.
    /// The tilemap overload below applies the same test.
    /// </summary>
    protected bool CheckCollision(BoxCollider2D collider)
    {
        if (bc.bounds.min.x < collider.bounds.max.x)
            if (bc.bounds.max.x > collider.bounds.min.x)
                if (bc.bounds.min.y < collider.bounds.max.y)
                    if (bc.bounds.max.y > collider.bounds.min.y)
                    {
                        return true;
                    }
        return false;
    }

    protected bool CheckCollision(UnityEngine.Tilemaps.TilemapCollider2D collider)
    {
        if (bc.bounds.min.x < collider.bounds.max.x)
            if (bc.bounds.max.x > collider.bounds.min.x)
                if (bc.bounds.min.y < collider.bounds.max.y)
                    if (bc.bounds.max.y > collider.bounds.min.y)
                    {
                        return true;
                    }
        return false;
    }
}
