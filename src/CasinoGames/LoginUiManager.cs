/*
 * Runs the login screen. It pre-fills the saved credentials when remember-me is on, requires both
 * fields, and posts the user name, password, platform and device identifier. A successful reply is
 * turned into PlayerGameDetails, which keeps the password only when remember-me is ticked and adds
 * the returned token. Control then passes to PlayerDataManager, GameManager and MainMenuController
 * in that order, stopping before the main menu if the account is reported blocked. A separate
 * button fetches settings, picks one contact number at random from a comma-separated list, and
 * opens an external link for it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class LoginUiManager : MonoBehaviour
    {
        [SerializeField] private InputField _userName;
        [SerializeField] private InputField _password;
        [SerializeField] private Text errorText;
        /// <summary>
        /// The icon's active state is the screen's record of the remember-me choice;
        /// OnServerResponseFound reads it back.
        /// </summary>
        [SerializeField] private GameObject _rememberMeIcon;

        private string mobileNumbers;

        private void Start()
        {
            _userName.text = "";
            _password.text = "";
            errorText.text = "";
            _rememberMeIcon.SetActive(PlayerDataManager.GetPlayerGameDetails().isRememberMe);
            if (PlayerDataManager.GetPlayerGameDetails().isRememberMe)
            {
                _userName.text = PlayerDataManager.GetPlayerGameDetails().userName;
                _password.text = PlayerDataManager.GetPlayerGameDetails().password;
            }

            // On platforms other than Android, focus moves to the user name field after a
            // 0.1-second wait.
            if (Application.platform != RuntimePlatform.Android)
            {
                StartCoroutine(WaitAndSelectInputField());
            }
        }

        private IEnumerator WaitAndSelectInputField()
        {
            yield return new WaitForSeconds(0.1f);
            _userName.Select();
        }

        public void OnClickOnRemember()
        {
            // The value returned by ToggleRememberMe directly sets the icon's visibility.
            _rememberMeIcon.SetActive(PlayerDataManager.GetPlayerGameDetails().ToggleRememberMe());
        }

        public void OnClickOnLogin()
        {
            errorText.text = "";
            if (string.IsNullOrEmpty(_userName.text) || string.IsNullOrEmpty(_password.text))
            {
                errorText.text = "All fields are require";
                return;
            }

            var requestData = new
            {
                userName = _userName.text,
                password = _password.text,
                platform = Application.platform,
                deviceId = SystemInfo.deviceUniqueIdentifier
            };

            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.Login,
                JsonUtility.ParseIntoString(requestData), OnServerResponseFound));
        }

        private void OnServerResponseFound(ResponseData responseData)
        {
            if (!responseData.IsResponseFound(out var error))
            {
                errorText.text = error;
                return;
            }

            var jsonData = LitJson.JsonMapper.ToObject(responseData.response);
            if (JsonUtility.IsSuccess(jsonData))
            {
                if (JsonUtility.IsSuccess(jsonData))
                {
                    var playerDetails =
                        JsonUtility.ParseIntoObject<PlayerGameDetails>(
                            JsonUtility.ExtractData(jsonData).ToJson());
                    // activeInHierarchy is also false when a parent object is inactive, so the
                    // flag depends on the icon's parents too.
                    playerDetails.isRememberMe = _rememberMeIcon.activeInHierarchy;
                    // When remember-me is off, an empty password is stored instead of the typed
                    // one.
                    playerDetails.password = playerDetails.isRememberMe ? _password.text : string.Empty;
                    // The token is read from the top-level "token" key, not from the extracted
                    // data block.
                    playerDetails.userToken = jsonData["token"].ToString();
                    PlayerDataManager.SetPlayerData(playerDetails);
                }

                // Saving runs before any of the login-success callbacks below.
                PlayerDataManager.Save();

                PlayerDataManager.OnLoginSuccess();
                GameManager.instance.OnLoginSuccess();
                // A blocked account skips only MainMenuController.OnLoginSuccess. The
                // PlayerDataManager and GameManager steps have already run.
                if (MainMenuController.instance.CheckIfUserAccountBlock())
                {
                    return;
                }

                MainMenuController.instance.OnLoginSuccess();
            }
            else
            {
                // On a rejected login both fields are cleared, so the user must type them again.
                errorText.text = jsonData["message"].ToString();
                _userName.text = "";
                _password.text = "";
            }
        }

        public void OnClickOnWhatsapp()
        {
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetSettings, "{}", delegate(ResponseData responseData)
            {
                if (responseData.IsResponseFound(out var error))
                {
                    var listViewData = LitJson.JsonMapper.ToObject(responseData.response);
                    // Success is compared as the string "1".
                    if (listViewData["success"].ToString() == "1")
                    {
                        mobileNumbers = listViewData["data"]["whatsAppNumbers"].ToString();
                        string[] numbersList = mobileNumbers.Split(',');

                        // Split always returns at least one element, so this check passes for any
                        // string it receives.
                        if (numbersList.Length >= 1)
                        {
                            // The integer overload of Random.Range excludes the upper bound, so
                            // three numbers give an index of 0, 1 or 2.
                            var randomInd = Random.Range(0, numbersList.Length);

                            string number = numbersList[randomInd];

                            RedirectOnWhatsapp(number);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Prefixes "91" to the number, escapes both parts for the URL, and opens the resulting
        /// address with Application.OpenURL.
        /// </summary>
        public void RedirectOnWhatsapp(string number)
        {
            string message = System.Uri.EscapeDataString("");

            string phone = System.Uri.EscapeDataString("91" + number);
            Application.OpenURL("https://wa.me/" + phone + "?text=" + message);
        }
    }
}
