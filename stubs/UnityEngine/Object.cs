// Plain stand-in for UnityEngine's Object (with Instantiate cloning) and ScriptableObject, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool dead;
        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool Null(Object o) => (object)o == null || o.dead;
        public static implicit operator bool(Object o) => !Null(o);
        public static bool operator ==(Object a, Object b) => Null(a) ? Null(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && Null(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, (position, rotation));

        // Copies the whole hierarchy, points every reference into it at the copy, then wakes the copy.
        static Object Clone(Object original, Transform parent, (Vector3 p, Quaternion r)? place)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, map[original] = copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            EngineHost.hold++;
            Transform t = CopyTree(src, map).transform;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            t.name = src.name + "(Clone)";
            t.SetParent(parent, false);
            t.position = place?.p ?? (parent ? t.position : src.transform.position);
            t.rotation = place?.r ?? (parent ? t.rotation : src.transform.rotation);
            if (--EngineHost.hold == 0 && t.gameObject.activeInHierarchy)
            {
                EngineHost.Activate(t.gameObject);
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (Component c in s.comps.Skip(1))
            {
                g.Attach((Component)(map[c] = Activator.CreateInstance(c.GetType(), true)));
            }
            foreach (Transform child in s.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Assembly, bool> scriptAsm = new Dictionary<Assembly, bool>();

        // Public or [SerializeField], not static, readonly or [NonSerialized], of a storable type; in the
        // stand-ins also auto-properties with a public setter.
        static FieldInfo[] Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out var fs))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Storable(f.FieldType)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || StubProperty(f))));
                }
                fieldCache[type] = fs = list.ToArray();
            }
            return fs;
        }

        static bool StubProperty(FieldInfo f) => f.DeclaringType.Assembly == typeof(Object).Assembly && f.Name.EndsWith(">k__BackingField")
            && f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1))?.SetMethod?.IsPublic == true;

        /// <summary>
        /// Any value type counts here, and a list or array of lists or arrays is accepted; Unity
        /// serializes a custom struct only when it is [Serializable] and does not serialize nested
        /// collections such as List&lt;List&lt;int&gt;&gt;.
        /// </summary>
        static bool Storable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
            || (t.IsArray ? t.GetArrayRank() == 1 && Storable(t.GetElementType())
            : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0])
            : t.IsClass && !t.IsAbstract && t.BaseType != typeof(MulticastDelegate) && t.IsDefined(typeof(SerializableAttribute), false) && ScriptType(t.Assembly));

        // The stand-ins, or code built on them (not the framework or other packages).
        static bool ScriptType(Assembly a)
        {
            string me = typeof(Object).Assembly.GetName().Name;
            if (!scriptAsm.TryGetValue(a, out bool ok))
            {
                scriptAsm[a] = ok = a.GetName().Name == me || a.GetReferencedAssemblies().Any(n => n.Name == me);
            }
            return ok;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        // Lists, arrays and [Serializable] classes are copied deeply; references into the hierarchy point at the copy.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null:
                case string _:
                // A struct comes back as the same value, so an object reference held in one of its
                // fields still points at the original and not at the copy; Unity's Instantiate
                // remaps references inside serialized structs too.
                case ValueType _:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out var n) ? n : o;
                case UnityEventBase e:
                    return e.CloneWith(x => x != null && map.TryGetValue(x, out var m) ? m : x);
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++)
                    {
                        arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l)
                    {
                        list.Add(CopyValue(x, map));
                    }
                    return list;
            }
            object c = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(v.GetType(), true) : RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, c, map);
            return c;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments; in Unity each keeps them in public fields (header,
    /// tooltip, height, min and max) for the Inspector to read.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
}
