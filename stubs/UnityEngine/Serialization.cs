// Stand-in for the engine's serialization rules, used by Instantiate (field-by-field copy with
// references into the cloned hierarchy remapped) and by Resources.Load (JSON into the fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Which fields the engine saves: instance fields that are public or [SerializeField], not
    /// readonly or delegates, of a type it can save (primitives, enums, strings, engine objects,
    /// structs, arrays, List&lt;T&gt; and [Serializable] classes).
    /// </summary>
    internal static class EngineSerialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            Converters = { new AssetReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>The saved fields of the type, base class fields first.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (type == typeof(object)) return Array.Empty<FieldInfo>();
            if (_fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            FieldInfo[] result = SerializedFields(type.BaseType)
                .Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized))
                .ToArray();
            _fields[type] = result;
            return result;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) return false;
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return !t.IsGenericType;
            if (t.IsInterface || t.IsAbstract || t == typeof(object) || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>JSON members are the saved fields; properties are ignored, as the engine ignores them.</summary>
        private sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        /// <summary>An engine object inside an asset is written as the Resources path of that asset (read only).</summary>
        private sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                return Resources.Load((string)reader.Value, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Instantiate: copies a GameObject, its components (saved fields) and children, then points
    /// every saved reference to an object inside the copied tree at its copy.
    /// </summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(original, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            root._name = original._name + "(Clone)";
            root.transform.SetParentInternal(parent);
            EngineHost.RefreshTree(root);
            return root;
        }

        /// <summary>Copies the tree without life-cycle calls; the caller wakes it once the fields are in.</summary>
        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source._name);
            copy.tag = source.tag;
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            foreach (Component c in source._components)
            {
                if (c is Transform)
                {
                    map[c] = copy.transform;
                    continue;
                }
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component._gameObject = copy;
                copy._components.Add(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyTree(child._gameObject, map);
                childCopy.transform.SetParentInternal(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in EngineSerialization.SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object instance = Activator.CreateInstance(t, true);
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
