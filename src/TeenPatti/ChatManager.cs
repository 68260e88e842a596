/*
 * Holds the shared chat history and moves chat messages between the game, the socket layer and the
 * chat screen. Outgoing text is handed straight to SocketControllerTP without touching the local
 * history. Each incoming server payload is parsed into a ChatData, appended to the static list,
 * pushed to ChatUiManager when that screen exists, and shown as a bubble on the sender's seat. The
 * list lives as long as the program does, so a chat screen opened later can rebuild from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace TeenPatti
{
    [System.Serializable]
    public class ChatData
    {
        public int senderId;
        public string message;
        public string title;
    }

    public class ChatManager : MonoBehaviour
    {
        [SerializeField]
        public static List<ChatData> chatHistoryData = new List<ChatData>();

        static int pendingMessageCount = 0;

        public static List<ChatData> GetChatHistory()
        {
            return chatHistoryData;
        }

        public static void ResetPendingMessageCounter()
        {
            pendingMessageCount = 0;
        }

        public static void SendMessageToServerTeenPatti(string messageToSend)
        {
            ChatData chatData = new ChatData();
            chatData.senderId = GlobalGameManager.USER_ID;
            chatData.message = messageToSend;
            chatData.title = "";
            // Only the empty title and the message text go out, with 0 as the first argument; the
            // sender is not passed from here.
            global::SocketControllerTP.instance.SendChatMessage(0, chatData.title, chatData.message);
        }
        public static void OnChatMessageDataFound(string serverResponse)
        {

            // Expects a JSON array and reads only element 0; int.Parse throws if "from" is not
            // numeric.
            JsonData chatDataJson = JsonMapper.ToObject(serverResponse);
            ChatData chatData = new ChatData();
            chatData.senderId = int.Parse(chatDataJson[0]["from"].ToString());
            chatData.message = chatDataJson[0]["desc"].ToString();
            chatData.title = chatDataJson[0]["title"].ToString();

            chatHistoryData.Add(chatData);

            if (ChatUiManager.instance != null)
            {
                ChatUiManager.instance.UpdateData(chatHistoryData);
            }


            // The sender's ID, as a string, picks the seat that shows the message bubble.
            PlayerScriptTeenPatti playerScript = InGameManagerTeenPatti.instance.GetPlayerObject(chatData.senderId.ToString());

            if (playerScript != null)
            {
                playerScript.ShowChatMessage(true, chatData.message);
            }
            else
            {
                Debug.LogError("Null reference exception found player object is null in chatManager");
            }
        }
    }
}
