/*
 * Downloads the room list when the lobby starts, builds one button per room and passes the chosen
 * room to MainMenuController.StartGameTeenPatti. Awake sets the static instance so other code can
 * reach StartGameOnAccept and ShowRateUs. rooms stays empty until the download ends, so JoinRoom
 * relies on Start having filled it.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace TeenPatti
{
    // The Teen Patti lobby of the main menu: the room list of GameConstants.GAME_URLS[0], one button per room, the
    // table a player picks or an invitation he accepts, and the rate-us prompt.
    public class MenuHandlerTeenPatti : MonoBehaviour
    {
        public static MenuHandlerTeenPatti instance;
        public GameObject roomPrefab;
        public Transform roomContainer;
        private List<RoomDataTeenPatti> rooms = new List<RoomDataTeenPatti>();

        void Awake()
        {
            instance = this;
        }

        IEnumerator Start()
        {
            UnityWebRequest request = UnityWebRequest.Get(GameConstants.GAME_URLS[0]);
            yield return request.SendWebRequest();
            // On a network or HTTP error a message is shown and no buttons are built.
            if (request.isNetworkError || request.isHttpError)
            {
                MainMenuController.instance.ShowMessage("Unable to load tables, please check your internet connection.");
                yield break;
            }
            // LitJson picks out the response's data member and writes it back to JSON text, which
            // Newtonsoft then reads into rooms.
            rooms = JsonConvert.DeserializeObject<List<RoomDataTeenPatti>>(JsonMapper.ToObject(request.downloadHandler.text)["data"].ToJson());
            for (int i = 0; i < rooms.Count; i++)
            {
                // Each pass takes its own copy, so each button's listener keeps its room's index
                // and not the loop's final value.
                int index = i;
                GameObject room = Instantiate(roomPrefab, roomContainer);
                room.transform.Find("Text").GetComponent<Text>().text = "Boot ₹ " + rooms[i].minLimit + "   Chaal limit ₹ " + rooms[i].maxLimit + "   Pot limit ₹ " + rooms[i].potLimit;
                room.GetComponent<Button>().onClick.AddListener(() => JoinRoom(index));
            }
        }

        public void JoinRoom(int index)
        {
            // Clears the invitation flag; StartGameOnAccept leaves it as it is.
            GlobalGameManager.instance.IsJoinInviteRoom = false;
            MainMenuController.instance.StartGameTeenPatti(rooms[index]);
        }

        public void StartGameOnAccept(RoomDataTeenPatti room)
        {
            MainMenuController.instance.StartGameTeenPatti(room);
        }

        public void ShowRateUs()
        {
            MainMenuController.instance.ShowMessage("Enjoying Teen Patti? Please rate us.", () => Application.OpenURL(GameConstants.BASE_URL), null, "Rate Us", "Later");
        }
    }
}
