/*
 * Shows which cards each player at the table discarded. Start registers this manager with the
 * in-game instance, clears old name buttons and cards, shows the loading overlay and sends a
 * discarded-card request. OnSocketResponseFound builds one DiscardHistory per player still in the
 * game, creates a name button for each and selects the first. ShowUserCards redraws the card area
 * for the chosen player, disabling that player's button and drawing cards marked as removed in
 * grey.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json;
using System;

namespace Rummy
{
    public class OpenDeckHistoryUiManager : MonoBehaviour
    {
        public const int CARD_SCALE = 1;
        [SerializeField] GameObject loadingScreen;
        [SerializeField] Transform nameContainer;
        [SerializeField] Transform cardsContainer;
        /// <summary>
        /// Record for one player. cardsColor holds one colour per card, at the same index as cards.
        /// The button is kept so it can be disabled while its player is shown.
        /// </summary>
        [Serializable]
        public class DiscardHistory
        {
            public string userName;
            public string userId;
            public List<CardData> cards = new List<CardData>();
            public List<Color> cardsColor = new List<Color>();

            Button button;
            Text buttonText;
            public void SetButtonAndText(Button btn, Text txt)
            {
                button = btn;
                buttonText = txt;
            }

            public void ToggleButton(bool isActive)
            {
                button.interactable = isActive;
            }

            public DiscardHistory(string userId, string userName)
            {
                this.userId = userId;
                this.userName = userName;
            }

            public DiscardHistory()
            {
            }
        }
        [SerializeField] List<DiscardHistory> discardHistory = new List<DiscardHistory>();
        GameInstance _gameInstances;
        void Start()
        {
            if (UtilityScript.GetScreenParameters(gameObject, out ScreenParameters parameters))
            {
                _gameInstances = parameters._gameInstances;
            }
            _gameInstances.InGame.SetOpenDeckHistoryUiManager(this);
            loadingScreen.SetActive(true);
            ClearCardsList();
            // Removes name buttons left from earlier content before the request goes out.
            for (int i = 0; i < nameContainer.childCount; i++)
            {
                Destroy(nameContainer.GetChild(i).gameObject);
            }
            ClearCardsList();
            ai<string, string> wrapper = new ai<string, string>((PlayerDataManager.GetPlayerGameDetails()).userId, _gameInstances.InGame.inGameManager.GetGameData().GetSocketTableId());
            // Sends the same ai wrapper of user id and socket table id, here serialized with
            // Newtonsoft.
            _gameInstances.InGame.socketController.SendToSocketServer(RequestEvents.GET_DISCARDED_CARD_DETAILS, JsonConvert.SerializeObject(wrapper));
        }

        public void OnClickOnBackButton()
        {
            OnClickOnCloseButton();
        }

        public void OnClickOnCloseButton()
        {
            SoundController.PlaySound(SoundType.Click);
            Destroy(gameObject);
        }

        public void OnSocketResponseFound(string socketResponse)
        {
            // A null or empty reply leaves the loading overlay on and builds nothing.
            if (!string.IsNullOrEmpty(socketResponse))
            {
                JsonData discardHistoryResult = JsonMapper.ToObject(socketResponse);
                // Only the first element of the reply is read. Players not found at the table, or
                // marked out of game, are skipped.
                for (int i = 0; i < discardHistoryResult[0].Count; i++)
                {
                    PlayerScript player = _gameInstances.InGame.inGameManager.GetPlayer(discardHistoryResult[0][i]["userId"].ToString());
                    if (player == null || player.GetPlayerData().IsOutOfGame)
                        continue;
                    DiscardHistory discard = new DiscardHistory(discardHistoryResult[0][i]["userId"].ToString(), discardHistoryResult[0][i]["userName"].ToString());
                    discard.cards = new List<CardData>();
                    discard.cardsColor = new List<Color>();
                    int totalCards = discardHistoryResult[0][i]["allDisCards"].Count;
                    for (int j = 0; j < totalCards; j++)
                    {
                        discard.cards.Add(new CardData(discardHistoryResult[0][i]["allDisCards"][j]));
                        // A card whose "isRemove" equals "Yes" is drawn grey and any other value
                        // white; one colour is added per card, so both lists keep the same length.
                        if (discardHistoryResult[0][i]["allDisCards"][j]["isRemove"].ToString() == "Yes")
                        {
                            discard.cardsColor.Add(Color.grey);
                        }
                        else
                        {
                            discard.cardsColor.Add(Color.white);
                        }

                    }
                    discardHistory.Add(discard);
                }

                GameObject prefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.openDeckPlayer;
                Button firstBtn = null;
                for (int i = 0; i < discardHistory.Count; i++)
                {
                    GameObject item = Instantiate(prefab, nameContainer);
                    Text txt = item.transform.Find("Text").GetComponent<Text>();
                    txt.text = discardHistory[i].userName;

                    // Copied into a local so each button's listener captures its own player's id.
                    string userId = discardHistory[i].userId;
                    Button btn = item.GetComponent<Button>();
                    discardHistory[i].SetButtonAndText(btn, txt);
                    btn.onClick.AddListener(() => ShowUserCards(userId));

                    if (i == 0)
                    {
                        firstBtn = btn;
                    }
                }
                if (firstBtn != null)
                {
                    // Invoking the first button shows its player's cards at once; with no players,
                    // nothing is selected but the overlay still hides.
                    firstBtn.onClick.Invoke();
                }
                loadingScreen.SetActive(false);
            }
        }

        void ShowUserCards(string userId)
        {
            SoundController.PlaySound(SoundType.Click);
            ClearCardsList();
            // Every button is re-enabled, then the chosen player's button is disabled, so the
            // current selection cannot be clicked again.
            for (int i = 0; i < discardHistory.Count; i++)
            {
                discardHistory[i].ToggleButton(true);
                if (discardHistory[i].userId == userId)
                {
                    GameObject prefab = PrefabsContainer.Prefabs.inGame.ChildPrefab.card;
                    Rank rank = _gameInstances.InGame.inGameManager.GetWildJoker().rank;
                    discardHistory[i].ToggleButton(false);
                    for (int j = 0; j < discardHistory[i].cards.Count; j++)
                    {
                        Card GameObj = Instantiate(prefab, cardsContainer).GetComponent<Card>();
                        GameObj.transform.localScale = Vector3.one * CARD_SCALE;
                        // Cards do not take raycasts, so they do not catch clicks.
                        GameObj.gameObject.GetComponent<Image>().raycastTarget = false;
                        GameObj.Init(discardHistory[i].cards[j], null, rank, true);
                        // The colour recorded for this card is applied to its background after
                        // Init.
                        GameObj.transform.Find("Bg").GetComponent<Image>().color = discardHistory[i].cardsColor[j];
                    }
                }
            }
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so childCount stays the same during the
        /// loop and indexing by i reaches every child.
        /// </summary>
        void ClearCardsList()
        {
            for (int i = 0; i < cardsContainer.childCount; i++)
            {
                Destroy(cardsContainer.GetChild(i).gameObject);
            }
        }
    }
}
