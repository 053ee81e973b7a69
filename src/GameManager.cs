/*
 * Acts as the scene's shared controller, reachable through a static instance. Awake caches the
 * AudioSource and looks up tagged scene objects once, so most getters return snapshots taken at
 * load time rather than live results. Start loops the main song, and BossTime sets bossMode and
 * swaps in the battle song with the same settings. The Play methods fire effects over the music on
 * that same AudioSource, most at a slightly randomized volume. Scene changes go through Cancel (to
 * Title), GameOver and Win.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameManager whose Awake runs; other scripts reach the manager through this
    /// field, so it is null before then.
    /// </summary>
    public static GameManager instance = null;

    private AudioSource audioSource;

    public Transform itemContainer;
    public Transform enemyContainer;

    /// <summary>
    /// Other scripts read these only through GetGravity and GetMaxFallSpeed; values set in the
    /// Inspector replace these defaults.
    /// </summary>
    [SerializeField] private float gravity = 100f;
    [SerializeField] private float maxFallSpeed = 25f;

    // Private Variables
    private GameObject boss;
    /// <summary>
    /// Filled by tag lookups in Awake; objects tagged or spawned later are missing unless a Set
    /// method runs again, as SetEnemies and SetBoss allow.
    /// </summary>
    private GameObject[] doors;
    private GameObject[] enemies;
    private GameObject[] floors;
    private GameObject[] items;
    private GameObject player;
    private GameObject[] toilets;
    private GameObject[] walls;

    // Sounds
    [SerializeField] private AudioClip songMain;
    [SerializeField] private AudioClip songBattle;
    [SerializeField] private AudioClip sndSplash;
    [SerializeField] private AudioClip sndThrow;
    [SerializeField] private AudioClip sndJump; // when you jumped
    [SerializeField] private AudioClip sndLand; // when you landed on something
    [SerializeField] private AudioClip sndFall; // when you fell into the void
    [SerializeField] private AudioClip sndKill; // when you killed an enemy
    [SerializeField] private AudioClip sndCrash; // when a trap crashed down

    // boss related
    [SerializeField] private AudioClip sndEmerge;
    [SerializeField] private AudioClip sndHit;
    [SerializeField] private List<AudioClip> sndHurt = new List<AudioClip>();
    [SerializeField] private AudioClip sndBreak;
    [SerializeField] private AudioClip sndGrowl;
    [SerializeField] private List<AudioClip> sndBoss = new List<AudioClip>();

    public bool bossMode = false;

    private void Awake()
    {
        //Check if instance already exists
        if (instance == null)
            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            Destroy(gameObject);

        // Start throws if this GameObject has no AudioSource, since every song and effect plays
        // through it.
        audioSource = GetComponent<AudioSource>();

        // All Objects
        SetBoss();
        doors = GameObject.FindGameObjectsWithTag("Door");
        SetEnemies();
        floors = GameObject.FindGameObjectsWithTag("Floor");
        items = GameObject.FindGameObjectsWithTag("Item");
        // Finds a single Player-tagged object, or null if no active one exists.
        player = GameObject.FindGameObjectWithTag("Player");
        toilets = GameObject.FindGameObjectsWithTag("Toilet");
        walls = GameObject.FindGameObjectsWithTag("Wall");
    }

    private void Start()
    {
        // The clip is swapped only after stopping, then the song loops at a fixed volume of 0.2;
        // BossTime repeats these same steps for the battle song.
        audioSource.Stop();
        audioSource.loop = true;
        audioSource.clip = songMain;
        audioSource.volume = 0.2f;
        audioSource.Play();
    }

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            SceneManager.LoadScene("Title");
        }
    }

    public void PlaySplash()
    {
        // PlayOneShot layers the effect over the looping song without replacing its clip; the
        // random volume, for example 0.27, keeps repeated sounds from matching exactly.
        audioSource.PlayOneShot(sndSplash, Random.Range(0.25f, 0.3f));
    }

    public void PlayThrow()
    {
        audioSource.PlayOneShot(sndThrow, Random.Range(0.25f, 0.3f));
    }

    public void PlayJump()
    {
        audioSource.PlayOneShot(sndJump, Random.Range(0.15f, 0.2f));
    }

    public void PlayLand()
    {
        // Landing and falling use a fixed 0.5 volume, louder than the randomized effects.
        audioSource.PlayOneShot(sndLand, 0.5f);
    }

    public void PlayFall()
    {
        audioSource.PlayOneShot(sndFall, 0.5f);
    }

    public void PlayKill()
    {
        audioSource.PlayOneShot(sndKill, Random.Range(0.25f, 0.3f));
    }

    public void PlayGrowl()
    {
        audioSource.PlayOneShot(sndGrowl, Random.Range(0.25f, 0.3f));
    }

    public void PlayBreak()
    {
        audioSource.PlayOneShot(sndBreak, Random.Range(0.25f, 0.3f));
    }

    public void PlayCrash()
    {
        audioSource.PlayOneShot(sndCrash, Random.Range(0.25f, 0.3f));
    }

    public void PlayEmerge()
    {
        audioSource.PlayOneShot(sndEmerge, Random.Range(0.25f, 0.3f));
    }

    public void PlayHit()
    {
        audioSource.PlayOneShot(sndHit, Random.Range(0.25f, 0.3f));
    }

    public void PlayHurt()
    {
        // The int overload of Random.Range excludes its upper bound, so with 3 clips index is 0, 1
        // or 2; the list must hold at least one clip.
        int index = Random.Range(0, sndHurt.Count);
        audioSource.PlayOneShot(sndHurt[index], Random.Range(0.25f, 0.3f));
    }
    
    public void PlayBoss()
    {
        // Same selection as PlayHurt, over the boss clips.
        int index = Random.Range(0, sndBoss.Count);
        audioSource.PlayOneShot(sndBoss[index], Random.Range(0.25f, 0.3f));
    }

    // Getters

    public GameObject GetBoss()
    {
        return boss;
    }

    public GameObject[] GetDoors()
    {
        return doors;
    }

    public GameObject[] GetEnemies()
    {
        return enemies;
    }

    public void SetEnemies()
    {
        // Public so callers can refresh the cached array; FindGameObjectsWithTag returns only
        // active objects.
        enemies = GameObject.FindGameObjectsWithTag("Enemy");

        int totalAlive = 0;
        foreach (GameObject enemy in enemies)
            if (enemy.activeSelf)
                totalAlive++;
    }

    public void SetBoss()
    {
        // Null when no active Boss-tagged object exists, so GetBoss returns null until SetBoss
        // runs while one is active.
        boss = GameObject.FindGameObjectWithTag("Boss");
    }

    public GameObject[] GetFloors()
    {
        return floors;
    }

    public GameObject[] GetItems()
    {
        return items;
    }

    public GameObject GetPlayer()
    {
        return player;
    }

    public GameObject[] GetToilets()
    {
        return toilets;
    }

    public GameObject[] GetWalls()
    {
        return walls;
    }

    public float GetGravity()
    {
        return gravity;
    }

    public float GetMaxFallSpeed()
    {
        return maxFallSpeed;
    }

    // Public Functions

    public void GameOver()
    {
        // Scenes load by name, so Lose, Win and Title must be in the build's scene list.
        SceneManager.LoadScene("Lose");
    }

    public void Win()
    {
        SceneManager.LoadScene("Win");
    }

    public void BossTime()
    {
        // Sets the flag on the shared instance before the battle song starts looping.
        GameManager.instance.bossMode = true;
        audioSource.Stop();
        audioSource.loop = true;
        audioSource.clip = songBattle;
        audioSource.volume = 0.2f;
        audioSource.Play();
    }
}
