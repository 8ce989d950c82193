/*
 * Spawns enemies in waves at this object's position, either from inspector-defined WaveCreator
 * entries or as a set number of equal-sized random waves. Awake picks a destination and computes
 * the total enemy count that GameManager reads in its Start. Each frame Update advances the chosen
 * cycle: a gap of waveInterval seconds before a wave, then one enemy every intervalCreation
 * seconds. Every spawn goes through createSpecificNPC, which sets the destination and raises
 * OnEnemyCreate for subscribers such as BuildingManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    //totals for spawner
    private int totalNPC;

    //tweakable parameters for wave setups
    public GameObject waveEffect;
    [Header("Wave Setup")]
    [Range(0.5f, 10)]
    public float intervalCreation = 1f;
    [Range(1, 10)]
    public int waveInterval = 2;
    /// <summary>
    /// If left empty, Awake fills it with a random object tagged Destination, when there is one.
    /// </summary>
    public Transform specificDestination;

    //check if using random
    public bool usingRandomWaves;
    public int randomWaves;
    public int enemiesPerRandomWave;

    public GameObject[] NPCTypes;
    public WaveCreator[] waveCreatorArray;

    //internal plugs
    private List<Transform> fromSpawnerDestination = new List<Transform>();
    private float intervalTimer;
    /// <summary>
    /// In standard mode, the index of the next WaveCreator entry to queue; in random mode, the
    /// number of the wave currently spawning, starting at 1.
    /// </summary>
    private int currentWave;
    //for random waves
    private int currentWaveNPCNumber;

    private List<GameObject> queuedWaveNPC = new List<GameObject>();
    public event System.EventHandler<OnEnemyCreateEventArgs> OnEnemyCreate;

    public class OnEnemyCreateEventArgs : System.EventArgs
    {
        public GameObject npcObject;
    }

    // Start is called before the first frame update
    void Awake()
    {
        //grab random destination if none chosen
        if (specificDestination == null)
        {
            GameObject[] allDestinations = GameObject.FindGameObjectsWithTag("Destination");
            foreach (GameObject thisDestination in allDestinations)
            {
                fromSpawnerDestination.Add(thisDestination.transform);
            }
            if (fromSpawnerDestination.Count >= 1)
            {
                // The integer Random.Range excludes the upper bound, so any index from 0 to Count
                // minus 1 can be picked.
                specificDestination = fromSpawnerDestination[Random.Range(0, fromSpawnerDestination.Count)];
            }
        }

        //random vs standard
        if (usingRandomWaves)
        {
            // With 3 random waves of 4 enemies the total is 12. The first wave is loaded at once,
            // so random mode spends no wave gap before it.
            totalNPC = enemiesPerRandomWave * randomWaves;
            currentWaveNPCNumber = enemiesPerRandomWave;
            currentWave = 1;
        } else
        {
            foreach (WaveCreator thisCreator in waveCreatorArray)
            {
                totalNPC = totalNPC + thisCreator.Type1Enemy + thisCreator.Type2Enemy + thisCreator.Type3Enemy + thisCreator.SpecialAmount;
            }
            currentWave = 0;
            // Starting the timer at 10 ends the first wave gap on the first frame, because
            // waveInterval cannot exceed 10.
            intervalTimer = 10;
        }

    }

    // Update is called once per frame
    void Update()
    {
        //random vs standard
        if (usingRandomWaves)
        {
            randomEnemyCycle();
        } else
        {
            standardEnemyCycle();
        }
    }

    //new function for specific waves
    void standardEnemyCycle()
    {
        // The <= lets the last queued wave drain after currentWave has moved past the final index.
        if (queuedWaveNPC.Count > 0 && currentWave <= waveCreatorArray.Length)
        {
            //each enemy has interval for spawn, code below
            intervalTimer = intervalTimer + Time.deltaTime;

            if (intervalTimer >= intervalCreation)
            {
                //spawn the queued enemies
                intervalTimer = 0;

                // Enemies leave the queue in random order, so a wave's types come out mixed rather
                // than grouped.
                GameObject queuedNPC = queuedWaveNPC[Random.Range(0, queuedWaveNPC.Count)];
                createSpecificNPC(queuedNPC);

                queuedWaveNPC.Remove(queuedNPC);
            }
        }
        else
        {
        //waves empty and time interval for new wave
            if (currentWave < waveCreatorArray.Length)
            {
                intervalTimer = intervalTimer + Time.deltaTime;

                if (intervalTimer >= waveInterval)
                {
                    intervalTimer = 0;
                    queuedWaveNPC.Clear();

                    // Type counts map to NPCTypes entries 0, 1 and 2, while the special enemy
                    // comes from the wave entry itself.
                    for (int i = 0; i < waveCreatorArray[currentWave].Type1Enemy; i++)
                    {
                        queuedWaveNPC.Add(NPCTypes[0]);
                    }
                    for (int i = 0; i < waveCreatorArray[currentWave].Type2Enemy; i++)
                    {
                        queuedWaveNPC.Add(NPCTypes[1]);
                    }
                    for (int i = 0; i < waveCreatorArray[currentWave].Type3Enemy; i++)
                    {
                        queuedWaveNPC.Add(NPCTypes[2]);
                    }
                    for (int i = 0; i < waveCreatorArray[currentWave].SpecialAmount; i++)
                    {
                        queuedWaveNPC.Add(waveCreatorArray[currentWave].SpecialEnemy);
                    }
                    currentWave = currentWave + 1;
                    playWaveEffect();
                }
            }
        }
    }

    void randomEnemyCycle()
    {
        // The first wave starts without a gap, but the timer begins at 0, so its first enemy
        // appears after intervalCreation seconds.
        if (currentWaveNPCNumber > 0 && currentWave <= randomWaves)
        {
            //each enemy has interval for spawn, code below 
            intervalTimer = intervalTimer + Time.deltaTime;

            if (intervalTimer >= intervalCreation)
            {
                //spawn an enemy
                intervalTimer = 0;
                createSpecificNPC(NPCTypes[Random.Range(0, NPCTypes.Length)]);
                currentWaveNPCNumber--;
            }
        }
        else if (currentWave < randomWaves)
        {
            //waves empty and time interval for new wave
            intervalTimer = intervalTimer + Time.deltaTime;

            if (intervalTimer >= waveInterval)
            {
                intervalTimer = 0;
                currentWaveNPCNumber = enemiesPerRandomWave;
                currentWave++;
                playWaveEffect();
            }
        }
    }

    void createSpecificNPC(GameObject givenNPC)
    {
        GameObject NPCInstance = givenNPC;
        // The destination is set on the given object before cloning, so the clone carries it;
        // NPCMove falls back to a tagged destination when it is null.
        NPCInstance.GetComponent<NPCMove>().destination = specificDestination;
        NPCInstance = Instantiate(NPCInstance, transform.position, transform.rotation);
        // Subscribers receive the spawned clone, not the object passed in.
        OnEnemyCreate?.Invoke(this, new OnEnemyCreateEventArgs
        {
            npcObject = NPCInstance
        });
    }

    void playWaveEffect() //cosmetic effect for waves
    {
        GameObject waveInstance = Instantiate(waveEffect, transform.position, waveEffect.transform.rotation);
        // The wave effect removes itself after 3 seconds.
        Destroy(waveInstance, 3);
    }

    //getter functions
    public int GetTotalNPCCount()
    {
        return totalNPC;
    }

}
