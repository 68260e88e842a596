/*
 * Leave-table menu with three actions: closing itself, leaving the table through the in-game
 * manager after a confirmation, and loading the main menu scene while hiding all games.
 */
using UnityEngine;
namespace Rummy
{
    public class LeaveTableUIManager : MonoBehaviour, BackClickHandller
    {
        GameInstance _gameInstances;

        private void Start()
        {
            if (UtilityScript.GetScreenParameters(gameObject, out ScreenParameters parameters))
            {
                _gameInstances = parameters._gameInstances;
            }
        }

        public void OnClickedOnBackButton()
        {
            _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.LeaveMenu);
        }

        public void OnClickOnLeaveTable()
        {
            // The menu closes before the popup opens. Yes loads the main menu with an empty
            // argument, and No has no callback.
            OnClickedOnBackButton();
            _gameInstances.InGame.inGameUiManager.ShowDoubleButtonPopUP("Are you sure you want to leave this table?", () => {
                _gameInstances.InGame.inGameManager.LoadMainMenu("");
            }, null, "Yes", "No", true, false);
        }

        public void OnClickOnGotoLobby()
        {
            SceneManager.instance.LoadScene(Scenes.MainMenu);
            GameManager.instance.HideAllGames();
            OnClickedOnBackButton();

        }
    }
}
