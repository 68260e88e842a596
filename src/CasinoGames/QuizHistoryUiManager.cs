/*
 * Browses a room's quiz history one record at a time. FetchQuizHistory posts the room id and the
 * current page number to the web service, appends each record it gets back to an in-memory cache,
 * and then calls ShowRecords. ShowRecords rebuilds the question list for the record at
 * currentPageNo, and ShowCombinationResult rebuilds the combination summary for it.
 * HandleClickEvent pages through the cache and only fetches again when "next" goes past the last
 * cached record. currentPageNo serves both as the server page number and as the cache index, and
 * failed or empty fetches clamp it back into the cache.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace CasinoGames
{
    public class QuizHistoryUiManager : MonoBehaviour
    {
        /// <summary>
        /// Records in the order they were fetched. Because each page holds one record, the list
        /// index matches the page number that fetched it.
        /// </summary>
        private List<QuizHistoryData> quizHistoryList=new List<QuizHistoryData>();
        /// <summary>
        /// Kept so that a later "next" click can fetch further pages of the same room.
        /// </summary>
        private string currentRoomID = "";
        /// <summary>
        /// Sent as the request limit. With a value of 1, page N is the Nth cached record.
        /// </summary>
        private const int NUMBER_OF_RECORDS_PER_PAGE = 1;
        /// <summary>
        /// Incremented before a fetch so that the request asks for the page after the cache.
        /// </summary>
        private int currentPageNo = 0;
        /// <summary>
        /// Becomes false after any JSON response that is unsuccessful or has an empty data array,
        /// which stops further fetches from "next".
        /// </summary>
        private bool isNextPageAvailable=true;
        [SerializeField] private QuizUI _uiScript;
        [SerializeField] private GameObject singleQuestionPrefab;
        [SerializeField] private GameObject doubleQuestionPrefab;
        [SerializeField] private Transform container;
        [SerializeField] private Text gameIdText;
        [SerializeField] private Text combinationResult;
        [SerializeField] private Text recordNoText;
        [SerializeField] private GameObject combinationPrefab;
        [SerializeField] private Transform combinationContainer;
        [SerializeField] private GameObject loadingScreen;

        public void FetchQuizHistory(string m_roulleteRoomId)
        {
            currentRoomID = m_roulleteRoomId;
            // A null room id is sent as an empty string, and the numbers are sent as strings.
            var requestData = new
            {
                roomId = m_roulleteRoomId ?? "",
                pageNo = currentPageNo.ToString(),
                limit = NUMBER_OF_RECORDS_PER_PAGE.ToString()
            };
            // The loading screen stays on until the response callback hides it.
            loadingScreen.SetActive(true);
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(
                WebRequestKey.GetQuizHistory,
                JsonUtility.ParseIntoString(requestData),
                (ResponseData responseData) =>
            {
                loadingScreen.SetActive(false);
                // On a failed request the message goes to whichever screen is open, the in-game
                // one first; the page number goes back to the last cached record.
                if (!responseData.IsResponseFound(out string message))
                {
                    StepBackToCachedRecord();
                    if (InGameUiManager.instance != null)
                    {
                        InGameUiManager.instance.ShowMessage(message);
                    }
                    else if (MainMenuController.instance != null)
                    {
                        MainMenuController.instance.ShowMessage(message);
                    }

                    return;
                }

                JsonData jsonData = JsonUtility.ParseIntoJsonObject(responseData.response);
                // Cleared before the success check, so only a non-empty page can turn it back on.
                this.isNextPageAvailable = false;
                if (JsonUtility.IsSuccess(jsonData))
                {
                    if (jsonData["data"].Count > 0)
                    {
                        this.isNextPageAvailable = true;
                        for (int i = 0; i < jsonData["data"].Count; i++)
                        {
                            // quizJson is serialised, passed through ConvertToValidJson and parsed
                            // again before QuizHistoryData reads its arrays.
                            QuizHistoryData data = new QuizHistoryData(JsonUtility.ParseIntoJsonObject(
                                JsonUtility.ConvertToValidJson(
                                jsonData["data"][i]["quizJson"].ToJson())),
                                jsonData["data"][i]["gameId"].ToString()
                                );
                            quizHistoryList.Add(data);
                        }
                        // Shows the record at currentPageNo, which is the record just appended
                        // when pages stay in step with the cache.
                        ShowRecords();

                    }
                    else
                    {
                        // An empty page leaves isNextPageAvailable false, so "next" stops
                        // fetching. For example, with 3 cached records and page 3 requested, the
                        // page number falls back to 2.
                        StepBackToCachedRecord();
                    }
                }
                else
                {
                    StepBackToCachedRecord();
                    if (InGameUiManager.instance != null)
                    {
                        InGameUiManager.instance.ShowMessage(JsonUtility.GetMessage(jsonData));
                    }
                    else if (MainMenuController.instance != null)
                    {
                        MainMenuController.instance.ShowMessage(JsonUtility.GetMessage(jsonData));
                    }

                    return;

                }
            }));

        }

        // A fetch that added no record takes the page number back to the last cached record.
        private void StepBackToCachedRecord()
        {
            // Clamps the page number to 0..Count-1. With an empty cache, Min gives -1 and Max
            // raises it to 0.
            currentPageNo = Mathf.Max(0, Mathf.Min(currentPageNo, quizHistoryList.Count - 1));
        }

        private void ShowRecords()
        {
            if (quizHistoryList == null || quizHistoryList.Count <= 0)
            {
                Debug.LogError("History list is empty");
                return;
            }

            QuizHistoryData historyData = null;
            // An out-of-range page number falls back to the last cached record.
            if (currentPageNo >= 0 && currentPageNo < quizHistoryList.Count)
            {
                historyData = quizHistoryList[currentPageNo];
            }
            else
            {
                historyData = quizHistoryList[quizHistoryList.Count - 1];
            }

            if (historyData == null)
            {
                Debug.LogError("History null");
                return;
            }
            // The label shows currentPageNo plus one, not the index of the record that was chosen.
            this.recordNoText.text = "Record Index : " + (currentPageNo + 1);
            this.gameIdText.text = "GameId : " + historyData.gameId;
            CommonUtility.DeleteAllChild(container);
            // The first question alone decides the prefab for every row. If its B part has any
            // questions, all rows use the double layout.
            GameObject questionPrefab = (historyData.queAnsShapes[0].B != null && historyData.queAnsShapes[0].B.questions != null && historyData.queAnsShapes[0].B.questions.Count > 0) ? doubleQuestionPrefab : singleQuestionPrefab;
            for (int i = 0; i < historyData.queAnsShapes.Count; i++)
            {
                QuizHistoryElement instantiatedItem = Instantiate(questionPrefab, container).GetComponent<QuizHistoryElement>();
                // combinations and points are read at the same index as queAnsShapes, so both need
                // at least as many entries as there are questions.
                instantiatedItem.ShowQuestion(i + 1, historyData.queAnsShapes[i], historyData.combinations[i], historyData.points[i], _uiScript);
            }
            ShowCombinationResult(historyData);
        }

        private void ShowCombinationResult(QuizHistoryData historyData)
        {
            CommonUtility.DeleteAllChild(combinationContainer);
            int combination = 0;
            int maxPoints = 0;

            // Sums the points of every entry that shares a combination value and keeps the value
            // with the highest total. For example, combinations [2,5,2] with points [10,30,15]
            // give 25, 30 and 25, so the result is 5/30. Ties keep the first value found.
            for (int i = 0; i < historyData.combinations.Count; i++)
            {
                int combiPoint = 0;
                for (int j = 0; j < historyData.combinations.Count; j++)
                {
                    if (historyData.combinations[j] == historyData.combinations[i])
                    {
                        combiPoint += historyData.points[j];
                    }
                }

                // The comparison is strict, so if no total is above zero, combination and
                // maxPoints both stay 0.
                if (combiPoint > maxPoints)
                {
                    maxPoints = combiPoint;
                    combination = historyData.combinations[i];
                }
            }

            // Adds one row per entry, showing "combination/points" and a 1-based index. Every row
            // whose combination matches the winning value is highlighted.
            for (int i = 0; i < historyData.combinations.Count; i++)
            {
                GameObject instantiatedItem = Instantiate(combinationPrefab, combinationContainer);
                instantiatedItem.transform.Find("Text").GetComponent<Text>().text =
                    historyData.combinations[i] + "/" + historyData.points[i];
                instantiatedItem.transform.Find("Index").GetComponent<Text>().text =
                    (i + 1).ToString();

                instantiatedItem.transform.Find("HighLight").gameObject
                   .SetActive(historyData.combinations[i] == combination);
            }

            combinationResult.text = combination + "/" + maxPoints;

        }

        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "next":
                    {
                        // "next" shows a cached record when there is one. Otherwise it fetches a
                        // new page, and a failed or empty fetch moves the page number back.
                        if (currentPageNo < quizHistoryList.Count - 1)
                        {
                            currentPageNo++;
                            ShowRecords();
                        }
                        else
                        {
                            // A fetch needs a known room id and a previous non-empty page.
                            if (this.isNextPageAvailable && !string.IsNullOrEmpty(currentRoomID))
                            {
                                currentPageNo++;
                                FetchQuizHistory(currentRoomID);
                            }

                        }
                    }
                    break;
                case "prev":
                    {
                        // "prev" only ever moves through cached records and never fetches.
                        if (currentPageNo > 0 && quizHistoryList.Count > 0)
                        {
                            currentPageNo--;
                            ShowRecords();
                        }
                    }
                    break;
                case "back":
                    {
                        // Destroying this object closes the history view. Unknown event names fall
                        // through the switch and do nothing.
                        Destroy(gameObject);
                    }
                    break;
            }
        }
    }

    [System.Serializable]
    public class QuizHistoryData
    {
        public string gameId;
        public List<int> combinations;
        public List<int> points;
        public List<QuizDetail> queAnsShapes;

        /// <summary>
        /// Reads the three arrays from the parsed quiz JSON by serialising each one and
        /// deserialising it into a list.
        /// </summary>
        public QuizHistoryData(JsonData data,string m_gameId)
        {
            this.gameId = m_gameId;
            this.queAnsShapes = JsonUtility.ParseIntoObject<List<QuizDetail>>(data["queAnsShapes"].ToJson());
            this.combinations = JsonUtility.ParseIntoObject<List<int>>(data["combinations"].ToJson());
            this.points = JsonUtility.ParseIntoObject<List<int>>(data["points"].ToJson());
        }
        /// <summary>
        /// Leaves every field null.
        /// </summary>
        public QuizHistoryData() { }

    }
}
