/*
 * Writes a LockpickObjective as JSON with a fixed Type tag, its name and both quantities, and
 * reads those keys back into a new instance.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;

public class LockpickObjectiveConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(LockpickObjective).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var objective = (LockpickObjective)value;
        var jsonObject = new JObject
        {
            { "Type", "LockpickObjective" },
            { "ObjectiveName", objective.ObjectiveName },
            { "TargetQuantity", objective.TargetQuantity },
            { "CurrentQuantity", objective.CurrentQuantity }
        };
        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var objectiveName = jsonObject["ObjectiveName"]?.ToString();
        var targetQuantity = jsonObject["TargetQuantity"]?.ToObject<int>() ?? 0;
        // Absent quantities read as 0 and a missing name stays null. The Type tag, objectType and
        // existingValue are not used when reading.
        var currentQuantity = jsonObject["CurrentQuantity"]?.ToObject<int>() ?? 0;
        // No other fields need restoring, since this subclass adds none to the base.
        return new LockpickObjective
        {
            ObjectiveName = objectiveName,
            TargetQuantity = targetQuantity,
            CurrentQuantity = currentQuantity
        };
    }
}
