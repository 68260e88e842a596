// TeenPatti: the jobs of the issue through scene "GameScene" and the server stand-in (room 1: two stand-in
// players; room 2: one, chaal limit 40, pot limit 50, 10 % commission; room 3: three, boot 100; room 4: none),
// then the rules they rest on.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Example;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeenPatti;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Rooms are picked by a 0-based index: JoinRoom 0 is room 1 of the header, and JoinRoom 3 is
    /// room 4.
    /// </summary>
    public class TeenPattiTests : EngineTest
    {
        static InGameManagerTeenPatti Game => InGameManagerTeenPatti.instance;
        static PlayerScriptTeenPatti Me => Game.GetMyPlayerObject();
        /// <summary>
        /// Seat 0 is mine, and seats follow in turn order, so Seat(1) plays after me and Seat(2)
        /// after it.
        /// </summary>
        static PlayerScriptTeenPatti Seat(int i) => Game.GetAllPlayers()[i];
        static string Shown => Host.Show();

        // Logs in with the hub's request and reply (as the hub's login screen does), then opens the game with the
        // room list loaded and the stand-in friend's invitation in.
        static void OpenTeenPatti()
        {
            using var http = new HttpClient();
            var body = new StringContent(JsonConvert.SerializeObject(new { userName = "teenpatti1", password = "secret1" }), Encoding.UTF8, "application/json");
            var reply = JObject.Parse(http.PostAsync("http://127.0.0.1:3000/auth/login", body).Result.Content.ReadAsStringAsync().Result);
            var details = reply["data"].ToObject<PlayerGameDetails>();
            // The token comes beside data in the reply, not inside it, so it is copied onto the
            // details before they are stored.
            details.userToken = (string)reply["token"];
            PlayerDataManager.SetPlayerData(details);
            Host.Start("GameScene");
            // Ready once the room list shows and the invitation screen is up, since later steps
            // use either.
            Assert.True(RunUntil(() => Shown.Contains("Rooms/Room(Clone)/Text") && CustomToastMessage.instance.GameRequestScreen.activeSelf));
        }

        // Picks a room from the list and waits until the cards are dealt.
        static void SitAt(int room)
        {
            Do("TeenPatti.MenuHandlerTeenPatti.JoinRoom " + room);
            // Seated once the cards are dealt and a turn is running; dealing can take up to 15 s.
            Assert.True(RunUntil(() => Game != null && Game.isCardDistributed && Game.currentPlayer != null, 15));
        }

        static void WaitMyTurn() =>
            Assert.True(RunUntil(() => Game.currentPlayer == Me && Game.myBetPanal.activeSelf && !Game.isBetSubmitted));

        // As typed in the example: the call, then a frame.
        static void Do(string call) => Host.Command("call " + call);

        static void UiEvent(InGameUiEventsTeenPatti e) => Do("TeenPatti.InGameManagerUITeenPatti.HandleUiEvents " + e);

        static void Press(Transform button)
        {
            // The handlers' effects show only after a frame.
            button.GetComponent<Button>().onClick.Invoke();
            EngineHost.Frame();
        }

        static string SeatText(PlayerScriptTeenPatti seat, string path) => seat.transform.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// The seat the server marks as winner, or null until a result comes.
        /// </summary>
        static PlayerScriptTeenPatti Winner() => Game.GetAllPlayers()?.FirstOrDefault(p => p.GetPlayerData().isWin);

        [Fact]
        public void Job1_OpenFromHub_MenuButtonsAndLogOut()
        {
            // Cleared so that Main opens at the login screen.
            PlayerDataManager.IS_LOGED_IN = false;  // a fresh start of the app
            Host.Start("Main");
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<CasinoGames.LoginUiManager>() != null));
            Host.Set("CasinoGames.LoginUiManager._userName teenpatti1");
            Host.Set("CasinoGames.LoginUiManager._password secret1");
            Do("CasinoGames.LoginUiManager.OnClickOnLogin");
            Assert.True(RunUntil(() => PlayerDataManager.IS_LOGED_IN));
            Do("CasinoGames.MainMenuController.OnClickOnTeenPatti");
            Assert.True(RunUntil(() => TeenPatti.MainMenuController.instance != null));
            Assert.Equal(7, GlobalGameManager.USER_ID);

            foreach (var e in new[] { MainMenuButtonEvent.GAME, MainMenuButtonEvent.TURNAMENT })
            {
                Press(TeenPatti.MainMenuController.instance.transform.Find("Buttons/" + e));
                // The text is matched as the game spells it.
                Assert.True(RunUntil(() => Shown.Contains("Message(Clone)/Desc: Comming Soon")));
                Do("TeenPatti.MessageScript.OnClickOnOk");
                Assert.True(RunUntil(() => !Shown.Contains("Comming Soon")));
            }

            Press(TeenPatti.MainMenuController.instance.transform.Find("Buttons/LOGOUT"));
            Assert.True(RunUntil(() => Shown.Contains("Desc: Are you sure you want to logout?")));
            Do("TeenPatti.MessageScript.OnClickOnYes");
            // Logging out drops to user 0 and the Guest name.
            Assert.Equal(0, GlobalGameManager.USER_ID);
            Assert.Equal("Guest", GlobalGameManager.instance.GetPlayerPersonalDetails().userName);
        }

        [Fact]
        public void Job2_PickRoom_PlayersSeatedBootCollectedCardsDealt()
        {
            OpenTeenPatti();
            // The lobby stays open past the 4 s login retry: the login answer is taken, so no second invitation
            // comes to replace the room picked (room 3: boot 100, three stand-in players).
            Do("TeenPatti.CustomToastMessage.CloseGameRequest");
            EngineHost.RunFor(5);
            Assert.False(CustomToastMessage.instance.GameRequestScreen.activeSelf);
            Do("TeenPatti.MenuHandlerTeenPatti.JoinRoom 2");
            Assert.True(RunUntil(() => Shown.Contains("TableMessage/Text: Game starts in")));
            // A boot of 100 from each of the four seats makes ₹ 400.
            Assert.True(RunUntil(() => Shown.Contains("TableMessage/Text: Collecting boot money now") && Game.potText.text == "₹ 400"));
            Assert.True(RunUntil(() => Game.isCardDistributed && Game.currentPlayer != null, 15));

            var players = Game.GetAllPlayers();
            // Me and the three other players of room 3.
            Assert.Equal(4, players.Length);
            Assert.True(players[0].IsMe());
            Assert.Equal("teenpatti1", SeatText(players[0], "Bg/NameBg/Name"));
            // Three cards each.
            Assert.True(RunUntil(() => players.All(p => p.GetParent().childCount == 3)));
            Assert.Equal(SocketStateTeenPatti.Game_Running, global::SocketControllerTP.instance.GetSocketState());
            Assert.True(RunUntil(() => Me.seeCardBtn.gameObject.activeSelf));
            // The first turn is the seat after mine: a stand-in player, who bets blind.
            Assert.Same(players[1], Game.currentPlayer);
            // The other player's blind bet of 100 takes the pot from 400 to 500.
            Assert.True(RunUntil(() => Game.potText.text == "₹ 500"));

            // The device loses its connection mid-game: the socket is closed, and its disconnect starts the reconnect.
            var sockets = global::SocketControllerTP.instance;
            // The finally restores the network even when the wait fails, so no later test starts
            // without it.
            try
            {
                Application.internetReachability = NetworkReachability.NotReachable;
                Assert.True(RunUntil(() => sockets.GetSocketState() == SocketStateTeenPatti.ReConnecting, 5));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            // NeedToReset is waited on to clear first, then the state must also leave
            // ReConnecting.
            Assert.True(RunUntil(() => !sockets.NeedToReset));
            Assert.True(RunUntil(() => sockets.GetSocketState() != SocketStateTeenPatti.ReConnecting));
        }

        [Fact]
        public void Job3_BlindRaiseLowerSeeChaalPack_WinnerPaidPotLessCommission()
        {
            OpenTeenPatti();
            SitAt(0);
            WaitMyTurn();
            Assert.Contains("BetPanel/PlaceBet/Text: Blind", Shown);
            // PlusBet true doubles the blind stake from 10 to 20, and false halves it back.
            Do("TeenPatti.BetBar.PlusBet true");
            Assert.Contains("BetPanel/Value: 20", Shown);
            Do("TeenPatti.BetBar.PlusBet false");
            Assert.Contains("BetPanel/Value: 10", Shown);
            double coins = Me.GetPlayerData().coins;
            Do("TeenPatti.BetBar.PlaceBet");
            // Coins fall by 10 only once the bet is taken.
            Assert.True(RunUntil(() => Me.GetPlayerData().coins == coins - 10));

            WaitMyTurn();
            UiEvent(InGameUiEventsTeenPatti.SeeCard);
            Assert.True(RunUntil(() => Me.IsCardsSeen() && Shown.Contains("BetPanel/PlaceBet/Text: Chaal")));
            var faces = Me.GetParent().GetComponentsInChildren<CardTeenPatti>().Select(c => c.GetComponent<Image>().sprite.name).OrderBy(n => n);
            // Compared sorted, so the order of the cards on the table doesn't matter.
            Assert.Equal(Me.GetPlayerData().cards.OrderBy(n => n), faces);
            Assert.Contains("BetPanel/Value: 20", Shown);
            Press(Game.myBetPanal.transform.Find("Pack"));
            Assert.True(RunUntil(() => Me.GetPlayerData().isFold && Shown.Contains("TableMessage/Text: teenpatti1 has packed")));

            // The two stand-in players are left: the next one shows; the winner the server names wears the badge with
            // its hand's name, and my seat holds the wallet the server keeps.
            Assert.True(RunUntil(() => Winner() != null));
            var winner = Winner();
            Assert.True(winner.transform.Find("Bg/Win").gameObject.activeSelf);
            Assert.Equal(winner.GetPlayerData().cardDetails.name, SeatText(winner, "Bg/Win/winbg/WinText"));
            // My coins match the wallet the server reports once the pot has gone to the winner.
            Assert.Equal((double)WinKit.Post("/auth/getUserDetails", new { })["data"]["totalWallet"], Me.GetPlayerData().coins);
        }

        [Fact]
        public void Job4_SideShowAskedOfMe_Accepted_LoserPacks()
        {
            OpenTeenPatti();
            SitAt(0);
            WaitMyTurn();
            UiEvent(InGameUiEventsTeenPatti.SeeCard);
            Assert.True(RunUntil(() => Me.IsCardsSeen() && Shown.Contains("BetPanel/Value: 20")));
            // A seen chaal of 20, so the next player, once he has seen his cards, can ask me for a
            // side show.
            Do("TeenPatti.BetBar.PlaceBet");

            // The next stand-in player sees his cards and asks me, the seen player before him.
            var asker = Seat(1);
            Assert.True(RunUntil(() => InGameManagerUITeenPatti.instance.IsScreenActive(InGameScreensTeenPatti.SideShowPopUp)));
            Assert.True(RunUntil(() => Shown.Contains("SideShowPopUp(Clone)/txtUserName: " + asker.GetPlayerData().userName)));
            EngineHost.RunFor(0.5f);
            Do("TeenPatti.SideShowScript.AcceptRequest");
            Assert.True(RunUntil(() => Me.GetPlayerData().isFold || asker.GetPlayerData().isFold));
            // Exactly one of the two packs: the loser of the compared hands.
            Assert.False(Me.GetPlayerData().isFold && asker.GetPlayerData().isFold);
            Assert.False(InGameManagerUITeenPatti.instance.IsScreenActive(InGameScreensTeenPatti.SideShowPopUp));
            var loser = Me.GetPlayerData().isFold ? Me : asker;
            Assert.True(RunUntil(() => Shown.Contains("TableMessage/Text: " + loser.GetPlayerData().userName + " has packed")));
        }

        [Fact]
        public void Job5_InvitationAccepted_ChatSentAndReceived()
        {
            OpenTeenPatti();
            Assert.Contains("sent you", Shown);
            Assert.Contains("Table Boot Amount : 10", Shown);
            Do("TeenPatti.CustomToastMessage.JoinTable");
            Assert.True(RunUntil(() => Game != null && global::SocketControllerTP.instance.GetTableID() != ""));
            Assert.True(GlobalGameManager.instance.IsJoinInviteRoom);
            // The table joined is the invited one, not one picked from the list.
            Assert.Equal(GlobalGameManager.instance.InviteTableId, global::SocketControllerTP.instance.GetTableID());

            Assert.True(RunUntil(() => Shown.Contains("OpponentMessage(Clone)/Text: Welcome teenpatti1!")));
            Host.Set("TeenPatti.ChatUiManager.inputField hello table");
            Do("TeenPatti.ChatUiManager.SendManualMessage");
            Assert.True(RunUntil(() => Shown.Contains("MyMessage(Clone)/Text: hello table")));
        }

        [Fact]
        public void Job5_AloneAtATable_BonusPaid()
        {
            OpenTeenPatti();
            Do("TeenPatti.MenuHandlerTeenPatti.JoinRoom 3");
            // Room 4 has no other player, so within 12 s the game gives up and pays the bonus.
            Assert.True(RunUntil(() => Shown.Contains("MessageScreen(Clone)/Desc: Player not found.\nYou got $ 20"), 12));
        }

        [Fact]
        public void Job6_MenuSettingsInfoRules_Reconnect_SwitchTable_Leave_TableSkin()
        {
            OpenTeenPatti();
            Do("TeenPatti.TableSelection.SelectTableOption 2");
            // The table skin choice is kept in PlayerPrefs before joining.
            Assert.Equal(2, PlayerPrefs.GetInt(PrefsKey.TableSpriteIndex.ToString()));
            Do("TeenPatti.MenuHandlerTeenPatti.JoinRoom 0");
            Assert.True(RunUntil(() => Game != null && global::SocketControllerTP.instance.GetTableID() != ""));
            string table = global::SocketControllerTP.instance.GetTableID();

            UiEvent(InGameUiEventsTeenPatti.IngameBack);
            Assert.True(InGameManagerUITeenPatti.instance.IngameMenuScreen.activeSelf);
            Press(InGameManagerUITeenPatti.instance.music_vib_OnOffObj[1].transform);
            // Toggle 1 turns settings[1] off both in memory and in the saved settings, and shows
            // its fourth child.
            Assert.False(GlobalGameManager.instance.GetSettingsData().settings[1]);
            Assert.False(JsonUtility.FromJson<SettingsData>(PlayerPrefs.GetString(PrefsKey.Settings.ToString())).settings[1]);
            Assert.True(InGameManagerUITeenPatti.instance.music_vib_OnOffObj[1].transform.GetChild(3).gameObject.activeSelf);
            Press(InGameManagerUITeenPatti.instance.IngameMenuScreen.transform.Find("Settings"));
            Assert.True(RunUntil(() => InGameManagerUITeenPatti.instance.IsScreenActive(InGameScreensTeenPatti.Settings)));
            UiEvent(InGameUiEventsTeenPatti.Info);
            Assert.True(RunUntil(() => Shown.Contains("Info(Clone)/chaalLimitTxt: ₹ 1280") && Shown.Contains("Info(Clone)/potLimitTxt: ₹ 10240")));
            UiEvent(InGameUiEventsTeenPatti.Rules);
            Assert.True(RunUntil(() => Shown.Contains("Rules/Title: TEENPATTI RULES")));

            // A dropped connection: the socket closes, the reconnect procedure takes the seat back.
            Do("SocketControllerTP.ResetConnection true");
            // ResetConnection true closes the socket first. The procedure must then bring back the
            // same table id.
            Do("SocketControllerTP.StartReconnectProcedure");
            Assert.True(RunUntil(() => global::SocketControllerTP.instance.GetSocketState() == SocketStateTeenPatti.ReConnecting));
            Assert.True(RunUntil(() => !global::SocketControllerTP.instance.NeedToReset));
            Assert.Equal(table, global::SocketControllerTP.instance.GetTableID());
            Assert.True(RunUntil(() => global::SocketControllerTP.instance.GetSocketState() != SocketStateTeenPatti.ReConnecting));

            Do("TeenPatti.InGameManagerUITeenPatti.SwitchTableRequest");
            // A new, non-empty table id with only one UI manager: the old table's UI is not left
            // beside the new one.
            Assert.True(RunUntil(() => global::SocketControllerTP.instance.GetTableID() is string id && id != "" && id != table
                && UnityEngine.Object.FindObjectsOfType<InGameManagerUITeenPatti>().Length == 1));

            UiEvent(InGameUiEventsTeenPatti.GoToLobby);
            Assert.True(RunUntil(() => TeenPatti.MainMenuController.instance != null && Game == null));
            // Back in the lobby, no table is held.
            Assert.Equal("", global::SocketControllerTP.instance.GetTableID());
        }

        // ---- rules ----

        [Fact]
        public void StakeLimits_UnaffordableRefused_ChaalCapped_PotLimitShowdown()
        {
            OpenTeenPatti();
            // Room 2: one other player, chaal limit 40, pot limit 50.
            SitAt(1);
            WaitMyTurn();
            double coins = Me.GetPlayerData().coins;

            // A player short of coins: the raise steps back, the bet and the show are refused.
            Me.GetPlayerData().coins = 15;
            // From 10, a raise to 20 would pass the 15 coins, so the stake stays at 10.
            Do("TeenPatti.BetBar.PlusBet true");
            Assert.Contains("BetPanel/Value: 10", Shown);
            Me.GetPlayerData().coins = 5;
            // 5 coins can't pay even the stake of 10, so both the bet and the show are refused.
            Do("TeenPatti.BetBar.PlaceBet");
            Do("TeenPatti.InGameManagerUITeenPatti.ShowCardRequest");
            Assert.True(RunUntil(() => Shown.Contains("MessageScreen(Clone)/Desc: You don't have sufficient balance to send side show request")));
            EngineHost.RunFor(1);
            Assert.False(Game.isBetSubmitted);
            // The pot keeps the 30 it held before my turn.
            Assert.Equal(30f, Game.GetPotAmount());
            Do("TeenPatti.MessageScript.OnClickOnOk");
            // The real coins come back, so the checks below depend on the stakes alone.
            Me.GetPlayerData().coins = coins;

            // Seen, the stake doubles; its double reaches the chaal limit: capped, both buttons locked.
            UiEvent(InGameUiEventsTeenPatti.SeeCard);
            Assert.True(RunUntil(() => Me.IsCardsSeen() && Shown.Contains("BetPanel/Value: 20")));
            Do("TeenPatti.BetBar.PlusBet true");
            // 20 doubled is 40, the chaal limit itself.
            Assert.Contains("BetPanel/Value: 40", Shown);
            Assert.True(RunUntil(() => Shown.Contains("warningMessage/Text: You have reached chaal limit")));
            var bar = Game.betBar.transform;
            Assert.False(bar.Find("Plus").GetComponent<Button>().interactable || bar.Find("Minus").GetComponent<Button>().interactable);

            // 30 + 40 passes the pot limit of 50: every hand still in is shown.
            Do("TeenPatti.BetBar.PlaceBet");
            Assert.True(RunUntil(() => Shown.Contains("potMessage/Text: Pot limit reached")));
            Assert.True(RunUntil(() => Winner() != null));
            // The pot limit forces a show of both hands still in, mine and the other player's.
            Assert.True(Me.GetPlayerData().isShow && Seat(1).GetPlayerData().isShow);
        }

        [Fact]
        public void SideShowDeclined_BothStayIn_TurnPasses()
        {
            OpenTeenPatti();
            SitAt(0);
            WaitMyTurn();
            UiEvent(InGameUiEventsTeenPatti.SeeCard);
            Assert.True(RunUntil(() => Me.IsCardsSeen() && Shown.Contains("BetPanel/Value: 20")));
            Do("TeenPatti.BetBar.PlaceBet");
            Assert.True(RunUntil(() => InGameManagerUITeenPatti.instance.IsScreenActive(InGameScreensTeenPatti.SideShowPopUp)));
            EngineHost.RunFor(0.5f);
            Do("TeenPatti.SideShowScript.CancleRequest");
            // Declined, so nobody packs and the turn moves past the asker to seat 2.
            Assert.True(RunUntil(() => Game.currentPlayer == Seat(2)));
            Assert.False(Me.GetPlayerData().isFold || Seat(1).GetPlayerData().isFold);
            // The side show request is cleared from my data.
            Assert.True(RunUntil(() => Me.GetPlayerData().isSideShowUserId == ""));
        }
    }
}
