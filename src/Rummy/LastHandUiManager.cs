/*
 * Builds the last-round result screen. Start clears the row container, shows the loading overlay
 * and sends a last-round-result request through the socket controller; OnLastHandDataFound then
 * fills the screen from the reply. Only the final element of the reply array is used:
 * ParseServerResponse turns it into ResultData rows, and each row becomes an instantiated player
 * strip with name, scores, result text and laid-out cards. The instance sets itself as the game
 * instance's InGame.lastHandUIManager in Start and clears that in OnDestroy. A wild joker card is
 * placed at the bottom, and the scroll view is moved to the top one frame later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using LitJson;

namespace Rummy
{
    // This script controls the result screen UI Panel
    public class LastHandUiManager : MonoBehaviour, BackClickHandller
    {
        /// <summary>
        /// Scale for each card in a player's row; the wild joker at the bottom uses 1.5 instead.
        /// </summary>
        const float CARD_SCALE = 0.43f;
        [SerializeField] Transform container;
        [SerializeField] Sprite winnerStripSprite;
        [SerializeField] Text headingText;
        [SerializeField] GameObject loadingScreen;
        [SerializeField] GameObject noRecordsText;
        [SerializeField] GameObject playerRecordPrefab;
        [SerializeField] ScrollRect scrollRect;

        /// <summary>
        /// Set in Start from the screen parameters and used by every other method here, so those
        /// calls need Start to have found the parameters.
        /// </summary>
        GameInstance _gameInstance;
        // Use this for initialization
        private void Start()
        {
            if (UtilityScript.GetScreenParameters(gameObject, out ScreenParameters parameters))
            {
                _gameInstance = parameters._gameInstances;
                _gameInstance.InGame.lastHandUIManager = this;
            }


            // Removes leftover rows from the container before the new reply adds its rows.
            UtilityScript.DestroyAllChild(container, 0);
            loadingScreen.SetActive(true);

            RequestForData();
        }

        private void OnDestroy()
        {
            _gameInstance.InGame.lastHandUIManager = null;
        }

        public void RequestForData()
        {

            // The request body is an ai wrapper of the local player's userId and the current
            // table's socket id, serialized to a string.
            ai<string, string> wrapper = new ai<string, string>((PlayerDataManager.GetPlayerGameDetails()).userId, _gameInstance.InGame.inGameManager.GetGameData().GetSocketTableId());
            _gameInstance.InGame.socketController.SendToSocketServer(RequestEvents.ON_LAST_ROUND_RESULT_FOUND, JsonUtility.ParseIntoString(wrapper));
        }

        public void OnClickedOnBackButton()
        {
            _gameInstance.InGame.inGameUiManager.DestroyScreen(InGameScreens.LastHand);
        }

        public void OnLastHandDataFound(string socketResponse)
        {
            loadingScreen.SetActive(false);
            // Replies of ten characters or fewer count as empty and only show the no-records text;
            // for example an empty array "[]" is 2 characters.
            if (socketResponse.Length > 10)
            {
                // The reply is an array of rounds; only its last element is read below, and that
                // element's first entry supplies the wild joker through its "jocker" field.
                JsonData resultArray = JsonMapper.ToObject(socketResponse);

                if (resultArray.Count <= 0)
                {
                    noRecordsText.SetActive(true);
                    return ;
                }
                else
                {
                    noRecordsText.SetActive(false);
                }
                CardData wildJoker = new CardData(resultArray[resultArray.Count - 1][0]["jocker"]);
                List<ResultData> m_resultData = ParseServerResponse(resultArray[resultArray.Count - 1]);
                // When true, no card faces are initialised for any row, not only the rows that
                // dropped (see IsAllDropped).
                bool isAllDropped = IsAllDropped(m_resultData);
                GameType _gameType = _gameInstance.InGame.inGameManager.GetGameData().roomData.type;
                // Flipped once for every non-winner row, so losing rows alternate. Starting at
                // true means the first losing row turns it false and keeps its colour, the second
                // gets alpha 0, and so on; a winner row that comes while it is true also gets
                // alpha 0.
                bool isDarker = true;
                // The row takes its height from the result player prefab and its width from the
                // container, so each row spans the container.
                Vector2 sizeDelta = UtilityScript.GetSize(PrefabsContainer.Prefabs.inGame.ChildPrefab.result.playerUI.GetComponent<RectTransform>());
                sizeDelta.x = UtilityScript.GetSize(container.GetComponent<RectTransform>()).x;
                for (int i = 0; i < m_resultData.Count; i++)
                {
                    GameData gameData = _gameInstance.InGame.inGameManager.GetGameData();
                    // The heading is rewritten on every pass, so the last row's values decide the
                    // text; for example a last round of 3 shows "R-2".
                    if (_gameType == GameType.Deal)
                    {
                        headingText.text = "Last Deal " + _gameType.ToString() + " " + gameData.roomData.GetPointOrEntry().ToString() + " : PL-" + gameData.roomData.GetPlayersCount().ToString() + " : ID-" + gameData.GetSocketTableId();
                    }
                    else
                    {
                        headingText.text = "Last Deal " + _gameType.ToString() + " " + gameData.roomData.gameOrPoint.ToString() + " : R-" + (m_resultData[i].round - 1).ToString() + " : PL-" + gameData.roomData.GetPlayersCount().ToString() + " : ID-" + gameData.GetSocketTableId();

                    }

                    GameObject player = Instantiate(playerRecordPrefab, container.transform);
                    player.GetComponent<RectTransform>().sizeDelta = sizeDelta;
                    player.transform.Find("Name").GetComponent<Text>().text = m_resultData[i].name;
                    player.transform.Find("GameScore").GetComponent<Text>().text = m_resultData[i].gamePoints.ToString();
                    // The winner goes to the top. The local player's row goes to index 1, just
                    // under it, unless it is the first entry in the data.
                    if (m_resultData[i].isWinner)
                    {
                        player.transform.SetSiblingIndex(0);
                    }
                    else if (i >= 1)
                    {
                        if (m_resultData[i].userId == PlayerDataManager.GetPlayerGameDetails().userId)
                        {
                            player.transform.SetSiblingIndex(1);
                        }
                    }
                    // Deal games show "--" instead of a running total.
                    if (_gameType == GameType.Deal)
                    {
                        player.transform.Find("TotalScore").GetComponent<Text>().text = "--";
                    }
                    else
                    {
                        player.transform.Find("TotalScore").GetComponent<Text>().text = m_resultData[i].totalPoints.ToString();
                    }

                    Text resultText = player.transform.Find("Result").GetComponent<Text>();
                    // Marks a dropped row. Its cards get no faces, and they are laid out as one
                    // group instead of the server's groups.
                    bool isDroped = false;
                    if (m_resultData[i].isWinner)
                    {
                        player.GetComponent<Image>().sprite = winnerStripSprite;
                        player.transform.SetSiblingIndex(0);
                        resultText.text = "";
                        resultText.transform.Find("WinCup").gameObject.SetActive(true);
                    }
                    else
                    {
                        isDarker = !isDarker;
                        if (m_resultData[i].isFirstDrop)
                        {
                            if (_gameType == GameType.Deal)
                            {
                                resultText.text = "Dropped";
                            }
                            else
                            {
                                resultText.text = "FirstDrop";
                            }
                            isDroped = true;

                        }
                        else if (m_resultData[i].isMiddleDrop)
                        {
                            if (_gameType == GameType.Deal)
                            {
                                resultText.text = "Dropped";
                            }
                            else
                            {
                                resultText.text = "MiddleDrop";
                            }
                            isDroped = true;
                        }
                        else if (m_resultData[i].cardGroup != null && m_resultData[i].cardGroup.result != null && m_resultData[i].cardGroup.result.Length > 0)
                        {
                            resultText.text = m_resultData[i].cardGroup.result;
                        }
                        else
                        {
                            resultText.text = "Lost";
                        }
                        resultText.transform.Find("WinCup").gameObject.SetActive(false);
                    }

                    if (isDarker)
                    {
                        Image amt = player.GetComponent<Image>();
                        amt.color = UtilityScript.ChangeAlpha(amt.color, 0);
                    }
                    RectTransform cardContainer = player.transform.Find("CardContainer").GetComponent<RectTransform>();
                    // The wild joker's rank is passed to every card Init in this row.
                    Rank rank = wildJoker.rank;
                    if (m_resultData[i].cards != null && m_resultData[i].cards.Count > 0)
                    {
                        List<Card> cardsObjects = new List<Card>();
                        int totalCard = m_resultData[i].cards.Count;
                        // At most 13 cards are drawn. Extra entries are logged and ignored.
                        if (totalCard > 13)
                        {
                            Debug.LogError("More than 13 cards found in result response ");
                            totalCard = 13;
                        }
                        for (int j = 0; j < totalCard; j++)
                        {
                            CardData card = new CardData(m_resultData[i].cards[j]);
                            Card cardTemp = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.card, cardContainer).GetComponent<Card>();
                            cardTemp.transform.localScale = Vector3.one * CARD_SCALE;
                            // Cards are initialised only when this row did not drop and not all
                            // players dropped; otherwise the instances stay as the prefab created
                            // them.
                            if (!isDroped && !isAllDropped)
                            {
                                cardTemp.Init(card, null, rank, true);
                            }
                            cardsObjects.Add(cardTemp);

                        }
                        // Without card group data, the cards stay where instantiation put them.
                        // With it, non-dropped rows are split by the server's groups through
                        // MakeGroup, and dropped rows use a single group holding every card.
                        if (m_resultData[i].cardGroup != null)
                        {
                            List<List<Card>> groups = new List<List<Card>>();
                            if (!isDroped)
                            {
                                groups = UtilityScript.MakeGroup(cardsObjects, m_resultData[i].cardGroup.groups);
                            }
                            else
                            {
                                groups.Add(cardsObjects);
                            }

                            CardAlignmentParameters cardAlignmentParameters = new CardAlignmentParameters();
                            cardAlignmentParameters.cards = groups;
                            cardAlignmentParameters.container = cardContainer;
                            cardAlignmentParameters.numberOfCards = cardsObjects.Count;
                            cardAlignmentParameters.canvas = _gameInstance.InGame.inGameUiManager.GetCanvas();
                            cardAlignmentParameters.OnAnimationEnded = null;
                            // Cards are positioned directly, with no end callback and no strips
                            // under the groups.
                            cardAlignmentParameters.isDirectChangePos = true;
                            cardAlignmentParameters.isCreateStrip = false;
                            cardAlignmentParameters.stripLayer = _gameInstance.InGame.inGameUiManager.GetAllGameLayers().stripsLayer;

                            CardAnimationController.instance.AlignCardGroups(cardAlignmentParameters);
                        }
                    }
                }
                // The wild joker is instantiated once under a fixed child path of this object,
                // scaled 1.5 and centred on its parent.
                Transform threeCardslist = transform.Find("Panel/Popup/Bottom/CardPos");
                Card wildCard = Instantiate(PrefabsContainer.Prefabs.inGame.ChildPrefab.card, threeCardslist).GetComponent<Card>();
                wildCard.transform.localScale = Vector3.one * 1.5f;
                wildCard.transform.localPosition = Vector3.zero;
                wildCard.Init(wildJoker, null, wildJoker.rank, true);
                StartCoroutine(WaitAndAdjustScrollRect());

            }
            else
            {
                noRecordsText.SetActive(true);
            }
        }

        /// <summary>
        /// Waits until the end of the frame in which the rows were added, then scrolls to the top;
        /// 1 is the top position for a vertical ScrollRect.
        /// </summary>
        IEnumerator WaitAndAdjustScrollRect()
        {
            yield return new WaitForEndOfFrame();
            scrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Deserializes the round array into ResultData, then parses each entry's non-empty
        /// cardGroup on its own into ResultStatus and assigns it by index. Indexes beyond the
        /// parsed list's length are skipped.
        /// </summary>
        List<ResultData> ParseServerResponse(JsonData data)
        {
            List<ResultData> _resultList = JsonUtility.ParseIntoObject<List<ResultData>>(data.ToJson());
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i]["cardGroup"] != null && data[i]["cardGroup"].Count > 0)
                {
                    if (_resultList.Count > i)
                    {
                        _resultList[i].cardGroup = JsonUtility.ParseIntoObject<ResultStatus>(data[i]["cardGroup"].ToJson());
                    }
                }

            }
            return _resultList;
        }

        /// <summary>
        /// Counts rows marked first or middle drop and returns true only when that count is one
        /// less than the row count. For example, 4 rows with 3 drops give true, 3 drops out of 3
        /// give false, and a single row with no drops gives true (0 == 0).
        /// </summary>
        bool IsAllDropped(List<ResultData> m_resultData)
        {
            int count = 0;
            for (int i = 0; i < m_resultData.Count; i++)
            {
                if (m_resultData[i].isFirstDrop || m_resultData[i].isMiddleDrop)
                {
                    count++;
                }
            }
            return (count == m_resultData.Count - 1);
        }
    }
}
