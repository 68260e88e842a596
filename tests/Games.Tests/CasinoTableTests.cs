// Casino tables: each job run as a user would (scene Main: log in, open a table from the lobby, bet, ...) against
// the server stand-in, then the rules the jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using CasinoGames;
using Example;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Drives the casino app end to end through the engine host. Each job starts scene Main, logs
    /// in when asked, opens a table from the lobby and then acts through clicks, host calls and key
    /// presses. It checks the labels on screen and the wallet the server reports over HTTP. Private
    /// fields and methods are reached by reflection, and on-screen text is found by matching the
    /// end of a transform's hierarchy path. The rule tests stop the table's own timer and feed
    /// countdown ticks by hand, or build components alone, to check the betting window, background
    /// submit, group bets, the slip layout, the jackpot pop-up and the timer.
    /// </summary>
    public class CasinoTableTests : EngineTest
    {
        /// <summary>
        /// Covers instance and static members of any visibility; Get adds DeclaredOnly per type
        /// while it walks the base types itself.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// One client is shared by every test; Post sends synchronously, so no test needs to await.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        // ---- what the user does and sees
        static object Get(object target, string name)
        {
            // Walks from the runtime type up through its base types, because a private field
            // declared on a base class is not returned when asking the derived type; the first
            // type that declares the name wins.
            for (var t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, Any | BindingFlags.DeclaredOnly) is FieldInfo f) return f.GetValue(target);
            // A renamed or missing field fails the test at once instead of yielding null.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Picks the first method with that name and that parameter count, whatever the parameter
        /// types; First throws when there is none, and an exception inside the method arrives
        /// wrapped by Invoke.
        /// </summary>
        static object Run(object target, string method, params object[] args) =>
            target.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);

        /// <summary>
        /// Builds the path from the root down, joined by "/"; for example a Label under a Rooms
        /// object under Lobby yields "Lobby/Rooms/…/Label", which Shown and Active match by suffix.
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>
        /// One frame runs after the click so that its handlers have acted before the next
        /// assertion.
        /// </summary>
        static void Click(string path) { Host.Click(path); EngineHost.Frame(); }

        // The text an active label at that path shows, null while it is hidden.
        static string Shown(string path) => UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => c.gameObject.activeInHierarchy && PathOf(c.transform).EndsWith(path))
            .Select(c => c is Text t ? t.text : c is TMPro.TMP_Text tt ? tt.text : null).FirstOrDefault(s => s != null);

        /// <summary>
        /// A plain string suffix match, so any active transform whose full path ends with these
        /// characters counts.
        /// </summary>
        static bool Active(string path) => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.activeInHierarchy && PathOf(t).EndsWith(path));

        /// <summary>
        /// Each entry places one chip of the currently chosen value, so a repeated spot stacks
        /// chips, as Job2 does six times on "1".
        /// </summary>
        static void Bet(params string[] spots) { foreach (var s in spots) Host.Call("CasinoGames.BetHandller.OnClickOnPlaceBet " + s); }

        /// <summary>
        /// Reads the bet handler's private list of spots; Spot throws when no spot has that bet
        /// number.
        /// </summary>
        static List<BetData> Spots() => (List<BetData>)Get(BetHandller.instance, "_betData");
        static BetData Spot(string number) => Spots().First(b => b.betNumber == number);
        static BalaneUi Balance => BetHandller.instance.GetBalanceUI();
        /// <summary>
        /// The client's copy of the wallet; comparing it with ServerWallet shows whether the
        /// server's answer has reached the client.
        /// </summary>
        static double Wallet => PlayerDataManager.GetPlayerGameDetails().totalWallet;

        /// <summary>
        /// Serializes the body as JSON and blocks on the reply; a reply that is not a JSON object
        /// makes Parse throw.
        /// </summary>
        static JObject Post(int port, string path, object body, bool auth = false)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + port + path)
            { Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
            // The token belongs to the logged-in player, so an authorized call only works after
            // Enter has logged in.
            if (auth) request.Headers.Add("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
            return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The cast throws if the reply has no data.totalWallet, which fails the test.
        /// </summary>
        static double ServerWallet() => (double)Post(3000, "/auth/getUserDetails", new { }, true)["data"]["totalWallet"];

        /// <summary>
        /// The admin route is called without the player's token and overwrites the test player's
        /// wallet on the server.
        /// </summary>
        static void SetServerWallet(double amount) =>
            Post(3000, "/admin/update", new { @event = "user", userName = "casino1", set = new { totalWallet = amount } });

        // Log in as casino1 and open the table of that game type from the lobby; returns once a round is in betting with
        // five seconds or more on its countdown (this round's, or the next one's), so the test has time to act.
        static void Enter(GameTypes type)
        {
            PlayerDataManager.IS_LOGED_IN = false;  // a fresh start of the app
            Host.Start("Main");
            // Either the login screen or the lobby can appear first, depending on whether a login
            // is asked for; both wait for the bundle loader to finish.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BundleWebLoader>() == null
                && (UnityEngine.Object.FindObjectOfType<LoginUiManager>() != null || Shown("Lobby/Rooms/" + type + "/Label") != null)));
            // Logs in only when the login screen is present; otherwise the lobby is already
            // showing.
            if (UnityEngine.Object.FindObjectOfType<LoginUiManager>() != null)
            {
                Host.Set("CasinoGames.LoginUiManager._userName casino1");
                Host.Set("CasinoGames.LoginUiManager._password secret1");
                Host.Call("CasinoGames.LoginUiManager.OnClickOnLogin");
            }
            Assert.True(RunUntil(() => Shown("Lobby/Rooms/" + type + "/Label") != null));
            Click("Lobby/Rooms/" + type);
            // A manual-mode room has no countdown, so for it the betting flag and the running
            // socket are enough; a timer room must also be in "betting" with a numeric countdown
            // of five or more, and a non-numeric label keeps the wait going.
            Assert.True(RunUntil(() => InGameManager.instance != null && InGameManager.instance.GetFlags().IsTimeAvailableToBet
                && (CasinoGames.SocketState)Get(SocketController.instance, "_socketState") == CasinoGames.SocketState.Game_Running
                && (GameManager.instance.GetCurrentRoomData().isManualMode || InGameManager.instance.GetCurrentState() == "betting"
                    && int.TryParse(Shown("_countDownUiManagerScript/_countDownText"), out int left) && left >= 5), 60));
        }

        // ---- 1. join a table and follow the round; a chip left on the table goes in at the lock time
        [Fact]
        public void Job1_JoinTable_FollowsTheRoundAndSubmitsAtTheLock()
        {
            Enter(GameTypes.FunTargetTimer);
            Assert.Equal("Place your bets", Shown("Warning/Text"));
            // The lower bound of 4 allows one second to tick after Enter saw at least 5.
            Assert.InRange(int.Parse(Shown("_countDownUiManagerScript/_countDownText")), 4, 9);
            double wallet = ServerWallet();
            // One chip at the default value; the server wallet below drops by 10 for it.
            Bet("7");

            // Nothing is clicked: reaching the lock must submit the chip left on the table.
            Assert.True(RunUntil(() => Shown("TableText") == "No More Bet", 9));
            Assert.True(InGameManager.instance.GetFlags().IsBetSubmited);
            // Charged exactly once, for the single 10 chip.
            Assert.Equal(wallet - 10, ServerWallet());
            Assert.True(RunUntil(() => InGameManager.instance.GetCurrentState() == "result", 4));
            Assert.StartsWith("Please wait", Shown("ResultCountDown"));
            // The result number is kept so the last-win label and the first local history entry
            // can be checked against it.
            string number = InGameManager.instance.GetResultData().number;
            Assert.True(RunUntil(() => HistoryUiManager.instance.GetLocalBetList().Count == 1, 6));
            Assert.Equal(number, Shown("LastWin/Win"));
            Assert.Equal(number, HistoryUiManager.instance.GetLocalBetList()[0].resultNumber);
            // The header history gets a cloned number entry shortly after the round.
            Assert.True(RunUntil(() => Shown("Header/History/HistoryNumber(Clone)") != null, 3));
        }

        // ---- 2. chips: value, place, remove, undo, clear, groups, double, limit, then the previous bet next round
        [Fact]
        public void Job2_Chips_PlaceRemoveUndoClearGroupsDoubleLimitAndRepeat()
        {
            Enter(GameTypes.AB_Spin);
            // The starting balance is what Clear must bring back.
            double start = Balance.availableBalance;
            Click("ChipValues/50");
            // Two 50 chips on spot 3 give 100, and the chip label shows the total rather than a
            // chip count.
            Click("Table/3");
            Click("Table/3");
            Assert.Equal(100, Spot("3").totalBetAmt);
            Assert.Equal("100", Spot("3").chipsText.text);
            // A long press or right click takes every chip off the spot, not just one.
            Host.Call("CasinoGames.BetHandller.OnLongPressOrRightClick 3");
            Assert.Equal(0, Spot("3").totalBetAmt);
            Bet("5", "6");
            // Undo takes back only the last chip (the one on 6), leaving 50 on 5.
            Click("Buttons/Undo");
            Assert.Equal(new double[] { 50, 0 }, new[] { Spot("5").totalBetAmt, Spot("6").totalBetAmt });
            Click("Buttons/Clear");
            Assert.Equal((start, 0.0), (Balance.availableBalance, Balance.totalBet));

            // Thirteen numbers: odd is seven chips and charged seven, even six; upper (7-13) seven.
            Click("Buttons/odd");
            // On this thirteen-number table the odd group puts one 50 chip on each of seven
            // numbers: 7 × 50 = 350.
            Assert.Equal(7, Spots().Count(b => b.totalBetAmt == 50));
            Assert.Equal(350, Balance.totalBet);
            Click("Buttons/even");
            Click("Buttons/upper");
            // Even adds 6 × 50 = 300 and upper 7 × 50 = 350, for 350 + 300 + 350 = 1000.
            Assert.Equal(650 + 350, Balance.totalBet);
            // The total bet always equals the sum of the spot totals, whichever buttons placed the
            // chips.
            Assert.Equal(Spots().Sum(b => b.totalBetAmt), Balance.totalBet);
            Click("Buttons/Double");
            Assert.Equal(2000, Balance.totalBet);
            // 13 is both odd and upper, so it holds 100, and doubling makes 200.
            Assert.Equal(200, Spot("13").totalBetAmt);
            Assert.Equal(start - 2000, Balance.availableBalance);

            // The room's limit is 5000 a number: a sixth 1000 chip is refused, and so is doubling past it.
            Click("Buttons/Clear");
            Click("ChipValues/1000");
            // Six 1000 chips are offered, but the sixth would pass the 5000 limit and is refused.
            Bet("1", "1", "1", "1", "1", "1");
            Assert.Equal(5000, Spot("1").totalBetAmt);
            // Doubling 5000 would reach 10000, past the limit, so the handler reports it cannot
            // double.
            Assert.False((bool)Run(BetHandller.instance, "CanDoubleUp"));

            Click("Buttons/Clear");
            Click("ChipValues/50");
            Bet("2");
            Click("Buttons/Submit");
            Assert.True(RunUntil(() => Shown("TableText") == "Bet Submited", 3));
            string game = InGameManager.instance.GetTableRoomDetails().gameId;
            // Waits up to 30 seconds for the next round's game id and for the previous-bet button
            // to show.
            Assert.True(RunUntil(() => InGameManager.instance.GetTableRoomDetails().gameId != game && Active("Buttons/PrevBet"), 30));
            Click("Buttons/PrevBet");
            if (Spot("2").totalBetAmt == 0) Click("Buttons/PrevBet");  // after a win the first press only clears the old chips
            Assert.Equal(50, Spot("2").totalBetAmt);
            // Re-placing the previous 50 chip is charged against the wallet the client now holds.
            Assert.Equal(Wallet - 50, Balance.availableBalance);
        }

        // ---- 3. submit by button and Enter; the answer sets the wallet; a refused bet shows the server's message
        [Fact]
        public void Job3_Submit_ButtonEnterAndTheServersRefusal()
        {
            Enter(GameTypes.Spin2WinProTimer);
            // The server wallet before both tickets is the base for each later check.
            double wallet = ServerWallet();
            Bet("3");
            Click("Buttons/Submit");
            // The client wallet follows the server's answer: one 10 ticket.
            Assert.True(RunUntil(() => Wallet == wallet - 10, 3));
            Assert.Equal("Bet Submited", Shown("TableText"));
            Assert.Null(Spot("3").chips);  // a multi-bet table clears the chips for the next ticket
            Bet("4");
            // The Return key submits like the button; the press lasts one frame and RunUntil runs
            // frames.
            Input.PressKey(KeyCode.Return);
            Assert.True(RunUntil(() => Wallet == wallet - 20, 3));
            Assert.Equal(wallet - 20, ServerWallet());

            // This chip is on the table before the server wallet is cut.
            Bet("5");
            try
            {
                // With the server wallet at 5, the 10 chip already placed leaves the client's
                // available balance at -5.
                SetServerWallet(5);
                Assert.True(RunUntil(() => Balance.availableBalance < 0, 3));
                Bet("6");
                // A further chip is refused on the client with the insufficient-balance warning.
                Assert.True(RunUntil(() => Shown("Warning/Text") == "Insufficient Balance!", 1));
                Click("Buttons/Submit");
                // The submit goes out anyway, and the server's refusal appears in the message
                // screen.
                Assert.True(RunUntil(() => Shown("Screens/Message/descText") == "Unable to submit bet : Insufficient balance", 3));
            }
            finally { SetServerWallet(wallet - 20); }
            Assert.True(RunUntil(() => InGameManager.instance.GetCurrentState() == "result", 9));  // the two tickets are settled
            // Confirming the message leaves the table for the main menu.
            Host.Call("CasinoGames.MessageScript.OnClickOnOk");
            Assert.True(RunUntil(() => MainMenuController.instance != null, 12));
        }

        // ---- 4. result and win for each kind of result animation
        [Theory]
        [InlineData(GameTypes.FunCasino, "Balance/Win")]
        [InlineData(GameTypes.AndarBahar, "Cards/WonPopUp/Text")]
        [InlineData(GameTypes.DragonVsTiger, "DragonTigerWin/Amount")]
        [InlineData(GameTypes.HorseGame, "Winner/WinBg/Amount")]
        public void Job4_ResultAndWin(GameTypes type, string wonLabel)
        {
            Enter(type);
            // Rounds run eight times faster so a result comes within the waits.
            Time.timeScale = 8;
            // Chips go on one single number and two 18-number spots for the roulette table, both
            // sides for Andar Bahar, and every spot elsewhere, so each round pays something.
            var spots = type == GameTypes.FunCasino ? new[] { "37", "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36", "2_4_6_8_10_11_13_15_17_20_22_24_26_28_29_31_33_35" }
                : type == GameTypes.AndarBahar ? new[] { "Andar", "Bahar" } : Spots().Select(b => b.betNumber).ToArray();
            Bet(spots);
            Click("Buttons/Submit");
            Assert.True(RunUntil(() => InGameManager.instance.GetFlags().IsBetSubmited && Shown("TableText") == "Bet Submited", 3));
            double afterBet = ServerWallet();
            var result = InGameManager.instance.GetResultData();
            // Waits until the result carries a win and the game's own win label ends with that
            // amount formatted by UIUtility.
            Assert.True(RunUntil(() => result.winningAmount > 0 && Shown(wonLabel)?.EndsWith(UIUtility.MakeString(result.winningAmount)) == true, 16));
            Assert.True(RunUntil(() => HistoryUiManager.instance.GetLocalBetList().Count > 0, 8));
            // A little more time passes so that a second run of the end-of-round handler would
            // show in the history.
            EngineHost.RunFor(0.3f);

            Assert.Single(HistoryUiManager.instance.GetLocalBetList());  // the end-of-round handler runs once
            // With 10 chips: 37 pays 360 and otherwise one 18-number spot pays 20; either Andar
            // Bahar side pays 20; Dragon vs Tiger pays 90 on "2" and 20 otherwise; the other games
            // pay 90 times the round's bonus.
            double expected = type == GameTypes.FunCasino ? (result.number == "37" ? 360 : 20) : type == GameTypes.AndarBahar ? 20
                : type == GameTypes.DragonVsTiger ? (result.number == "2" ? 90 : 20) : 90 * result.bonus;
            Assert.Equal(expected, result.winningAmount);
            // The server credited exactly the expected win on top of the wallet after the bet.
            Assert.Equal(afterBet + expected, ServerWallet());
            // Andar Bahar spots are named by side, so the winning-spot highlight is looked up only
            // for the other games.
            if (type != GameTypes.AndarBahar) Assert.True(Spot(result.number).highLightEffect.activeSelf);
        }

        // ---- 5. take bet: a take-bet room keeps the win until the player takes it
        [Fact]
        public void Job5_TakeBet_CreditsTheHeldWin()
        {
            Enter(GameTypes.FunTarget);
            Time.timeScale = 4;
            // The number keys 1 to 9 and then 0 each place one chip.
            foreach (var key in new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 })
            {
                Input.PressKey(key);
                // Each press is followed by two frames before the next key; a press lasts only for
                // the frame after it.
                EngineHost.Frame();
                EngineHost.Frame();
            }
            // Ten key presses at 10 each make 100.
            Assert.Equal(100, Balance.totalBet);
            Input.PressKey(KeyCode.Return);
            Assert.True(RunUntil(() => Shown("TableText") == "Bet Submited", 3));
            double afterBet = ServerWallet();
            // In a take-bet room a Take button appears after the result.
            Assert.True(RunUntil(() => Active("Buttons/Take"), 14));
            double win = 90 * InGameManager.instance.GetResultData().bonus;
            Assert.Equal(win, InGameManager.instance.GetResultData().winningAmount);
            // Until Take is pressed, the server has not credited the win.
            Assert.Equal(afterBet, ServerWallet());
            Click("Buttons/Take");
            // Taking the win credits it to the client wallet, then to the server's.
            Assert.True(RunUntil(() => Wallet == afterBet + win, 3));
            Assert.Equal(afterBet + win, ServerWallet());
            Assert.False(InGameManager.instance.GetFlags().IsRewardAvailableToClaim);
            Assert.False(Active("Buttons/Take"));
        }

        // ---- 6. manual mode: Spin spins at once, auto spin submits the same bets again after each result
        [Fact]
        public void Job6_ManualMode_SpinAndAutoSpin()
        {
            Enter(GameTypes.RouletteTimerManualMode);
            Time.timeScale = 8;
            // A single 18-number spot, so every spin has a stake.
            Bet("1_2_3_4_5_6_7_8_9_10_11_12_13_14_15_16_17_18");
            // The spin count shows 3 auto spins before any is used.
            Assert.Equal("3", Shown("ManualMode/SpinCount"));
            Click("ManualMode/AutoSpin");
            Click("ManualMode/Spin");
            // One manual spin plus three auto spins give four rounds in history.
            Assert.True(RunUntil(() => HistoryUiManager.instance.GetLocalBetList().Count == 4, 12));
            Assert.Equal("0", Shown("ManualMode/SpinCount"));
            // Once the count reaches 0, auto spin turns itself off.
            Assert.False(Active("ManualMode/AutoSpin/Tick"));
            EngineHost.RunFor(1.5f);
            // No further round starts after the count runs out.
            Assert.Equal(4, HistoryUiManager.instance.GetLocalBetList().Count);
            // Client and server wallets agree after all four settlements.
            Assert.Equal(Wallet, ServerWallet());
        }

        // ---- 7. the quiz panel follows the countdown; the quiz history shows a finished round's quiz
        [Fact]
        public void Job7_QuizPanelAndQuizHistory()
        {
            Enter(GameTypes.AmericanRoulette);
            Assert.False(Active("Quiz/Heading"));
            Click("QuizButton/_button");
            // Opening the quiz panel shows the first of four quizzes.
            Assert.StartsWith("Quiz no : 1 / 4", Shown("Quiz/Heading"));
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Text>().Count(t => PathOf(t.transform).Contains("Quiz/OptionsA/")));
            // The panel moves to the next quiz with the countdown, within five seconds.
            Assert.True(RunUntil(() => Shown("Quiz/Heading") == "Quiz no : 2 / 4", 5));
            // "prev" steps back one quiz and "latest" jumps forward again.
            Host.Call("CasinoGames.QuizUiManager.HandleClickEvent prev");
            Assert.Equal("Quiz no : 1 / 4", Shown("Quiz/Heading"));
            Host.Call("CasinoGames.QuizUiManager.HandleClickEvent latest");
            Assert.NotEqual("Quiz no : 1 / 4", Shown("Quiz/Heading"));

            // The game id is kept before the result so the quiz history can be matched to this
            // round.
            string game = InGameManager.instance.GetTableRoomDetails().gameId;
            Assert.True(RunUntil(() => InGameManager.instance.GetCurrentState() == "result", 12));
            Host.Call("CasinoGames.QuizUiManager.HandleClickEvent quizHistory");
            Assert.True(RunUntil(() => Shown("QuizHistory(Clone)/gameIdText") == "GameId : " + game, 3));
            // The finished round's history lists four quiz entries.
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<QuizHistoryElement>().Length);
            // The combination result reads as two whole numbers separated by a slash.
            Assert.Matches(@"^\d+/\d+$", Shown("QuizHistory(Clone)/combinationResult"));
            Host.Call("CasinoGames.QuizHistoryUiManager.HandleClickEvent back");
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<QuizHistoryUiManager>() == null, 1));
        }

        // ---- 8. an accepted bet prints a ticket: the QR image file and the slip beside it
        [Fact]
        public void Job8_PrintTicket_QrImageAndSlip()
        {
            Enter(GameTypes.CarRaceGame);
            // Two chips on 2 and one on 5 give 20 and 10.
            Bet("2", "2", "5");
            Click("Buttons/Submit");
            // The slip and the QR image are written beside each other in the data path.
            string slip = Path.Combine(Application.dataPath, "barCode_2.txt");
            Assert.True(RunUntil(() => File.Exists(slip), 4));
            var png = File.ReadAllBytes(Path.Combine(Application.dataPath, "barCode_2.png"));
            // The image file must start with the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
            string text = File.ReadAllText(slip);
            Assert.Contains("Game Name   : Car Race", text);
            // The ticket id on the slip is the hand id of the latest multi-bet entry.
            Assert.Contains("TicketId    : " + ((List<MultiBetData>)Get(InGameManager.instance, "_multiBetdata")).Last().handId, text);
            // Each number and bet sits in a column padded to thirteen characters, two pairs to a
            // line.
            Assert.Contains("2            20           5            10           \n", text);
            // The total quantity is 20 + 10 = 30.
            Assert.Contains("Total Qty    : 30", text);
            Assert.True(RunUntil(() => InGameManager.instance.GetCurrentState() == "result", 9));
        }

        // ---- 9. info, rules and the history of the player's rounds
        [Fact]
        public void Job9_InfoRulesAndHistoryScreens()
        {
            Enter(GameTypes.Ping_Pong);
            Time.timeScale = 8;
            // The info screen shows this game's text.
            Host.Call("CasinoGames.InGameUiManager.HandleClickEvent info");
            Assert.StartsWith("PingPong:", Shown("Screens/InfoScreen/Text"));
            Bet("1");
            // Bets are ignored while a screen is open.
            Assert.Equal(0, Balance.totalBet);  // no chips while a screen is open
            Host.Call("CasinoGames.InGameUiManager.ToggleScreen InfoScreen false");
            Host.Call("CasinoGames.InGameUiManager.ToggleScreen Rules true");
            Assert.StartsWith("Bet on the cards", Shown("Screens/Rules/Ping_Pong/Text"));
            Host.Call("CasinoGames.RulesScript.CloseScreen");

            // A chip on every spot, so the round has a win to show.
            Bet(Spots().Select(b => b.betNumber).ToArray());
            Click("Buttons/Submit");
            Assert.True(RunUntil(() => HistoryUiManager.instance.GetLocalBetList().Count == 1, 16));
            Assert.StartsWith("You Won 90", Shown("PingPongResult/Panel/Won"));
            Host.Call("CasinoGames.InGameUiManager.ToggleScreen History true");
            Assert.Equal("1", Shown("Rows/HistoryRow(Clone)/SrNo"));
            Assert.Equal(InGameManager.instance.lastHandId, Shown("Rows/HistoryRow(Clone)/GameID"));
            // The play column holds the stake over all spots and the win column the payout.
            Assert.Equal("120", Shown("Rows/HistoryRow(Clone)/Play"));
            Assert.Equal("90", Shown("Rows/HistoryRow(Clone)/Win"));
            // The ball position column shows the round's result number.
            Assert.Equal(InGameManager.instance.GetResultData().number, Shown("Rows/HistoryRow(Clone)/BallPos"));
        }

        // ---- 10. the socket drops and comes back to the table; then the player leaves for the lobby
        [Fact]
        public void Job10_ReconnectAfterADropThenLeave()
        {
            Enter(GameTypes.BullRace);
            // The current socket manager is kept so its replacement can be told apart.
            var manager = (BestHTTP.SocketIO3.SocketManager)Get(SocketController.instance, "_socketManager");
            manager.Socket.Disconnect();
            // Dropping the socket brings up the connecting screen.
            Assert.True(RunUntil(() => Active("Screens/Connecting"), 3));
            Assert.True(RunUntil(() => !Active("Screens/Connecting") && InGameManager.instance.GetCurrentState() == "betting", 8));
            // Reconnection builds a new socket manager and returns the table to betting.
            Assert.NotSame(manager, Get(SocketController.instance, "_socketManager"));

            Host.Call("CasinoGames.InGameUiManager.HandleClickEvent close");
            // Closing the table shows the loading screen at once, then the lobby.
            Assert.True(Active("Screens/Loading"));
            Assert.True(RunUntil(() => MainMenuController.instance != null && Active("Lobby/Rooms"), 5));
        }

        // ---- rules the jobs rest on
        [Fact]
        public void BettingWindow_OpensAboveTheLockAndSubmitsOnceAtIt()
        {
            Enter(GameTypes.RouletteTimer);
            // The ticks below are the test's own, but the bet goes to the server's real round.
            ((TimerScript)Get(InGameManager.instance, "_timerObject")).StopTimer();
            // The flags object is read once; the asserts below see how each tick changes it.
            var flags = InGameManager.instance.GetFlags();
            // Each tick gives the remaining seconds of a 9-second betting window.
            void Tick(int remaining) => InGameManager.instance.OnCountDownFound(new ProcessedTimeData { remainingTime = remaining, totalTime = 9 });
            double wallet = ServerWallet();

            // With 4 seconds left the window is open and nothing is submitted yet.
            Tick(4);
            Assert.True(flags.IsTimeAvailableToBet && !flags.IsBetSubmited);
            Bet("17");
            flags.IsRewardAvailableToClaim = true;  // an unclaimed win holds the bet back
            // Ticks at 2 and 1 submit nothing while a win waits to be claimed.
            Tick(2);
            Tick(1);
            Assert.False(flags.IsBetSubmited);
            flags.IsRewardAvailableToClaim = false;
            // A tick at 3 closes the window and submits the chip on 17.
            Tick(3);
            Assert.False(flags.IsTimeAvailableToBet);
            Assert.True(flags.IsBetSubmited);
            Bet("18");
            Assert.Null(Spot("18").chips);  // closed: no chip placed
            // A second tick below the lock sends nothing more.
            Tick(2);
            Assert.True(RunUntil(() => Wallet == wallet - 10, 3));
            EngineHost.RunFor(0.5f);
            Assert.Equal(wallet - 10, ServerWallet());  // one submit, not one per tick
            // A tick above the lock reopens the window and clears the submitted flag for the next
            // bet.
            Tick(5);
            Assert.True(flags.IsTimeAvailableToBet);
            Assert.False(flags.IsBetSubmited);
            // Waits for the server's real round to reach its result.
            Assert.True(RunUntil(() => InGameManager.instance.GetCurrentState() == "result", 9));
        }

        [Fact]
        public void BackgroundSubmit_IsSentOnceAndTheSameBetsGoOutAgainInTheNextWindow()
        {
            Enter(GameTypes.Spin2WinProTimer);
            ((TimerScript)Get(InGameManager.instance, "_timerObject")).StopTimer();
            void Tick(int remaining) => InGameManager.instance.OnCountDownFound(new ProcessedTimeData { remainingTime = remaining, totalTime = 9 });
            double wallet = ServerWallet();

            // Two seconds before the end the bet goes out in the background; the lock's submit does not send it again.
            Tick(4);
            Bet("3");
            // Two seconds before the end, the chip on 3 goes out in the background.
            Tick(2);
            Assert.True(RunUntil(() => Wallet == wallet - 10, 3));
            EngineHost.RunFor(0.5f);
            // Half a second later the server still shows one 10 charge, not two.
            Assert.Equal(wallet - 10, ServerWallet());
            // The next window: the same bet by the button is a new ticket.
            Tick(5);
            Bet("3");
            Click("Buttons/Submit");
            // The same chip by the button in the new window is a second ticket: 20 in all.
            Assert.True(RunUntil(() => Wallet == wallet - 20, 3));
        }

        [Fact]
        public void GroupBets_ChargeNothingWhileTheTicketHistoryIsOpen()
        {
            Enter(GameTypes.FunTargetTimer);
            double balance = Balance.availableBalance;
            // With the ticket history open, the group buttons must place nothing.
            Host.Call("CasinoGames.InGameUiManager.HandleClickEvent ticketHistory");
            foreach (var group in new[] { "odd", "even", "upper", "lower" }) Host.Call("CasinoGames.BetHandller.HandleClickByString " + group);
            // Neither the balance nor the total bet moved.
            Assert.Equal((balance, 0.0), (Balance.availableBalance, Balance.totalBet));
            // The screen is closed straight on its object rather than by a button.
            InGameUiManager.instance.ticketHistoryScreen.SetActive(false);
            Host.Call("CasinoGames.BetHandller.HandleClickByString lower");
            // Lower covers 1 to 6, one 10 chip each, for 60.
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Spots().Where(b => b.totalBetAmt > 0).Select(b => b.betNumber));
            Assert.Equal(60, Balance.totalBet);
        }

        [Fact]
        public void Slip_ClosesTheLastLineOfAnOddCount_AndTheJackpotPopUpSplitsTheWin()
        {
            var shell = new GameObject("shell");
            // The printer takes its game mode from the scene the manager reports.
            shell.AddComponent<GameManager>()._currentScene = Scenes.RouletteTimer;
            var printer = shell.AddComponent<PrintingManager>();
            var bets = new List<BetHistory> { new BetHistory("37", 10), new BetHistory("5", 20), new BetHistory("8", 30), new BetHistory("9", 40), new BetHistory("2", 5) };
            // For this mode 37 prints as 0; bets go two to a line, and the fifth stands alone on a
            // line ending with its own newline.
            Assert.Equal("Num     Bet     Num     Bet\n0            10           5            20           \n8            30           9            40           \n2            5            \n",
                printer.GetAllBetsInStringFormatForOtherModes(bets));

            GameObject Go(string name) { var go = new GameObject(name); go.transform.SetParent(shell.transform); return go; }
            Text Label(string name) => Go(name).AddComponent<Text>();
            // The pop-up is created with new and only its labels and panels are set.
            var popUp = new WinningPopUP { jackPotPopUP = Go("jackpot"), winPopUp = Go("win"), normalWinText = Label("n"), jackPotTotalWinText = Label("t"), jackPotBaseWinText = Label("b"), multiplierText = Label("m") };
            // A 3x win of 250 shows the jackpot panel with a base win of 83, 250 / 3 rounded down,
            // and returns the total-win label.
            Assert.Same(popUp.jackPotTotalWinText, popUp.UpdatePopUp(3, 250));
            Assert.Equal(("3X", "83"), (popUp.multiplierText.text, popUp.jackPotBaseWinText.text));
            Assert.True(popUp.jackPotPopUP.activeSelf && !popUp.winPopUp.activeSelf);
            // A 1x win shows the normal pop-up and returns its label.
            Assert.Same(popUp.normalWinText, popUp.UpdatePopUp(1, 90));
            Assert.True(popUp.winPopUp.activeSelf && !popUp.jackPotPopUP.activeSelf);
        }

        [Fact]
        public void Timer_CountsDownFromTheServersRemainingTimeToZero()
        {
            EngineHost.Frame();
            var timer = new GameObject("timer").AddComponent<TimerScript>();
            var seen = new List<int>();
            timer.SetCallBackMethod(t => seen.Add(t.remainingTime));
            var message = CasinoGames.JsonUtility.ParseIntoObject<TableMessageData>(
                "{\"time\":{\"remainingTime\":2,\"totalTime\":9,\"currentTimestamp\":1},\"roomDetails\":{\"bettingSeconds\":9,\"resultSeconds\":5}}");
            // The server says 2 seconds remain of a 9-second window.
            timer.UpdateCountDown(message, false);
            Assert.True(RunUntil(() => seen.Contains(0), 4));
            int count = seen.Count;
            EngineHost.RunFor(1.2f);
            // After reporting 0, no further values arrive in the next 1.2 seconds.
            Assert.Equal(count, seen.Count);  // the timer stops after reporting 0
            Assert.Equal(2, seen[0]);
            // Values start at the server's 2 and never rise.
            Assert.Equal(seen.OrderByDescending(n => n), seen);
        }
    }
}
