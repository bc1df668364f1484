/*
 * Switches Unity scenes either at once by name or, through a coroutine, after a 0.2-second pause
 * followed by an asynchronous load; reloading sends the active scene's name down the asynchronous
 * path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARTADOR.Utility
{
    public class SceneLoader : MonoBehaviour
    {
        public void Load(string name)
        {
            SceneManager.LoadScene(name);
        }
        
        private IEnumerator LoadSceneAsync(string sceneName)
        {
            yield return new WaitForSeconds(0.2f);
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);

            // Yields one frame per pass until the load operation reports it is done.
            while (!operation.isDone)
            {
                yield return null;
            }
        }

        public void LoadScene(string sceneName)
        {
            StartCoroutine(LoadSceneAsync(sceneName));
        }

        public void ReloadCurrentScene()
        {
            string currentSceneName = SceneManager.GetActiveScene().name;
            LoadScene(currentSceneName);
        }
    }   
}
