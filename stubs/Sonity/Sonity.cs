// Plain stand-in for the Sonity sound package, written for this project (keeps what it plays, no audio).
using System.Collections.Generic;
using UnityEngine;

namespace Sonity
{
    public class SoundEvent : ScriptableObject
    {
    }

    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance { get; private set; }
        public List<SoundEvent> LastPlayed = new List<SoundEvent>();

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void Play(SoundEvent soundEvent, Transform owner)
        {
            LastPlayed.Add(soundEvent);
        }
    }
}
