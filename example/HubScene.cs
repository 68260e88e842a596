// The hub: scene "Main" (the shell objects GameManager's start relies on: web services, sounds, the casino socket,
// the scene-bundle loader, the ticket printer and the camera) and the MainMenu prefab GameManager spawns first
// (log-in, lobby, message, change-password, app-download and splash screens, one lobby button per game type).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CasinoGames;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Host
    {
        /// <summary>
        /// Registers the MainMenu prefab under that key in InspectorPrefabs. The lambda given to
        /// Prefab builds the prefab's content: the controller, its screens, the lobby labels and
        /// one button per game type.
        /// </summary>
        static void RegisterHubPrefabs()
        {
            InspectorPrefabs["MainMenu"] = Prefab("MainMenu", root =>
            {
                var menu = root.AddComponent<MainMenuController>();
                // Filled by the local Screen helper in call order (Login, Lobby, Message,
                // ChangePassword, AppDownload, SplashScreen). It is handed to the controller only
                // after the last Screen call, so every screen is in it.
                var screens = new List<MainMenuController.Screens>();
                // Makes one child named after the enum value and starts it inactive. It gives the
                // child a Title label reading that same name, then records the name and object
                // pair in screens.
                GameObject Screen(MainMenuScreens name, params Type[] components)
                {
                    var go = Child(root, name.ToString(), components);
                    go.SetActive(false);
                    HubLabel(go, "Title", name.ToString());
                    screens.Add(new MainMenuController.Screens { screenName = name, screenObject = go });
                    return go;
                }

                var login = Screen(MainMenuScreens.Login, typeof(LoginUiManager)).GetComponent<LoginUiManager>();
                Field(login, "_rememberMeIcon", HubLabel(login.gameObject, "_rememberMeIcon", "[x] remember me"));
                // Only the GameObject is kept here: the lobby has no component of its own, and its
                // labels and room buttons are hung under it further down.
                var lobby = Screen(MainMenuScreens.Lobby);
                var message = Screen(MainMenuScreens.Message, typeof(MessageScript)).GetComponent<MessageScript>();
                // The Message screen has two pop-up variants. singleButtonPopUp carries the ok
                // text and dualbuttonPopUp carries the yes and no texts. Each text is created as a
                // child of its own pop-up.
                message.descText = Child(message.gameObject, "descText", typeof(Text)).GetComponent<Text>();
                message.singleButtonPopUp = Child(message.gameObject, "singleButtonPopUp");
                message.okButtonText = Child(message.singleButtonPopUp, "okButtonText", typeof(Text)).GetComponent<Text>();
                message.dualbuttonPopUp = Child(message.gameObject, "dualbuttonPopUp");
                message.yesButtonText = Child(message.dualbuttonPopUp, "yesButtonText", typeof(Text)).GetComponent<Text>();
                message.noButtonText = Child(message.dualbuttonPopUp, "noButtonText", typeof(Text)).GetComponent<Text>();
                Screen(MainMenuScreens.ChangePassword, typeof(ChangePasswordUIManager));
                Screen(MainMenuScreens.AppDownload, typeof(AppUpdateManager));
                Screen(MainMenuScreens.SplashScreen);
                Field(menu, "screens", screens);

                // The user name and balance labels are children of the Lobby screen object, which
                // starts inactive, so they stay hidden until that screen is shown.
                Field(menu, "_userData", new MainMenuController.UserData
                {
                    userName = Child(lobby, "userName", typeof(Text)).GetComponent<Text>(),
                    balanceText = Child(lobby, "balanceText", typeof(Text)).GetComponent<Text>()
                });
                // One button per game type, labelled as the lobby art shows it.
                var rooms = new List<RoomUiData>();
                // One child per GameTypes value, in enum order, under Rooms/. A value named X
                // gives the button Rooms/X with a Label child reading X. The matching RoomUiData
                // pairs the type with that button.
                foreach (GameTypes type in Enum.GetValues(typeof(GameTypes)))
                {
                    var button = Child(lobby, "Rooms/" + type, typeof(Button));
                    HubLabel(button, "Label", type.ToString());
                    rooms.Add(new RoomUiData { gameType = type, roomButton = button.GetComponent<Button>(), parentObject = button });
                }
                Field(menu, "allRooms", rooms);
                // The loading screen is a label directly under the root rather than an entry of
                // the screens list.
                Field(menu, "loadingScreen", HubLabel(root, "loadingScreen", "Loading..."));
            });
        }

        /// <summary>
        /// Spawns the Main scene's shell objects. The camera and the bundle loader are kept in
        /// variables because the GameManager builder at the end passes them into its fields, so
        /// those two must be spawned first.
        /// </summary>
        static void BuildMainScene()
        {
            var camera = Spawn("Main Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); });
            Spawn("WebServices", go => go.AddComponent<WebServices>());
            Spawn("SoundManager", go => go.AddComponent<SoundManager>());
            Spawn("SocketController", go => go.AddComponent<SocketController>());
            Spawn("PrintingManager", go => go.AddComponent<PrintingManager>());
            var loader = Spawn("BundleWebLoader", go =>
            {
                var bundle = go.AddComponent<BundleWebLoader>();
                Field(bundle, "barImage", Child(go, "uiParent/barImage", typeof(Image)).GetComponent<Image>());
                Field(bundle, "percentText", Child(go, "uiParent/percentText", typeof(Text)).GetComponent<Text>());
                // Find only works because the two Child calls above created uiParent as the parent
                // of barImage and percentText. Without them Find returns null and .gameObject
                // throws.
                Field(bundle, "uiParent", go.transform.Find("uiParent").gameObject);
            });
            Spawn("GameManager", go =>
            {
                var manager = go.AddComponent<GameManager>();
                manager.RESOCKET_LOGIN_INTERVAL = 5;
                Field(manager, "_cam", camera.GetComponent<Camera>());
                Field(manager, "_assetBundleDownloader", loader);
                // Keeps only InspectorPrefabs entries whose key is exactly a Scenes enum name, and
                // pairs each prefab with the parsed value. Other keys are dropped. Enum.Parse
                // cannot fail because each key was first checked against GetNames.
                Field(manager, "_scenePrefabList", InspectorPrefabs.Where(p => Enum.GetNames(typeof(Scenes)).Contains(p.Key))
                    .Select(p => new GameManager.SceneData(p.Value, (Scenes)Enum.Parse(typeof(Scenes), p.Key))).ToList());
                // Timer and QuizHistory are optional. When no prefab was registered under the key,
                // the field keeps its default.
                if (InspectorPrefabs.TryGetValue("Timer", out var timer)) Field(manager, "timerPrefab", timer);
                if (InspectorPrefabs.TryGetValue("QuizHistory", out var quizHistory)) Field(manager, "quizHistoryPerfab", quizHistory);
                var sounds = new List<SoundData>();
                // One AudioSource per SoundTypes value under Sounds/<type>, not playing on awake.
                // Its clip is one second of silence: 44100 samples, one channel, 44100 Hz, not
                // streamed.
                foreach (SoundTypes type in Enum.GetValues(typeof(SoundTypes)))
                {
                    var source = Child(go, "Sounds/" + type, typeof(AudioSource)).GetComponent<AudioSource>();
                    source.playOnAwake = false;
                    source.clip = AudioClip.Create(type.ToString(), 44100, 1, 44100, false);
                    sounds.Add(new SoundData { soundSource = source, soundType = type });
                }
                Field(manager, "_sounds", sounds);
                // Range(1, 38) gives 38 silent one-second clips named Number1 to Number38, so
                // array index i holds Number(i+1).
                Field(manager, "_numberSounds", Enumerable.Range(1, 38).Select(n => AudioClip.Create("Number" + n, 44100, 1, 44100, false)).ToArray());
            });
        }

        // A static text of the screen's art (what `show` prints).
        static GameObject HubLabel(GameObject parent, string path, string text)
        {
            var go = Child(parent, path, typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

    }
}
