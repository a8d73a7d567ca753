// Stand-in for the Unity engine's JsonUtility (UnityEngine): Unity's field rules on top of Newtonsoft.Json, with serialization callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        });

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return "";
            }
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            var writer = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 };
            // Here any value goes straight to Newtonsoft, so a top-level array, list or primitive
            // is written as a plain JSON array or value. The engine supports only objects at the
            // top level.
            serializer.Serialize(writer, obj);
            writer.Flush();
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            // Malformed text raises Newtonsoft's JsonReaderException here, not the
            // ArgumentException the engine throws for a JSON parse error.
            return string.IsNullOrWhiteSpace(json) ? null : serializer.Deserialize(new JsonTextReader(new StringReader(json)), type);
        }

        internal static void Populate(JObject json, object target) => serializer.Populate(json.CreateReader(), target);

        // Serialized fields only (see SerializedFields), no [JsonConverter]s, callbacks of ISerializationCallbackReceiver at every level.
        sealed class UnityContractResolver : DefaultContractResolver
        {
            static readonly ObjectRefConverter objectRef = new ObjectRefConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => SerializedFields.Of(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                Type t = ((FieldInfo)member).FieldType;
                Type item = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
                p.PropertyName = member.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.Converter = typeof(Object).IsAssignableFrom(t) ? objectRef : null;
                p.ItemConverter = item != null && typeof(Object).IsAssignableFrom(item) ? objectRef : null;
                if (t == typeof(string) || item != null)
                {
                    p.ValueProvider = new EmptyForNull(p.ValueProvider, t);
                }
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract c = base.CreateContract(objectType);
                c.Converter = null;
                return c;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType)
                {
                    c.DefaultCreator = () => SerializedFields.Create(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }

        // Like the engine, writes a null string as "" and a null list or array as [].
        sealed class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            internal EmptyForNull(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target) => inner.GetValue(target)
                ?? (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
        }

        // A UnityEngine.Object reference is written as {"instanceID": n}; read back from that, or from a resource path string (data assets).
        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) => new JObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 }.WriteTo(writer);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                JToken token = JToken.Load(reader);
                int id = token is JObject jo ? (int?)jo["instanceID"] ?? 0 : 0;
                return token.Type == JTokenType.String ? Resources.Load((string)token, objectType)
                    : id == 0 ? null : Object.FindAll(objectType, true).FirstOrDefault(x => x.GetInstanceID() == id);
            }
        }
    }
}
