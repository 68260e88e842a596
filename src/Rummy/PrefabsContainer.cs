/*
 * Gathers the screen prefabs, child prefabs, table sprites and sound objects that the menus and
 * the game table need into one asset. One instance is loaded from Resources on the first read of
 * Prefabs and cached in a static field. Screen prefabs are kept in two lists, one keyed by
 * MainMenuScreens and one by InGameScreens, and each entry is tagged with a ScreenLayer.
 * RemoveEmptyEntries prunes entries that have no screen object, and GetPrefabsAsScreen turns the
 * remaining entries into ScreenData keyed by the enum's integer value. SpawnCalender instantiates
 * the calendar prefab under a given parent.
 */
using CalenderPicker;
using System.Collections.Generic;
using UnityEngine;


namespace Rummy
{
    [CreateAssetMenu(fileName = "Screen Prefab Container", menuName = "Scriptables/Screen Prefab Container")]
    public class PrefabsContainer : ScriptableObject
    {
        public MainMenu mainMenu;
        public InGame inGame;
        public GameObject calenderPrefab;
        public GameObject imagePicker;

        public SoundData soundData;

        private static PrefabsContainer _prefabContainer;

        public static PrefabsContainer Prefabs
        {
            get
            {
                // A missing asset leaves the field null, so each read tries the load again.
                if (_prefabContainer == null)
                {
                     _prefabContainer = Resources.Load<PrefabsContainer>(@"Scriptables/Prefab_Container");
                }
                return _prefabContainer;
            }
        }

        /// <summary>
        /// Prunes both nested lists in place. Call this before GetPrefabsAsScreen, which copies
        /// every entry as it is and reads the fields of each one.
        /// </summary>
        public void RemoveEmptyEntries()
        {
            if (mainMenu != null)
                mainMenu.RemoveEmptyEntries();

            if (inGame != null)
                inGame.RemoveEmptyEntries();
        }

        public Calender SpawnCalender(Transform parentTransform)
        {
            // The copy is parented under parentTransform, and GetComponent returns null if the
            // prefab has no Calender component.
            GameObject calenderObject = Instantiate(calenderPrefab, parentTransform);
            return calenderObject.GetComponent<Calender>();
        }

        [System.Serializable]
        public class MainMenu
        {
            public List<ScreenPrefab> listOfScreenPrefabs;
            public GameObject runningGame;

            /// <summary>
            /// Remove empty entries in prefabs
            /// </summary>
            public void RemoveEmptyEntries()
            {
                if (listOfScreenPrefabs != null && listOfScreenPrefabs.Count > 0)
                {
                    for (int i = 0; i < listOfScreenPrefabs.Count; i++)
                    {
                        if (listOfScreenPrefabs[i] == null || listOfScreenPrefabs[i].screenObject == null)
                        {
                            // Removing at i shifts the later entries down, so i is stepped back to
                            // check the element that moved into slot i. For example, in [A, null,
                            // null, B] both nulls are removed and B is still checked.
                            listOfScreenPrefabs.RemoveAt(i);

                            i--;
                        }
                    }
                }
            }

            /// <summary>
            /// convert screen prefabs in a more uniformed format of ScreenData and return them.
            /// </summary>
            /// <returns></returns>
            public List<ScreenData> GetPrefabsAsScreen()
            {
                List<ScreenData> _listData = new List<ScreenData>();

                for (int i = 0; i < listOfScreenPrefabs.Count; i++)
                {
                    // Entries keep their list order, and the enum is cast to int so that menu
                    // screens and in-game screens share the same ScreenData form.
                    _listData.Add(new ScreenData((int)listOfScreenPrefabs[i].screenName, listOfScreenPrefabs[i].screenObject, listOfScreenPrefabs[i].layer));
                }
                return _listData;
            }

            [System.Serializable]
            public class ScreenPrefab
            {
                public GameObject screenObject;
                public MainMenuScreens screenName;
                public ScreenLayer layer;
            }
        }

        [System.Serializable]
        public class InGame
        {
            public List<ScreenPrefab> listOfScreenPrefabs;
            public ChildPrefabs ChildPrefab;
            public Sprite[] tableSprites;

            /// <summary>
            /// Remove empty entries in prefabs
            /// </summary>
            public void RemoveEmptyEntries()
            {
                if (listOfScreenPrefabs != null && listOfScreenPrefabs.Count > 0)
                {
                    for (int i = 0; i < listOfScreenPrefabs.Count; i++)
                    {
                        if (listOfScreenPrefabs[i] == null || listOfScreenPrefabs[i].screenObject == null)
                        {
                            // This is the same in-place pruning as the main menu list, stepping i
                            // back after each removal.
                            listOfScreenPrefabs.RemoveAt(i);

                            i--;
                        }
                    }
                }
            }

            /// <summary>
            /// convert screen prefabs in a more uniformed format of ScreenData and return them.
            /// </summary>
            /// <returns></returns>
            public List<ScreenData> GetPrefabsAsScreen()
            {
                List<ScreenData> _listData = new List<ScreenData>();

                for (int i = 0; i < listOfScreenPrefabs.Count; i++)
                {
                    // The in-game enum value is likewise cast to int to build ScreenData in list
                    // order.
                    _listData.Add(new ScreenData((int)listOfScreenPrefabs[i].screenName, listOfScreenPrefabs[i].screenObject, listOfScreenPrefabs[i].layer));
                }
                return _listData;
            }

            [System.Serializable]
            public class ScreenPrefab
            {
                public GameObject screenObject;
                public InGameScreens screenName;
                public ScreenLayer layer;
            }

            [System.Serializable]
            public class ChildPrefabs
            {
                public GameObject player;
                public GameObject card;
                public GameObject cardGroupStrip;
                public ResultPrefabs result;
                public GameObject openDeckPlayer;
                public GameObject runningGame;
                public GameObject EmojiPrefab;
                public GameObject ChatMessage;

                [System.Serializable]
                public class ResultPrefabs
                {
                    public GameObject playerUI;
                }
            }
        }

        [System.Serializable]
        public class SoundData
        {
            public GameObject click;
            public GameObject cardPick;
            public GameObject cardShuffle;
            public GameObject TurnStart;
            public GameObject timeEnd;
            public GameObject bgMusic;
            public GameObject cardDiscard;
            public GameObject mainMenuClick;
        }
    }
}
