/*
 * Drives a room-selection screen with three game-mode tabs. Start reads the game instance from the
 * screen's parameters, downloads the room list and opens on the Pool tab. Tab clicks arrive as
 * event names. Each selection disables its own button to mark it as selected and passes the
 * matching public rooms to ChangeRoom. The back button closes this screen inside a running game,
 * or goes back to the lobby otherwise.
 */
using Rummy;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    public class AddGameUIManager : RoomScript
    {
        [SerializeField] private Button pointsButton;
        [SerializeField] private Button dealButton;
        [SerializeField] private Button poolButton;

        private List<RoomData> _rooms;
        // Start is called before the first frame update
        void Start()
        {
            ScreenParameters _parameters;
            // When no parameters are attached, _gameInstance keeps the value it already had, and
            // the back button later uses that value to choose its route.
            if (UtilityScript.GetScreenParameters(gameObject, out _parameters))
            {
                _gameInstance = _parameters._gameInstances;
            }

            // _rooms stays null until this callback supplies a non-empty list, so tab clicks
            // before then only update the buttons.
            GameManager.instance.DownloadRoomsDetails(false, ((isSuccess, errorMessage, rooms) => {
                // With null or empty rooms, Init and the tab filter never run, and a tab click
                // finds no _rooms to filter.
                if (rooms != null && rooms.Count > 0)
                {
                    _rooms = rooms;
                    Init(_gameInstance);
                    OnClickOnMode(GameType.Pool);
                }
            }));
        }

        #region Events

        /// <summary>
        /// Event names are matched exactly, so any other string, including a different letter case,
        /// does nothing.
        /// </summary>
        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "points":
                    {
                        OnClickOnMode(GameType.Point);
                        break;
                    }
                case "pool":
                    {
                        OnClickOnMode(GameType.Pool);
                        break;
                    }
                case "deal":
                    {
                        OnClickOnMode(GameType.Deal);
                        break;
                    }
            }
        }
        #endregion

        private void OnClickOnMode(GameType m_type)
        {
            // All three buttons are re-enabled first so the previous tab no longer looks pressed,
            // and then exactly one is disabled.
            pointsButton.interactable = true;
            poolButton.interactable = true;
            dealButton.interactable = true;


            if (m_type == GameType.Point)
            {
                pointsButton.interactable = false;
            }
            if (m_type == GameType.Deal)
            {
                dealButton.interactable = false;
            }
            if (m_type == GameType.Pool)
            {
                poolButton.interactable = false;
            }

            if (_rooms == null)
            {
                return;
            }
            // Keeps rooms of the chosen type whose visibility is anything but Private. For
            // example, a Pool request skips Point rooms, Deal rooms and private Pool rooms.
            List<RoomData> _roomData =
                _rooms.Where(x => x.type == m_type && x._gameVisible != RoomVisibleFor.Private).ToList();
            ChangeRoom(_roomData, m_type);
        }

        public override void OnClickedOnBackButton()
        {
            if (_gameInstance!=null)
            {
                _gameInstance.InGame.inGameUiManager.DestroyScreen(Rummy.InGameScreens.AddGame);
            }
            else
            {
                MainMenuController.instance.ShowScreen(Rummy.MainMenuScreens.Lobby, true);
            }
        }
    }
}
