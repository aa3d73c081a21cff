// Stand-in for Unity's serializer as Instantiate uses it (UnityEngine): copies the public and
// [SerializeField] fields of a component. Lists, arrays and [Serializable] classes become new copies,
// references to objects inside the copied hierarchy point at the copy's own. No assets on disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Fields
    {
        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Clone(f.GetValue(from), map, 0));
                }
            }
        }

        static object Clone(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Clone(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Clone(item, map, depth + 1));
                return list;
            }
            if (type.IsSerializable)
            {
                object copy = Activator.CreateInstance(type, true);
                Copy(value, copy, map);
                return copy;
            }
            // A field holding an instance of a class without [Serializable] still points at the
            // same object in the copy here, unlike Unity, which does not serialize such fields, so
            // its clone keeps the value its own constructor sets.
            return value;
        }
    }
}
