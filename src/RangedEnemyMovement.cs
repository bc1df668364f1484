/*
 * Drives a ranged enemy with a NavMeshAgent through patrol, chase, attack and retreat states.
 * Update measures the distance to the player each frame, SetState picks a state from it and
 * RunState acts on it. The enemy patrols between random navmesh points until the player is within
 * detectionRange, and after that it stays engaged. In range it stands and shoots. Too close, it
 * backs away and, after a grace period, shoots while retreating. Each shot copies the scene object
 * tagged Arrow, and a cooldown that advances only while the line to the player is open spaces the
 * shots.
 */
using UnityEngine;
using UnityEngine.AI;

public class RangedEnemyMovement : MonoBehaviour
{
    [SerializeField] private float detectionRange, attackRange, retreatRange, patrolDistance, speed, damage, arrowSpeed, fireRate, gracePeriod;
    [SerializeField] private GameObject model;
    private NavMeshAgent agent;
    private Transform player;
    private GameObject arrow;
    private AudioManager audioManager;
    private Animator walkAnim;
    private enum states
    {
        PATROL,
        RETREAT,
        ATTACK,
        CHASE
    }
    private states currentState;
    private Vector3 patrolPoint;
    /// <summary>
    /// timeToShoot is the cooldown left before the next arrow, and gracePeriodTimer is how long a
    /// retreat waits before shooting.
    /// </summary>
    private float distance, timeToShoot, gracePeriodTimer;
    private bool isPlayerFound, isPointSet;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player").transform;
        arrow = GameObject.FindWithTag("Arrow");
        audioManager = GameObject.FindWithTag("Audio Manager").GetComponent<AudioManager>();
        walkAnim = model.GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();

        // Shots are spaced 1 / fireRate seconds apart, so fireRate 2 gives 0.5 s.
        timeToShoot = 1 / fireRate;
    }

    // Update is called once per frame
    void Update()
    {
        distance = Vector3.Distance(transform.position, player.position);
        agent.speed = speed;

        SetState();
        RunState();
    }

    private void SetState()
    {
        if (isPlayerFound)
        {
            // Retreat is tested first, so all three bands occur only when retreatRange is below
            // attackRange. With 4 and 10, distance 3 retreats, 7 attacks and 12 chases.
            if (distance < retreatRange)
            {
                currentState = states.RETREAT;
            }
            else if (distance < attackRange)
            {
                currentState = states.ATTACK;
            }
            else { 
                currentState = states.CHASE; 
            }
        }
        else
        {
            currentState = states.PATROL;
        }
    }

    private void RunState()
    {
        switch (currentState)
        {
            case states.PATROL:
                PatrolPhase();
                break;
            case states.RETREAT:
                RetreatPhase();
                break;
            case states.ATTACK:
                AttackPhase();
                break;
            case states.CHASE:
                MoveToPosition(player.position, player.position);
                break;
        }
    }

    private void PatrolPhase()
    {
        if (distance < detectionRange)
        {
            isPlayerFound=true;
        }

        // A failed sample leaves isPointSet false, so a new point is drawn on the next frame.
        if (!isPointSet)
        {
            SetPatrolPoint();
        }
        else
        {
            MoveToPosition(patrolPoint, patrolPoint);
            agent.SetDestination(patrolPoint);
        }

        // A point counts as reached within the agent's stopping distance plus half a unit on the
        // ground plane.
        if (Vector3.Distance(new Vector3(transform.position.x, patrolPoint.y, transform.position.z), patrolPoint) <= agent.stoppingDistance + 0.5f)
        {
            isPointSet = false;
        }
    }

    private void SetPatrolPoint()
    {
        float z = Random.Range(-patrolDistance, patrolDistance);
        float x = Random.Range(-patrolDistance, patrolDistance);

        // The sample snaps within one unit of the random offset and keeps the enemy's own height,
        // so arrival depends only on x and z.
        if(NavMesh.SamplePosition(new Vector3(transform.position.x + x, transform.position.y,transform.position.z +z), out NavMeshHit hit, 1f, NavMesh.AllAreas))
        {
            patrolPoint = new Vector3(hit.position.x, transform.position.y, hit.position.z);
            isPointSet = true;
        }
    }

    private void RetreatPhase()
    {
        Vector3 dirToPlayer = (player.position - transform.position).normalized;

        // The destination is one unit straight away from the player and is refreshed every frame,
        // while the enemy keeps facing the player.
        MoveToPosition(transform.position - dirToPlayer, player.position);

        // The grace timer is refilled on every attack frame, so it counts down only after a
        // retreat starts. Before any attack it starts at zero, so shooting begins at once.
        if(gracePeriodTimer <= 0)
        {
            Attack();
        }
        else
        {
            gracePeriodTimer -= Time.deltaTime;
        }
    }

    private void AttackPhase()
    {
        // Using its own position as the destination stops the agent in place while it turns to
        // aim.
        MoveToPosition(transform.position, player.position);
        
        gracePeriodTimer = gracePeriod;
        Attack();
    }

    private void Attack()
    {
        // If the linecast hits nothing, the cooldown neither resets nor advances.
        if(Physics.Linecast(transform.position, player.position, out RaycastHit hit))
        {
            // When the first collider on the line is on layer 8, the cooldown refills, so a shot
            // needs a full interval with the line open.
            if(hit.collider.gameObject.layer == 8)
            {
                timeToShoot = 1 / fireRate;
            }

            else
            {

                // The cooldown advances only on frames when Attack runs, so time spent chasing or
                // in the grace period does not count.
                timeToShoot -= Time.deltaTime;

                if (timeToShoot <= 0)
                {
                    timeToShoot = 1 / fireRate;
                    audioManager.PlaySoundEffect(3);
                    // The arrow copies the scene object tagged Arrow, is pushed along the enemy's
                    // facing and carries this enemy's damage.
                    GameObject tempArrow = Instantiate(arrow, transform.position, transform.rotation);
                    tempArrow.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * arrowSpeed);
                    tempArrow.GetComponent<Arrow>().damage = damage;
                }
            }
        }
    }

    private void MoveToPosition(Vector3 target, Vector3 lookTarget)
    {
        agent.SetDestination(target);
        transform.LookAt(new Vector3(lookTarget.x, transform.position.y, lookTarget.z));
        if(target != transform.position)
        {
            walkAnim.SetBool("isMoving", true);
        }
        else
        {
            walkAnim.SetBool("isMoving", false);
        }

    }
}
