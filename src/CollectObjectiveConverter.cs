/*
 * Saves and loads a CollectObjective as a flat JSON object. WriteJson writes a fixed Type tag, the
 * name, both quantities, the item kind as its enum name and the item name. ReadJson builds a new
 * instance from those keys and ignores Type and any existing value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

public class CollectObjectiveConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(CollectObjective).IsAssignableFrom(objectType);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var collectObj = (CollectObjective)value;
        var jsonObject = new JObject
        {
            { "Type", "CollectObjective" },
            { "ObjectiveName", collectObj.ObjectiveName },
            { "TargetQuantity", collectObj.TargetQuantity },
            { "CurrentQuantity", collectObj.CurrentQuantity },
            { "itemType", collectObj.itemType.ToString() },
            { "itemName", collectObj.itemName }
        };
        jsonObject.WriteTo(writer);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JObject jsonObject = JObject.Load(reader);

        var objectiveName = jsonObject["ObjectiveName"]?.ToString();
        var targetQuantity = jsonObject["TargetQuantity"]?.ToObject<int>() ?? 0;
        var currentQuantity = jsonObject["CurrentQuantity"]?.ToObject<int>() ?? 0;
        // A missing or unparsable itemType falls back to CollectChests; Enum.TryParse also accepts
        // a numeric string.
        ObjectiveTemplate.ObjectiveTarget itemType = Enum.TryParse(jsonObject["itemType"]?.ToString(), out ObjectiveTemplate.ObjectiveTarget it) ? it : ObjectiveTemplate.ObjectiveTarget.CollectChests;
        // itemName is read as saved rather than rebuilt from itemType, and it stays null when the
        // key is absent.
        var itemName = jsonObject["itemName"]?.ToString();

        return new CollectObjective
        {
            ObjectiveName = objectiveName,
            TargetQuantity = targetQuantity,
            CurrentQuantity = currentQuantity,
            itemType = itemType,
            itemName = itemName
        };
    }
}
