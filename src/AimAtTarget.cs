/*
 * Keeps a turret pointed at the nearest visible enemy. A repeating invoke moves every object
 * tagged NPCInactive into a static list shared by all turrets, retagging it Enemy so later scans
 * skip it. Each frame Update picks a target through GetClosestTarget, which filters the list with
 * a range check and a raycast from the fire points. It then eases the barrel fully, and the base
 * in yaw only, toward that target. GetTowerTarget exposes the choice, and BulletFire reads it
 * every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimAtTarget : MonoBehaviour
{
    //private vars
    private static List<GameObject> targetArray = new List<GameObject>();
    private List<Transform> firePoints = new List<Transform>();
    private Transform cannonBarrel;
    private Transform cannonBase;
    private GameObject targetObject;
    //any script grab function
    private Vector3 activeFirePoint;
    public GameObject GetTowerTarget() { return targetObject; }

    //unity setup attributes
    [Header("Unity Setup")]
    [Range(0, 0.5f)]
    public float enemyCheckTime = .5f;

    //tweakable settings
    [Header("Attributes")]
    [Range(0, 5)]
    public float easingSpeed = 2f;
    [Range(5, 100)]
    public int turretRange = 5;

    //on scene load
    void Start()
    {
        //setup
        cannonBarrel = this.gameObject.transform.Find("BarrelHolder");
        cannonBase = this.gameObject.transform.Find("CannonBase");

        //repeater to add new enemies
        InvokeRepeating("addEnemiesToList", 0f, enemyCheckTime);

        //find fire points
        Transform[] temp = this.gameObject.GetComponentsInChildren<Transform>();

        foreach(Transform child in temp)
        {
            if(child.tag=="FirePoint")
            {
                firePoints.Add(child.transform);
            }
        }
    }

    void addEnemiesToList()
    {
        GameObject[] allEnemies = GameObject.FindGameObjectsWithTag("NPCInactive");

        foreach (GameObject target in allEnemies)
        {
            target.tag = "Enemy";
            targetArray.Add(target);
        }
    }

    void Update()
    {
        //each frame update
        targetUpdate();

        if (targetObject != null)
        {
            rotateToEnemy();
        }
    }

    void targetUpdate()
    {
        targetObject = GetClosestTarget();
    }

    void rotateToEnemy()
    {
        Vector3 barrelDirectionLook = targetObject.transform.position - cannonBarrel.transform.position;
        Vector3 baseDirectionLook = targetObject.transform.position - cannonBase.transform.position;

        Quaternion barrelLookOnTarget = Quaternion.LookRotation(barrelDirectionLook);
        // Only the yaw of the look rotation is kept, so the base turns flat while the barrel also
        // pitches.
        Quaternion baseLookOnTarget = Quaternion.Euler(0f, Quaternion.LookRotation(baseDirectionLook).eulerAngles.y, 0f);

        // Slerp by deltaTime times easingSpeed closes a fraction of the remaining angle each
        // frame, which gives an eased turn: at easingSpeed 2 and 60 frames per second that is
        // about 3.3 percent per frame.
        cannonBarrel.transform.localRotation = Quaternion.Slerp(cannonBarrel.transform.localRotation, barrelLookOnTarget, Time.deltaTime * easingSpeed);
        cannonBase.transform.localRotation = Quaternion.Slerp(cannonBase.transform.localRotation, baseLookOnTarget, Time.deltaTime * easingSpeed);

    }

    bool enemyDetected(GameObject target)
    {
        Vector3 barrel; //start
        Vector3 targetPos = target.transform.position; //end of ray
        //check if barrel or multiple
        if (firePoints.Count > 1)
        {
            Vector3 firePointSum = new Vector3(0,0);
            foreach (Transform fireP in firePoints)
            {
                firePointSum = firePointSum + new Vector3(fireP.transform.position.x, fireP.transform.position.y, fireP.transform.position.z);
            }
            // With fire points at x 0 and x 2, the ray starts at x 1, between the barrels.
            activeFirePoint = firePointSum / firePoints.Count;
        } else
        {
            activeFirePoint = firePoints[0].position;
        }
        barrel = activeFirePoint;

        if (Vector3.Distance(targetPos, barrel) <= turretRange)
        {
            RaycastHit hit;

            // The ray has no length limit; the distance check above bounds the range. A target
            // counts only if the nearest collider hit is on the target object itself, so anything
            // in between blocks it.
            if (Physics.Raycast(new Ray(barrel, targetPos - barrel), out hit) )
            {
                if (hit.collider.gameObject == target) 
                {
                    Debug.DrawRay(barrel, targetPos - barrel, Color.green);
                    return true;
                } else
                {
                    Debug.DrawRay(barrel, targetPos - barrel, Color.red);
                    return false;
                }
            } else
            {
                return false;
            }
        } else
        {
            return false;
        }
        
    }

    GameObject GetClosestTarget()
    {
        GameObject tempTarget = null;
        //setup
        float enemyRange = turretRange;
        Vector3 pos = cannonBarrel.transform.position;

        foreach(GameObject target in targetArray)
        {
            // Destroyed enemies compare equal to null through Unity's operator. One is dropped per
            // frame and that frame returns no target, so the list is pruned over successive frames
            // before aiming resumes.
            if (target == null)
            {
                targetArray.Remove(target);
                return null;
            }
        }

        //check distance for each in targets
        foreach (GameObject target in targetArray)
        {
            if (enemyDetected(target))
            {
                float dist = Vector3.Distance(target.transform.position, pos);

                // enemyRange starts at turretRange and shrinks to each closer hit, and with <= a
                // later enemy at an equal distance replaces the earlier one. Distance here is
                // measured from the barrel pivot, while detection measured from the fire point.
                if (dist <= enemyRange)
                {
                    enemyRange = dist;
                    tempTarget = target;
                }
            }
        }
        

        return tempTarget;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, turretRange);
    }

}
