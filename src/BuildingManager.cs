/*
 * Holds the single build manager: the player's money and the turret prefabs that nodes
 * instantiate. Awake keeps the first instance in a static field and destroys later ones, and
 * OnDestroy clears the field. BuildingNode and MoneyDisplay reach it through GetManager. The
 * prefab arrays are indexed by stage, entry 0 for a first build and entry 1 for the upgrade.
 */
using UnityEngine;

public class BuildingManager : MonoBehaviour
{
    //nature of building manager
    private static BuildingManager currentBuildManager;
    public static BuildingManager GetManager() { return currentBuildManager; }

    //private vars
    private GameObject turretToBuild;
    /// <summary>
    /// Prefabs for Large nodes; GetTurretToBuild uses index 0 to build and 1 to upgrade, so an
    /// upgrade needs at least two entries.
    /// </summary>
    public GameObject[] turretListL;
    public GameObject[] turretListS;

    public int playerMoney = 500;

    private void Awake()
    {
        if (currentBuildManager == null)
        {
            currentBuildManager = this;
        } else
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        if (currentBuildManager == this)
        {
            currentBuildManager = null;
        }
    }

    void Start()
    {
        //temp setup
        if (turretListS.Length == 0)
        {
            turretToBuild = null;
        } else
        {
            turretToBuild = turretListS[0];
        }

        subscribeToEnemySpawners();
    }

    void subscribeToEnemySpawners()
    {
        GameObject[] allSpawners = GameObject.FindGameObjectsWithTag("Spawner");

        foreach (GameObject thisSpawner in allSpawners)
        {
            // Each spawner found at Start gets the handler; spawners created later are not
            // subscribed.
            thisSpawner.GetComponent<NPCSpawner>().OnEnemyCreate += SpawnerScript_OnEnemyCreate;
        }
    }
    
    private void SpawnerScript_OnEnemyCreate(object sender, NPCSpawner.OnEnemyCreateEventArgs enemy)
    {
        //reserve space for potential wave effects on node
    }

    /// <summary>
    /// Any type other than Small or Large gets the first Small prefab, or null when that list was
    /// empty at Start.
    /// </summary>
    public GameObject GetTurretToBuild(string turretType, bool hasBuilt)
    {
        //bool for upgrading checks
        if (turretType == "Small")
        {
            //check if built
            if (hasBuilt)
            {
                return turretListS[1];
            }
            else
            {
                return turretListS[0];
            }
        }
        else if (turretType == "Large")
        {
            if (hasBuilt)
            {
                return turretListL[1];
            }
            else
            {
                return turretListL[0];
            }
        } else
        {
            //default failsafe piece
            return turretToBuild;
        }
        
    }

    public int GetBuildLimit(string turretType)
    {
        if (turretType == "Small")
        {
            return turretListS.Length;
        }
        else if (turretType == "Large")
        {
            return turretListL.Length;
        } else
        {
            return 0;
        }
    }

    public void setMoney(int moneyValue)
    {
        playerMoney = moneyValue;
    }
    /// <summary>
    /// Spending passes a negative value, and nothing here keeps the balance from going below zero.
    /// </summary>
    public void addMoney(int moneyValue)
    {
        playerMoney = playerMoney + moneyValue;
    }

    public int GetMoney()
    {
        return playerMoney;
    }

}
