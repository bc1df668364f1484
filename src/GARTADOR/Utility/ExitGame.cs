/*
 * Gives a method that asks Unity to quit the application.
 */
using UnityEngine;

namespace GARTADOR.Utility
{
    public class ExitGame : MonoBehaviour
    {
        public void Quit()
        {
            Application.Quit();
        }
    }   
}
