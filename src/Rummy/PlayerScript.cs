/*
 * Runs one seat's hand at a rummy table. It spawns the local player's cards, keeps them grouped
 * and laid out, and turns picks, discards, shows and drops into socket requests. Most changes to
 * the hand end in AlignCardsGroupWise, which regroups the card list, recomputes points and
 * animates the layout. It also refreshes stripList through a callback and stores the grouping per
 * table, so OnCardAnimationEnded can restore it after a reconnect. Turn flow runs through
 * _currentPlayerActionToBeHappen, set by ChangePlayerAction and read by the drag, glow and
 * drop-button logic. ShowCountDown sets _isTimeAvailableToPlayTurn, which gates DiscardCard, and
 * when the timer hits zero it returns an unplayed picked card to the discard pile.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rummy
{
    public class PlayerScript : MonoBehaviour
    {
        /// <summary>
        /// Static handle set in Awake, so it points at whichever PlayerScript awoke most recently.
        /// </summary>
        public static PlayerScript instance;

        /// <summary>
        /// Holds the seat's user id, status flags and the live list of Card objects in the hand;
        /// most methods read and rewrite _playerData.cards directly.
        /// </summary>
        [SerializeField] private PlayerData _playerData;

        /// <summary>
        /// Strip objects from the last finished layout animation, one per displayed group.
        /// NumberOfCardGroups counts this list, so it lags behind group-id changes until
        /// AlignCardGroups reports back.
        /// </summary>
        private List<CardStripScript> stripList = new List<CardStripScript>(); //Irrespective of groups 
        private GameLayers _cardLayers;

        [SerializeField] private GameInstance _gameInstances;

        private PlayerUiManager _playerUIManager;
        /// <summary>
        /// Current turn phase. PickCard means the hand is waiting for a draw, Discard means a card
        /// must be thrown, and Null means no action is pending.
        /// </summary>
        [SerializeField] private PlayerAction _currentPlayerActionToBeHappen;

        /// <summary>
        /// Set only by ShowCountDown and cleared by ResetTurn; DiscardCard returns early while it
        /// is false.
        /// </summary>
        private bool _isTimeAvailableToPlayTurn;
        private Table_Cards _tableCards;

        /// <summary>
        /// Records that a show request went out; ShowCardForSubmission sets it and outside callers
        /// read or reset it through the two accessors below.
        /// </summary>
        [SerializeField] private bool isShowCardRequestSent;
        private AudioSource turnTimeEndAudioSource;

        private GameType _gameType;
        /// <summary>
        /// The card added by the most recent PickCard. ShowCountDown hands it to
        /// RemoveLastPickedCard when the local timer reaches zero.
        /// </summary>
        private Card _lastPickedCard;

        private int _totalCardsScore;

        /// <summary>
        /// Once StopSoundOnce sets this, ShowCountDown stops restarting the turn-end sound.
        /// ResetTurn, Init and PickCard (for a non-local current player) clear it.
        /// </summary>
        public bool isOnceStopped = false;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// For initializing
        /// </summary>
        /// <param name="playerUIManager"></param>
        /// <param name="playerData"></param>
        /// <param name="cardData"></param>
        /// <param name="gameInstances"></param>

        public void Init(PlayerUiManager playerUIManager, PlayerData playerData, List<CardData> cardData, GameInstance gameInstances)
        {
            List<List<Card>> cards = UtilityScript.GetAllGroups(_playerData.cards);
            _gameInstances = gameInstances;
            _playerUIManager = playerUIManager;
            // Game references must be in place before the UI and card calls below, which read
            // _gameInstances and _cardLayers.
            _cardLayers = gameInstances.InGame.inGameUiManager.GetAllGameLayers();
            // _playerData is replaced here, before SetData and SpawnAllCards, so the UI and
            // spawned cards use the incoming data.
            _playerData = playerData;
            _playerUIManager.ToggleUI(true);
            _playerUIManager.SetData(_playerData);
            // Only the local seat gets real card objects and a turn-end audio source; other seats
            // keep the audio source null, so ToggleTurnEndSound does nothing for them.
            if (IsMe())
            {
                SpawnAllCards(cardData);
                turnTimeEndAudioSource = Instantiate(PrefabsContainer.Prefabs.soundData.timeEnd, transform).GetComponent<AudioSource>();
            }
            // Passing true marks a new round, which lets UpdateUI hide out-of-game seats or clear
            // the local block background.
            UpdateUI(true);
            _tableCards = _gameInstances.InGame.inGameUiManager.GetTableCards();
            _gameType = _gameInstances.InGame.inGameManager.GetGameData().roomData.type;
            isOnceStopped = false;
        }

        /// <summary>
        /// The turn-end audio source was instantiated as a separate object in Init, so it is
        /// destroyed here together with this script.
        /// </summary>
        private void OnDestroy()
        {
            if (turnTimeEndAudioSource != null)
            {
                Destroy(turnTimeEndAudioSource.gameObject);
            }
        }

        /// <summary>
        /// Called after the deal animation. It picks the grouping for the hand, lays the cards out,
        /// then sets the drop button and enables dragging for this turn.
        /// </summary>
        public void OnCardAnimationEnded(bool isMyTurn)
        {
            // On reconnect the grouping saved by AlignCardsGroupWise for this table is reused if
            // it still fits the hand. Otherwise the hand falls back to the default grouping.
            if (_gameInstances.InGame.inGameManager.GetGameData().IsReconnecting)
            {
                List<CardGroupingData.CardGroup> cardGroupingData = GameManager.instance.GetCardGroupingData(_gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId());

                if (cardGroupingData != null && cardGroupingData.Count > 0)
                {
                    int firstGroupId = cardGroupingData[0].groupID;
                    // If every stored entry has the first entry's group id, the saved layout is a
                    // single group and the default grouping is used instead.
                    if (cardGroupingData.Where(x => x.groupID == firstGroupId).ToList().Count >= cardGroupingData.Count)
                    {
                        _playerData.cards = UtilityScript.MakeDefaultGroup(_playerData.cards);
                    }

                    else
                    {
                        // Counts hand cards whose cardIndex appears in the stored grouping. The
                        // loop stops once the count passes 8, because only the threshold matters.
                        // Example: if 10 of 13 cards match, the loop stops at 9, 9 ≥ 8, and the
                        // stored group ids are reapplied.
                        int matchingIDCount = 0;
                        for (int i = 0; i < _playerData.cards.Count; i++)
                        {
                            long cardID = _playerData.cards[i].GetCardData().GetServerCardObject().cardIndex;
                            if (cardGroupingData.Any(x => x.cardID == cardID))
                            {
                                matchingIDCount++;
                                if (matchingIDCount > 8)
                                {
                                    break;
                                }
                            }
                        }
                        if (matchingIDCount >= 8)
                        {
                            UtilityScript.AssignGroupIDs(_playerData.cards, cardGroupingData);
                        }
                        else
                        {
                            _playerData.cards = UtilityScript.MakeDefaultGroup(_playerData.cards);
                            Debug.LogError("ids not found hence making default groups");
                        }
                    }
                }
                else
                {
                    _playerData.cards = UtilityScript.MakeDefaultGroup(_playerData.cards);
                }
            }
            else
            {
                _playerData.cards = UtilityScript.MakeDefaultGroup(_playerData.cards);
            }
            // Passing true as the alignment flag; the grouping chosen above is what gets laid out.
            AlignCardsGroupWise(true);

            // On the local player's turn, the turn-start sound and vibration play and the drop
            // button is offered for the room's game type.
            if (isMyTurn)
            {
                SoundController.PlaySound(SoundType.TurnStart);
                SoundController.Vibrate();
                _gameInstances.InGame.inGameUiManager.GetInteractionButtons().ToggleDropButton(true, _gameType, this, _gameInstances.InGame.inGameManager.GetGameData().roomData);
            }
            else
            {
                _gameInstances.InGame.inGameUiManager.GetInteractionButtons().ToggleDropButton(false);
            }
            // Cards become draggable only after the deal animation has placed them.
            ToggleCardInteraction(true);
            ShowJokerCards();
        }

        /// <summary>
        /// Switches the turn phase. It also updates the drop button and the glow on the deck and
        /// discard pile to match.
        /// </summary>
        public void ChangePlayerAction(PlayerAction playerAction, int totalTurnCount = -1, CardData dropCardData = null)
        {
            // A hand of more than 13 cards (for example 14 right after a pick) can only move to
            // Discard, so any other requested phase is overridden.
            if (GetPlayerData() != null && GetPlayerData().cards != null && GetPlayerData().cards.Count > 13 && playerAction != PlayerAction.Discard)
            {
                playerAction = PlayerAction.Discard;

                // After a reconnect the discard pile shows its previous card again, and the flag
                // is cleared so this happens only once.
                if (_gameInstances.InGame.inGameManager.Flags().IsJustReconnected)
                {
                    _tableCards.discards.SetCard(_tableCards.discards.GetOldCard());
                    _gameInstances.InGame.inGameManager.Flags().IsJustReconnected = false;
                }
            }

            // The drop button is enabled only when it is the local player's pick phase and the
            // deal animation has finished. In every other case it is turned off.
            if (IsMe() && playerAction == PlayerAction.PickCard && _gameInstances.InGame.inGameManager.Flags().IsCardDistributionAnimationEnded)
            {
                SoundController.PlaySound(SoundType.TurnStart);
                SoundController.Vibrate();
                _gameInstances.InGame.inGameUiManager.GetInteractionButtons().ToggleDropButton(true, _gameType, this, _gameInstances.InGame.inGameManager.GetGameData().roomData);

            }
            else
            {
                _gameInstances.InGame.inGameUiManager.GetInteractionButtons().ToggleDropButton(false);
            }
            _currentPlayerActionToBeHappen = playerAction;
            Table_Cards tableCard = _gameInstances.InGame.inGameUiManager.GetTableCards();
            // Both draw sources glow only while the local player must pick. The turn count and
            // dropped card are passed so the discard pile can decide its own glow.
            if (playerAction == PlayerAction.PickCard && IsMe())
            {
                tableCard.discards.ToggleGlow(true, totalTurnCount, dropCardData);
                tableCard.deck.ToggleGlow(true);
            }
            else
            {
                tableCard.discards.ToggleGlow(false);
                tableCard.deck.ToggleGlow(false);
            }
        }

        public PlayerAction GetPlayerAction()
        {
            return _currentPlayerActionToBeHappen;
        }

        /// <summary>
        /// Returns the first selected card in hand order, or null when nothing is selected.
        /// </summary>
        public Card GetSelectedCard()
        {
            for (int i = 0; i < _playerData.cards.Count; i++)
            {
                if (_playerData.cards[i].IsSelected())
                {
                    return _playerData.cards[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Enforces the six-group limit for MakeGroupOfSelectedCard. With fewer than six strips a
        /// new group is always allowed. With six, it is allowed only if the selected cards make up
        /// whole groups, because emptying those groups makes room for the new one.
        /// </summary>
        private bool CanMakeGroupOfSelectedCards()
        {
            if (GetPlayerData() == null || GetPlayerData().cards == null)
            {
                return true;
            }
            if (NumberOfCardGroups() < 6)
            {
                return true;
            }
            // Splits the hand into selected and unselected copies. The index steps back after each
            // RemoveAt so the element shifted into slot i is not skipped.
            List<Card> preArany = new List<Card>(_playerData.cards);
            List<Card> selectedArray = new List<Card>();
            for (int i = 0; i < preArany.Count; i++)
            {
                if (preArany[i].IsSelected())
                {
                    selectedArray.Add(preArany[i]);
                    preArany.RemoveAt(i);
                    i--;
                }

            }

            // A selected card that shares a group with an unselected card leaves that group alive.
            // Example: groups 0–5, with all of group 2 selected plus one card of group 4; group 4
            // still has an unselected card, so the result is false.
            for (int j = 0; j < selectedArray.Count; j++)
            {
                for (int k = 0; k < preArany.Count; k++)
                {
                    if (selectedArray[j].GetGroupId() == preArany[k].GetGroupId())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Make a single group of selected cards
        /// </summary>
        public void MakeGroupOfSelectedCard()
        {
            // When the limit would be exceeded, the selection is cleared and a message is shown,
            // and the groups stay unchanged.
            if (!CanMakeGroupOfSelectedCards())
            {
                for (int i = 0; i < _playerData.cards.Count; i++)
                {
                    if (_playerData.cards[i].IsSelected())
                    {
                        _playerData.cards[i].ToggleCardSelection(false);
                    }
                }
                _gameInstances.InGame.inGameUiManager.ShowMessage(MessageParameters.SingleButton("Sorry, you cannot have more than 6 groups", null));
                return;
            }
            // Selected cards take group id 0 and every other card shifts up by one. The new group
            // therefore sorts first, and the existing groups keep their relative order.
            for (int i = 0; i < _playerData.cards.Count; i++)
            {
                if (_playerData.cards[i].IsSelected())
                {
                    _playerData.cards[i].SetGroupId(0);
                    _playerData.cards[i].ToggleCardSelection(false);
                }
                else
                {
                    _playerData.cards[i].SetGroupId(_playerData.cards[i].GetGroupId() + 1);
                }
            }
            AlignCardsGroupWise();
        }

        /// <summary>
        /// Shwo card submission to table
        /// </summary>
        /// <param name="card"></param>

        public void ShowCardForSubmission(Card card = null)
        {
            if (card == null)
            {
                card = GetSelectedCard();
            }
            if (card != null)
            {
                Table_Cards tableCard = _gameInstances.InGame.inGameUiManager.GetTableCards();
                ServerCardObject disCardServerObject = card.GetCardData().GetServerCardObject().Clone();
                // The card leaves the hand before the points are computed, so the score and card
                // list sent reflect the hand without it.
                _playerData.cards.Remove(card);
                card.Scale(tableCard.show.transform.localScale, 0.3f, DG.Tweening.Ease.OutBack);
                // When the move tween finishes, the show slot receives a copy of the card data,
                // the card object is destroyed and the hand is realigned.
                card.Move(tableCard.show.transform.position, 0.3f, () =>
                {
                    tableCard.show.SetCard(card.GetCardData().Clone());
                    Destroy(card.gameObject);
                    AlignCardsGroupWise();
                }, DG.Tweening.Ease.OutBack);
                // Showing ends the turn's actions, so the phase goes to Null, which also clears
                // the draw glows and drop button.
                ChangePlayerAction(PlayerAction.Null);

                List<List<Card>> checkCards = UtilityScript.GetAllGroups(GetPlayerData().cards);
                CardPoint cardPoint = CardsPointCalculator.CalculateCardPoint(checkCards,
                _gameInstances.InGame.inGameManager.GetWildJoker().rank);
                ResultStatus resultStatus = new ResultStatus();
                resultStatus.groups = UtilityScript.GetGroupCount(checkCards);
                resultStatus.result = "";

                ServerCardObject showCard = null;
                if (card != null)
                {
                    showCard = card.GetCardData().GetServerCardObject();
                }

                // isPureShow is true only when the remaining hand scores 0 points. The card list
                // is sent sorted in group order with the wild joker rank.
                string deliverData = JsonUtility.ParseIntoString(new
                {
                    isPureShow = (cardPoint.totalCalculatedPoint == 0),
                    score = cardPoint.totalCalculatedPoint,
                    allCards = UtilityScript.GetServerCardList(UtilityScript.SortInGroupOrder(GetPlayerData().cards, _gameInstances.InGame.inGameManager.GetWildJoker().rank)),
                    resultStatus = resultStatus,
                    userId = PlayerDataManager.GetPlayerGameDetails().userId,
                    tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId(),
                    showCard = showCard,
                    socketId = _gameInstances.InGame.socketController.GetSocketID()
                });

                SendShowCardRequest(deliverData, 0);
                ToggleShowCardRequestBool(true);
            }
            CheckCanActivateAddHereButton();
        }

        /// <summary>
        /// A response counts as success if it contains "ok" in any letter case. Otherwise the same
        /// payload is resent with a higher counter. Starting from 0, attempts run at 0 and 1, and
        /// at 2 an error is logged, so there are at most two sends.
        /// </summary>
        private void SendShowCardRequest(string requestData, int retryCount)
        {
            if (retryCount < 2)
            {
                WebServices.instance.SendSocketAPIRequest(requestData, _gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode, WebRequestKey.ShowCards, (resp) =>
                {
                    if (!resp.ToLower().Contains("ok"))
                    {
                        SendShowCardRequest(requestData, ++retryCount);
                    }
                });
            }
            else
            {
                Debug.LogError("Card submission failed api call failed ");
            }
        }

        public void ToggleShowCardRequestBool(bool isShow)
        {
            isShowCardRequestSent = isShow;
        }

        public bool IsRequestSentForCardSubmission()
        {
            return isShowCardRequestSent;
        }

        /// <summary>
        /// Throws a card to the discard pile and reports the resulting hand. It does nothing once
        /// turn time has run out or when no card is given or selected.
        /// </summary>
        public void DiscardCard(Card card = null)
        {
            if (!IsTimeAvailableToPlayTurn())
            {
                return;
            }

            if (card == null)
            {
                card = GetSelectedCard();
            }
            if (card != null)
            {
                SoundController.PlaySound(SoundType.CardDiscard);
                // When the table is visible, the discard sound is played a second time.
                if (_gameInstances.InGame.inGameManager.GetGameData() != null && _gameInstances.InGame.inGameManager.GetGameData().isTableVisible)
                {
                    SoundController.PlaySound(SoundType.CardDiscard);
                }

                Table_Cards tableCard = _gameInstances.InGame.inGameUiManager.GetTableCards();
                ServerCardObject disCardServerObject = card.GetCardData().GetServerCardObject().Clone();
                // The card is removed before the points are computed, so the payload describes the
                // hand that is left after the discard.
                _playerData.cards.Remove(card);
                card.Scale(tableCard.discards.transform.localScale, 0.3f, DG.Tweening.Ease.OutBack);
                card.Move(tableCard.discards.transform.position, 0.5f, () =>
                {
                    tableCard.discards.SetCard(card.GetCardData().Clone());
                    Destroy(card.gameObject);
                    // Alignment runs through AutoSortCards, which waits until the end of the frame
                    // before aligning.
                    AutoSortCards();
                }, DG.Tweening.Ease.OutBack);
                ChangePlayerAction(PlayerAction.Null);

                List<List<Card>> checkCards = UtilityScript.GetAllGroups(GetPlayerData().cards);
                CardPoint cardPoint = CardsPointCalculator.CalculateCardPoint(checkCards,
                _gameInstances.InGame.inGameManager.GetWildJoker().rank);
                ResultStatus resultStatus = new ResultStatus();
                resultStatus.groups = UtilityScript.GetGroupCount(checkCards);
                resultStatus.result = "";

                string deliverData = JsonUtility.ParseIntoString(new
                {
                    userId = PlayerDataManager.GetPlayerGameDetails().userId,
                    tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId(),
                    dropCard = disCardServerObject,
                    totalCardPoint = cardPoint.totalCalculatedPoint + "",
                    allCards = UtilityScript.GetServerCardList(UtilityScript.SortInGroupOrder(GetPlayerData().cards, _gameInstances.InGame.inGameManager.GetWildJoker().rank)),
                    resultStatus = resultStatus,
                    isPureShow = (cardPoint.totalCalculatedPoint == 0),
                    socketId = _gameInstances.InGame.socketController.GetSocketID()
                });

                SendDiscardRequest(deliverData, 0);
                CheckCanActivateAddHereButton();
            }
        }

        /// <summary>
        /// Same retry rule as SendShowCardRequest: at most two sends, with "ok" matched in any
        /// letter case.
        /// </summary>
        private void SendDiscardRequest(string requestData, int retryCount)
        {
            if (retryCount < 2)
            {
                WebServices.instance.SendSocketAPIRequest(requestData, _gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode, WebRequestKey.Discard, (resp) =>
                {
                    if (!resp.ToLower().Contains("ok"))
                    {
                        SendDiscardRequest(requestData, ++retryCount);
                    }
                });
            }
            else
            {
                Debug.LogError("Card submission failed api call failed ");
            }
        }

        private void MoveCardsIntoSingleCard(List<int> groupIdChanged)
        {
        }

        public bool IsTimeAvailableToPlayTurn()
        {
            return _isTimeAvailableToPlayTurn;
        }

        /// <summary>
        /// Picks the card and adds it to the existing remaining cards
        /// </summary>
        /// <param name="cardData"></param>
        /// <param name="initalTransform"></param>

        public void PickCard(CardData cardData, Transform initalTransform, TableCardType tableCardType)
        {
            // If the current player is the local one, the turn-end sound is stopped and kept off
            // for the rest of the timer; otherwise the stop flag is reset.
            if (_gameInstances.InGame.inGameManager.GetCurrentPlayer().IsMe())
            {
                StopSoundOnce(false);
            }
            else
            {
                isOnceStopped = false;
            }
            SoundController.PlaySound(SoundType.CardMove);
            if (_gameInstances.InGame.inGameManager.GetGameData() != null && _gameInstances.InGame.inGameManager.GetGameData().isTableVisible)
            {
                SoundController.PlaySound(SoundType.CardMove);
            }

            Card pickedCard = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.card, _gameInstances.InGame.inGameUiManager.GetAllGameLayers().allCardsParent).GetComponent<Card>();
            // The card is remembered so that ShowCountDown can return it to the discard pile if
            // the timer runs out before a discard.
            _lastPickedCard = pickedCard;
            pickedCard.Init(cardData, this, _gameInstances.InGame.inGameManager.GetWildJoker().rank, true);
            pickedCard.transform.position = initalTransform.position;
            pickedCard.transform.localScale = initalTransform.localScale;
            Transform lastCardTransform = GetLastCardTransform();
            // The card shrinks or grows to the scale of the rightmost card in the hand.
            pickedCard.Scale(lastCardTransform.localScale, 0.3f, DG.Tweening.Ease.OutBack);
            // The new card goes into a new group after the highest one, but group ids stop at 5.
            // Example: with a highest id of 3 it becomes group 4, and with a highest id of 5 it
            // joins group 5.
            int groupId = GetMaxGroupId();
            if (groupId < 5)
            {
                groupId++;
            }
            pickedCard.SetGroupId(groupId);
            _playerData.cards.Add(pickedCard);
            pickedCard.ToggleDragging(true);
            AlignCardsGroupWise();
            // Having drawn, the player must now discard. Because the hand holds 14 cards,
            // ChangePlayerAction would force this phase anyway.
            ChangePlayerAction(PlayerAction.Discard);
            // The server distinguishes the source: "nextcard" for the deck and "openCard" for the
            // discard pile.
            string tableCardTypeStr = (tableCardType == TableCardType.Deck) ? "nextcard" : "openCard";

            CardPoint cardPoint = CardsPointCalculator.CalculateCardPoint(UtilityScript.GetAllGroups(_playerData.cards),
            _gameInstances.InGame.inGameManager.GetWildJoker().rank);

            ResultStatus resultStatus = new ResultStatus();
            resultStatus.groups = UtilityScript.GetGroupCount(UtilityScript.GetAllGroups(GetPlayerData().cards));
            resultStatus.result = "";
            string deliverData = JsonUtility.ParseIntoString(new
            {
                typeOfCard = tableCardTypeStr,
                pickCard = cardData.GetServerCardObject(),
                userId = PlayerDataManager.GetPlayerGameDetails().userId,
                tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId(),
                totalCardPoint = cardPoint.totalCalculatedPoint,
                allCards = UtilityScript.GetServerCardList(UtilityScript.SortInGroupOrder(GetPlayerData().cards, _gameInstances.InGame.inGameManager.GetWildJoker().rank)),
                resultStatus = resultStatus,
                isPureShow = (cardPoint.totalCalculatedPoint == 0),
                socketId = _gameInstances.InGame.socketController.GetSocketID()
            });

            SendPickCardRequest(deliverData, 0);
        }

        /// <summary>
        /// Same retry rule as the other socket sends: two attempts at most, then an error is
        /// logged.
        /// </summary>
        private void SendPickCardRequest(string requestData, int retryCount)
        {
            if (retryCount < 2)
            {
                WebServices.instance.SendSocketAPIRequest(requestData, _gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode, WebRequestKey.PickCard, (resp) =>
                {
                    if (!resp.ToLower().Contains("ok"))
                    {
                        SendPickCardRequest(requestData, ++retryCount);
                    }
                });
            }
            else
            {
                Debug.LogError("Card submission failed api call failed ");
            }
        }

        public void DeselectAllCards()
        {
            if (_playerData != null && _playerData.cards != null)
            {
                for (int i = 0; i < _playerData.cards.Count; i++)
                {
                    if (_playerData.cards[i].IsSelected())
                    {
                        _playerData.cards[i].ToggleCardSelection(false);
                    }
                }
            }
        }

        /// <summary>
        /// Get the transform of the right most card
        /// </summary>
        /// <returns></returns>

        public Transform GetLastCardTransform()
        {
            Card lastCard = _playerData.cards[0];
            for (int i = 0; i < _playerData.cards.Count; i++)
            {
                if (_playerData.cards[i].transform.position.x > lastCard.transform.position.x)
                {
                    lastCard = _playerData.cards[i];
                }
            }
            return lastCard.transform;
        }

        /// <summary>
        /// Returns -1 for an empty hand, so callers adding one get group 0.
        /// </summary>
        private int GetMaxGroupId()
        {
            int maxGroup = -1;
            for (int i = 0; i < _playerData.cards.Count; i++)
            {
                if (_playerData.cards[i].GetGroupId() > maxGroup)
                {
                    maxGroup = _playerData.cards[i].GetGroupId();
                }
            }
            return maxGroup;
        }

        /// <summary>
        /// Counts displayed strips, not distinct group ids in the card list.
        /// </summary>
        public int NumberOfCardGroups()
        {
            return stripList.Count;
        }

        /// <summary>
        /// For the local player, counts selected cards and updates the action buttons.
        /// LAST_SELCTED_CARD keeps its value while that card stays selected; otherwise it becomes
        /// the first selected card in hand order.
        /// </summary>
        public void CheckSelectedCards()
        {
            if (IsMe())
            {
                int selectedCardCount = 0;
                for (int i = 0; i < _playerData.cards.Count; i++)
                {
                    if (_playerData.cards[i].IsSelected())
                    {
                        if (Card.LAST_SELCTED_CARD == null || !Card.LAST_SELCTED_CARD.IsSelected())
                        {
                            Card.LAST_SELCTED_CARD = _playerData.cards[i];
                        }
                        selectedCardCount++;
                    }
                }
                _gameInstances.InGame.inGameUiManager.ActivateButtonsAccordingToCardSelection(selectedCardCount, _currentPlayerActionToBeHappen, Card.LAST_SELCTED_CARD);
                CheckCanActivateAddHereButton();
            }
        }

        /// <summary>
        /// When cards are selected, each strip whose group contains none of them shows an "add
        /// here" button, and strips holding a selected card hide it. With no selection every button
        /// is hidden.
        /// </summary>
        private void CheckCanActivateAddHereButton()
        {
            List<Card> totalSelectedCards = GetPlayerData().cards.Where(o => o.IsSelected()).ToList();
            if (totalSelectedCards.Count > 0)
            {
                for (int i = 0; i < stripList.Count; i++)
                {
                    List<Card> cardStripCards = totalSelectedCards.Where(o => o.GetGroupId() == stripList[i].GetGroupId()).ToList();
                    if (cardStripCards.Count > 0)
                    {
                        stripList[i].ToggleAddHereButton(false);
                    }
                    else
                    {
                        stripList[i].ToggleAddHereButton(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < stripList.Count; i++)
                {
                    stripList[i].ToggleAddHereButton(false);
                }
            }
        }

        /// <summary>
        /// Moves every selected card into the given group, clears the selection and hides the "add
        /// here" buttons before realigning.
        /// </summary>
        public void AddSelectedCardsInGroup(int groupId)
        {
            List<Card> totalSelectedCards = GetPlayerData().cards.Where(o => o.IsSelected()).ToList();
            for (int i = 0; i < totalSelectedCards.Count; i++)
            {
                totalSelectedCards[i].SetGroupId(groupId);
                totalSelectedCards[i].ToggleCardSelection(false);
            }
            for (int i = 0; i < stripList.Count; i++)
            {
                stripList[i].ToggleAddHereButton(false);
            }
            Debug.Log("Adding Selected cards in grp...");
            AlignCardsGroupWise();
        }

        public void UpdateWildJokerCard(Rank rank, bool isGameInitialized)
        {
            if (_playerData != null && _playerData.cards != null)
            {
                for (int i = 0; i < _playerData.cards.Count; i++)
                {
                    // Each card redraws its wild-joker state for the new rank.
                    _playerData.cards[i].UpdateWildJoker(rank, isGameInitialized);
                }
            }
        }

        /// <summary>
        /// Clears turn state: the sound flag, the sound, the seat UI timer and the phase. It also
        /// makes turn time unavailable and zeroes the shared countdown, using 48 as its maximum.
        /// </summary>
        public void ResetTurn()
        {
            isOnceStopped = false;
            ToggleTurnEndSound(false);
            GetUiManager().ResetTurn();
            ChangePlayerAction(PlayerAction.Null);
            _isTimeAvailableToPlayTurn = false;
            _gameInstances.InGame.inGameManager.GetGameData().countDown.SetCountDown(0, 48);
        }

        public PlayerUiManager GetUiManager()
        {
            return _playerUIManager;
        }

        /// <summary>
        /// Three seconds are taken off both the remaining and the maximum time before display, and
        /// values under 3 are clamped to 0. Example: countDown 20 and max 30 become 17 and 27, and
        /// countDown 2 becomes 0.
        /// </summary>
        public void ShowCountDown(int countDown, int maxCountDown)
        {
            maxCountDown -= 3;
            if (countDown >= 3)
            {
                countDown -= 3;
            }
            else
            {
                countDown = 0;
            }

            // The turn-end sound runs for the local player while fewer than 15 displayed seconds
            // remain, unless StopSoundOnce silenced it for this turn.
            if (IsMe() && countDown < 15)
            {
                if (!isOnceStopped)
                {
                    ToggleTurnEndSound(true);
                }
            }
            else
            {
                ToggleTurnEndSound(false);
            }
            // Turn time counts as available while displayed time is left, or while more than 3
            // units of bonus time remain.
            if (countDown > 0)
            {
                _isTimeAvailableToPlayTurn = true;
            }
            else
            if (GetPlayerData().BonusTime > 3)
            {
                _isTimeAvailableToPlayTurn = true;
            }
            else
            {
                _isTimeAvailableToPlayTurn = false;
            }
            if (IsMe())
            {
                _gameInstances.InGame.inGameManager.GetGameData().countDown.SetCountDown(countDown, maxCountDown);
                // When the local timer reaches zero while a drawn card is still in the hand, that
                // card is sent back to the discard pile.
                if (countDown == 0 && _lastPickedCard != null)
                {
                    RemoveLastPickedCard();
                }
            }
            _playerUIManager.SetCountDown(countDown, maxCountDown);
        }

        /// <summary>
        /// Undoes a pick at timeout. It only acts when the hand holds more than 13 cards, which
        /// rules out a pick that was already discarded.
        /// </summary>
        private void RemoveLastPickedCard()
        {
            if (_lastPickedCard == null || GetPlayerData() == null || GetPlayerData().cards == null || GetPlayerData().cards.Count <= 13)
            {
                Debug.LogError("Null Reference");
                return;
            }

            SoundController.PlaySound(SoundType.CardMove);
            if (_gameInstances.InGame.inGameManager.GetGameData() != null && _gameInstances.InGame.inGameManager.GetGameData().isTableVisible)
            {
                SoundController.PlaySound(SoundType.CardMove);
            }

            Table_Cards tableCard = _gameInstances.InGame.inGameUiManager.GetTableCards();
            // The card leaves the hand immediately, and the tween callback later places its data
            // on the discard pile and destroys the object.
            this._playerData.cards.Remove(_lastPickedCard);
            _lastPickedCard.Scale(tableCard.discards.transform.localScale, 0.3f, DG.Tweening.Ease.OutBack);
            _lastPickedCard.Move(tableCard.discards.transform.position, 0.3f, () =>
            {
                tableCard.discards.SetCard(_lastPickedCard.GetCardData().Clone());
                Destroy(_lastPickedCard.gameObject);
            }, DG.Tweening.Ease.OutBack);
            AlignCardsGroupWise();
            ChangePlayerAction(PlayerAction.Null);
        }

        /// <summary>
        /// Toggles the dragging feature of all the cards
        /// </summary>
        /// <param name="isShow"></param>
        public void ToggleCardInteraction(bool isShow)
        {
            if (_playerData != null && _playerData.cards != null)
            {
                for (int i = 0; i < _playerData.cards.Count; i++)
                {
                    _playerData.cards[i].ToggleDragging(isShow);
                }
            }
        }

        public void ShowJokerCards()
        {
            if (_playerData != null && _playerData.cards != null)
            {
                for (int i = 0; i < _playerData.cards.Count; i++)
                {
                    _playerData.cards[i].ShowJokerCards(CardProperties.GetCardProperties);
                }
            }
        }

        /// <summary>
        /// Spawns all cards for the player
        /// </summary>
        /// <param name="cards"></param>
        public void SpawnAllCards(List<CardData> cards)
        {
            GameObject prefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.card;
            Transform parent = _gameInstances.InGame.inGameUiManager.GetAllGameLayers().allCardsParent;
            // Replaces the previous card list without destroying the old card objects.
            _playerData.cards = new List<Card>();
            Rank wiledColor = _gameInstances.InGame.inGameManager.GetWildJoker().rank;

            Transform showLocation = _gameInstances.InGame.inGameUiManager.GetTableCards().show.gameObject.transform;
            for (int i = 0; i < cards.Count; i++)
            {
                Card card = Instantiate(prefab, parent).GetComponent<Card>();
                card.Init(cards[i], this, wiledColor, false);
                _playerData.cards.Add(card);
                card.transform.position = showLocation.position;

            }
        }

        /// <summary>
        /// Realigns at the end of the current frame instead of right away.
        /// </summary>
        public void AutoSortCards()
        {
            StartCoroutine(waitForAlignCard());
        }

        IEnumerator waitForAlignCard()
        {
            yield return new WaitForEndOfFrame();
            AlignCardsGroupWise();
        }

        /// <summary>
        /// Central layout step. It deselects all cards, reorders the card list group by group,
        /// recomputes points and updates the score text, starts the layout animation, and saves the
        /// grouping for this table.
        /// </summary>
        public void AlignCardsGroupWise(bool m_isChangeGroupOrder=false)
        {
            DeselectAllCards();

            List<List<Card>> allGroups = UtilityScript.GetAllGroups(_playerData.cards);
            // The merged list puts cards in group order, which later index-based code such as
            // OnCardDraggingEnded relies on.
            GetPlayerData().cards = UtilityScript.MergeGroup(allGroups);

            CardPoint cardPoint = CardsPointCalculator.CalculateCardPoint(allGroups, _gameInstances.InGame.inGameManager.GetWildJoker().rank);
            _gameInstances.InGame.inGameUiManager.SetPointText(cardPoint.totalCalculatedPoint + "");
            _totalCardsScore = cardPoint.totalCalculatedPoint;
            // Point games show the hand score as "Score"; Deal and Pool games show it as "Total
            // Score".
            if (_gameInstances.InGame.inGameManager.GetGameData().roomData.type == GameType.Point)
            {
                GetUiManager().ShowScore(_totalCardsScore + "", "Score : ");
            }

            if (_gameInstances.InGame.inGameManager.GetGameData().roomData.type == GameType.Deal ||
                _gameInstances.InGame.inGameManager.GetGameData().roomData.type == GameType.Pool)
            {
                GetUiManager().ShowTotalScore(_totalCardsScore + "", "Total Score : ");
            }

            CardAlignmentParameters cardAlignmentParameters = new CardAlignmentParameters();
            cardAlignmentParameters.cards = allGroups;
            cardAlignmentParameters.container = _cardLayers.allCardsParent;
            cardAlignmentParameters.numberOfCards = _playerData.cards.Count;
            cardAlignmentParameters.canvas = _gameInstances.InGame.inGameUiManager.GetCanvas();
            cardAlignmentParameters.stripLayer = _gameInstances.InGame.inGameUiManager.GetAllGameLayers().stripsLayer;
            // stripList is replaced only when the animation reports its strips, so group counts
            // read before then still reflect the old layout.
            cardAlignmentParameters.OnAnimationEnded = (strips) =>
            {
                stripList = strips;
            };

            cardAlignmentParameters.isDirectChangePos = false;
            cardAlignmentParameters.isCreateStrip = true;
            // The current strips are passed in so the animation controller can reuse or replace
            // them.
            cardAlignmentParameters.stripsList = stripList;
            cardAlignmentParameters.stripPrefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.cardGroupStrip;
            cardAlignmentParameters.cardPoint = cardPoint;
            cardAlignmentParameters.gameInstances = _gameInstances;
            CardAnimationController.instance.AlignCardGroups(cardAlignmentParameters);

            // Saved per socket table id so that OnCardAnimationEnded can restore the same groups
            // after a reconnect.
            GameManager.instance.StoreCardGroupingData(GetPlayerData().cards, _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId());
        }

        public GameInstance GetGameInstance()
        {
            return _gameInstances;
        }

        public PlayerData GetPlayerData()
        {
            return _playerData;
        }

        /// <summary>
        /// True only when this seat's user id equals the signed-in player's user id; a seat without
        /// data is never the local one.
        /// </summary>
        public bool IsMe()
        {
            if (_playerData != null && _playerData.userId == PlayerDataManager.GetPlayerGameDetails().userId)
            {
                return true;
            }
            return false;
        }

        public void OnCardDraggingStarted(Card cardObject)
        {
            // The dragged card is moved under the top layer so it renders above the rest of the
            // hand.
            cardObject.transform.parent = _cardLayers.topLayerCardParent;
        }

        /// <summary>
        /// In the local player's discard phase, dropping a card over the discard pile discards it.
        /// Dropping it over the show slot asks for confirmation first. Returns true when one of
        /// these handled the drop.
        /// </summary>
        private bool CheckIfDragToTableCards(Card cardObject)
        {
            if (IsMe() && GetPlayerAction() == PlayerAction.Discard)
            {
                Table_Cards tableCards = _gameInstances.InGame.inGameUiManager.GetTableCards();
                if (UtilityScript.IsOverlapping(cardObject.GetRectTransform(), tableCards.discards.GetRectTransform()))
                {
                    DiscardCard(cardObject);
                    _gameInstances.InGame.inGameUiManager.GetInteractionButtons().HideAllButtons();
                    return true;
                }
                else
                if (UtilityScript.IsOverlapping(cardObject.GetRectTransform(), tableCards.show.GetRectTransform()))
                {
                    // Yes submits the card as a show, and No does nothing. Meanwhile the hand is
                    // realigned so the card goes back into place while the dialog is open.
                    _gameInstances.InGame.inGameUiManager.ShowMessage(new MessageParameters("Are you sure you want to show?",
                    () =>
                    {
                        ShowCardForSubmission(cardObject);
                    }, () =>
                    {

                    }, "Yes", "No", false));
                    _gameInstances.InGame.inGameUiManager.GetInteractionButtons().HideAllButtons();
                    AlignCardsGroupWise();
                    return true;
                }
            }
            return false;
        }

        public void OnCardDraggingEnded(Card cardObject, Vector3 initialPos)
        {
            // The card goes back under the normal card parent before any placement is decided.
            cardObject.transform.parent = _cardLayers.allCardsParent;
            if (CheckIfDragToTableCards(cardObject))
            {
                return;
            }

            // The drop distance from the card's starting point is the baseline. A card joins a
            // neighbour only if it lands closer to that card than to where it started, so a short
            // drag leaves it in its group.
            float minDist = Vector2.Distance(cardObject.transform.position, initialPos);
            Card closestCard = null;
            int cardInded = 0;
            for (int i = 0; i < _playerData.cards.Count; i++)
            {
                if (_playerData.cards[i] != cardObject)
                {
                    float dist = Vector2.Distance(cardObject.transform.position, _playerData.cards[i].transform.position);
                    if (dist < minDist)
                    {
                        closestCard = _playerData.cards[i];
                        minDist = dist;
                        cardInded = i;
                    }
                }
            }

            if (closestCard != null)
            {
                // The dragged card takes the neighbour's group and is reinserted at the
                // neighbour's old index. Example: dragged from index 2 to a card at 5, removal
                // shifts the target to 4, so inserting at 5 puts the card after it; dragging from
                // after the target puts it before.
                cardObject.SetGroupId(closestCard.GetGroupId());
                _playerData.cards.Remove(cardObject);
                _playerData.cards.Insert(cardInded, cardObject);
            }
            AlignCardsGroupWise();
        }

        /// <summary>
        /// Asks for the neighbouring group on the given side. On the left it must be lower and not
        /// negative; on the right it must be higher and below 1000.
        /// </summary>
        public bool IsGroupAvailableAt(bool isLeftSide, int groupId)
        {
            int nearesrGroupId = UtilityScript.GetGroupIdAt(_playerData.cards, groupId, isLeftSide);

            if (isLeftSide)
            {
                return (nearesrGroupId < groupId) && (nearesrGroupId >= 0);
            }
            else
            {
                return (nearesrGroupId > groupId) && (nearesrGroupId < 1000);
            }
        }

        /// <summary>
        /// Swaps a group with its neighbour on the requested side, passing both strips when they
        /// exist. A neighbour on the wrong side leaves the order unchanged, but the hand is still
        /// realigned.
        /// </summary>
        public void ChangeGroupOrder(int groupId, bool isLeftSide)
        {
            int nearestGroupId = UtilityScript.GetGroupIdAt(_playerData.cards, groupId, isLeftSide);
            List<CardStripScript> groupStripList = Enumerable.ToList(Enumerable.Where(stripList, o => o.GetGroupId() == groupId));
            CardStripScript stripGroupCards = null;
            CardStripScript stripNearestGroupCards = null;
            if (groupStripList != null && groupStripList.Count > 0)
            {
                stripGroupCards = groupStripList[0];
                groupStripList = Enumerable.ToList(Enumerable.Where(stripList, o => o.GetGroupId() == nearestGroupId));
                if (groupStripList != null && groupStripList.Count > 0)
                {
                    stripNearestGroupCards = groupStripList[0];
                }
            }
            if (isLeftSide && nearestGroupId < groupId)
            {
                UtilityScript.SwapGroupOrder(_playerData.cards, groupId, nearestGroupId, stripGroupCards, stripNearestGroupCards);
            }
            else if (!isLeftSide && nearestGroupId > groupId)
            {
                UtilityScript.SwapGroupOrder(_playerData.cards, groupId, nearestGroupId, stripGroupCards, stripNearestGroupCards);
            }
            AlignCardsGroupWise();
        }

        /// <summary>
        /// Reconciles the hand with the server's card list. Cards the server does not list are
        /// destroyed, and cards it lists that are absent are created.
        /// </summary>
        public void ValidateUserCards(JsonData data)
        {
            if (_playerData == null || _playerData.cards == null)
            {
                return;
            }

            CardComparisonResult cardComparisonResult = UtilityScript.CompareCards(GetPlayerData().cards, ServerCardObject.ParseServerObjectList(data));


            for (int i = 0; i < cardComparisonResult.additionalCards.Count; i++)
            {
                _playerData.cards.Remove(cardComparisonResult.additionalCards[i]);
                Destroy(cardComparisonResult.additionalCards[i].gameObject);
            }

            GameObject prefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.card;
            GameLayers parent = _gameInstances.InGame.inGameUiManager.GetAllGameLayers();
            Rank wiledCard = _gameInstances.InGame.inGameManager.GetWildJoker().rank;
            for (int i = 0; i < cardComparisonResult.missingCards.Count; i++)
            {
                Card card = Instantiate(prefab, parent.allCardsParent).GetComponent<Card>();
                card.ToggleDragging(true);
                card.Init(new CardData(cardComparisonResult.missingCards[i]), this, wiledCard, true);
                // Added cards go into the highest existing group.
                card.SetGroupId(GetMaxGroupId());
                _playerData.cards.Add(card);
            }
            // Realignment is skipped when the comparison found every card valid.
            if (cardComparisonResult.isAllCardValid)
            {
                return;
            }
            AlignCardsGroupWise();
        }

        /// <summary>
        /// Starts or stops the turn-end sound without restarting audio that is already playing.
        /// Does nothing when no audio source exists, which is the case for non-local seats.
        /// </summary>
        public void ToggleTurnEndSound(bool isShow)
        {
            if (turnTimeEndAudioSource != null)
            {
                if (isShow)
                {
                    if (!turnTimeEndAudioSource.isPlaying)
                    {
                        turnTimeEndAudioSource.Play();
                    }
                }
                else
                {
                    if (turnTimeEndAudioSource.isPlaying)
                    {
                        turnTimeEndAudioSource.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the sound as stopped for this turn so ShowCountDown will not restart it, and
        /// applies the given play state right away.
        /// </summary>
        public void StopSoundOnce(bool isPlay)
        {
            isOnceStopped = true;
            ToggleTurnEndSound(isPlay);
        }

        /// <summary>
        /// Resets the turn, then destroys all strips and card objects and empties both lists.
        /// </summary>
        public void DestroyAssets()
        {
            ResetTurn();
            for (int i = 0; i < stripList.Count; i++)
            {
                Destroy(stripList[i].gameObject);
            }
            stripList.Clear();
            for (int i = 0; i < _playerData.cards.Count; i++)
            {
                Destroy(_playerData.cards[i].gameObject);
            }
            _playerData.cards.Clear();
        }
        #region POINTS_A_ND_DEAL_GAME
        /// <summary>
        /// Drops the round. This is allowed only in the pick phase, before a card has been drawn.
        /// The current hand score and cards are sent along with the request.
        /// </summary>
        public void OnClickOnDropRound()
        {
            if (GetPlayerAction() == PlayerAction.PickCard)
            {
                List<List<Card>> checkCards = UtilityScript.GetAllGroups(GetPlayerData().cards);
                CardPoint cardPoint = CardsPointCalculator.CalculateCardPoint(checkCards,
                _gameInstances.InGame.inGameManager.GetWildJoker().rank);
                ResultStatus resultStatus = new ResultStatus();
                resultStatus.groups = UtilityScript.GetGroupCount(checkCards);
                resultStatus.result = "";

                var dropData = new
                {
                    isPureShow = (cardPoint.totalCalculatedPoint == 0),
                    score = cardPoint.totalCalculatedPoint,
                    allCards = UtilityScript.GetServerCardList(UtilityScript.SortInGroupOrder(GetPlayerData().cards, _gameInstances.InGame.inGameManager.GetWildJoker().rank)),
                    resultStatus = resultStatus,
                    userId = PlayerDataManager.GetPlayerGameDetails().userId,
                    tableId = _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId(),
                    socketId = _gameInstances.InGame.socketController.GetSocketID()
                };

                string requestDataInString = JsonUtility.ParseIntoString(dropData);
                WebServices.instance.SendSocketAPIRequest(requestDataInString, _gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode, WebRequestKey.DropRound, (resp) =>
                {
                    // If the reply lacks "ok", the request is sent once more without a callback,
                    // so the cards are not packed for that attempt. On success the hand is packed
                    // face down.
                    if (!resp.ToLower().Contains("ok"))
                    {
                        WebServices.instance.SendSocketAPIRequest(requestDataInString, _gameInstances.InGame.inGameManager.GetGameData().roomData.gameMode, WebRequestKey.DropRound);
                        return;
                    }
                    OnDroped();
                });
                // The drop button is hidden as soon as the request is sent, without waiting for
                // the reply.
                _gameInstances.InGame.inGameUiManager.GetInteractionButtons().ToggleDropButton(false);
            }
        }

        /// <summary>
        /// Turns every card face down and packs the whole hand into one group. The strips returned
        /// by PackCards replace stripList.
        /// </summary>
        private void OnDroped()
        {
            List<Card> cards = GetPlayerData().cards;
            CardProperties cardProperties = CardProperties.GetCardProperties;
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].LoadBackSideSprite(cardProperties);
            }
            DeselectAllCards();

            CardAlignmentParameters cardAlignmentParameters = new CardAlignmentParameters();
            cardAlignmentParameters.cards = new List<List<Card>>();
            cardAlignmentParameters.container = _cardLayers.allCardsParent;
            cardAlignmentParameters.numberOfCards = _playerData.cards.Count;
            cardAlignmentParameters.canvas = _gameInstances.InGame.inGameUiManager.GetCanvas();
            cardAlignmentParameters.stripLayer = _gameInstances.InGame.inGameUiManager.GetAllGameLayers().stripsLayer;
            cardAlignmentParameters.isDirectChangePos = false;
            cardAlignmentParameters.stripsList = stripList;

            cardAlignmentParameters.gameInstances = _gameInstances;
            cardAlignmentParameters.cards.Add(GetPlayerData().cards);
            stripList = CardAnimationController.instance.PackCards(cardAlignmentParameters);
        }
        /// <summary>
        /// Applies a server update for the seat. The local hand is checked against data["cards"],
        /// and non-Point games show data["totalPoints"] as the score before the player data and UI
        /// are refreshed.
        /// </summary>
        public void UpdateDetails(JsonData data, GameType gameType)
        {
            if (IsMe())
            {
                ValidateUserCards(data["cards"]);
            }
            if (GameType.Point != gameType)
            {
                GetUiManager().ShowScore(data["totalPoints"].ToString(), "Score : ");
            }
            GetPlayerData().UpdateDetails(data);
            UpdateUI();
        }

        /// <summary>
        /// Status text follows a fixed order: dropped, then wrong show, then left, then blocked
        /// (empty text), else hidden. A dropped seat shows the room's first-drop or middle-drop
        /// points depending on IsFirstDrop.
        /// </summary>
        private void UpdateUI(bool isNewRoundStarted = false)
        {
            if (GetPlayerData().IsDropped())
            {
                int dropPoints = (GetPlayerData().IsFirstDrop) ? _gameInstances.InGame.inGameManager.GetGameData().roomData.firstDropPoint : _gameInstances.InGame.inGameManager.GetGameData().roomData.middleDropPoint;
                GetUiManager().ToggleMessageText(true, "Dropped\n" + dropPoints);
            }
            else if (GetPlayerData().IsWrongShow)
            {
                GetUiManager().ToggleMessageText(true, "Wrong\nShow");
            }
            else if (GetPlayerData().IsLeft)
            {
                GetUiManager().ToggleMessageText(true, "Left");
            }
            else
            if (GetPlayerData().IsBlock)
            {
                GetUiManager().ToggleMessageText(true, "");
            }
            else
            {
                GetUiManager().ToggleMessageText(false, "");
            }
            GetUiManager().ToggleDealerButton(GetPlayerData().IsDealer);
            // For the local player at the start of a new round while out of the game, the block
            // background is removed. Otherwise the background follows the dropped or blocked
            // state, and those states also disable dragging.
            if (IsMe())
            {
                if (GetPlayerData().IsOutOfGame && isNewRoundStarted)
                {
                    _gameInstances.InGame.inGameUiManager.HideBlockCardBg();
                }
                else
                {
                    _gameInstances.InGame.inGameUiManager.ToggleBlockCardBg((GetPlayerData().IsDropped() || GetPlayerData().IsBlock), GetPlayerData().cards);
                    if (GetPlayerData().IsDropped() || GetPlayerData().IsBlock)
                    {
                        ToggleCardInteraction(false);
                    }
                }
            }
            else if (isNewRoundStarted)
            {
                if (GetPlayerData().IsOutOfGame)
                {
                    GetUiManager().ToggleUI(false);
                }
            }
        }


        /// <summary>
        /// Trims a hand above 13 cards by removing the first card whose server cardIndex matches.
        /// The hand is then realigned, and nothing happens if no card matches.
        /// </summary>
        public void RemoveExtraCards(CardData card)
        {
            if (card != null)
            {
                if (GetPlayerData().cards.Count > 13)
                {
                    List<Card> cards = GetPlayerData().cards;
                    for (int i = 0; i < cards.Count; i++)
                    {
                        if (cards[i].GetCardData().GetServerCardObject().cardIndex == card.GetServerCardObject().cardIndex)
                        {
                            Destroy(cards[i].gameObject);
                            GetPlayerData().cards.RemoveAt(i);
                            AlignCardsGroupWise();
                            return;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
