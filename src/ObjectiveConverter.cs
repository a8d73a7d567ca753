/*
 * Converts objectives through a Type key. WriteJson stores the assembly-qualified class name ahead
 * of the members, and ReadJson resolves that name to choose the class to build. Both directions
 * use memberSerializer, whose resolver strips only this converter from contracts, so a subclass's
 * own converter still applies.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;

public class ObjectiveConverter : JsonConverter
{
    /// <summary>
    /// Reads and writes an objective's own members without this converter, which the Objective
    /// attribute would otherwise pick again for a subclass that has no converter of its own.
    /// </summary>
    static readonly JsonSerializer memberSerializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new MemberContractResolver() });

    class MemberContractResolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            JsonContract contract = base.CreateContract(objectType);
            if (contract.Converter is ObjectiveConverter)
            {
                contract.Converter = null;
            }
            return contract;
        }
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(Objective).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var objective = value as Objective;
        var jsonObject = new JObject
        {
            { "Type", objective.GetType().AssemblyQualifiedName }
        };
        jsonObject.Merge(JObject.FromObject(objective, memberSerializer));
        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var typeName = jsonObject["Type"]?.ToString();
        // Reading stops with JsonSerializationException, and no object is made, when the Type key
        // is missing or its name does not resolve to an Objective subtype.
        if (typeName == null) throw new JsonSerializationException("Type discriminator is missing.");

        // The assembly-qualified name written above resolves here; a short name is looked up only
        // in the calling assembly and the core library.
        Type type = Type.GetType(typeName);
        if (type == null || !typeof(Objective).IsAssignableFrom(type)) throw new JsonSerializationException("Unknown type: " + typeName);

        return jsonObject.ToObject(type, memberSerializer);
    }
}
