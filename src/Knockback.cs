/*
 * Pushes this body away from whatever hit it and halts it after a short delay. DoKnockback applies
 * the push and restarts the timer, and Reset clears the velocity when the timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Knockback : MonoBehaviour
{
    [SerializeField] private float knockbackForce;
    [SerializeField] private float delay;
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void DoKnockback(GameObject other)
    {
        // Cancelling a pending reset makes a new hit start a full delay, so an earlier timer
        // cannot cut it short.
        StopAllCoroutines();
        Vector3 forceDirection = (transform.position - other.transform.position).normalized;
        // Multiplying by mass makes the impulse change velocity by knockbackForce whatever the
        // body weighs.
        rb.AddForce(forceDirection * knockbackForce * rb.mass, ForceMode.Impulse);
        StartCoroutine(Reset());
    }

    private IEnumerator Reset()
    {
        yield return new WaitForSeconds(delay);
        rb.velocity = Vector3.zero;
    }
}
