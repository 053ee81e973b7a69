/*
 * Drives a boss enemy that is itself a throwable Item. While free and not dazed, it waits on the
 * ground and then jumps toward the player. After every jumpsToSpawn jumps it shakes in place and
 * summons a toilet paper enemy instead of jumping. Thrown items reach it through Hit: each one
 * lowers health by its weight until the boss is dazed, and while dazed each hit adds to load until
 * capacity kills it. The timer field uses 0 to mean "not started", and ogPos anchors the shaking
 * for both the daze and the spawn wind-up.
 */
using UnityEngine;

public class Boss : Item
{
    [SerializeField] private float dazeTime = 3.5f;
    /// <summary>
    /// After this many jumps the next grounded wait ends in a spawn instead of a jump.
    /// </summary>
    [SerializeField] private int jumpsToSpawn = 10;
    /// <summary>
    /// Total item weight the boss must absorb while dazed before Kill runs.
    /// </summary>
    public float capacity;
    [SerializeField] private Transform toiletpaper;
    [SerializeField] private Vector2 jump;
    [SerializeField] private float thinkTime;
    [SerializeField] private float spawnTime;
    [SerializeField] private int health;
    [SerializeField] private int totalHealth = 8;

    private Animator animator;
    private Transform lastHit;
    private int facingRight = 1;
    private int jumpCount = 0;
    private float load = 0f;
    private float timer = 0f;
    private Vector3 ogPos;
    private float setTime = 0f;
    private bool skipFrame = false;
    public bool dazed =false;
    public bool dead = false;
    private bool thinking = true;
    private bool groundCheck = false;
    /// <summary>
    /// Set from outside to re-anchor ogPos at the current position on the next free frame; it
    /// clears itself.
    /// </summary>
    public bool reDaze = false;

    public override void Start()
    {
        base.Start();
        ignoreFriction = false;
        setTime = thinkTime;
        health = totalHealth;
        animator = GetComponent<Animator>();
    }
    
    public override void Update()
    {
        base.Update(); 
        
        if(!dead)
        {
            if(gameObject.activeSelf)
            {
            }
            if(!beingHeld && !beingThrown)
            {
                if(reDaze)
                {
                    ogPos = transform.position;
                    reDaze = false;
                }

                if(dazed)
                {
                    // Timer is 0 right after Daze or Hit, so the daze clock starts on the first
                    // free frame.
                    if(timer == 0)
                    {
                        timer = Time.time;
                    }

                    // ogPos is taken once, on the first grounded dazed frame, so the shaking and
                    // the final snap center on where the boss landed.
                    if(grounded && !groundCheck)
                    {
                        groundCheck = true;
                        ogPos = transform.position;
                    }

                    float diff = Time.time - timer;

                    // The shaking covers only the last second of the daze, e.g. with dazeTime 3.5
                    // it begins once 2.5 seconds have passed.
                    if(diff + 1 >= dazeTime)
                    {
                        if(!skipFrame)
                        {
                            // Placing x on the side opposite ogPos every other frame swings it
                            // between ogPos.x - 0.05 and ogPos.x + 0.05; skipFrame halves the
                            // rate.
                            if(transform.position.x >= ogPos.x)
                            {
                                transform.position = new Vector2(ogPos.x - 0.05f, transform.position.y);
                            }
                            else
                            {
                                transform.position = new Vector2(ogPos.x + 0.05f, transform.position.y);
                            }
                        }
                        
                        skipFrame = !skipFrame;
                    } 

                    if(diff >= dazeTime)
                    {
                        // Snapping back to ogPos removes the shaking offset before normal jumping
                        // resumes.
                        transform.position = ogPos;
                        thinking = true;
                        animator.SetBool("Dazed", false); 
                        dazed = false;
                        timer = 0; 
                    }
                }
                else
                {
                    velocity = new Vector2(velocity.x, velocity.y);
                    if(grounded)
                    {   
                        // The wait starts on the first grounded frame after landing and records
                        // where the shaking will be centered.
                        if(timer == 0)
                        {
                            timer = Time.time;
                            ogPos = transform.position;
                        }
                        
                        float diff = Time.time - timer;

                        // Once the jump quota is reached, the boss shakes for the whole wait
                        // before the spawn.
                        if(jumpCount >= jumpsToSpawn)
                        {
                            if(!skipFrame)
                            {
                                if(transform.position.x >= ogPos.x)
                                {
                                    transform.position = new Vector2(ogPos.x - 0.05f, transform.position.y);
                                }
                                else
                                {
                                    transform.position = new Vector2(ogPos.x + 0.05f, transform.position.y);
                                }
                            }
                            
                            skipFrame = !skipFrame;
                        }   

                        // With jumpsToSpawn 10, jumps 1–9 wait thinkTime. Jump 10 switches the
                        // wait to spawnTime, so the next landing waits spawnTime and then spawns.
                        // The jump after that also waits spawnTime, becomes jump 1, and restores
                        // thinkTime.
                        if(diff >= setTime)
                        {
                            if(jumpCount >= jumpsToSpawn)
                            {
                                SpawnToiletPaper();
                                jumpCount = 0;
                            }
                            else
                            {
                                int dir = 1;
                                if(transform.position.x > GameManager.instance.GetPlayer().transform.position.x)
                                {
                                    dir = -1;
                                }

                                jumpCount++;
                                
                                if(jumpCount >= jumpsToSpawn)
                                {
                                    setTime = spawnTime;
                                }
                                else if(jumpCount == 1)
                                {
                                    setTime = thinkTime;
                                }

                                animator.SetTrigger("Jump"); 
                                GameManager.instance.PlayJump(); 
                                velocity = new Vector2(jump.x * dir, jump.y);
                            }
                            // Clearing the timer makes the next grounded frame start a new wait.
                            timer = 0;
                        }
                    }
                }

                // Flips only when horizontal velocity opposes the facing; zero x velocity leaves
                // the facing unchanged.
                if(velocity.x > 0 && facingRight == -1 || velocity.x < 0 && facingRight == 1)
                {
                    FlipPlayer();
                }
            }
            else
            {
                // A held or thrown boss restarts its wait after it is released.
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Reuses the first inactive enemy from GetEnemies, clearing its dazed and thrown flags. If
    /// none is inactive, it instantiates the prefab under enemyContainer. Either way the enemy is
    /// launched straight up at 16–17.
    /// </summary>
    private void SpawnToiletPaper()
    {
        animator.SetTrigger("Summon");
        GameObject obj = null;
        ToiletPaper comp = null;

        foreach (GameObject check in GameManager.instance.GetEnemies())
        {
            if(!check.activeSelf)
            {
                obj = check;
                obj.transform.position = transform.position;
                comp = obj.GetComponent<ToiletPaper>();
                comp.dazed = false;
                comp.beingThrown = false;
                obj.SetActive(true);
                break;
            }
        }

        if(obj == null)
        {
            obj = Instantiate(toiletpaper.gameObject, transform.position, Quaternion.identity, GameManager.instance.enemyContainer);
            GameManager.instance.SetEnemies();
            comp = obj.GetComponent<ToiletPaper>();
        }

        comp.velocity = new Vector2(0, Random.Range(16f, 17f));
        GameManager.instance.PlayEmerge();
        StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
    }

    private void FlipPlayer()
    {
        // facingRight tracks the sign of localScale.x so Update can compare it with the velocity
        // sign.
        facingRight *= -1;
        Vector2 tmpScale = transform.localScale;
        tmpScale.x *= -1;
        transform.localScale = tmpScale;
    }

    /// <summary>
    /// Restarting the timer and groundCheck makes the daze clock and the shaking anchor begin
    /// fresh.
    /// </summary>
    public void Daze()
    {
        animator.SetBool("Dazed", true);
        dazed = true;
        timer = 0;
        groundCheck = false;
    }

    private void WakeUp()
    {
        
    }

    /// <summary>
    /// Thrown items call this on every overlapping frame. lastHit keeps one item from damaging the
    /// boss twice in a row.
    /// </summary>
    public void Hit(Transform item)
    {
        if(lastHit != item)
        {
            Item comp = item.GetComponent<Item>();
            if(!dazed)
            {
                GameManager.instance.PlayBoss(); 
                animator.SetTrigger("Hit");
                // Damage equals item weight, e.g. with totalHealth 8, three weight-3 hits leave -1
                // and daze the boss.
                health -= comp.weight;   

                if(health <= 0)
                {
                    animator.SetBool("Dazed", true);
                    dazed = true;
                    // Health refills at once, so the next undazed phase needs the full damage
                    // again.
                    health = totalHealth;
                    timer = 0f;
                    groundCheck = false;
                }

                // The item bounces back using the negated horizontal velocity of the boss, not its
                // own, plus a fixed 4 upward.
                comp.velocity = new Vector2(-velocity.x, 4f);
                lastHit = item;
            }
            else
            {
                GameManager.instance.PlaySplash();
                // While dazed, each hit is absorbed: its weight adds to load and the item is
                // deactivated.
                load += comp.weight;
                if(load >= capacity)
                {
                    GameManager.instance.PlayKill();
                    Kill();
                }
                StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
                item.gameObject.SetActive(false);
            }
        }
    }

    private void Kill()
    {
        // Setting dead stops all of Boss's own Update logic; only base.Update keeps running.
        dead = true;
        animator.SetBool("Dead", true);
        // Every active enemy gets ByeBye when the boss dies.
        foreach (GameObject tp in GameManager.instance.GetEnemies())
        { 
            if(tp.activeSelf)
            {
                tp.GetComponent<ToiletPaper>().ByeBye();
            }
        }
    }
}
