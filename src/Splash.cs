/*
 * Fires onPlay when input arrives after a 0.8 second delay: any keyboard key, a left mouse click,
 * or X, Y or A on any connected gamepad.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class Splash : MonoBehaviour
{
    public UnityEvent onPlay = new UnityEvent();
    float timer;
    void Start()
    {
        timer = 0;
    }
    void Update()
    {
        // Uses unscaled time so the delay still runs while the time scale is zero.
        timer += Time.unscaledDeltaTime;
        if (timer > 0.8f)
        {
            if (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame)
            {
                Play();
            }
            foreach (Gamepad pad in Gamepad.all)
            {
                if (pad.xButton.wasPressedThisFrame || pad.yButton.wasPressedThisFrame || pad.aButton.wasPressedThisFrame)
                {
                    Play();
                }
            }
        }
    }
    public void Play()
    {
        onPlay?.Invoke();
    }
}
