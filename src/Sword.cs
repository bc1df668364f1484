/*
 * Deals contact damage for whichever side holds the sword, decided by its parent's tag. A hit on
 * an enemy or the boss counts only when the parent is tagged Player. A hit on the player deals no
 * damage while the player blocks, but the knockback still applies.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
    [SerializeField] private float damage;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("Boss"))
        {
            if (transform.parent.CompareTag("Player"))
            {
                other.GetComponent<HealthSystem>().TakeDamage(damage);
                // Knockback pushes the target away from the sword's own position.
                other.GetComponent<Knockback>().DoKnockback(gameObject);
            }
        }

        else if (other.CompareTag("Player"))
        {
            if (!other.GetComponent<PlayerMovement>().isBlocking)
            {
                other.GetComponent<HealthSystem>().TakeDamage(damage);
            }
            other.GetComponent<Knockback>().DoKnockback(gameObject);
        }
    }
}
