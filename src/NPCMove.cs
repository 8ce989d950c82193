using UnityEngine;
using UnityEngine.AI;

public class NPCMove : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;

    //tweakables
    [SerializeField]
    public Transform destination;

    // Start is called before the first frame update
    void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // The path is only set once, here; later changes to destination do not redirect the agent.
        SetDestination();
    }

    // Update is called once per frame
    void Update()
    {
    }

    //sets the location of the destination
    private void SetDestination()
    {
        if (destination != null)
        {
            navMeshAgent.SetDestination(destination.transform.position);
        }
        else
        {
            // When no destination was given, the agent walks to the tagged one.
            if (GameObject.FindGameObjectWithTag("Destination") != null)
            {
                destination = GameObject.FindGameObjectWithTag("Destination").transform;
                navMeshAgent.SetDestination(destination.position);
            }
            else
            {
                // Falling back to its own transform keeps destination non-null.
                destination = this.transform;
            }
        }        
    }

}
