/*
 * Raises the game-start event when its button is clicked, then hides its own GameObject.
 */
namespace GARTADOR.HUD
{
    using Obvious.Soap;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>  
    /// 说明：开始界面的关闭按钮  
    /// </summary>
    public class StartCloseButton : MonoBehaviour
    {
        [SerializeField] private ScriptableEventNoParam m_ScriptableEventNoParamOnGameStart;
        [SerializeField] private Button m_Button;

        private void OnEnable()
        {
            m_Button.onClick.AddListener(OnButtonClicked);
        }

        private void OnDisable()
        {
            m_Button.onClick.RemoveListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            m_ScriptableEventNoParamOnGameStart.Raise();
            // Deactivating the object also runs OnDisable, which removes the click listener until
            // the object is enabled again, for example through SetCloseButtonActive(true).
            SetCloseButtonActive(false);
        }

        /// <summary>
        /// 设置出现和隐藏
        /// </summary>
        /// <param name="active"></param>
        public void SetCloseButtonActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
