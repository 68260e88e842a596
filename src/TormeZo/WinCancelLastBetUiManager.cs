/*
 * Screen for cancelling a ticket by its id. It shows or hides itself with an emptied input and
 * rejects an empty id with a message. Otherwise it sends the room id and the typed id over the
 * socket as a cancel request. OnBetCancled then empties the input and refreshes the balance.
 */
using TMPro;
using UnityEngine;
using CasinoGames;
using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{
    public class WinCancelLastBetUiManager : MonoBehaviour
    {
        public static WinCancelLastBetUiManager instance;
        public TMP_InputField inputField;
        public GameObject parentScreen;

        private void Awake()
        {
            instance = this;
        }

        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
            // The input is cleared on both open and close, so no id carries over to the next use.
            inputField.text = "";
        }

        public void Submit()
        {
            // Only emptiness is checked; any other text is sent as typed.
            if (string.IsNullOrEmpty(inputField.text))
            {
                WinGameUiManager.instance.ShowMessage("Please enter ticket id");
                return;
            }

            var requestData = new CancelBetRequestData(GameManager.instance.GetCurrentRoomData().roulleteRoomId, inputField.text);
            SocketController.instance.SendToSocketServer("cancleBet", JsonUtility.ParseIntoString(requestData));
        }

        public void Close()
        {
            ToggleScreen(false);
        }

        /// <summary>
        /// Clears the input and refetches the refunded balance. The screen stays open so another
        /// ticket can be cancelled.
        /// </summary>
        public void OnBetCancled()
        {
            inputField.text = "";
            PlayerDataManager.FetchUserBalance();
        }
    }
}
