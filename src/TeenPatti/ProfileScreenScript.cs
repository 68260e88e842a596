/*
 * Holds the profile screen's UI fields, accepts named button events and checks the size of an
 * image picked from the gallery.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class ProfileScreenScript : MonoBehaviour
    {
        public Text username;
        public Text coins;
        public Text referalCode;

        public RawImage profileImage;

        private const float MAX_FILE_SIZE = 1024 * 500;

        /// <summary>
        /// Known event names are accepted without action; any other name is logged as an error.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            switch (eventName)
            {
                case "back":
                case "logout":
                case "changePassword":
                case "play":
                    break;
                default:
                    {
                        Debug.LogError("Unhandled event found : " + eventName);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns if the file is missing, and rejects files over 512000 bytes with a message
        /// giving the limit as 500 KB.
        /// </summary>
        public void OnImageLoadedFromGallary(string imagePath)
        {
            if (!File.Exists(imagePath)) return;
            var fileInfo = new FileInfo(imagePath);
            if (fileInfo.Length > MAX_FILE_SIZE)
            {
                MainMenuController.instance.ShowMessage("Image Size should be less than " + MAX_FILE_SIZE / 1024 + " KB", null, "OK");
                return;
            }
        }
    }
}
