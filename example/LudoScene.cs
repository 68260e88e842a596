// The host's part for Ludo: scene "Ludo" (the hub's lobby opens it by that name). The board is a 15x15 cross: 52
// track squares (children of MainWayPoints, named with their sorting layer) and one home lane of 6 per colour; four
// seats of four tokens each with their seat UI (dice, name, timer, lives, chat pop-up); the screen loader with the
// in-game screens of the prefab container (Resources "Scriptables/ScreenPrefabContainer"). The match the missing
// menu would set up is the GlobalGameManager's serialized match details: against the computer, four players, blue,
// unless a GlobalGameManager kept from before (its values set with `set GlobalGameManager.matchDetails.<field>`)
// is there. Art is blank: avatars "user_icon/*", dice faces "Dice/<colour>/1..6".
using System;
using System.Collections.Generic;
using System.Linq;
using Ludo;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Host
    {
        /// <summary>
        /// Edge length of one board square in world units. LudoSquare scales board coordinates by
        /// it, and LudoStack spreads the tokens sharing a square within it.
        /// </summary>
        const float LudoCell = 0.6f;
        /// <summary>
        /// Built once by RegisterLudoPrefabs and only read by BuildLudoScene. Registration has to
        /// run first, or InGameManager and SoundManager receive nulls.
        /// </summary>
        static GameObject ludoHorizontalStack, ludoVerticalStack;
        static GameObject[] ludoSounds;

        /// <summary>
        /// Registers everything the Ludo scene loads by resource path or reuses later: avatar and
        /// dice sprites, sound prefabs, the two token-stack prefabs and the in-game screen
        /// container.
        /// </summary>
        static void RegisterLudoPrefabs()
        {
            foreach (var name in new[] { "avatar1", "avatar2", "avatar3", "avatar4", "avatar5" })
                EngineHost.RegisterResource("user_icon/" + name, LudoSprite(name));
            // Six faces for every BoardColors value. With a value named C, the paths are Dice/C/1
            // to Dice/C/6, each a blank sprite named "C 1" and so on.
            foreach (BoardColors color in Enum.GetValues(typeof(BoardColors)))
                for (int face = 1; face <= 6; face++) EngineHost.RegisterResource("Dice/" + color + "/" + face, LudoSprite(color + " " + face));
            // One prefab per Sounds name, called "<name>Sound", in enum name order. Each holds an
            // AudioSource with a quarter second of silence: 11025 samples at 44100 Hz.
            ludoSounds = Enum.GetNames(typeof(Sounds)).Select(n => Prefab(n + "Sound", go =>
            {
                var source = go.AddComponent<AudioSource>();
                source.clip = AudioClip.Create(n, 11025, 1, 44100, false);
            })).ToArray();
            ludoHorizontalStack = LudoStack("TokensHorizontal", new Vector3(1, 0, 0));
            ludoVerticalStack = LudoStack("TokensVertical", new Vector3(0, 1, 0));

            var container = ScriptableObject.CreateInstance<PrefabContainer>();
            container.mainMenu = new PrefabContainer.MainMenu { listOfScreenPrefabs = new List<PrefabContainer.MainMenu.ScreenPrefab>() };
            container.inGame = new PrefabContainer.InGame { listOfScreenPrefabs = new List<PrefabContainer.InGame.ScreenPrefab>() };
            // Builds one in-game screen prefab and adds it to the container's inGame list with its
            // screen name and layer. The build callback receives the Panel child, while the
            // screen-specific managers are added to the prefab root through
            // panel.transform.parent.
            void Screen(InGameScreens name, ScreenLayer layer, Action<GameObject> build)
            {
                var prefab = Prefab(name.ToString(), root =>
                {
                    root.AddComponent<ScreenParameterHolder>();
                    // Every screen's content sits on one Panel carrying an Image and an
                    // AnimatableObject. That AnimatableObject is set to the SCALE direction with a
                    // 0.3 second animation time.
                    var panel = Child(root, "Panel", typeof(Image), typeof(AnimatableObject));
                    var animatable = panel.GetComponent<AnimatableObject>();
                    animatable.animationDirection = TeenPatti.AnimationDirection.SCALE;
                    animatable.animationTime = 0.3f;
                    build(panel);
                    // Added last, after build has put its children and components on the panel,
                    // and FetchAnimatables is called right away on the finished hierarchy.
                    root.AddComponent<ScreenAnimationController>().FetchAnimatables();
                });
                container.inGame.listOfScreenPrefabs.Add(new PrefabContainer.InGame.ScreenPrefab { screenObject = prefab, screenName = name, layer = layer });
            }
            Screen(InGameScreens.SocketMessage, ScreenLayer.Layer_4, panel =>
                Field(panel.transform.parent.gameObject.AddComponent<SocketMessageScript>(), "text", LudoLabel(panel, "Text", "Connecting...").GetComponent<Text>()));
            Screen(InGameScreens.SearchingScreen, ScreenLayer.Layer_1, panel =>
            {
                var searching = panel.transform.parent.gameObject.AddComponent<SearchingScreenManager>();
                searching.remainingTime = LudoLabel(panel, "Time", "").GetComponent<Text>();
                searching.messageField = LudoTextScript(panel, "Message");
                // Range(2, 3) yields 2, 3 and 4, so the array holds the 2Players, 3Players and
                // 4Players layouts at indexes 0 to 2. Each layout has n slots with a Name label
                // and a Loading marker; for example, 3Players holds 0/Name to 2/Name.
                searching.searchingPlayerTransform = Enumerable.Range(2, 3).Select(n =>
                {
                    var layout = Child(panel, n + "Players");
                    for (int i = 0; i < n; i++) { LudoLabel(layout, i + "/Name", ""); Child(layout, i + "/Loading"); }
                    return layout.transform;
                }).ToArray();
            });
            Screen(InGameScreens.LoadingScreen, ScreenLayer.Layer_3, panel => LudoLabel(panel, "Text", "Loading..."));
            Screen(InGameScreens.WinnerScreen, ScreenLayer.Layer_1, LudoWinnerScreen);
            Screen(InGameScreens.Message, ScreenLayer.Layer_5, panel =>
            {
                var message = panel.transform.parent.gameObject.AddComponent<MessageScript>();
                Field(message, "messageText", LudoLabel(panel, "Text", "").GetComponent<Text>());
                // Each name gives two fields by prefix. "ok" sets okButton to the button object
                // and okButtonText to the Text on its Text child; yes and no are set the same way.
                foreach (var button in new[] { "ok", "yes", "no" })
                {
                    var go = Child(panel, button + "Button", typeof(Button));
                    Field(message, button + "Button", go);
                    Field(message, button + "ButtonText", LudoLabel(go, "Text", "").GetComponent<Text>());
                }
            });
            Screen(InGameScreens.Chat, ScreenLayer.Layer_2, panel =>
            {
                panel.transform.parent.gameObject.AddComponent<ChatManager>().inputField = Comp<InputField>(panel, "Input");
                // Four fixed chat lines become labels Templates/0 to Templates/3, in array order.
                string[] templates = { "Hello!", "Good luck!", "Well played!", "Hurry up!" };
                for (int i = 0; i < templates.Length; i++) LudoLabel(panel, "Templates/" + i, templates[i]);
            });
            Screen(InGameScreens.PlayWithFriends, ScreenLayer.Layer_1, panel =>
            {
                var roomCode = Child(panel, "RoomCodeScreen");
                LudoLabel(roomCode, "Title", "Share this room code with your friends");
                LudoLabel(roomCode, "RoomCode/Text", "");
                LudoLabel(roomCode, "Entry/Text", "");
                var joinRoom = Child(panel, "JoinRoomScreen");
                LudoLabel(joinRoom, "Title", "Enter the room code");
                Child(joinRoom, "RoomCode", typeof(InputField));
                var details = Child(panel, "RoomDetailsScreen");
                LudoLabel(details, "Title", "Room details (coins, winning, entry)");
                foreach (var line in new[] { "Coin", "Winning", "Entry" }) LudoLabel(details, line + "/Text", "");
                var screens = new[] { roomCode, joinRoom, details };
                // All three sub-screens start hidden. They are handed to
                // PlayWithFriendsModeManager in the order room code, join room, room details.
                foreach (var screen in screens) screen.SetActive(false);
                panel.transform.parent.gameObject.AddComponent<PlayWithFriendsModeManager>().screens = screens;
            });
            Screen(InGameScreens.Settings, ScreenLayer.Layer_2, panel => LudoLabel(panel, "Title", "Settings"));
            container.RemoveEmptyEntries();
            EngineHost.RegisterResource("Scriptables/ScreenPrefabContainer", container);
        }

        /// <summary>
        /// Fills the winner screen. Offline mode holds four rank rows, online mode holds a profile
        /// with coins and name, and a quiz block is built into a separate QuizData and attached to
        /// the manager last.
        /// </summary>
        static void LudoWinnerScreen(GameObject panel)
        {
            var winner = panel.transform.parent.gameObject.AddComponent<WinningScreenManager>();
            var offline = Child(panel, "Offline");
            winner.offlineModeScreen = offline;
            // Four records, Rank1 to Rank4, under Offline, each with an empty Name label.
            // playersRecord index i is rank i+1.
            winner.playersRecord = Enumerable.Range(0, 4).Select(i => { var record = Child(offline, "Rank" + (i + 1)); LudoLabel(record, "Name", ""); return record.transform; }).ToArray();
            winner.onlineModeScreen = Child(panel, "Online");
            LudoLabel(winner.onlineModeScreen, "Profile/CoinsBg/Coins", "");
            LudoLabel(winner.onlineModeScreen, "Profile/Namebg/Name", "");
            winner.messageText = LudoTextScript(panel, "Message");
            Field(winner, "loadingScreen", LudoLabel(panel, "Loading", "Loading..."));
            var quiz = Child(panel, "Quiz");
            var data = new WinningScreenManager.QuizData();
            Field(data, "quizScreen", quiz);
            Field(data, "question", LudoLabel(quiz, "Question", "").GetComponent<Text>());
            Field(data, "remainingTimeText", LudoLabel(quiz, "Time", "").GetComponent<Text>());
            Field(data, "englishNote", LudoLabel(quiz, "Note", "Answer the question in time to claim your winning amount"));
            // Four answers, Answer0 to Answer3. Each is a Button with an option text plus two
            // marker labels, one for the player's selection and one for the correct answer.
            Field(data, "answers", Enumerable.Range(0, 4).Select(i =>
            {
                var answer = Child(quiz, "Answer" + i, typeof(Button));
                return new WinningScreenManager.QuizData.Answers
                {
                    option = LudoLabel(answer, "Option", "").GetComponent<Text>(),
                    selectionMark = LudoLabel(answer, "Selected", "(selected)"),
                    correctShowMark = LudoLabel(answer, "Correct", "(correct)"),
                    button = answer.GetComponent<Button>()
                };
            }).ToArray());
            Field(data, "submitButton", Comp<Button>(quiz, "Submit"));
            Field(winner, "_quizData", data);
        }

        // Square (x, y) of the 15x15 board turned a quarter round the centre per seat, as a world position.
        static Vector3 LudoSquare(float x, float y, int seat)
        {
            // Each pass turns the offset from the centre square (7, 7) a quarter round: (dx, dy)
            // becomes (-dy, dx). For example, with seat 1, square (1, 7) has offset (-6, 0), which
            // turns to (0, -6), giving square (7, 1). Seat 0 applies no turn.
            for (int i = 0; i < seat; i++) { float dx = x - 7, dy = y - 7; x = 7 - dy; y = 7 + dx; }
            // Centres the board on the origin and flips y so that board row 0 is at the top.
            // Square (7, 1) becomes (0, 3.6, 0), and (1, 7) becomes (-3.6, 0, 0).
            return new Vector3((x - 7) * LudoCell, (7 - y) * LudoCell, 0);
        }

        static void BuildLudoScene()
        {
            Spawn("Main Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>().orthographic = true; });
            // The default match is only set up when no GlobalGameManager instance exists yet, so
            // values on one kept from before are left as they are.
            if (GlobalGameManager.instance == null)
                Spawn("GlobalGameManager", go =>
                {
                    var match = go.AddComponent<GlobalGameManager>().GetMatchDetails();
                    match.gameMode = GameMode.OFFLINE;
                    match.numberOfPlayers = 4;
                    match.userChoosenColor = BoardColors.BLUE;
                    match.roomId = "1";
                    match.entryAmount = 10;
                    match.isRoomCreator = true;
                });
            Spawn("WebServices", go => go.AddComponent<WebServices>());
            Spawn("SocketController", go => go.AddComponent<SocketController>());
            Spawn("SoundManager", go =>
            {
                var sound = go.AddComponent<SoundManager>();
                sound.bgMusic = go.AddComponent<AudioSource>();
                sound.bgMusic.loop = true;
                // 441000 samples at 44100 Hz is ten seconds of silence, played on loop as
                // background music.
                sound.bgMusic.clip = AudioClip.Create("Music", 441000, 1, 44100, false);
                sound.sounds = ludoSounds;
            });
            Spawn("AIManager", go => go.AddComponent<AIManager>());
            Spawn("ClickDetector", go => go.AddComponent<ClickDetector>());
            // For every EmojiType value, four blank frames named "<type> 1" to "<type> 4".
            Spawn("EmojiSpriteHolder", go => go.AddComponent<EmojiSpriteHolder>().emojiSpriteHolder = Enum.GetValues(typeof(EmojiSpriteHolder.EmojiType)).Cast<EmojiSpriteHolder.EmojiType>()
                .Select(t => new EmojiSpriteHolder.EmojiSpriteAnimations { emojiType = t, sprites = Enumerable.Range(1, 4).Select(f => LudoSprite(t + " " + f)).ToArray() }).ToArray());

            // The BoardColors name order also fixes the order of the token, highlight, left-player
            // and board sprite arrays given to InGameManager.
            var colors = Enum.GetNames(typeof(BoardColors));
            var board = Spawn("Board", go =>
            {
                go.AddComponent<SpriteRenderer>();
                // A 1080x1920 texture at 100 pixels per unit makes a 10.8 by 19.2 unit background
                // behind the board.
                Child(go, "Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite =
                    Sprite.Create(new Texture2D(1080, 1920), new Rect(0, 0, 1080, 1920), new Vector2(0.5f, 0.5f), 100);
                // The track from blue's start square round the board; each seat's home lane is blue's turned.
                var track = new List<Vector2>();
                void Run(int x0, int y0, int dx, int dy, int n) { for (int i = 0; i < n; i++) track.Add(new Vector2(x0 + dx * i, y0 + dy * i)); }
                // Twelve runs of 5, 6 and 2 squares, repeated four times, give 52 squares. They go
                // from (1, 6) right, up column 6, across row 0, down column 8 and on round, ending
                // at (0, 6) next to the start.
                Run(1, 6, 1, 0, 5); Run(6, 5, 0, -1, 6); Run(7, 0, 1, 0, 2); Run(8, 1, 0, 1, 5); Run(9, 6, 1, 0, 6); Run(14, 7, 0, 1, 2);
                Run(13, 8, -1, 0, 5); Run(8, 9, 0, 1, 6); Run(7, 14, -1, 0, 2); Run(6, 13, 0, -1, 5); Run(5, 8, -1, 0, 6); Run(0, 7, 0, -1, 2);
                void Square(string parent, string layer, Vector3 position)
                {
                    var square = new GameObject(layer);
                    square.transform.SetParent(Child(go, parent).transform, false);
                    square.transform.position = position;
                }
                // Each track square is named 20 plus its board row, so rows 0 to 14 give names 20
                // to 34. The start square (1, 6) is named 26.
                foreach (var square in track) Square("WayPoints/MainWayPoints", (20 + (int)square.y).ToString(), LudoSquare(square.x, square.y, 0));
                for (int seat = 0; seat < 4; seat++)
                    for (int i = 0; i < 6; i++) Square("WayPoints/HomeLane" + seat, (40 + i).ToString(), LudoSquare(1 + i, 7, seat));
            });
            var canvas = Spawn("Canvas", go =>
            {
                go.AddComponent<Canvas>();
                go.AddComponent<GraphicRaycaster>();
                // One empty holder per ScreenLayer name, under Screens/. InGameUiManager later
                // finds them by the same names.
                foreach (var layer in Enum.GetNames(typeof(ScreenLayer))) Child(go, "Screens/" + layer);
                LudoLabel(go, "TableId", "");
                for (int seat = 0; seat < 4; seat++)
                {
                    var ui = Child(go, "PlayerUI" + seat);
                    // Each seat's UI gets the same fixed set of children: dice, name, photo, timer
                    // bar, chat message, emoji, dice glow, three lives and a chat-status button
                    // with active and inactive icons.
                    Child(ui, "dice", typeof(DiceScript));
                    LudoLabel(ui, "UserName", "");
                    Child(ui, "PhotoBG/Mask/Photo", typeof(Image));
                    Child(ui, "Timer/Bar", typeof(Image));
                    LudoLabel(ui, "Message/Text", "");
                    Child(ui, "EmojiAnimator", typeof(Image));
                    Child(ui, "DiceGlowEffect");
                    for (int i = 0; i < 3; i++) Child(ui, "Life_Container/" + i, typeof(Image));
                    Child(ui, "ChatStatus", typeof(Button));
                    Child(ui, "ChatStatus/ActiveIcon");
                    Child(ui, "ChatStatus/DeactiveIcon");
                }
            });
            Spawn("InGameUiManager", go =>
            {
                var ui = go.AddComponent<InGameUiManager>();
                Field(ui, "canvas", canvas.GetComponent<Canvas>());
                // Found by name in ScreenLayer order, so array index i is the holder for the i-th
                // ScreenLayer name.
                Field(ui, "arrayOfScreenLayers", Enum.GetNames(typeof(ScreenLayer)).Select(l => canvas.transform.Find("Screens/" + l)).ToArray());
                var tableId = canvas.transform.Find("TableId").gameObject.AddComponent<TextScript>();
                Field(tableId, "text", tableId.GetComponent<Text>());
                Field(ui, "tableIdText", tableId);
                Field(ui, "boardBgTransform", board.transform);
                Field(ui, "fetchRecordsWarningPopUP", Child(canvas, "FetchRecordsWarning"));
                // Find relies on the Child call just above having created FetchRecordsWarning
                // directly under the canvas. The pop-up is referenced first and hidden afterwards.
                canvas.transform.Find("FetchRecordsWarning").gameObject.SetActive(false);
                ui.gameHidePanel = LudoLabel(canvas, "HidePanel", "Please wait...");
                ui.leaveRoomButton = LudoLabel(canvas, "LeaveRoom", "Leave room");
                ui.emptyLifeSprite = LudoSprite("LifeEmpty");
                ui.filledLifeSprite = LudoSprite("LifeFilled");
            });
            Spawn("InGameManager", go =>
            {
                var game = go.AddComponent<InGameManager>();
                game.tokensHorizontalPosPrefab = ludoHorizontalStack;
                game.tokensVerticalPosPrefab = ludoVerticalStack;
                game.tokenSprites = colors.Select(c => LudoSprite(c + " token")).ToArray();
                game.tokenHighLightEffectSprites = colors.Select(c => LudoSprite(c + " highlight")).ToArray();
                game.leftPlayerSprites = colors.Select(c => LudoSprite(c + " left")).ToArray();
                game.boardSprites = colors.Select(c => LudoSprite(c + " board")).ToArray();
                game.board = board.GetComponent<SpriteRenderer>();
                game.background = board.transform.Find("Background").GetComponent<SpriteRenderer>();
                game.mainWayPoints = board.transform.Find("WayPoints/MainWayPoints");
                // Home lanes and seat UIs are indexed by seat 0 to 3, matching the order in which
                // they were created on the board and the canvas.
                game.childWayPoint = Enumerable.Range(0, 4).Select(s => board.transform.Find("WayPoints/HomeLane" + s)).ToArray();
                game.playerBoardUI = Enumerable.Range(0, 4).Select(s => canvas.transform.Find("PlayerUI" + s)).ToArray();
                game.playersScript = Enumerable.Range(0, 4).Select(seat =>
                {
                    var player = Child(go, "Players/Player" + seat, typeof(PlayerScript));
                    for (int t = 0; t < 4; t++)
                    {
                        var token = Child(player, t.ToString(), typeof(TokenScript));
                        Child(token, "Token", typeof(SpriteRenderer));
                        Child(token, "HighLightEffect", typeof(SpriteRenderer));
                        // Tokens 0 to 3 go to squares (2, 2), (4, 2), (2, 4) and (4, 4), a 2x2
                        // yard in the seat's corner, turned by seat. For seat 0, token 0 ends up
                        // at (-3.0, 3.0).
                        token.transform.position = LudoSquare(2 + 2 * (t % 2), 2 + 2 * (t / 2), seat);
                    }
                    Child(player, "TurnGlowEffect").SetActive(false);
                    Child(player, "Left_Image", typeof(SpriteRenderer)).SetActive(false);
                    Child(player, "WinEffect").SetActive(false);
                    return player.GetComponent<PlayerScript>();
                }).ToArray();
            });
        }

        // Child k-1 lays out k tokens on one square, side by side along the given axis.
        static GameObject LudoStack(string name, Vector3 axis) => Prefab(name, root =>
        {
            // Sixteen layouts, one for every count from 1 to 16, which is four seats of four
            // tokens. Child k-1 is named k.
            for (int k = 1; k <= 16; k++)
            {
                var layout = Child(root, k.ToString());
                for (int j = 0; j < k; j++)
                {
                    var slot = Child(layout, j.ToString(), typeof(SpriteRenderer));
                    // Slots are centred on the square and spaced LudoCell/k apart. For k=2 the
                    // offsets are -0.15 and 0.15. For k=4 they are -0.225, -0.075, 0.075 and
                    // 0.225.
                    slot.transform.localPosition = axis * ((j - (k - 1) / 2f) * LudoCell / k);
                    // A single token keeps full size, and any shared square shrinks every token in
                    // it to 0.7.
                    slot.transform.localScale = Vector3.one * (k == 1 ? 1f : 0.7f);
                    // Higher j draws on top, so in a stack the last slot overlaps the earlier
                    // ones.
                    slot.GetComponent<SpriteRenderer>().sortingOrder = j;
                }
            }
        });

        static GameObject LudoLabel(GameObject parent, string path, string text)
        {
            var go = Child(parent, path, typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        static TextScript LudoTextScript(GameObject parent, string path)
        {
            // Adds a TextScript to a new empty label and points that script's text field at the
            // Text on the same object.
            var script = LudoLabel(parent, path, "").AddComponent<TextScript>();
            Field(script, "text", script.GetComponent<Text>());
            return script;
        }

        static Sprite LudoSprite(string name)
        {
            // A blank 2x2 texture at 100 pixels per unit with a centred pivot. The name is the
            // only thing that tells these sprites apart.
            var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f), 100);
            sprite.name = name;
            return sprite;
        }
    }
}
