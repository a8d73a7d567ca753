/*
 * Turns a KillObjective into a flat JSON object and back. WriteJson tags it with a fixed Type
 * string and writes the name, both quantities, the enemy kind as its enum name and the enemy name.
 * ReadJson reads those keys into a new instance and ignores the Type tag and any existing value.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;

public class KillObjectiveConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(KillObjective).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var objective = (KillObjective)value;
        var jsonObject = new JObject
        {
            { "Type", "KillObjective" },
            { "ObjectiveName", objective.ObjectiveName },
            { "TargetQuantity", objective.TargetQuantity },
            { "CurrentQuantity", objective.CurrentQuantity },
            { "enemyType", objective.enemyType.ToString() },
            { "enemyName", objective.enemyName }
        };
        jsonObject.WriteTo(writer);
    }

    /// <summary>
    /// Missing quantities become zero.
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var objectiveName = jsonObject["ObjectiveName"]?.ToString();
        var targetQuantity = jsonObject["TargetQuantity"]?.ToObject<int>() ?? 0;
        var currentQuantity = jsonObject["CurrentQuantity"]?.ToObject<int>() ?? 0;
        // A missing or unparsable enemyType falls back to KillGhosts; a numeric string also
        // parses.
        ObjectiveTemplate.ObjectiveTarget enemyType = Enum.TryParse(jsonObject["enemyType"]?.ToString(), out ObjectiveTemplate.ObjectiveTarget et) ? et : ObjectiveTemplate.ObjectiveTarget.KillGhosts;
        // enemyName is loaded as stored rather than rebuilt from enemyType, and after loading it
        // alone decides which deaths count.
        var enemyName = jsonObject["enemyName"]?.ToString();
        return new KillObjective
        {
            ObjectiveName = objectiveName,
            TargetQuantity = targetQuantity,
            CurrentQuantity = currentQuantity,
            enemyType = enemyType,
            enemyName = enemyName
        };
    }
}
