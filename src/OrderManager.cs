/*
 * Runs the order queue. On a timer it adds random final recipes from the cookbook as orders, each
 * with its own UI card. It counts their time down every frame and removes them on success or
 * expiry. A finished carryable arrives through OnOrderCarryableRecived and is turned into a result
 * by the cookbook. That result is then matched to an open order, with score changes sent to the
 * score manager and the success or mismatch event fired.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class OrderManager : MonoBehaviour
{
    [Serializable]
    public class Order
    {
        public float timeRemaining;
        public Cookbook.Recipe recipe;
        public RecipeUI UI;
    }

    [SerializeField]
    private float nextOrderCooldown = 5.0f;

    [SerializeField]
    private float orderTimeLimit = 20.0f;

    [SerializeField]
    private int maxOrders = 4;

    [SerializeField, ReadOnly]
    private float nextOrderIn = 10.0f;

    [SerializeField, ReadOnly]
    private List<Order> orders;

    [SerializeField, Required]
    private GameObject orderUIPrefab;

    [SerializeField, Required]
    private Cookbook cookbook;
    [SerializeField, Required]
    private ScoreManager scoreManager;
    [SerializeField]
    private int scoreForSuccess = 10;
    [SerializeField]
    private int scoreForFailure = -5;

    [SerializeField]
    private UnityEvent OnOrderFullfilled;
    [SerializeField]
    private UnityEvent OnOrderMissmatch;

    void Update()
    {
        nextOrderIn -= Time.deltaTime;

        // While the queue is full, the countdown keeps running below zero. A new order is
        // therefore added on the first frame a slot frees up.
        if (nextOrderIn < 0 && orders.Count < maxOrders)
        {
            AddNewOrder();
            nextOrderIn = nextOrderCooldown;
        }

        for(int i = 0; i < orders.Count; i++)
        {
            orders[i].timeRemaining -= Time.deltaTime;
            // The card gets a 0 to 1 fraction; for example, 5 of 20 seconds left shows 0.25.
            orders[i].UI.UpdateTime(orders[i].timeRemaining / orderTimeLimit);

            if(orders[i].timeRemaining < 0)
            {
                OnOrderFailed(orders[i]);
                RemoveOrder(i);
                // Steps back so the order that shifted into this index after removal is not
                // skipped.
                i--;
            }
        }
    }

    private void OnOrderReceived(Ingredient ingredientGiven)
    {
        // When several open orders want this result, the one with the least time left is served.
        // On a tie, the earlier order keeps the match because the compare is strict.
        int result = -1;
        for(int i=0;i< orders.Count; i++)
        {
            if(orders[i].recipe.result == ingredientGiven)
            {
                if (result == -1)
                {
                    result = i;
                    continue;
                }
                
                if(orders[result].timeRemaining > orders[i].timeRemaining)
                {
                    result = i;
                }
            }

        }
        if(result >= 0) 
        {
            scoreManager.RaiseScore(scoreForSuccess);
            OnOrderFullfilled.Invoke();
            RemoveOrder(result);
        }
        else
        {
            OnOrderMissmatch?.Invoke();

        }
            
    }

    public void OnOrderCarryableRecived(Carryable carryable)
    {
        // Only the ingredients inside the carryable count; a combination with no recipe is
        // reported as a mismatch.
        var result = cookbook.GetResultFromIngredients(carryable.ingredientsInside);
        if(result == null)
        {
            OnOrderMissmatch?.Invoke();
            return;
        }
        this.OnOrderReceived(result);
    }

    private void AddNewOrder()
    {
        var order = new Order();
        order.recipe = cookbook.GetRandomFinalRecipe();
        order.timeRemaining = orderTimeLimit;
        order.UI = Instantiate(orderUIPrefab, this.transform).GetComponent<RecipeUI>();
        order.UI.InitializeOrder(order, order.timeRemaining / orderTimeLimit);
        orders.Add(order);
    }

    private void OnOrderFailed(Order failedOrder)
    {
        scoreManager.RaiseScore(scoreForFailure);
    }

    private void RemoveOrder(int indexToRemove)
    {
        Destroy(orders[indexToRemove].UI.gameObject);
        orders.RemoveAt(indexToRemove);
    }
}
