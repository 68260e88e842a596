// Super Over, entered from the hub's lobby as a user would: follow the match ball by ball, bet on the next ball and
// leave; then the rules those jobs rest on (winner popup, bet errors, score rows).
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using Newtonsoft.Json;
using SuperOverGame;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Each test enters Super Over fresh from the lobby and reads the game's UI through WinKit by
    /// object path, waiting on changes with RunUntil.
    /// </summary>
    public class SuperOverTests : EngineTest
    {
        static string Text(string path) => WinKit.Text(path);
        static double Wallet => WinKit.Wallet;
        /// <summary>
        /// Counts card slots 1 to 12 whose text is not empty, so a full match of two six-ball
        /// innings gives at most 12.
        /// </summary>
        static int Balls => Enumerable.Range(1, 12).Count(i => !string.IsNullOrEmpty(Text("Balls/Cards/" + i)));
        static string Remaining => Text("Header/RemainingTime");

        /// <summary>
        /// Waits until the manager exists and the Board/Ball text is filled, so later reads see a
        /// populated board rather than an empty UI.
        /// </summary>
        static void EnterSuperOver()
        {
            WinKit.Enter(GameTypes.SuperOver);
            Assert.True(RunUntil(() => SuperOverGameManager.instance != null && !string.IsNullOrEmpty(Text("Board/Ball"))));
        }

        /// <summary>
        /// Builds score-board rows from (code, team) pairs. Code 5 becomes a wicket with 0 runs,
        /// code 7 becomes 0 runs with no wicket, and any other code counts as its own runs. ballNo
        /// cycles 1 to 6 by position. For example, seven entries get ballNo 1 to 6 and then 1
        /// again, so the seventh starts the second innings.
        /// </summary>
        static List<object> Board(params (int number, string team)[] balls) => balls.Select((b, i) => (object)new
        {
            ballNo = i % 6 + 1, run = b.number == 5 || b.number == 7 ? 0 : b.number, wicket = b.number == 5 ? 1 : 0, b.number, battingTeam = b.team
        }).ToList();

        // A table message of a room that no live table feeds (the test sets the room's id to it first).
        static string Message(string state, List<object> board, object history) => JsonConvert.SerializeObject(new
        {
            success = 1, message = "", roulleteRoomId = 999,
            data = new { gameState = new { state }, superOver = new { totalBall = board.Count, scoreBoard = board }, matchHistory = history }
        });

        [Fact]
        public void SuperOver_EnterAndFollowTheMatchBallByBall()
        {
            EnterSuperOver();
            // The first spot's payout ratio is shown as 9.00.
            Assert.Equal("9.00", Text("Spots/1/Ratio"));
            int balls = Balls;
            // The next ball is bowled within one betting and result time.
            Assert.True(RunUntil(() => Balls != balls && Balls > 0, 30));
            // Reads cards 1 to Balls, which assumes the cards fill from slot 1 with no gaps.
            var cards = Enumerable.Range(1, Balls).Select(i => Text("Balls/Cards/" + i)).ToList();
            Assert.Equal(cards.Last(), Text("Balls/LastBall"));
            Assert.All(cards, c => Assert.Contains(c, new[] { "0", "1", "2", "3", "4", "6", "W" }));
            // The first innings' balls fill its strip and make its score: runs/wickets (overs).
            string first = SuperOverGameManager.instance._firstBattingTeam == "RSA" ? "RSA" : "ENG";
            var innings = cards.Take(6).ToList();
            // Wickets are the W cards and runs sum every other card. For example, cards 4, W, 6
            // give 10/1 and the score "ENG    10/1 (0.3)".
            int runs = innings.Where(c => c != "W").Sum(int.Parse), wickets = innings.Count(c => c == "W");
            Assert.Equal(innings, Enumerable.Range(1, innings.Count).Select(i => Text("Overs/" + first + "/" + i)));
            Assert.Equal(first + "    " + runs + "/" + wickets + " (0." + innings.Count + ")", Text("Score/First"));
            Assert.Equal(first + ":", Text("Score/FirstLabel"));
            // Each of the ten history slots is either empty or one of the letters E, R or T.
            Assert.All(Enumerable.Range(1, 10).Select(i => Text("Overs/History/" + i)), h => Assert.Contains(h, new[] { "", "E", "R", "T" }));
        }

        [Fact]
        public void SuperOver_BetOnTheNextBallSeeTheWalletChangeAndLeave()
        {
            // Only a countdown above 4 counts, because bets lock 2 seconds before the ball and the
            // clicks and submit need time.
            EnterSuperOver();
            // Betting open with time to spare (bets lock 2 seconds before the ball).
            Assert.True(RunUntil(() => Remaining is string t && int.TryParse(t, out int s) && s > 4
                && WinKit.Find("Board/Submit").GetComponent<Button>().interactable, 16));
            double wallet = Wallet;
            WinKit.Click("Board/Amounts/50");
            var spot = WinKit.Find("Spots/3").GetComponent<BetButtonScript>();
            // A chip is placed on spot 3 by pressing and then releasing the pointer on its bet
            // button.
            spot.OnPointerDown(new PointerEventData(null));
            spot.OnPointerUp(new PointerEventData(null));
            Assert.Equal("50", Text("Board/TotalBet"));
            Assert.Equal("50", WinKit.Find("Chips/SuperOverChip(Clone)/Text").GetComponent<Text>().text);
            // The header balance drops as soon as the chip is placed. The wallet itself only
            // changes after SubmitBet below.
            Assert.Equal(UIUtility.MakeString(wallet - 50), Text("Header/Balance"));
            SuperOverBetHandller.instance.SubmitBet();
            Assert.True(RunUntil(() => Wallet == wallet - 50));
            // Once a bet is submitted, the Submit button stays disabled for that ball.
            Assert.False(WinKit.Find("Board/Submit").GetComponent<Button>().interactable);

            // The ball settles the bet: the board empties and the wallet keeps the stake or pays 9 times it.
            int balls = Balls;
            // Settlement is seen as a new ball arriving together with the board's total bet
            // resetting to "0".
            Assert.True(RunUntil(() => Balls != balls && Text("Board/TotalBet") == "0", 12));
            bool won = Text("Balls/LastBall") == "3";
            // Spot 3 wins on a ball of 3 and pays 9 times the stake. For a 50 stake that is 450,
            // so the wallet ends at the start value plus 400; on a loss it stays 50 lower.
            Assert.True(RunUntil(() => Wallet == wallet - 50 + (won ? 450 : 0)));
            Assert.Equal(UIUtility.MakeString(Wallet), Text("Header/Balance"));

            SuperOverInGameUiManager.instance.HandleClickEvent("close");
            // Leaving destroys the game manager and shows the Super Over room in the lobby again.
            Assert.True(RunUntil(() => SuperOverGameManager.instance == null && WinKit.Room(GameTypes.SuperOver).parentObject.activeInHierarchy));
        }

        // ---- rules

        [Fact]
        public void WinnerPopUp_ShowsOncePerFinishedMatch()
        {
            EnterSuperOver();
            GameManager.instance.GetCurrentRoomData().roulleteRoomId = 999;
            // In this match ENG scores six sixes (36) and RSA scores six singles (6).
            var match = Board(Enumerable.Repeat((6, "ENG"), 6).Concat(Enumerable.Repeat((1, "RSA"), 6)).ToArray());
            // Two finished matches, with the latest won by ENG.
            var over = new[] { new { winner = "RSA", firstBattingTeam = "ENG", scoreBoard = Board((1, "ENG")) }, new { winner = "ENG", firstBattingTeam = "ENG", scoreBoard = match } };
            var popup = SuperOverGameManager.instance.transform.Find("Canvas/WinnerPopUp").gameObject;
            // A betting message whose history ends in an unfinished match ("NA") sets the starting
            // point before any result arrives.
            SuperOverGameManager.instance.OnTableMessageFound(Message("betting", Board(), new[] { new { winner = "NA", firstBattingTeam = "ENG", scoreBoard = Board() } }));

            // The result message shows the popup with the latest winner.
            SuperOverGameManager.instance.OnTableMessageFound(Message("result", match, over));
            Assert.True(popup.activeSelf);
            Assert.Equal("Team ENG", Text("WinnerPopUp/Text"));
            // History slots 9 and 10 hold the last two winners' letters, with the newer one in
            // slot 10.
            Assert.Equal(new[] { "R", "E" }, new[] { 9, 10 }.Select(i => Text("Overs/History/" + i)));
            // The popup closes by itself within the wait limit.
            Assert.True(RunUntil(() => !popup.activeSelf, 7));
            // Every later message of the finished match leaves it closed; the next finished match shows again.
            SuperOverGameManager.instance.OnTableMessageFound(Message("result", match, over));
            // The test runs a frame so that any delayed reopening of the popup would show up
            // before the assertion.
            EngineHost.Frame();
            Assert.False(popup.activeSelf);
            var next = new[] { over[0], over[1], new { winner = "NA", firstBattingTeam = "RSA", scoreBoard = Board() } };
            SuperOverGameManager.instance.OnTableMessageFound(Message("betting", Board(), next));
            // The third match first arrives unfinished and then finishes as a tie, which is shown
            // as "Match Drawn". All entries share one anonymous type, so the element can be
            // replaced.
            next[2] = new { winner = "TIE", firstBattingTeam = "RSA", scoreBoard = match };
            SuperOverGameManager.instance.OnTableMessageFound(Message("result", match, next));
            Assert.True(popup.activeSelf);
            Assert.Equal("Match Drawn", Text("WinnerPopUp/Text"));
        }

        [Fact]
        public void Scores_SwapRowsWhenRsaBatsFirstAndCapTheOverAtSixBalls()
        {
            EnterSuperOver();
            GameManager.instance.GetCurrentRoomData().roulleteRoomId = 999;
            // RSA bats first and scores 4, W, 6, 0, 1, 2, giving 13 runs for 1 wicket in six
            // balls. The seventh ball is ENG's first, a six.
            var board = Board((4, "RSA"), (5, "RSA"), (6, "RSA"), (7, "RSA"), (1, "RSA"), (2, "RSA"), (6, "ENG"));
            var history = new[] { new { winner = "NA", firstBattingTeam = "RSA", scoreBoard = board } };
            SuperOverGameManager.instance.OnTableMessageFound(Message("betting", board, history));
            Assert.Equal("RSA    13/1 (0.6)", Text("Score/First"));
            Assert.Equal("ENG    6/0 (0.1)", Text("Score/Second"));
            Assert.Equal("RSA:", Text("Score/FirstLabel"));
            // With one ENG ball already bowled, the next ball is ENG's second.
            Assert.Equal("ENG Ball 2", Text("Board/Ball"));
            // The RSA strip shows code 5 as W and code 7 as 0.
            Assert.Equal(new[] { "4", "W", "6", "0", "1", "2" }, Enumerable.Range(1, 6).Select(i => Text("Overs/RSA/" + i)));

            // At the innings break the next ball is the second innings' first.
            var firstInnings = Board(Enumerable.Repeat((1, "ENG"), 6).ToArray());
            // After exactly six ENG balls, the next ball switches to RSA.
            SuperOverGameManager.instance.OnTableMessageFound(Message("betting", firstInnings, new[] { new { winner = "NA", firstBattingTeam = "ENG", scoreBoard = firstInnings } }));
            Assert.Equal("RSA Ball 1", Text("Board/Ball"));
        }

        [Fact]
        public void BetErrors_ShowTheirMessageInThisGameAndLeaveOnOk()
        {
            EnterSuperOver();
            // The "already placed" error opens no message dialog.
            SuperOverGameManager.instance.OnBetSubmitResponseFound(JsonConvert.SerializeObject(new { success = 0, message = "Bet already placed for this ball", data = (object)null }));
            Assert.Empty(WinKit.FindAll("Canvas/Message/descText"));
            // Any other bet error opens the message dialog, with "Unable to submit bet : " in
            // front of the server's text.
            SuperOverGameManager.instance.OnBetSubmitResponseFound(JsonConvert.SerializeObject(new { success = 0, message = "Insufficient balance", data = (object)null }));
            var message = WinKit.Find("Canvas/Message").GetComponent<MessageScript>();
            Assert.Equal("Unable to submit bet : Insufficient balance", message.descText.text);
            // Pressing OK on the error leaves the game and returns to the lobby room.
            message.OnClickOnOk();
            Assert.True(RunUntil(() => SuperOverGameManager.instance == null && WinKit.Room(GameTypes.SuperOver).parentObject.activeInHierarchy));
        }
    }
}
