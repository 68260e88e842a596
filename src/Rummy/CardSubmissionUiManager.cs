/*
 * Runs the end-of-round screen on which the player arranges and submits their hand. Start finds
 * the game instance, registers this manager and marks the player as submitting. ShowTimer shows
 * the countdown and submits automatically when time runs out. SubmitAllCards scores the grouped
 * hand, sends it over the socket and then opens the results or closes this screen.
 * _isSubmitingCards, switched through ToggleCardSubmmisionBool, blocks a second send while a
 * request is pending.
 */
using UnityEngine;
using Rummy;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace Rummy
{
    public class CardSubmissionUiManager : MonoBehaviour
    {
        public Text timerText;
        GameInstance _gameInstance;

        bool isCardsSent=false;
        public GameObject submitButton;
         bool _isSubmitingCards = false;
        [SerializeField]
        GameObject _loadingButton;

        /// <summary>
        /// Set by ShowTimer. When the request succeeds it chooses between opening results and only
        /// closing this screen.
        /// </summary>
        bool _isCorrectShowCountDownRunning = false;
        public GameObject popUpMessage;
        public Button yesBtn;
        public Button noBtn;

        /// <summary>
        /// The game instance comes from the screen parameters on this object, and every later call
        /// depends on it.
        /// </summary>
        void Start()
        {
            timerText.text = "";
            ScreenParameters screenParameters;

            if (UtilityScript.GetScreenParameters(gameObject, out screenParameters))
            {
                _gameInstance = screenParameters._gameInstances;
            }
            _gameInstance.InGame.SetCardSubmissionManager(this);
            submitButton.SetActive(false);
            if (_gameInstance.InGame.inGameManager.MyPlayer != null)
            {
                _gameInstance.InGame.inGameManager.MyPlayer.ToggleTurnEndSound(false);
            }
            // Clears the pending flag and hides the loading indicator, so this screen starts ready
            // to submit.
            ToggleCardSubmmisionBool(false);
            _gameInstance.InGame.inGameManager.Flags().IsIamSubmittingCards = true;
        }

        public void ShowTimer(int timeToShow, bool m_isCorrectShowCountDownRunning, string m_userId)
        {
            _isCorrectShowCountDownRunning = m_isCorrectShowCountDownRunning;
            // Three seconds are held back from the displayed time, and values below that clamp to
            // zero. For example 10 shows 7, and 2 shows 0, which submits at once.
            if (timeToShow >= 3)
            {
                timeToShow -= 3;
            }
            else
            {
                timeToShow = 0;
            }
            if (timeToShow <= 0)
            {
                // Runs on each call at or under three seconds; the pending flag makes the calls
                // after the first one return early.
                SubmitAllCards();
            }
            // The local player gets no prefix; for anyone else the current player's name is added
            // in front of the text.
            string name = m_userId == PlayerDataManager.GetPlayerGameDetails().userId ? "" : _gameInstance.InGame.inGameManager.GetCurrentPlayer().GetPlayerData().userName + " have made show.";
            timerText.text = name + " Arrange all cards in sequence " + timeToShow.ToString();
            submitButton.SetActive(true);
        }

        public void OnClickOnSubmitButton()
        {
            // No confirmation popup opens while a send is pending.
            if (_isSubmitingCards)
            {
                return;
            }
            popUpMessage.SetActive(true);
            // "Yes" plays the click sound and submits; "No" only hides the popup.
            yesBtn.onClick.AddListener(() =>
            {
                SoundController.PlaySound(SoundType.Click);
                SubmitAllCards();
            });

            noBtn.onClick.AddListener(() =>
            {
                popUpMessage.SetActive(false);
                
            });
            
        }

        void SubmitAllCards()
        {
            if (_isSubmitingCards)
            {
                return;
            }
            List<Card> allCards = _gameInstance.InGame.inGameManager.MyPlayer.GetPlayerData().cards;
            // The player's cards are split into their groups before scoring, and the wild joker's
            // rank is passed to the scorer.
            List<List<Card>> sortedCards = UtilityScript.GetAllGroups(_gameInstance.InGame.inGameManager.MyPlayer.GetPlayerData().cards);
            CardPoint cardPoints = CardsPointCalculator.CalculateCardPoint(sortedCards, _gameInstance.InGame.inGameManager.GetWildJoker().rank);
                
            ResultStatus resultStatus = new ResultStatus(sortedCards);

            // The result label is set only if this player has requested card submission; otherwise
            // it stays empty, as the ResultStatus constructor leaves it.
            if (_gameInstance.InGame.inGameManager.MyPlayer != null && _gameInstance.InGame.inGameManager.MyPlayer.IsRequestSentForCardSubmission())
            {
                if (cardPoints.totalCalculatedPoint > 0)
                {
                    resultStatus.result = "Wrong Show";
                }
                else
                {
                    resultStatus.result = "Win";
                }
            }
            // A hand counts as the winner only at zero points, and its cards are sent sorted in
            // group order along with user, table and socket ids.
            string jsonstring = JsonUtility.ParseIntoString(new { isWinner = cardPoints.totalCalculatedPoint == 0, points = cardPoints.totalCalculatedPoint, card = UtilityScript.GetServerCardList(UtilityScript.SortInGroupOrder(allCards, _gameInstance.InGame.inGameManager.GetWildJoker().rank)), resultStatus = resultStatus, _id = PlayerDataManager.GetPlayerGameDetails().userId, tableId = _gameInstance.InGame.inGameManager.GetGameData().GetSocketTableId(), deviceId = _gameInstance.InGame.socketController.GetSocketID() });
            // Setting the flag before sending makes repeated calls return early until the reply
            // comes.
            ToggleCardSubmmisionBool(true);

            WebServices.instance.SendSocketAPIRequest(jsonstring, _gameInstance.InGame.inGameManager.GetGameData().roomData.gameMode, WebRequestKey.SubmitCards, resp =>
              {
                  // Any reply containing "ok", in any letter case, counts as success.
                  if (resp.ToLower().Contains("ok"))
                  {
                      _gameInstance.InGame.inGameManager.Flags().IsCardSubmited = true;
                      // A zero-point hand, or a submission with no correct-show countdown running,
                      // goes to results; otherwise this screen is only closed.
                      if (cardPoints.totalCalculatedPoint == 0 || !_isCorrectShowCountDownRunning)
                      {
                          _gameInstance.InGame.inGameUiManager.ShowScreen(InGameScreens.Result);
                      }
                      else
                      {
                          _gameInstance.InGame.inGameUiManager.DestroyScreen(InGameScreens.CardSubmission);
                      }
                  }
                  else
                  {
                      // On failure the flag clears so the player can submit again.
                      ToggleCardSubmmisionBool(false);
                  }
              });
        }

        /// <summary>
        /// The flag and the loading indicator always change together.
        /// </summary>
        public void ToggleCardSubmmisionBool(bool isOn)
        {
            _isSubmitingCards = isOn;
            _loadingButton.SetActive(isOn);
        }
    }
}
