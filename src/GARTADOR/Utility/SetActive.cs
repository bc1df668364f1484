/*
 * Sets its own GameObject active or inactive to match the serialized flag, either in Awake or in
 * Start as m_ActiveType selects, and either at once or after m_Delay seconds through a registered
 * timer.
 */
using GARTADOR.Enum;
using UnityEngine;
using UnityTimer;

namespace GARTADOR.Utility
{
    public class SetActive : MonoBehaviour
    {
        [SerializeField] private bool m_Active;
        [SerializeField] private ActiveType m_ActiveType;
        [SerializeField] private float m_Delay = 0.1f;
        [SerializeField] private bool canDelay;

        private void Awake()
        {
            // Only the one of Awake and Start that matches m_ActiveType acts.
            if (m_ActiveType != ActiveType.Awake) return;

            if (canDelay) 
            {
                Timer.Register(m_Delay, () => gameObject.SetActive(m_Active));
                return;
            }
            
            gameObject.SetActive(m_Active);
        }

        private void Start()
        {
            if (m_ActiveType != ActiveType.Start) return;

            if (canDelay)
            {
                Timer.Register(m_Delay, () => gameObject.SetActive(m_Active));
                return;
            }
                
            gameObject.SetActive(m_Active);
        }
    }   
}
