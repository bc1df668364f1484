/*
 * Drives a melee enemy with a NavMeshAgent through patrol, chase and attack states. Update
 * measures the distance to the player, SetState picks a state from it and RunState acts on it.
 * MoveToPosition is the shared step that sets the destination, turns the enemy and toggles its
 * walk animation. The enemy patrols between random navmesh points near itself until the player
 * comes within detectionRange, and after that it only chases or attacks. An attack is a coroutine
 * guarded by isAttacking, so only one swing runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MeleeEnemyMovement : MonoBehaviour
{
    [SerializeField] private float detectionRange, attackRange, patrolDistance, speed, attackDelay;
    [SerializeField] private GameObject attackCollider, model, weaponEffects;
    private NavMeshAgent agent;
    private Transform player;
    private AudioManager audioManager;
    private Animator walkAnim, attackAnim;
    private enum states
    {
        PATROL,
        ATTACK,
        CHASE
    }
    private states currentState;
    private Vector3 patrolPoint;
    private float distance;
    /// <summary>
    /// isPlayerFound is set during patrol and never cleared in this class, so detection is
    /// permanent.
    /// </summary>
    private bool isAttacking, isPlayerFound, isPointSet;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player").transform;
        audioManager = GameObject.FindWithTag("Audio Manager").GetComponent<AudioManager>();
        walkAnim = model.GetComponent<Animator>();
        attackAnim = weaponEffects.GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        distance = Vector3.Distance(transform.position, player.position);
        // Speed is applied again every frame, so a change to the field takes effect at once.
        agent.speed = speed;

        SetState();
        RunState();
    }

    private void SetState()
    {
        if (isPlayerFound)
        {
            // Below attackRange the enemy stands and swings. Otherwise it closes in on the player.
            if (distance < attackRange)
            {
                currentState = states.ATTACK;
            }
            else 
            { 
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

        // If sampling fails, no point is set and a new one is tried on the next frame.
        if (!isPointSet)
        {
            SetPatrolPoint();
        }
        else
        {
            MoveToPosition(patrolPoint, patrolPoint);
            agent.SetDestination(patrolPoint);
        }

        // A new point is picked once the enemy has reached this one. The agent halts within its
        // stopping distance and the point keeps the enemy's own height, so only x and z decide
        // arrival, with half a unit to spare.
        if (Vector3.Distance(new Vector3(transform.position.x, patrolPoint.y, transform.position.z), patrolPoint) <= agent.stoppingDistance + 0.5f)
        {
            isPointSet = false;
        }
    }

    private void SetPatrolPoint()
    {
        // Offsets are drawn from a square of side 2 × patrolDistance around the current position.
        // With patrolDistance 5, an offset such as (+3, −4) may be picked.
        float z = Random.Range(-patrolDistance, patrolDistance);
        float x = Random.Range(-patrolDistance, patrolDistance);

        // The candidate is snapped to the nearest navmesh point within one unit. Its height is
        // replaced by the enemy's own, so the arrival check compares only x and z.
        if(NavMesh.SamplePosition(new Vector3(transform.position.x + x, transform.position.y,transform.position.z +z), out NavMeshHit hit, 1f, NavMesh.AllAreas))
        {
            patrolPoint = new Vector3(hit.position.x, transform.position.y, hit.position.z);
            isPointSet = true;
        }
    }


    private void AttackPhase()
    {
        // Setting its own position as the destination halts the agent while it keeps turning
        // toward the player.
        MoveToPosition(transform.position, player.position);

        if (!isAttacking)
        {
            // Starting the coroutine only when none is running stops swings from stacking up
            // across frames.
            StartCoroutine(Attack());
        }
    }

    private IEnumerator Attack()
    {
        isAttacking = true;

        yield return new WaitForSeconds(attackDelay);
        // After the wind-up the hitbox is enabled for a tenth of a second, and only contacts in
        // that window deal damage.
        attackCollider.SetActive(true);
        audioManager.PlaySoundEffect(0);
        attackAnim.SetBool("isAttacking", true);

        yield return new WaitForSeconds(0.1f);
        attackCollider.SetActive(false);
        attackAnim.SetBool("isAttacking", false);
        isAttacking=false;
    }

    private void MoveToPosition(Vector3 target, Vector3 lookTarget)
    {
        agent.SetDestination(target);
        transform.LookAt(new Vector3(lookTarget.x, transform.position.y, lookTarget.z));
        // The walk animation plays whenever the target differs from the current position, even
        // before the agent has moved.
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
