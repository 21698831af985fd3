// Small working replacement for the FastDeepCloner package (not served here):
// a reflection deep clone over the properties that have a getter and a setter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FastDeepCloner
{
    /// <summary>
    /// The FastDeepCloner package's FieldType also has FieldInfo and Both; this stub declares only
    /// PropertyInfo.
    /// </summary>
    public enum FieldType
    {
        PropertyInfo,
    }

    /// <summary>The property's value is copied by reference, not cloned.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class NoneCloneable : Attribute { }

    /// <summary>The property is left at its default in the clone.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class FastDeepClonerIgnore : Attribute { }

    public static class DeepCloner
    {
        /// <summary>
        /// fieldType is ignored here, so only properties are ever copied; the package uses this
        /// argument to choose properties, fields or both.
        /// </summary>
        public static T Clone<T>(T objectToBeCloned, FieldType fieldType = FieldType.PropertyInfo)
        {
            return (T)CloneObject(objectToBeCloned, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object CloneObject(object source, Dictionary<object, object> clones)
        {
            if (source == null) return null;
            var type = source.GetType();
            if (type.IsValueType || source is string || source is Type || source is Delegate) return source;
            if (clones.TryGetValue(source, out var done)) return done;

            if (source is Array array)
            {
                var arrayClone = (Array)array.Clone();
                clones[source] = arrayClone;
                for (int i = 0; i < array.Length; i++)
                    arrayClone.SetValue(CloneObject(array.GetValue(i), clones), i);
                return arrayClone;
            }

            var clone = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            clones[source] = clone;

            if (source is IDictionary dictionary && clone is IDictionary dictionaryClone)
            {
                dictionaryClone.Clear();
                foreach (DictionaryEntry entry in dictionary)
                    dictionaryClone[CloneObject(entry.Key, clones)] = CloneObject(entry.Value, clones);
                return clone;
            }
            if (source is IList list && clone is IList listClone)
            {
                listClone.Clear();
                foreach (var item in list)
                    listClone.Add(CloneObject(item, clones));
                return clone;
            }

            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!property.CanRead || property.GetIndexParameters().Length > 0) continue;
                    var setter = property.GetSetMethod(true) ?? type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetSetMethod(true);
                    if (setter == null || property.IsDefined(typeof(FastDeepClonerIgnore), true)) continue;
                    var value = property.GetValue(source);
                    setter.Invoke(clone, new[] { property.IsDefined(typeof(NoneCloneable), true) ? value : CloneObject(value, clones) });
                }
            }
            return clone;
        }
    }
}
