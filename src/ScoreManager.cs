/*
 * Keeps the running score, starting at zero, and updates the text after every change; a negative
 * amount lowers the score.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    [SerializeField, Required]
    private TMP_Text scoreText;
    [SerializeField, ReadOnly]
    private int currentScore;

    public int CurrentScore => currentScore;

    private void Awake()
    {
        currentScore = 0;
        scoreText.text = currentScore.ToString();
    }

    public void RaiseScore(int scoreToAdd)
    {
        currentScore += scoreToAdd;
        scoreText.text = currentScore.ToString();
    }
}
