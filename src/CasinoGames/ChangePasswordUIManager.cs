/*
 * Drives the change-password screen. The click handler first validates the new password locally
 * through ChildData, then posts the old, new and confirmation text to the server and reacts to the
 * reply. If the reply message contains "successfully", it stores the new password in the saved
 * player details, persists them, and shows a message whose Ok callback closes the screen. Any
 * transport error or other reply is written into the form's error label. ChildData holds the input
 * fields and label that both classes use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class ChangePasswordUIManager : MonoBehaviour
    {
        [SerializeField] private ChildData _childData;

        /// <summary>
        /// Clears the three inputs when the screen starts, so text typed on an earlier visit is not
        /// shown again.
        /// </summary>
        private void Start()
        {
            _childData.Reset();
        }

        public void OnClickOnChangePassword()
        {
            // ValidateFields writes its own error text, so this only needs to stop.
            if (!_childData.ValidateFields())
            {
                return;
            }

            // Clears any earlier error before the request, so a stale message does not stay
            // visible while the reply is pending.
            _childData.ShowErrorMessage("");

            var request = new
            {
                oldPassword = _childData.oldPassword.text,
                newPassword = _childData.newPassword.text,
                confirmPassword = _childData.confirmPassword.text
            };

            WebServices.instance.SendWebRequest(
                RequestParameters.PostRequest(WebRequestKey.ChangePassword, JsonUtility.ParseIntoString(request),
                    (responseData) =>
                    {
                        if (!responseData.IsResponseFound(out var error))
                        {
                            _childData.ShowErrorMessage(error);
                            return;
                        }

                        var message = JsonUtility.GetMessage(JsonUtility.ParseIntoJsonObject(responseData.response));
                        // Success is judged by the message wording rather than a status flag. Any
                        // reply whose message lacks "successfully" is shown as an error.
                        if (message.Contains("successfully"))
                        {
                            PlayerDataManager.GetPlayerGameDetails().isPasswordChanged = 2;
                            // Reads the input when the reply arrives, not when the request was
                            // sent.
                            PlayerDataManager.GetPlayerGameDetails().password = _childData.newPassword.text;
                            PlayerDataManager.Save();
                            MainMenuController.instance.ShowMessage(message, delegate
                            {
                                MainMenuController.instance.ToggleScreen(MainMenuScreens.ChangePassword, false, false, null);
                            }, "Ok");
                        }
                        else
                        {
                            _childData.ShowErrorMessage(message);
                        }
                    }));
        }

        /// <summary>
        /// Only clears the inputs; the error text stays and the screen stays open.
        /// </summary>
        public void OnClickOnCancel()
        {
            _childData.Reset();
        }

        public void OnClickOnClose()
        {
            MainMenuController.instance.ToggleScreen(MainMenuScreens.ChangePassword, false, false, null);
        }
    }

    [System.Serializable]
    public class ChildData
    {
        private const int MIN_PASSWORD_LENGTH = 6;
        public InputField oldPassword;
        public InputField newPassword;
        public InputField confirmPassword;
        public Text errorMessageText;

        public void ShowErrorMessage(string error)
        {
            errorMessageText.text = error;
        }

        /// <summary>
        /// Leaves errorMessageText unchanged.
        /// </summary>
        public void Reset()
        {
            oldPassword.text = newPassword.text = confirmPassword.text = "";
        }

        /// <summary>
        /// Checks only the new password: it must be at least MIN_PASSWORD_LENGTH characters and
        /// equal the confirmation. The old password is not checked here. For example, "abc12" fails
        /// the length check, and "abc123" against "abc124" fails the match check.
        /// </summary>
        public bool ValidateFields()
        {
            if (newPassword.text.Length < MIN_PASSWORD_LENGTH)
            {
                errorMessageText.text = "Password must be at least 6 character long";
                return false;
            }

            if (newPassword.text != confirmPassword.text)
            {
                errorMessageText.text = "New password and confirm password does not matched";
                return false;
            }

            return true;
        }
    }
}
