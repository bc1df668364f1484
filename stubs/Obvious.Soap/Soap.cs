// Plain stand-in for the Soap package's variables and events (Obvious.Soap), written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obvious.Soap
{
    public abstract class ScriptableVariable<T> : ScriptableObject
    {
        [SerializeField] T _value;
        public event Action<T> OnValueChanged;

        // Setting a different value raises OnValueChanged.
        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                _value = value;
                OnValueChanged?.Invoke(value);
            }
        }
    }

    public class BoolVariable : ScriptableVariable<bool>
    {
    }

    public class FloatVariable : ScriptableVariable<float>
    {
    }

    public class IntVariable : ScriptableVariable<int>
    {
    }

    public class StringVariable : ScriptableVariable<string>
    {
    }

    public class ScriptableEventNoParam : ScriptableObject
    {
        public event Action OnRaised;

        public void Raise()
        {
            OnRaised?.Invoke();
        }
    }
}
