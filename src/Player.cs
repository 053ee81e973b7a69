/*
 * Each frame this reads input, runs the inherited gravity and collision step, then handles
 * walking, jumping, getting hurt by enemies and carrying a stack of objects. Carried objects are
 * parented under the possessions transform, and load tracks their summed weight against limit.
 * Each frame touchedItem and touchedDoor are rebuilt by scanning the boss, enemies, items and
 * doors in that order. The first overlapping candidate gets the outline, and every other candidate
 * loses it. Picking up, throwing and using a door are mutually exclusive within one frame, in that
 * priority. ArrangePossessions restacks the carried objects with Tween coroutines whenever the
 * stack changes.
 */
using UnityEngine;
using System.Collections;

public class Player : WeightedObject
{
    [SerializeField]
    private int health = 10;
    [SerializeField]
    private float moveSpeed = 5f;
    [SerializeField]
    private float throwPower = 15f;
    [SerializeField]
    private GameObject possessions;
    [SerializeField]
    private AnimationCurve animationCurve;
    [SerializeField]
    private float invulnerableTime = 3f;
    private int facingRight = 1;
    private int limit = 3;
    private int load = 0;
    private bool hurt = false;
    private bool invulnerable = false;
    private bool skipFrame = false;
    private Animator animator;
    private GameObject touchedDoor;
    private GameObject touchedItem;
    private SpriteRenderer sr;
    private float timer;

    public override void Start()
    {
        base.Start();
        ignoreFriction = true;
        animator = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
    }

    public override void Update()
    {
        float h = Input.GetAxis("Horizontal");
        bool pickUp = Input.GetButtonDown("Pickup");
        bool throwObj = Input.GetButtonDown("Throw");
        bool jump = Input.GetButtonDown("Jump");
        bool action = Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") > 0 || Input.GetButtonDown("Stairs");
        // These are cleared before the scans below, so a target from the previous frame is never
        // acted on if the player has moved away.
        touchedItem = null;
        touchedDoor = null;

        // Gravity and floor or wall resolution run before the jump check, so grounded reflects
        // this frame's floor contact.
        base.Update();

        if (jump)
        {
            animator.SetBool("Jumping", true);
            Jump();
        }
        else
        {
            if (grounded)
            {
                animator.SetBool("Jumping", false);
            }
        }

        if (!hurt)
        {
            // velocity.x is added straight to position by WeightedObject, so deltaTime is folded
            // in here. For example, h 1, moveSpeed 5 and deltaTime 0.02 move the player 0.1 units
            // this frame. While hurt, input is ignored so the knockback velocity holds until
            // landing.
            velocity = new Vector2(h * moveSpeed * Time.deltaTime, velocity.y);
            animator.SetFloat("Speed", Mathf.Abs(velocity.x));
        }
        else if (hurt && grounded)
        {
            hurt = false;
        }

        if (h > 0 && facingRight == -1 || h < 0 && facingRight == 1)
            FlipPlayer();

        if (invulnerable)
        {
            // A timer of 0 means not started, and the first invulnerable frame stamps the start
            // time.
            if (timer == 0)
                timer = Time.time;

            float counter = Time.time - timer;

            Color c = sr.color;

            // skipFrame flips every frame, so alpha toggles between 1 and 0.4 only on every other
            // frame, which produces the blink.
            if (!skipFrame)
            {
                if (c.a == 1.0f)
                {
                    c.a = 0.4f;
                }
                else
                    c.a = 1.0f;

                sr.color = c;
            }

            skipFrame = !skipFrame;

            // After invulnerableTime seconds (3 by default), alpha is forced back to 1 whatever
            // the blink phase was.
            if (counter >= invulnerableTime)
            {
                invulnerable = false;
                timer = 0;
                c.a = 1.0f;
                sr.color = c;
            }
        }

        if (GameManager.instance.bossMode)
        {
            GameObject boss = GameManager.instance.GetBoss();
            Boss bossScr = boss.GetComponent<Boss>();
            BoxCollider2D bossCollider = boss.GetComponent<BoxCollider2D>();

            // A dead boss that is not already carried becomes the pick-up target. It is checked
            // first, so it takes priority over enemies and items.
            if (!touchedItem && !boss.transform.IsChildOf(possessions.transform) && bossScr.dead && CheckCollision(bossCollider))
            {
                touchedItem = boss;
                boss.GetComponent<cakeslice.Outline>().enabled = true;
            }
            else
                boss.GetComponent<cakeslice.Outline>().enabled = false;
        }

        foreach(GameObject enemy in GameManager.instance.GetEnemies())
        {
            BoxCollider2D enemyCollider = enemy.GetComponent<BoxCollider2D>();
            ToiletPaper paperScr = enemy.GetComponent<ToiletPaper>();

            // Dazed, active, uncarried paper is a pick-up target. An active, undazed paper that
            // overlaps costs one health unless the player is invulnerable.
            if (enemy.activeSelf && !touchedItem && !enemy.transform.IsChildOf(possessions.transform) && paperScr.dazed && CheckCollision(enemyCollider))
            {
                touchedItem = enemy;
                enemy.GetComponent<cakeslice.Outline>().enabled = true;
            }
            else if (enemy.activeSelf && CheckCollision(enemyCollider) && !paperScr.dazed && !invulnerable)
            {
                health--;
                GameManager.instance.PlayHurt();

                if (health <= 0)
                {
                    GameManager.instance.GameOver();
                    // Returning skips all remaining input handling once the game is over.
                    return;
                }

                invulnerable = true;
                // Knockback pushes away from the enemy: direction becomes -1 when the enemy is to
                // the right. The push is 0.2 units per frame sideways and 15 upward.
                int direction = 1;

                if (enemy.transform.position.x > transform.position.x)
                {
                    direction = -1;
                }

                velocity = new Vector2(0.2f * direction, 15);
                hurt = true;

                // Reparenting each child to a container removes it from possessions, so
                // GetChild(0) moves to the next child until none remain. Random.Range(0, 2)
                // returns 0 or 1, so the factor is -1 or 1, and each item is tossed 0.1 to 0.2
                // sideways and 9 to 10 up.
                while (possessions.transform.childCount > 0)
                {
                    Transform child = possessions.transform.GetChild(0);
                    Item item = child.GetComponent<Item>();
                    Transform parent;

                    if (child.CompareTag("Enemy"))
                    {
                        // Dropped enemies render at order 5 and dropped items at 0, below the 6
                        // used while carried.
                        child.GetComponent<SpriteRenderer>().sortingOrder = 5;
                        parent = GameManager.instance.enemyContainer;

                    }
                    else
                    {
                        child.GetComponent<SpriteRenderer>().sortingOrder = 0;
                        parent = GameManager.instance.itemContainer;
                    }

                    child.parent = parent;
                    item.Drop();
                    load -= item.weight;
                    item.velocity = new Vector2(Random.Range(0.1f, 0.2f) * (Random.Range(0, 2) * 2 - 1), Random.Range(9f, 10f));
                }

                animator.SetBool("Holding", false);
                animator.SetBool("Jumping", true);
            }
            else
                enemy.GetComponent<cakeslice.Outline>().enabled = false;
        }

        foreach (GameObject item in GameManager.instance.GetItems())
        {
            BoxCollider2D itemCollider = item.GetComponent<BoxCollider2D>();

            if (item.activeSelf && !touchedItem && !item.transform.IsChildOf(possessions.transform) && CheckCollision(itemCollider))
            {
                touchedItem = item;
                item.GetComponent<cakeslice.Outline>().enabled = true;
            }
            else
                item.GetComponent<cakeslice.Outline>().enabled = false;
        }

        foreach (GameObject door in GameManager.instance.GetDoors())
        {
            var doorCollider = door.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>();

            if (!touchedDoor && CheckCollision(doorCollider))
            {
                touchedDoor = door;
                touchedDoor.GetComponent<cakeslice.Outline>().enabled = true;
            }
            else
                door.GetComponent<cakeslice.Outline>().enabled = false;
        }

        if (pickUp && touchedItem)
        {
            Item itemScr = touchedItem.GetComponent<Item>();
            // Weight is added before the check, and the bottom child (index 0) is dropped until
            // the load fits. For example, holding weight 2 and picking up weight 2 gives 4, which
            // is over 3. Dropping the held one brings the load back to 2.
            load += itemScr.weight;

            if (load > limit)
            {
                while (load > limit)
                {
                    Transform child = possessions.transform.GetChild(0);
                    Item childScr = child.GetComponent<Item>();
                    Transform parent;

                    if (child.CompareTag("Enemy"))
                    {
                        child.GetComponent<SpriteRenderer>().sortingOrder = 5;
                        parent = GameManager.instance.enemyContainer;
                    }
                    else
                    {
                        child.GetComponent<SpriteRenderer>().sortingOrder = 0;
                        parent = GameManager.instance.itemContainer;
                    }

                    child.parent = parent;
                    childScr.Drop();
                    load -= childScr.weight;
                }
            }

            touchedItem.GetComponent<cakeslice.Outline>().enabled = false;
            // The new object is parented after the drops, so it is not among the objects dropped
            // and ends up last, on top of the stack.
            touchedItem.transform.parent = possessions.transform;
            itemScr.PickUp();
            touchedItem.GetComponent<SpriteRenderer>().sortingOrder = 6;
            ArrangePossessions();
            GameManager.instance.PlayJump();

            animator.SetBool("Holding", true);
        }
        else if (throwObj && possessions.transform.childCount > 0)
        {
            animator.SetTrigger("Throw");
            // The bottom-most carried object (child 0) is the one thrown.
            Transform child = possessions.transform.GetChild(0);
            Item childScr = child.GetComponent<Item>();
            load -= childScr.weight;
            Transform parent;

            if (child.CompareTag("Enemy"))
            {
                child.GetComponent<SpriteRenderer>().sortingOrder = 5;
                // reDaze makes ToiletPaper take its landing spot as the new shake origin once the
                // throw ends.
                child.GetComponent<ToiletPaper>().reDaze = true;
                parent = GameManager.instance.enemyContainer;
            }
            else
            {
                child.GetComponent<SpriteRenderer>().sortingOrder = 0;
                parent = GameManager.instance.itemContainer;
            }
            child.parent = parent;
            // The sign comes from facing, plus a small share of input. For example, facing left
            // with h -1 gives -15 - 0.05 = -15.05.
            childScr.Throw(throwPower * facingRight + h * moveSpeed / 100);
            ArrangePossessions();
            GameManager.instance.PlayThrow();

            if (possessions.transform.childCount == 0)
            {
                animator.SetBool("Holding", false);
            }
        }
        else if (action && touchedDoor)
        {
            // The player is placed at the horizontal center of the opposite door, with the feet on
            // that door's bottom: its center y is min.y plus half the player's height.
            Bounds doorBounds = touchedDoor.GetComponent<Door>().opposite.GetComponent<UnityEngine.Tilemaps.TilemapCollider2D>().bounds;

            Teleport(new Vector2(doorBounds.center.x, doorBounds.min.y + GetComponent<BoxCollider2D>().bounds.size.y / 2));
        }
    }

    /// <summary>
    /// Targets are cumulative heights above the top of the possessions collider. Each child sits at
    /// the height of those below it plus half its own height. For example, heights 1 and 0.6 give
    /// targets 0.5 and 1.3.
    /// </summary>
    private void ArrangePossessions()
    {
        float currentHeight = 0;

        foreach (Transform child in possessions.transform)
        {
            currentHeight += child.GetComponent<BoxCollider2D>().bounds.size.y / 2;
            StartCoroutine(Tween(child.gameObject, currentHeight, animationCurve, 0.35f));
            currentHeight += child.GetComponent<BoxCollider2D>().bounds.size.y / 2;
        }
    }

    void FlipPlayer()
    {
        // facingRight stays ±1 and is used as the throw direction; negating scale.x mirrors the
        // sprite.
        facingRight *= -1;
        Vector2 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }

    void Teleport(Vector2 pos)
    {
        transform.position = pos;
    }

    /// <summary>
    /// The target is recomputed every frame from the player's x and the current top of possessions,
    /// so the object follows a moving player. The loop ends when time runs out or the object stops
    /// being held.
    /// </summary>
    IEnumerator Tween(GameObject obj, float yCoord, AnimationCurve curve, float time)
    {
        Item item = obj.GetComponent<Item>();

        float start = Time.time;
        float percentage = 0;

        while (percentage < 1 && item.beingHeld)
        {
            float topOfHead = possessions.GetComponent<Collider2D>().bounds.max.y;
            Vector3 newPos = new Vector3(transform.position.x, topOfHead + yCoord, obj.transform.position.z);

            percentage = Time.time - start;

            // Elapsed seconds are normalised to 0..1; past the duration it snaps to 1 and the
            // loop ends. A released object leaves the loop without a move.
            if (percentage < time)
                percentage /= time;
            else
                percentage = 1;

            float diff = curve.Evaluate(percentage);

            // Each frame interpolates from the current position, not the start, closing a curve(t)
            // fraction of the remaining gap. If the curve gives 1 at t = 1, the final frame lands
            // exactly on target.
            float lerpX = (newPos.x - obj.transform.position.x) * diff + obj.transform.position.x;
            float lerpY = (newPos.y - obj.transform.position.y) * diff + obj.transform.position.y;

            Vector3 lerpPos = new Vector3(lerpX, lerpY, newPos.z);
            obj.transform.position = lerpPos;

            // This yields once per frame, resuming after the frame has rendered.
            yield return new WaitForEndOfFrame();
        }
    }
}
