/*
 * Mirrors an Actionable's swallowed ingredients into icon slots and its progress into a slider,
 * updating through R3 subscriptions made in Start.
 */
using System.Collections.Generic;
using R3;
using UnityEngine;
using UnityEngine.UI;

public class SwallowedUI : MonoBehaviour
{
    public List<Image> slots = new List<Image>();
    public Actionable actionable;
    public Slider progressSlider;
    void Start()
    {
        actionable.SwallowedIngridientsObservable.Subscribe(ingridients =>
        {
            // Fills slots from the front and assumes there are no more ingredients than slots.
            for (int i = 0; i < ingridients.Count; i++)
            {
                Ingredient ingridient = ingridients[i];
                slots[i].enabled = true;
                slots[i].sprite = ingridient.icon;
            }
            // Clears the rest from the back, e.g. 5 slots and 2 ingredients clears indices 4, 3
            // and 2.
            for (int i = 0; i < slots.Count - ingridients.Count; i++)
            {
                slots[slots.Count - i - 1].enabled = false;
                slots[slots.Count - i - 1].sprite = null;
            }
        });
        actionable.ProgressObservable.Subscribe(progress =>
        {
            progressSlider.value = progress;
            // Hides the slider whenever progress is zero or less.
            progressSlider.gameObject.SetActive(progress > 0);
        });
    }
}
