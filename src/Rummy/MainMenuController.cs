/*
 * Runs the main menu scene. Awake publishes the static instance, sets the canvas scaler and loads
 * sounds. Start subscribes to profile updates and, on the first menu load only, closes running
 * tables and starts the pending-match check. It then registers the main-menu prefabs and shows the
 * lobby. Every screen, popup and loading overlay goes through ShowScreen, which sets background
 * music and spawns the screen by its enum index. Other scripts such as RoomScript use the static
 * instance to show popups and screens here.
 */
using System;
using BestHTTP;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Rummy{
public class MainMenuController : ScreenLoader{

/// <summary>
/// Set in Awake to the controller that woke most recently; other scripts reach the menu through it
/// without a scene search.
/// </summary>
public static MainMenuController instance;
[SerializeField]private CanvasScaler canvasScaler;
[SerializeField]private GameObject rootObject;
[SerializeField]private GameObject hideGameObject;
private void Awake(){
  
    instance = this;
    // The canvas comes from the base loader's GetCanvas rather than the serialized canvasScaler
    // field, and is set before any screen is spawned.
    GetCanvas().GetComponent<CanvasScaler>().matchWidthOrHeight = GameConstants.ResolutionDetails.HORIZONTAL_CANVAS_SCALER_VALUE;
    SoundController.LoadSounds();
}

/// <summary>
/// RoomScript calls this before starting a game from the menu, so the whole menu hierarchy under
/// rootObject goes away.
/// </summary>
public void DestroyScene(){
Destroy(rootObject);
}

private void Start(){
    // Removed again in OnDestroy, so the static event does not keep calling a destroyed
    // controller.
    PlayerDataManager.OnProfileDataUpdate_Event += OnPlayerDetailsUpdated;

    // Only the first menu load closes leftover tables and starts the check for games still
    // running; later loads go straight to the lobby.
    if(GameManager.instance.IsFirstTimeLoadingMainMenu){
        GameManager.instance.CloseAllRunningTables();
    OnLoginSuccess();
}
       // The prefab screens are registered with Init before the lobby is shown.
       Init(PrefabsContainer.Prefabs.mainMenu.GetPrefabsAsScreen());
        LoadDefaultScreen();
}

private void LoadDefaultScreen(){
    ShowScreen(MainMenuScreens.Lobby);
    GameManager.instance.GetDefaultScreenData().Reset();
}


/// <summary>
/// Fetches user details and retries on failure. The first attempt runs at once and each retry waits
/// 0.2 s. Failures with retryCount 0, 1 and 2 retry silently, so the fourth failed attempt
/// (retryCount 3) shows a popup. Its Retry keeps counting up and Login Again opens Registration. On
/// success, PlayerDataManager.OnLoginSuccess runs only if the caller had not already run it.
/// </summary>
private IEnumerator WaitAndFetchUserData(int retryCount,bool isLoginSuccessCalledAlready){
    if(retryCount > 0){
        yield return new WaitForSeconds(0.2f);
    }
    PlayerDataManager.FetchRummyUserDetails ((isSuccess, playerData , errorMessage) =>{
        if(!isSuccess){
            if(retryCount >= 3){
                ShowDoubleButtonPopUP(errorMessage,()=>{
                    StartCoroutine(WaitAndFetchUserData(++retryCount,isLoginSuccessCalledAlready));
                },()=>{
                    ShowScreen(MainMenuScreens.Registration);
                }, "Retry", "Login Again");
                
                }else{
                    StartCoroutine(WaitAndFetchUserData(++retryCount,isLoginSuccessCalledAlready));
                    }
                    return;
                }
                if(!isLoginSuccessCalledAlready){
                PlayerDataManager.OnLoginSuccess();
                }
            });
            yield return new WaitForEndOfFrame();
}

private void Update(){
    // Escape also reports the Android back key in Unity, so the check runs each frame and hands
    // off to the base loader's back handling.
    if(Input.GetKeyDown(KeyCode.Escape)){
        OnClickOnBack();
    }
}


/// <summary>
/// Dispatches UI events by exact string name after playing the click sound; a name not listed only
/// logs an error.
/// </summary>
public void HandleClickEvents(string eventName){

    SoundController.PlaySound(SoundType.Click);
    switch (eventName){
        case "profile" : 
            ShowScreen(MainMenuScreens.Profile);
                            break;
        case "settings" : 
            ShowScreen(MainMenuScreens.Settings);
                            break;
        case "menu" : 
            ShowScreen(MainMenuScreens.Menu);
                            break;
        case "addCash" : 
            ShowScreen(MainMenuScreens.AddCash);
                            break;
            case "withdraw" : 
            ShowScreen(MainMenuScreens.WithdrawCash);
                            break;
        case "coupon" : 
            ShowScreen(MainMenuScreens.ApplyCoupon);
                            break;
        case "support" : 
            ShowScreen(MainMenuScreens.Support);
                            break;
        case "leaderboard" : 
            ShowScreen(MainMenuScreens.LeaderBoard);
                            break;
        case "promotions" : 
            ShowScreen(MainMenuScreens.PROMOTIONS);
            break;
        case "whatsApp" : 
            UtilityScript.OpenURL(GetWhatsAppSupportLink());
                            break;

        case "claimCoupons" : 
            // claimCoupons toggles the coupon screen. When the screen is open, user details are
            // refetched with a null callback, so nothing waits on the result here, and the screen
            // is destroyed. Otherwise the screen is opened.
            if(IsScreenActive((int)MainMenuScreens.ApplyCoupon)){
                PlayerDataManager.FetchRummyUserDetails(null);
            }

            if(IsScreenActive((int)MainMenuScreens.ApplyCoupon)){
               DestroyScreen(MainMenuScreens.ApplyCoupon);
            }else{
            ShowScreen(MainMenuScreens.ApplyCoupon);
            }
                            break;
        default : 
            Debug.LogError("Unhandled event name found = "+eventName); 
                            break;
    }

}


/// <summary>
/// Waits for any network connection before fetching progress data, so it can be called while
/// offline.
/// </summary>
public void OnLoginSuccess(){

    StartCoroutine(WaitAndDownloadPendingMatchDetails());

}

/// <summary>
/// The prefilled chat text includes the user id for logged-in players and a new-user note
/// otherwise.
/// </summary>
private string GetWhatsAppSupportLink(){
string messageToShow = "";
if(PlayerDataManager.GetPlayerGameDetails().IsLogedIn()){
    messageToShow="My user id is = "+PlayerDataManager.GetPlayerGameDetails().userId+"\n";
}else{
    messageToShow="I am new user \n";
}

return "https://wa.me/"+GameConstants.WHATS_APP_SUPPPORT_NO+"?text="+messageToShow;
}


public void OnPlayerDetailsUpdated(){
}

private void OnDestroy() {
    PlayerDataManager.OnProfileDataUpdate_Event -= OnPlayerDetailsUpdated; 
}




    /// <summary>
    /// Exit confirmation: Yes closes the application and No only dismisses the popup.
    /// </summary>
    public override void OnClickedOnBackButton(){
        ShowMessage(new MessageParameters("Are you sure you want to exit?", () =>{
            GameManager.instance.CloseApplication();
        }, () =>{
        }, "Yes", "No", false));
    }

    /// <summary>
    /// Fills a single-button MessageParameters and shows it as the Message screen; m_callBack runs
    /// when OK is pressed.
    /// </summary>
    public void ShowSingleButtonPopUP(string m_messageToShow, Action m_callBack = null, string m_okButtonText ="OK", bool m_isConvertToLocalLanguege = true)
    {
            MessageParameters _messageObject = new MessageParameters();
            _messageObject.isShowingSingleButtonPopUp = true;
_messageObject.messageToShow = m_messageToShow;
_messageObject.onClickOnOk = m_callBack;
_messageObject.okButtonText = m_okButtonText;
        ShowScreen(MainMenuScreens.Message,_messageObject);
    }

    /// <summary>
    /// Fills a two-button MessageParameters and shows it as the Message screen, with separate
    /// callbacks for yes and no.
    /// </summary>
    public void ShowDoubleButtonPopUP(string m_messageToShow, Action m_yes_callBack = null, Action m_no_callBack = null, string m_yesButtonText="Yes", string m_noButtonText ="No", bool m_isConvertToLocalLanguege = true)
    {
            MessageParameters _messageObject = new MessageParameters();
            _messageObject.isShowingSingleButtonPopUp = false;
_messageObject.messageToShow = m_messageToShow;
_messageObject.onClickOnYes = m_yes_callBack;
_messageObject.onClickOnNo = m_no_callBack;
_messageObject.yesButtonText = m_yesButtonText;
_messageObject.noButtonText = m_noButtonText;
        ShowScreen(MainMenuScreens.Message,_messageObject);
    }

    public void ShowMessage(MessageParameters message){
     ShowScreen(MainMenuScreens.Message,message);  
    }



    public void DestroyScreen(MainMenuScreens screenName){
        DestroyScreen((int)screenName);
    }

        /// <summary>
        /// Entry point for every menu screen. Background music is off only for Registration and on
        /// for all others. The screen is then spawned by its enum's integer value with the
        /// parameters wrapped in ScreenParameters; for example,
        /// ShowScreen(MainMenuScreens.PrivateTable, room) passes the room as the first parameter.
        /// </summary>
        public void ShowScreen(MainMenuScreens screenName, params object[] parameters){

            if(screenName == MainMenuScreens.Registration){
                SoundController.ToggleBgMusic(false);
            }else{
                SoundController.ToggleBgMusic(true);
            }

            SpawnScreen((int)screenName, new ScreenParameters(parameters));
        }


        /// <summary>
        /// The hide path destroys the Loading screen rather than hiding it.
        /// </summary>
        public void ShowLoadingScreen(bool isShow = true){
            if(isShow){
                ShowScreen(MainMenuScreens.Loading);
            }else
            {
                DestroyScreen(MainMenuScreens.Loading);
            }
           
        }

        /// <summary>
        /// Yes logs out and then shows Registration, which also turns background music off through
        /// ShowScreen.
        /// </summary>
        public void ShowLogoutWarning(){
            ShowDoubleButtonPopUP("Are you sure you want to logout?",()=>{
                
                PlayerDataManager.Logout();
                ShowScreen(MainMenuScreens.Registration);
            },
            ()=>{
            },
            "Yes","No",
            true);
        }

/// <summary>
/// Polls reachability once a second until some network is available, then fetches progress data.
/// For each running game in a successful result, it creates a GameObject named after the room,
/// parents it under GameManager and adds a CheckPreviousRunningGames component that is given that
/// game. A failed fetch or a null list creates nothing.
/// </summary>
private IEnumerator WaitAndDownloadPendingMatchDetails(){

for(;;){
    if(Application.internetReachability != NetworkReachability.NotReachable){
        break;
    }
        yield return new WaitForSeconds(1);
}



PlayerDataManager.FetchRummyUserProgressData((isSuccess, progressData, errorMessage) =>
{

    if (isSuccess)
{

 if(progressData != null && progressData.runningGames != null){
    for(int i = 0; i < progressData.runningGames.Count; i++){
        CheckPreviousRunningGames _checkPreviousRunningGames = new GameObject("Socket_Check_Running_Game_"+progressData.runningGames[i].roomData.GetRoomName()).AddComponent<CheckPreviousRunningGames>();
        _checkPreviousRunningGames.transform.parent = GameManager.instance.transform;
        _checkPreviousRunningGames.CheckIfGameRunnig(progressData.runningGames[i]);
    }
} 
    }
    });
yield return new WaitForEndOfFrame();
}

    }




/// <summary>
/// Serializable group of UI references for a player's name, balance, bonus and picture, plus a
/// referral code string, editable in the Inspector.
/// </summary>
[System.Serializable]
    public class PlayerUIFields
    {
        public Text userName;
        public Text balance;
        public Text bonus;
        public Image profileImage;
        public string referralCode;
 
        public void UpdateFields(PlayerGameDetails playerData)
        {
        }
    }
}
