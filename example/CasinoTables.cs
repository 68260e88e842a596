// The casino tables' prefabs, as the scene bundle and GameManager's inspector list would hold them: one table per
// Scenes value the lobby opens, with the components its game type uses and the child objects the table builders
// (BetUtility.Initialize*Table) and the result animators look up by name or count; plus the timer and quiz-history
// prefabs GameManager spawns (Host.InspectorPrefabs["Timer"] and ["QuizHistory"]).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CasinoGames;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Example
{
    public static partial class Host
    {
        /// <summary>
        /// Fills two places with the casino prefabs: the timer, the quiz history and three tables
        /// (RouletteTimer, FunCasino, AB_Spin) go into InspectorPrefabs by name, and the rest go to
        /// EngineHost as bundle assets. RegisterPrefabs finds this method by its Register…Prefabs
        /// name and runs it after clearing InspectorPrefabs, so these entries are rebuilt on each
        /// start.
        /// </summary>
        static void RegisterCasinoPrefabs()
        {
            InspectorPrefabs["Timer"] = Prefab("Timer", go => go.AddComponent<TimerScript>());
            InspectorPrefabs["QuizHistory"] = QuizHistoryPrefab();
            // RouletteTimer passes two game types, so its rules screen gets two pages, one per
            // type. Its scene value is also the only one for which Table leaves the ManualMode
            // panel active.
            InspectorPrefabs["RouletteTimer"] = Roulette("RouletteTimer", Scenes.RouletteTimer, GameTypes.RouletteTimer, GameTypes.RouletteTimerManualMode);
            InspectorPrefabs["FunCasino"] = Roulette("FunCasino", Scenes.FunCasino, GameTypes.FunCasino);
            // For Wheel, 13 sets both the number of bet spots and the wheel's labels, "1" to "13".
            // The true adds the four group-bet buttons (odd, even, upper, lower) through
            // GroupBets.
            InspectorPrefabs["AB_Spin"] = Wheel("AB_Spin", GameTypes.AB_Spin, 13, true);
            EngineHost.RegisterBundleAsset("AmericanRoulette", Roulette("AmericanRoulette", Scenes.AmericanRoulette, GameTypes.AmericanRoulette));
            EngineHost.RegisterBundleAsset("FunTargetTimer", Wheel("FunTargetTimer", GameTypes.FunTargetTimer, 10, true));
            EngineHost.RegisterBundleAsset("Spin2WinProTimer", Wheel("Spin2WinProTimer", GameTypes.Spin2WinProTimer, 12, true));
            // FunTarget passes false, so it gets no group-bet buttons. It is also the one wheel
            // whose spots Wheel places under Table/ChipsBg instead of directly under Table.
            EngineHost.RegisterBundleAsset("FunTarget", Wheel("FunTarget", GameTypes.FunTarget, 10, false));
            EngineHost.RegisterBundleAsset("PingPong", PingPong());
            EngineHost.RegisterBundleAsset("AndarBahar", AndarBahar());
            EngineHost.RegisterBundleAsset("DragonVsTiger", DragonVsTiger());
            EngineHost.RegisterBundleAsset("HorseGame", Horse());
            EngineHost.RegisterBundleAsset("CarRace", Car());
            EngineHost.RegisterBundleAsset("BullRace", Bull());
        }

        /// <summary>
        /// Holds the rule text for each game type, which Table writes into that type's page of the
        /// rules screen. Every type passed to Table needs an entry here. A missing one makes the
        /// indexer throw KeyNotFoundException while the prefab is being built.
        /// </summary>
        static readonly Dictionary<GameTypes, string> Rules = new Dictionary<GameTypes, string>
        {
            [GameTypes.FunTargetTimer] = "Bet on the numbers 1 to 10 (keys 1-9, 0 for 10). A win pays the room's win ratio times the bonus.",
            [GameTypes.Spin2WinProTimer] = "Bet on the numbers 1 to 12, several tickets a round. A win pays the win ratio times the jackpot.",
            [GameTypes.AB_Spin] = "Bet on the numbers 1 to 13. A win pays the room's win ratio times the bonus.",
            [GameTypes.FunTarget] = "Bet on the numbers 1 to 10; take your win before the next round.",
            [GameTypes.AmericanRoulette] = "Roulette with 0 and 00: straight 35 to 1, split 17, street 11, corner 8, line 5, dozens and rows 2, even chances 1.",
            [GameTypes.RouletteTimer] = "Roulette with 0: straight 35 to 1, split 17, street 11, corner 8, line 5, dozens and rows 2, even chances 1.",
            [GameTypes.RouletteTimerManualMode] = "Roulette with 0, spun by you: press Spin, or set auto spins.",
            [GameTypes.FunCasino] = "Roulette with 0: straight 35 to 1, dozens and rows 2 to 1, even chances 1 to 1.",
            [GameTypes.Ping_Pong] = "Bet on the cards 1 to 12. A win pays the room's win ratio.",
            [GameTypes.AndarBahar] = "Bet on the joker's rank (11 to 1), suit (3 to 1), colour, A-6, 7, 8-K, or the side its match falls on.",
            [GameTypes.DragonVsTiger] = "Dragon or Tiger: the higher card wins, 1 to 1. Tie pays the room's win ratio.",
            [GameTypes.HorseGame] = "Bet on the horses 1 to 12. A win pays the win ratio times the bonus.",
            [GameTypes.CarRaceGame] = "Bet on the cars 1 to 6, several tickets a round. A win pays the room's win ratio.",
            [GameTypes.BullRace] = "Bet on the bulls 1 to 6. A win pays the win ratio times the bonus."
        };

        // ---- the parts every table holds
        static GameObject Table(string name, Scenes scene, GameTypes[] types, Action<GameObject, BetHandller> build)
        {
            // Wires every part the tables share first and calls the table's own build delegate
            // last, with the root and its BetHandller. A builder can therefore read back what was
            // set here (GroupBets reads _buttonsUI, Roulette reads _bettingPlaceData) or overwrite
            // it.
            var prefab = Prefab(name, root =>
            {
                var manager = root.AddComponent<InGameManager>();
                var ui = root.AddComponent<InGameUiManager>();
                var bets = root.AddComponent<BetHandller>();
                root.AddComponent<HistoryUiManager>();
                Field(manager, "betLockTime", 3);
                Field(manager, "_resultCountDownText", Comp<TMP_Text>(root, "ResultCountDown"));

                // Makes one screen object per InGameScreens value, at Screens/<value>, each
                // starting inactive. The list, in enum order, becomes InGameUiManager's screens
                // further down.
                var screens = new List<Screens>();
                foreach (InGameScreens s in Enum.GetValues(typeof(InGameScreens)))
                {
                    var screen = Child(root, "Screens/" + s);
                    screen.SetActive(false);
                    screens.Add(new Screens { screenName = s, screenObject = screen });
                }
                Comp<Text>(root, "Screens/Connecting/Text").text = "Connecting...";
                Comp<Text>(root, "Screens/Loading/Text").text = "Loading...";
                Comp<Text>(root, "Screens/InfoScreen/Text").text = name + ": place chips on the table before the timer ends, then submit.";
                Child(root, "Screens/Message", typeof(MessageScript));
                var history = Child(root, "Screens/History", typeof(HistoryScript)).GetComponent<HistoryScript>();
                // The history screen is its own screenObject. Each row comes from a HistoryRow
                // prefab with five Text children named by column: SrNo, GameID, Play, Win and
                // BallPos.
                Field(history, "_childData", new HistoryScript.ChildData
                {
                    screenObject = history.gameObject,
                    historyContainer = Child(root, "Screens/History/Rows").transform,
                    historyElement = Prefab("HistoryRow", row => { foreach (var c in new[] { "SrNo", "GameID", "Play", "Win", "BallPos" }) Child(row, c, typeof(Text)); })
                });
                // The rules screen gets one page per game type passed in. Each page at
                // Screens/Rules/<type> gets its Text from Rules and is paired with its type in a
                // ScreenData. For example, RouletteTimer's two types give pages
                // Screens/Rules/RouletteTimer and Screens/Rules/RouletteTimerManualMode.
                var rules = Child(root, "Screens/Rules", typeof(RulesScript)).GetComponent<RulesScript>();
                Field(rules, "_childData", new RulesScript.ChildData
                {
                    screenObject = rules.gameObject,
                    screens = types.Select(t =>
                    {
                        Comp<Text>(root, "Screens/Rules/" + t + "/Text").text = Rules[t];
                        return new RulesScript.ChildData.ScreenData { screen = Child(root, "Screens/Rules/" + t), gameTypes = t };
                    }).ToArray()
                });
                Field(ui, "screens", screens);

                // WinPopUp holds two panels under one parent: Win, with a single amount text, and
                // JackPot, with total, base and multiplier texts.
                var popUp = Child(root, "WinPopUp");
                Field(ui, "_winningPopUP", new WinningPopUP
                {
                    parentPopUp = popUp,
                    winPopUp = Child(popUp, "Win"),
                    normalWinText = Comp<Text>(popUp, "Win/Amount"),
                    jackPotPopUP = Child(popUp, "JackPot"),
                    jackPotTotalWinText = Comp<Text>(popUp, "JackPot/Total"),
                    jackPotBaseWinText = Comp<Text>(popUp, "JackPot/Base"),
                    multiplierText = Comp<Text>(popUp, "JackPot/Multiplier")
                });
                Field(ui, "_warningPopUP", new WarningPopUP { popUP = Child(root, "Warning"), text = Comp<Text>(root, "Warning/Text") });
                // The manual-mode controls are wired on every table, but the ManualMode object is
                // left active only for the RouletteTimer scene.
                Field(ui, "_manualMode", new ManualModeUI
                {
                    autoSpinTickMark = Child(root, "ManualMode/AutoSpin/Tick"),
                    remainingSpinCountText = Comp<Text>(root, "ManualMode/SpinCount"),
                    leftButton = Labelled(root, "ManualMode/Less", "<"),
                    rightButton = Labelled(root, "ManualMode/More", ">"),
                    spinButton = Labelled(root, "ManualMode/Spin", "Spin"),
                    autoSpinButton = Labelled(root, "ManualMode/AutoSpin", "Auto")
                });
                Field(ui, "_handIdText", Comp<Text>(root, "Header/HandId"));
                Comp<Text>(root, "ticketHistoryScreen/Text").text = "Ticket history";

                // Table is the parent that every per-game builder adds its bet spots under. It is
                // also passed as betParentTransform below.
                var table = Child(root, "Table");
                // The same Submit button is given to both InGameManager and BetHandller's
                // ButtonsUI. The group-bet buttons are added to this ButtonsUI later, by
                // GroupBets.
                var buttons = new ButtonsUI
                {
                    submitBetButton = Labelled(root, "Buttons/Submit", "Submit"),
                    takeBetButton = Labelled(root, "Buttons/Take", "Take"),
                    prevBetButton = Labelled(root, "Buttons/PrevBet", "Repeat"),
                    doubleUpButton = Labelled(root, "Buttons/Double", "Double"),
                    clearButton = Labelled(root, "Buttons/Clear", "Clear"),
                    clearLastBetButton = Labelled(root, "Buttons/Undo", "Undo")
                };
                Field(manager, "submitBetButton", buttons.submitBetButton);
                Field(bets, "_buttonsUI", buttons);
                Field(bets, "_balanceUI", new BalaneUi
                {
                    balanceText = Comp<Text>(root, "Balance/Balance"),
                    totalBetText = Comp<Text>(root, "Balance/TotalBet"),
                    winAmtText = Comp<Text>(root, "Balance/Win")
                });
                Field(bets, "_bettingPlaceData", new BetHandller.BettingPlaceData
                {
                    betParentTransform = table.transform,
                    chipsSpawnParent = Child(root, "TableChips").transform,
                    chipsPrefab = Prefab("Chip", chip => { Child(chip, "Text", typeof(Text)); Child(chip, "Chips", typeof(Image)); })
                });
                // Sets up five chip denominations. Each is a button under ChipValues/<amount>,
                // labelled with the amount, with a Selected child as its active effect. For
                // example, 500 gives the button ChipValues/500 labelled "500", with
                // ChipValues/500/Selected.
                var chips = new AmountChipsData { chipsList = new List<AmountChipsData.ChipsAmt>() };
                foreach (int amt in new[] { 10, 50, 100, 500, 1000 })
                    chips.chipsList.Add(new AmountChipsData.ChipsAmt { amt = amt, button = Labelled(root, "ChipValues/" + amt, amt.ToString()), activeEffect = Child(root, "ChipValues/" + amt + "/Selected") });
                Field(bets, "_amountChipsData", chips);
                Field(bets, "tableText", Comp<Text>(root, "TableText"));

                // HistoryUiManager lists recent results under Header/History. Each entry comes
                // from a HistoryNumber prefab that holds only a Text.
                Field(root.GetComponent<HistoryUiManager>(), "_historyContainer", Child(root, "Header/History").transform);
                Field(root.GetComponent<HistoryUiManager>(), "_historyElementPrefab", Prefab("HistoryNumber", go => go.AddComponent<Text>()));
                // Only the roulette timer table has a manual-mode room.
                root.transform.Find("ManualMode").gameObject.SetActive(scene == Scenes.RouletteTimer);
                // The table-specific build runs after all the shared wiring inside the prefab
                // callback. That order is why builders can rely on the fields set above.
                build(root, bets);
            });
            // Only Ping Pong shows the date and time.
            var manager = prefab.GetComponent<InGameManager>();
            // Reads _pingPongDateTimeText back by reflection once the build is done. A clock whose
            // parent is the prefab root is destroyed and its field set to null. One nested deeper
            // is kept, such as PingPong's Header/DateTime.
            var clock = (Text)typeof(InGameManager).GetField("_pingPongDateTimeText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            if (clock.transform.parent == prefab.transform)
            {
                // DestroyImmediate removes the object at once, so the prefab returned on the next
                // line no longer holds it. Destroy would only act at the end of a frame.
                UnityEngine.Object.DestroyImmediate(clock.gameObject);
                Field(manager, "_pingPongDateTimeText", null);
            }
            return prefab;
        }


        /// <summary>
        /// Labels the Text at &lt;path&gt;/Label and returns the Button at &lt;path&gt;. For
        /// example, Labelled(root, "Buttons/Undo", "Undo") writes "Undo" into Buttons/Undo/Label
        /// and returns the Buttons/Undo button.
        /// </summary>
        static Button Labelled(GameObject root, string path, string label)
        {
            Comp<Text>(root, path + "/Label").text = label;
            return Comp<Button>(root, path);
        }


        /// <summary>
        /// Builds a sprite over a new 2x2 texture, using the full rect, a pivot at the bottom-left
        /// corner (Vector2.zero) and 100 pixels per unit. The sprite is named after the argument,
        /// so each one can be told apart by name.
        /// </summary>
        static Sprite Art(string name)
        {
            var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero, 100);
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// Numbering starts at 1. For example, Arts("card", 3) gives sprites named card1, card2 and
        /// card3.
        /// </summary>
        static Sprite[] Arts(string name, int count) => Enumerable.Range(1, count).Select(i => Art(name + i)).ToArray();

        // Spots named and numbered 1..count, each a button with its highlight.
        static void Spots(GameObject parent, int count, params string[] extra)
        {
            // Creates the numbered spots first, then the extra names in the order given. For
            // example, Spots(t, 2, "Andar") makes 1, 2 and Andar under t. Each spot gets a
            // BetButtonScript and an Image, plus a HighLight child.
            foreach (string spot in Enumerable.Range(1, count).Select(i => i.ToString()).Concat(extra))
            {
                Child(parent, spot, typeof(BetButtonScript), typeof(Image));
                Child(parent, spot + "/HighLight");
            }
        }

        static void GroupBets(BetHandller bets, GameObject root)
        {
            // Reads the ButtonsUI that Table stored in BetHandller, so it only works when called
            // from a build delegate, after the shared setup. It adds four group buttons, each
            // placed at Buttons/<event> and labelled with its event name.
            var buttons = (ButtonsUI)typeof(BetHandller).GetField("_buttonsUI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bets);
            foreach (var e in new[] { "odd", "even", "upper", "lower" })
                buttons.groupBetButtons.Add(new ButtonsUI.GroupBetButton { eventName = e, button = Labelled(root, "Buttons/" + e, e) });
        }

        // ---- the wheel tables: Fun Target (Timer), Spin2Win Pro Timer, AB Spin and the roulettes
        static FunTargetTimerWheelController WheelController(GameObject root, string[] numbers)
        {
            // Puts the wheel controller on WheelBg and makes Wheel and Ball the two rotated
            // transforms: three seconds, three turns, about the negative Z axis. A null numbers
            // array, which the roulettes pass, sets isPickWheelNumbersFromScript to true and
            // leaves wheelNumbers null.
            var wheel = Child(root, "WheelBg", typeof(FunTargetTimerWheelController)).GetComponent<FunTargetTimerWheelController>();
            wheel._rotationProperties = new WheelController.RotationProperties
            {
                wheel = Child(wheel.gameObject, "Wheel").transform,
                wheel2 = Child(wheel.gameObject, "Ball").transform,
                totalRotationTime = 3,
                numberOfWheelRotaion = 3,
                rotationAngle = new Vector3(0, 0, -1),
                isPickWheelNumbersFromScript = numbers == null,
                wheelNumbers = numbers
            };
            Field(wheel, "numberHighLight", Comp<Text>(wheel.gameObject, "HighLight/Number"));
            // The three last-win texts are stored in the order Left, Win, Right.
            Field(wheel, "_lastWinUI", new FunTargetTimerWheelController.LastWinUI
            {
                texts = new[] { "Left", "Win", "Right" }.Select(n => Comp<Text>(wheel.gameObject, "LastWin/" + n)).ToArray()
            });
            return wheel;
        }

        static GameObject Wheel(string name, GameTypes type, int count, bool groupBets)
        {
            // Parses the scene from the prefab name, so every name passed to Wheel must match a
            // Scenes member exactly, such as AB_Spin or FunTarget. Otherwise Enum.Parse throws
            // ArgumentException.
            var scene = (Scenes)Enum.Parse(typeof(Scenes), name);
            return Table(name, scene, new[] { type }, (root, bets) =>
            {
                // Spot names and wheel labels are the same strings. For example, count 12 gives
                // spots "1" to "12" and the wheel numbers "1" to "12".
                Spots(type == GameTypes.FunTarget ? Child(root, "Table/ChipsBg") : Child(root, "Table"), count);
                WheelController(root, Enumerable.Range(1, count).Select(i => i.ToString()).ToArray());
                if (groupBets) GroupBets(bets, root);
            });
        }

        /// <summary>
        /// Names each roulette bet spot by the numbers it covers, joined with underscores, under
        /// Table/&lt;group&gt;/. Every spot is tagged "Number" and has a HighLight child.
        /// </summary>
        static GameObject Roulette(string name, Scenes scene, params GameTypes[] types)
        {
            return Table(name, scene, types, (root, bets) =>
            {
                var table = Child(root, "Table");
                string Join(params int[] n) => string.Join("_", n);
                void Group(string group, IEnumerable<string> spots) { foreach (var s in spots) { Child(table, group + "/" + s, typeof(Image)).tag = "Number"; Child(table, group + "/" + s + "/HighLight"); } }
                // Straight spots are numbered by index, 1 to 37, or 1 to 38 on the
                // AmericanRoulette scene.
                var straight = Enumerable.Range(1, scene == Scenes.AmericanRoulette ? 38 : 37).Select(i => i.ToString());
                var numbers = Enumerable.Range(1, 36).ToArray();
                Group("Straight", straight);
                // Makes two kinds of split. Across a row: n and n+1 when n is not in the third
                // column (n % 3 != 0), giving 1_2 and 2_3 but never 3_4. Down a column: n and n+3
                // for n up to 33, ending at 33_36. That is 24 + 33 = 57 spots.
                Group("Split", numbers.Where(n => n % 3 != 0).Select(n => Join(n, n + 1)).Concat(numbers.Where(n => n <= 33).Select(n => Join(n, n + 3))));
                // Makes twelve streets of three. k = 0 gives 1_2_3, and k = 11 gives 34_35_36.
                Group("Street", Enumerable.Range(0, 12).Select(k => Join(3 * k + 1, 3 * k + 2, 3 * k + 3)));
                // Makes corners at n when n is not in the third column and n ≤ 32. That gives 22
                // spots, from 1_2_4_5 to 32_33_35_36.
                Group("Corner", numbers.Where(n => n % 3 != 0 && n <= 32).Select(n => Join(n, n + 1, n + 3, n + 4)));
                // Makes eleven six-number lines that overlap by one street. k = 0 gives
                // 1_2_3_4_5_6, and k = 10 gives 31 to 36.
                Group("Line", Enumerable.Range(0, 11).Select(k => Join(Enumerable.Range(3 * k + 1, 6).ToArray())));
                // Makes twelve outside spots in this order: three dozens, the 1–18 and 19–36
                // halves, the evens, the odds, two spelled-out 18-number lists, and the three
                // columns by n % 3 (remainder 1, 2, then 0).
                Group("Spec", new[]
                {
                    Join(Enumerable.Range(1, 12).ToArray()), Join(Enumerable.Range(13, 12).ToArray()), Join(Enumerable.Range(25, 12).ToArray()),
                    Join(Enumerable.Range(1, 18).ToArray()), Join(Enumerable.Range(19, 18).ToArray()),
                    Join(numbers.Where(n => n % 2 == 0).ToArray()), Join(numbers.Where(n => n % 2 == 1).ToArray()),
                    "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36", "2_4_6_8_10_11_13_15_17_20_22_24_26_28_29_31_33_35",
                    Join(numbers.Where(n => n % 3 == 1).ToArray()), Join(numbers.Where(n => n % 3 == 2).ToArray()), Join(numbers.Where(n => n % 3 == 0).ToArray())
                });
                // Reads back the betting-place data Table stored and adds the BetClickDetector
                // found at ClickDetector. The chips prefab and parents Table set are kept.
                Field(bets, "_bettingPlaceData", Merge((BetHandller.BettingPlaceData)typeof(BetHandller).GetField("_bettingPlaceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bets),
                    d => d.betClickDetector = Comp<BetClickDetector>(root, "ClickDetector")));
                // Only AmericanRoulette gets a quiz. QuizUiManager has to be added before
                // QuizPanel, which fetches it with GetComponent. The position change targets Table
                // with a betting position 120 units up.
                if (scene == Scenes.AmericanRoulette)
                {
                    root.AddComponent<QuizUiManager>();
                    QuizPanel(root);
                    Field(bets, "_positionChangeData", new PositionChangeData { targetObject = table.transform, bettingPosition = new Vector3(0, 120, 0) });
                }
                // Roulettes pass null numbers, so their wheel labels are not set here. Their
                // history entries also get text colouring.
                WheelController(root, null);
                Field(root.GetComponent<HistoryUiManager>(), "_isApplyTextColor", true);
            });
        }

        /// <summary>
        /// Applies the change and returns the same value. This lets a freshly created transform be
        /// moved and passed on in one expression, as the race end points are.
        /// </summary>
        static T Merge<T>(T value, Action<T> change) { change(value); return value; }

        // ---- Ping Pong: twelve cards punched in turn, the winner's flies out
        static GameObject PingPong()
        {
            // Ping Pong uses twelve spots under Table plus the group-bet buttons. The result
            // manager gets Table as the parent of the numbered spots, twelve animal sprites,
            // twelve card backgrounds and twelve mono clips of 44100 samples at 44100 Hz, one
            // second each.
            return Table("PingPong", Scenes.PingPong, new[] { GameTypes.Ping_Pong }, (root, bets) =>
            {
                var table = Child(root, "Table");
                Spots(table, 12);
                GroupBets(bets, root);
                var result = Child(root, "PingPongResult", typeof(PingPongResultUiManager)).GetComponent<PingPongResultUiManager>();
                Field(result, "_allNumberParents", table.transform);
                Field(result, "_animalSprites", Arts("animal", 12));
                Field(result, "_cardBgSprites", Arts("card", 12));
                Field(result, "_animalsAudio", Enumerable.Range(1, 12).Select(i => AudioClip.Create("animal" + i, 44100, 1, 44100, false)).ToArray());
                Field(result, "_resultPanel", Child(result.gameObject, "Panel"));
                Field(result, "_wonText", Comp<TMP_Text>(result.gameObject, "Panel/Won"));
                Field(result, "_winNumberText", Comp<Text>(result.gameObject, "Panel/Number"));
                // The clock sits under Header, not directly under the root, so Table's check after
                // the build keeps it.
                Field(root.GetComponent<InGameManager>(), "_pingPongDateTimeText", Comp<Text>(root, "Header/DateTime"));
            });
        }

        // ---- the card tables: Andar Bahar and Dragon vs Tiger deal from a 52-card deck
        static void Cards(object scroller, GameObject host, object scroll, object deal)
        {
            // Shared wiring for both card scrollers; scroll and deal are passed as object so each
            // game's own nested data types go through the same field names. The host's children
            // supply the joker image, the dealer and the Andar/Bahar card images, a four-frame
            // deal animation, the Deck spawn point and 52 card sprites, card1 to card52.
            Field(scroll, "scrollParent", Child(host, "Scroll"));
            Field(scroll, "cardImage", Comp<Image>(host, "Joker"));
            Field(scroller, "_scrollData", scroll);
            // Each tuple pairs a field on the deal data with the child path of its Image. Dragon
            // vs Tiger's deal data uses the same andarPos and baharPos names.
            foreach (var (field, path) in new[] { ("characterImage", "Dealer"), ("andarPos", "AndarCard"), ("baharPos", "BaharCard") })
                Field(deal, field, Comp<Image>(host, path));
            Field(deal, "animationFrames", Arts("deal", 4));
            Field(deal, "cardSpawnPos", Child(host, "Deck").transform);
            Field(deal, "cardDistributionPrefab", Prefab("Card", go => go.AddComponent<Image>()));
            Field(scroller, "_cardDistributionData", deal);
            Field(scroller, "_cardSpriteData", new CardSpriteData { cardSprites = Arts("card", 52) });
            Field(scroller, "_wonPopUp", Child(host, "WonPopUp"));
            Field(scroller, "_wonText", Comp<TMP_Text>(host, "WonPopUp/Text"));
        }

        static GameObject AndarBahar()
        {
            return Table("AndarBahar", Scenes.AndarBahar, new[] { GameTypes.AndarBahar }, (root, bets) =>
            {
                // Places 13 numbered spots and then eleven named ones under Table, 24 in all, with
                // Andar and Bahar last.
                Spots(Child(root, "Table"), 13, "Heart", "Spade", "Diamond", "Club", "RedCards", "BlackCards", "AceToSix", "Seven", "EightToKing", "Andar", "Bahar");
                var scroller = Child(root, "Cards", typeof(CardScroller)).GetComponent<CardScroller>();
                Cards(scroller, scroller.gameObject, new CardScroller.ScrollData(), new CardScroller.CardDistributionData());
            });
        }

        static GameObject DragonVsTiger()
        {
            return Table("DragonVsTiger", Scenes.DragonVsTiger, new[] { GameTypes.DragonVsTiger }, (root, bets) =>
            {
                var table = Child(root, "Table");
                // Dragon vs Tiger has only these three spots, no numbered ones. Each has a
                // HighLight and a ClickToPlay child.
                foreach (var spot in new[] { "Dragon", "Tie", "Tiger" })
                {
                    Child(table, spot, typeof(BetButtonScript), typeof(Image));
                    Child(table, spot + "/HighLight");
                    Child(table, spot + "/ClickToPlay");
                }
                // The animation manager is added to the root first; the next two lines fetch it
                // with GetComponent to set its win amount and popup.
                root.AddComponent<DragonVsTigerAnimationManager>();
                Field(root.GetComponent<DragonVsTigerAnimationManager>(), "winAmtText", Comp<TMP_Text>(root, "DragonTigerWin/Amount"));
                Field(root.GetComponent<DragonVsTigerAnimationManager>(), "winPopUP", Child(root, "DragonTigerWin"));
                var scroller = Child(root, "Cards", typeof(CardScrollerForDragonTiger)).GetComponent<CardScrollerForDragonTiger>();
                Cards(scroller, scroller.gameObject, new CardScrollerForDragonTiger.ScrollData(), new CardScrollerForDragonTiger.CardDistributionDataforDragon());
            });
        }

        // ---- the races: runners in order 1..n, the winner's last leg ends in front
        static GameObject Horse()
        {
            return Table("HorseGame", Scenes.HorseGame, new[] { GameTypes.HorseGame }, (root, bets) =>
            {
                // Twelve spots, one per horse, under Table.
                Spots(Child(root, "Table"), 12);
                var race = Child(root, "Race", typeof(HorseAnimationController)).GetComponent<HorseAnimationController>();
                var front = Child(race.gameObject, "Front");
                var side = Child(race.gameObject, "Side");
                // For each horse i, builds two views. The front view gets gate Gates/i with an
                // animated Horse, a TargetPos and left and right doors. The side view gets an
                // animated horse at Horses/i.
                for (int i = 1; i <= 12; i++)
                {
                    Child(front, "Gates/" + i + "/Horse", typeof(Animator));
                    foreach (var part in new[] { "TargetPos", "LeftDoor", "RightDoor" }) Child(front, "Gates/" + i + "/" + part);
                    Child(side, "Horses/" + i, typeof(Animator));
                }
                // Only gate 1's TargetPos gets a position here, 300 units down.
                Child(front, "Gates/1/TargetPos").transform.localPosition = new Vector3(0, -300, 0);
                Field(race, "frontRunAnimationParent", front);
                Field(race, "sideRunAnimationParent", side);
                Field(race, "frontRunHorseParent", Child(front, "Gates").transform);
                Field(race, "sideRunHorseParent", Child(side, "Horses").transform);
                // The side-view run ends at a point 1000 units to the left.
                Field(race, "sideRunEndPos", Merge(Child(side, "End").transform, t => t.localPosition = new Vector3(-1000, 0, 0)));
                Field(race, "_winBgUI", new HorseAnimationController.WinBgUI
                {
                    parentObj = Child(race.gameObject, "Winner"),
                    winBg = Child(race.gameObject, "Winner/WinBg"),
                    winAmt = Comp<TMP_Text>(race.gameObject, "Winner/WinBg/Amount"),
                    horseNumber = Comp<TMP_Text>(race.gameObject, "Winner/Number"),
                    horseName = Comp<TMP_Text>(race.gameObject, "Winner/Name"),
                    numberBg = Comp<Image>(race.gameObject, "Winner/NumberBg"),
                    horseImage = Comp<Image>(race.gameObject, "Winner/Horse"),
                    bonusText = Comp<TMP_Text>(race.gameObject, "Winner/Bonus"),
                    horseSprites = Arts("horse", 12)
                });
            });
        }

        static GameObject Car()
        {
            // Six cars. allCarsInBets looks each spot up by its number name under Table. This only
            // works because Spots ran first; without it, Find returns null and GetComponent
            // throws.
            return Table("CarRace", Scenes.CarRaceGame, new[] { GameTypes.CarRaceGame }, (root, bets) =>
            {
                var table = Child(root, "Table");
                Spots(table, 6);
                var race = Child(root, "Race", typeof(CarRaceAnimationController)).GetComponent<CarRaceAnimationController>();
                for (int i = 1; i <= 6; i++) Child(race.gameObject, "Track/Cars/" + i, typeof(Image));
                Field(race, "_animationParent", Child(race.gameObject, "Track"));
                Field(race, "allCarsParent", Child(race.gameObject, "Track/Cars").transform);
                // The car track's end point is 1000 units up.
                Field(race, "endPos", Merge(Child(race.gameObject, "Track/End").transform, t => t.localPosition = new Vector3(0, 1000, 0)));
                Field(race, "_winBgUI", new CarRaceAnimationController.WinBgUI
                {
                    parentObj = Child(race.gameObject, "Winner"),
                    carNumber = Comp<TMP_Text>(race.gameObject, "Winner/Number"),
                    carImage = Comp<Image>(race.gameObject, "Winner/Car"),
                    allCarsInBets = Enumerable.Range(1, 6).Select(i => table.transform.Find(i.ToString()).GetComponent<Image>()).ToArray()
                });
                Field(race, "_winPopUp", Child(race.gameObject, "WinPopUp"));
                Field(race, "_winText", Comp<TMP_Text>(race.gameObject, "WinPopUp/Text"));
            });
        }

        static GameObject Bull()
        {
            // Six bulls, each with an Animator under Track/Bulls. The run ends 1000 units to the
            // left, and the winner panel gets six bull sprites and six number sprites.
            return Table("BullRace", Scenes.BullRace, new[] { GameTypes.BullRace }, (root, bets) =>
            {
                Spots(Child(root, "Table"), 6);
                var race = Child(root, "Race", typeof(BullRaceAnimationManager)).GetComponent<BullRaceAnimationManager>();
                for (int i = 1; i <= 6; i++) Child(race.gameObject, "Track/Bulls/" + i, typeof(Animator));
                Field(race, "animationParentObj", Child(race.gameObject, "Track"));
                Field(race, "_bullsParentTransform", Child(race.gameObject, "Track/Bulls").transform);
                Field(race, "animationEndPos", Merge(Child(race.gameObject, "Track/End").transform, t => t.localPosition = new Vector3(-1000, 0, 0)));
                Field(race, "_winBgUI", new BullRaceAnimationManager.WinBgUI
                {
                    parentObj = Child(race.gameObject, "Winner"),
                    winBg = Child(race.gameObject, "Winner/WinBg"),
                    winAmt = Comp<TMP_Text>(race.gameObject, "Winner/WinBg/Amount"),
                    bonusText = Comp<TMP_Text>(race.gameObject, "Winner/Bonus"),
                    numberBg = Comp<Image>(race.gameObject, "Winner/NumberBg"),
                    bullImage = Comp<Image>(race.gameObject, "Winner/Bull"),
                    bullSprites = Arts("bull", 6),
                    numberSprites = Arts("number", 6)
                });
            });
        }

        // ---- the quiz: the panel of a quiz table and the quiz history prefab
        static QuizUI QuizPieces(GameObject host)
        {
            // Fetches the QuizUI at <host>/QuizPieces and gives it shape, sign, option and
            // empty-block prefabs. It is called from both the quiz table and the quiz history
            // prefab, so each gets its own set.
            var ui = Comp<QuizUI>(host, "QuizPieces");
            Field(ui, "_shapePrefab", Prefab("Shape", go => go.AddComponent<Image>()));
            Field(ui, "_signPrefab", Prefab("Sign", go => go.AddComponent<Text>()));
            Field(ui, "_optionPrefab", Prefab("Option", go => go.AddComponent<Text>()));
            Field(ui, "_emptyBlockPrefab", Prefab("Empty"));
            return ui;
        }

        static void QuizPanel(GameObject root)
        {
            // Needs QuizUiManager already on the root, which Roulette adds just before calling
            // this.
            var quiz = root.GetComponent<QuizUiManager>();
            var panel = Child(root, "Quiz");
            Field(quiz, "quizPanel", panel);
            Field(quiz, "headingText", Comp<Text>(panel, "Heading"));
            Field(quiz, "shapeContainer", Child(panel, "Shapes", typeof(GridLayoutGroup)).transform);
            // Fetches Shapes by name right after creating it, to set a 22-column constraint on its
            // grid layout.
            panel.transform.Find("Shapes").GetComponent<GridLayoutGroup>().constraintCount = 22;
            // Makes two question and options container pairs, QuestionA/OptionsA and then
            // QuestionB/OptionsB.
            Field(quiz, "questionsAndAnsUI", new[] { "A", "B" }.Select(q => new QuizUiManager.UiData
            {
                questionContainer = Child(panel, "Question" + q).transform,
                optionsContainer = Child(panel, "Options" + q).transform
            }).ToList());
            Field(quiz, "_uiScript", QuizPieces(root));
            Field(quiz, "quizButton", Comp<QuizButton>(root, "QuizButton"));
            Field(quiz, "quizOnButtonSprite", Art("quizOn"));
            Field(quiz, "quizOffButtonSprite", Art("quizOff"));
        }

        static GameObject QuizHistoryPrefab()
        {
            // The one QuizRecord prefab serves as both the single-question and the double-question
            // prefab. Each combination entry gets Text, Index and HighLight children.
            return Prefab("QuizHistory", go =>
            {
                var history = go.AddComponent<QuizHistoryUiManager>();
                var record = Prefab("QuizRecord", r => r.AddComponent<QuizHistoryElement>());
                Field(history, "_uiScript", QuizPieces(go));
                Field(history, "singleQuestionPrefab", record);
                Field(history, "doubleQuestionPrefab", record);
                Field(history, "combinationPrefab", Prefab("Combination", c => { Child(c, "Text", typeof(Text)); Child(c, "Index", typeof(Text)); Child(c, "HighLight"); }));
            });
        }
    }
}
