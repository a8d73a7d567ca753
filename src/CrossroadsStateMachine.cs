/*
 * Runs the crossroads scene as a set of modes, each a CrossroadsState held in an array indexed by
 * its CrossroadsStateId. ChangeState calls Exit on the current state and then Enter on the new
 * one, and Update forwards each tick to the current state; ids with nothing registered are skipped
 * silently. The Inventory, Pause, Settings and Store states block movement and mouse look, and
 * their own UI is shown or hidden on the shared CrossRoads agent. The Settings state loads a
 * separate scene instead. The Normal state gives control back and starts a coroutine that shows
 * the loot, completed-objective and level-up alerts in turn, grants objective rewards and then
 * clears the GameStatus counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossroadsStateMachine
{
    public CrossroadsState[] states;
    public CrossRoads agent;
    public CrossroadsStateId currentState;

    public CrossroadsStateMachine(CrossRoads agent)
    {
        this.agent = agent;
        // The array has one slot per enum name, so each CrossroadsStateId value must fall between
        // 0 and that count minus one, or RegisterState and GetState go out of range.
        int numStates = Enum.GetNames(typeof(CrossroadsStateId)).Length;
        states = new CrossroadsState[numStates];
    }

    public void RegisterState(CrossroadsState state)
    {
        // Registering a second state with the same id replaces the first.
        int index = (int)state.GetId();
        states[index] = state;
    }

    public CrossroadsState GetState(CrossroadsStateId stateId)
    {
        int index = (int)stateId;
        // An id that was never registered returns null, which callers check with ?. before use.
        return states[index];
    }

    public void Update()
    {
        GetState(currentState)?.Update(agent);
    }

    /// <summary>
    /// Nothing compares the new state with the current one, so changing to the current state runs
    /// its Exit and then its Enter again.
    /// </summary>
    public void ChangeState(CrossroadsStateId newState)
    {
        Debug.Log("CrossroadsStateMachine :: Changing to " + newState.ToString());
        // Exit runs while currentState still names the old state, and Enter runs only after the
        // switch.
        GetState(currentState)?.Exit(agent);
        currentState = newState;
        GetState(currentState)?.Enter(agent);
    }

}

public class CrossroadsInventoryState : CrossroadsState
{
    private CrossRoads agent;

    public CrossroadsStateId GetId()
    {
        return CrossroadsStateId.Inventory;
    }

    public void Enter(CrossRoads agent)
    {
        // The agent is stored before showInventoryUi because the show and hide helpers read this
        // field, not a parameter.
        this.agent = agent;
        CrossRoads.Instance.hideAllPopups();
        agent.setMouseLook(false);
        agent.allowPlayerMovement(false);
        showInventoryUi();
    }

    public void Update(CrossRoads agent)
    {
    }

    public void Exit(CrossRoads agent)
    {
        hideInventoryUi();
    }

    public void showInventoryUi()
    {
        Debug.Log("CrossroadsInventoryState : showInventoryUi ...");
        agent.inventoryUI.gameObject.SetActive(true);
        // Refresh runs each time the screen opens, so the list reflects any changes made since the
        // last visit.
        agent.inventoryUI.GetComponent<InventoryUi>().Refresh();
    }

    public void hideInventoryUi()
    {
        Debug.Log("CrossroadsInventoryState : hideInventoryUi ...");
        agent.inventoryUI.gameObject.SetActive(false);
    }
}

public class CrossroadsNormalState : CrossroadsState
{
    private CrossRoads agent;
    private Coroutine alertCoroutine;

    public CrossroadsStateId GetId()
    {
        return CrossroadsStateId.Normal;
    }

    public void Enter(CrossRoads agent)
    {
        // The agent must be stored first, because StartAlertSequence starts its coroutine on this
        // agent.
        this.agent = agent;
        agent.allowPlayerMovement(true);
        agent.setMouseLook(true);
        // Each entry into Normal replays the alerts based on whatever the GameStatus counters hold
        // at that moment.
        StartAlertSequence();
    }

    public void Update(CrossRoads agent)
    {
        this.agent = agent;
    }

    public void Exit(CrossRoads agent)
    {
        // The sequence is stopped first, and then any alert left showing mid-wait is hidden, so
        // none stays on screen in another state.
        StopAlertSequence();
        hideAlertLoot();
        hideObjectiveAlert();
        hideAlertLevel();
    }

    private void StartAlertSequence()
    {
        Debug.Log("CrossroadsNormalState :: StartAlertSequence");
        // Any running sequence is stopped first, so entering Normal again never leaves two
        // sequences writing to the same UI.
        if (alertCoroutine != null)
        {
            agent.StopCoroutine(alertCoroutine);
        }
        alertCoroutine = agent.StartCoroutine(DisplayAlerts());
    }

    private void StopAlertSequence()
    {
        Debug.Log("CrossroadsNormalState :: StopAlertSequence");
        if (alertCoroutine != null)
        {
            agent.StopCoroutine(alertCoroutine);
            alertCoroutine = null;
        }
    }

    /// <summary>
    /// The alerts run one after another. Loot shows for 5 seconds followed by a 2-second gap. Each
    /// completed objective shows for 5 seconds followed by 1 second. Level-up shows for 5 seconds
    /// followed by 2. The counters are cleared at the end only if the coroutine runs to completion.
    /// </summary>
    private IEnumerator DisplayAlerts()
    {
        Debug.Log("CrossroadsNormalState :: DisplayAlerts");

        if (GameStatus.hasGainGold > 0 || GameStatus.hasGainExp > 0)
        {
            // The alert is skipped if it is already visible, so an alert left open is not shown a
            // second time.
            if (!agent.lootAlertUI.activeInHierarchy)
            {
                Debug.Log("CrossroadsNormalState :: DisplayAlerts : AlertLoot");
                showAlertLoot();
                yield return new WaitForSeconds(5f);
                // Hiding here also zeroes the gold and exp counters, inside hideAlertLoot.
                hideAlertLoot();
                yield return new WaitForSeconds(2f);
            }
        }


        // FindAll builds a separate list, so removing objectives from activeObjectives inside the
        // loop does not change the list being iterated.
        var completedObjectives = GameStatus.playerCharacter.activeObjectives.FindAll(o => o.IsComplete);
        foreach (var objective in completedObjectives)
        {
            Debug.Log("CrossroadsNormalState :: DisplayAlerts : completedObjectives");

            var alertObjectiveUI = agent.objectiveAlertUI.GetComponent<AlertObjectiveUI>();

            alertObjectiveUI.completedObjectiveText.text = "Completed : " + objective.ObjectiveName;

            // The result is truncated toward zero. For example, a multiplier of 1.5 times a reward
            // of 25 gives 37.5, which becomes 37, and that one number is used for both gold and
            // exp.
            int reward = (int)(GameStatus.playerCharacter.actualLevelBaseMobExpMultiplier * objective.GetRewardAmount());
            Debug.Log("CrossroadsNormalState :: DisplayAlerts : reward base = " + GameStatus.playerCharacter.actualLevelBaseMobExpMultiplier.ToString());
            Debug.Log("CrossroadsNormalState :: DisplayAlerts : reward mult = " + objective.GetRewardAmount().ToString());
            alertObjectiveUI.rewardExp.text = reward.ToString();
            alertObjectiveUI.rewardGold.text = reward.ToString();

            showObjectiveAlert();

            // The objective is removed and its rewards granted while the alert is visible, before
            // the wait. If the sequence is stopped during the wait, the reward has already been
            // given.
            GameStatus.playerCharacter.activeObjectives.Remove(objective);
            GameStatus.playerCharacter.gainGold(reward);
            GameStatus.playerCharacter.gainExp(reward);

            yield return new WaitForSeconds(5f);
            PlayerObjectivesUI.instance.PopulateUIWithObjectives();
            hideObjectiveAlert();
            yield return new WaitForSeconds(1f);
        }

        

        // If no objectives remain after the removals, the generator is called three times to
        // refill the list, and then the list UI is repopulated.
        if (GameStatus.playerCharacter.activeObjectives.Count == 0)
        {
            ObjectiveManager.Instance.GenerateObjectivesBasedOnPlayerLevel();
            ObjectiveManager.Instance.GenerateObjectivesBasedOnPlayerLevel();
            ObjectiveManager.Instance.GenerateObjectivesBasedOnPlayerLevel();
        }
        PlayerObjectivesUI.instance.PopulateUIWithObjectives();


        if (GameStatus.hasLevelUp)
        {
            if (!agent.levelUpUI.activeInHierarchy)
            {
                Debug.Log("CrossroadsNormalState :: DisplayAlerts : AlertLevel");
                showAlertLevel();
                yield return new WaitForSeconds(5f);
                hideAlertLevel();
                yield return new WaitForSeconds(2f);
            }
        }

        // These resets run only when every wait above completes; an early stop leaves any counters
        // not already cleared by a hide helper.
        GameStatus.hasLevelUp = false;
        GameStatus.hasKilledBoss = false;
        GameStatus.hasGainGold = 0;
        GameStatus.hasGainExp = 0;
    }

    private void showAlertLoot()
    {
        Debug.Log("CrossroadsNormalState :: showAlertLoot (" + GameStatus.hasGainGold + "/" + GameStatus.hasGainExp + ")");
        agent.lootAlertUI.SetActive(true);
    }

    private void hideAlertLoot()
    {
        Debug.Log("CrossroadsNormalState :: hideAlertLoot");
        // The checks on agent, the UI object and its active flag let Exit call this when nothing
        // was ever shown or the objects are gone. The counters are cleared only when the alert was
        // visible.
        if (agent && agent.lootAlertUI && agent.lootAlertUI.activeInHierarchy)
        {
            agent.lootAlertUI.SetActive(false);
            GameStatus.hasGainGold = 0;
            GameStatus.hasGainExp = 0;
        }
    }

    private void showObjectiveAlert()
    {
        Debug.Log("CrossroadsNormalState :: showObjectiveAlert");
        agent.objectiveAlertUI.SetActive(true);
    }

    private void hideObjectiveAlert()
    {
        Debug.Log("CrossroadsNormalState :: hideObjectiveAlert");
        if (agent && agent.objectiveAlertUI && agent.objectiveAlertUI.activeInHierarchy)
        {
            agent.objectiveAlertUI.SetActive(false);
        }
    }

    private void showAlertLevel()
    {
        Debug.Log("CrossroadsNormalState :: showAlertLevel");
        agent.levelUpUI.SetActive(true);
    }

    private void hideAlertLevel()
    {
        Debug.Log("CrossroadsNormalState :: hideAlertLevel");
        if (agent && agent.levelUpUI && agent.levelUpUI.activeInHierarchy)
        {
            agent.levelUpUI.SetActive(false);
            // The level-up flag is cleared only when the alert was actually visible.
            GameStatus.hasLevelUp = false;
        }
    }


}



public class CrossroadsPauseState : CrossroadsState
{
    private CrossRoads agent;

    public CrossroadsStateId GetId()
    {
        return CrossroadsStateId.Pause;
    }

    /// <summary>
    /// The agent is stored before showGamePauseUI, which reads it from this field.
    /// </summary>
    public void Enter(CrossRoads agent)
    {
        this.agent = agent;
        agent.allowPlayerMovement(false);
        showGamePauseUI();
        agent.setMouseLook(false);
    }

    public void Update(CrossRoads agent)
    {
    }

    public void Exit(CrossRoads agent)
    {
        hideGamePauseUI();
    }

    public void showGamePauseUI()
    {
        Debug.Log("CrossroadsPauseState : showGamePauseUI ...");
        agent.gamePauseUI.gameObject.SetActive(true);
    }

    public void hideGamePauseUI()
    {
        Debug.Log("CrossroadsPauseState : hideGamePauseUI ...");
        agent.gamePauseUI.gameObject.SetActive(false);
    }

}

public class CrossroadsSettingsState : CrossroadsState
{
    private CrossRoads agent;

    public CrossroadsStateId GetId()
    {
        return CrossroadsStateId.Settings;
    }

    public void Enter(CrossRoads agent)
    {
        this.agent = agent;
        agent.allowPlayerMovement(false);
        showGameSettingsUI();
        agent.setMouseLook(false);
    }

    private void showGameSettingsUI()
    {
        // The settings screen is its own scene, loaded on top of the current one instead of
        // replacing it.
        Loader.LoadAdditive(Loader.Scene.Settings);
    }

    public void Update(CrossRoads agent)
    {
    }

    public void hideGameSettingsUI()
    {
        Debug.Log("CrossroadsSettingsState : hideGameSettingsUI ...");
        // The scene is unloaded by the name "Settings", so that name must match the scene that
        // Loader opens.
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Settings");
        Resources.UnloadUnusedAssets();
    }

    public void Exit(CrossRoads agent)
    {
        hideGameSettingsUI();
    }

}

public class CrossroadsStoreState : CrossroadsState
{
    private CrossRoads agent;

    public CrossroadsStateId GetId()
    {
        return CrossroadsStateId.Store;
    }

    /// <summary>
    /// The agent is not stored here. Exit uses its parameter instead, and the store UI itself is
    /// opened by other code.
    /// </summary>
    public void Enter(CrossRoads agent)
    {
        CrossRoads.Instance.hideAllPopups();
        agent.setMouseLook(false);
        agent.allowPlayerMovement(false);
    }

    public void Update(CrossRoads agent)
    {
    }

    public void Exit(CrossRoads agent)
    {
        // Every entry in shopUiList is deactivated, whichever one was open.
        foreach (var item in agent.shopUiList)
        {
            item.gameObject.SetActive(false);
        }
    }

}
