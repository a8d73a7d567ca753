/*
 * Controls one dungeon run from a single agent in the scene. Awake publishes the agent through the
 * static Instance and hides the overlay panels. Start builds a state machine with nine states and
 * enters initialState, and Update forwards each frame to that machine. The state classes call back
 * into the show and hide methods here, and each of those toggles one panel and switches mouse
 * look. PausePressed and MapPressed choose the next state from the current one, while gold and
 * experience sit in shared IntVar assets that are banked into GameStatus on the way back to the
 * crossroads and cleared when the agent is destroyed.
 */
using MalbersAnimations;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

using MalbersAnimations.Controller;
using MalbersAnimations.Scriptables;

public class GameAgent : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, which runs before any Start, so UI scripts and states can reach the agent
    /// through it; a second agent in the scene would overwrite it.
    /// </summary>
    public static GameAgent Instance;

    public GameStateMachine stateMachine = null;
    public GameStateId initialState;
    public GameAgentConfigSO config;

    [SerializeField] private bool debugStateMachine;

    TextMeshProUGUI debugText;

    [SerializeField] GameObject gamePrepareUI;
    [SerializeField] GameObject gamePauseUI;
    [SerializeField] GameObject gameMapUI;
    [SerializeField] GameObject gameDiedUI;
    [SerializeField] public GameObject exitConfirmUI;
    [SerializeField] public GameObject gameWinUI;

    /// <summary>
    /// Shared scriptable counters for the current run; their values outlive this component, which
    /// is why they are zeroed explicitly.
    /// </summary>
    [SerializeField] IntVar gold;
    [SerializeField] IntVar exp;

    [HideInInspector] bool isPaused = false;

    [SerializeField] Camera minimapCamera;

    [SerializeField] public MAnimal playerControler;
    [SerializeField] public ThirdPersonFollowTarget camRotator;

    void Awake()
    {
        Instance = this;

        // Only the prepare, died and pause panels are hidden here; the map, exit and win panels
        // keep the active flag they were saved with.
        if (gamePrepareUI) 
        {
            gamePrepareUI.gameObject.SetActive(false);
        }

        if (gameDiedUI) 
        {
            gameDiedUI.gameObject.SetActive(false);
        }

        if (gamePauseUI) 
        {
            gamePauseUI.gameObject.SetActive(false);
        }
    }

    public void unPause () 
    {
        isPaused = false;
    }

    public void allowPlayerMovement(bool allow) 
    {
        // The argument is inverted: allow=false passes true to Lock.
        playerControler.Lock(!allow);
    }

    void Start()
    {
        Debug.Log("Agent : Start ...");

        // Created in Start rather than Awake; Update dereferences it, which holds because Unity
        // runs Start before the first Update.
        stateMachine = new GameStateMachine(this);
        stateMachine.RegisterState(new GameStateStarting());
        stateMachine.RegisterState(new GameStatePrepare());
        stateMachine.RegisterState(new GameStatePlaying());
        stateMachine.RegisterState(new GameStatePause());
        stateMachine.RegisterState(new GameStateMap());
        stateMachine.RegisterState(new GameStateSettings());
        stateMachine.RegisterState(new GameStateExit());
        stateMachine.RegisterState(new GameStateWin());
        stateMachine.RegisterState(new GameStateDied());

        // When initialState is Starting, that state's Enter switches straight on to Prepare, which
        // freezes time and shows the prepare panel.
        stateMachine.ChangeState(initialState);
        // The event is static, so the handler is removed again in OnDestroy to keep a destroyed
        // agent from being called.
        BossAgent.OnBossDied += OnBossDied;

        if (debugStateMachine) {
            CreateDebug();
        }
    }

    void Update()
    {
        stateMachine.Update();

        if (debugStateMachine) {
            UpdateDebug();
        }
    }

    void OnDestroy()
    {
        BossAgent.OnBossDied -= OnBossDied;
        // Every way out of a run ends here, so the next run starts from 0 gold and 0 experience.
        exp.Value = 0;
        gold.Value = 0;
    }

    public void PausePressed()
    {
        // Playing and Settings go to Pause, and Pause, Map and Exit return to Playing; any other
        // state, such as Prepare, Died or Win, ignores the key.
        switch (stateMachine.currentState)
        {
            case GameStateId.Playing:
            case GameStateId.Settings:
                stateMachine.ChangeState(GameStateId.Pause);
                break;
            case GameStateId.Pause:
            case GameStateId.Map:
            case GameStateId.Exit:
                stateMachine.ChangeState(GameStateId.Playing);
                break;
            default:
                break;
        }

    }

    public void MapPressed()
    {
        // Only toggles between Playing and Map; from Pause, Settings or an end screen the key does
        // nothing.
        switch (stateMachine.currentState)
        {
            case GameStateId.Playing:
                stateMachine.ChangeState(GameStateId.Map);
                break;
            case GameStateId.Map:
                stateMachine.ChangeState(GameStateId.Playing);
                break;
            default:
                break;
        }

    }

    void CreateDebug()
    {
        GameObject debugTextObject = new GameObject("GameStateMachineDebugText");
        Canvas canvas = FindFirstObjectByType<Canvas>();
        
        // Without a Canvas there is nowhere to draw, so debugText stays null and UpdateDebug skips
        // its work.
        if (canvas == null){return;}
        debugTextObject.transform.SetParent(canvas.transform);

        debugText = debugTextObject.AddComponent<TextMeshProUGUI>();
        debugText.text = "Game StateMachine Debug";
        debugText.fontSize = 20;
        debugText.color = Color.white;
        debugText.alignment = TextAlignmentOptions.TopLeft;

        RectTransform rt = debugText.GetComponent<RectTransform>();
        // Anchor and pivot sit at the parent's top-left corner, and the text is offset 10 right
        // and 10 down in a 300 by 100 box.
        rt.anchorMin = new Vector2(0f, 1f);
        rt.anchorMax = new Vector2(0f, 1f);
        rt.pivot = new Vector2(0f, 1f);
        rt.anchoredPosition = new Vector2(10, -10);
        rt.sizeDelta = new Vector2(300, 100);
    }

    void UpdateDebug()
    {
        if (debugText) {
            debugText.text = stateMachine.currentState.ToString();
        }
    }

    public void showGamePrepareUI() 
    {
        Debug.Log("Agent : showGamePrepareUI ...");

        if (gamePrepareUI) 
        {
            gamePrepareUI.gameObject.SetActive(true);
            setMouseLook(false);
        }    
    }

    public void hideGamePrepareUI() 
    {
        Debug.Log("Agent : hideGamePrepareUI ...");

        if (minimapCamera) 
        {
            minimapCamera.gameObject.SetActive(false);
        }

        if (gamePrepareUI) 
        {
            gamePrepareUI.gameObject.SetActive(false);
        }

        
        setMouseLook(true);
    }

    public void prepareUiStartButton() 
    {
        Debug.Log("Agent : prepareUiStartButton ...");

        // The panel is hidden before the switch; Prepare's Exit then restores the time scale and
        // enables the player controller.
        hideGamePrepareUI();
        stateMachine.ChangeState(GameStateId.Playing);
    }

    public void setGameStateDied() 
    {
        stateMachine.ChangeState(GameStateId.Died);
    }

    public void showGameDiedUI() 
    {
        Debug.Log("Agent : showGameDiedUI ...");
        gameDiedUI.gameObject.SetActive(true);
        setMouseLook(false);
    }

    public void hideGameDiedUI() 
    {
        Debug.Log("Agent : hideGameDiedUI ...");
        gameDiedUI.gameObject.SetActive(false);
    }
    

    public void diedUiHomeButton() 
    {
        Debug.Log("Agent : diedUiHomeButton ...");
        hideGameDiedUI();
        Loader.Load(Loader.Scene.Crossroads);
    }

    public void showGamePauseUI() 
    {
        Debug.Log("Agent : showGamePauseUI ...");
        gamePauseUI.gameObject.SetActive(true);
        setMouseLook(false);
    }

    public void hideGamePauseUI() 
    {
        Debug.Log("Agent : hideGamePauseUI ...");
        gamePauseUI.gameObject.SetActive(false);
        setMouseLook(true);
    }

    public void toggleGamePauseUi() {
        Debug.Log("Agent : toggleGamePauseUi ...");
        // Reads the panel's state before flipping it: a visible panel gives setMouseLook(true) and
        // is then hidden, and a hidden one gives false and is then shown.
        setMouseLook(gamePauseUI.gameObject.activeInHierarchy);
        gamePauseUI.gameObject.SetActive(!gamePauseUI.gameObject.activeInHierarchy);
    }


    public void showGameExitUI() 
    {
        Debug.Log("Agent : showGameExitUI ...");
        exitConfirmUI.gameObject.SetActive(true);
        setMouseLook(false);
    }

    public void hideGameExitUI() 
    {
        Debug.Log("Agent : hideGameExitUI ...");
        exitConfirmUI.gameObject.SetActive(false);
        setMouseLook(true);
    }

    public void pauseUIRetartButton() 
    {
        Debug.Log("Agent : pauseUIRetartButton ...");
        hideGamePauseUI();
        Loader.Load(Loader.Scene.Dungeon);
    }

    /// <summary>
    /// true locks and hides the cursor and lets the camera follow the mouse; false confines and
    /// shows the cursor and stops camera rotation, for menus.
    /// </summary>
    public void setMouseLook(bool active) {
        Debug.Log("Agent : setMouseLook " + active + "...");
        if (active) {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            camRotator.enabled = true;
        } else {
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;
            camRotator.enabled = false;
        }
    }

    public void goBackToCrossroads() {
        Debug.Log("Agent : goBackToCrossroads with " + exp.Value + " EXP and " + gold.Value + " Gold");

        // Banks the run's tally into the persistent character before zeroing the counters, so the
        // banked amounts are not left behind in them.
        GameStatus.playerCharacter.gainExp(exp.Value);
        GameStatus.playerCharacter.gainGold(gold.Value);

        exp.Value = 0;
        gold.Value = 0;

        Loader.Load(Loader.Scene.Crossroads);
    }

    internal void showGameMapUI()
    {
        Debug.Log("Agent : showGameMapUI ...");
        gameMapUI.gameObject.SetActive(true);
        setMouseLook(false);
    }

    public void hideGameMapUI()
    {
        Debug.Log("Agent : hideGameMapUI ...");

        gameMapUI.gameObject.SetActive(false);
        setMouseLook(true);
    }

    internal void showGameSettingsUI()
    {
        Debug.Log("Agent : showGameSettingsUI ...");

        // Settings live in a separate scene loaded on top of this one, so the dungeon stays loaded
        // underneath.
        Loader.LoadAdditive(Loader.Scene.Settings);

        isPaused = false;
        setMouseLook(false);
    }

    internal void hideGameSettingsUI()
    {
        Debug.Log("Agent : hideGameSettingsUI ...");
        // Unloads the scene added by showGameSettingsUI by name, then asks Resources to release
        // assets that are no longer referenced.
        SceneManager.UnloadSceneAsync("Settings");

        Resources.UnloadUnusedAssets();
        setMouseLook(true);
    }

    public void showGameWinUI() 
    {
        Debug.Log("Agent : showGameWinUI ...");
        gameWinUI.gameObject.SetActive(true);
        setMouseLook(false);

    }

    public void hideGameWinUI()
    {
        Debug.Log("Agent : hideGameWinUI ...");
        gameWinUI.gameObject.SetActive(false);
        setMouseLook(true);
    }

    public void OnBossDied(bool isDead = true) {
        Debug.Log("GameAgent : OnBossDied ...");
        // Records the kill on the persistent character, then moves to Win, whose Enter freezes
        // time and shows the win panel.
        GameStatus.playerCharacter.killedBoss(true);

        GameAgent.Instance.stateMachine.ChangeState(GameStateId.Win);
    }

}
