/*
 * Runs the sign-in and sign-up panels, showing one at a time, and hands the typed fields to
 * GameStatus.cloudSave. Input is checked locally before any call; a reply of exactly "OK" counts
 * as success, and any other reply is shown as the error text. Error text fades out over
 * errorMessageTimeout seconds in Update and is then cleared. Awake publishes the component through
 * the static Instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserUI : MonoBehaviour
{
    public static UserUI Instance;

    [Header("Zones")]
    [SerializeField] public GameObject signInUI;
    [SerializeField] public GameObject signUpUI;

    [Header("Sign In")]
    [SerializeField] private TMP_InputField signInUsernameInputField;
    [SerializeField] private TMP_InputField signInPasswordInputField;
    [SerializeField] private Button connectButton;
    [SerializeField] private Button switchToSignUpButton;

    [Header("Sign Up")]
    [SerializeField] private TMP_InputField signUpUsernameInputField;
    [SerializeField] private TMP_InputField signUpPasswordInputField;
    [SerializeField] private TMP_InputField signUpPasswordVerifyInputField;
    [SerializeField] private Button registerButton;
    [SerializeField] private Button switchToSignInButton;

    [Header("General")]
    [SerializeField] private TextMeshProUGUI messages;
    [SerializeField] private TextMeshProUGUI errorMessages;
    /// <summary>
    /// Seconds left before the error text disappears; each new error resets it to the full timeout.
    /// </summary>
    private float errorMessageTimer;
    private float errorMessageTimeout = 10f;
    [SerializeField] private Button quitButton;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        switchToSignIn();
        messages.text = "";
        errorMessages.text = "";
        // Relies on MainMenuUI.Instance already being set when this Start runs.
        quitButton.onClick.AddListener(MainMenuUI.Instance.exit);
        switchToSignUpButton.onClick.AddListener(switchToSignUp); 
        switchToSignInButton.onClick.AddListener(switchToSignIn);
        registerButton.onClick.AddListener(register);
        connectButton.onClick.AddListener(connect);
    }

    /// <summary>
    /// async void so it can serve as a button listener; the UI keeps running while sign-in is
    /// awaited, and a second click during the wait starts another sign-in.
    /// </summary>
    public async void connect()
    {
        string userName = signInUsernameInputField.text;
        string password = signInPasswordInputField.text;
        if (userName == "")
        {
            setErrorMessage("Please enter a username");
            return;
        }
        if (password == "")
        {
            setErrorMessage("Please enter a password");
            return;
        }
        setMessage("Signing in ...");
        // Any reply other than "OK" is treated as error text and shown as is.
        string response = await GameStatus.cloudSave.SignIn(userName, password);
        if (response == "OK")
        {
            setMessage("Signed in !");
        } else
        {
            setErrorMessage(response);
        }
    }

    public async void register()
    {
        string userName = signUpUsernameInputField.text;
        string password = signUpPasswordInputField.text;
        string passwordVerify = signUpPasswordVerifyInputField.text;
        if (userName == "")
        {
            setErrorMessage("Please enter a username");
            return;
        }
        if (password == "")
        {
            setErrorMessage("Please enter a password");
            return;
        }
        // Checks run in order, so only the first failing one is reported.
        if (password != passwordVerify)
        {
            setErrorMessage("Passwords don't match");
            return;
        }
        setMessage("Signing up ...");
        string response = await GameStatus.cloudSave.SignUp(userName, password);
        if (response == "OK")
        {
            setMessage("Signed up !");
        }
        else 
        {
            setErrorMessage(response);
        }
    }

    private void closeUserUI()
    {
        signInUI.SetActive(false);
        signUpUI.SetActive(false);
    }

    /// <summary>
    /// Clears the normal message so progress text such as "Signing in ..." does not stay beside the
    /// error, and restarts the fade at full opacity.
    /// </summary>
    private void setErrorMessage(string messageToDisplay)
    {
        setMessage("");
        errorMessages.text = messageToDisplay;
        errorMessages.alpha = 1f;
        errorMessageTimer = errorMessageTimeout;
    }

    private void setMessage(string messageToDisplay)
    {
        messages.text = messageToDisplay;
    }

    private void switchToSignUp()
    {
        signUpUI.SetActive(true);
        signInUI.SetActive(false);
        signUpUsernameInputField.ActivateInputField();
    }
    private void switchToSignIn()
    {
        signInUI.SetActive(true);
        signUpUI.SetActive(false);
        signInUsernameInputField.ActivateInputField();
    }

    void Update()
    {
        if (errorMessageTimer > 0)
        {
            errorMessageTimer -= Time.deltaTime;
            // Alpha falls linearly with the timer: with the 10 second timeout, 5 seconds in it is
            // 0.5.
            errorMessages.alpha = errorMessageTimer / errorMessageTimeout;
        }
        else
        {
            // Once the timer runs out the text is emptied; this repeats every frame while no error
            // is showing.
            errorMessages.text = "";
        }
    }
}
