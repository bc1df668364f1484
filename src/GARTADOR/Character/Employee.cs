/*
 * Moves this object to a target's position with a DOTween sequence. The sequence starts from Awake
 * or Start, as chosen by activeType. It waits m_FirstWaitTime, moves over TimerDuration, waits
 * m_SecondWaitTime, then repeats m_Loops times.
 */
using Obvious.Soap;
using UnityEngine;
using DG.Tweening;
using System;

namespace GARTADOR.Character
{
    public class Employee : MonoBehaviour
    {
        [SerializeField] private Transform targetTransform; // 目标物体的位置
        [SerializeField] private Enum.ActiveType activeType = Enum.ActiveType.Awake;
        [SerializeField] private float TimerDuration = 0.5f;
        [SerializeField] private Ease Ease = Ease.Linear;
        /// <summary>
        /// -1 makes DOTween repeat forever, and LoopType.Restart sends the object back to its
        /// starting position at each loop.
        /// </summary>
        [SerializeField] private int m_Loops = -1;

        [SerializeField] private float m_FirstWaitTime = 0f;
        [SerializeField] private float m_SecondWaitTime = 0f;

        private void Awake()
        {
            if (activeType == Enum.ActiveType.Awake)
            {
                Move();
            }
        }

        private void Start()
        {
            if (activeType == Enum.ActiveType.Start)
            {
                Move();
            }
        }

        private void Move()
        {
            if (targetTransform == null)
            {
                Debug.LogError("Target transform is not assigned.");
                return;
            }

            // The target's position is read once, when the sequence is built, so later moves of
            // targetTransform are not followed.
            DOTween.Sequence()
                .AppendInterval(m_FirstWaitTime)
                .Append(transform.DOMove(targetTransform.position, TimerDuration))
                .AppendInterval(m_SecondWaitTime)
                .SetLoops(m_Loops, LoopType.Restart)
                .SetEase(Ease)
                .Play();
        }
    }
}
