/*
 * Runs the in-game chat screen. Free text, preset templates and emojis are each sent through
 * SocketController under the local player's userId, tagged with the text or emoji identifier from
 * GameConstant. The Chat screen is destroyed after each send or back press.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo {
    public class ChatManager : MonoBehaviour, BackClickHandller {
        public InputField inputField;
        public void OnClickedOnBackButton() {
            SoundManager.instance.PlaySound(Sounds.Click);
            ScreenUtility.DestroyScreen(InGameScreens.Chat);
        }

        /// <summary>
        /// "back" skips the sound here because OnClickedOnBackButton plays its own. "send" with
        /// empty input shows a toast and keeps the screen open, and unknown names are only logged.
        /// Only a non-empty "send" breaks out to the send below.
        /// </summary>
        public void OnClickOnButton(string eventName) {
            if (eventName != "back") {
                SoundManager.instance.PlaySound(Sounds.Click);
            }
            switch (eventName) {
                case "back":
                    OnClickedOnBackButton();
                    return;
                case "send":
                    if (inputField.text.Length <= 0) {
                        MessageUtilities.ShowToast("Please enter any message to send");
                        return;
                    }
                    break;

                default:
                    Debug.LogError("UnHandlled Event found in ChatManager = " + eventName);
                    return;
            }
            SocketController.instance.SendMessage(PlayerDataManager.GetPlayerGameDetails().userId, GameConstant.MESSAGE_IDENTIFIER_TEXT, inputField.text);
            ScreenUtility.DestroyScreen(InGameScreens.Chat);

        }

        public void OnClickOnChatTemplate(Text templateText) {
            SoundManager.instance.PlaySound(Sounds.Click);

            // A missing template is logged and nothing is sent, but the screen still closes.
            if (templateText != null) {

                SocketController.instance.SendMessage(PlayerDataManager.GetPlayerGameDetails().userId, GameConstant.MESSAGE_IDENTIFIER_TEXT, templateText.text);
            } else {
                Debug.LogError("Null reference exception found message template text is null");
            }
            ScreenUtility.DestroyScreen(InGameScreens.Chat);
        }

        /// <summary>
        /// The emoji index is sent as its decimal string, and no click sound plays.
        /// </summary>
        public void OnClickOnEmoji(int emojiTypeIndex) {
            SocketController.instance.SendMessage(PlayerDataManager.GetPlayerGameDetails().userId, GameConstant.EMOJI_IDENTIFIER_TEXT, emojiTypeIndex + "");
            ScreenUtility.DestroyScreen(InGameScreens.Chat);
        }
    }
}
