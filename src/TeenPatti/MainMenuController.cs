/*
 * Main menu controller exposed through a static instance. It keeps layer transforms that parent
 * spawned screens and a screen array indexed by ScreenType. ToggleScreen is the central path: it
 * maps a screen type to a layer, closes the other screens there, and then either spawns a prefab
 * copy (wiring message text and callbacks) or toggles a persistent LAYER_3 object in place. A
 * brief button lock guards menu events. Startup clears layers 0, 1 and 3 after two seconds, then
 * fetches user records or polls for internet. Joining a room stores it in GlobalGameManager and
 * loads the gameplay scene after a delay.
 */
using DG.Tweening;
using LitJson;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace TeenPatti
{
	public class MainMenuController : MonoBehaviour
	{
		public static MainMenuController instance;

		public Canvas canvas;
		public ScreenType showScreen;
		/// <summary>
		/// Indexed by casting UIScreenLayers to int, and GetDestroyableActiveScreen reads indices 0
		/// to 5 directly. Every child of a layer must carry a ScreenScript, because the loops below
		/// call GetComponent without null checks.
		/// </summary>
		public Transform[] screenLayer;
		/// <summary>
		/// Indexed by casting ScreenType to int. Entries for LAYER_3 types are activated in place;
		/// the others are instantiated as copies.
		/// </summary>
		public GameObject[] screens;
		/// <summary>
		/// Set by ToggleButtonLock and cleared by the zero-delay UnlockButtonEvents Invoke, so a
		/// lock lasts only until that Invoke fires, not for the rest of the current call.
		/// </summary>
		private bool isButtonLock;
		private bool isLoadInGame;
		private string runningGameName = "";
		public GameObject previousGameStatus;
		public GameObject slidingMenu;
		private bool isRunningGameAvailable;
		[SerializeField]
		public int currentKYCIndex = 0;
		public bool isShowKYCScreenInProfile = false;
		public bool IsExitApp = false;

		/// <summary>
		/// Guards against restarting an animation that is already running.
		/// </summary>
		private bool isShowingNoGameScreenAnimation=false;
		private bool isShowingNoTicketAnimation=false;

		public bool isShowKYC=false;
		private void Awake()
		{
			MainMenuController.instance = this;
			if (this.canvas != null)
			{
				// Binds the canvas to the main camera, so UI in camera space renders with the
				// scene camera.
				this.canvas.worldCamera = Camera.main;
			}
			else
			{
				UnityEngine.Debug.LogError("Null Reference Exception found canvas is null in MAinMenuController.Awake");
			}
			if(!GlobalGameManager.isFirstTimeLoading && !GlobalGameManager.instance.IsRateAskOnce){
				this.IsExitApp = false;
			}
		}

		private void Start()
		{
			this.IsExitApp = false;
			ToggleCurrentGamePopUp(false);
			// Invoke finds methods by string name, so renaming Init, UpdateCurrentTime or
			// UnlockButtonEvents breaks these calls without a compile error.
			base.Invoke("Init", 2f);
            CheckPreviousGameAvailable();
			// First runs 0.1 seconds after Start, then every 60 seconds.
			base.InvokeRepeating("UpdateCurrentTime", 0.1f, 60f);
			PlayerDataManager.FetchUserBalance(null);
		}

        public void OnServerResponseFound(RequestType requestCode, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
        }

        public void ShowSlidingMenu(bool isShow)
		{
			SoundManager.instance.PlayClickSound();
			ToggleCurrentGamePopUp(false);
			slidingMenu.SetActive(isShow);
		}

		public void ShowInsurance()
		{
			ShowMessage("To avoid loss in Rummy Game./nYour insurance will be activated once you become VIP Member./nameTo get more information mail us on support@cardroom.example");
		}

		private void UpdateCurrentTime()
		{
			// Pads the minute and hour to two digits; for example, 7 becomes 07.
			string text = DateTime.Now.Minute.ToString() ?? "";
			string text2 = DateTime.Now.Hour.ToString() ?? "";
			if (text.Length <= 1)
			{
				text = "0" + text;
			}
			if (text2.Length <= 1)
			{
				text2 = "0" + text2;
			}
		}

		private void Init()
		{
			// Object.Destroy is deferred until the end of the frame, so childCount does not change
			// while each loop runs and every child is reached.
			for (int i = 0; i < screenLayer[0].childCount; i++)
			{
				UnityEngine.Object.Destroy(screenLayer[0].GetChild(i).gameObject);
			}
			for (int j = 0; j < screenLayer[1].childCount; j++)
			{
				UnityEngine.Object.Destroy(screenLayer[1].GetChild(j).gameObject);
			}
			for (int k = 0; k < screenLayer[3].childCount; k++)
			{
				UnityEngine.Object.Destroy(screenLayer[3].GetChild(k).gameObject);
			}
			// Only OTP-verified players go further. The game-mode request is consumed once by
			// clearing the flag before GetGameMode.
			if (GlobalGameManager.instance.GetPlayerPersonalDetails().IsOtpVerified)
			{
				if (GlobalGameManager.instance.isShowGameModeScreen)
				{
					GlobalGameManager.instance.isShowGameModeScreen = false;
					GlobalGameManager.instance.GetGameMode();
				}
				if (WebServices.instance.IsInternetAvailable())
				{
					this.FetchUserRecords();
				}
				else
				{
					// Offline players get a two-second poll that calls FetchUserRecords once the
					// connection returns.
					ToggleNetCheckRoutine(true);
				}
			}
		}

		//	***************************************** Check KYC Status ********************************************

		public void GetKycStatus()
		{
			KYCStatusData statusData = new KYCStatusData
			{
				userId = GlobalGameManager.USER_ID.ToString() ?? ""
			};
		}

		private IEnumerator WaitAndHideSplashScreen()
		{
			yield return new WaitForSeconds(3f);
		}

		public void SetAmbienceIcon(int index)
		{
			// Persists the chosen ambience index in player prefs under SelectedAmbienceIndex.
			PlayerPrefsData.SaveData(PrefsKey.SelectedAmbienceIndex, index);
		}

		public void ToggleCurrentGamePopUp(bool isShow)
		{
			if (isShow)
			{
				if (isRunningGameAvailable)
				{
					return;
				}
				if (isShowingNoGameScreenAnimation)
				{
					return;
				}
			}
		}

		public bool IsRunningGameAvailable()
		{
			return isRunningGameAvailable;
		}

		public void OnClickOnMyTicket(GameObject gm)
		{
			// Ignores taps while an animation is running, so only one coroutine animates a ticket
			// object at a time.
			if (!isShowingNoTicketAnimation)
			{
				StartCoroutine(WaitAndShowNoTicketAnimation(gm));
			}
		}

		/// <summary>
		/// Trace: pops in over 0.5 s with OutBack, stays up until 2 s after the start, shrinks over
		/// 0.5 s with InBack, then waits 0.6 s so the shrink finishes. It then restores the
		/// original scale and hides the object, so the next show starts from the right size.
		/// </summary>
		private IEnumerator WaitAndShowNoTicketAnimation(GameObject gm)
		{
			isShowingNoTicketAnimation = true;
			gm.SetActive(true);
			Vector3 initiialScale = gm.transform.localScale;
			gm.transform.localScale = Vector3.zero;
			gm.transform.DOScale(initiialScale, 0.5f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(2f);
			gm.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
			yield return new WaitForSeconds(0.6f);
			gm.transform.localScale = initiialScale;
			gm.SetActive(false);
			isShowingNoTicketAnimation = false;
		}

		public void OnClickOnButtons(string eventName)
		{
			SoundManager.instance.PlayClickSound();
			// Unknown event names show nothing, and the lock below is set whether or not the
			// buttons were locked.
			if (!isButtonLock)
			{
				switch (eventName)
				{
				case "activeOffers":
					ShowMessage("There are no active offers");
					break;
				case "upgradeApp":
					ShowMessage("Your app is Up to Date");
					break;
				}
			}
			ToggleButtonLock(true);
		}

		public void HandleUiEvents(MainMenuButtonEvent eventType)
		{
			SoundManager.instance.PlayClickSound();
			ToggleCurrentGamePopUp(false);
			// Most cases act only when the buttons are unlocked and log an error otherwise.
			switch (eventType)
			{
			case MainMenuButtonEvent.HOME:
				if (isButtonLock)
				{
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				}
				break;
			case MainMenuButtonEvent.RATE_US:
				if (MenuHandlerTeenPatti.instance != null)
				{
					ShowSlidingMenu(false);
					MenuHandlerTeenPatti.instance.ShowRateUs();
				}
				break;
			case MainMenuButtonEvent.GAME:
				if (!isButtonLock)
				{				
					ShowMessage("Comming Soon");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
			case MainMenuButtonEvent.TURNAMENT:
				if (!isButtonLock)
				{
					ShowMessage("Comming Soon");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
				case MainMenuButtonEvent.HELP:
				if (isButtonLock)
				{
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				}
				break;
			case MainMenuButtonEvent.PRIVATE_TABLE_TEENPATTI:
				if (!isButtonLock)
				{
					if (!WebServices.instance.IsInternetAvailable())
						ShowMessage("Internet connection not found, please check your internet connection.");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
			case MainMenuButtonEvent.CREATE_ROOM_TEENPATTI:
				if (!isButtonLock)
				{
					if (WebServices.instance.IsInternetAvailable())
					{
						// Marks the player as room creator rather than joiner before switching to
						// play-with-friends mode.
						GlobalGameManager.IsRoomJoiner = false;
						GlobalGameManager.instance.SetGameMode(GameMode.PLAY_WITH_FRIENDS);
					}
					else
						ShowMessage("Internet connection not found, please check your internet connection.");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
			case MainMenuButtonEvent.JOIN_ROOM_TEENPATTI:
				if (!isButtonLock)
				{
					if (!WebServices.instance.IsInternetAvailable())
						ShowMessage("Internet connection not found, please check your internet connection.");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
			case MainMenuButtonEvent.WITHDRAW:
				if (!isButtonLock)
				{
					// Players without OTP verification get a two-button Login/Register prompt
					// instead.
					if (GlobalGameManager.instance.GetPlayerPersonalDetails().IsOtpVerified)
					{
						if (!WebServices.instance.IsInternetAvailable())
							ShowMessage("Internet connection not found, please check your internet connection.");
					}
					else
						ShowMessage(messageToShow: "Please login to continue", onClickOnYes: delegate()
						{
							
						}, onClickOnNo: delegate()
						{
							
						}, yesButtonText: "Login", noButtontext: "Register");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
			case MainMenuButtonEvent.SUPPPORT:
				if (!isButtonLock)
				{
					if (GlobalGameManager.instance.GetPlayerPersonalDetails().IsOtpVerified)
					{
						if (!WebServices.instance.IsInternetAvailable())
							ShowMessage("Internet connection not found, please check your internet connection.");
					}
					else
						ShowMessage(messageToShow: "Please login to continue", onClickOnYes: delegate()
						{
							
						}, onClickOnNo: delegate()
						{
							
						}, yesButtonText: "Login", noButtontext: "Register");
				}
				else
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				break;
			case MainMenuButtonEvent.TABLE_SELECTION:
				if (isButtonLock)
				{
					UnityEngine.Debug.LogError("Button is lock returning from method ..");
				}
				break;
			case MainMenuButtonEvent.LOGOUT:
				if (!isButtonLock)
				{
					SoundManager.instance.PlayClickSound();
					// Logout runs only from the Yes callback; the No action is null.
					ShowMessage(messageToShow: "Are you sure you want to logout?", onClickOnYes: delegate()
					{

						string deviceId = "{\"userId\":\"" + GlobalGameManager.USER_ID.ToString() + "\"}";
						ShowSlidingMenu(false);
						GlobalGameManager.instance.LogOut();
					}, onClickOnNo: null, yesButtonText: "Yes", noButtontext: "No");
				}
				break;
			// These events are deliberately accepted with no action and no log.
			case MainMenuButtonEvent.UPDATE_APP:
			case MainMenuButtonEvent.QUIT_GAME:
			case MainMenuButtonEvent.SCRATCH_CARD_POINTS:
			case MainMenuButtonEvent.SHARE_CODE:
				break;
			// These listed events have no handler here and fall into the default error log.
			case MainMenuButtonEvent.SETTINGS:
			case MainMenuButtonEvent.PLAY_NOW:
			case MainMenuButtonEvent.PLAYER_PROFILE:
			case MainMenuButtonEvent.PRIVATE_TABLE:
			case MainMenuButtonEvent.CREATE_ROOM:
			case MainMenuButtonEvent.JOIN_ROOM:
			case MainMenuButtonEvent.ADD_CASH:
			case MainMenuButtonEvent.NOTIFICATION:
			case MainMenuButtonEvent.REFER_EARN:
			default:
				UnityEngine.Debug.LogError("Unhandled Main Menu Event Found = " + eventType.ToString());
				break;
			}
		}

		public void StartGameTeenPatti(RoomDataTeenPatti room)
		{
			// The room is stored in GlobalGameManager before joining because ProcedToJoinRoom
			// reads it back from there.
			GlobalGameManager.instance.SetGameMode(GameMode.ONLINE);
			GlobalGameManager.instance.SetTeenPattiRoomData(room);
			ProcedToJoinRoom();
		}

		private void ProcedToJoinRoom()
		{
			RoomDataTeenPatti roomDetails = GlobalGameManager.instance.GetTeenPattiRoomDetails();
			// The scene loads only with internet; otherwise an error popup is shown and nothing
			// changes.
			if (WebServices.instance.IsInternetAvailable())
			{
				LoadInGameScene();
			}
			else
			{
				UnityEngine.Debug.LogError("Internet connection not available");
				ShowMessage("Internet connection not available, please check your internet connection and try again.");
			}
		}

		public void LoadInGameScene()
		{
			StartCoroutine(WaitAndLoadScene());
		}

		private IEnumerator WaitAndLoadScene()
		{
			// Waits 1 s, closes the LAYER_1 screens, then waits about 0.4 s more before loading
			// GamePlayTeenPatti. Each zero-second wait still yields at least one frame.
			yield return new WaitForSeconds(1f);
			DestroyOldScreens(UIScreenLayers.LAYER_1);
			yield return new WaitForSeconds(0f);
			yield return new WaitForSeconds(0f);
			yield return new WaitForSeconds(0.4f);
			GlobalGameManager.instance.LoadScene(GameScenes.GamePlayTeenPatti);
		}

		private IEnumerator WaitForAnimationToEnd(ScreenType screenType, bool isShow, bool isLockScreen = true, string messageToShow = "", bool isAvoidDestroy = false, bool isShowSingleButtonPopUp = true, Action onClickOnMessageOkButton = null, Action onClickOnMessageYesButton = null, Action onClickOnMessageNoButton = null, string messagePopUpYesButtonText = "", string messagePopUpNoButtonText = "")
		{
			// Reached when ToggleScreen closed other screens and found no existing target. It
			// retries with the same arguments after 0.2 s, giving the closed screens time to go
			// away first.
			yield return new WaitForSeconds(0.2f);
			ToggleScreen(screenType, isShow, isLockScreen, messageToShow, isAvoidDestroy, isShowSingleButtonPopUp, onClickOnMessageOkButton, onClickOnMessageYesButton, onClickOnMessageNoButton, messagePopUpYesButtonText, messagePopUpNoButtonText);
		}

		public void ShowMessage(string messageToShow, Action callBackMethod = null, string okButtonText = "OK")
		{
			// okButtonText travels in the yes-text slot, which SpawnScreen passes as the single
			// button's label.
			ToggleScreen(ScreenType.MESSAGE, true, true, messageToShow, false, true, callBackMethod, null, null, okButtonText);
		}

		public void ShowMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes", string noButtontext = "No")
		{			
			if (messageToShow.Contains("You don't have"))
			{
				UnityEngine.Debug.LogError("+++++++++++++++++++++++++++++++++");
			}
			// Passing false for isShowSingleButtonPopUp makes SpawnScreen build the two-button
			// layout.
			ToggleScreen(ScreenType.MESSAGE, true, true, messageToShow, false, false, null, onClickOnYes, onClickOnNo, yesButtonText, noButtontext);
		}

		public void ToggleScreen(ScreenType screenType, bool isShow, bool isLockScreen = true, string messageToShow = "", bool isAvoidDestroy = false, bool isShowSingleButtonPopUp = true, Action onClickOnMessageOkButton = null, Action onClickOnMessageYesButton = null, Action onClickOnMessageNoButton = null, string messagePopUpYesButtonText = "", string messagePopUpNoButtonText = "")
		{
			Debug.Log(isShow + screenType.ToString());
			
            UIScreenLayers screenLayer = GetScreenLayer(screenType);
			if (isLockScreen)
			{
				// The lock is set even when the call ends early below.
				ToggleButtonLock(true);
			}
			// Result codes: 0 means the target type already sits in the layer (or was just
			// hidden), so nothing is spawned. 1 means other screens were closed and the target is
			// missing, so it retries later. 2 means the layer held no other screen and no target,
			// so it acts now.
			int num = DestroyOldScreens(screenLayer, screenType, isShow, messageToShow, isAvoidDestroy);
			if (num == 0)
			{
				return;
			}
			if (num == 1)
			{
				StartCoroutine(WaitForAnimationToEnd(screenType, isShow, isLockScreen, messageToShow, isAvoidDestroy, isShowSingleButtonPopUp, onClickOnMessageOkButton, onClickOnMessageYesButton, onClickOnMessageNoButton, messagePopUpYesButtonText, messagePopUpNoButtonText));
				return;
			}
			if (isShow)
			{
				// LAYER_3 screens are persistent objects toggled in place. Other layers get a new
				// copy, and hiding them already happened in DestroyOldScreens.
				if (screenLayer == UIScreenLayers.LAYER_3)
				{
					screens[(int)screenType].SetActive(value: true);
					screens[(int)screenType].GetComponent<ScreenScript>().ToggleScreen(true);
				}
				else
				{
					SpawnScreen(screenType, screenLayer, messageToShow, isShowSingleButtonPopUp, onClickOnMessageOkButton, onClickOnMessageYesButton, onClickOnMessageNoButton, messagePopUpYesButtonText, messagePopUpNoButtonText);
				}
			}
			else if (screenLayer == UIScreenLayers.LAYER_3)
			{
				screens[(int)screenType].GetComponent<ScreenScript>().ToggleScreen(false);
			}
		}

		public void DestroyOldScreens(ScreenType screenType, bool isLockButton = true, bool isAvoidDestroy = false)
		{
			UIScreenLayers screenLayer = GetScreenLayer(screenType);
			// Closes every screen of this type in its layer, then sets the lock to isLockButton;
			// the default true schedules the usual quick unlock.
			for (int i = 0; i < this.screenLayer[(int)screenLayer].childCount; i++)
			{
				ScreenScript component = this.screenLayer[(int)screenLayer].GetChild(i).gameObject.GetComponent<ScreenScript>();
				if ((ScreenType)component.GetScreenType() == screenType)
				{
					component.ToggleScreen(false, isAvoidDestroy);
				}
			}
			ToggleButtonLock(isLockButton);
		}

		public void DestroyOldScreens(UIScreenLayers uiLayer)
		{
			for (int i = 0; i < screenLayer[(int)uiLayer].childCount; i++)
			{
				// Closes every screen in the layer using ScreenScript's default arguments.
				screenLayer[(int)uiLayer].GetChild(i).gameObject.GetComponent<ScreenScript>().ToggleScreen(false);
			}
		}

		private int DestroyOldScreens(UIScreenLayers uiLayer, ScreenType screenType, bool isShow, string messageToShow, bool isAvoidDestroy)
		{
			bool flag = false;
			ScreenScript result = null;
			int layerIndex = (int)uiLayer;
			for (int i = 0; i < this.screenLayer[layerIndex].childCount; i++)
			{
				ScreenScript component = this.screenLayer[layerIndex].GetChild(i).gameObject.GetComponent<ScreenScript>();
				// Every screen of another type is closed, and the last one matching screenType is
				// remembered.
				if ((ScreenType)component.GetScreenType() != screenType)
				{
					this.screenLayer[layerIndex].GetChild(i).gameObject.GetComponent<ScreenScript>().ToggleScreen(false, isAvoidDestroy);
					flag = true;
				}
				else
				{
					result = component;
				}
			}
			// When hiding, the matching screen is closed here, and the result is 0 or 1 as usual.
			if (!isShow && result != null)
			{
				result.ToggleScreen(false, isAvoidDestroy);
			}
			// Example: the layer holds A and B. Showing B closes A and returns 0, so B stays
			// without a respawn. Showing C closes A and B and returns 1. With an empty layer,
			// showing C returns 2.
			if (flag)
			{
				if (result != null)
				{
					return 0;
				}
				return 1;
			}
			if (result != null)
			{
				return 0;
			}
			return 2;
		}

		private void SpawnScreen(ScreenType screenType, UIScreenLayers uiLayer, string messageToShow, bool isShowSingleButtonPopUp = true, Action onClickOnMessageOkButton = null, Action onClickOnMessageYesButton = null, Action onClickOnMessageNoButton = null, string messagePopUpYesButtonText = "", string messagePopUpNoButtonText = "")
		{
			// Parents the copy under the layer transform so the layer loops and IsScreenActive
			// find it.
			GameObject gameObject = UnityEngine.Object.Instantiate(screens[(int)screenType], this.screenLayer[(int)uiLayer]);
			gameObject.GetComponent<ScreenScript>().ToggleScreen(true);
			if (screenType == ScreenType.MESSAGE)
			{
				// Only MESSAGE screens receive text and callbacks; other screens are just opened.
				if (isShowSingleButtonPopUp)
					gameObject.GetComponent<MessageScript>().ShowSingleButtonPopUp(messageToShow, onClickOnMessageOkButton, messagePopUpYesButtonText);
				else
					gameObject.GetComponent<MessageScript>().ShowDualButtonPopUp(messageToShow, onClickOnMessageYesButton, onClickOnMessageNoButton, messagePopUpYesButtonText, messagePopUpNoButtonText);
			}
		}

		public void ToggleButtonLock(bool isLockButtons)
		{
			// Cancelling the pending unlock keeps at most one UnlockButtonEvents scheduled.
			if (IsInvoking("UnlockButtonEvents"))
			{
				CancelInvoke("UnlockButtonEvents");
			}
			isButtonLock = isLockButtons;
			if (isLockButtons)
			{
				// With a zero delay, the unlock fires at the next Invoke processing rather than
				// inside this call.
				Invoke("UnlockButtonEvents", 0f);
			}
		}

		private void UnlockButtonEvents()
		{
			isButtonLock = false;
		}

		public bool IsButtonLock()
		{
			return isButtonLock;
		}

		public UIScreenLayers GetScreenLayer(ScreenType screenType)
		{
            // Only TEENPATTI_GAME maps to LAYER_1. Every other type logs an error and returns
            // LAYER_7, so screenLayer must also have an entry at LAYER_7's index.
            if (screenType == ScreenType.TEENPATTI_GAME)
			{
				return UIScreenLayers.LAYER_1;
			}
            
            
			UnityEngine.Debug.LogError("screen Type not found in GetScreenLayer screenType = " + screenType.ToString());
			return UIScreenLayers.LAYER_7;
		}

		public bool IsScreenActive(ScreenType screenName)
		{
			UIScreenLayers screenLayer = GetScreenLayer(screenName);
			// Checks presence as a child of the layer, not whether the GameObject is active.
			for (int i = 0; i < this.screenLayer[(int)screenLayer].childCount; i++)
			{
				if ((ScreenType)this.screenLayer[(int)screenLayer].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType() == screenName)
				{
					return true;
				}
			}
			return false;
		}

		public ScreenType GetDestroyableActiveScreen()
		{
			int i;
			// Each loop returns on its first pass, so the result is the type of the first child in
			// the first non-empty layer, checked in the order 5, 4, 3, 1, 0. Layer 2 is never
			// checked, and NULL comes back only when all checked layers are empty.
			for (i = 0; i < screenLayer[5].childCount; i++)
			{
				return (ScreenType)screenLayer[5].GetChild(i).gameObject.GetComponent<ScreenScript>().GetScreenType();
			}
			int j;
			for (j = 0; j < screenLayer[4].childCount; j++)
			{
				return (ScreenType)screenLayer[4].GetChild(j).gameObject.GetComponent<ScreenScript>().GetScreenType();
			}
			int k;
			for (k = 0; k < screenLayer[3].childCount; k++)
			{
				return (ScreenType)screenLayer[3].GetChild(k).gameObject.GetComponent<ScreenScript>().GetScreenType();
			}
			int l;
			for (l = 0; l < screenLayer[3].childCount; l++)
			{
				return (ScreenType)screenLayer[3].GetChild(l).gameObject.GetComponent<ScreenScript>().GetScreenType();
			}
			int m;
			for (m = 0; m < screenLayer[1].childCount; m++)
			{
				return (ScreenType)screenLayer[1].GetChild(m).gameObject.GetComponent<ScreenScript>().GetScreenType();
			}
			int n;
			for (n = 0; n < screenLayer[0].childCount; n++)
			{
				return (ScreenType)screenLayer[0].GetChild(n).gameObject.GetComponent<ScreenScript>().GetScreenType();
			}
			return ScreenType.NULL;
		}

		public void FetchUserRecords(bool isUpdateDeviceId = false, bool isCheckLoginSessions = false)
		{
			GlobalGameManager.instance.GetLoginType();
			LoginData obj = new LoginData();
			if (isUpdateDeviceId)
			{
				Debug.Log("Updating device id");
			}
			JsonMapper.ToJson(obj);
			// The version check is skipped while loading into the game and during device-id
			// updates.
			if (!isLoadInGame && !isUpdateDeviceId)
			{
				CheckAppVersion();
			}
		}

		public void CheckDailyReward()
		{
			
		}

		private void OnLoginFailed()
		{
			
		}
		#region UserProfileReceive
		public void OnUserProfileDownloaded(Texture2D userProfileSprite)
		{
			// A null texture falls back to the default profile texture, so playerProfileImage is
			// never set to null here.
			if(userProfileSprite != null)
			{
				var rect = new Rect(0, 0, userProfileSprite.width, userProfileSprite.height);
				Sprite.Create(userProfileSprite, rect, new Vector2(0.5f, 0.5f), 100);

				GlobalGameManager.playerProfileImage = userProfileSprite; 
			}else
			{
				GlobalGameManager.playerProfileImage = GlobalGameManager.instance.defaultUserProfileTexture;
			}

			// Facebook logins with a real texture build a sprite with a centered pivot at 100
			// pixels per unit and pass it to UploadPic.
			if (GlobalGameManager.instance.GetLoginType() == LoginType.Facebook && userProfileSprite != null)
			{
				var rect = new Rect(0, 0, userProfileSprite.width, userProfileSprite.height);
				Sprite profileSprite = Sprite.Create(userProfileSprite, rect, new Vector2(0.5f, 0.5f), 100);
				UploadPic(profileSprite);
			}
		}
		#endregion
		private void UploadPic(Sprite pic)
		{
			// Overwrites the stored profile image with the sprite's texture before the form is
			// built.
			GlobalGameManager.playerProfileImage = pic.texture;
			WWWForm wWWForm = new WWWForm();
			wWWForm.AddField("userId", GlobalGameManager.USER_ID.ToString()??"");
			wWWForm.AddField("user_name", GlobalGameManager.instance.GetPlayerPersonalDetails().userName);
			if (GlobalGameManager.playerProfileImage != null)
			{
				// The form holds a PNG encoding of the texture returned by
				// Utility.DuplicateTexture, sent as profileImage.
				byte[] value = Utility.DuplicateTexture(GlobalGameManager.playerProfileImage).EncodeToPNG();
				wWWForm.AddBinaryData("profileImage", value);
			}
			wWWForm.AddField("profileImageId", 100);
			
		}

		private IEnumerator WaitForFormData(WWW www)
		{
			// Yielding the WWW object suspends the coroutine until the request finishes.
			yield return www;
			Debug.Log("update profile response found = " + www.text);
			JsonData jsonData = JsonMapper.ToObject(www.text);
			// Any status other than JSON boolean true, including the string "true", counts as a
			// failure.
			if (!jsonData["status"].Equals(true))
			{
				UnityEngine.Debug.LogError("Cannot update profile");
			}
			// The request is disposed after parsing, on both success and failure.
			www.Dispose();
		}

		public void UpdateUserProfile()
		{
		}

		public void CheckAppVersion()
		{
		}

		private void ToggleNetCheckRoutine(bool isShow)
		{
			if (isShow)
			{
				// The IsInvoking check keeps only one repeating poll, which first fires after 2 s
				// and then every 2 s.
				if (!IsInvoking("CheckInternetConnectivity"))
				{
					InvokeRepeating("CheckInternetConnectivity", 2f, 2f);
				}
			}
			else if (IsInvoking("CheckInternetConnectivity"))
			{
				CancelInvoke("CheckInternetConnectivity");
			}
		}

		private void CheckInternetConnectivity()
		{
			if (WebServices.instance.IsInternetAvailable())
			{
				// The poll stops before fetching, so each reconnect triggers exactly one
				// FetchUserRecords.
				ToggleNetCheckRoutine(false);
				FetchUserRecords();
			}
		}

		public void CheckPreviousGameAvailable()
		{
		}
		
		public void SetBackground(Sprite spriteToAssign)
		{
		}

		public void ChangeCanvasScallerProperty(float valueToAssign)
		{
		}		
		
	}
}
