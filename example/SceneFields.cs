/*
 * Reads and writes instance fields of any visibility by reflection, climbing base classes to find
 * them; Set takes alternating name, value pairs and returns its target.
 */
using System;
using System.Reflection;

// Sets and reads serialized fields by name, as a scene file and the inspector do.
public static class SceneFields
{
    public static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo f = Field(target.GetType(), (string)fields[i]);
            // Primitive fields get the value converted, so an int 3 fills a float field as 3f.
            f.SetValue(target, f.FieldType.IsPrimitive ? Convert.ChangeType(fields[i + 1], f.FieldType) : fields[i + 1]);
        }
        return target;
    }

    public static object Get(object target, string field)
    {
        return Field(target.GetType(), field).GetValue(target);
    }

    static FieldInfo Field(Type type, string name)
    {
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);
    }
}
