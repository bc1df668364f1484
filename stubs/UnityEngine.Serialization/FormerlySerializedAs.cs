// Plain stand-in for UnityEngine.Serialization, written for this project (src only imports the namespace).
namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
