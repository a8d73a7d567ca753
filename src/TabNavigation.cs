/*
 * Adds keyboard handling to the sign-in and menu screens: Tab moves selection to the next control
 * below, and Return triggers the action of the visible panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabNavigation : MonoBehaviour
{
    [SerializeField] UserUI userUI;

    [SerializeField] MainMenuUI mainMenuUI;

    EventSystem system;
    // Start is called before the first frame update
    void Start()
    {
        system = EventSystem.current;
    }

    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            var current = system.currentSelectedGameObject;
            // Both lookups tolerate nothing being selected, in which case Tab does nothing.
            Selectable selectable = current != null ? current.GetComponent<Selectable>() : null;
            Selectable next = selectable != null ? selectable.FindSelectableOnDown() : null;

            if (next != null)
            {
                var inputfield = next.GetComponent<InputField>();
                // A simulated click activates the input field for typing instead of only
                // highlighting it.
                if (inputfield != null)
                    inputfield.OnPointerClick(new PointerEventData(system));
                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
        }
        if(Input.GetKeyDown(KeyCode.Return))
        {
            // Checked in this order, so only the first active panel reacts to Return.
            if(userUI.signInUI.activeInHierarchy)
            {
                userUI.connect();
            } else if (userUI.signUpUI.activeInHierarchy)
            {
                userUI.register();
            } else if (mainMenuUI.charSelectorUI.activeInHierarchy)
            {
                mainMenuUI.continueGame();
            }
        }
    }
}
