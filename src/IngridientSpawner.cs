/*
 * Spawns ingredients either onto a table or by throwing them. With a table set, only the first
 * ingredient is created after one delay, frozen and attached to the table. Otherwise each listed
 * ingredient is thrown forward, with a delay before each. onSpawned fires once when either path
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class IngridientSpawner : MonoBehaviour
{
    public List<Ingredient> ingridients = new List<Ingredient>();

    public Actionable table;
    public UnityEngine.Events.UnityEvent onSpawned;
    public UnityEngine.Events.UnityEvent onEachSpawned;
    
    public float spawnInterval = .8f;
    public float throwForce = 500f;

    public void Spawn()
    {
        // Unity's object truth test treats a destroyed table as absent too.
        if (table)
        {
            StartCoroutine(SpawnAtTableAsync());
            return;
        }
        
        SpawnThrowing();
    }

    IEnumerator SpawnAtTableAsync()
    {
        // Read before the first wait, so an empty list throws at once.
        var ingridient = ingridients[0];
        yield return new WaitForSeconds(this.spawnInterval);
        var result = Instantiate(ingridient.prefab, transform.position, transform.rotation);
        result.transform.localScale = ingridient.scale;
        table.attachedCarryable = result;
      
        if (result.TryGetComponent(out Rigidbody rigidbody))
        {
            // Freezing every constraint stops physics from moving the table copy.
            rigidbody.constraints = UnityEngine.RigidbodyConstraints.FreezeAll;
        }
        onSpawned?.Invoke();
    }

    public void SpawnThrowing()
    {
        StartCoroutine(SpawnThrowingAsync());
    }

    IEnumerator SpawnThrowingAsync()
    {
        foreach (var ingredient in ingridients)
        {
            yield return new WaitForSeconds(this.spawnInterval);
            var result = Instantiate(ingredient.prefab, transform.position, transform.rotation);
            result.transform.localScale = ingredient.scale;
            if (result.TryGetComponent(out Rigidbody rigidbody))
            {
                rigidbody.AddForce(transform.forward * throwForce);
                // Only ingredients with a Rigidbody are pushed and raise this event.
                onEachSpawned?.Invoke();
            }           
        }
        onSpawned?.Invoke();
    }
}
