/*
 * Keeps a list of table buttons in step with the games GameManager reports. The list refreshes
 * once a second through InvokeRepeating and whenever a table switch is raised. UpdateDetails adds
 * a button for each reported game that is not yet listed, refreshes the listed ones and destroys
 * entries whose game is gone. Clicking a button switches GameManager to that table and raises the
 * static switch event, which every live instance listens to. IsInGame and IsResultScreen decide
 * whether the list shows itself, whether a new game is switched to at once, and what happens to
 * the menu scene after a switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Rummy
{
    public class MultiTableUIManager : MonoBehaviour
    {
        [SerializeField] Transform container;
        /// <summary>
        /// When true, the list shows only while more than one game is tracked; when false, it
        /// starts hidden and is opened through ToggleContainer.
        /// </summary>
        [SerializeField] bool IsInGame;
        [SerializeField] bool IsResultScreen;
        [SerializeField] GameObject backClickArea;
        [SerializeField] Animator activeTableAnimator;
        /// <summary>
        /// One entry per tracked table, matched to GameManager's games by socket table id.
        /// </summary>
        [SerializeField] private List<Game> runnigGames = new List<Game>();

        [SerializeField] GameObject gamePrefab;
        void Start()
        {
            // Calls UpdateDetails by name after 0.1 s and then every second, until OnClickOnGame
            // cancels it outside the game.
            InvokeRepeating("UpdateDetails", 0.1f, 1f);
            if (!IsInGame)
            {
                container.gameObject.SetActive(false);
                if (backClickArea != null)
                {
                    backClickArea.SetActive(false);
                }
            }
            // Unsubscribing in OnDestroy with a new delegate still removes this handler, because
            // delegates with the same target and method compare equal.
            MultiTableUIManager.onTableSwitch_Event += new OnTableSwitchedDelegate(OnTableSwitched);
        }

        private void OnDestroy()
        {
            MultiTableUIManager.onTableSwitch_Event -= new OnTableSwitchedDelegate(OnTableSwitched);
        }

        void OnTableSwitched()
        {
            UpdateDetails();
        }

        public static event OnTableSwitchedDelegate onTableSwitch_Event;
        public delegate void OnTableSwitchedDelegate();

        /// <summary>
        /// Runs the handler of every subscribed instance; the null check covers the case of no
        /// subscribers.
        /// </summary>
        public static void RaiseTableSiwtchEvent()
        {
            if (MultiTableUIManager.onTableSwitch_Event != null)
            {
                MultiTableUIManager.onTableSwitch_Event();
            }

        }

        public void UpdateDetails()
        {
            if (IsInGame)
            {
                // Uses the count from before this refresh, so games added below only show the list
                // on the next call or through AddGame.
                container.gameObject.SetActive(runnigGames.Count > 1);
            }
            List<GameData> allGames = GameManager.instance.GetAllGames();
            for (int i = 0; i < allGames.Count; i++)
            {
                bool isFound = false;
                // This pass also removes entries that lost their GameData, stepping j back after
                // RemoveAt so the next entry is not skipped.
                for (int j = 0; j < runnigGames.Count; j++)
                {
                    if (runnigGames[j].gameData == null)
                    {
                        if (runnigGames[j].objectParent != null)
                        {
                            Destroy(runnigGames[j].objectParent.gameObject);
                        }

                        runnigGames.RemoveAt(j);
                        j--;
                    }
                    else if (runnigGames[j].gameData.GetSocketTableId() == allGames[i].GetSocketTableId())
                    {
                        isFound = true;
                        runnigGames[j].UpdateDetails();
                    }
                }

                if (!isFound)
                {
                    AddGame(allGames[i]);
                }
            }

            // Removes entries whose table id is no longer among the reported games; a null
            // GameData or an empty id counts as not found. Entries without a parent object are
            // kept.
            for (int i = 0; i < runnigGames.Count; i++)
            {
                bool isFound = false;
                if (runnigGames[i].gameData != null && !string.IsNullOrEmpty(runnigGames[i].gameData.GetSocketTableId()))
                {
                    for (int j = 0; j < allGames.Count; j++)
                    {
                        if (allGames[j].GetSocketTableId() == runnigGames[i].gameData.GetSocketTableId())
                        {
                            isFound = true;
                            break;
                        }
                    }
                }

                if (!isFound)
                {
                    if (runnigGames[i].objectParent != null)
                    {
                        Destroy(runnigGames[i].objectParent.gameObject);
                        runnigGames.RemoveAt(i);
                    }
                }
            }
            // Outside the game, the active-table animator runs only while at least one table is
            // tracked.
            if (!IsInGame)
            {
                if (activeTableAnimator != null)
                {
                    activeTableAnimator.enabled = runnigGames.Count > 0;
                }
            }
        }

        [Serializable]
        public class Game
        {
            public GameObject objectParent;
            public Image timerBar;
            public Text countDownText;
            public Text gameName;
            public GameObject activeIcon;
            public GameData gameData;

            public void UpdateDetails()
            {
                activeIcon.SetActive(gameData.isTableVisible);
                gameName.text = gameData.roomData.GetRoomName();
                // The bar fills to the remaining fraction; for example 15 of 30 gives 0.5. A
                // missing countdown or non-positive values empty the bar, which also avoids
                // dividing by zero.
                if (gameData.countDown != null && gameData.countDown.currentCountDown > 0 && gameData.countDown.maxCountDown > 0)
                {
                    timerBar.fillAmount = (float)(gameData.countDown.currentCountDown) / (float)gameData.countDown.maxCountDown;
                }
                else
                {
                    timerBar.fillAmount = 0;
                }
                
            }
            public Game(GameObject gm, GameData data)
            {
                this.gameData = data;
                this.objectParent = gm;
                timerBar = gm.transform.Find("Bar").GetComponent<Image>();
                gameName = gm.transform.Find("GameName").GetComponent<Text>();
                activeIcon = gm.transform.Find("ActiveIcon").gameObject;
                Text amt = gm.transform.Find("Entry").GetComponent<Text>();
                // Practice games show "Free" and hide the currency icon; other games show the
                // formatted entry fee.
                if (data.roomData.gameMode == GameMode.Practice)
                {
                    amt.text = "Free";
                    amt.transform.Find("RupeesIcon").gameObject.SetActive(false);
                }
                else
                {
                    amt.text = UtilityScript.MakeString(data.roomData.entryFee);
                    amt.transform.Find("RupeesIcon").gameObject.SetActive(true);
                }

            }

            public Game()
            {
            }
        }

        public void AddGame(GameData gameData)
        {
            GameObject newGame = Instantiate(gamePrefab, container);
            Game game = new Game(newGame, gameData);

            runnigGames.Add(game);
            string tableId = gameData.GetSocketTableId();
            // The id is copied into a local first, so each listener captures its own table's id.
            newGame.GetComponent<Button>().onClick.AddListener(
                () => OnClickOnGame(tableId)
                );

            container.gameObject.SetActive(runnigGames.Count > 1);

            // Unless the game asks not to be moved on top, a game added while in-game is switched
            // to at once, except on the result screen.
            if (!gameData.IsAvoidMovingOnTop)
            {
                if (IsInGame)
                {
                    if (!IsResultScreen)
                    {
                        OnClickOnGame(gameData.GetSocketTableId());
                    }
                    
                }
            }
        }

        public void OnClickOnGame(string tableId)
        {
            // Only a successful switch raises the event. Outside the game, it also stops the
            // repeating refresh and, if the main menu controller exists, destroys that scene and
            // forces landscape orientation.
            if (GameManager.instance.SwitchTable(tableId))
            {
                RaiseTableSiwtchEvent();
                if (!IsInGame)
                {
                    CancelInvoke("UpdateDetails");
                    if (MainMenuController.instance != null)
                    {
                        MainMenuController.instance.DestroyScene();
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                    }
                    
                }
            }
        }

        /// <summary>
        /// With no rows, the list and its click area are hidden. Otherwise the list's visibility
        /// flips, and the click area follows the list's new state.
        /// </summary>
        public void ToggleContainer()
        {
            if (container.childCount == 0)
            {
                container.gameObject.SetActive(false);
                if (backClickArea != null)
                {
                    backClickArea.SetActive(false);
                }
            }
            else
            {
                container.gameObject.SetActive(!container.gameObject.activeInHierarchy);
                if (backClickArea != null)
                {
                    backClickArea.SetActive(container.gameObject.activeInHierarchy);
                }
            }
        }
    }
}
