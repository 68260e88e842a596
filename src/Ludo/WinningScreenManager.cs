/*
 * Drives the end-of-match screen of a Ludo game. On start it stops the game, covers the screen
 * with a loading overlay for two seconds, and fills either the offline winners list or the online
 * win/loss panel from the global match details. For online play, public handlers take raw response
 * strings and pass them to the nested QuizData. QuizData shows a four-option quiz only to the
 * local player when they are first in the winners list, submits the chosen option through the
 * socket controller, and reacts to countdown and answer messages. Leaving while the quiz is
 * visible asks for confirmation first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Ludo
{
	public class WinningScreenManager : MonoBehaviour, BackClickHandller
	{
		/// <summary>
		/// Hides the quiz panel, which also clears every answer mark, before the first frame, and
		/// registers the static instance that other code uses to reach this screen.
		/// </summary>
		private void Awake()
		{
			_quizData.ToggleScreen(false);
			WinningScreenManager.instance = this;
		}

		private void Start()
		{
			// The cup icon appears in every mode except OFFLINE.
			cupIcon.SetActive(GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE);
			if (SocketController.instance != null)
			{
				// The null check skips this step when no socket controller instance exists.
				SocketController.instance.SetSocketState(SocketState.NULL);
			}
			ShowPlayersDetails();
			InGameManager.instance.StopGame();
			loadingScreen.SetActive(true);
			// The overlay stays for two seconds of scaled time and is then hidden by the
			// coroutine.
			StartCoroutine(WaitAndHideLoadingScreen());
		}

		private IEnumerator WaitAndHideLoadingScreen()
		{
			yield return new WaitForSeconds(2f);
			loadingScreen.SetActive(false);
			yield break;
		}

		/// <summary>
		/// Exactly one of the two headings is visible at a time; the same pattern is used for the
		/// button groups below.
		/// </summary>
		private void ToggleWinningCrown(bool isShow)
		{
			winningHeading.SetActive(isShow);
			losingHeading.SetActive(!isShow);
		}

		private void ToggleButtons(bool isShowWinningButtons)
		{
			winningButtons.SetActive(isShowWinningButtons);
			losingButtons.SetActive(!isShowWinningButtons);
		}

		/// <summary>
		/// The local player counts as the winner only when winnersList is non-empty and its first
		/// id equals the local user id, so an empty list shows a loss.
		/// </summary>
		private void ShowPlayersDetails()
		{
			MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
			if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
			{
				// Offline play always shows the losing button group, whatever the result.
				ToggleButtons(false);
				onlineModeScreen.SetActive(false);
				offlineModeScreen.SetActive(true);
				if (matchDetails.winnersList.Count > 0 && matchDetails.winnersList[0] == PlayerDataManager.GetPlayerGameDetails().userId)
				{
					ToggleWinningCrown(true);
					messageText.GetText().text = "You Won";
				}
				else
				{
					ToggleWinningCrown(false);
					messageText.GetText().text = "You Lose";
				}
				// Record slot i shows the name of winnersList[i]. For example, with 4 slots and 2
				// winners, slots 0 and 1 are filled and slots 2 and 3 are hidden; a slot is also
				// hidden when the id has no player object.
				for (int i = 0; i < playersRecord.Length; i++)
				{
					if (i < matchDetails.winnersList.Count)
					{
						PlayerScript playerObject = InGameManager.instance.GetPlayerObject(matchDetails.winnersList[i]);
						if (playerObject != null)
						{
							playersRecord[i].gameObject.SetActive(true);
							playersRecord[i].Find("Name").GetComponent<Text>().text = playerObject.GetPlayerData().userName;
						}
						else
						{
							playersRecord[i].gameObject.SetActive(false);
						}
					}
					else
					{
						playersRecord[i].gameObject.SetActive(false);
					}
				}
				return;
			}
			offlineModeScreen.SetActive(false);
			onlineModeScreen.SetActive(true);
			if (matchDetails.winnersList.Count > 0 && matchDetails.winnersList[0] == PlayerDataManager.GetPlayerGameDetails().userId)
			{
				ToggleButtons(true);
				rays.SetActive(true);
				ToggleWinningCrown(true);
				messageText.GetText().text = "You Won";
				// A win shows the winning amount with a plus sign (50 becomes "+50"); a loss below
				// shows the entry amount with a minus sign.
				onlineModeScreen.transform.Find("Profile/CoinsBg/Coins").GetComponent<Text>().text = "+" + GlobalGameManager.instance.GetMatchDetails().winnigAmount.ToString();
			}
			else
			{
				ToggleButtons(false);
				rays.SetActive(false);
				ToggleWinningCrown(false);
				messageText.GetText().text = "You Lose";
				onlineModeScreen.transform.Find("Profile/CoinsBg/Coins").GetComponent<Text>().text = "-" + GlobalGameManager.instance.GetMatchDetails().entryAmount.ToString();
			}
			onlineModeScreen.transform.Find("Profile/Namebg/Name").GetComponent<Text>().text = PlayerDataManager.GetPlayerGameDetails().userName;
		}

		public void OnClickedOnBackButton()
		{
			SoundManager.instance.PlaySound(Sounds.Click);
			// While the quiz is visible, leaving needs confirmation; the "No" callback is empty,
			// so choosing it keeps the player on this screen.
			if (_quizData.IsScreenActive())
			{
				MessageUtilities.ShowDoubleButtonPopUP("If you leave the quiz you will lose your winning amount, and table entry amount will get refunded. Are you sure you want to leave the quiz?", delegate()
				{
					InGameManager.instance.LoadMainMenu();
				}, delegate()
				{
				}, "Yes", "No", true);
				return;
			}
			InGameManager.instance.LoadMainMenu();
		}

		public void OnClickOnButton(string eventName)
		{
			// "back" is routed to OnClickedOnBackButton, which plays the click itself, so it is
			// skipped here to avoid a double sound; any name other than "back" or "home" only
			// plays the click.
			if (eventName != "back")
			{
				SoundManager.instance.PlaySound(Sounds.Click);
			}
			if (eventName == "back")
			{
				OnClickedOnBackButton();
				return;
			}
			if (eventName != "home")
			{
				return;
			}
			InGameManager.instance.LoadMainMenu();
		}

		public void OnQuizDetailsFound(string m_socketResponse)
		{
			MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
			// Only the local winner gets the quiz; Init ignores every call after the first.
			if (matchDetails.winnersList.Count > 0 && matchDetails.winnersList[0] == PlayerDataManager.GetPlayerGameDetails().userId)
			{
				_quizData.Init(m_socketResponse);
			}
		}

		public void OnGameOverCountDownFound(string socketResponse)
		{
			_quizData.ShowRemainingTime(socketResponse);
		}

		public void OnQuizAnswerFound(string socketResponse)
		{
			// The reveal waits one second and is skipped if no question is showing by then.
			StartCoroutine(WaitAndRevealCorrectAns(socketResponse));
		}

		private IEnumerator WaitAndRevealCorrectAns(string socketResponse)
		{
			yield return new WaitForSeconds(1f);
			if (_quizData.isQuestionShowing)
			{
				_quizData.RevealCorrectAnswer(socketResponse);
			}
			yield break;
		}

		public static WinningScreenManager instance;

		public Transform[] playersRecord;

		public TextScript messageText;

		public GameObject onlineModeScreen;

		public GameObject offlineModeScreen;

		[SerializeField]
		private GameObject winningButtons;

		[SerializeField]
		private GameObject losingButtons;

		[SerializeField]
		private GameObject loadingScreen;

		[SerializeField]
		private GameObject cupIcon;

		[SerializeField]
		private GameObject rays;

		[SerializeField]
		private GameObject winningHeading;

		[SerializeField]
		private GameObject losingHeading;

		[SerializeField]
		private Image profileImage;

		[SerializeField]
		private WinningScreenManager.QuizData _quizData;

		/// <summary>
		/// Serializable so its scene references can be assigned in the inspector as part of the
		/// owning component.
		/// </summary>
		[Serializable]
		public class QuizData
		{
			public QuizData()
			{
			}

			/// <summary>
			/// Runs once per instance because of isInitialized. For the winner it shows the
			/// question, keeps submit disabled until an option is picked, and clears listeners
			/// before adding one so repeated setup never stacks submit handlers.
			/// </summary>
			public void Init(string serverResponse)
			{
				if (this.isInitialized)
				{
					return;
				}
				this.isInitialized = true;
				if (GlobalGameManager.instance.GetMatchDetails().winnersList.Count > 0 && GlobalGameManager.instance.GetMatchDetails().winnersList[0] == PlayerDataManager.GetPlayerGameDetails().userId)
				{
					this.ShowQuestions(serverResponse);
					this.englishNote.SetActive(true);
					this.hindiNote.SetActive(false);
					this.ToggleScreen(true);
					this.isQuestionShowing = true;
					this.submitButton.interactable = false;
					this.selectedOption = "";
					this.submitButton.onClick.RemoveAllListeners();
					this.submitButton.onClick.AddListener(new UnityAction(this.OnClickOnSubmitButton));
					return;
				}
				this.ToggleScreen(false);
				// The loser notice is shown at most once.
				if (!this.isQuizMessageShown)
				{
					this.isQuizMessageShown = true;
					MessageUtilities.ShowSingleButtonPopUP("You lost this game. But Winner player have to solve the quiz in order to claim his winning amount if he loses your amount will get refunded.", null, "OK", true);
				}
			}

			/// <summary>
			/// The answer is sent only once and only when an option is selected. The button is
			/// disabled and the answer marked submitted either way, which also stops the time-over
			/// popup.
			/// </summary>
			public void OnClickOnSubmitButton()
			{
				if (!this.isAnswerSubmited && !string.IsNullOrEmpty(this.selectedOption))
				{
					SocketController.instance.SubmitQuizAns(this.selectedOption);
				}
				this.submitButton.interactable = false;
				this.isAnswerSubmited = true;
			}

			/// <summary>
			/// Reads queTitle and the four option keys from the JSON. The key order is shuffled so
			/// options land in different slots, and each slot keeps its key as its id, so the key
			/// and not the text is what gets submitted. Options beyond the number of answer slots
			/// are dropped.
			/// </summary>
			private void ShowQuestions(string m_socketResponse)
			{
				JsonData jsonData = JsonMapper.ToObject(m_socketResponse);
				this.question.text = jsonData["queTitle"].ToString();
				List<string> list = new List<string>
				{
					"optionA",
					"optionB",
					"optionC",
					"optionD"
				};
				list = ValidationsScript.ShuffleList<string>(list);
				for (int i = 0; i < list.Count; i++)
				{
					if (i < this.answers.Length)
					{
						this.answers[i].Init(jsonData[list[i]].ToString(), list[i], new Action<string>(this.OnClickOnAnswer));
					}
				}
			}

			/// <summary>
			/// Keeps single selection: only the slot whose id matches the clicked key keeps its
			/// mark.
			/// </summary>
			private void OnClickOnAnswer(string m_option)
			{
				for (int i = 0; i < this.answers.Length; i++)
				{
					this.answers[i].ToggleSelectionMark(this.answers[i].id == m_option);
				}
				this.selectedOption = m_option;
				this.submitButton.interactable = true;
			}

			/// <summary>
			/// The popup depends on JsonUtility.IsSuccess for the response. The "answer" key only
			/// decides which slot gets the correct mark. Every answer button is disabled, so the
			/// choice cannot change after the reveal.
			/// </summary>
			public void RevealCorrectAnswer(string m_socketResponse)
			{
				JsonData jsonData = JsonMapper.ToObject(m_socketResponse);
				string b = jsonData["answer"].ToString();
				this.submitButton.interactable = false;
				if (JsonUtility.IsSuccess(jsonData))
				{
					MessageUtilities.ShowSingleButtonPopUP("Congratulations! you won.", delegate()
					{
						this.ToggleScreen(false);
					}, "OK", true);
				}
				else
				{
					MessageUtilities.ShowSingleButtonPopUP("Wrong answer you lost this quiz and lost your winning amounts also. but dont worry table entry amount will get refunded to your account.", delegate()
					{
						InGameManager.instance.LoadMainMenu();
					}, "OK", true);
				}
				for (int i = 0; i < this.answers.Length; i++)
				{
					this.answers[i].ToggleInteractable(false);
					this.answers[i].ToggleCorrectShowMark(this.answers[i].id == b);
				}
			}

			public bool IsScreenActive()
			{
				// activeInHierarchy is false whenever any parent is inactive, even if the panel
				// itself is set active.
				return this.quizScreen.activeInHierarchy;
			}

			public void ToggleScreen(bool m_isShow)
			{
				// Does nothing when no quiz panel is assigned; hiding it also clears the marks on
				// every answer slot.
				if (this.quizScreen != null)
				{
					this.quizScreen.SetActive(m_isShow);
					if (!m_isShow)
					{
						for (int i = 0; i < this.answers.Length; i++)
						{
							this.answers[i].Reset();
						}
					}
				}
			}

			public void ShowRemainingTime(string m_socketResponse)
			{
				if (this.isQuestionShowing)
				{
					// int.Parse throws on a non-integer response. For example, "5" shows "Time
					// Remaining : 5", and "3" or less opens the time-over popup once if nothing
					// was submitted; OK loads the main menu.
					int num = int.Parse(m_socketResponse);
					this.remainingTimeText.text = "Time Remaining : " + num.ToString();
					if (!this.isAnswerSubmited && !this.isTimeOverMessageShown)
					{
						if (num <= 3)
						{
							this.isTimeOverMessageShown = true;
							MessageUtilities.ShowSingleButtonPopUP("Quiz Time ended. You lost winning amount but don't worry table entry amount will get credited to your account.", delegate()
							{
								InGameManager.instance.LoadMainMenu();
							}, "OK", true);
						}
					}
				}
			}

			[SerializeField]
			private GameObject quizScreen;

			[SerializeField]
			private Text question;

			[SerializeField]
			private Text remainingTimeText;

			[SerializeField]
			private GameObject hindiNote;

			[SerializeField]
			private GameObject englishNote;

			[SerializeField]
			private WinningScreenManager.QuizData.Answers[] answers;

			[SerializeField]
			private Button submitButton;

			private bool isInitialized;

			[HideInInspector]
			public bool isQuestionShowing;

			private string selectedOption = "";

			private bool isAnswerSubmited;

			private bool isTimeOverMessageShown;

			private bool isQuizMessageShown;

			[Serializable]
			public class Answers
			{
				public Answers()
				{
				}

				/// <summary>
				/// Stores the option key as id and shows its text. Listeners are replaced only when
				/// a callback is given. A click first shows this slot's own mark and then passes
				/// the id to the callback, which updates the marks on every slot. It ends with
				/// cleared marks and an enabled button.
				/// </summary>
				public void Init(string m_option, string m_id, Action<string> m_callBack)
				{
					this.id = m_id;
					this.option.text = m_option;
					if (m_callBack != null)
					{
						this.button.onClick.RemoveAllListeners();
						this.button.onClick.AddListener(delegate()
						{
							this.selectionMark.SetActive(true);
							Action<string> callBack = m_callBack;
							if (callBack == null)
							{
								return;
							}
							callBack(this.id);
						});
					}
					this.Reset();
					this.ToggleInteractable(true);
				}

				public void ToggleInteractable(bool isShow)
				{
					this.button.interactable = isShow;
				}

				public void ToggleSelectionMark(bool isShow)
				{
					this.selectionMark.SetActive(isShow);
				}

				public void ToggleCorrectShowMark(bool isShow)
				{
					this.correctShowMark.SetActive(isShow);
				}

				public void Reset()
				{
					this.correctShowMark.SetActive(false);
					this.selectionMark.SetActive(false);
				}

				public bool IsSelected()
				{
					// Selection is read from the mark's visibility, so a slot under an inactive
					// parent reports not selected.
					return this.selectionMark.activeInHierarchy;
				}

				[HideInInspector]
				public string id;

				public Text option;

				public GameObject selectionMark;

				public GameObject correctShowMark;

				public Button button;
			}
		}
	}
}
