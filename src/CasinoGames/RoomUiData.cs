/*
 * Binds one room button to its game type and visibility. The parent object is shown only while
 * both the admin flag and the per-player flag are true, and each setter re-applies that rule
 * immediately. AssignClickListner removes earlier listeners first, so repeated calls do not stack
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [Serializable]
    public class RoomUiData
    {
        public GameTypes gameType;
        public Button roomButton;
        public GameObject parentObject;
        public bool isRoomActiveByAdmin;
        public bool isRoomAvailableForThisPlayer;

        public GameTypes GetGameType()
        {
            return gameType;
        }

        public void SetAdminActiveStatus(bool isShow)
        {
            isRoomActiveByAdmin = isShow;
            UpdateRoomStatus();
        }

        public void SetUserActiveStatus(bool isShow)
        {
            isRoomAvailableForThisPlayer = isShow;
            UpdateRoomStatus();
        }

        private void UpdateRoomStatus()
        {
            // Example: admin true and player false hides the room until SetUserActiveStatus(true)
            // is called.
            parentObject.SetActive(isRoomActiveByAdmin && isRoomAvailableForThisPlayer);
        }

        public void AssignClickListner(Action<RoomData> callBack, RoomData roomData)
        {
            roomButton.onClick.RemoveAllListeners();
            roomButton.onClick.AddListener(() => { callBack?.Invoke(roomData); });
        }
    }
}
