/*
 * Mirrors an actionable's progress stream onto a slider, hiding the slider while progress is zero
 * or below.
 */
using R3;
using UnityEngine;
using UnityEngine.UI;

public class FulfilledUI : MonoBehaviour
{
    public Actionable actionable;
    public UnityEngine.UI.Slider progressSlider;
    
    public void Start()
    {
        this.actionable.ProgressObservable.Subscribe(progress =>
        {
            this.progressSlider.value = progress;
            this.progressSlider.gameObject.SetActive(progress > 0);
        });
    }
}
