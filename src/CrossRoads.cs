/*
 * Coordinates the crossroads scene. It exposes itself through a static instance, holds the UI
 * panels and input object that other scripts reach through it, and builds the scene's state
 * machine. Start saves the characters and registers five states, then enters the configured
 * initial state, collects every ShopUI and matches cursor and camera look to that state. Update
 * forwards to the state machine each frame, and the input handlers pick the next state from the
 * current one.
 */
using MalbersAnimations;
using MalbersAnimations.Controller;
using TMPro;
using UnityEngine;

public class CrossRoads : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can reach it from their Start and Update. If several
    /// instances exist, the last one to wake overwrites it.
    /// </summary>
    public static CrossRoads Instance;


    [SerializeField] public GameObject gamePauseUI;
    [SerializeField] public GameObject levelUpUI;
    [SerializeField] public GameObject lootAlertUI;
    [SerializeField] public GameObject inventoryUI;
    [SerializeField] public GameObject itemBoughtUI;
    [SerializeField] public GameObject objectiveAlertUI;
    [SerializeField] public StarterAssets.GameInputs _input;

    [HideInInspector] public ShopUI[] shopUiList;
    [SerializeField] public MAnimal playerControler;
    [SerializeField] public ThirdPersonFollowTarget camRotator;
    [HideInInspector] public float startTime;

    [Header("StateMachine")]
    [SerializeField] public CrossroadsStateMachine stateMachine;
    [SerializeField] public CrossroadsStateId initialState;
    [SerializeField] private bool debugStateMachine = false;

    private TextMeshProUGUI debugText;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameStatus.SaveCharactersToCloud();
        GameStatus.playerCharacter.gainGold(0);
        startTime = Time.time;
        Debug.Log("CrossRoads :: Start");
        Debug.Log("CrossRoads :: GameStatus player hasLevelUp = " + GameStatus.hasLevelUp.ToString());
        Debug.Log("CrossRoads :: GameStatus player hasGainXp = " + GameStatus.hasGainExp.ToString());
        Debug.Log("CrossRoads :: GameStatus player hasGainGold = " + GameStatus.hasGainGold.ToString());


        // create stateMachine states
        stateMachine = new CrossroadsStateMachine(this);
        // The machine is built here, which replaces any value in the serialized field. Every state
        // must be registered before ChangeState selects initialState.
        stateMachine.RegisterState(new CrossroadsNormalState());
        stateMachine.RegisterState(new CrossroadsPauseState());
        stateMachine.RegisterState(new CrossroadsSettingsState());
        stateMachine.RegisterState(new CrossroadsInventoryState());
        stateMachine.RegisterState(new CrossroadsStoreState());
        // set startig state
        stateMachine.ChangeState(initialState);

        if (debugStateMachine)
        {
            CreateDebug();
        }


        // Includes inactive objects, so shops whose panels start hidden are still found. The order
        // of the result is unspecified.
        shopUiList = FindObjectsByType<ShopUI>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        Debug.Log("CrossRoads :: Found " + shopUiList.Length.ToString() + " ShopUI");

        GameStatus.playerCharacter.goldChanged();

        // Only the Normal state gets a locked, hidden cursor and an enabled camera rotator. Any
        // other initial state leaves the cursor free.
        setMouseLook(stateMachine.currentState == CrossroadsStateId.Normal);
    }

    void Update()
    {
        stateMachine.Update();
        if (debugStateMachine && debugText != null)
        {
            UpdateDebugText();
        }
    }

    #region Debug

    void UpdateDebugText()
    {
        debugText.text = stateMachine.currentState.ToString();
    }

    void CreateDebug()
    {
        Debug.Log("CrossRoads :: CreateDebug");
        GameObject debugTextObject = new GameObject("CrossroadsStateMachineDebugText");

        Canvas canvas = FindFirstObjectByType<Canvas>();
        // Without a Canvas, the new object stays unparented and debugText stays null, so Update
        // never writes the state name.
        if (canvas == null)
        {
            return;
        }
        debugTextObject.transform.SetParent(canvas.transform);

        debugText = debugTextObject.AddComponent<TextMeshProUGUI>();
        debugText.text = "rossroads StateMachine Debug";
        debugText.fontSize = 20;
        debugText.color = Color.white;
        debugText.alignment = TextAlignmentOptions.TopRight;

        RectTransform rectTransform = debugText.GetComponent<RectTransform>();
        // Anchor and pivot sit at the top-right corner, with the box placed 10 units in from each
        // edge and sized 300 by 100.
        rectTransform.anchorMin = new Vector2(1, 1);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.pivot = new Vector2(1, 1);
        rectTransform.anchoredPosition = new Vector2(-10, -10);
        rectTransform.sizeDelta = new Vector2(300, 100);
    }

    #endregion
    #region Popups

    /// <summary>
    /// Leaves the pause, inventory and objective panels as they are.
    /// </summary>
    public void hideAllPopups()
    {
        levelUpUI.SetActive(false);
        lootAlertUI.SetActive(false);
        itemBoughtUI.SetActive(false);
    }

    #endregion
    #region Controll

    public void setMouseLook(bool active)
    {
        Debug.Log("CrossRoads : setMouseLook " + active.ToString() + "...");
        if (active)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            camRotator.enabled = true;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            camRotator.enabled = false;
        }
    }

    public void allowPlayerMovement(bool allow)
    {
        // Lock takes the opposite flag, so allowing movement passes false.
        playerControler.Lock(!allow);
    }

    // Innput events
    public void PausePressed()
    {
        // Normal and Settings go to Pause, while Pause, Inventory and Store all return to Normal.
        switch (stateMachine.currentState)
        {
            case CrossroadsStateId.Normal:
            case CrossroadsStateId.Settings:
                stateMachine.ChangeState(CrossroadsStateId.Pause);
                break;
            case CrossroadsStateId.Pause:
            case CrossroadsStateId.Inventory:
            case CrossroadsStateId.Store:
                stateMachine.ChangeState(CrossroadsStateId.Normal);
                break;
        }
    }

    public void InventoryPressed()
    {
        // Toggles only between Normal and Inventory; in Pause, Settings and Store the press is
        // ignored.
        switch (stateMachine.currentState)
        {
            case CrossroadsStateId.Normal:
                stateMachine.ChangeState(CrossroadsStateId.Inventory);
                break;
            case CrossroadsStateId.Inventory:
                stateMachine.ChangeState(CrossroadsStateId.Normal);
                break;
            case CrossroadsStateId.Pause:
            case CrossroadsStateId.Settings:
            case CrossroadsStateId.Store:
                break;

        }
    }
    #endregion
}
