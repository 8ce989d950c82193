/*
 * Fires one projectile from each tagged fire point at the target chosen by the AimAtTarget
 * component on the same object, paced at firerate shots per second.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletFire : MonoBehaviour
{
    //target
    private GameObject target;
    private List<Transform> firePoints = new List<Transform>();

    [Header("Projectile Related Attributes")]
    [Range(0, 5)]
    public float firerate = 1f;
    private float fireCountdown;
    public GameObject projectile;

    // Start is called before the first frame update
    void Start()
    {
        //find fire points
        Transform[] temp = this.gameObject.GetComponentsInChildren<Transform>();

        foreach (Transform child in temp)
        {
            if (child.tag == "FirePoint")
            {
                firePoints.Add(child.transform);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        firingTimer();
    }

    void firingTimer()
    {
        target = GetComponent<AimAtTarget>().GetTowerTarget();

        if (target != null)
        {
            if (fireCountdown <= 0)
            {
                Shoot();
                fireCountdown = 1 / firerate;
            }

            fireCountdown -= Time.deltaTime;

        } else
        {
            // While idle the countdown sits at half an interval, so the first shot comes that long
            // after a target appears: at firerate 2 that is 0.25 seconds, then one shot every 0.5
            // seconds.
            fireCountdown = 0.5f / firerate;
        }

    }

    //actual shooting code
    void Shoot()
    {
        foreach (Transform fireP in firePoints)
        {
            GameObject firedProjectile = Instantiate(projectile, fireP.position, fireP.rotation);
            // Each projectile must carry SeekTarget, which receives the target's transform.
            firedProjectile.GetComponent<SeekTarget>().setTarget(target.transform);
        }
    }

}
