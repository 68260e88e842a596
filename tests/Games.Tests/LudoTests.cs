// Ludo: the jobs of the issue through scene "Ludo" (the match the menu would set up is GlobalGameManager's) and the
// server stand-in (room "1": entry 10, 10 % commission; waiting 2 s, then stand-in opponents; quick tables: 2 rolls
// each), then the rules they rest on. Games against the computer run with the clock sped up.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using Example;
using Ludo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class LudoTests : EngineTest
    {
        static MatchDetails Match => GlobalGameManager.instance.GetMatchDetails();
        static InGameManager Game => InGameManager.instance;
        static PlayerScript Me => Game.GetMyPlayerObject();
        static PlayerScript Opponent => Game.GetAllPlayers().First(p => p != null && !p.IsMe());
        static string Shown => Host.Show();
        static Ludo.SocketState State => SocketController.instance.GetSocketState();

        /// <summary>
        /// This walks up the base types, because a private field declared on a base class is not
        /// returned when asking the derived type.
        /// </summary>
        static T F<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                if (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                    return (T)f.GetValue(target);
            throw new ArgumentException(name);
        }

        static JObject LogIn(string user, string password)
        {
            using var http = new HttpClient();
            var body = new StringContent(JsonConvert.SerializeObject(new { userName = user, password }), Encoding.UTF8, "application/json");
            var reply = JObject.Parse(http.PostAsync("http://127.0.0.1:3000/auth/login", body).Result.Content.ReadAsStringAsync().Result);
            var details = reply["data"].ToObject<PlayerGameDetails>();
            // The token arrives beside "data", not inside it, so it is copied into the details by
            // hand.
            details.userToken = (string)reply["token"];
            PlayerDataManager.SetPlayerData(details);
            return reply;
        }

        // The menu's choice, then the scene opened as the hub's lobby opens it.
        static void Open(Action<MatchDetails> choose)
        {
            // The scene host starts only once; later opens reuse its GlobalGameManager and its
            // match details.
            if (GlobalGameManager.instance == null) Host.Start("Ludo");
            choose(Match);
            SceneManager.LoadScene("Ludo");
            EngineHost.Frame();
        }

        // player2: the user whose wallet no other area's tests count.
        static void OpenOnline(bool quick, string user = "player2", string password = "secret2")
        {
            LogIn(user, password);
            Open(m => { m.gameMode = GameMode.ONLINE; m.numberOfPlayers = 2; m.isQuickMode = quick; m.roomId = "1"; m.entryAmount = 10; });
        }

        /// <summary>
        /// All three must hold: board built, socket in game, searching screen gone.
        /// </summary>
        static bool Started => Game.IsBoardInitialized() && State == Ludo.SocketState.Game_Running && SearchingScreenManager.instance == null;

        // Frames as fast as they run, with the game clock sped up; the local player rolls and picks the first token.
        static bool FastForward(Func<bool> done, float seconds = 15, bool play = true)
        {
            // At 60 times speed one real second is a game minute; the scale goes back to 1 so
            // later waits run in real time.
            Time.timeScale = 60;
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                if (play) PlayMyTurn();
                EngineHost.Frame();
            }
            Time.timeScale = 1;
            return done();
        }

        static void PlayMyTurn()
        {
            // This does nothing unless it is the local player's turn.
            if (Game == null || Game.GetCurrentPlayer() == null || !Game.GetCurrentPlayer().IsMe()) return;
            Me.GetDice().OnClickOnDice();
            // If no token can move, the roll alone ends the turn.
            Me.GetAllTokens().FirstOrDefault(t => t.IsActive())?.OnClickOnToken();
        }

        // The active object whose path ends with the given one.
        static GameObject Find(string path) => UnityEngine.Object.FindObjectsOfType<Transform>()
            .FirstOrDefault(t => ("/" + string.Join("/", PathOf(t))).EndsWith("/" + path))?.gameObject;
        static IEnumerable<string> PathOf(Transform t) => t.parent == null ? new[] { t.name } : PathOf(t.parent).Append(t.name);
        static string TextOf(string path) => Find(path).GetComponent<Text>().text;

        /// <summary>
        /// This is null while no message is open.
        /// </summary>
        static string MessageShown => UnityEngine.Object.FindObjectOfType<MessageScript>() is MessageScript m ? F<Text>(m, "messageText").text : null;

        // ---- jobs

        [Fact]
        public void VsComputer_PlayedToTheEnd_WinnerScreenRanksEveryPlayer()
        {
            Open(m => { m.gameMode = GameMode.OFFLINE; m.numberOfPlayers = 2; });
            // With two players, the opponent sits in the UI slot opposite the local player.
            Assert.Equal(new[] { "You", "CPU_1" }, new[] { "PlayerUI0", "PlayerUI2" }.Select(ui => TextOf(ui + "/UserName")));

            Assert.True(FastForward(() => Shown.Contains("WinnerScreen(Clone)/Panel/Message: "), 60));

            var players = Game.GetAllPlayers().Where(p => p != null).ToList();
            var winner = players.Single(p => p.GetPlayerData().userId == Match.winnersList[0]);
            Assert.True(winner.IsWon() && winner.GetAllTokens().All(t => t.GetCurrentPos() == TokenScript.END_POS));
            // Every player at the table ends up in the winners list.
            Assert.Equal(players.Select(p => p.GetPlayerData().userId).OrderBy(id => id), Match.winnersList.OrderBy(id => id));
            Assert.Contains("Panel/Message: " + (winner.IsMe() ? "You Won" : "You Lose"), Shown);
            Assert.Contains("Rank1/Name: " + winner.GetPlayerData().userName, Shown);
            Assert.Contains("Rank2/Name: ", Shown);
        }

        [Fact]
        public void Online_FindsAnOpponent_PlaysTimedTurns_AndEndsWithTheResult()
        {
            OpenOnline(quick: true);
            Assert.True(RunUntil(() => Shown.Contains("2Players/0/Name: player2") && Shown.Contains("Message: Waiting for opponent")));
            Assert.True(RunUntil(() => Started, 8));
            Assert.Matches("TableId: Table ID: \\d+", Shown);
            var opponent = Opponent;
            Assert.True(RunUntil(() => opponent.GetAllTokens().All(t => t.GetCurrentPos() == 1), 3));

            bool timerSeen = false, opponentMoved = false;
            var opening = opponent.GetAllTokens().Select(t => t.GetCurrentPos()).ToArray();
            Assert.True(RunUntil(() =>
            {
                // A fill strictly between 0 and 1 means a turn timer is counting down.
                timerSeen |= Game.GetCurrentPlayer() is PlayerScript turn && F<Image>(turn, "timerBar").fillAmount is float fill && fill > 0 && fill < 1;
                PlayMyTurn();
                opponentMoved |= !opponent.GetAllTokens().Select(t => t.GetCurrentPos()).SequenceEqual(opening);
                return WinningScreenManager.instance != null;
            }, 40));
            Assert.True(timerSeen);
            Assert.True(opponentMoved);
            bool won = Match.winnersList[0] == Me.GetPlayerData().userId;
            // Entry 10 from each of 2 players is 20, less 10 % commission, so 18. A loss costs the
            // entry, 10.
            Assert.True(RunUntil(() => Shown.Contains("Coins: " + (won ? "+18" : "-10"))));
            Assert.Contains("Panel/Message: " + (won ? "You Won" : "You Lose"), Shown);
        }

        [Fact]
        public void PrivateRoom_CreatorSeesTheCode_FriendJoinsByIt_WrongCodeGetsTheServersNo()
        {
            LogIn("player1", "secret1");
            Open(m => { m.gameMode = GameMode.PlAY_WITH_FRIENDS; m.isRoomCreator = true; m.numberOfPlayers = 4; m.entryAmount = 50; m.roomId = "2"; });
            Assert.True(RunUntil(() => Shown.Contains("RoomCodeScreen/RoomCode/Text: ")));
            string code = TextOf("RoomCodeScreen/RoomCode/Text");
            Assert.Matches("^[A-Z0-9]{6}$", code);
            Assert.Contains("RoomCodeScreen/Entry/Text: 50", Shown);

            LogIn("player2", "secret2");
            Open(m => m.isRoomCreator = false);
            Assert.True(RunUntil(() => Shown.Contains("Enter the room code")));
            var input = Find("JoinRoomScreen/RoomCode").GetComponent<InputField>();
            input.SetTextFromHost("NOROOM");
            PlayWithFriendsModeManager.instance.OnClickOnButton("submit_room_code");
            Assert.True(RunUntil(() => MessageShown == "Room details not found"));

            input.SetTextFromHost(code.ToLowerInvariant());
            PlayWithFriendsModeManager.instance.OnClickOnButton("submit_room_code");
            Assert.True(RunUntil(() => Shown.Contains("RoomDetailsScreen/Winning/Text: ")));
            // 4 seats at 50 is 200, less 10 % commission, so 180.
            Assert.Contains("RoomDetailsScreen/Winning/Text: 180", Shown);
            Assert.Contains("RoomDetailsScreen/Entry/Text: 50", Shown);
            Assert.Equal(code, Match.tableId);
        }

        [Fact]
        public void Chat_MessageAndEmoji_SentAndReceived_EmptyMessageRefused()
        {
            OpenOnline(quick: false);
            Assert.True(RunUntil(() => Started, 8));
            InGameUiManager.instance.ShowScreen(InGameScreens.Chat);
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ChatManager>() != null));
            var chat = UnityEngine.Object.FindObjectOfType<ChatManager>();
            chat.OnClickOnButton("send");
            // An empty message is refused with a prompt, and the chat screen stays open.
            Assert.True(RunUntil(() => MessageShown == "Please enter any message to send"));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ChatManager>());

            chat.inputField.SetTextFromHost("Good luck!");
            chat.OnClickOnButton("send");
            Assert.True(RunUntil(() => Shown.Contains("PlayerUI0/Message/Text: Good luck!")));
            var emoji = F<Image>(Opponent, "emojiImage");
            Assert.True(RunUntil(() => emoji.gameObject.activeInHierarchy && emoji.sprite != null));
        }

        [Theory]
        [InlineData(true, "Congratulations! you won.", 8)]
        [InlineData(false, "Wrong answer you lost this quiz and lost your winning amounts also. but dont worry table entry amount will get refunded to your account.", 0)]
        public void Winner_AnswersTheQuizInTime(bool right, string popUp, double gain)
        {
            // The reply is kept for its socket token and for restoring player1's wallet
            // afterwards.
            var friend = LogIn("player1", "secret1");
            OpenOnline(quick: false);
            // The wallet is read before the entry fee is taken.
            double wallet = PlayerDataManager.GetPlayerGameDetails().totalWallet;
            // A second real player at the same table, who leaves once the match has started.
            var options = new SocketOptions { AutoConnect = false, AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>(new Dictionary<string, string> { ["token"] = (string)friend["token"] }) };
            var other = new SocketManager(new Uri("https://www.game-server.example:3012/socket.io/"), options);
            string table = null;
            // These parameters match what OpenOnline sets: room "1", 2 players, entry 10.
            other.Socket.On(SocketIOEventTypes.Connect, (ConnectResponse r) => other.Socket.Emit("joinRoom", new { roomId = "1", players = "2", gameMode = "Classic", betValue = "10" }));
            other.Socket.On<string>("playerObject", json => table = (string)JArray.Parse(json)[0]["tableId"]);
            try
            {
                other.Open();
                Assert.True(RunUntil(() => Started, 8));
                Assert.Equal("player1", Opponent.GetPlayerData().userName);
                // The opponent leaving makes player2 the winner, which brings up the quiz.
                other.Socket.Emit("leftFromTable", new { tableId = table });

                Assert.True(RunUntil(() => Shown.Contains("Quiz/Question: "), 10));
                Assert.Contains("Coins: +18", Shown);
                string question = TextOf("Quiz/Question");
                var quiz = JObject.Parse(File.ReadAllText(Path.Combine(ServerFixture.RepoRoot, "stubs", "server", "data.json")))["ludo"]["quiz"].First(q => (string)q["queTitle"] == question);
                string answer = (string)quiz[(string)quiz["answer"]];
                // This picks the correct option when right is true, otherwise the first wrong one.
                var pick = Enumerable.Range(0, 4).Select(i => "Quiz/Answer" + i).First(a => (TextOf(a + "/Option") == answer) == right);
                Host.Click(pick);
                Host.Click("Quiz/Submit");
                Assert.True(RunUntil(() => MessageShown == popUp));
                // After submitting, exactly one option is marked correct, whatever was picked.
                string marked = Enumerable.Range(0, 4).Select(i => "Quiz/Answer" + i).Single(a => Find(a + "/Correct") != null);
                Assert.Equal(answer, TextOf(marked + "/Option"));

                PlayerDataManager.FetchLudoUserDetails();
                // Right: 18 won less the entry of 10 gives +8. Wrong: the entry is refunded, so 0.
                Assert.True(RunUntil(() => PlayerDataManager.GetPlayerGameDetails().totalWallet == wallet + gain));
            }
            finally
            {
                other.Close();
                using var http = new HttpClient();
                // The finally block restores player1's wallet to its value at login, whatever the
                // match paid out.
                var restore = new { @event = "user", userName = "player1", set = new { totalWallet = (double)friend["data"]["totalWallet"] } };
                http.PostAsync("http://127.0.0.1:3000/admin/update", new StringContent(JsonConvert.SerializeObject(restore), Encoding.UTF8, "application/json")).Wait();
            }
        }

        [Fact]
        public void Leave_AfterConfirming_GoesBackToTheHub()
        {
            Open(m => m.gameMode = GameMode.OFFLINE);
            RunUntil(() => Game.GetCurrentPlayer() != null);
            Input.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            // Escape asks before leaving; No keeps the match scene.
            Assert.True(RunUntil(() => MessageShown == "Are you sure you wants to exit?"));
            UnityEngine.Object.FindObjectOfType<MessageScript>().OnClickOnNo();
            RunUntil(() => false, 0.5f);
            Assert.Equal("Ludo", SceneManager.GetActiveScene().name);

            Input.PressKey(KeyCode.Escape);
            EngineHost.Frame();
            Assert.True(RunUntil(() => MessageShown == "Are you sure you wants to exit?"));
            UnityEngine.Object.FindObjectOfType<MessageScript>().OnClickOnYes();
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Main", 4));
            Assert.True(Game == null);
        }

        [Fact]
        public void SocketDrop_Reconnects_AndTheMatchGoesOn()
        {
            OpenOnline(quick: false);
            Assert.True(RunUntil(() => Started, 8));
            string table = Match.tableId;
            SocketController.instance.DisconnectSocket();
            Assert.True(RunUntil(() => State == Ludo.SocketState.ReConnecting, 10));
            Assert.True(RunUntil(() => State == Ludo.SocketState.Game_Running, 6));
            // The reconnect brings back the same table, not a new match.
            Assert.Equal(table, Match.tableId);
            Assert.True(Game.IsBoardInitialized());
        }

        // ---- the rules and branches the jobs rest on

        [Fact]
        public void Tokens_LeaveTheBaseOnlyOnASix_AndNeverOvershootHome()
        {
            Open(m => { m.gameMode = GameMode.OFFLINE; m.numberOfPlayers = 2; });
            Game.StopGame();
            var token = Me.GetAllTokens()[0];
            Assert.False(token.CheckMovableToken(DiceNumber.FIVE));
            Assert.True(token.CheckMovableToken(DiceNumber.SIX));
            // From 53, a four is the largest roll that still fits before home; five and six would
            // overshoot.
            token.ValidatePos(53);
            Assert.True(token.CheckMovableToken(DiceNumber.FOUR));
            Assert.False(token.CheckMovableToken(DiceNumber.FIVE));
            Assert.False(token.CheckMovableToken(DiceNumber.SIX));
            Assert.True(token.IsInHomeLane());
            // A token in the home lane has no square on the shared track, so it reports -1.
            Assert.Equal(-1, token.GetGlobalPos());
            token.ValidatePos(50);
            Assert.Equal(50, token.GetGlobalPos());
            Opponent.GetAllTokens()[0].ValidatePos(50);
            // The opponent's squares are counted 26 further on, wrapping at 52: 50 + 26 − 52 = 24.
            Assert.Equal(24, Opponent.GetAllTokens()[0].GetGlobalPos());
        }

        [Theory]
        [InlineData(33, 10, DiceNumber.THREE, 0)]
        [InlineData(6, 35, DiceNumber.THREE, 35)]
        public void Capture_SendsTheOpponentHome_ExceptOnASafeSquare(int mine, int theirs, DiceNumber roll, int theirsAfter)
        {
            Open(m => { m.gameMode = GameMode.OFFLINE; m.numberOfPlayers = 2; });
            Game.StopGame();
            var victim = Opponent.GetAllTokens()[1];
            Me.GetAllTokens()[2].ValidatePos(mine);
            victim.ValidatePos(theirs);
            Me.OnTokenMoveEventFound(2, roll);
            // The token ends (int)roll + 1 squares on.
            Assert.True(FastForward(() => Me.GetAllTokens()[2].GetCurrentPos() == mine + (int)roll + 1 && !victim.IsTokenMoving(), 5));
            // Another 0.3 s so that a captured token has time to be sent home.
            FastForward(() => false, 0.3f);
            Assert.Equal(theirsAfter, victim.GetCurrentPos());
        }

        [Theory]
        [InlineData(DiceNumber.SIX, true)]
        [InlineData(DiceNumber.TWO, false)]
        public void AfterAMove_ASixGivesAnotherTurn_OtherNumbersPassIt(DiceNumber roll, bool again)
        {
            Open(m => { m.gameMode = GameMode.OFFLINE; m.numberOfPlayers = 2; });
            // This waits without playing until the dice are offered to the local player.
            Assert.True(FastForward(() => Game.GetCurrentPlayer() == Me && F<Button>(Me.GetDice(), "diceButton").interactable, 10, play: false));
            Me.GetAllTokens()[0].ValidatePos(5);
            Me.OnTokenMoveEventFound(0, roll);
            Assert.True(FastForward(() => Me.GetAllTokens()[0].GetCurrentPos() == 5 + (int)roll + 1 && !Me.GetAllTokens()[0].IsTokenMoving(), 5, play: false));
            // One game second after the move, the turn has either passed on or stayed.
            float switched = Time.time + 1;
            FastForward(() => Time.time > switched, 5, play: false);
            Assert.Equal(again, Game.GetCurrentPlayer() == Me);
        }

        [Theory]
        [InlineData("{\"isBotWinner\":\"Yes\"}", true)]
        [InlineData("{\"isBotWinner\":\"No\"}", false)]
        public void BotWinnerFlag_IsReadFromThePayload(string payload, bool flag)
        {
            Open(m => m.gameMode = GameMode.OFFLINE);
            // The flag arrives as the strings "Yes" and "No" in the payload.
            Game.OnBotFound(payload);
            Assert.Equal(flag, Game.IsBotWinner());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Music_PlaysAtTheStartOnlyWhenItIsOn(bool on)
        {
            Host.Start("Ludo");
            GlobalGameManager.instance.GetSettingsData().isMusicOn = on;
            SceneManager.LoadScene("Ludo");
            EngineHost.Frame();
            // Two frames pass before the music state is read.
            EngineHost.Frame();
            Assert.Equal(on, SoundManager.instance.bgMusic.isPlaying);
        }

        [Fact]
        public void ResumedWhileSearching_RejoinsTheTableTheServerNames()
        {
            OpenOnline(quick: false);
            // Paused once the connection is settled, a second before the countdown ends.
            Assert.True(RunUntil(() => Shown.Contains("SearchingScreen(Clone)/Panel/Time: 00:1")));
            string table = Match.tableId;
            // Resuming the app (pause false) makes it reconnect while still searching.
            EngineHost.SendApplicationPause(false);
            Assert.True(RunUntil(() => State == Ludo.SocketState.ReConnecting, 5));
            // The rejoin uses the table id the server gave before the pause.
            Assert.Equal(table, F<string>(SocketController.instance, "TABLE_ID"));
            Assert.True(RunUntil(() => Started, 8));
            Assert.Equal(table, Match.tableId);
        }
    }
}
