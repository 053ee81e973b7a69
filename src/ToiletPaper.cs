/*
 * This enemy is also an Item, so the player can carry and throw it. When not held or thrown, it
 * alternates between thinking, which waits thinkTime, and walking toward movingTowards, a point 8
 * to 12 units away that is adjusted near walls. Daze freezes it for dazeTime with a shorter
 * collider and shakes it in the final second. ByeBye sets donezo, which stops all of this
 * behaviour, though base.Update still applies gravity and collisions.
 */
using UnityEngine;

public class ToiletPaper : Item
{
    public bool dazed = false;
    public bool reDaze = false;
    public bool donezo = false;
    [SerializeField]
    private float dazeTime = 3.5f;
    [SerializeField]
    private float moveSpeed = 5f;
    [SerializeField]
    private float thinkTime;
    private Animator animator;
    private int facingRight = 1;
    private float timer = 0;
    private bool skipFrame = false;
    private bool thinking = true;
    private Vector3 ogPos;

    public float movingTowards;

    public override void Start()
    {
        base.Start();
        ignoreFriction = true;
        // thinkTime is randomized per instance, replacing whatever value was serialized.
        thinkTime = Random.Range(1.75f, 2.5f);
        movingTowards = transform.position.x;
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// This is true when xPos lies within the wall's horizontal span and the paper's current y lies
    /// within its vertical span.
    /// </summary>
    bool RunIntoWall(float xPos, Bounds bounds)
    {
        return (xPos >= bounds.min.x && xPos <= bounds.max.x && transform.position.y >= bounds.min.y && transform.position.y <= bounds.max.y);
    }

    public override void Update()
    {
        base.Update();

        if (!donezo)
        {
            float h = 0f;

            if (gameObject.activeSelf)
            {
                animator.SetFloat("Speed", Mathf.Abs(velocity.x));
            }

            if (!beingHeld && !beingThrown)
            {
                // reDaze is set when the player throws the paper, so once it is free the landing
                // spot becomes the shake origin.
                if (reDaze)
                {
                    ogPos = transform.position;
                    reDaze = false;
                }

                if (dazed)
                {
                    if (timer == 0)
                        timer = Time.time;

                    float counter = Time.time - timer;

                    // During the last second of the daze (from 2.5 seconds with the default 3.5),
                    // the paper jitters 0.05 either side of ogPos every other frame.
                    if (counter + 1.0f >= dazeTime)
                    {
                        if (!skipFrame)
                        {
                            if (transform.position.x >= ogPos.x)
                                transform.position = new Vector2(ogPos.x - 0.05f, transform.position.y);
                            else
                                transform.position = new Vector2(ogPos.x + 0.05f, transform.position.y);
                        }

                        skipFrame = !skipFrame;
                    }


                    if (counter >= dazeTime)
                    {
                        // Snapping back to ogPos undoes the jitter, and the collider returns to
                        // full height.
                        transform.position = ogPos;
                        thinking = true;
                        animator.SetBool("Dazed", false);
                        dazed = false;

                        bc.offset = new Vector2(0f, 0f);
                        bc.size = new Vector2(1.29f, 1.38f);
                        timer = 0;
                    }
                }

                else if (!thinking)
                {
                    int direction = 1;

                    if (transform.position.x > movingTowards)
                        direction = -1;

                    h = moveSpeed * direction * Time.deltaTime;

                    // Within 0.1 of the target, Random.Range(0, 3) returns 0 to 2, so there is a 1
                    // in 3 chance to stop and think. Otherwise a new target 8 to 12 further on in
                    // the same direction is picked.
                    if (Mathf.Abs(transform.position.x - movingTowards) <= 0.1)
                    {
                        if (Random.Range(0, 3) == 0)
                        {
                            thinking = true;
                            h = 0;
                        }
                        else
                        {
                            float distance = direction * Random.Range(8f, 12f);
                            float xPos = transform.position.x + distance;

                            foreach (GameObject go in GameManager.instance.GetWalls())
                            {
                                var wallCollider = go.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>();

                                // This looks two body widths past the new target, and any wall
                                // there makes the paper stop and think instead.
                                if (RunIntoWall(xPos + bc.bounds.size.x * 2 * direction, wallCollider.bounds))
                                {
                                    thinking = true;
                                    break;
                                }
                            }

                            if (!thinking)
                            {
                                movingTowards = xPos;
                            }
                            else
                            {
                                h = 0;
                            }
                        }
                    }
                }

                else
                {
                    if (timer == 0)
                        timer = Time.time;

                    float counter = Time.time - timer;

                    if (counter >= thinkTime)
                    {
                        // The direction is random. If a wall sits half a body width past the
                        // target, the target is mirrored to the other side of the paper.
                        float distance = (Random.Range(0, 2) * 2 - 1) * Random.Range(8f, 12f);
                        movingTowards = transform.position.x + distance;
                        int direction = 1;

                        if (transform.position.x > movingTowards)
                            direction = -1;

                        foreach (GameObject go in GameManager.instance.GetWalls())
                        {
                            var wallCollider = go.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>();

                            if (RunIntoWall(movingTowards + bc.bounds.size.x / 2 * direction, wallCollider.bounds))
                            {
                                movingTowards = transform.position.x - distance;
                            }
                        }

                        thinking = false;
                        timer = 0;
                    }
                }

                velocity = new Vector2(h, velocity.y);

                if (h > 0 && facingRight == -1 || h < 0 && facingRight == 1)
                    FlipPlayer();
            }
            else
            {
                // Resetting the timer while held or thrown means a daze or think countdown
                // restarts after release.
                timer = 0;
            }
        }
    }

    void FlipPlayer()
    {
        facingRight *= -1;
        Vector2 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }

    public void Daze()
    {
        // The hit sound plays only when the paper was not already dazed.
        if (!dazed)
            GameManager.instance.PlayHit();

        dazed = true;
        animator.SetBool("Dazed", true);
        // The height drops from 1.38 to 1.19, and the -0.095 offset keeps the bottom edge at -0.69
        // (-0.095 - 0.595).
        bc.offset = new Vector2(0f, -0.095f);
        bc.size = new Vector2(1.29f, 1.19f);

        ogPos = transform.position;
        timer = 0;
    }

    public void ByeBye()
    {
        donezo = true;
        dazed = true;
        animator.SetBool("Dazed", true);
        // With friction enabled and velocity zeroed, the paper settles where it is, and donezo
        // blocks the movement logic.
        ignoreFriction = false;
        velocity = new Vector2(0f, 0f);
    }
}
