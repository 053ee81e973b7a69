/*
 * Toilets swallow objects, summing their weight against capacity, and spawn toilet paper enemies
 * on a timer that shortens with each spawn. Reaching capacity clogs the toilet, which makes it
 * shake. Once every toilet returned by GameManager is clogged, all of them burst their swallowed
 * items back out, and this one summons the boss. Update does nothing while bossMode is set, which
 * stops both spawning and shaking.
 */
using UnityEngine;
using System.Collections.Generic;

public class Toilet : MonoBehaviour
{
    public float capacity;
    [SerializeField]
    private float spawnTime = 10f;
    [SerializeField]
    private Transform toiletpaper;
    [SerializeField]
    private Transform bigboss;
    private List<Transform> cloggies = new List<Transform>();
    private Animator animator;
    /// <summary>
    /// ogPos is the rest position that the clog shake jitters around.
    /// </summary>
    private Vector3 ogPos;
    private float load = 0;
    private float timer;
    private bool skipFrame = false;
    public bool broken = false;
    public bool clogged = false;

    void Start()
    {
        animator = GetComponent<Animator>();
        timer = 0;
        ogPos = transform.position;
    }

    void Update()
    {
        if (!GameManager.instance.bossMode)
        {
            // A timer of 0 means not started, so the first frame stamps the spawn countdown start.
            if (timer == 0)
                timer = Time.time;

            float counter = Time.time - timer;

            if (clogged)
            {
                if (!skipFrame)
                {
                    // Every other frame the toilet jumps to 0.05 left or right of ogPos, whichever
                    // side it is not on.
                    if (transform.position.x >= ogPos.x)
                        transform.position = new Vector2(ogPos.x - 0.05f, transform.position.y);
                    else
                        transform.position = new Vector2(ogPos.x + 0.05f, transform.position.y);
                }

                skipFrame = !skipFrame;
            }

            if (counter >= spawnTime)
            {
                SpawnToiletPaper();
            }
        }
    }

    public void Swallow(Transform item)
    {
        int weight = item.GetComponent<Item>().weight;

        // Only Item-tagged objects are kept for Burst. Others still add weight, and the boss also
        // triggers Win.
        if (item.CompareTag("Item"))
        {
            cloggies.Add(item);
        }
        else if (item.CompareTag("Boss"))
            GameManager.instance.Win();

        load += weight;
        // The Capacity parameter is the fill fraction; for example, load 3 with capacity 4 gives
        // 0.75. load is a float, so there is no integer division.
        animator.SetFloat("Capacity", load / capacity);
        animator.SetTrigger("Swallow");

        if (load >= capacity)
        {
            Clog();
        }

        // Moving the start stamp forward delays the next spawn by two seconds.
        timer += 2;
    }

    public void Clog()
    {
        int clogCount = 0;

        clogged = true;
        broken = true;
        GameManager.instance.PlayBreak();

        foreach (GameObject otherToilet in GameManager.instance.GetToilets())
        {
            Toilet otherToiletScr = otherToilet.GetComponent<Toilet>();

            if (otherToiletScr.clogged)
                clogCount++;
        }

        // This toilet counts itself, because clogged was set above. Bursting happens only when the
        // count equals the number of toilets.
        if (clogCount == GameManager.instance.GetToilets().Length)
        {
            foreach(GameObject toilet in GameManager.instance.GetToilets())
            {
                Toilet toiletScr = toilet.GetComponent<Toilet>();
                toiletScr.Burst();
            }

            SummonBoss();
        }
    }

    void Burst()
    {
        foreach (Transform child in cloggies)
        {
            Item item = child.GetComponent<Item>();

            // Each kept object is reactivated at the toilet and launched 20 to 24 up, with 0.2 to
            // 1.0 sideways in a random direction.
            child.position = transform.position;
            item.beingThrown = false;
            child.gameObject.SetActive(true);
            item.velocity = new Vector2(Random.Range(0.2f, 1.0f) * (Random.Range(0, 2) * 2 - 1), Random.Range(20f, 24f));
        }

        load = 0;
        clogged = false;
        animator.SetFloat("Capacity", load / capacity);
        animator.SetTrigger("Swallow");
        cloggies.Clear();
    }

    void SummonBoss()
    {
        GameObject newBoss = Instantiate(bigboss.gameObject, transform.position, Quaternion.identity, GameManager.instance.enemyContainer);
        Boss bossScr = newBoss.GetComponent<Boss>();
        GameManager.instance.SetBoss();
        GameManager.instance.PlayEmerge();
        GameManager.instance.PlayGrowl();
        animator.SetTrigger("Swallow");

        bossScr.velocity = new Vector2(0, Random.Range(30f, 35f));
        StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
        GameManager.instance.BossTime();
    }

    void SpawnToiletPaper()
    {
        GameObject newPaper = null;
        ToiletPaper paperScr = null;

        // The first inactive enemy is reused, with dazed and beingThrown reset. A new paper is
        // instantiated only if none is inactive.
        foreach (GameObject go in GameManager.instance.GetEnemies())
        {
            if (!go.activeSelf)
            {
                newPaper = go;
                newPaper.transform.position = transform.position;
                paperScr = newPaper.GetComponent<ToiletPaper>();
                paperScr.dazed = false;
                paperScr.beingThrown = false;
                newPaper.SetActive(true);
                break;
            }
        }

        if (newPaper == null)
        {
            newPaper = Instantiate(toiletpaper.gameObject, transform.position, Quaternion.identity, GameManager.instance.enemyContainer);
            GameManager.instance.SetEnemies();
            paperScr = newPaper.GetComponent<ToiletPaper>();
        }

        GameManager.instance.PlayEmerge();
        animator.SetTrigger("Swallow");

        paperScr.velocity = new Vector2(0, Random.Range(16f, 17f));
        StartCoroutine(Camera.main.GetComponent<CameraSystem>().ShakeCamera());
        timer = 0;
        // spawnTime drops by 0.5 each spawn, with a floor of 5: 10 becomes 9.5, and reaches 5
        // after ten spawns. At 5 the value 4.5 falls below the minimum, so the clamp returns 5.
        spawnTime = Mathf.Clamp(spawnTime - 0.5f, 5, spawnTime - 0.5f);
    }
}
