// Stand-in for UnityEngine (JsonUtility, on Newtonsoft.Json): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's field rules: public fields and [SerializeField] non-public ones (not static, readonly or [NonSerialized]),
    /// of serializable types; no properties. Dictionary types are written as JSON objects; null strings, arrays and
    /// lists as "" and []. Reading replaces collections and leaves fields missing from the text (or null in it) at
    /// their initial values.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings sSettings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, sSettings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, sSettings);

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var found = new List<MemberInfo>();
                var names = new HashSet<string>();
                foreach (var f in PrefabIO.InstanceFields(objectType))
                    if (PrefabIO.IsSerializedField(f) && PrefabIO.IsSerializableType(f.FieldType, false) && names.Add(f.Name)) found.Add(f);
                return found;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var t = ((FieldInfo)member).FieldType;
                if (t == typeof(string) || t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    p.ValueProvider = new EmptyForNull(p.ValueProvider, t);
                return p;
            }
        }

        /// <summary>As Unity writes them: a null string as "", a null array or list as [].</summary>
        class EmptyForNull : IValueProvider
        {
            readonly IValueProvider mInner;
            readonly Type mType;

            public EmptyForNull(IValueProvider inner, Type type) { mInner = inner; mType = type; }

            public void SetValue(object target, object value) => mInner.SetValue(target, value);

            public object GetValue(object target)
            {
                var v = mInner.GetValue(target);
                if (v != null) return v;
                return mType == typeof(string) ? "" : mType.IsArray ? Array.CreateInstance(mType.GetElementType(), 0) : Activator.CreateInstance(mType);
            }
        }
    }
}
