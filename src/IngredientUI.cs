/*
 * Shows one ingredient's icon in an order card's ingredient row.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngredientUI : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    public void Initialize(Ingredient ingredient)
    {
        icon.sprite = ingredient.icon;
    }
}
