using System.Collections.Generic;
using UnityEngine;

public class Carryable : MonoBehaviour
{
    // The ingredient this item is; none for a container
    public Ingredient ingredient;
    [SerializeField]
    private bool isContainer;
    [SerializeField]
    private int capacity = 3;
    // What a container holds; the cookbook turns it into a dish
    public List<Ingredient> ingredientsInside = new List<Ingredient>();
    // Poured into a container on Interact (e.g. a sauce bottle)
    public Ingredient transferableIngerdient;
    [SerializeField]
    private GameObject highlight;

    public bool IsContainer => isContainer;

    public bool CanAddIngridientInside(Ingredient ingredientToAdd)
    {
        return isContainer && ingredientToAdd != null && ingredientsInside.Count < capacity;
    }

    public bool CanAddIngridientInside(Carryable carryable)
    {
        return carryable != this && !carryable.IsContainer && CanAddIngridientInside(carryable.ingredient);
    }

    public void AddIngredientInside(Carryable carryable)
    {
        ingredientsInside.Add(carryable.ingredient);
        Destroy(carryable.gameObject);
    }

    public bool HasTransferableIngredient()
    {
        return transferableIngerdient != null;
    }

    // Pours into the container and stays in the hand
    public Carryable MakeTransfer(Carryable container)
    {
        container.ingredientsInside.Add(transferableIngerdient);
        return this;
    }

    // Held: frozen, and a trigger so it pushes nothing while carried
    public void Grab()
    {
        if (TryGetComponent(out Rigidbody rb))
        {
            rb.constraints = RigidbodyConstraints.FreezeAll;
        }
        if (TryGetComponent(out Collider col))
        {
            col.isTrigger = true;
        }
    }

    // Set down on a station: it stays frozen there, solid again
    public void Release(Actionable station)
    {
        if (TryGetComponent(out Collider col))
        {
            col.isTrigger = false;
        }
    }

    public void MarkAsCurrent()
    {
        highlight.SetActive(true);
    }

    public void UnmarkAsCurrent()
    {
        highlight.SetActive(false);
    }
}
