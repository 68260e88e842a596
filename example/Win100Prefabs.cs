// The Win100 (TormeZo) and Super Over scene prefabs, as the scene bundle holds them (asset names "Win100" and
// "SuperOver"): the managers with the child objects the code looks up by name or count — Win100's 10x10 contest
// panel, its amount grid (10 column, 10 row and 100 cell fields), the multiplier rows, the ticket, result, claim,
// cancel, support, advance-draw and team screens with their row prefabs; Super Over's 7 bet spots (one per
// SuperOverNumber), chips, score and ball strips and the winner popup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CasinoGames;
using SuperOverGame;
using TMPro;
using TormeZo;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Host
    {
        /// <summary>
        /// Builds both prefabs at once and registers each under its bundle asset name, Win100 or
        /// SuperOver.
        /// </summary>
        static void RegisterWinPrefabs()
        {
            EngineHost.RegisterBundleAsset("Win100", Win100Prefab());
            EngineHost.RegisterBundleAsset("SuperOver", SuperOverPrefab());
        }


        /// <summary>
        /// Fetches a TMP_Text at path through Comp and sets its text, empty by default.
        /// </summary>
        static TMP_Text WinText(GameObject root, string path, string text = "")
        {
            var label = Comp<TMP_Text>(root, path);
            label.text = text;
            return label;
        }


        /// <summary>
        /// Makes the object at path and deactivates it, for screens and popups that start hidden.
        /// </summary>
        static GameObject WinHidden(GameObject root, string path)
        {
            var go = Child(root, path);
            go.SetActive(false);
            return go;
        }

        // The message popup and the connecting screen every game screen list holds.
        static GameObject WinMessage(GameObject root)
        {
            // Child names match the MessageScript field names. The OK label sits under the
            // single-button popup, and Yes and No sit under the dual one.
            var message = Child(root, "Canvas/Message", typeof(MessageScript)).GetComponent<MessageScript>();
            message.descText = Comp<Text>(message.gameObject, "descText");
            message.singleButtonPopUp = Child(message.gameObject, "singleButtonPopUp");
            message.okButtonText = Comp<Text>(message.singleButtonPopUp, "okButtonText");
            message.dualbuttonPopUp = Child(message.gameObject, "dualbuttonPopUp");
            message.yesButtonText = Comp<Text>(message.dualbuttonPopUp, "yesButtonText");
            message.noButtonText = Comp<Text>(message.dualbuttonPopUp, "noButtonText");
            return message.gameObject;
        }

        /// <summary>
        /// Builds the Win100 root. WinGameManager handles the header and draw timing, and
        /// WinGameUiManager holds two screens. Then come the contest panel, column results, amount
        /// grid, team filter, and the ticket, result, day result, cancel, claim, support and
        /// advance draw screens.
        /// </summary>
        static GameObject Win100Prefab() => Prefab("Win100", root =>
        {
            var canvas = Child(root, "Canvas", typeof(Canvas));

            // Header: draw times, countdown, user, date, balance, last ticket.
            var game = root.AddComponent<WinGameManager>();
            // betLockTime is set to 10 through Field.
            Field(game, "betLockTime", 10);
            Field(game, "remainingTime", WinText(canvas, "Header/RemainingTime"));
            Field(game, "lastTransactionText", WinText(canvas, "Header/LastTicket"));
            Field(game, "lastPointsText", WinText(canvas, "Header/LastPoints"));
            Field(game, "_drawTimeData", new WinGameManager.DrawTimeData
            {
                drawTimeText = WinText(canvas, "Header/DrawTime"), drawDateText = WinText(canvas, "Header/DrawDate"),
                userNameText = WinText(canvas, "Header/UserName"), slotStartTimeText = WinText(canvas, "Header/SlotStart")
            });
            // The UI manager sits on its own Ui child outside the canvas and reaches the canvas
            // through _canvas and _rootObject.
            var ui = Child(root, "Ui", typeof(WinGameUiManager)).GetComponent<WinGameUiManager>();
            Field(ui, "_canvas", canvas.GetComponent<Canvas>());
            Field(ui, "_rootObject", canvas);
            Field(ui, "_footerText", WinText(canvas, "Footer"));
            Field(ui, "_TodayDateTime", WinText(canvas, "Header/Today"));
            Field(ui, "_userBalanceText", WinText(canvas, "Header/Balance"));
            // Two screens: the message popup from WinMessage and the Connecting object, whose
            // label is added next.
            Field(ui, "screens", new List<CasinoGames.Screens>
            {
                new CasinoGames.Screens { screenName = InGameScreens.Message, screenObject = WinMessage(root) },
                new CasinoGames.Screens { screenName = InGameScreens.Connecting, screenObject = Child(canvas, "Connecting") }
            });
            WinText(canvas, "Connecting/Label", "Connecting...");

            // Contest panel: 10 column headings, 10 columns of 10 contests (column*10+row), the "all" heading, select-all.
            var contests = Child(canvas, "Contests", typeof(ContestUiManager)).GetComponent<ContestUiManager>();
            // Heading c covers c*1000 to c*1000+999 in four digits; c=3 gives 3000-3999 and c=0
            // gives 0000-0999.
            for (int c = 0; c < 10; c++)
            {
                var heading = Child(contests.gameObject, "Headings/" + c);
                WinText(heading, "Label", (c * 1000).ToString("0000") + "-" + (c * 1000 + 999).ToString("0000"));
                Child(heading, "CheckMarkButton", typeof(Button));
                WinText(heading, "CheckMark/Text", "ticked");
                for (int r = 0; r < 10; r++)
                {
                    // Contest numbers run 00 to 99 as column*10+row in two digits; column 4 row 7
                    // is Columns/4/47, labelled 47. Each has a select button, a check-mark button
                    // and two marker labels.
                    var contest = Child(contests.gameObject, "Columns/" + c + "/" + (c * 10 + r).ToString("00"));
                    WinText(contest, "Label", (c * 10 + r).ToString("00"));
                    Child(contest, "SelectButton", typeof(Button));
                    Child(contest, "CheckMarkButton", typeof(Button));
                    WinText(contest, "ContestCheckMark/Text", "ticked");
                    WinText(contest, "ContestNormalSelectionBg/Text", "picked");
                }
            }
            // The all-columns heading and the select-all control each get a label and a ticked
            // mark, like the per-column headings.
            Child(contests.gameObject, "AllHeading/CheckMarkButton", typeof(Button));
            WinText(contests.gameObject, "AllHeading/Label", "All");
            WinText(contests.gameObject, "AllHeading/CheckMark/Text", "ticked");
            WinText(contests.gameObject, "SelectAll/Label", "Select all");
            WinText(contests.gameObject, "SelectAll/CheckMark/Text", "ticked");
            // The parents are found with Find after the loops above, so Headings, Columns and
            // AllHeading already exist; run earlier, Find would return null.
            Field(contests, "_contestUiData", new ContestUiManager.ContestUiData
            {
                contestHeadingButtonParent = contests.transform.Find("Headings"), allContestParent = contests.transform.Find("Columns"),
                selectAllHeadingContestButtonParent = contests.transform.Find("AllHeading")
            });
            // The column list starts empty; only the select-all button is wired here.
            Field(contests, "_contestHolder", new ContestUiManager.ContestHolder
            {
                columnsList = new List<ContestColumn>(), selectAllContestButton = Comp<Button>(contests.gameObject, "SelectAll")
            });

            // The results of the shown column's 10 contests.
            var history = Child(canvas, "ColumnResults", typeof(WinGameHistoryUiManager)).GetComponent<WinGameHistoryUiManager>();
            // Ten result labels named 0 to 9, one per row of the shown column.
            history.historyText = Enumerable.Range(0, 10).Select(r => WinText(history.gameObject, r.ToString())).ToArray();

            // Amount grid: a field per column, per row and per number of the contest; multipliers; total; submit.
            var board = Child(canvas, "Board", typeof(WinBettingHandller), typeof(WinGamePosChanger), typeof(GridLayoutScript));
            var multiplier = new WinBettingHandller.ChildData.MultiplierUiData
            {
                highMultiplierParent = Child(board, "Multiplier/High").transform, lowMultiplierParent = Child(board, "Multiplier/Low").transform,
                highMultiplierButton = Comp<Button>(board, "Multiplier/HighButton"), lowMultiplierButton = Comp<Button>(board, "Multiplier/LowButton")
            };
            // One high multiplier per row: row i's label reads Pts high[i], so row 6 shows Pts 20.
            // The low rows get empty labels.
            int[] high = { 2, 2, 4, 6, 10, 10, 20, 40, 50, 50 };
            // Each of the two multiplier parents gets ten rows, each with a label, a button and a
            // selected marker.
            foreach (var rows in new[] { multiplier.highMultiplierParent, multiplier.lowMultiplierParent })
                for (int i = 0; i < 10; i++)
                {
                    WinText(rows.gameObject, i + "/Text", rows == multiplier.highMultiplierParent ? "Pts " + high[i] : "");
                    Child(rows.gameObject, i + "/Button", typeof(Button));
                    WinText(rows.gameObject, i + "/Button/ActiveEffect/Text", "selected");
                }
            WinText(board, "Multiplier/HighButton/Label", "High");
            WinText(board, "Multiplier/LowButton/Label", "Low");
            // Ten column inputs and ten row inputs, each named 0 to 9.
            for (int i = 0; i < 10; i++)
            {
                Child(board, "Columns/" + i, typeof(TMP_InputField));
                Child(board, "Rows/" + i, typeof(TMP_InputField));
            }
            // A hundred cell inputs named 00 to 99 under Grid.
            for (int i = 0; i < 100; i++) Child(board, "Grid/" + i.ToString("00"), typeof(TMP_InputField));
            // ChildData is assembled after every field above exists, since Columns, Rows and Grid
            // are found by name.
            Field(board.GetComponent<WinBettingHandller>(), "_childData", new WinBettingHandller.ChildData
            {
                multiplierUiData = multiplier, columnFieldParent = board.transform.Find("Columns"), rowFieldParent = board.transform.Find("Rows"),
                matrixFieldParent = board.transform.Find("Grid"), totalBetText = WinText(board, "TotalBet"), submitButton = Comp<Button>(board, "Submit")
            });
            var grid = board.GetComponent<GridLayoutScript>();
            // The casts need these objects to carry a RectTransform; on a plain Transform they
            // would throw InvalidCastException.
            grid.parentTransform = (RectTransform)board.transform.Find("Grid");
            grid.topRightTransform = (RectTransform)Child(board, "GridTopRight").transform;
            var pos = board.GetComponent<WinGamePosChanger>();
            // The position changer is pointed at the contest headings and at the board's Columns
            // and Rows parents.
            Field(pos, "_contestParent", contests.transform.Find("Headings"));
            Field(pos, "_bettingRow", board.transform.Find("Columns"));
            Field(pos, "_bettingColumn", board.transform.Find("Columns"));
            Field(pos, "_amountColumn", board.transform.Find("Rows"));

            // Column (team) filter.
            var teams = Child(canvas, "Teams", typeof(TeamSelectionUiManager)).GetComponent<TeamSelectionUiManager>();
            // Ten team entries named 0 to 9 under Screen/List, each with a label, a Button and a
            // check-mark icon.
            for (int c = 0; c < 10; c++)
            {
                WinText(teams.gameObject, "Screen/List/" + c + "/Label", c.ToString());
                Child(teams.gameObject, "Screen/List/" + c, typeof(Button));
                Child(teams.gameObject, "Screen/List/" + c + "/CheckMarkBg/Icon");
            }
            // teamsParent, screenObj and selectAllActiveIcon are set by name once the list exists.
            Field(teams, "teamsParent", teams.transform.Find("Screen/List"));
            Field(teams, "screenObj", teams.transform.Find("Screen").gameObject);
            Field(teams, "selectAllActiveIcon", Child(teams.gameObject, "Screen/All/Icon"));

            // Ticket history ("account").
            var tickets = Child(canvas, "Tickets", typeof(JalnoTraHistoryUiManager)).GetComponent<JalnoTraHistoryUiManager>();
            // The ticket screen holds a hidden loading overlay, the row list, two filter buttons,
            // a hidden bet details popup and a hidden copied notice with the ticket id.
            var ticketScreen = Child(tickets.gameObject, "Screen");
            Field(tickets, "screenObj", ticketScreen);
            Field(tickets, "_loadingScreen", WinHidden(ticketScreen, "Loading"));
            WinText(ticketScreen, "Loading/Label", "Loading...");
            Field(tickets, "_container", Child(ticketScreen, "List").transform);
            Field(tickets, "_otherBetsButton", Comp<Button>(ticketScreen, "OtherBets"));
            Field(tickets, "_advanceBetButton", Comp<Button>(ticketScreen, "AdvanceBets"));
            Field(tickets, "_betHistoryPopup", WinHidden(ticketScreen, "BetDetails"));
            Field(tickets, "_bethistoryContainer1", Child(ticketScreen, "BetDetails/List").transform);
            Field(tickets, "ticketIdTextObj", WinHidden(ticketScreen, "Copied"));
            WinText(ticketScreen, "Copied/Text");
            tickets.ticketIDText = WinText(ticketScreen, "Copied/TicketId");
            // Each ticket row has a disabled background image, six text columns, a copy button and
            // four labelled buttons under Layout, of which Claim starts hidden.
            Field(tickets, "_elementPrefab", Prefab("TicketRow", row =>
            {
                row.AddComponent<Image>().enabled = false;
                foreach (var name in new[] { "SrNo", "HandId", "TicketTime", "DrawTime", "Play", "Win" }) WinText(row, name);
                Child(row, "copy", typeof(Button));
                foreach (var name in new[] { "Print", "Details", "Cancel", "Claim" }) WinText(Child(row, "Layout/" + name, typeof(Button)), "Label", name);
                row.transform.Find("Layout/Claim").gameObject.SetActive(false);
            }));
            Field(tickets, "_loadMorePrefab", Prefab("LoadMore", row => { row.AddComponent<Button>(); WinText(row, "Label", "Load more"); }));
            Field(tickets, "_betDataPrefab", Prefab("BetRow", row => { WinText(row, "number"); WinText(row, "playamt"); }));

            // One calendar prefab is shared by the draw results and day results screens.
            var calender = Prefab("Calender", go => go.AddComponent<CalenderPicker.Calender>());

            // Results of one draw ("result").
            var results = Child(canvas, "Results", typeof(WinResultHistoryUiManager)).GetComponent<WinResultHistoryUiManager>();
            // Draw results: a hidden screen with a date, a draw time dropdown, a loading overlay
            // and a hundred number cells, 00 to 99.
            results.parentScreen = WinHidden(results.gameObject, "Screen");
            results.calenderPrefab = calender;
            results.dateText = WinText(results.parentScreen, "Date");
            results.drawTimeDropDown = Comp<TMP_Dropdown>(results.parentScreen, "DrawTime");
            results.loadingScreen = WinHidden(results.parentScreen, "Loading");
            results.numberParent = Child(results.parentScreen, "Numbers").transform;
            for (int i = 0; i < 100; i++) WinText(results.parentScreen, "Numbers/" + i.ToString("00") + "/Text");

            // Results of a whole day ("player").
            var day = Child(canvas, "DayResults", typeof(PlayerUiManager)).GetComponent<PlayerUiManager>();
            // Day results: a hidden screen with a date, a loading overlay and a list that starts
            // with a Top child. Heading rows and 100-cell number rows are prefabs.
            day.parentScreen = WinHidden(day.gameObject, "Screen");
            day.calenderPrefab = calender;
            day.dateText = WinText(day.parentScreen, "Date");
            day.loadingScreen = WinHidden(day.parentScreen, "Loading");
            day.container = Child(day.parentScreen, "List").transform;
            Child(day.parentScreen, "List/Top");
            day.resultHeadingPrefab = Prefab("DrawHeading", go => WinText(go, "Text"));
            day.resultPrefab = Prefab("DrawNumbers", go => { for (int i = 0; i < 100; i++) WinText(go, i.ToString("00") + "/Text"); });

            // Cancel a ticket by id, claim a ticket by barcode, support.
            var cancel = Child(canvas, "Cancel", typeof(WinCancelLastBetUiManager)).GetComponent<WinCancelLastBetUiManager>();
            // Cancel: a hidden screen with a ticket id input.
            cancel.parentScreen = WinHidden(cancel.gameObject, "Screen");
            cancel.inputField = Comp<TMP_InputField>(cancel.parentScreen, "TicketId");

            var claim = Child(canvas, "Claim", typeof(WinTicketClaimUiManager)).GetComponent<WinTicketClaimUiManager>();
            // The barcode input hangs off the claim object itself, not its screen, so hiding
            // parentScreen leaves it active.
            claim.barcodeInputField = Comp<TMP_InputField>(claim.gameObject, "Barcode");
            claim.parentScreen = WinHidden(claim.gameObject, "Screen");
            claim.loadingScreen = WinHidden(claim.parentScreen, "Loading");
            claim.errorScreen = WinHidden(claim.parentScreen, "Error");
            claim.errorText = WinText(claim.errorScreen, "Text");
            // Success is not hidden itself but sits under the hidden screen; its no-winnings
            // notice is hidden on its own.
            claim.successScreen = Child(claim.parentScreen, "Success");
            claim.ticketNoText = WinText(claim.successScreen, "TicketNo");
            claim.winningText = WinText(claim.successScreen, "Total");
            claim.container = Child(claim.successScreen, "List").transform;
            claim.noWinningsText = WinHidden(claim.successScreen, "NoWinnings");
            WinText(claim.noWinningsText, "Text", "No winnings on this ticket");
            // Each winning row shows a serial number, the number and the win points.
            claim.winElementPrefab = Prefab("WinRow", go => { WinText(go, "SrNo"); WinText(go, "Number"); WinText(go, "WinPoints"); });

            var support = Child(canvas, "Support", typeof(WinSupportUiManager)).GetComponent<WinSupportUiManager>();
            // Support: a hidden screen with title, contact number, reason and description inputs.
            support.parentScreen = WinHidden(support.gameObject, "Screen");
            support.title = Comp<TMP_InputField>(support.parentScreen, "Title");
            support.contactNo = Comp<TMP_InputField>(support.parentScreen, "ContactNo");
            support.reason = Comp<TMP_InputField>(support.parentScreen, "Reason");
            support.desc = Comp<TMP_InputField>(support.parentScreen, "Description");

            // Advance draws: one toggle per later draw of the day.
            var advance = Child(canvas, "AdvanceDraw", typeof(AdvanceDrawUiManager)).GetComponent<AdvanceDrawUiManager>();
            // Unlike the other screens here, the advance draw screen is not deactivated.
            advance.parentScreen = Child(advance.gameObject, "Screen");
            advance.container = Child(advance.parentScreen, "List").transform;
            // The slot prefab holds a label and a Toggle.
            advance.slotPrefab = Prefab("DrawSlot", go => { WinText(go, "Text"); Child(go, "Toggle", typeof(Toggle)); });
        });

        /// <summary>
        /// Builds the Super Over root. It holds the game manager with countdown, two score lines
        /// and a winner popup, and the UI manager with balance and screens. Then come seven bet
        /// spots with chips and amounts, the over result strips and the ball strip.
        /// </summary>
        static GameObject SuperOverPrefab() => Prefab("SuperOver", root =>
        {
            var canvas = Child(root, "Canvas", typeof(Canvas));
            var game = root.AddComponent<SuperOverGameManager>();
            // betLockTime is 2 here, against 10 for Win100.
            Field(game, "betLockTime", 2);
            Field(game, "remainingTime", WinText(canvas, "Header/RemainingTime"));
            // The score labels read ENG: and RSA:, each beside an empty run text.
            Field(game, "engLabel", WinText(canvas, "Score/FirstLabel", "ENG:"));
            Field(game, "englandRunText", WinText(canvas, "Score/First"));
            Field(game, "russiaLabel", WinText(canvas, "Score/SecondLabel", "RSA:"));
            Field(game, "russiaRunText", WinText(canvas, "Score/Second"));
            // The winner popup starts both inactive and at zero scale, so showing it takes
            // activation and a scale change.
            var popup = WinHidden(canvas, "WinnerPopUp");
            popup.transform.localScale = Vector3.zero;
            Field(game, "winnerPopUp", popup);
            Field(game, "winnerText", WinText(popup, "Text"));

            var ui = Child(root, "Ui", typeof(SuperOverInGameUiManager)).GetComponent<SuperOverInGameUiManager>();
            Field(ui, "_canvas", canvas.GetComponent<Canvas>());
            Field(ui, "_rootObject", canvas);
            // One balance label serves two owners: the UI manager and the bet handler's BalanceUi
            // both hold this same TMP_Text.
            var balance = WinText(canvas, "Header/Balance");
            Field(ui, "_userBalanceText", balance);
            Field(ui, "screens", new List<SuperOverGame.Screens>
            {
                new SuperOverGame.Screens { screenName = InGameScreens.Message, screenObject = WinMessage(root) },
                new SuperOverGame.Screens { screenName = InGameScreens.Connecting, screenObject = Child(canvas, "Connecting") }
            });
            WinText(canvas, "Connecting/Label", "Connecting...");

            // The spots in SuperOverNumber order 1..7: runs 1-4, out, six, no run; each shows the win ratio.
            var bets = Child(canvas, "Board", typeof(SuperOverBetHandller)).GetComponent<SuperOverBetHandller>();
            // Spot names 0 to 6 go to Spots/1 to Spots/7, so i=4 makes Spots/5, labelled Out. The
            // ratio list fills in the same order, so ratio i belongs to spot i+1.
            string[] spotNames = { "One", "Two", "Three", "Four", "Out", "Six", "Zero" };
            var ratios = new List<TMP_Text>();
            for (int i = 0; i < 7; i++)
            {
                var spot = Child(bets.gameObject, "Spots/" + (i + 1), typeof(BetButtonScript), typeof(Image));
                Child(spot, "HighLight");
                WinText(spot, "Label", spotNames[i]);
                ratios.Add(WinText(spot, "Ratio"));
            }
            // The ratio labels go to the UI manager, not to the bet handler that owns the spots.
            Field(ui, "_winRatioTexts", ratios.ToArray());
            // Bet spots are found under Spots. Chips spawn under Chips from a prefab whose label
            // is a uGUI Text, not TMP.
            Field(bets, "_bettingPlaceData", new BetHandller.BettingPlaceData
            {
                betParentTransform = bets.transform.Find("Spots"), chipsSpawnParent = Child(bets.gameObject, "Chips").transform,
                chipsPrefab = Prefab("SuperOverChip", go => { go.AddComponent<Image>(); Comp<Text>(go, "Text"); })
            });
            Field(bets, "_amountChipsData", new AmountChipsData
            {
                chipsList = new[] { 10, 20, 50, 100, 500 }.Select(a =>
                {
                    // Chips come in five amounts: 10, 20, 50, 100 and 500. Each chip button is
                    // named after its amount, as in Amounts/500, and its Selected child is the
                    // active marker.
                    var chip = Child(bets.gameObject, "Amounts/" + a, typeof(Button));
                    WinText(chip, "Label", a.ToString());
                    return new AmountChipsData.ChipsAmt { amt = a, button = chip.GetComponent<Button>(), activeEffect = Child(chip, "Selected") };
                }).ToList()
            });
            Field(bets, "_balanceUi", new SuperOverBetHandller.BalanceUi { balanceText = balance, totalBetText = WinText(bets.gameObject, "TotalBet") });
            // The ball label and the submit button complete the bet handler's parts.
            Field(bets, "_ballLabelText", WinText(bets.gameObject, "Ball"));
            Field(bets, "_submitButton", Comp<Button>(bets.gameObject, "Submit"));

            var over = Child(canvas, "Overs", typeof(OverResutUiManager)).GetComponent<OverResutUiManager>();
            // Six ball slots per side named 1 to 6 and ten history slots named 1 to 10. The names
            // start at 1 while the arrays start at 0.
            Field(over, "_engBallTexts", Enumerable.Range(1, 6).Select(i => WinText(over.gameObject, "ENG/" + i)).ToArray());
            Field(over, "_rsaBallTexts", Enumerable.Range(1, 6).Select(i => WinText(over.gameObject, "RSA/" + i)).ToArray());
            Field(over, "_historyTexts", Enumerable.Range(1, 10).Select(i => WinText(over.gameObject, "History/" + i)).ToArray());

            var balls = Child(canvas, "Balls", typeof(SuperOverCharacterAnimationController)).GetComponent<SuperOverCharacterAnimationController>();
            // The ball result popup starts hidden, while the last-ball label and twelve card
            // labels, Cards/1 to Cards/12, are created active.
            var ballPopup = WinHidden(balls.gameObject, "BallPopUp");
            Field(balls, "_ballResultPopUp", ballPopup);
            Field(balls, "_ballResultText", WinText(balls.gameObject, "LastBall"));
            Field(balls, "_cardTexts", Enumerable.Range(1, 12).Select(i => WinText(balls.gameObject, "Cards/" + i)).ToArray());
        });
    }
}
