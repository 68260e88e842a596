/*
 * Support request form with four text fields. Showing the form clears them, and Submit refuses to
 * send unless all four hold text. Otherwise it posts them as a Support web request and shows
 * whatever message the server returns.
 */
using TMPro;
using UnityEngine;
using CasinoGames;
using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{
    public class WinSupportUiManager : MonoBehaviour
    {
        public static WinSupportUiManager instance;

        public TMP_InputField title;
        public TMP_InputField contactNo;
        public TMP_InputField reason;
        public TMP_InputField desc;
        public GameObject parentScreen;

        private void Awake()
        {
            instance = this;
        }

        public void ToggleScreen(bool isShow)
        {
            // Fields are cleared only when shown, so closing keeps the typed text until the next
            // opening.
            parentScreen.SetActive(isShow);
            if (isShow)
            {
                title.text = contactNo.text = reason.text = desc.text = "";
            }
        }

        public void Submit()
        {
            // Emptiness is the only check; whitespace-only input passes.
            if (string.IsNullOrEmpty(title.text) || string.IsNullOrEmpty(contactNo.text) || string.IsNullOrEmpty(reason.text) || string.IsNullOrEmpty(desc.text))
            {
                WinGameUiManager.instance.ShowMessage("All fields are require");
                return;
            }

            var requestData = JsonUtility.ParseIntoString(new SupportRequestData(title.text, contactNo.text, reason.text, desc.text));

            WebServices.instance.SendWebRequest(new RequestParameters(WebRequestKey.Support, requestData, WebRequestMethod.Post, (ResponseData responseData) =>
            {
                var jsonData = JsonUtility.ParseIntoJsonObject(responseData.response);
                // The reply's message is shown for both success and failure, with no other
                // handling.
                WinGameUiManager.instance.ShowMessage(JsonUtility.GetMessage(jsonData));
            }));
        }
    }
}
