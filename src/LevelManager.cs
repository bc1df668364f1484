/*
 * Loads scenes by build index, 0 to 3, and quits the application. HealthSystem calls GameOver and
 * PlayerCollision calls Victory.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public void MainMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void GamePlay()
    {
        SceneManager.LoadScene(1);
    }

    public void Victory()
    {
        SceneManager.LoadScene(2);
    }

    public void GameOver()
    {
        SceneManager.LoadScene(3);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
