/*
 * Popup controller with a one-button and a two-button layout that share the heading and
 * description texts. The Show methods store callbacks, and each click handler runs its callback
 * once and then clears it. The static instance is set only while the component is enabled and is
 * null otherwise. Every click plays a sound and asks InGameManagerUITeenPatti to dismiss the
 * message screens before it runs the callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
	public class InGameMessageScript : MonoBehaviour
	{
		public static InGameMessageScript instance;
		public Text descText;
		public Text yesButtonText;
		public Text noButtonText;
		public Text okButtonText;
		public Text headingText;
		public GameObject singleButtonPopUp;
		public GameObject dualbuttonPopUp;

		private Action okButtonCallBackMethod;
		private Action yesButtonCallbackMethod;
		private Action noButtonCallBackMethod;
		private void OnEnable()
		{
			instance = this;
		}

		private void OnDisable()
		{
			instance = null;
		}

		public void ShowSingleButtonPopUp(string message, Action callBackMethod, string okButtonMessageText, string head)
		{
			singleButtonPopUp.SetActive(true);
			dualbuttonPopUp.SetActive(false);
			headingText.text = head;
			descText.text = message;
			okButtonText.text = okButtonMessageText;
			// The callback is kept until OnClickOnOk or OnClickOnClosePopUp consumes it.
			this.okButtonCallBackMethod = callBackMethod;
		}

		public void ShowDualButtonPopUp(string message, Action clickYes, Action clickNo, string yesText, string noText, string head)
		{
			singleButtonPopUp.SetActive(false);
			dualbuttonPopUp.SetActive(true);
			headingText.text = head;
			descText.text = message;
			this.yesButtonCallbackMethod = clickYes;
			this.noButtonCallBackMethod = clickNo;
			Debug.Log(" " + yesText + " --- " + noText);
			// An empty label leaves the button's previous text in place.
			if (yesText.Length > 0)
			{
				yesButtonText.text = yesText;
			}

			if (noText.Length > 0)
			{
				noButtonText.text = noText;
			}
		}

		public void OnClickOnClosePopUp()
		{
			SoundManager.instance.PlayClickSound();
			// Teardown is requested before the callback runs.
			DestroyScreen();
			// Closing prefers the no callback and falls back to ok, so closing a single-button
			// popup runs its ok action; at most one callback runs.
			if (this.noButtonCallBackMethod != null)
			{
				this.noButtonCallBackMethod();
				this.noButtonCallBackMethod = null;
			}
			else if (this.okButtonCallBackMethod != null)
			{
				this.okButtonCallBackMethod();
				this.okButtonCallBackMethod = null;
			}
		}

		public void OnClickOnOk()
		{
			SoundManager.instance.PlayClickSound();
			DestroyScreen();
			if (this.okButtonCallBackMethod != null)
			{
				this.okButtonCallBackMethod();
				this.okButtonCallBackMethod = null;
			}
		}

		public void OnClickOnYes()
		{
			SoundManager.instance.PlayClickSound();
			DestroyScreen();
			if (this.yesButtonCallbackMethod != null)
			{
				this.yesButtonCallbackMethod();
				this.yesButtonCallbackMethod = null;
			}
		}

		public void OnClickOnNo()
		{
			SoundManager.instance.PlayClickSound();
			DestroyScreen();
			if (this.noButtonCallBackMethod != null)
			{
				this.noButtonCallBackMethod();
				this.noButtonCallBackMethod = null;
			}
		}

		private void DestroyScreen()
		{
			if (InGameManagerUITeenPatti.instance != null)
			{
				// Both message screen types are dismissed, whichever one hosts this popup.
				InGameManagerUITeenPatti.instance.DestroyOldScreen(InGameScreensTeenPatti.MessageScreen, false);
				InGameManagerUITeenPatti.instance.DestroyOldScreen(InGameScreensTeenPatti.InGameMessage, false);
			}
			else
			{
				UnityEngine.Debug.LogError("Null reference exception found InGameUiManager instance is null.. ");
			}
		}
	}
}
