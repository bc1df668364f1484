/*
 * Shows the final score and a grade, then freezes game time. After 2.6 unscaled seconds it reveals
 * a restart prompt and reloads the active scene on a key, click or gamepad press.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Summary : MonoBehaviour
{
    public ScoreManager scoreManager;
    public TMP_Text scoreTmp;
    public TMP_Text gradeTmp;
    public TMP_Text pressToRestart;
    public List<Grade> grades = new List<Grade>();
    float timer;
    public void Awake()
    {
        scoreTmp.text = scoreManager.CurrentScore.ToString();
        // Needs at least one grade; the first is the fallback when no threshold is met.
        Grade grade = grades[0];
        foreach (Grade i in grades)
        {
            // The threshold shrinks with fewer players, e.g. with 2 players a minimalScore of 300
            // becomes 300 / 3 = 100. The last matching grade in the list wins.
            if (scoreManager.CurrentScore >= Mathf.FloorToInt(i.minimalScore / (5 - PlayerInput.all.Count)))
            {
                grade = i;
            }
        }
        gradeTmp.text = grade.grade;
        // Update counts unscaled time, so the prompt delay still runs while frozen.
        Time.timeScale = 0;
    }
    void Update()
    {
        timer += Time.unscaledDeltaTime;
        if (timer > 2.6f)
        {
            pressToRestart.gameObject.SetActive(true);
            if (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame)
            {
                RestartScene();
            }
            foreach (Gamepad pad in Gamepad.all)
            {
                if (pad.xButton.wasPressedThisFrame || pad.yButton.wasPressedThisFrame || pad.aButton.wasPressedThisFrame)
                {
                    RestartScene();
                }
            }
        }
    }
    void RestartScene()
    {
        // Restores time before reloading, because the time scale persists across scene loads.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
