/*
 * Tracks hit points for the player, enemies and the boss, and reacts when they run out. TakeDamage
 * and Heal change health from outside. Update redraws the player's heart icons from health each
 * frame. Die runs on every frame that health stays at or below zero: an enemy is removed and
 * counted off the layout, the player is frozen behind the death screen until a countdown loads the
 * game-over scene, and the boss pulls the goal to where it stands.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HealthSystem : MonoBehaviour
{
    [SerializeField] private float maxHealth;
    [SerializeField] private float deathDelay;
    private float health;
    private float deathTimer;
    private Transform heartContainer;
    private Transform goal;
    private GameObject[] hearts;
    private GameObject keyUI;
    private GameObject deathScreen;
    private GameObject levelManager;
    private AudioManager audioManager;
    private GenerateLayout layout;
    [SerializeField] private Sprite fullHeart;
    [SerializeField] private Sprite halfHeart;
    [SerializeField] private Sprite emptyHeart;


    // Start is called before the first frame update
    void Start()
    {
        heartContainer = GameObject.FindWithTag("Hearts Container").transform;
        deathScreen = GameObject.Find("Death Screen");
        keyUI = GameObject.Find("Key UI");
        levelManager = GameObject.FindWithTag("Level Manager");
        goal = GameObject.FindWithTag("Goal").transform;
        audioManager = GameObject.FindWithTag("Audio Manager").GetComponent<AudioManager>();
        layout = GameObject.Find("Layout").GetComponent<GenerateLayout>();

        hearts = new GameObject[heartContainer.childCount];
        for(int i = 0; i < hearts.Length; i++)
        {
            hearts[i] = heartContainer.GetChild(i).gameObject;
        }
        
        health = maxHealth;
        deathTimer = deathDelay;
        // The death screen is looked up while it is still active and only hidden afterwards,
        // because GameObject.Find does not return inactive objects.
        if(deathScreen != null)
        {
            deathScreen.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (CompareTag("Player"))
        {
            // Each heart stands for one point. Index i is filled when i is below health and drawn
            // half only when health equals i + 0.5 exactly. With health 2.5 and four hearts, 0 and
            // 1 are full, 2 is half and 3 is empty.
            for(int healthVal = 0; healthVal < hearts.Length; healthVal++)
            {
                if (healthVal < health)
                {
                    if (healthVal + 0.5 == health)
                    {
                        hearts[healthVal].GetComponent<Image>().sprite = halfHeart;
                    }
                    else
                    {
                        hearts[healthVal].GetComponent<Image>().sprite = fullHeart;
                    }
                }
                else
                {
                    hearts[healthVal].GetComponent<Image>().sprite = emptyHeart;
                }
            }
        }

        // Die is entered again on every frame that health stays at or below zero, and this
        // repetition drives the player's death countdown.
        if (health <= 0)
        {
            Die();
        }

    }

    public void TakeDamage(float damage)
    {
        // Health is not floored at zero, and any value at or below zero counts as dead.
        health -= damage;
        audioManager.PlaySoundEffect(1);
    }

    public void Heal(float healAmount)
    {
        health += healAmount;
        if(health > maxHealth)
        {
            health = maxHealth;
        }
    }

    private void Die()
    {
        if (CompareTag("Enemy"))
        {
            layout.decrementEnemyCount();
            Destroy(gameObject);

        }
        if (CompareTag("Player"))
        {
            gameObject.GetComponent<PlayerMovement>().enabled = false;
            deathScreen.SetActive(true);
            keyUI.SetActive(false);
            heartContainer.gameObject.SetActive(false);

            // The death screen stays up for about deathDelay seconds, counted down one frame at a
            // time, before the game-over scene loads.
            if (deathTimer <= 0)
            {
                levelManager.GetComponent<LevelManager>().GameOver();
            }
            else
            {
                deathTimer -= Time.deltaTime;

            }
        }
        // The boss is not destroyed here, so the goal is moved onto it on each frame it stays
        // dead.
        if (CompareTag("Boss"))
        {
            goal.position = transform.position;
        }
    }
}
