/*
 * Tracks base health and enemies left, and switches to the win or loss screen and music once
 * either runs out. Awake keeps one instance reachable through GetManager. Start sums the totals
 * each tagged spawner computed in its Awake, which Unity runs before any Start. NPCStats then
 * lowers health and the count as enemies reach the base or die, and Update checks the end
 * conditions every frame until one latches.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{ 
    //managed variables of game
    public int playerHealth = 10;
    private int enemiesRemaining;

    //manages game state
    private bool gameEndConditionMet;

    //win lose screen parameters
    public GameObject gameOverScreen;
    public GameObject gameWinScreen;
    public GameObject gameUI;

    //musical catalog
    [Header("Audio")]
    public AudioClip playMusic;
    public AudioClip lostMusic;
    public AudioClip winMusic;
    private AudioSource source;

    //instance controls
    private static GameManager currentManager;
    public static GameManager GetManager() { return currentManager; }

    private void Awake()
    {
        if(currentManager == null)
        {
            currentManager = this;
        } else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        getSpawnerEnemyCount();
        source = GetComponent<AudioSource>();
        source.PlayOneShot(playMusic);
    }

    void getSpawnerEnemyCount()
    {
        GameObject[] spawners = GameObject.FindGameObjectsWithTag("Spawner");
        foreach (GameObject spawner in spawners)
        {
            addTotalEnemyCount(spawner.GetComponent<NPCSpawner>().GetTotalNPCCount());
        }
    }

    private void OnDestroy()
    {
        if (currentManager == this)
        {
            currentManager = null;
        }
    }

    void Update()
    {
        winLoseCondition();
    }

    public void winLoseCondition()
    {
        // The loop runs at most once, with each path ending in break, so it acts as an if with
        // early exits. Loss is tested first, so if health and enemies both reach zero in one frame
        // the player loses.
        while(!gameEndConditionMet)
        {
            //loss condition
            if (playerHealth <= 0)
            {
                //gameover
                Debug.Log("GameOver"); //visual proxy
                gameOverScreen.SetActive(true);
                gameUI.SetActive(false);
                source.Stop();
                source.PlayOneShot(lostMusic);
                // Latching the flag stops the screens and music from being set again on later
                // frames.
                gameEndConditionMet = true;
                break;
            }

            //win condition
            if (enemiesRemaining <= 0)
            {
                //win
                Debug.Log("GameWin"); //visual proxy
                gameWinScreen.SetActive(true);
                gameUI.SetActive(false);
                source.Stop();
                source.PlayOneShot(winMusic);
                gameEndConditionMet = true;
                break;
            }

            break;
        }
    }

    private void addTotalEnemyCount(int given)
    {
        enemiesRemaining = enemiesRemaining + given;
    }

    public void reduceHealth(int damage)
    {
        playerHealth = playerHealth - damage;
        if(playerHealth <= 0)
        {
            // Health is floored at zero, so the display never shows a negative value.
            playerHealth = 0;
        }
    }

    public void removeEnemyCount()
    {
        // The count stops at zero, so extra removals do not take it negative.
        if (enemiesRemaining != 0)
        {
            enemiesRemaining = enemiesRemaining - 1;
        }
    }

    //returns values
    public int GetEnemiesCount()
    {
        return enemiesRemaining;
    }

    public int GetPlayerHealth()
    {
        return playerHealth;
    }

}
