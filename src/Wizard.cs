/*
 * Shows one step panel at a time and moves between them through next, previous and direct step
 * buttons. actualStep is the single index shared by all three paths, and updateStepsUI turns on
 * only the zone at that index. At start only the first step button is visible; each Step component
 * re-enables its linked step button every frame it is active, so a step's button appears once that
 * step has been reached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wizard : MonoBehaviour
{
    public static Wizard Instance;

    [SerializeField] public List<GameObject> StepsZones;
    [SerializeField] private List<Button> StepsButtons;
    [SerializeField] private List<Button> NextButtons;
    [SerializeField] private List<Button> PreviousButtons;
    private int actualStep = 0;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        foreach (Button b in NextButtons)
        {
            b.onClick.AddListener(nextStep);
        }
        foreach (Button b in PreviousButtons)
        {
            b.onClick.AddListener(previousStep);
        }
        for (int i = 0; i < StepsButtons.Count; i++)
        {
            // Copies the loop index so each lambda keeps its own step; capturing i directly would
            // give every button the final value of i.
            int step = i;
            StepsButtons[i].onClick.AddListener(() => { setStep(step); });
            StepsButtons[i].gameObject.SetActive(i == 0);
        }
        updateStepsUI();
    }

    private void setStep(int step)
    {
        Debug.Log("Wizard :: setStep " + step);
        actualStep = step;
        updateStepsUI();
    }

    private void updateStepsUI()
    {
        for (int i = 0; i < StepsZones.Count; i++)
        {
            StepsZones[i].SetActive(i == actualStep);
        }
    }

    public void nextStep()
    {
        // Clamped: a next button on the last step, or previous on step 0, keeps the step shown.
        actualStep = Mathf.Clamp(actualStep + 1, 0, StepsZones.Count - 1);
        Debug.Log("Wizard going to step " + actualStep);
        updateStepsUI();
    }

    public void previousStep()
    {
        actualStep = Mathf.Clamp(actualStep - 1, 0, StepsZones.Count - 1);
        updateStepsUI();
    }

}
