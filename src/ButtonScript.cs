/*
 * Wires the sibling Button's click to the UI event handler of the scene this button belongs to,
 * and can fire that click once at startup. screenType decides which handler is used and which
 * event field is sent: mainMenuButtonEvent for the main menu, or inGameUiEventsTeenPatti for the
 * in-game screen. Wiring happens only in Start, and only when the loaded scene matches screenType,
 * the event is not NULL and the handler's instance exists. Otherwise Start just logs the reason.
 */
using TeenPatti;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guarantees the Button that every GetComponent&lt;Button&gt;() call below reads.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonScript : MonoBehaviour {

    [Header("Screen Name")]
    public UIHandllerScreen screenType;
    
    [Header("Event Name")]
    public MainMenuButtonEvent mainMenuButtonEvent;
    [Header("Event Name")]
    public InGameUiEventsTeenPatti inGameUiEventsTeenPatti;
    /// <summary>
    /// When set, Start clicks the button once after wiring, so its event runs as soon as the object
    /// starts.
    /// </summary>
    public bool autoInvoke = false;
    // Use this for initialization
    void Start ()
    {
        switch(screenType)
        {
            case UIHandllerScreen.MainMenu:
                if (GlobalGameManager.instance.GetSceneName() == GameScenes.MainMenu)
                {
                    // The listener reads the event field and the controller instance when the
                    // button is clicked, not when it is added. A later change to
                    // mainMenuButtonEvent therefore takes effect on the next click.
                    if (mainMenuButtonEvent != MainMenuButtonEvent.NULL &&
                        MainMenuController.instance != null)
                        GetComponent<Button>().onClick.AddListener(delegate { MainMenuController.instance.HandleUiEvents(mainMenuButtonEvent); });
                    else
                    {
                        Debug.LogError("Event or Script not found to assign = MainMenuButtonEvent = " + mainMenuButtonEvent.ToString());
                        if (MainMenuController.instance == null)
                        {
                            Debug.LogError("Null Reference Exception MainMenuController is null");
                        }
                        else
                        {
                            Debug.Log("MainMenuController is not null event is not valid = " + mainMenuButtonEvent.ToString() + "   objectName = " + gameObject.name);
                        }
                    }
                }
                else
                {
                    Debug.LogError("Cannot assign button click event scene is not loaded. screenType= " + screenType.ToString() + "  mainMenuButtonEvent = " + mainMenuButtonEvent.ToString());
                }
                break;
            case UIHandllerScreen.InGameTeenPatti:
                if (GlobalGameManager.instance.GetSceneName() == GameScenes.GamePlayTeenPatti)
                {
                    // The same rule as the main-menu case applies here, using
                    // InGameManagerUITeenPatti and inGameUiEventsTeenPatti.
                    if (inGameUiEventsTeenPatti != InGameUiEventsTeenPatti.NULL &&
                        InGameManagerUITeenPatti.instance != null)
                        GetComponent<Button>().onClick.AddListener(delegate { InGameManagerUITeenPatti.instance.HandleUiEvents(inGameUiEventsTeenPatti); });
                    else
                    {
                        Debug.LogError("Event or Script not found to assign = inGameUiEvents = " + inGameUiEventsTeenPatti.ToString());
                        if (InGameManagerUITeenPatti.instance == null)
                        {
                            Debug.LogError("Null Reference Exception InGameManagerUITeenPatti is null");
                        }
                        else
                        {
                            Debug.Log("InGameManagerUITeenPatti is not null event is not valid = " + inGameUiEventsTeenPatti.ToString() + "   objectName = " + gameObject.name);
                        }
                    }
                }
                else
                {
                    Debug.LogError("Cannot assign button click event scene is not loaded. screenType= " + screenType.ToString() + "  mainMenuButtonEvent = " + inGameUiEventsTeenPatti.ToString());
                }
                break;
            
           
            default:
                Debug.LogError("Unhandled Screen in ButtonScript.Start");
                break;
        }

        if (autoInvoke)
        {
            // This runs even when nothing was wired above; in that case the click reaches only the
            // button's other listeners.
            GetComponent<Button>().onClick.Invoke();
        }
        
	}
}
