/*
 * Chat window that rebuilds its message list from ChatManager's history. Start draws the existing
 * history, and ChatManager calls UpdateData again on each new message through the static instance.
 * Outgoing text from the input field or a quick-message button is passed to ChatManager, which
 * sends it to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class ChatUiManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so ChatManager can tell whether the window is
        /// open.
        /// </summary>
        public static ChatUiManager instance;
        public GameObject myMsg;
        public GameObject opMsg;
        public Transform container;
        public InputField inputField;

        private void Awake()
        {
            instance = this;
        }
        private void OnDestroy()
        {
            instance = null;
        }
        private void Start()
        {
            UpdateData(ChatManager.GetChatHistory());
            ChatManager.ResetPendingMessageCounter();
        }
        public void UpdateData(List<ChatData> chatData)  //To update the chat Ui
        {
            if (instance == null)
            {
                return;
            }

            // Unity defers Destroy to the end of the frame, so childCount stays fixed and indexing
            // by i still visits every old child.
            for (int i = 0; i < container.childCount; i++)
            {
                Destroy(container.GetChild(i).gameObject);
            }
            for (int i = 0; i < chatData.Count; i++)
            {
                Debug.Log("Chat data  " + i + "    title =   " + chatData[i].title + "  message " + chatData[i].message);

                GameObject chatObj = null;
                // Messages whose sender matches the local USER_ID use the myMsg prefab; all others
                // use opMsg.
                if (chatData[i].senderId == GlobalGameManager.USER_ID)
                {
                    chatObj = myMsg;
                }
                else
                {
                    chatObj = opMsg;
                }

                GameObject tmsg = Instantiate(chatObj, container);
                // Each prefab must have children named "Text", "Time" and "Name" with Text
                // components, or Find returns null and this throws.
                Text textCompo = tmsg.transform.Find("Text").GetComponent<Text>();
                Text time = tmsg.transform.Find("Time").GetComponent<Text>();
                Text name = tmsg.transform.Find("Name").GetComponent<Text>();
                textCompo.text = chatData[i].message;
                // The title field is what fills the Time label.
                time.text = chatData[i].title;
                // A null name from the game manager becomes an empty label.
                name.text = InGameManagerTeenPatti.instance.GetPlayerName(chatData[i].senderId.ToString()) ?? ""; ;
            }
        }
        public void SendManualMessage()    //to send message
        {
            if (!string.IsNullOrEmpty(inputField.text))
            {
                ChatManager.SendMessageToServerTeenPatti(inputField.text);
            }
        }

        public void OnClickOnTeenPattiMessage()
        {
        }

        public void SendFastMessage(Text txtMessage)   //to send  fast mesage
        {
            // The null check comes first so Length is never read on a missing component.
            if (txtMessage != null && txtMessage.text.Length > 0)
            {
                ChatManager.SendMessageToServerTeenPatti(txtMessage.text);
            }
        }
    }
}
