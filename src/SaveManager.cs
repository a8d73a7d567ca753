/*
 * Converts the player's objective list to and from JSON text. The Objective converters decide each
 * entry's layout and which class is rebuilt on load.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class SaveManager
{    
    public string SerializeObjectives(List<Objective> objectives)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            Formatting = Formatting.Indented // optional for pretty printing
        };
        try
        {
            string json = JsonConvert.SerializeObject(objectives, settings);
            return json;
        }
        catch (JsonSerializationException e)
        {
            Debug.LogError("Serialization error at path: " + e.Path + " - " + e.Message);
        }
        // Only JsonSerializationException is caught and logged, which gives an empty string; other
        // exceptions propagate.
        return "";
    }

    public List<Objective> DeserializeObjectives(string json)
    {
        // Entries are read through ObjectiveConverter, which requires a Type key that resolves to
        // an Objective class.
        List<Objective> objectives = JsonConvert.DeserializeObject<List<Objective>>(json);
        return objectives;
    }
}
