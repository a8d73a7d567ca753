/*
 * Scene singleton that gives the player objectives. On Start it adds three if none are active,
 * each picked at random from templates that fit the player's level and whose name is not already
 * active. CreateObjectiveFromTemplate builds the class that matches the template's target type,
 * fills it from the template and hands it to the player character.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a later manager replaces an earlier one.
    /// </summary>
    public static ObjectiveManager Instance;

    [SerializeField] private List<ObjectiveTemplate> availableTemplates;

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (GameStatus.playerCharacter.activeObjectives.Count == 0)
        {
            Debug.Log("ObjectiveManager :: No objective active, generating 3 new objectives");
            // These are three separate picks. Each one skips names already in activeObjectives at
            // the time of its call.
            GenerateObjectivesBasedOnPlayerLevel();
            GenerateObjectivesBasedOnPlayerLevel();
            GenerateObjectivesBasedOnPlayerLevel();
        }
        Debug.Log("ObjectiveManager :: ##### ACTIVE OBJECTIVES #####");
        foreach (Objective o in GameStatus.playerCharacter.activeObjectives)
        {
            o.DebugProgress();
        }       
    }

    public void CreateObjectiveFromTemplate(ObjectiveTemplate template)
    {
        Objective newObjective;
        // Both kill types share KillObjective and both collect types share CollectObjective. The
        // class tells the kinds apart through the TargetType it copies in InitializeFromTemplate.
        switch (template.TargetType)
        {
            case ObjectiveTemplate.ObjectiveTarget.KillSkeletons:
            case ObjectiveTemplate.ObjectiveTarget.KillGhosts:
                newObjective = new KillObjective();
                break;
            case ObjectiveTemplate.ObjectiveTarget.CollectChests:
            case ObjectiveTemplate.ObjectiveTarget.CollectGold:
                newObjective = new CollectObjective();
                break;
            case ObjectiveTemplate.ObjectiveTarget.SolvePuzzle:
                newObjective = new SolveObjective();
                break;
            case ObjectiveTemplate.ObjectiveTarget.PickLocks:
                newObjective = new LockpickObjective();
                break;
            default:
                // A target type with no case here logs an error and adds nothing.
                Debug.LogError("Unsupported objective type.");
                return;
        }
        newObjective.InitializeFromTemplate(template);
        GameStatus.playerCharacter.AddObjective(newObjective);
        Debug.Log("ObjectiveManager :: CreateObjectiveFromTemplate :: Objective added");
    }

    public void GenerateObjectivesBasedOnPlayerLevel()
    {
        int playerLevel = GameStatus.playerCharacter.Level;
        // Level bounds are inclusive at both ends: at level 4, a template with minLevel 2 and
        // maxLevel 4 qualifies. Level is the raw stored value, one below the level the exp bar
        // shows.
        List<ObjectiveTemplate> validTemplates = availableTemplates.FindAll(t => t.minLevel <= playerLevel && t.maxLevel >= playerLevel)
                                                .FindAll(t => !GameStatus.playerCharacter.activeObjectives.Exists(o => o.ObjectiveName == t.ObjectiveName));

        // Random.Range with ints excludes the upper bound, so any valid index can be picked; with
        // no valid template left, no objective is added.
        if (validTemplates.Count == 0)
        {
            return;
        }
        ObjectiveTemplate template = validTemplates[Random.Range(0, validTemplates.Count)];
        CreateObjectiveFromTemplate(template);         
    }
}
