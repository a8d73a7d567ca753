/*
 * Shows the player's active objectives, one template copy per objective, with progress text and a
 * completion sprite. Awake stores the component in a static field. The first Update builds the
 * list through PopulateUIWithObjectives, which destroys earlier entries and makes new ones.
 * updateUi rewrites the text of entries already built, found by the key "obj_" plus the objective
 * name.
 */
using System.Collections.Generic;
using ElriTro.Utils;
using TMPro;
using UnityEngine;

public class PlayerObjectivesUI : MonoBehaviour
{
    private Dictionary<string, int> enemyTypeCounts = new Dictionary<string, int>();
    private Dictionary<string, int> startingEnemyTypeCounts = new Dictionary<string, int>();
    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last; other code can reach the rebuild
    /// and refresh methods through it.
    /// </summary>
    public static PlayerObjectivesUI instance;
    [SerializeField]
    Map map;

    [SerializeField]
    private GameObject objectiveList;

    [SerializeField]
    private GameObject objectiveTemplate;

    private Dictionary<string, GameObject> uiElements = new Dictionary<string, GameObject>();
    private bool isListPopulated = false;

    void Awake(){
        instance = this;
    }

    private void OnEnable()
    {
        // Before the first Update no entries exist, so this does nothing then; on later re-enables
        // it refreshes the entries already built.
        updateUi();
    }
    void Update()
    {
        if(!isListPopulated){
            PopulateObjectiveList();
            isListPopulated = true;
        }
    }

    private void PopulateObjectiveList(){
        Debug.Log ("PlayerObjectivesUI :: PopulateObjectiveList");
        PopulateUIWithObjectives();
    }

    private void cleanUI(){
        foreach(KeyValuePair<string, GameObject> entry in uiElements){
            Destroy(entry.Value);
        }

        uiElements.Clear();
    }

    public void PopulateUIWithObjectives(){
        // Clearing first means repeated calls rebuild the list instead of adding duplicates.
        cleanUI();
        foreach (var entry in GameStatus.playerCharacter.activeObjectives)
        {
            GameObject objectiveUI = Instantiate(objectiveTemplate, objectiveList.transform);
            objectiveUI.SetActive(true);

            objectiveUI.GetComponentInChildren<TMP_Text>().text = entry.getProgressText();

            // An objective at or above its target switches on the child "SPR_Item_Active"; nothing
            // here switches it off.
            if (entry.CurrentQuantity >= entry.TargetQuantity)
            {
                Transform childTransform = objectiveUI.transform;
                if (childTransform != null)
                {
                    childTransform.FindChildRecursive("SPR_Item_Active").gameObject.SetActive(true);
                }
            }

            // The indexer overwrites on a repeated objective name, so only the later object stays
            // tracked while both stay on screen.
            uiElements["obj_" + entry.ObjectiveName] = objectiveUI;
        }
    }


    public void updateUi(){
        Debug.Log ("PlayerObjectivesUI :: updateUi : " + GameStatus.playerCharacter.activeObjectives.Count + " objectives");
        foreach (var objective in GameStatus.playerCharacter.activeObjectives)
        {
            // Objectives added since the last rebuild have no entry and are skipped until
            // PopulateUIWithObjectives runs again.
            if (uiElements.ContainsKey("obj_" + objective.ObjectiveName))
            {
                TMP_Text textMesh = uiElements["obj_" + objective.ObjectiveName].GetComponentInChildren<TMP_Text>();
                if (textMesh != null)
                {
                    textMesh.text = objective.getProgressText();
                }

                if (objective.CurrentQuantity >= objective.TargetQuantity)
                {
                    Transform childTransform = uiElements["obj_" + objective.ObjectiveName].transform;
                    if (childTransform != null)
                    {
                        childTransform.FindChildRecursive("SPR_Item_Active").gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
