/*
 * Writes a SolveObjective as JSON with a fixed Type tag, its name and both quantities, and reads
 * the same keys back into a new instance.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;

public class SolveObjectiveConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(SolveObjective).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var objective = (SolveObjective)value;
        var jsonObject = new JObject
        {
            { "Type", "SolveObjective" },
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
        // Missing quantities read as 0 and a missing name as null; the Type tag and existingValue
        // are not consulted.
        var targetQuantity = jsonObject["TargetQuantity"]?.ToObject<int>() ?? 0;
        var currentQuantity = jsonObject["CurrentQuantity"]?.ToObject<int>() ?? 0;
        // Restored progress is set directly, so completion does not fire on load even when
        // CurrentQuantity already meets the target.
        return new SolveObjective
        {
            ObjectiveName = objectiveName,
            TargetQuantity = targetQuantity,
            CurrentQuantity = currentQuantity
        };
    }
}
