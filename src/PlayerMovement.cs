/*
 * Moves, turns, attacks and pauses the player. Update reads input and the cursor position.
 * FixedUpdate uses those values to set speed and velocity, face the cursor, start attacks, and
 * show the shield and walk animation. Blocking slows the player and prevents new attacks. Pause
 * toggles the menus and freezes time, and because Update still runs at time scale zero, the pause
 * key can also resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private float normalSpeed, blockingSpeed, attackDelay;
    [SerializeField] private GameObject attackCollider, shieldModel, model, weaponEffects;
    /// <summary>
    /// Sword reads this flag: while it is set, a hit on the player deals no damage but still knocks
    /// back.
    /// </summary>
    [HideInInspector] public bool isBlocking;
    public bool canAttack = true;
    private Rigidbody rb;
    private bool isAttacking, isPausing, isPaused;
    private float currentSpeed;
    private Vector3 moveDirection, mousePosition;
    private Plane plane;
    private GameObject pauseUI, resumeUI;
    private Animator walkAnim, attackAnim;
    private AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        pauseUI = GameObject.Find("Pause Menu");
        resumeUI = GameObject.Find("Game UI");
        walkAnim = model.GetComponent<Animator>();
        attackAnim = weaponEffects.GetComponent<Animator>();
        audioManager = GameObject.FindWithTag("Audio Manager").GetComponent<AudioManager>();
        // Cursor positions are projected onto the horizontal plane at height zero.
        plane = new Plane(Vector3.up, 0);

        attackCollider.SetActive(false);
        // The pause menu is found while it is still active and hidden afterwards, since
        // GameObject.Find does not return inactive objects.
        pauseUI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        GetInput();

        if (isPausing)
        {
            Pause();
        }
    }

    private void GetInput()
    {
        float moveX = Input.GetAxis("Horizontal");
        float moveZ = Input.GetAxis("Vertical");
        isAttacking = Input.GetButton("Fire1");
        isBlocking = Input.GetButton("Fire2");
        // GetButtonDown is true only on the frame the key goes down, so holding the key toggles
        // pause once.
        isPausing = Input.GetButtonDown("Pause");

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // If the ray misses the plane, the previous cursor point is kept.
        if (plane.Raycast(ray, out float distance))
        {
            mousePosition = ray.GetPoint(distance);
        }

        // Normalising keeps diagonal input from moving faster than straight input.
        moveDirection = new Vector3(moveX,0, moveZ).normalized;
    }

    private void FixedUpdate()
    {
        SetSpeed();
        Movement();

        // canAttack stays false for a whole swing, so holding the button repeats the attack each
        // time a cycle ends.
        if (isAttacking && canAttack && !isBlocking)
        {
            StartCoroutine(Attack());
        }

        if (isBlocking)
        {
            shieldModel.SetActive(true);
        }
        else
        {
            shieldModel.SetActive(false);
        }

        if (moveDirection != Vector3.zero)
        {
            walkAnim.SetBool("isMoving", true);
        }
        else
        {
            walkAnim.SetBool("isMoving", false);
        }
    }

    private void SetSpeed() {
        if (isBlocking)
        {
            currentSpeed = blockingSpeed;
        }
        else
        {
            currentSpeed = normalSpeed;
        }
    }

    private void Movement()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so speeds are per-step
        // values. For example, normalSpeed 250 with a 0.02 s step gives 5 units per second.
        // Vertical velocity is set to zero on every step.
        rb.velocity = new Vector3(moveDirection.x * currentSpeed * Time.deltaTime, 0, moveDirection.z * currentSpeed * Time.deltaTime);

        Vector3 direction = mousePosition - rb.position;
        // Atan2 measures from +x; subtracting 90 and negating turns it into a yaw measured from
        // +z. A cursor straight ahead on +z gives 90 − 90 = 0, so yaw is 0. A cursor on +x gives 0
        // − 90 = −90, so yaw is 90.
        float deg = (Mathf.Atan2(direction.z, direction.x)) * Mathf.Rad2Deg - 90;
        rb.rotation = Quaternion.Euler(0, -deg, 0);

    }

    private IEnumerator Attack()
    {
        canAttack = false;
        yield return new WaitForSeconds(attackDelay);
        attackCollider.SetActive(true);
        audioManager.PlaySoundEffect(0);
        attackAnim.SetBool("isAttacking", true);

        yield return new WaitForSeconds(0.1f);
        attackCollider.SetActive(false);
        attackAnim.SetBool("isAttacking", false);
        canAttack = true;
    }

    public void Pause()
    {
        if (!isPaused)
        {
            isPaused = true;
            resumeUI.SetActive(false);
            pauseUI.SetActive(true);
            // A time scale of zero stops FixedUpdate and the WaitForSeconds timers of any running
            // attack.
            Time.timeScale = 0;
        }

        else
        {
            isPaused = false;
            resumeUI.SetActive(true);
            pauseUI.SetActive(false);
            Time.timeScale = 1;
        }
    }
}
