using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

public class ObjectiveConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(Objective).IsAssignableFrom(objectType);
    }

    /// <summary>
    /// Writes a "Type" property first, then merges the object's own serialized properties into the
    /// same JSON object.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var objective = value as Objective;
        var jsonObject = new JObject
        {
            { "Type", objective.GetType().AssemblyQualifiedName }
        };
        jsonObject.Merge(JObject.FromObject(objective, serializer));
        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var typeName = jsonObject["Type"]?.ToString();
        if (typeName == null) throw new JsonSerializationException("Type discriminator is missing.");

        // Type.GetType resolves the assembly-qualified name written by WriteJson; the short names
        // written by the subclass converters will not resolve here.
        Type type = Type.GetType(typeName);
        // Only Objective subtypes are accepted, so the saved type name cannot create an arbitrary
        // class.
        if (type == null || !typeof(Objective).IsAssignableFrom(type)) throw new JsonSerializationException("Unknown type: " + typeName);

        return jsonObject.ToObject(type, serializer);
    }
}
