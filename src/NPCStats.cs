using UnityEngine;

public class NPCStats : MonoBehaviour
{
    //attributes of NPCs
    [Header("Enemy Attributes")]
    public int totalHealth = 2;
    public int damageToBase = 1;
    public int moneyWorth;

    public GameObject deathEffect;
    public GameObject damageEffect;

    void reachedEndPoint()
    {
        if(GameManager.GetManager() != null)
        {
            GameManager.GetManager().reduceHealth(damageToBase);
        }
        //an enemy at the base is spent, so a hit later in the frame neither pays nor counts
        totalHealth = 0;

        //cosmetic effect
        GameObject effectInstance = Instantiate(damageEffect, transform.position, damageEffect.transform.rotation);
        Destroy(effectInstance, 2);

        //death call
        destroyNPC();
    }

    /// <summary>
    /// Both the kill and the base-reached paths come here, so each enemy lowers the remaining count
    /// once.
    /// </summary>
    void destroyNPC()
    {
        //remove enemy count first
        if (GameManager.GetManager() != null)
        {
            GameManager.GetManager().removeEnemyCount();
        }

        //cosmetic effect here

        GameObject effectInstance = Instantiate(deathEffect, transform.position, transform.rotation);
        Destroy(effectInstance, 2);

        // Destroy takes effect at the end of the frame, so the enemy can still be hit in that frame.
        Destroy(this.gameObject);
    }

    public void reduceHealth(int damage)
    {
        totalHealth = totalHealth - damage;
        //only the hit that takes the health to zero pays, so a second hit in the same frame, or one
        //after the enemy reached the base, does not
        if (totalHealth <= 0 && totalHealth + damage > 0)
        {
            if (BuildingManager.GetManager() != null)
            {
                BuildingManager.GetManager().addMoney(moneyWorth);
            }
            destroyNPC();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Destination" && totalHealth > 0)
        {
            //playsound
            other.gameObject.GetComponent<DestinationPlayer>().playHurtSound();
            reachedEndPoint();
        }     
    }
}
