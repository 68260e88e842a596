// Rummy: scene "Rummy" (the objects Rummy's GameManager starts from: its prefab loader Rummy.SceneManager, web
// services, internet check, card animator, lobby socket and the camera), the MainMenu and InGame prefabs that
// Rummy.SceneManager spawns, and the two assets Resources.Load serves: the prefab container (screens, the card,
// player, strip and row prefabs, sounds) and the card properties (strip colours, blank-art icons). Every one of the
// 52 cards and the two printed jokers is drawn by the one card prefab: a blank face with its label and suit icons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rummy;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Host
    {
        static GameObject rummyMainMenu, rummyInGame;

        /// <summary>
        /// Builds both assets, registers each under its resource path, then builds the menu and
        /// table prefabs into the two statics; BuildRummyScene reads those statics, so this must
        /// run before the scene is built.
        /// </summary>
        static void RegisterRummyPrefabs()
        {
            var container = ScriptableObject.CreateInstance<PrefabsContainer>();
            // The card prefab is built once and kept here; only the in-game child prefab list
            // refers to it.
            var card = RummyCard();
            container.inGame = new PrefabsContainer.InGame
            {
                ChildPrefab = new PrefabsContainer.InGame.ChildPrefabs
                {
                    card = card,
                    player = RummyPlayer(),
                    cardGroupStrip = RummyStrip(),
                    result = new PrefabsContainer.InGame.ChildPrefabs.ResultPrefabs { playerUI = RummyResultRow("ResultRow", "Point") },
                    openDeckPlayer = Prefab("OpenDeckPlayer", go => { go.AddComponent<Button>(); Child(go, "Text", typeof(Text)); }),
                    runningGame = RummyRunningGame()
                },
                listOfScreenPrefabs = RummyInGameScreens(),
                tableSprites = new[] { RummySprite("Table0"), RummySprite("Table1") }
            };
            // The menu refers to the same RunningGame prefab object that the in-game child prefabs
            // hold; it does not build a second one.
            container.mainMenu = new PrefabsContainer.MainMenu { listOfScreenPrefabs = RummyMenuScreens(), runningGame = container.inGame.ChildPrefab.runningGame };
            // Each sound is its own prefab from RummySound, holding an AudioSource with a 0.1
            // second clip.
            container.soundData = new PrefabsContainer.SoundData
            {
                click = RummySound("Click"), cardPick = RummySound("CardPick"), cardShuffle = RummySound("CardShuffle"),
                TurnStart = RummySound("TurnStart"), timeEnd = RummySound("TimeEnd"), bgMusic = RummySound("BgMusic"),
                cardDiscard = RummySound("CardDiscard"), mainMenuClick = RummySound("MainMenuClick")
            };
            // Resources.Load with this exact path string returns the container, so the string must
            // match the path the game loads.
            EngineHost.RegisterResource("Scriptables/Prefab_Container", container);

            var properties = ScriptableObject.CreateInstance<CardProperties>();
            // These yellow values are Unity's Color.yellow, and blue is Color.blue; the one yellow
            // serves as both the yellow strip colour and the wild joker colour.
            Color yellow = new Color(1, 0.92f, 0.016f, 1), blue = new Color(0, 0, 1, 1);
            properties.cardStripsColor = new CardProperties.CardStripsColor { YELLOW = yellow, BLUE = blue, GREEN = Color.green, RED = Color.red };
            properties.cardColor = new CardProperties.CardColor { wildJokerColor = yellow, normalCardColor = Color.white, redColor = Color.red, blackColor = Color.black };
            properties.cardIconSprites = new CardProperties.CardIconSprites
            {
                king = RummySprite("King"), queen = RummySprite("Queen"), jack = RummySprite("Jack"), joker = RummySprite("Joker"),
                club = RummySprite("Club"), diamond = RummySprite("Diamond"), spade = RummySprite("Spade"), heart = RummySprite("Heart"),
                backCardSprite = RummySprite("Back"), frontSideSprite = RummySprite("Front")
            };
            // Registered the same way as the container, under the path the card code loads its
            // properties from.
            EngineHost.RegisterResource("Scriptables/Card_Properties", properties);

            // Kept in statics so BuildRummyScene can hand both prefabs to the loader's gameScenes
            // list.
            rummyMainMenu = RummyMenu();
            rummyInGame = RummyTable();
        }

        /// <summary>
        /// Spawns the camera and one object that carries all of Rummy's scene-level managers
        /// together.
        /// </summary>
        static void BuildRummyScene()
        {
            // The camera is tagged so a lookup by the MainCamera tag finds it.
            Spawn("Main Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); });
            Spawn("RummyMain", go =>
            {
                var manager = go.AddComponent<Rummy.GameManager>();
                // The mode list holds every GameMode value from Enum.GetValues; the room ids are a
                // fixed five entries of "0", whatever the number of modes.
                manager.LastRoomId = new LastRoomDetils { gameMode = (GameMode[])Enum.GetValues(typeof(GameMode)), roomIds = Enumerable.Repeat("0", 5).ToArray() };
                var scenes = go.AddComponent<Rummy.SceneManager>();
                // Pairs each Scenes value with its prefab; both statics are null unless
                // RegisterRummyPrefabs has already run.
                Field(scenes, "gameScenes", new List<GameScenes> { new GameScenes(Scenes.MainMenu, rummyMainMenu), new GameScenes(Scenes.InGame, rummyInGame) });
                go.AddComponent<Rummy.WebServices>();
                go.AddComponent<InternetCheckRoutine>();
                go.AddComponent<CardAnimationController>();
                go.AddComponent<LobbySocketController>();
            });
        }

        // ---- the MainMenu prefab: lobby, room selection, message and the screens this area has no class for ----
        static GameObject RummyMenu() => RummyNoParameters(Prefab("RummyMainMenu", root =>
        {
            // The holder goes on the root first, so the RummyNoParameters call wrapping this
            // prefab can clear its parameters.
            root.AddComponent<ScreenParameterHolder>();
            var menu = root.AddComponent<MainMenuController>();
            // RummyCanvas builds the canvas and its layers and wires the controller to them; the
            // scaler is then taken from that same canvas.
            var canvas = RummyCanvas(root, menu);
            Field(menu, "canvasScaler", canvas.GetComponent<CanvasScaler>());
            Field(menu, "rootObject", root);
            var tables = root.AddComponent<MultiTableUIManager>();
            // This manager gets a RunningGame prefab of its own, separate from the one in the
            // container.
            Field(tables, "gamePrefab", RummyRunningGame());
        }));

        /// <summary>
        /// Builds the menu's list of screen entries, each pairing a MainMenuScreens name with the
        /// layer it is drawn on and its prefab.
        /// </summary>
        static List<PrefabsContainer.MainMenu.ScreenPrefab> RummyMenuScreens()
        {
            var screens = new List<PrefabsContainer.MainMenu.ScreenPrefab>();
            void Add(MainMenuScreens name, ScreenLayer layer, GameObject screen) =>
                screens.Add(new PrefabsContainer.MainMenu.ScreenPrefab { screenName = name, layer = layer, screenObject = screen });

            // The lobby sits on the lowest layer; room selection goes above it on Layer_2 and the
            // message on top at Layer_5.
            Add(MainMenuScreens.Lobby, ScreenLayer.Layer_1, RummyScreen("Lobby", go =>
            {
                // The component is added before any label, so the GetComponent call two lines down
                // finds it.
                go.AddComponent<LobbyUiManager>();
                RummyLabel(go, "Title", "Rummy lobby: cash | practice, points | pool | deal");
                var lobby = go.GetComponent<LobbyUiManager>();
                lobby.point = RummyLabel(go, "Tabs/Points", "[Points]");
                lobby.pool = RummyLabel(go, "Tabs/Pool", "[Pool]");
                lobby.deal = RummyLabel(go, "Tabs/Deal", "[Deal]");
                Field(lobby, "_loadingScreen", RummyLabel(go, "Loading", "Loading rooms..."));
            }));
            // The picker is built for the lobby (isInGame false), then RummyUnwire clears
            // _gameInstance on each RoomScript in it.
            Add(MainMenuScreens.RoomSelection, ScreenLayer.Layer_2, RummyUnwire<RoomScript>(RummyScreen("RoomSelection", go => RummyRoomPicker<RoomScript>(go, false)), "_gameInstance"));
            Add(MainMenuScreens.Message, ScreenLayer.Layer_5, RummyMessage());
            // These names have no component of their own; each gets a bare screen showing only its
            // name as a title.
            var classless = new[] { MainMenuScreens.Registration, MainMenuScreens.Profile, MainMenuScreens.KYC, MainMenuScreens.AddCash,
                MainMenuScreens.WithdrawCash, MainMenuScreens.Loading, MainMenuScreens.Menu, MainMenuScreens.Settings, MainMenuScreens.Tournament,
                MainMenuScreens.PROMOTIONS, MainMenuScreens.Support, MainMenuScreens.LeaderBoard, MainMenuScreens.ApplyCoupon,
                MainMenuScreens.MyTransactions, MainMenuScreens.TableSelection, MainMenuScreens.PrivateTable };
            // Only Loading gets Layer_4; every other name here goes on Layer_3. For example,
            // MainMenuScreens.Settings becomes prefab "RummySettings" on Layer_3 with title
            // "Settings".
            foreach (var name in classless)
                Add(name, name == MainMenuScreens.Loading ? ScreenLayer.Layer_4 : ScreenLayer.Layer_3, RummyScreen(name.ToString(), go => RummyLabel(go, "Title", name.ToString())));
            return screens;
        }

        // The type / players / bet picker of the lobby and of the in-table "add game" screen.
        static void RummyRoomPicker<T>(GameObject go, bool isInGame) where T : RoomScript
        {
            // T is RoomScript itself for the lobby or AddGameUIManager for the table, so the same
            // layout serves both pickers.
            var picker = go.AddComponent<T>();
            Field(picker, "IsInGame", isInGame);
            Field(picker, "buttonPrefab", Prefab("RoomValueButton", b => { b.AddComponent<Button>(); Child(b, "Text", typeof(Text)); }));
            Field(picker, "entryLabel", Comp<Text>(go, "Entry/Label"));
            Field(picker, "entryAmountText", Comp<Text>(go, "Entry/Amount"));
            // Each of the three properties gets the same set of children under its title. For
            // "Bet" these are Bet/Label, Bet/Values, Bet/Slider with Min and Max, Bet/Next and
            // Bet/Prev.
            foreach (var (field, type, title) in new[] { ("_type", RoomScript.PropertyType.Type, "Type"), ("_players", RoomScript.PropertyType.Players, "Players"), ("_bet", RoomScript.PropertyType.Bet, "Bet") })
            {
                Field(picker, field, new RoomScript.RoomProperties
                {
                    propertyType = type,
                    label = RummyLabel(go, title + "/Label", title).GetComponent<Text>(),
                    container = Child(go, title + "/Values").transform,
                    slider = Comp<Slider>(go, title + "/Slider"),
                    sliderMinText = Comp<Text>(go, title + "/Slider/Min"),
                    sliderMaxText = Comp<Text>(go, title + "/Slider/Max"),
                    nextButton = Comp<Button>(go, title + "/Next"),
                    prevButton = Comp<Button>(go, title + "/Prev")
                });
            }
            // One heading per game family, plus bare pool and deal heading objects; the picker
            // holds them as GameObjects.
            picker.selectPlayer0 = RummyLabel(go, "Headings/Player0", "Select players and point value");
            picker.selectPlayer1 = RummyLabel(go, "Headings/Player1", "Select pool, players and entry");
            picker.selectPlayer2 = RummyLabel(go, "Headings/Player2", "Select deals, players and entry");
            picker.selectPool = Child(go, "Headings/Pool");
            picker.selectDeal = Child(go, "Headings/Deal");
        }

        /// <summary>
        /// Each call builds a new message prefab, so the menu and the table each get their own.
        /// </summary>
        static GameObject RummyMessage() => RummyScreen("Message", go =>
        {
            var message = go.AddComponent<Rummy.MessageScript>();
            Field(message, "_descText", Comp<Text>(go, "Description"));
            // The buttons are held as GameObjects carrying a Button; their label texts are
            // separate children wired below.
            message.yesButton = Child(go, "Yes", typeof(Button));
            message.noButton = Child(go, "No", typeof(Button));
            message.okButton = Child(go, "Ok", typeof(Button));
            message.closeBtn = Child(go, "Close", typeof(Button));
            Field(message, "_yesButtonText", Comp<Text>(go, "Yes/Text"));
            Field(message, "_noButtonText", Comp<Text>(go, "No/Text"));
            Field(message, "_okButtonText", Comp<Text>(go, "Ok/Text"));
        });

        // ---- the InGame prefab: one table ----
        static GameObject RummyTable()
        {
            // RummyTableParts fills the root; the loop below then clears two of the fields it set.
            var table = Prefab("RummyInGame", RummyTableParts);
            // Screens a table spawns later register themselves, and a pile's highlight copy is optional: the wiring step
            // must not have filled them.
            var inGame = table.GetComponent<GameInstance>().InGame;
            // Both names must be public instance fields of InGameInstances, since GetField without
            // flags finds only those.
            foreach (var field in new[] { "ScoreboardUiManager", "lastHandUIManager" })
            {
                var f = typeof(GameInstance.InGameInstances).GetField(field);
                var made = (Component)f.GetValue(inGame);
                // If the field held a component, its whole GameObject is destroyed; the field is
                // nulled whether or not there was one.
                if (made != null) UnityEngine.Object.DestroyImmediate(made.gameObject);
                f.SetValue(inGame, null);
            }
            // After those fields, every TableCards drops its highLighEffect, and then the screen
            // parameters are cleared.
            return RummyNoParameters(RummyUnwire<TableCards>(table, "highLighEffect"));
        }

        /// <summary>
        /// Adds the table's components to the root, groups four of them into the GameInstance, then
        /// builds the canvas for the UI manager and wires its parts by path.
        /// </summary>
        static void RummyTableParts(GameObject root)
        {
            root.AddComponent<ScreenParameterHolder>();
            var instance = root.AddComponent<GameInstance>();
            var manager = root.AddComponent<InGameManager>();
            var ui = root.AddComponent<InGameUiManager>();
            var socket = root.AddComponent<Rummy.SocketController>();
            var tables = root.AddComponent<MultiTableUIManager>();
            // Only the table's copy sets IsInGame; the menu's MultiTableUIManager leaves it at its
            // default.
            Field(tables, "IsInGame", true);
            Field(tables, "gamePrefab", RummyRunningGame());
            // RummyTable reads this record back through GameInstance.InGame to clear its
            // scoreboard and last-hand fields.
            Field(instance, "_inGame", new GameInstance.InGameInstances { inGameManager = manager, inGameUiManager = ui, socketController = socket, multiTableUIManager = tables });
            var canvas = RummyCanvas(root, ui);

            manager.infoPopup = Child(canvas, "Info");
            manager.scoreText = Comp<Text>(canvas, "Info/Score");
            // The four checklist toggles sit together under "Checklist"; the info popup and its
            // score text sit under "Info".
            manager.pureSequence = Comp<Toggle>(canvas, "Checklist/PureSequence");
            manager.sequence = Comp<Toggle>(canvas, "Checklist/Sequence");
            manager.setSeq1 = Comp<Toggle>(canvas, "Checklist/Set1");
            manager.setSeq2 = Comp<Toggle>(canvas, "Checklist/Set2");

            var hand = Comp<RectTransform>(canvas, "Hand");
            // The hand area is 1000 by 150, wide enough for a row of the 60-wide cards.
            hand.sizeDelta = new Vector2(1000, 150);
            Field(ui, "gameLayers", new GameLayers
            {
                allCardsParent = hand,
                topLayerCardParent = Comp<RectTransform>(canvas, "Dragged"),
                stripsLayer = Comp<RectTransform>(canvas, "Strips"),
                emojiAndMessageLayer = Comp<RectTransform>(canvas, "Emoji")
            });
            // The four piles sit in one row at y 100, 100 apart: wild joker at -200, deck at -100,
            // discards at 0 and the show pile at 100, which uses TableCardType.Finish.
            Field(ui, "tableCards", new Table_Cards
            {
                deck = RummyTableCard(canvas, "Deck", TableCardType.Deck, new Vector3(-100, 100, 0)),
                discards = RummyTableCard(canvas, "Discards", TableCardType.Discards, new Vector3(0, 100, 0)),
                show = RummyTableCard(canvas, "Show", TableCardType.Finish, new Vector3(100, 100, 0)),
                wildJoker = RummyTableCard(canvas, "WildJoker", TableCardType.WildJoker, new Vector3(-200, 100, 0))
            });
            Field(ui, "backButton", Comp<Button>(canvas, "Back"));
            Field(ui, "_tableText", new TableText { text = Comp<Text>(canvas, "TableText") });
            Field(ui, "_pointText", Comp<Text>(canvas, "Points"));
            Field(ui, "blockCardBg", Comp<RectTransform>(canvas, "BlockCards"));
            // Each action button is a label with a Button added; buttonPosTemplate is a bare
            // transform.
            Field(ui, "interactionButtons", new InteractionButtons
            {
                groupButton = RummyLabel(canvas, "Buttons/Group", "Group").AddComponent<Button>(),
                discardButton = RummyLabel(canvas, "Buttons/Discard", "Discard").AddComponent<Button>(),
                showButton = RummyLabel(canvas, "Buttons/Show", "Show").AddComponent<Button>(),
                dropButton = RummyLabel(canvas, "Buttons/Drop", "Drop").AddComponent<Button>(),
                buttonPosTemplate = Child(canvas, "Buttons/Template").transform
            });
            Field(ui, "_topUi", new TopUI
            {
                pointModeUI = Child(canvas, "Top/PointMode"), otherModeUI = Child(canvas, "Top/OtherMode"),
                gameName = Comp<Text>(canvas, "Top/GameName"), balanceText = Comp<Text>(canvas, "Top/Balance"),
                entryFeePointMode = Comp<Text>(canvas, "Top/PointMode/Entry"), entryFeeOtherMode = Comp<Text>(canvas, "Top/OtherMode/Entry"),
                winAmtOtherMode = Comp<Text>(canvas, "Top/OtherMode/Win"),
                scoreboardBtn = Child(canvas, "Top/Scoreboard", typeof(Button)), lastDealBtn = Child(canvas, "Top/LastDeal", typeof(Button))
            });
            // Six seats; the template holds one layout per player count (2 to 6), each with the other seats' places.
            var seats = Enumerable.Range(0, 6).Select(i => RummySeat(canvas, i)).ToArray();
            // The six seats are indexed 0 to 5, and RummySeat places each at (0, -300, 0).
            Field(ui, "playerUiManagers", seats);
            var template = Child(root, "PlayerPositions");
            // The template has 15 children named "count/i", for i from 1 to count-1, at x = -300 +
            // 600*i/count and y 300. For three players, 3/1 sits at -100 and 3/2 at 100; for two
            // players, 2/1 sits at 0. Index 0 gets no place in any layout.
            for (int count = 2; count <= 6; count++)
                for (int i = 1; i < count; i++)
                    Child(template, count + "/" + i).transform.localPosition = new Vector3(-300 + 600f * i / count, 300, 0);
            Field(ui, "playerPositionTemplate", template);
        }

        /// <summary>
        /// A pile is a 60 by 90 Image, the card prefab's size, under "Table/", with a TableCards
        /// whose face is built like a card's.
        /// </summary>
        static TableCards RummyTableCard(GameObject canvas, string name, TableCardType type, Vector3 position)
        {
            var go = Child(canvas, "Table/" + name, typeof(Image));
            go.transform.localPosition = position;
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 90);
            var pile = go.AddComponent<TableCards>();
            pile.tableCardType = type;
            pile.imageParent = Child(go, "Image");
            pile.emptyObject = Child(go, "Empty");
            Field(pile, "glowEffect", Child(go, "Glow"));
            // Only the discard pile gets a history button.
            if (type == TableCardType.Discards) Field(pile, "discardHistoryButton", Child(go, "History", typeof(Button)));
            // The pile is passed as a Card, so TableCards must derive from Card.
            RummyCardFace(pile, Child(go, "Image"));
            return pile;
        }

        /// <summary>
        /// Builds a seat's parts at fixed paths first, then adds PlayerUiManager, so Reset can find
        /// every part when it runs.
        /// </summary>
        static PlayerUiManager RummySeat(GameObject canvas, int index)
        {
            var seat = Child(canvas, "Players/Seats/Seat" + index);
            foreach (var path in new[] { "Active/TimerBar/TextBg/Text", "Active/PhotoBg/Mask/MessageBg/Text", "Active/Username", "Active/Score", "Active/TotalScore", "DeclareText" })
                Child(seat, path, typeof(Text));
            foreach (var path in new[] { "Active/TimerBar", "Active/PhotoBg/Mask/Photo" }) Child(seat, path, typeof(Image));
            Child(seat, "Active/Dealer");
            Child(seat, "Active/TossCardPos");
            Child(seat, "Active/Cup");
            // DeclareText starts out reading "Declaring...".
            seat.transform.Find("DeclareText").GetComponent<Text>().text = "Declaring...";
            var ui = seat.AddComponent<PlayerUiManager>();
            var data = new PlayerUiManager.PlayerUIData();
            // The data object is set before Reset runs.
            Field(ui, "_playerUiData", data);
            // What Unity's Reset does in the editor: the seat's parts by their paths.
            typeof(PlayerUiManager).GetMethod("Reset", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ui, null);
            // These two are written after Reset, so they are the last values stored in data.
            data.cupIcon = seat.transform.Find("Active/Cup").gameObject;
            data.totalScore = seat.transform.Find("Active/TotalScore").GetComponent<Text>();
            seat.transform.localPosition = new Vector3(0, -300, 0);
            return ui;
        }

        // ---- in-table screens ----
        static List<PrefabsContainer.InGame.ScreenPrefab> RummyInGameScreens()
        {
            // Message goes on Layer_5; Loading, Reconnecting, Settings and LeaveMenu on Layer_4;
            // the rest on Layer_3.
            var screens = new List<PrefabsContainer.InGame.ScreenPrefab>();
            void Add(InGameScreens name, ScreenLayer layer, GameObject screen) =>
                screens.Add(new PrefabsContainer.InGame.ScreenPrefab { screenName = name, layer = layer, screenObject = screen });

            Add(InGameScreens.Message, ScreenLayer.Layer_5, RummyMessage());
            Add(InGameScreens.Loading, ScreenLayer.Layer_4, RummyScreen("Loading", go => RummyLabel(go, "Title", "Loading...")));
            Add(InGameScreens.Reconnecting, ScreenLayer.Layer_4, RummyScreen("Reconnecting", go => RummyLabel(go, "Title", "Reconnecting...")));
            Add(InGameScreens.Chat, ScreenLayer.Layer_3, RummyScreen("Chat", go => RummyLabel(go, "Title", "Chat")));
            Add(InGameScreens.AddCash, ScreenLayer.Layer_3, RummyScreen("AddCash", go => RummyLabel(go, "Title", "Add cash")));
            Add(InGameScreens.CardSubmission, ScreenLayer.Layer_3, RummyScreen("CardSubmission", go =>
            {
                var submit = go.AddComponent<CardSubmissionUiManager>();
                submit.timerText = Comp<Text>(go, "Timer");
                submit.submitButton = RummyLabel(go, "Submit", "Submit");
                // The submit button and the confirm popup start hidden.
                submit.submitButton.SetActive(false);
                Field(submit, "_loadingButton", RummyLabel(go, "Sending", "Sending..."));
                submit.popUpMessage = RummyLabel(go, "Confirm", "Submit your cards?");
                submit.popUpMessage.SetActive(false);
                submit.yesBtn = Comp<Button>(go, "Confirm/Yes");
                submit.noBtn = Comp<Button>(go, "Confirm/No");
            }));
            Add(InGameScreens.Result, ScreenLayer.Layer_3, RummyScreen("Result", go =>
            {
                var result = go.AddComponent<ResultScreenUiManager>();
                Field(result, "container", Child(go, "Rows").transform);
                Field(result, "countDownText", Comp<Text>(go, "CountDown"));
                Field(result, "headingText", Comp<Text>(go, "Heading"));
                Field(result, "waitingMessage", RummyLabel(go, "Waiting", "Waiting for the results..."));
                // The buttons show once the results say they apply.
                foreach (var (field, path, label) in new[] { ("splitButton", "Split", "Split"), ("reJoinButton", "Rejoin", "Rejoin"), ("_leaveTableButton", "LeaveTable", "Leave table") })
                {
                    Field(result, field, RummyLabel(go, path, label));
                    go.transform.Find(path).gameObject.SetActive(false);
                }
                // CardPos is only created here; no field is set to it.
                Child(go, "Panel/Popup/Bottom/CardPos");
                var split = Child(go, "SplitWindow");
                // The split window is a child of this screen, with its own row prefab showing
                // accept and decline labels.
                Field(result, "_splitUI", new ResultScreenUiManager.SplitUI
                {
                    screenObject = split,
                    playerPrefab = Prefab("SplitRow", row =>
                    {
                        foreach (var c in new[] { "Name", "Score", "WinAmt" }) Child(row, c, typeof(Text));
                        RummyLabel(row, "Accept", "Accepted");
                        RummyLabel(row, "Reject", "Declined");
                    }),
                    bottomUIParent = RummyLabel(split, "Bottom", "Split the prize? Yes | No"),
                    container = Child(split, "Rows").transform,
                    splitTimerText = Comp<Text>(split, "Timer"),
                    winAmountText = Comp<Text>(split, "WinAmount")
                });
            }));
            Add(InGameScreens.Settings, ScreenLayer.Layer_4, RummyScreen("Settings", go =>
            {
                go.AddComponent<InGameSettingsUiManager>();
                RummyLabel(go, "Title", "Settings: sound effects, vibrations, music, table");
            }));
            Add(InGameScreens.OpenDeckHistory, ScreenLayer.Layer_3, RummyScreen("OpenDeckHistory", go =>
            {
                var history = go.AddComponent<OpenDeckHistoryUiManager>();
                Field(history, "loadingScreen", RummyLabel(go, "Loading", "Loading discards..."));
            }));
            // Built like the lobby picker but with AddGameUIManager and isInGame true;
            // _gameInstance is unwired through its RoomScript base.
            Add(InGameScreens.AddGame, ScreenLayer.Layer_3, RummyUnwire<RoomScript>(RummyScreen("AddGame", go => RummyRoomPicker<AddGameUIManager>(go, true)), "_gameInstance"));
            Add(InGameScreens.GameInfo, ScreenLayer.Layer_3, RummyScreen("GameInfo", go =>
            {
                var info = go.AddComponent<GameInfoScript>();
                // Each info row gets a title label and a Value text that the field points to; for
                // example, "Drop/Value" goes to txtDropValue.
                foreach (var (field, title) in new[] { ("txtGameTypeValue", "Mode"), ("txtGameIdValue", "Table"), ("txtDeckValue", "Decks"), ("txtDropValue", "Drop") })
                {
                    RummyLabel(go, title + "/Label", title);
                    Field(info, field, Comp<Text>(go, title + "/Value"));
                }
            }));
            Add(InGameScreens.Scoreboard, ScreenLayer.Layer_3, RummyScreen("Scoreboard", go =>
            {
                var board = go.AddComponent<ScoreboardUiManager>();
                // Each call makes a separate cell prefab: an Image with a Text child.
                GameObject Cell(string name) => Prefab(name, c => { c.AddComponent<Image>(); Child(c, "Text", typeof(Text)); });
                Field(board, "loadingScreen", RummyLabel(go, "Loading", "Loading scores..."));
                Field(board, "noRecordsText", RummyLabel(go, "NoRecords", "No records found"));
                Field(board, "playerNameContainer", Child(go, "Names").transform);
                Field(board, "playerRecordContainer", Child(go, "Rounds").transform);
                Field(board, "playerNamePrefab", Cell("ScoreName"));
                Field(board, "scorePrefab", Cell("ScoreCell"));
                Field(board, "roundNoPrefab", Cell("RoundNo"));
                Field(board, "playerElementPrefab", Prefab("ScoreRound", r => Child(r, "Container")));
                // The field gets the "Total" object, which is the parent of the Container child
                // created under it.
                Field(board, "totalScoreContainer", Child(go, "Total/Container").transform.parent.gameObject);
            }));
            Add(InGameScreens.LastHand, ScreenLayer.Layer_3, RummyScreen("LastHand", go =>
            {
                var last = go.AddComponent<LastHandUiManager>();
                Field(last, "container", Child(go, "Rows").transform);
                Field(last, "loadingScreen", RummyLabel(go, "Loading", "Loading last deal..."));
                Field(last, "noRecordsText", RummyLabel(go, "NoRecords", "No records found"));
                // Last-hand rows use the result row layout, but the points child is named
                // "GameScore" instead of "Point".
                Field(last, "playerRecordPrefab", RummyResultRow("LastHandRow", "GameScore"));
                Child(go, "Panel/Popup/Bottom/CardPos");
            }));
            Add(InGameScreens.LeaveMenu, ScreenLayer.Layer_4, RummyScreen("LeaveMenu", go =>
            {
                go.AddComponent<LeaveTableUIManager>();
                RummyLabel(go, "Title", "Leave table | Go to lobby");
            }));
            return screens;
        }

        // ---- child prefabs ----
        static GameObject RummyCard() => Prefab("Card", go =>
        {
            go.AddComponent<Image>();
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 90);
            RummyCardFace(go.AddComponent<Card>(), go);
        });

        // A card's face: the background with its label, suit icons and joker mark ("Bg" is what the discard history tints).
        static void RummyCardFace(Card card, GameObject parent)
        {
            var bg = Child(parent, "Bg", typeof(Image));
            Field(card, "_childCardData", new CardChildData
            {
                bg = bg.GetComponent<Image>(),
                text = Comp<Text>(bg, "Text"),
                icon = Comp<Image>(bg, "Icon"),
                bigIcon = Comp<Image>(bg, "BigIcon"),
                jokerIcon = Child(bg, "JokerIcon")
            });
        }

        // The table hands each player its GameInstance in Init.
        static GameObject RummyPlayer() => RummyUnwire<PlayerScript>(Prefab("Player", go => go.AddComponent<PlayerScript>()), "_gameInstances");

        /// <summary>
        /// For each part the field names are built from the part name; "left" fills leftImage and
        /// leftRect. Only middle is resized, to 100 by 20.
        /// </summary>
        static GameObject RummyStrip() => Prefab("CardGroupStrip", go =>
        {
            var strip = go.AddComponent<CardStripScript>();
            foreach (var part in new[] { "left", "right", "middle" })
            {
                var image = Comp<Image>(go, part);
                Field(strip, part + "Image", image);
                Field(strip, part + "Rect", image.GetComponent<RectTransform>());
            }
            go.transform.Find("middle").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 20);
            Field(strip, "text", Comp<Text>(go, "middle/Text"));
            Field(strip, "addHereButtonImage", Comp<Image>(go, "AddHere"));
            RummyLabel(go, "AddHere/Label", "Add here");
        });

        /// <summary>
        /// pointsName names the points child, so one layout serves both result rows and last-hand
        /// rows; the card container is 600 by 60.
        /// </summary>
        static GameObject RummyResultRow(string name, string pointsName) => Prefab(name, go =>
        {
            go.AddComponent<Image>();
            foreach (var c in new[] { "Name", pointsName, "TotalScore", "WinAmount", "Result" }) Child(go, c, typeof(Text));
            Child(go, "Result/WinCup");
            Comp<RectTransform>(go, "CardContainer").sizeDelta = new Vector2(600, 60);
        });

        /// <summary>
        /// A running-game entry is a Button with a bar, name, active icon and entry text with a
        /// rupees icon.
        /// </summary>
        static GameObject RummyRunningGame() => Prefab("RunningGame", go =>
        {
            go.AddComponent<Button>();
            Child(go, "Bar", typeof(Image));
            Child(go, "GameName", typeof(Text));
            Child(go, "ActiveIcon");
            Child(go, "Entry", typeof(Text));
            Child(go, "Entry/RupeesIcon");
        });

        static GameObject RummySound(string name) => Prefab("Sound" + name, go =>
        {
            var source = go.AddComponent<AudioSource>();
            // The clip has 4410 samples at 44100 Hz in one channel, so it lasts 0.1 seconds; it is
            // not streamed.
            source.clip = AudioClip.Create(name, 4410, 1, 44100, false);
        });

        static Sprite RummySprite(string name)
        {
            // Each call makes its own 4 by 4 texture; with a centre pivot at 100 pixels per unit,
            // the sprite is 0.04 units wide.
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100);
            sprite.name = name;
            return sprite;
        }

        // ---- shared parts ----
        static GameObject RummyScreen(string name, Action<GameObject> build) => RummyNoParameters(Prefab("Rummy" + name, go =>
        {
            go.AddComponent<ScreenParameterHolder>();
            build(go);
        }));

        // A screen's parameters come only from the loader that spawns it.
        static GameObject RummyNoParameters(GameObject prefab)
        {
            // The search includes inactive children, so parameter holders anywhere in the prefab
            // are cleared.
            foreach (var holder in prefab.GetComponentsInChildren<ScreenParameterHolder>(true))
            {
                var made = holder._screenParameters?._gameInstances;
                // A game-instance object is destroyed only if it is a direct child of the holder;
                // one placed anywhere else is left, though the parameters are nulled either way.
                if (made != null && made.transform.parent == holder.transform) UnityEngine.Object.DestroyImmediate(made.gameObject);
                holder._screenParameters = null;
            }
            return prefab;
        }

        // The canvas a screen loader draws in, with one layer per ScreenLayer.
        static GameObject RummyCanvas(GameObject root, ScreenLoader loader)
        {
            var canvas = Child(root, "Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            Field(loader, "canvas", canvas.GetComponent<Canvas>());
            // There is one child per ScreenLayer name, in the order Enum.GetNames gives (by
            // value), so array index i matches the i-th layer.
            Field(loader, "arrayOfScreenLayers", Enum.GetNames(typeof(ScreenLayer)).Select(l => Child(canvas, "Layers/" + l).transform).ToArray());
            return canvas;
        }

        static GameObject RummyLabel(GameObject parent, string path, string text)
        {
            // Returns the GameObject rather than the Text, so callers can add a Button or hide it.
            var go = Child(parent, path, typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        // Undoes the wiring step for a field that must stay empty until the game fills it: a component it made
        // for the field is removed.
        static GameObject RummyUnwire<T>(GameObject prefab, string name) where T : Component
        {
            foreach (var c in prefab.GetComponentsInChildren<T>(true))
            {
                // The field is looked up on T itself, public or not, so the name must be declared
                // on T.
                var field = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var made = field.GetValue(c) as Component;
                // A component is destroyed only if it sits on a direct child of c, not on c's own
                // object, and that child is named exactly like the field, as with a
                // "_gameInstance" child under a RoomScript. The field is nulled in every case.
                if (made != null && made.gameObject != c.gameObject && made.transform.parent == c.transform && made.name == name)
                    UnityEngine.Object.DestroyImmediate(made.gameObject);
                field.SetValue(c, null);
            }
            return prefab;
        }


    }
}
