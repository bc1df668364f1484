/*
 * Shows the next button only while the input field holds text, and copies each non-empty entry
 * into the player-name string variable. Listeners are added in OnEnable and removed in OnDisable,
 * so a disabled object stops reacting to typing.
 */
using Obvious.Soap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/*本段是由 GARTADORKit Tools 自动生成的代码 ↓*/
namespace GARTADOR.HUD
{
    public class CheckInputField : MonoBehaviour
    {
        [SerializeField]
        private StringVariable String_玩家名称;

        [SerializeField] private InputField InputField;
        [SerializeField] private Button NextButton;

        private void OnEnable()
        {
            InputField.onValueChanged.AddListener(OnInputFieldValueChanged);
            String_玩家名称.OnValueChanged += String_玩家名称_OnValueChanged;
        }

        private void OnDisable()
        {
            InputField.onValueChanged.RemoveListener(OnInputFieldValueChanged);
            String_玩家名称.OnValueChanged -= String_玩家名称_OnValueChanged;
        }

        private void OnInputFieldValueChanged(string callback)
        {
            // Clearing the field hides the button but leaves String_玩家名称 at its last non-empty
            // value.
            if (string.IsNullOrEmpty(callback))
            {
                NextButton.gameObject.SetActive(false);
                return;
            }

            NextButton.gameObject.SetActive(true);
            String_玩家名称.Value = callback;
        }

        private void String_玩家名称_OnValueChanged(string callback)
        {
        }
    }
}
/*本段是由 GARTADORKit Tools 自动生成的代码 ↑*/
