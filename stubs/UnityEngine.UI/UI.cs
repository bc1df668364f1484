// Plain stand-in for Unity's UI package (UnityEngine.UI), written for this project.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1;
        [SerializeField] float m_Value;

        public float value
        {
            get => m_Value;
            // Clamps as Unity's Slider does, but raises no onValueChanged event, which Unity's
            // setter invokes on a change.
            set => m_Value = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        [SerializeField] string m_Text = "";

        // Setting a different text raises onValueChanged, as typing does.
        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
