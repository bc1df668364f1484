/*
 * On trigger contact with the player, deals damage unless they are blocking, then knocks them back
 * and destroys itself; walls, doors and locked doors simply destroy it.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!other.GetComponent<PlayerMovement>().isBlocking)
            {
                other.GetComponent<HealthSystem>().TakeDamage(damage);
            }
            // Knockback runs even while blocking, so a block stops the damage but not the push.
            other.GetComponent<Knockback>().DoKnockback(this.gameObject);
            Destroy(this.gameObject);

        }
        else if (other.CompareTag("Wall") || other.CompareTag("Door") || other.CompareTag("Locked Door"))
        {
            Destroy(this.gameObject);
        }
    }
}
