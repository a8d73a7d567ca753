// Stand-in for the Unity engine's JsonUtility (UnityEngine): Unity's field rules on top of Newtonsoft.Json, with serialization callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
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
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
        });

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                serializer.Serialize(writer, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                return serializer.Deserialize(reader, type);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json) || objectToOverwrite == null)
            {
                return;
            }
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                serializer.Populate(reader, objectToOverwrite);
            }
        }

        internal static void Populate(JObject json, object target)
        {
            using (JsonReader reader = json.CreateReader())
            {
                serializer.Populate(reader, target);
            }
        }

        // Fields per Unity's rules, callbacks for ISerializationCallbackReceiver, UnityEngine.Object references by path or instance id.
        sealed class UnityContractResolver : DefaultContractResolver
        {
            static readonly ObjectRefConverter objectRef = new ObjectRefConverter();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => SerializedFields.Of(objectType)
                .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                p.Converter = null;
                Type t = ((FieldInfo)member).FieldType;
                Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    p.Converter = objectRef;
                }
                else if (item != null && typeof(Object).IsAssignableFrom(item))
                {
                    p.ItemConverter = objectRef;
                }
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract c = base.CreateContract(objectType);
                if (c.Converter != null && !(c.Converter is ObjectRefConverter))
                {
                    c.Converter = null;
                }
                return c;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.MemberSerialization = MemberSerialization.Fields;
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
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

        // Writes a UnityEngine.Object reference as {"instanceID": n}; reads that, or a resource path string (data assets).
        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.String)
                {
                    return Resources.Load((string)token, objectType);
                }
                if (token is JObject jo && jo["instanceID"] != null)
                {
                    int id = (int)jo["instanceID"];
                    return id == 0 ? null : Object.FindAll(objectType, true).FirstOrDefault(x => x.GetInstanceID() == id);
                }
                return null;
            }
        }
    }
}
