/*
 * Fills a game information screen from the current room data: game type, table id, deck count and
 * the first and middle drop points. A Back click plays the click sound and destroys this screen
 * through the in-game UI manager.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Rummy
{
    public class GameInfoScript : ClickListner
    {
        private GameInstance _gameInstances;
        [SerializeField]
        private Text txtGameTypeValue;
        [SerializeField]
        private Text txtGameIdValue;
        [SerializeField]
        private Text txtDeckValue;
        [SerializeField]
        private Text txtDropValue;

        void Start()
        {
            ScreenParameters screenParameters;

            if (UtilityScript.GetScreenParameters(gameObject, out screenParameters))
            {
                _gameInstances = screenParameters._gameInstances;
            }
            RoomData roomData = _gameInstances.InGame.inGameManager.GetGameData().roomData;
            // Any game mode not listed in the switch is shown as "Cash".
            string gameType = "Cash";
            switch (roomData.gameMode)
            {
                case GameMode.Cash:
                    gameType = "Cash";
                    break;
                case GameMode.PrivateTable:
                    gameType = "Private Table";
                    break;
                case GameMode.Tournament:
                    gameType = "Tournament";
                    break;
                case GameMode.Practice:
                    gameType = "Practice";
                    break;
            }
            txtGameTypeValue.text = gameType;
            // A missing table id shows as blank text.
            txtGameIdValue.text = _gameInstances.InGame.inGameManager.GetGameData()._socketTableId == null ? "" :  _gameInstances.InGame.inGameManager.GetGameData()._socketTableId;
            txtDeckValue.text = "2";
            // For example, drop points of 20 and 40 show as "First : 20 Middle : 40".
            txtDropValue.text = "First : " + roomData.firstDropPoint.ToString() + " Middle : " + roomData.middleDropPoint.ToString();
        }

        public void OnClickOnBackButton()
        {
            _gameInstances.InGame.inGameUiManager.DestroyScreen(InGameScreens.GameInfo);
        }

        public override void OnClickOnButton(ClickEvents clickEvents)
        {
            // The click sound plays for every event, while only Back has an action.
            SoundController.PlaySound(SoundType.Click);
            switch (clickEvents)
            {
                case ClickEvents.Back:
                    OnClickOnBackButton();
                    break;
            }
        }
    }
}
