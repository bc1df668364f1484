using UnityEngine;
using UnityEngine.AI;

public class WispMovement : MonoBehaviour
{
    NavMeshAgent agent; 

    Vector3 patrolPoint;
    bool isPointSet;

    [SerializeField]
    private float speed;
    [SerializeField]
    private float patrolDistance;

    public float healAmount;
    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, so editor changes to speed take effect while running.
        agent.speed = speed;

        Patrol();
    }

    void Patrol()
    {
        if (!isPointSet)
        {
            SetPatrolPoint();
        }
        else
        {
            MoveToPosition(patrolPoint, patrolPoint);
            agent.SetDestination(patrolPoint);
        }

        // The agent halts within its stopping distance and patrolPoint keeps the wisp's height,
        // so arrival is judged on x and z, with half a unit to spare.
        if (Vector3.Distance(new Vector3(transform.position.x, patrolPoint.y, transform.position.z), patrolPoint) <= agent.stoppingDistance + 0.5f)
        {
            isPointSet = false;
        }
    }

    void SetPatrolPoint()
    {
        float randomZ = Random.Range(-patrolDistance, patrolDistance);
        float randomX = Random.Range(-patrolDistance, patrolDistance);

        // When no NavMesh lies within 1 unit of the sampled spot, isPointSet stays false and a new
        // spot is tried next frame.
        if(NavMesh.SamplePosition(new Vector3(transform.position.x + randomX, transform.position.y,
            transform.position.z + randomZ), out NavMeshHit hit, 1.0f, NavMesh.AllAreas))
        {
            patrolPoint = new Vector3(hit.position.x, transform.position.y, hit.position.z);
            isPointSet = true;
        }  
    }

    void MoveToPosition(Vector3 target, Vector3 lookTarget)
    {
        agent.SetDestination(target); 
        transform.LookAt(lookTarget);
    }
}
