/*
 * Fills an order card with the dish icon, one icon per recipe ingredient and a time bar, which
 * OrderManager then updates as a 0 to 1 fraction.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class RecipeUI : MonoBehaviour
{
    [SerializeField, Required]
    private Image orderIcon;
    [SerializeField, Required]
    private Slider timeRemainingSlider;
    [SerializeField, Required]
    private Transform ingredientParent;
    [SerializeField, Required]
    private GameObject IngredientPrefab;


    public void InitializeOrder(OrderManager.Order order, float time)
    {
        orderIcon.sprite = order.recipe.result.icon;
        timeRemainingSlider.value = time;
        // Each ingredient entry gets its own icon, so a repeated ingredient appears more than
        // once.
        foreach (var ingredient in order.recipe.ingredients)
        {
            var go = Instantiate(IngredientPrefab, ingredientParent);
            go.GetComponent<IngredientUI>().Initialize(ingredient);
        }
    }

    public void UpdateTime(float newValue)
    {
        timeRemainingSlider.value = newValue;
    }
}
