using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The table's result history: the strip of the last results (server list, oldest first, shown newest
    /// first) and the player's own rounds at this table (newest first) for the history screen.
    /// </summary>
    public class HistoryUiManager : MonoBehaviour
    {
        public static HistoryUiManager instance;

        [SerializeField] private Transform _historyContainer;
        [SerializeField] private GameObject _historyElementPrefab;
        [SerializeField] private int _numberOfHistoryToShow = 10;
        [SerializeField] private bool _isApplyTextColor;
        [SerializeField] private List<NumberBg> _numberBgs = new List<NumberBg>();

        private List<LocalBetHistoryData> _localBetList = new List<LocalBetHistoryData>();

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Asks the server for the room's last results. During the result phase the newest one is the round
        /// still being animated, so it is left out until the next fetch.
        /// </summary>
        public void FetchHistory(bool isResult)
        {
            var requestData = new
            {
                roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString(),
                pageNo = "0",
                limit = _numberOfHistoryToShow.ToString()
            };
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetNumberHistory, JsonUtility.ParseIntoString(requestData), (ResponseData responseData) =>
            {
                if (this == null || !responseData.IsResponseFound(out string error))
                {
                    return;
                }
                JsonData jsonData = JsonUtility.ParseIntoJsonObject(responseData.response);
                if (JsonUtility.IsSuccess(jsonData))
                {
                    List<TableHistoryData> historyList = JsonUtility.ParseIntoObject<List<TableHistoryData>>(JsonUtility.ExtractData(jsonData).ToJson());
                    if (isResult && historyList.Count > 0)
                    {
                        historyList.RemoveAt(historyList.Count - 1);
                    }
                    SetServerGivenHistoryList(historyList);
                }
            }));
        }

        public void SetServerGivenHistoryList(List<TableHistoryData> m_historyList)
        {
            if (m_historyList == null)
            {
                return;
            }
            CommonUtility.DeleteAllChild(_historyContainer);
            for (int i = m_historyList.Count - 1; i >= 0 && m_historyList.Count - i <= _numberOfHistoryToShow; i--)
            {
                HistoryData historyData = new HistoryData(m_historyList[i]);
                GameObject element = Instantiate(_historyElementPrefab, _historyContainer);
                Text numberText = element.GetComponentInChildren<Text>();
                numberText.text = historyData.number;
                if (_isApplyTextColor)
                {
                    numberText.color = CommonUtility.GetTextProperties(historyData.serverGivenNumber).color;
                }
                NumberBg numberBg = _numberBgs.FirstOrDefault(x => x.number == historyData.serverGivenNumber);
                if (numberBg != null && element.TryGetComponent(out Image bgImage))
                {
                    bgImage.sprite = numberBg.sprite;
                }
            }
        }

        public void AddLocalHistoryData(LocalBetHistoryData m_localBetHistoryData)
        {
            _localBetList.Insert(0, m_localBetHistoryData);
        }

        public List<LocalBetHistoryData> GetLocalBetList()
        {
            return _localBetList;
        }
    }
}
