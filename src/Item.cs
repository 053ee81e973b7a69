/*
 * Extends WeightedObject with held and thrown states. Base physics runs only while the item is not
 * held, and landing clears the thrown state. While thrown, each frame checks toilets first, then
 * enemies, then the boss in boss mode. PickUp, Drop and Throw switch between the states.
 */
using UnityEngine;

public class Item : WeightedObject
{
    public bool beingHeld = false;
    public bool beingThrown = false;
    
    public override void Update()
    {
        if(!beingHeld)
        {
            base.Update();
            if(grounded)
            {
                beingThrown = false;
            }
        }

        if(beingThrown)
        {
            foreach(GameObject toilet in GameManager.instance.GetToilets())
            {
                BoxCollider2D box = toilet.GetComponent<BoxCollider2D>();
                Toilet comp = toilet.GetComponent<Toilet>();
                // && binds tighter than ||: unbroken toilets accept only Item or Enemy tags, and
                // broken ones only Boss. This if guards the following if without braces.
                if(!comp.broken && (CompareTag("Item") || CompareTag("Enemy")) || comp.broken && CompareTag("Boss"))
                if(CheckCollision(box))
                {
                    toilet.GetComponent<Toilet>().Swallow(transform);
                    // Only items of weight 3 or more shake the camera when swallowed.
                    if(weight >= 3)
                    {
                        StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
                    }
                    GameManager.instance.PlaySplash();
                    gameObject.SetActive(false);
                    break;
                }
            }
            
            // A swallowed item is already inactive, so it skips the enemy and boss checks.
            if(gameObject.activeSelf)
            {
                foreach(GameObject enemy in GameManager.instance.GetEnemies())
                {
                    BoxCollider2D box = enemy.GetComponent<BoxCollider2D>();
                    // Inactive enemies, held enemies and the item itself are skipped. Only the
                    // first one hit is dazed each frame, and the item bounces up at 4.
                    if(enemy.activeSelf && !enemy.GetComponent<Item>().beingHeld)
                    {
                        if(enemy != gameObject)
                        {    
                            if(CheckCollision(box))
                            {
                                ToiletPaper comp = enemy.GetComponent<ToiletPaper>();
                                comp.Daze();
                                StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
                                velocity = new Vector2(velocity.x, 4f);
                                break;
                            }
                        }
                    }
                }

                if(GameManager.instance.bossMode)
                {
                    GameObject enemy = GameManager.instance.GetBoss();
                    BoxCollider2D box = enemy.GetComponent<BoxCollider2D>();
                    if(enemy.activeSelf && !enemy.GetComponent<Item>().beingHeld)
                    {
                        if(enemy != gameObject)
                        {    
                            if(CheckCollision(box))
                            {   
                                Boss comp = enemy.GetComponent<Boss>();
                                // This runs on every overlapping frame; Boss.Hit filters out
                                // repeats.
                                comp.Hit(transform);
                            }
                        }
                    }
                }
            }
        }
    }

    public void PickUp()
    {
        velocity = new Vector2(0, 0);
        beingHeld = true;
        // Also releases any item whose stuckTo is this transform, so nothing stays attached to a
        // held item.
        Unstuck();
        foreach (GameObject item in GameManager.instance.GetItems())
        {
            Item check = item.GetComponent<Item>();
            if(check.stuckTo == transform)
            {
                check.Unstuck();
            }
        }
    }

    public void Drop()
    {
        beingHeld = false;
    }

    public void Throw(float power)
    {
        beingHeld = false;
        beingThrown = true;
        // Vertical speed is 35 times the horizontal magnitude, e.g. power -0.2 gives (-0.2, 7).
        Launch(new Vector2(power, Mathf.Abs(power)*35));
    }
}
