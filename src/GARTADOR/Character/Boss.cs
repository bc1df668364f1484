/*
 * Sets the assigned boss-turned flag true or false and prints a log line, so any listener on that
 * variable reacts.
 */
using Obvious.Soap;
using UnityEngine;

/*本段是由 GARTADORKit Tools 自动生成的代码 ↓*/
namespace GARTADOR.Character
{
    public class Boss : MonoBehaviour
    {
        [Header("Var")]
        [SerializeField]
        private BoolVariable Bool_老板回头;

        public void DoBossAlert()
        {
            Bool_老板回头.Value = true;
            print("老板回头!!!");
        }

        public void ResetBossLater()
        {
            Bool_老板回头.Value = false;
            print("Reset 老板回头!!!");
        }
    }
}
/*本段是由 GARTADORKit Tools 自动生成的代码 ↑*/
