// The hub (scene "Main"): start, log in, change password, balance and blocks, rooms, app update, WhatsApp, close,
// and the admin's pushes, run through the example's scene against the server stand-in; then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using CasinoGames;
using Example;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class HubTests : EngineTest
    {
        /// <summary>
        /// Runs after the base constructor, so the engine has already been reset when the player
        /// statics are cleared.
        /// </summary>
        public HubTests() => Forget();

        // A fresh process: the static player details are read again from PlayerPrefs.
        static void Forget()
        {
            PlayerDataManager.SetPlayerData(null);
            PlayerDataManager.IS_LOGED_IN = false;
        }

        /// <summary>
        /// Simulates closing and relaunching the app within one test. The engine is reset and the
        /// statics are cleared, but the data folder picked in the EngineTest constructor is kept.
        /// This lets whatever the game saved survive, as the remember-me test relies on.
        /// </summary>
        static void Restart()
        {
            EngineHost.Reset();
            Forget();
        }

        /// <summary>
        /// Reads an instance field by name through reflection, public or private, on the runtime
        /// type. Private fields declared in a base class of that type are not found. A missing name
        /// makes GetField return null, so GetValue throws NullReferenceException. A wrong T throws
        /// InvalidCastException.
        /// </summary>
        static T F<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

        static MainMenuController Menu => MainMenuController.instance;
        static LoginUiManager Login => UnityEngine.Object.FindObjectOfType<LoginUiManager>();
        /// <summary>
        /// First throws when no entry in the controller's private screens list has this name, so a
        /// renamed screen fails loudly instead of yielding null.
        /// </summary>
        static GameObject Screen(MainMenuScreens name) => F<List<MainMenuController.Screens>>(Menu, "screens").First(s => s.screenName == name).screenObject;
        /// <summary>
        /// Uses activeSelf, the object's own flag, so a screen counts as shown even if one of its
        /// parents is inactive.
        /// </summary>
        static bool IsShown(MainMenuScreens name) => Screen(name).activeSelf;
        static string MessageText => Screen(MainMenuScreens.Message).GetComponent<MessageScript>().descText.text;
        /// <summary>
        /// Takes the first entry of the controller's allRooms list with this game type. First
        /// throws if there is none.
        /// </summary>
        static RoomUiData Room(GameTypes type) => F<List<RoomUiData>>(Menu, "allRooms").First(r => r.gameType == type);

        // The admin panel of the server stand-in.
        static void Admin(object body)
        {
            using var http = new HttpClient();
            // Blocks on .Result, so the admin change has been answered before the test goes on to
            // wait for its effect in the game.
            var reply = http.PostAsync("http://127.0.0.1:3000/admin/update", new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            Assert.Contains("\"success\":1", reply.Content.ReadAsStringAsync().Result);
        }

        static void StartHub()
        {
            Host.Start("Main");
            // The room list is filled some frames after the scene starts, so the wait covers it as
            // well as the two controllers.
            Assert.True(RunUntil(() => Menu != null && Login != null && GameManager.instance.GetDownloadedRooms().Count > 0));
        }

        static void TypeLogin(string user, string password)
        {
            // SetTextFromHost sets the text and then fires onEndEdit, as a finished typed entry
            // would. After that, the login handler is called directly instead of through a button
            // click.
            F<InputField>(Login, "_userName").SetTextFromHost(user);
            F<InputField>(Login, "_password").SetTextFromHost(password);
            Login.OnClickOnLogin();
        }

        static void LogIn(string user, string password)
        {
            StartHub();
            TypeLogin(user, password);
            // Either screen ends the wait, because some accounts, such as the blocked one, stop at
            // a message instead of the lobby.
            Assert.True(RunUntil(() => IsShown(MainMenuScreens.Lobby) || IsShown(MainMenuScreens.Message)));
            // One more frame runs before the caller's assertions, which check screens such as the
            // password prompt directly, without waiting.
            EngineHost.Frame();
        }

        /// <summary>
        /// Looked up afresh on every use, reading the private _childData of whichever
        /// ChangePasswordUIManager FindObjectOfType returns.
        /// </summary>
        static ChildData PasswordFields => F<ChildData>(UnityEngine.Object.FindObjectOfType<ChangePasswordUIManager>(), "_childData");

        /// <summary>
        /// Each call overwrites all three fields, so the checks test can call it several times in a
        /// row on the same prompt.
        /// </summary>
        static void ChangePassword(string old, string fresh, string confirm)
        {
            var fields = PasswordFields;
            fields.oldPassword.SetTextFromHost(old);
            fields.newPassword.SetTextFromHost(fresh);
            fields.confirmPassword.SetTextFromHost(confirm);
            UnityEngine.Object.FindObjectOfType<ChangePasswordUIManager>().OnClickOnChangePassword();
        }

        // ---- one test per job

        [Fact]
        public void Start_ShowsLoginOverSplash_AndLoadsRoomsAndSettings()
        {
            StartHub();
            // Settings and server time arrive after the scene starts. A default DateTime means the
            // server time has not been set yet.
            Assert.True(RunUntil(() => GameManager.instance.GetAdvanceDrawConfig() != null && F<DateTime>(GameManager.instance, "_serverTime") != default));
            Assert.True(IsShown(MainMenuScreens.Login));
            Assert.True(IsShown(MainMenuScreens.SplashScreen));
            Assert.False(F<GameObject>(Menu, "loadingScreen").activeSelf);
            Assert.Equal(19, GameManager.instance.GetDownloadedRooms().Count);
            Assert.Equal(15, GameManager.instance.GetAdvanceDrawConfig().TIME_DIFFERENCE);
            Assert.False(IsShown(MainMenuScreens.AppDownload));
            // The splash hides by itself, and the test allows 5 seconds for it.
            Assert.True(RunUntil(() => !IsShown(MainMenuScreens.SplashScreen), 5));
        }

        [Fact]
        public void LogIn_WithRememberMe_OpensLobby_AndFillsTheFieldsOnTheNextStart()
        {
            StartHub();
            // Remember-me is switched on before logging in, so the credentials typed next are the
            // ones stored.
            Login.OnClickOnRemember();
            TypeLogin("player1", "secret1");
            Assert.True(RunUntil(() => IsShown(MainMenuScreens.Lobby)));
            Assert.False(IsShown(MainMenuScreens.Login));
            Assert.Equal("Welcome, player1", F<MainMenuController.UserData>(Menu, "_userData").userName.text);
            // 10000 is the wallet that the balance test restores in its finally block.
            Assert.Equal("10000", F<MainMenuController.UserData>(Menu, "_userData").balanceText.text);
            Assert.True(Room(GameTypes.FunTargetTimer).parentObject.activeSelf);

            Restart();
            StartHub();
            // Waits, because the remembered fields are filled some time after the hub starts.
            Assert.True(RunUntil(() => F<InputField>(Login, "_userName").text == "player1"));
            Assert.Equal("secret1", F<InputField>(Login, "_password").text);
            // The remember-me icon's active state shows the choice itself was kept as well as the
            // text.
            Assert.True(F<GameObject>(Login, "_rememberMeIcon").activeSelf);
        }

        [Fact]
        public void ChangePassword_IsForcedForANewPlayer_AndSavesTheNewPassword()
        {
            // The try opens before logging in, so the admin reset in finally runs even if the
            // login or any step after it fails.
            try
            {
                LogIn("player2", "secret2");
                Assert.True(IsShown(MainMenuScreens.ChangePassword));
                ChangePassword("secret2", "secret22", "secret22");
                Assert.True(RunUntil(() => IsShown(MainMenuScreens.Message)));
                Assert.Equal("Password changed successfully", MessageText);
                // Pressing OK on the success message also closes the password prompt, as the next
                // assert checks.
                Screen(MainMenuScreens.Message).GetComponent<MessageScript>().OnClickOnOk();
                Assert.False(IsShown(MainMenuScreens.ChangePassword));
                Assert.True(PlayerDataManager.GetPlayerGameDetails().IsPasswordChanged());
                Assert.Equal("secret22", PlayerDataManager.GetPlayerGameDetails().password);

                // A password with a sign outside ASCII reaches the server as typed.
                Admin(new { @event = "user", userName = "player2", set = new { password = "secret€2" } });
                // A relaunch makes the next login send the new password rather than reuse details
                // held in memory.
                Restart();
                LogIn("player2", "secret€2");
                Assert.True(IsShown(MainMenuScreens.Lobby));
            }
            finally { Admin(new { @event = "user", userName = "player2", set = new { password = "secret2", isPasswordChanged = 1 } }); }
        }

        [Fact]
        public void BalanceRefresh_ShowsTheServersWallet()
        {
            LogIn("player1", "secret1");
            try
            {
                // A fractional amount checks two things: the text must read exactly 12345.5, and
                // the stored double must equal it.
                Admin(new { @event = "user", userName = "player1", set = new { totalWallet = 12345.5 } });
                // Called directly, so the test does not depend on a push from the server.
                Menu.FetchUserRecords();
                Assert.True(RunUntil(() => F<MainMenuController.UserData>(Menu, "_userData").balanceText.text == "12345.5"));
                Assert.Equal(12345.5, PlayerDataManager.GetPlayerGameDetails().GetTotalBalance());
            }
            finally { Admin(new { @event = "user", userName = "player1", set = new { totalWallet = 10000 } }); }
        }

        [Fact]
        public void EnterRoom_FromTheLobby_OpensTheTablePrefab()
        {
            LogIn("player1", "secret1");
            // Host.Click takes the path of the button in the scene hierarchy.
            Host.Click("Lobby/Rooms/RouletteTimer");
            // One frame lets the room's table open before its data is checked.
            EngineHost.Frame();
            Assert.Equal(Scenes.RouletteTimer, GameManager.instance.GetCurrentScene());
            Assert.Equal(8, GameManager.instance.GetCurrentRoomData().roulleteRoomId);
            Assert.False(GameManager.instance.GetCurrentRoomData().isManualMode);
            // The hub controller is gone once a table opens.
            Assert.True(MainMenuController.instance == null);
        }

        [Fact]
        public void AppUpdate_WhenTheSettingsNameANewerVersion_DownloadsTheBuildIntoTheDataFolder()
        {
            try
            {
                // Version 1.1 is newer than the 1.0 that the finally restores, which is what sends
                // the hub to the download screen.
                Admin(new { @event = "settings", set = new { roulleteExeVersion = "1.1" } });
                StartHub();
                Assert.True(RunUntil(() => IsShown(MainMenuScreens.AppDownload)));
                var update = Screen(MainMenuScreens.AppDownload).GetComponent<AppUpdateManager>();
                Assert.Equal("Downloading Updates Version 1.1", F<Text>(update, "headingText").text);
                string file = Path.Combine(Application.dataPath, "build.exe");
                // The job ends at the downloaded file: starting the installer is the host's part.
                Assert.True(RunUntil(() => File.Exists(file) && F<Text>(update, "downloadingPercentText").text == "100% Completed"));
                Assert.Equal("stand-in build\n", File.ReadAllText(file));
            }
            finally { Admin(new { @event = "settings", set = new { roulleteExeVersion = "1.0" } }); }
        }

        [Fact]
        public void WhatsApp_OpensTheChatOfOneOfTheSupportNumbers()
        {
            StartHub();
            Login.OnClickOnWhatsapp();
            // The host records each link the game opens, so the test reads the first one.
            Assert.True(RunUntil(() => EngineHost.OpenedUrls.Count > 0));
            // Either support number is accepted, since the test does not fix which one the game
            // picks.
            Assert.Contains(EngineHost.OpenedUrls[0], new[] { "https://wa.me/919876543210?text=", "https://wa.me/919123456780?text=" });
        }

        [Fact]
        public void Close_LogsOutOnTheServer_AndQuits()
        {
            LogIn("player1", "secret1");
            // The token is kept before closing, so it can be used afterwards to ask the server
            // directly.
            string token = PlayerDataManager.GetPlayerGameDetails().userToken;
            Menu.OnClickOnCloseButton();
            Assert.True(RunUntil(() => EngineHost.QuitRequested, 3));
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            // The server refusing the same token shows the close logged the session out, not just
            // the client.
            Assert.Contains("\"success\":0", http.PostAsync("http://127.0.0.1:3000/auth/getUserDetails", new StringContent("{}")).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AdminPush_RoomsEvent_HidesTheRoomTheAdminTurnedOff()
        {
            LogIn("player1", "secret1");
            // Admin pushes go through the socket, so the test waits until the socket has logged
            // in.
            Assert.True(RunUntil(() => F<bool>(SocketController.instance, "_isLoggedInOnThisSocket")));
            // A short pause before the push. The result is ignored, because the condition never
            // holds.
            RunUntil(() => false, 0.3f);
            try
            {
                // Room id 2 is the American roulette room, as the next wait shows. Andar Bahar
                // must stay visible, so only the named room is hidden.
                Admin(new { @event = "rooms", roulleteRoomId = 2, set = new { status = "inactive" } });
                Assert.True(RunUntil(() => !Room(GameTypes.AmericanRoulette).parentObject.activeSelf));
                Assert.True(Room(GameTypes.AndarBahar).parentObject.activeSelf);
            }
            finally { Admin(new { @event = "rooms", roulleteRoomId = 2, set = new { status = "active" } }); }
        }

        // ---- log in: error paths

        [Fact]
        public void LogIn_WrongPassword_ShowsTheServersMessage_AndClearsTheFields()
        {
            StartHub();
            TypeLogin("player1", "nope");
            var error = F<Text>(Login, "errorText");
            // The server's reply arrives some frames later, so the test waits for any error text
            // before comparing it.
            Assert.True(RunUntil(() => error.text != ""));
            Assert.Equal("Invalid username or password", error.text);
            // The cleared user name shows the refused-login path ran.
            Assert.Equal("", F<InputField>(Login, "_userName").text);
            Assert.True(IsShown(MainMenuScreens.Login));
            Assert.False(PlayerDataManager.IS_LOGED_IN);
        }

        [Fact]
        public void LogIn_EmptyField_AsksForAllFields_WithoutARequest()
        {
            StartHub();
            TypeLogin("player1", "");
            // This check needs no waiting, because the empty-field message is set within the click
            // handler itself.
            Assert.Equal("All fields are require", F<Text>(Login, "errorText").text);
            // Runs frames for half a second, so any request that was sent would have had time to
            // come back.
            RunUntil(() => false, 0.5f);
            // A refused request would have shown the server's message and cleared the fields.
            Assert.Equal("All fields are require", F<Text>(Login, "errorText").text);
            Assert.Equal("player1", F<InputField>(Login, "_userName").text);
            Assert.True(IsShown(MainMenuScreens.Login));
        }

        [Fact]
        public void LogIn_NoInternet_ShowsTheConnectionError()
        {
            StartHub();
            try
            {
                // Reachability is switched off before typing, and the finally turns it back on
                // whatever the outcome.
                Application.internetReachability = NetworkReachability.NotReachable;
                TypeLogin("player1", "secret1");
                Assert.True(RunUntil(() => F<Text>(Login, "errorText").text != ""));
                Assert.Equal(WebServices.No_Internet_Error, F<Text>(Login, "errorText").text);
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // ---- change password: the checks

        [Fact]
        public void ChangePassword_Checks_LengthMatchAndOldPassword()
        {
            LogIn("player2", "secret2");
            var fields = PasswordFields;
            // "short" has 5 characters, one under the 6 required. This check and the mismatch
            // check answer within the call, with no wait.
            ChangePassword("secret2", "short", "short");
            Assert.Equal("Password must be at least 6 character long", fields.errorMessageText.text);
            ChangePassword("secret2", "secret22", "secret23");
            Assert.Equal("New password and confirm password does not matched", fields.errorMessageText.text);
            ChangePassword("wrong!", "secret22", "secret22");
            // Only the old-password check goes to the server, so only it is waited for.
            Assert.True(RunUntil(() => fields.errorMessageText.text != ""));
            Assert.Equal("Old password is incorrect", fields.errorMessageText.text);
            // None of the three failed attempts marked the password as changed.
            Assert.False(PlayerDataManager.GetPlayerGameDetails().IsPasswordChanged());
            UnityEngine.Object.FindObjectOfType<ChangePasswordUIManager>().OnClickOnCancel();
            // Cancel empties the new-password field of the same prompt the earlier calls filled.
            Assert.Equal("", fields.newPassword.text);
        }

        [Fact]
        public void EnterRoom_BeforeThePasswordIsChanged_AsksForTheChange()
        {
            LogIn("player2", "secret2");
            // Closing the prompt without changing the password leaves the account unchanged, which
            // is what makes the next step refuse the room.
            UnityEngine.Object.FindObjectOfType<ChangePasswordUIManager>().OnClickOnClose();
            Assert.False(IsShown(MainMenuScreens.ChangePassword));
            // Invokes the room button's onClick directly, skipping the click path.
            Room(GameTypes.FunTarget).roomButton.onClick.Invoke();
            Assert.Equal("Please change your password first to continue", MessageText);
            // The hub is still there, so no room was entered.
            Assert.True(MainMenuController.instance != null);
            Screen(MainMenuScreens.Message).GetComponent<MessageScript>().OnClickOnOk();
            Assert.True(IsShown(MainMenuScreens.ChangePassword));
        }

        // ---- blocks and room access

        [Fact]
        public void BlockedAccount_AtLogIn_ShowsTheBlockMessage_AndQuits()
        {
            // The blocked account's login stops at the message, which is why LogIn accepts a
            // Message screen.
            LogIn("player3", "secret3");
            Assert.Equal(GameManager.ACCOUNT_BLOCK_TEXT, MessageText);
            Assert.False(IsShown(MainMenuScreens.Lobby));
            Assert.True(PlayerDataManager.GetPlayerGameDetails().isBetLock);
            Screen(MainMenuScreens.Message).GetComponent<MessageScript>().OnClickOnOk();
            // The quit follows the OK press within 2 seconds.
            Assert.True(RunUntil(() => EngineHost.QuitRequested, 2));
        }

        [Fact]
        public void UpdateRooms_ShowsOnlyTheRoomsThePlayerMayUse()
        {
            LogIn("player3", "secret3");
            var shown = F<List<RoomUiData>>(Menu, "allRooms").Where(r => r.parentObject.activeSelf).Select(r => r.gameType);
            // This account is limited to these two rooms, in the order they appear in allRooms.
            Assert.Equal(new[] { GameTypes.FunTargetTimer, GameTypes.AmericanRoulette }, shown);
            // The test expects a list holding -1 to show all 19 rooms after UpdateRooms.
            PlayerDataManager.GetPlayerGameDetails().availableRoomIds = new List<int> { 4, -1 };
            Menu.UpdateRooms();
            Assert.Equal(19, F<List<RoomUiData>>(Menu, "allRooms").Count(r => r.parentObject.activeSelf));
        }

        [Fact]
        public void AdminPush_UserEvents_RefreshTheDetails_AndCheckTheBlock()
        {
            LogIn("player1", "secret1");
            Assert.True(RunUntil(() => F<bool>(SocketController.instance, "_isLoggedInOnThisSocket")));
            RunUntil(() => false, 0.3f);
            try
            {
                // A bet lock updates the stored details but brings no message, as the next assert
                // checks.
                Admin(new { @event = "agentblockbet", userName = "player1", set = new { isBetLock = true } });
                Assert.True(RunUntil(() => PlayerDataManager.GetPlayerGameDetails().isBetLock));
                Assert.False(IsShown(MainMenuScreens.Message));
                // An account block sent on the update-event channel brings the block message.
                Admin(new { @event = "user", userName = "player1", set = new { isAccountBlock = true }, channel = "update-event" });
                Assert.True(RunUntil(() => IsShown(MainMenuScreens.Message)));
                Assert.Equal(GameManager.ACCOUNT_BLOCK_TEXT, MessageText);
            }
            finally { Admin(new { @event = "user", userName = "player1", set = new { isAccountBlock = false, isBetLock = false } }); }
        }

        [Fact]
        public void AdminPush_Maintenance_ShowsTheMessage_ThenQuits()
        {
            LogIn("player1", "secret1");
            Assert.True(RunUntil(() => F<bool>(SocketController.instance, "_isLoggedInOnThisSocket")));
            RunUntil(() => false, 0.3f);
            try
            {
                // Maintenance is sent as the string "1", and the custom message text is what the
                // hub shows.
                Admin(new { @event = "settings", set = new { maintainance = "1", maintainanceMsg = "Back soon" } });
                Assert.True(RunUntil(() => IsShown(MainMenuScreens.Message)));
                Assert.Equal("Back soon", MessageText);
                Screen(MainMenuScreens.Message).GetComponent<MessageScript>().OnClickOnOk();
                Assert.True(RunUntil(() => EngineHost.QuitRequested, 2));
            }
            finally { Admin(new { @event = "settings", set = new { maintainance = "0", maintainanceMsg = "" } }); }
        }

        // ---- rooms of every kind

        [Fact]
        public void EnterRoom_ManualModeUsesTheTimerTable_AndLudoLoadsItsScene()
        {
            LogIn("player1", "secret1");
            // Manual mode opens the same timer scene, told apart only by isManualMode.
            Room(GameTypes.RouletteTimerManualMode).roomButton.onClick.Invoke();
            EngineHost.Frame();
            Assert.Equal(Scenes.RouletteTimer, GameManager.instance.GetCurrentScene());
            Assert.True(GameManager.instance.GetCurrentRoomData().isManualMode);

            Restart();
            LogIn("player1", "secret1");
            // Ludo leaves the casino GameManager behind, while WebServices stays alive.
            Room(GameTypes.Ludo).roomButton.onClick.Invoke();
            EngineHost.Frame();
            Assert.True(GameManager.instance == null);
            Assert.True(WebServices.instance != null);
        }

        [Fact]
        public void EnterRoom_Win100_OpensThePrefabOfTheSceneBundle()
        {
            LogIn("player1", "secret1");
            // The click waits until no BundleWebLoader is left.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BundleWebLoader>() == null));
            Host.Click("Lobby/Rooms/Win100");
            EngineHost.Frame();
            Assert.Equal(Scenes.Win100, GameManager.instance.GetCurrentScene());
            Assert.True(MainMenuController.instance == null);
        }

        [Fact]
        public void BackFromTheRummyScene_TheLobbyKeepsTheCasinoSocket()
        {
            LogIn("player1", "secret1");
            Assert.True(RunUntil(() => F<bool>(SocketController.instance, "_isLoggedInOnThisSocket")));
            var socket = SocketController.instance;
            Room(GameTypes.Rummy).roomButton.onClick.Invoke();
            // Loads Main again directly, as returning from Rummy would.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
            Assert.True(RunUntil(() => Menu != null && IsShown(MainMenuScreens.Lobby)));
            EngineHost.Frame();
            // The same socket controller instance is kept, and only one exists. The room push that
            // follows still reaches the lobby through it.
            Assert.Same(socket, SocketController.instance);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SocketController>());
            try
            {
                Admin(new { @event = "rooms", roulleteRoomId = 3, set = new { status = "inactive" } });
                Assert.True(RunUntil(() => !Room(GameTypes.AndarBahar).parentObject.activeSelf));
            }
            finally { Admin(new { @event = "rooms", roulleteRoomId = 3, set = new { status = "active" } }); }
        }

        // ---- the app update: the failed download

        [Fact]
        public void AppUpdate_FailedDownload_ShowsTheError_AndQuits()
        {
            try
            {
                Admin(new { @event = "settings", set = new { roulleteExeVersion = "1.1", roulleteExe = "https://www.gameserver.example:3000/download/missing.exe" } });
                StartHub();
                Assert.True(RunUntil(() => IsShown(MainMenuScreens.Message)));
                Assert.StartsWith("App Downloading Failed : ", MessageText);
                // A failed download leaves no build file behind.
                Assert.False(File.Exists(Path.Combine(Application.dataPath, "build.exe")));
                Screen(MainMenuScreens.Message).GetComponent<MessageScript>().OnClickOnOk();
                // Asserted without waiting, so the quit must be requested within the OK handler.
                Assert.True(EngineHost.QuitRequested);
            }
            finally { Admin(new { @event = "settings", set = new { roulleteExeVersion = "1.0", roulleteExe = "https://www.gameserver.example:3000/download/build.exe" } }); }
        }

        // ---- screens and messages

        [Fact]
        public void ToggleScreen_WithCloseOthers_ClosesOnlyTheScreensListedBeforeIt()
        {
            StartHub();
            Menu.ToggleScreen(MainMenuScreens.ChangePassword, true);
            // The third argument is closeOthers. The login screen closes because it is listed
            // before the lobby.
            Menu.ToggleScreen(MainMenuScreens.Lobby, true, true);
            Assert.False(IsShown(MainMenuScreens.Login));
            Assert.True(IsShown(MainMenuScreens.Lobby));
            // Overlays listed after the target (the password prompt, the splash) stay as they are.
            Assert.True(IsShown(MainMenuScreens.ChangePassword));
            Assert.True(IsShown(MainMenuScreens.SplashScreen));
        }

        [Fact]
        public void Message_RunsTheChosenCallbackOnce()
        {
            StartHub();
            int yes = 0, no = 0;
            // Passing two callbacks selects the two-button popup.
            Menu.ShowMessage("Sure?", () => yes++, () => no++);
            var message = Screen(MainMenuScreens.Message).GetComponent<MessageScript>();
            Assert.True(message.dualbuttonPopUp.activeSelf);
            Assert.False(message.singleButtonPopUp.activeSelf);
            Assert.Equal("Yes", message.yesButtonText.text);
            message.ExecuteDefaultMethod();
            message.OnClickOnNo();
            // After both calls, only one callback has run, and only once: the pair must be (0, 1).
            Assert.Equal((0, 1), (yes, no));
            Assert.False(IsShown(MainMenuScreens.Message));
        }

        [Fact]
        public void FetchUserBalance_WithAnUnknownToken_KeepsTheDetails_AndReportsFailure()
        {
            StartHub();
            // An unknown token makes the server refuse the request.
            PlayerDataManager.GetPlayerGameDetails().userToken = "unknown";
            PlayerDataManager.GetPlayerGameDetails().totalWallet = 7;
            (double balance, bool ok)? result = null;
            PlayerDataManager.FetchUserBalance((balance, ok) => result = (balance, ok));
            Assert.True(RunUntil(() => result != null));
            // On failure, the callback gets the kept wallet of 7 and false.
            Assert.Equal((7d, false), result.Value);
        }
    }
}
