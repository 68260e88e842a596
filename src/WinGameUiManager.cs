/*
 * Runs the in-game UI: a static instance, a list of named screen objects, and footer, date and
 * balance labels. Start hides every listed screen, switches the main camera to perspective, scales
 * the root object to the screen aspect, shows the room description and subscribes the balance
 * label to profile updates; OnDestroy removes that subscription. The date comes from a server
 * request whose reply is shown as day/month/year. Button event strings are routed through a switch
 * to other managers' screens or to the main menu, and popups go through the screen registered as
 * Message.
 */
using CasinoGames;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using TormeZo;

public class WinGameUiManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach it from their Start onward; a later instance
    /// overwrites it.
    /// </summary>
    public static WinGameUiManager instance;

    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private GameObject _rootObject;
    /// <summary>
    /// Looked up by screenName; ToggleScreen and ShowMessage act only on the first entry with a
    /// matching name.
    /// </summary>
    [SerializeField]
    private List<Screens> screens;

    [SerializeField] TMP_Text _footerText;
    [SerializeField] TMP_Text _TodayDateTime;
    [SerializeField] TMP_Text _userBalanceText;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        CurrentDateTime();
        for (int i = 0; i < screens.Count; i++)
        {
            // Every screen starts hidden; entries with no object assigned are skipped.
            screens[i].screenObject?.SetActive(false);
        }

        // The camera is made perspective before the canvas fit, which assigns this camera to the
        // canvas.
        Camera.main.orthographic = false;
        AdjustCanvasForPerspectiveCamera();
        _footerText.text = GameManager.instance.GetCurrentRoomData().GetDescription();

        // Fills the balance immediately rather than waiting for the first profile update event.
        OnUserBalanceUpdated();
        PlayerDataManager.OnProfileDataUpdate_Event += OnUserBalanceUpdated;
    }

    private void OnDestroy()
    {
        // Removing the handler stops the static event from calling into this destroyed object.
        PlayerDataManager.OnProfileDataUpdate_Event -= OnUserBalanceUpdated;
    }

    public void OnUserBalanceUpdated()
    {
        _userBalanceText.text = UIUtility.MakeString(PlayerDataManager.GetPlayerGameDetails().GetTotalBalance());
    }


    public void CurrentDateTime()
    {
        // Sends an empty JSON body; the reply arrives later in OnServerResponseFound.
        WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetServerDateTime, "{}", OnServerResponseFound));
    }

    private void OnServerResponseFound(ResponseData responseData)
    {
        // A failed request leaves the date label unchanged, and the error text is not used.
        if (!responseData.IsResponseFound(out string error))
        {
            return;
        }
        JsonData response = JsonMapper.ToObject(responseData.response);
        if (CasinoGames.JsonUtility.IsSuccess(response))
        {
            // DateTime.Parse uses the device's current culture, and the result is reformatted as
            // day/month/year.
            _TodayDateTime.text = DateTime.Parse(response["dateTime"].ToString()).ToString("dd/MM/yyyy");
        }
    }

    /// <summary>
    /// Passed to the team screen as its callback, so the contests chosen there reach
    /// ContestUiManager.
    /// </summary>
    public void ApplyContestSelection(List<int> m_listOfSelectedContest)
    {
        ContestUiManager.instance.ApplySelectedContest(m_listOfSelectedContest);
    }

    /// <summary>
    /// Uses the same scaling as the loader's canvas fit; for example, canvas x 1 on a 1024x768
    /// screen gives 1/1.7786*1.3333 ≈ 0.750.
    /// </summary>
    private void AdjustCanvasForPerspectiveCamera()
    {
        _canvas.worldCamera = Camera.main;

        // maintain the size of the canvas root object for landscape mode, as for each opposite, scaling will take care
        Vector3 scale = _canvas.transform.localScale;
        float deviceAspectRatio = 1366f / 768f; //landscape mode aspect ratio
        float actualAspectRatio = (float)Screen.width / (float)Screen.height; // landscape mode expect big width and less height (Calculating ratio)
        float tempScale = scale.x / deviceAspectRatio;    //calculate the original device scale x
        scale.x = tempScale * actualAspectRatio;    // calculate new scale x for small screens
        _rootObject.transform.localScale = scale;   // set the root object scale as desired scale
    }

   
    public void HandleClickEvent(string eventName)
    {
        switch (eventName)
        {
            case "rePrint":
                // A reprint needs stored print data with a non-empty ticketId; otherwise a popup
                // says no history is available.
                if (WinGameManager.instance.GetLastPrintData() != null && !string.IsNullOrEmpty(WinGameManager.instance.GetLastPrintData().ticketId))
                {
                    PrintingManager.instance.TakePrint(WinGameManager.instance.GetLastPrintData());
                }
                else
                {
                    ShowMessage("Previous print history not available");
                }
                break;
            case "result":
                WinResultHistoryUiManager.instance.ToggleScreen(true);
                break;
            case "cancel":
                WinCancelLastBetUiManager.instance.ToggleScreen(true);
                break;
            case "account":
                JalnoTraHistoryUiManager.instance.ToggleScreen(true);
                break;
            case "password":
                // A password change reuses the logout path, with IsChangePassword set before the
                // main menu loads.
                GameManager.instance.IsChangePassword = true;
                WinGameManager.instance.LoadMainMenu();
                break;
            case "support":
                WinSupportUiManager.instance.ToggleScreen(true);
                break;
            case "player":
                PlayerUiManager.instance.ToggleScreen(true);
                break;
            case "logout":
                WinGameManager.instance.LoadMainMenu();
                break;
            case "advanceDraw":
                AdvanceDrawUiManager.instance.ToggleScreen(true);
                break;
            case "team":
                // Opens team selection with the currently selected contest columns, and
                // ApplyContestSelection receives the result.
                TeamSelectionUiManager.instance.ToggleScreen(true, ContestUiManager.instance.GetListOfSelectedContestColumns(), ApplyContestSelection);
                break;
            default:
                // Unknown event names only log an error, and nothing else happens.
                Debug.LogError("Unhandled event found = " + eventName);
                break;
        }
    }

    /// <summary>
    /// Acts on the first entry whose name matches; if that entry has no object, the search stops,
    /// so later entries with the same name are not tried. An unmatched name does nothing.
    /// </summary>
    public void ToggleScreen(InGameScreens screenName, bool isShow)
    {
        for (int i = 0; i < screens.Count; i++)
        {
            if (screens[i] != null && screens[i].screenName == screenName)
            {
                if (screens[i].screenObject != null)
                {
                    screens[i].screenObject.SetActive(isShow);
                    return;
                }
                else
                {
                    break;
                }
            }
        }
    }

    public void ShowMessage(string message, Action callBack = null , string okButtonText = "Ok")
    {
        // If no Message screen or object is registered, the popup is skipped without any log.
        Screens messageScreen = screens.Where(x => x.screenName == InGameScreens.Message)?.FirstOrDefault();
        if (messageScreen != null && messageScreen.screenObject != null)
        {
            messageScreen.screenObject.SetActive(true);
            // Relies on a MessageScript component on the Message screen object; the callback and
            // button text pass through unchanged.
            messageScreen.screenObject.GetComponent<MessageScript>().ShowSingleButtonPopUp(message, callBack , okButtonText);
        }
    }

    public void ShowMessage(string message,Action yesButton, Action noButton, string yesButtonText = "Yes", string noButtonText = "No")
    {
        Screens messageScreen = screens.Where(x => x.screenName == InGameScreens.Message)?.FirstOrDefault();
        if (messageScreen != null && messageScreen.screenObject != null)
        {
            messageScreen.screenObject.SetActive(true);
            // This is the two-button variant, which passes separate yes and no callbacks and
            // labels to the same MessageScript.
            messageScreen.screenObject.GetComponent<MessageScript>().ShowDualButtonPopUp(message, yesButton, noButton , yesButtonText, noButtonText);
        }
    }
}
