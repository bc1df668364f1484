// Plain stand-in for Visual Scripting's extension helpers (Unity.VisualScripting), written for this project.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        // True for null and for a destroyed UnityEngine.Object.
        public static bool IsUnityNull(this object obj)
        {
            return obj == null || obj is Object o && o == null;
        }
    }

    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.AddComponent<T>();
        }
    }
}
