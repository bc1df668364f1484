/*
 * Handles what the player touches: keys, wisps, the goal and locked doors. hasKey is the shared
 * flag. Picking up a key sets it, Update mirrors it onto the key icon every frame, and touching a
 * locked door while holding it spends the key and removes the door.
 */
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    [HideInInspector] public bool hasKey;
    private GameObject levelManager, keyUI;
    private AudioManager audioManager;
    private GenerateLayout layout;

    void Start()
    {
        levelManager = GameObject.Find("Level Manager");
        keyUI = GameObject.Find("Key UI");
        audioManager = GameObject.FindWithTag("Audio Manager").GetComponent<AudioManager>();
        layout = GameObject.Find("Layout").GetComponent<GenerateLayout>();
    }

    void Update()
    {
        if (hasKey)
        {
            keyUI.SetActive(true);
        }
        else
        {
            keyUI.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Key"))
        {
            audioManager.PlaySoundEffect(2);
            hasKey = true;
            Destroy(other.gameObject);
        }

        else if (other.CompareTag("Wisp"))
        {
            // A wisp heals the player by its healAmount, which Heal caps at maximum health, and it
            // counts as an enemy removed from the layout.
            audioManager.PlaySoundEffect(2);
            float healAmt = other.GetComponent<WispMovement>().healAmount;
            gameObject.GetComponent<HealthSystem>().Heal(healAmt);
            layout.decrementEnemyCount();
            Destroy(other.gameObject);
        }

        else if (other.CompareTag("Goal"))
        {
            levelManager.GetComponent<LevelManager>().Victory();
        }
    }

    /// <summary>
    /// Doors respond to solid collisions rather than triggers, and one key opens one door.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Locked Door") && hasKey)
        {
            hasKey = false;
            Destroy(collision.gameObject);
        }
    }

}
