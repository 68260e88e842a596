/*
 * Shows two overlays through a static instance that Awake sets: a game invitation whose Accept
 * button joins the Teen Patti room stored in GlobalGameManager, and a plain toast that appears
 * only while the fourth settings flag is on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
	public class CustomToastMessage : MonoBehaviour
	{
		public static CustomToastMessage instance;
		public GameObject GameRequestScreen;
		public GameObject NormalToastScreen;

		private void Awake()
		{
			instance = this;
		}

		public void ShowGameRequest(bool IsShow, string message = "")
		{
			GameRequestScreen.SetActive(IsShow);
			if (IsShow)
			{
				GameRequestScreen.transform.Find("MessageBg/Text").GetComponent<Text>().text = message ?? "";					
				// Clearing listeners first means repeated invitations never stack several
				// JoinTable calls on one click.
				GameRequestScreen.transform.Find("MessageBg/Accept").GetComponent<Button>().onClick.RemoveAllListeners();
				GameRequestScreen.transform.Find("MessageBg/Accept").GetComponent<Button>().onClick.AddListener(delegate
				{
					JoinTable();
				});
			}
		}
		public void ShowNormalNotification(bool IsShow, string message = "")
		{
			// When settings[3] is false nothing is shown or hidden, so a toast that is already
			// open stays open.
			if (GlobalGameManager.instance.GetSettingsData().settings[3])
			{
				NormalToastScreen.SetActive(IsShow);
				if (IsShow)
				{
					NormalToastScreen.transform.Find("MessageBg/Text").GetComponent<Text>().text = message ?? "";
				}
			}
		}

		private void JoinTable()
		{
			// Does nothing if the menu handler instance is missing.
			if(MenuHandlerTeenPatti.instance != null)
			{
				RoomDataTeenPatti room = GlobalGameManager.instance.GetTeenPattiRoomDetails();
				// The flag is set before StartGameOnAccept runs, so that code can read it.
				GlobalGameManager.instance.IsJoinInviteRoom = true;
				MenuHandlerTeenPatti.instance.StartGameOnAccept(room);
			}			
		}

		public void CloseGameRequest()
		{
			this.ShowGameRequest(IsShow: false);
		}
		public void CloseNotificationMesssage()
		{
			this.ShowNormalNotification(IsShow: false);
		}
	}
}
