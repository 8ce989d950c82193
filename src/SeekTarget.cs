using UnityEngine;

public class SeekTarget : MonoBehaviour
{
    private readonly int speed = 20;
    public int projectileDamage = 1;
    private Transform target;
    private Rigidbody rBody;
    private Vector3 direction;

    private void Start()
    {
        rBody = GetComponent<Rigidbody>();
        rBody.AddForce(direction.normalized * speed, ForceMode.VelocityChange);
    }

    private void Update()
    {
        // Unity's null check is also true once the target object has been destroyed.
        if (target == null)
        {
            Destroy(gameObject); // destroy projectile whenever enemy dies.
            return;
        }
        seek();
    }

    private void seek()
    {
        direction = target.position - transform.position;
        // Adds one unit of velocity each frame, so speed keeps growing toward the target.
        rBody.AddForce(direction.normalized, ForceMode.VelocityChange);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Enemy") // hit enemy and destroy self
        {
            // Destroy waits until the end of the frame, so the damage below still applies.
            Destroy(gameObject);
            collision.gameObject.GetComponent<NPCStats>().reduceHealth(projectileDamage);
        }
        else if (!collision.gameObject.tag.Equals("Projectile")) // otherwise if we hit something other than another projectile, destroy.
            Destroy(gameObject);
    }

    public void setTarget(Transform givenTarget)
    {
        target = givenTarget;
        //the launch in Start goes toward the target
        direction = target.position - transform.position;
    }
}
