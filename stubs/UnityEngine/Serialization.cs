// Stand-in for the engine's serialization rules, used by Instantiate (field-by-field copy with
// references into the cloned hierarchy remapped) and by Resources.Load (JSON into the fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Which fields the engine saves: instance fields that are public or [SerializeField], not
    /// [NonSerialized], readonly, const or delegates, of a type it can save (primitives, enums,
    /// strings, engine objects, structs, arrays, List&lt;T&gt; and [Serializable] classes).
    /// </summary>
    internal static class EngineSerialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            Converters = { new StringEnumConverter(), new AssetReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (_fields)
            {
                if (_fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f)) list.Add(f);
                    }
                }
                FieldInfo[] result = list.ToArray();
                _fields[type] = result;
                return result;
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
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

        /// <summary>An engine object inside an asset is written as the Resources path of that asset.</summary>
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
                writer.WriteValue(value == null ? null : ((Object)value).name);
            }
        }
    }

    /// <summary>
    /// Instantiate: copies a GameObject, its components (saved fields) and children, then points
    /// every saved reference to an object inside the copied tree at its copy.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent);
                case Component c:
                {
                    var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                    CloneGameObject(c.gameObject, parent, map);
                    return (Object)map[c];
                }
                case ScriptableObject so:
                {
                    ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
                    CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                    copy.name = so.name + "(Clone)";
                    return copy;
                }
                default:
                    throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported by the stand-in.");
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            return CloneGameObject(original, parent, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var created = new List<GameObject>();
            GameObject root = CopyTree(original, map, created);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            root._rawName = original._rawName + "(Clone)";
            root.transform.SetParentInternal(parent);
            foreach (GameObject go in created) EngineHost.Register(go);
            EngineHost.RefreshTree(root);
            return root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<GameObject> created)
        {
            var copy = new GameObject(source._rawName, false);
            copy.tag = source.tag;
            copy._activeSelf = source._activeSelf;
            created.Add(copy);
            map[source] = copy;
            foreach (Component c in source._components)
            {
                if (c._isDestroyed) continue;
                if (c is Transform)
                {
                    map[c] = copy.transform;
                    continue;
                }
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddClonedComponent(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyTree(child._gameObject, map, created);
                childCopy.transform.SetParentInternal(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in EngineSerialization.SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (depth >= MaxDepth) return null;
            object instance;
            try
            {
                instance = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                instance = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
