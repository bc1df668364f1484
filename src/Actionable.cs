/*
 * A station the player works at: Progress, called repeatedly, fills a 0..1 bar over progressTime
 * seconds and, once it is full, resets the bar and runs the action for actionType. Only Kill,
 * Fulfill with an attached item, and Swallow with at least one ingredient can progress; Place, Eat
 * and Create never do here, and Eat and Create act through their own methods. The bar and the
 * swallowed list are published through R3 reactive properties, so observers see each step and each
 * change to the list.
 */
using System.Collections.Generic;
using R3;
using UnityEngine;
using UnityEngine.Events;

public class Actionable : MonoBehaviour
{
    public enum ActionType
    {
        Kill,
        Place,
        Fulfill,
        Swallow,
        Eat,
        Create
    }

    public ActionType actionType;
    public Carryable attachedCarryable;
    [SerializeField]
    private GameObject highlight;
    [SerializeField]
    private float progressTime = 1f;

    [Header("Swallow")]
    [SerializeField]
    private int swallowSlots = 3;
    [SerializeField]
    private Cookbook cookbook;
    // Its table is this station: it sets the cooked result here
    [SerializeField]
    private IngridientSpawner resultSpawner;

    [Header("Fulfill")]
    [SerializeField]
    private OrderManager orderManager;

    [Header("Create")]
    [SerializeField]
    private Carryable createPrefab;

    [Header("Kill")]
    public UnityEvent onKilled = new UnityEvent();

    private readonly ReactiveProperty<float> progress = new ReactiveProperty<float>(0f);
    // Its value is the one list of swallowed ingredients, republished on each change
    private readonly ReactiveProperty<List<Ingredient>> swallowed = new ReactiveProperty<List<Ingredient>>(new List<Ingredient>());

    public Observable<float> ProgressObservable => progress;
    public Observable<List<Ingredient>> SwallowedIngridientsObservable => swallowed;

    public void Attach(Carryable carryable)
    {
        attachedCarryable = carryable;
    }

    public void Unattach()
    {
        attachedCarryable = null;
    }

    public void MarkAsCurrent()
    {
        highlight.SetActive(true);
    }

    public void UnmarkAsCurrent()
    {
        highlight.SetActive(false);
    }

    // Called each frame while the player holds Interact
    public void Progress(PlayerActionDetector player)
    {
        var canProgress = actionType == ActionType.Kill
            || (actionType == ActionType.Fulfill && attachedCarryable != null)
            || (actionType == ActionType.Swallow && swallowed.Value.Count > 0);
        if (!canProgress)
            return;

        // Example: with progressTime 1 at 60 frames a second, each call adds about 0.0167, so the
        // action fires on about the 60th call, and Min keeps the bar from passing 1. A
        // progressTime of 0 gives infinity, which is clamped to 1, so the action fires on the
        // first call.
        progress.Value = Mathf.Min(progress.Value + Time.deltaTime / progressTime, 1f);
        if (progress.Value < 1f)
            return;
        progress.Value = 0f;

        switch (actionType)
        {
            case ActionType.Fulfill:
                orderManager.OnOrderCarryableRecived(attachedCarryable);
                Destroy(attachedCarryable.gameObject);
                attachedCarryable = null;
                break;
            case ActionType.Swallow:
                // A mix that makes nothing is lost
                var result = cookbook.GetResultFromIngredients(swallowed.Value);
                if (result != null)
                {
                    // Clearing first leaves the spawner's list holding only the cooked result.
                    resultSpawner.ingridients.Clear();
                    resultSpawner.ingridients.Add(result);
                    resultSpawner.Spawn();
                }
                swallowed.Value.Clear();
                // Clear changes the list in place, which the property does not see as a new value,
                // so ForceNotify republishes it.
                swallowed.ForceNotify();
                break;
            case ActionType.Kill:
                player.TriggerKillingAnimation();
                onKilled.Invoke();
                break;
        }
    }

    public bool HasFreeSwallowSlot()
    {
        // Swallow itself does not check this, so callers ask first to keep the count at or under
        // swallowSlots.
        return swallowed.Value.Count < swallowSlots;
    }

    public bool Swallow(Carryable carryable)
    {
        if (carryable.ingredient == null)
            return false;
        swallowed.Value.Add(carryable.ingredient);
        Destroy(carryable.gameObject);
        // Adding to the same list does not set a new value, so the change is pushed out by hand.
        swallowed.ForceNotify();
        return true;
    }

    public void Eat(Carryable carryable)
    {
        Destroy(carryable.gameObject);
    }

    public Carryable Create()
    {
        return Instantiate(createPrefab, transform.position, transform.rotation);
    }
}
