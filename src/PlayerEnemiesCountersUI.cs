/*
 * Tracks how many enemies of each type remain and shows one counter per type as "type
 * (killed/start)". On the first Update it finds every Enemy in the scene and tallies each type
 * into two dictionaries, one for remaining counts and one for starting counts. It then makes one
 * copy of the template under the list for each type. While enabled it listens to
 * Enemy.OnEnemyDied; each death lowers the remaining count and rewrites that type's text, and when
 * a type reaches zero its count and its counter object are removed.
 */
using System.Collections.Generic;
using ElriTro.Utils;
using TMPro;
using UnityEngine;

public class PlayerEnemiesCountersUI : MonoBehaviour
{
    /// <summary>
    /// Remaining enemies per type; HandleEnemyDeath lowers these and removes a key when it reaches
    /// zero.
    /// </summary>
    private Dictionary<string, int> enemyTypeCounts = new Dictionary<string, int>();
    /// <summary>
    /// Enemies per type at population time; never lowered, so it stays the denominator of every
    /// counter text.
    /// </summary>
    private Dictionary<string, int> startingEnemyTypeCounts = new Dictionary<string, int>();

    [SerializeField]
    Map map;

    [SerializeField]
    private GameObject counterList;

    [SerializeField]
    private GameObject counterTemplate;

    /// <summary>
    /// One counter object per enemy type, keyed the same way as enemyTypeCounts.
    /// </summary>
    private Dictionary<string, GameObject> uiElements = new Dictionary<string, GameObject>();
    private bool isListPopulated = false;
    /// <summary>
    /// The flag makes population run once, on the first frame this component updates.
    /// </summary>
    void Update()
    {
        if(!isListPopulated){
            PopulateCounterList();
            isListPopulated = true;
        }
    }

    private void OnEnable()
    {
        Debug.Log("PlayerEnemiesCountersUI :: Attached !");
        Enemy.OnEnemyDied += HandleEnemyDeath;
    }

    private void OnDisable()
    {
        Debug.Log("PlayerEnemiesCountersUI :: Detached !");
        Enemy.OnEnemyDied -= HandleEnemyDeath;
    }

    private void PopulateCounterList(){
        Debug.Log ("PlayerEnemiesCountersUI :: PopulateCounterList");

        Enemy[] allEnemies = FindObjectsByType<Enemy>(FindObjectsSortMode.None);
        Debug.Log ("PlayerEnemiesCountersUI :: Found " + allEnemies.Length + " enemies");
        foreach (var enemy in allEnemies)
        {
            string type = enemy.enemyType;
            // For example, three enemies of type "X" leave both dictionaries holding 3 for "X".
            if (enemyTypeCounts.ContainsKey(type)) {
                enemyTypeCounts[type]++;
                startingEnemyTypeCounts[type]++;
            } else {
                enemyTypeCounts[type] = 1;
                startingEnemyTypeCounts[type] = 1;
            }
        }

        PopulateUIWithEnemyCounts();
    }

    private void cleanUI(){
        foreach(KeyValuePair<string, GameObject> entry in uiElements){
            Destroy(entry.Value);
        }

        uiElements.Clear();
    }

    private void PopulateUIWithEnemyCounts(){
        foreach (var entry in enemyTypeCounts)
        {
            string type = entry.Key;
            int remainingCount = entry.Value;
            // The killed count is start minus remaining: with start 3 and remaining 1, the text
            // becomes "X (2/3)".
            int startCount = startingEnemyTypeCounts[type];

            GameObject counterUI = Instantiate(counterTemplate, counterList.transform);
            counterUI.SetActive(true);

            TMP_Text textMesh = counterUI.GetComponentInChildren<TMP_Text>();
            if (textMesh != null)
            {
                textMesh.text = $"{type} ({(startCount - remainingCount)}/{startCount})";
            }
            uiElements.Add(entry.Key, counterUI);
        }
    }

    public void HandleEnemyDeath(string enemyType){
        Debug.Log ("PlayerEnemiesCountersUI :: HandleEnemyDeath");
        // Deaths of a type not counted at population, or already removed, are ignored.
        if (enemyTypeCounts.ContainsKey(enemyType)) {
            enemyTypeCounts[enemyType]--;
            // At zero the counter object is destroyed rather than shown as complete.
            if(enemyTypeCounts[enemyType] <= 0){
                enemyTypeCounts.Remove(enemyType);
                if (uiElements.ContainsKey(enemyType))
                {
                    Destroy(uiElements[enemyType]);
                    uiElements.Remove(enemyType);
                }
            } else {
                GameObject counterUI;
                // TryGetValue fills counterUI, and the ContainsKey check below guards its use when
                // the type has no counter.
                uiElements.TryGetValue(enemyType, out counterUI);
                if (uiElements.ContainsKey(enemyType))
                {
                    TMP_Text textMesh = counterUI.GetComponentInChildren<TMP_Text>();
                    if (textMesh != null)
                    {
                        int startCount = startingEnemyTypeCounts[enemyType];
                        int remainingCount = enemyTypeCounts[enemyType];
                        textMesh.text = $"{enemyType} ({(startCount - remainingCount)}/{startCount})";
                    }
                }
            }
        }
    }
}
