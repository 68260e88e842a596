// The host's part for TeenPatti: scene "GameScene" (the hub opens it by that name) holds the GlobalGameManager,
// which instantiates the MainMenu and GamePlayTeenPatti prefabs built here, with the seats and child objects the
// code looks up by name; the card sheet Resources "Teen_Patti_Card" (52 blank sprites, suits C D H S, ranks 2..A)
// and the avatars "Avatars/1".."Avatars/5" are blank art.
using System;
using TeenPatti;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Host
    {
        /// <summary>
        /// Both are set only by RegisterTeenPattiPrefabs and read by BuildGameSceneScene, so
        /// registration has to run first. Otherwise the manager gets a pair of nulls and the sound
        /// wiring throws on the null tpSounds.
        /// </summary>
        static GameObject tpMainMenu, tpGamePlay;
        /// <summary>
        /// Six sound prefabs, indexed in the order RegisterTeenPattiPrefabs builds them: 0 Click, 1
        /// CardMove, 2 Winning, 3 Timer, 4 CardDistribute, 5 Bet. The SoundManager wiring reads
        /// them by those indexes, so reordering one list without the other swaps sounds.
        /// </summary>
        static GameObject[] tpSounds;

        /// <summary>
        /// Builds the GameScene objects: a camera, the hub's web layer, and the TeenPatti root.
        /// That root carries the global manager plus networking, device-button and sound
        /// components, all filled from the prefabs and sprites made at registration.
        /// </summary>
        static void BuildGameSceneScene()
        {
            // Tagged MainCamera so Unity's Camera.main lookup returns it.
            Spawn("Main Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>().orthographic = true; });
            // The hub's web layer (kept from the hub; a second copy removes itself) serves the balance fetch.
            Spawn("WebServices", go => go.AddComponent<CasinoGames.WebServices>());
            Spawn("TeenPatti", go =>
            {
                // The manager gets its screen prefabs as an array: index 0 is the main menu and
                // index 1 the gameplay table.
                var manager = go.AddComponent<GlobalGameManager>();
                manager.gameScensPrefabs = new[] { tpMainMenu, tpGamePlay };
                // Three table backgrounds, each a blank TpSprite named Table_Green, Table_Blue or
                // Table_Red, in that index order.
                manager.tableSprites = new[] { TpSprite("Table_Green"), TpSprite("Table_Blue"), TpSprite("Table_Red") };
                // This unqualified WebServices resolves through this file's usings, so it is a
                // different type from the CasinoGames one spawned above.
                go.AddComponent<WebServices>();
                // global:: pins SocketControllerTP to the global namespace, so a type of that name
                // in TeenPatti or Example cannot be picked instead.
                go.AddComponent<global::SocketControllerTP>();
                go.AddComponent<DeviceButtonHandller>();
                var sound = go.AddComponent<SoundManager>();
                sound.clickSoundPrefab = tpSounds[0];
                sound.cardMoveSoundPrefab = tpSounds[1];
                sound.winningSoundPrefab = tpSounds[2];
                sound.timerSoundPrefab = tpSounds[3];
                sound.cardDistributeSoundPrefab = tpSounds[4];
                sound.betSoundPrefab = tpSounds[5];
            });
        }

        static void RegisterTeenPattiPrefabs()
        {
            // Registers 4 suits x 13 ranks = 52 card sprites with rank before suit. For example,
            // rank 10 and suit H give path Teen_Patti_Card/10H and sprite name 10H; a suit-first
            // name such as H10 has no entry.
            foreach (string suit in new[] { "C", "D", "H", "S" })
                foreach (string rank in new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" })
                    EngineHost.RegisterResource("Teen_Patti_Card/" + rank + suit, TpSprite(rank + suit));
            // The loop is inclusive, so Avatars/1 through Avatars/5 map to sprites Avatar1 to
            // Avatar5 and there is no Avatars/0.
            for (int i = 1; i <= 5; i++) EngineHost.RegisterResource("Avatars/" + i, TpSprite("Avatar" + i));
            // Each sound prefab, named like ClickSound, holds an AudioSource with a silent mono
            // clip of 22050 samples at 44100 Hz, which is 0.5 seconds. The final false makes it a
            // non-streamed clip.
            tpSounds = Array.ConvertAll(new[] { "Click", "CardMove", "Winning", "Timer", "CardDistribute", "Bet" },
                n => Prefab(n + "Sound", go => go.AddComponent<AudioSource>().clip = AudioClip.Create(n, 22050, 1, 44100, false)));
            tpMainMenu = Prefab("MainMenu", TpBuildMainMenu);
            // TpBuildGamePlay adds the InGameManagerTeenPatti that the lookup after it fetches;
            // without it, game would be null and the two assignments would throw.
            tpGamePlay = Prefab("GamePlayTeenPatti", TpBuildGamePlay);
            // Wiring gives every empty field a value; the turn and my seat are empty until a table is played.
            var game = tpGamePlay.GetComponent<InGameManagerTeenPatti>();
            game.currentPlayer = null;
            game.myPlayerObject = null;
        }

        /// <summary>
        /// Builds the lobby prefab. It holds a canvas with layer transforms and two screens, the
        /// socket controller, two toasts that start hidden, the room list, table selection and a
        /// row of menu buttons.
        /// </summary>
        static void TpBuildMainMenu(GameObject root)
        {
            var menu = root.AddComponent<MainMenuController>();
            // The Canvas is read back from the new child so its GameObject can host the layer
            // transforms.
            menu.canvas = Child(root, "Canvas", typeof(Canvas), typeof(CanvasScaler)).GetComponent<Canvas>();
            menu.screenLayer = TpLayers(menu.canvas.gameObject);
            // Both menu screens use UIHandllerScreen.MainMenu with InGameScreensTeenPatti.NULL.
            // The lobby gets no extra build step, while the message screen gets TpMessage's popup
            // parts.
            menu.screens = new[]
            {
                TpScreen("TeenPattiLobby", UIHandllerScreen.MainMenu, ScreenType.TEENPATTI_GAME, InGameScreensTeenPatti.NULL, null),
                TpScreen("Message", UIHandllerScreen.MainMenu, ScreenType.MESSAGE, InGameScreensTeenPatti.NULL, TpMessage)
            };
            root.AddComponent<MainMenuSocketController>();

            // Two toast screens, each with a MessageBg/Text label. Only the game request one gets
            // an Accept button, and each is deactivated once built so it starts hidden.
            var toast = root.AddComponent<CustomToastMessage>();
            toast.GameRequestScreen = Child(root, "GameRequest");
            TpText(toast.GameRequestScreen, "MessageBg/Text");
            Child(toast.GameRequestScreen, "MessageBg/Accept", typeof(Image), typeof(Button));
            toast.GameRequestScreen.SetActive(false);
            toast.NormalToastScreen = Child(root, "Notification");
            TpText(toast.NormalToastScreen, "MessageBg/Text");
            toast.NormalToastScreen.SetActive(false);

            var lobby = root.AddComponent<MenuHandlerTeenPatti>();
            lobby.roomContainer = Child(root, "Rooms").transform;
            // Room rows are a prefab: an Image-backed Button with a Text child named Text.
            lobby.roomPrefab = Prefab("Room", go => { go.AddComponent<Image>(); go.AddComponent<Button>(); TpText(go, "Text"); });

            var tables = Child(root, "TableSelection").AddComponent<TableSelection>();
            // Each table option carries a Select child alongside its Image and Button.
            tables.tableObj = Prefab("TableOption", go => { go.AddComponent<Image>(); go.AddComponent<Button>(); Child(go, "Select"); });

            // Twelve menu buttons, each named after its enum value by concatenation, so
            // MainMenuButtonEvent.HOME becomes Buttons/HOME. Each routes to the MainMenu handler
            // with InGameUiEventsTeenPatti.NULL.
            foreach (var e in new[] { MainMenuButtonEvent.GAME, MainMenuButtonEvent.TURNAMENT, MainMenuButtonEvent.HOME, MainMenuButtonEvent.HELP,
                MainMenuButtonEvent.RATE_US, MainMenuButtonEvent.PRIVATE_TABLE_TEENPATTI, MainMenuButtonEvent.CREATE_ROOM_TEENPATTI,
                MainMenuButtonEvent.JOIN_ROOM_TEENPATTI, MainMenuButtonEvent.WITHDRAW, MainMenuButtonEvent.SUPPPORT,
                MainMenuButtonEvent.TABLE_SELECTION, MainMenuButtonEvent.LOGOUT })
                TpButton(root, "Buttons/" + e, UIHandllerScreen.MainMenu, e, InGameUiEventsTeenPatti.NULL);
        }

        /// <summary>
        /// Builds the table prefab. It holds the UI manager with seven screens and an in-game menu,
        /// the game manager with five seats, card and chip prefabs, pot and message objects, the
        /// bet panel and the chat.
        /// </summary>
        static void TpBuildGamePlay(GameObject root)
        {
            var canvas = Child(root, "Canvas", typeof(Canvas), typeof(CanvasScaler));
            // Canvas scaling is computed against a 1920x1080 reference layout.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);

            var ui = root.AddComponent<InGameManagerUITeenPatti>();
            ui.canvas = canvas.GetComponent<Canvas>();
            // One layer transform per UIScreenLayers name, made by TpLayers.
            ui.screenLayers = TpLayers(canvas);
            // All seven gameplay screens use ScreenType.NULL and are told apart by their
            // InGameScreensTeenPatti value.
            ui.screens = new[]
            {
                TpScreen("Loading", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.Loading,
                    go => { go.AddComponent<Image>(); go.AddComponent<LoadingScreen>(); }),
                TpScreen("MessageScreen", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.MessageScreen, TpMessage),
                TpScreen("InGameMessage", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.InGameMessage, go =>
                {
                    var message = go.AddComponent<InGameMessageScript>();
                    message.headingText = TpText(go, "Heading").GetComponent<Text>();
                    message.descText = TpText(go, "Desc").GetComponent<Text>();
                    message.singleButtonPopUp = Child(go, "SinglePopUp");
                    message.okButtonText = TpText(go, "SinglePopUp/OkButton/Text").GetComponent<Text>();
                    message.dualbuttonPopUp = Child(go, "DualPopUp");
                    message.yesButtonText = TpText(go, "DualPopUp/YesButton/Text").GetComponent<Text>();
                    message.noButtonText = TpText(go, "DualPopUp/NoButton/Text").GetComponent<Text>();
                }),
                TpScreen("Settings", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.Settings, go => TpText(go, "Title", "Settings")),
                TpScreen("SocketMessage", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.SocketMessage, go => TpText(go, "Text")),
                TpScreen("Info", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.Info, go => go.AddComponent<GameInfoUiManager>()),
                TpScreen("SideShowPopUp", UIHandllerScreen.InGameTeenPatti, ScreenType.NULL, InGameScreensTeenPatti.SideShowPopUp, go => go.AddComponent<SideShowScript>())
            };
            ui.IngameMenuScreen = Child(root, "IngameMenu");
            // Index 0 is the Music toggle and index 1 Vibration, each built by TpToggle.
            ui.music_vib_OnOffObj = new[] { TpToggle(ui.IngameMenuScreen, "Music"), TpToggle(ui.IngameMenuScreen, "Vibration") };
            TpButton(ui.IngameMenuScreen, "Leave", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.Leave_Room);
            TpButton(ui.IngameMenuScreen, "Lobby", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.GoToLobby);
            TpButton(ui.IngameMenuScreen, "Settings", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.Settings);
            TpButton(ui.IngameMenuScreen, "Rules", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.Rules);
            // The menu is hidden only after its four buttons are attached, so they start hidden
            // with it.
            ui.IngameMenuScreen.SetActive(false);
            var privateStart = Child(root, "PrivateStartMatch");
            TpText(privateStart, "Text");
            TpButton(privateStart, "BetBtn", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.StartMatch);
            privateStart.SetActive(false);
            // These references are set through Field by member name instead of by assignment, like
            // the seat list and bet bar parts below.
            Field(ui, "privateStartMatchObj", privateStart);
            // TableMessage is made here, and its Text label is added under it by the next call.
            Field(ui, "tableMsgObj", Child(canvas, "TableMessage"));
            Field(ui, "tableText", TpText(canvas, "TableMessage/Text").GetComponent<Text>());
            Field(ui, "switchTableBtn", TpButton(root, "SwitchTable", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.SwitchTable));
            foreach (var e in new[] { InGameUiEventsTeenPatti.IngameBack, InGameUiEventsTeenPatti.Info, InGameUiEventsTeenPatti.Chat })
                TpButton(root, "Buttons/" + e, UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, e);

            var game = root.AddComponent<InGameManagerTeenPatti>();
            game.playerContainer = Child(canvas, "Players").transform;
            // Five seats, Seat0 to Seat4. Only Seat0 (i == 0) gets isBottom true, which marks its
            // card group as the player's own.
            var seats = new PlayerScriptTeenPatti[5];
            for (int i = 0; i < seats.Length; i++) seats[i] = TpSeat(Child(game.playerContainer.gameObject, "Seat" + i), i == 0);
            Field(game, "allPlayersObject", seats);
            // Cards are 100x140 UI images carrying a CardTeenPatti component.
            game.cardAnimationPrefab = Prefab("Card", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<CardTeenPatti>();
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 140);
            });
            game.betAnimationPrefab = Prefab("BetChip", go => TpText(go, "Text"));
            game.cardBackSprite = TpSprite("CardBack");
            game.potObject = Child(canvas, "Pot");
            game.potText = TpText(game.potObject, "PotText").GetComponent<Text>();
            // For each message, the label is made at name/Text, and the field receives that
            // label's parent, the object named after the message.
            foreach (string name in new[] { "warningMessage", "welcomeMessage", "potMessage" })
                Field(game, name, TpText(canvas, name + "/Text").transform.parent.gameObject);
            game.RulesScreen = Child(canvas, "Rules");
            // The rules title carries a TextScript on the same object as its Text.
            TpText(game.RulesScreen, "Title", "Rummy Rules").AddComponent<TextScript>();
            game.RulesScreen.SetActive(false);
            // The assignment inside the call stores the VoiceChat object in voiceChatButton and
            // then gives it a MicOff child.
            Child(game.voiceChatButton = Child(canvas, "VoiceChat"), "MicOff");

            // The bet panel holds a BetBar with a place-bet button and label, a value with plus
            // and minus buttons, and Show, SideShow and Pack event buttons.
            var betPanel = Child(canvas, "BetPanel");
            var betBar = betPanel.AddComponent<BetBar>();
            // Making PlaceBet/Text first is what makes the PlaceBet object exist for the Find on
            // the next line. Swapped, Find would return null and the chained call would throw.
            Field(betBar, "placeBetText", TpText(betPanel, "PlaceBet/Text", "Blind").GetComponent<Text>());
            Field(betBar, "placeBet", betPanel.transform.Find("PlaceBet").gameObject.AddComponent<Button>());
            Field(betBar, "value", TpText(betPanel, "Value").GetComponent<Text>());
            // Plus and Minus get only a Button, unlike the event buttons, to which TpButton also
            // adds a ButtonScript.
            Field(betBar, "plus", Child(betPanel, "Plus", typeof(Button)).GetComponent<Button>());
            Field(betBar, "minus", Child(betPanel, "Minus", typeof(Button)).GetComponent<Button>());
            Field(betBar, "btnShow", TpButton(betPanel, "Show", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.ShowCard));
            var sideShow = TpButton(betPanel, "SideShow", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.SideShow);
            Child(sideShow, "Image");
            Field(betBar, "btnsideShow", sideShow);
            // Pack is wired only through its ButtonScript event; BetBar holds no reference to it.
            TpButton(betPanel, "Pack", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.Pack);
            game.betBar = betBar;
            game.myBetPanal = betPanel;

            var chat = Child(canvas, "Chat").AddComponent<ChatUiManager>();
            // Both chat line prefabs share the TpChatLine layout and differ only in name.
            chat.myMsg = Prefab("MyMessage", TpChatLine);
            chat.opMsg = Prefab("OpponentMessage", TpChatLine);
            root.AddComponent<TweeningAndRoutineManager>();
        }

        // A seat: the child objects PlayerScriptTeenPatti finds by path, and its card container.
        static PlayerScriptTeenPatti TpSeat(GameObject seat, bool isBottom)
        {
            // Five labels, starting empty: balance point, last action, name, win text and message.
            foreach (string path in new[] { "Bg/BalBg/Point", "Bg/LastAction", "Bg/NameBg/Name", "Bg/Win/winbg/WinText", "Bg/Message/Text" }) TpText(seat, path);
            Child(seat, "Bg/Pic/mask/Photo", typeof(Image));
            Child(seat, "Bg/TurnImage/Bar", typeof(Image));
            // Plain objects for the two status backgrounds and the Fold and Empty markers.
            foreach (string path in new[] { "Bg/statusBg", "Bg/statusBigBg", "Fold", "Empty" }) Child(seat, path);
            var player = seat.AddComponent<PlayerScriptTeenPatti>();
            player.seeCardBtn = TpButton(seat, "Bg/SeeCards", UIHandllerScreen.InGameTeenPatti, MainMenuButtonEvent.NULL, InGameUiEventsTeenPatti.SeeCard).GetComponent<Button>();
            // The card container carries CardGroupParameters, whose isPlayerCardGroup flag comes
            // from isBottom.
            var cards = Child(seat, "Cards", typeof(CardGroupParameters));
            cards.GetComponent<CardGroupParameters>().isPlayerCardGroup = isBottom;
            Field(player, "cardsContainer", cards.transform);
            return player;
        }

        /// <summary>
        /// Fills a screen with a MessageScript and its parts: a description, a one-button popup
        /// with an OK label, and a two-button popup with Yes and No labels.
        /// </summary>
        static void TpMessage(GameObject go)
        {
            var message = go.AddComponent<MessageScript>();
            message.descText = TpText(go, "Desc").GetComponent<Text>();
            message.singleButtonPopUp = Child(go, "SinglePopUp");
            message.okButtonText = TpText(go, "SinglePopUp/OkButton/Text").GetComponent<Text>();
            message.dualbuttonPopUp = Child(go, "DualPopUp");
            message.yesButtonText = TpText(go, "DualPopUp/YesButton/Text").GetComponent<Text>();
            message.noButtonText = TpText(go, "DualPopUp/NoButton/Text").GetComponent<Text>();
        }

        static void TpChatLine(GameObject go)
        {
            // Each chat line gets three empty labels: Text, Time and Name.
            foreach (string name in new[] { "Text", "Time", "Name" }) TpText(go, name);
        }

        /// <summary>
        /// Wraps Prefab to add a ScreenScript tagged with its UI handler, screen type and in-game
        /// type, then runs the optional build step. A null build leaves a bare screen.
        /// </summary>
        static GameObject TpScreen(string name, UIHandllerScreen ui, ScreenType type, InGameScreensTeenPatti gameType, Action<GameObject> build) =>
            Prefab(name, go =>
            {
                var screen = go.AddComponent<ScreenScript>();
                screen.uiScreen = ui;
                screen.screenType = type;
                screen.inGameTeenPattiScreenType = gameType;
                build?.Invoke(go);
            });

        /// <summary>
        /// Enum.GetNames returns names ordered by underlying value, so the transforms, each under
        /// Layers/&lt;name&gt;, follow the enum's value order.
        /// </summary>
        static Transform[] TpLayers(GameObject canvas) =>
            Array.ConvertAll(Enum.GetNames(typeof(UIScreenLayers)), n => Child(canvas, "Layers/" + n).transform);

        // A sound and vibration switch: child 3 is its "off" mark.
        static GameObject TpToggle(GameObject parent, string name)
        {
            // The toggle is a Button whose four children are added in the order Bg, Icon, Label,
            // Off.
            var toggle = Child(parent, name, typeof(Button));
            foreach (string child in new[] { "Bg", "Icon", "Label", "Off" }) Child(toggle, child);
            return toggle;
        }

        /// <summary>
        /// Makes a button at path with Image, Button and ButtonScript, and sets which handler and
        /// which event it raises. Callers pass NULL for the event kind that does not apply.
        /// </summary>
        static GameObject TpButton(GameObject parent, string path, UIHandllerScreen screen, MainMenuButtonEvent menuEvent, InGameUiEventsTeenPatti gameEvent)
        {
            var button = Child(parent, path, typeof(Image), typeof(Button), typeof(ButtonScript));
            var script = button.GetComponent<ButtonScript>();
            script.screenType = screen;
            script.mainMenuButtonEvent = menuEvent;
            script.inGameUiEventsTeenPatti = gameEvent;
            return button;
        }

        /// <summary>
        /// Makes a Text object at path. The text defaults to empty, so labels filled later start
        /// blank.
        /// </summary>
        static GameObject TpText(GameObject parent, string path, string text = "")
        {
            var go = Child(parent, path, typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        static Sprite TpSprite(string name)
        {
            // A 2x2 texture using the full rect, with the pivot in the centre and 100 pixels per
            // unit, so the sprite is 0.02 units wide; it then takes the given name.
            var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f), 100);
            sprite.name = name;
            return sprite;
        }

    }
}
