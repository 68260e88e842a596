/*
 * Drives the quiz panel shown during a betting countdown. Rounds arrive through UpdateQuizData,
 * and each tick of OnCountDownUpdated reveals a growing prefix of them, one more per question
 * interval. ShowQuiz picks which revealed round to draw, following the newest unless the player
 * has paged back through HandleClickEvent. UpdateQuizQuestion then rebuilds the question, option
 * and clue containers through the QuizUI spawner. Start must run before either update, because it
 * loads the timing and round counts from the current room and sets how many questions a round
 * shows.
 */
namespace CasinoGames
{
    using DG.Tweening;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class QuizUiManager : MonoBehaviour
    {
        /// <summary>
        /// Set to the last instance that ran Awake; other scripts reach the manager through it.
        /// </summary>
        public static QuizUiManager instance;
        /// <summary>
        /// Rounds revealed so far, a prefix of allQuizList; ShowQuiz and the paging buttons index
        /// into this list, not the full one.
        /// </summary>
        [SerializeField]
        private List<QuizDetail> _quizDetails = new List<QuizDetail>();

        /// <summary>
        /// These values are defaults that Start overwrites: timing and round count come from the
        /// room data, and the column count comes from the grid layout.
        /// </summary>
        private int TOTAL_COUNT_DOWN = 52;
        private int NUMBER_OF_QUESTIONS_IN_ONE_QUIZ = 1;
        private int NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER = 22;
        private int TOTAL_QUIZ_COUNT = 13;
        private int NEXT_QUESTION_TIME = 4;
        /// <summary>
        /// -1 means nothing is shown yet; ShowQuiz clamps any out-of-range value to the newest
        /// revealed round.
        /// </summary>
        private int _currentQuestionIndex = -1;

        /// <summary>
        /// One question row: the container the equation is drawn into and the container its
        /// numbered options go into. Index 0 holds question A and index 1 holds question B.
        /// </summary>
        [System.Serializable]
        public class UiData
        {
            public Transform questionContainer;
            public Transform optionsContainer;
        }

        [SerializeField]
        private List<UiData> questionsAndAnsUI;

        [SerializeField]
        private Transform shapeContainer;

        [SerializeField]
        private QuizUI _uiScript;

        [SerializeField]
        private Text headingText;

        [SerializeField]
        private GameObject quizPanel;

        [SerializeField]
        private Sprite quizOnButtonSprite;

        [SerializeField]
        private Sprite quizOffButtonSprite;

        [SerializeField]
        private QuizButton quizButton;

        /// <summary>
        /// Every round received so far, in reveal order.
        /// </summary>
        [SerializeField]
        private List<QuizDetail> allQuizList = new List<QuizDetail>();

        /// <summary>
        /// True while the player has paged away from the newest round with prev or next; while it
        /// is set, ShowQuiz does not jump to a newly revealed round.
        /// </summary>
        private bool _isNavigatingThroughButton;


        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // GetQuizIndex splits the betting seconds into slices of quiz_questionSeconds, one
            // slice per round.
            TOTAL_COUNT_DOWN = GameManager.instance.GetCurrentRoomData().bettingSeconds;
            TOTAL_QUIZ_COUNT = GameManager.instance.GetCurrentRoomData().quiz_totalNoOfQuestions;
            NEXT_QUESTION_TIME = GameManager.instance.GetCurrentRoomData().quiz_questionSeconds;
            if (GameManager.instance.GetCurrentScene() == Scenes.AmericanRoulette ||
    GameManager.instance.GetCurrentScene() == Scenes.Win100)
            {
                NUMBER_OF_QUESTIONS_IN_ONE_QUIZ = 2;
            }
            else
            {
                NUMBER_OF_QUESTIONS_IN_ONE_QUIZ = 1;
            }

            // SpawnShapes packs clue equations into rows of this many cells.
            NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER = shapeContainer.GetComponent<GridLayoutGroup>().constraintCount;

            // Clears any children left in the containers before the first draw.
            for (int i = 0; i < questionsAndAnsUI.Count; i++)
            {
                CommonUtility.DeleteAllChild(questionsAndAnsUI[i].questionContainer);
                CommonUtility.DeleteAllChild(questionsAndAnsUI[i].optionsContainer);
            }

            CommonUtility.DeleteAllChild(shapeContainer);

            // The panel is forced on so the toggle below starts from a known state.
            // PlayerPrefs.GetInt returns 0 for a missing key, so on first run the panel ends up
            // hidden.
            quizPanel.SetActive(true);

            quizButton.SetCallBack(OnClickOnToggleQuiz);
            quizButton.SetSprite(quizPanel.activeInHierarchy ? quizOnButtonSprite : quizOffButtonSprite);
            if (PlayerPrefs.GetInt("quizActiveStatus") == 1)
            {
                if (!quizPanel.activeInHierarchy)
                {
                    OnClickOnToggleQuiz();
                }
            }
            else
            {
                if (quizPanel.activeInHierarchy)
                {
                    OnClickOnToggleQuiz();
                }
            }
        }

        /// <summary>
        /// Flips the panel and swaps the button sprite to match. It saves the new state as 1 or 0
        /// so that Start restores it next time.
        /// </summary>
        private void OnClickOnToggleQuiz()
        {
            quizPanel.SetActive(!quizPanel.activeSelf);
            quizButton.SetSprite(quizPanel.activeSelf ? quizOnButtonSprite : quizOffButtonSprite);
            PlayerPrefs.SetInt("quizActiveStatus", quizPanel.activeSelf ? 1 : 0);
        }

        /// <summary>
        /// Maps the seconds left to the number of rounds revealed, stepping back one question
        /// interval per round. With a 52 second countdown and a 4 second interval, 50 gives 1, 45
        /// lies in the slice above 44 up to 48 and gives 2, and 3 lies in the slice above 0 up to 4
        /// and gives 13. Anything past the last slice, including 0, also returns TOTAL_QUIZ_COUNT.
        /// </summary>
        private int GetQuizIndex(int remainingTime)
        {
            int startTime = TOTAL_COUNT_DOWN;
            int endTime = startTime - NEXT_QUESTION_TIME;
            // Values above the first slice, including a remaining time larger than the countdown
            // itself, count as round 1.
            if (remainingTime > endTime)
            {
                return 1;
            }

            for (int i = 1; i <= TOTAL_QUIZ_COUNT; i++)
            {
                if (remainingTime > endTime && remainingTime <= startTime)
                {
                    return i;
                }

                startTime -= NEXT_QUESTION_TIME;
                endTime -= NEXT_QUESTION_TIME;
            }

            return TOTAL_QUIZ_COUNT;
        }

        /// <summary>
        /// Runs on each timer tick. It reveals the first index rounds, or every received round when
        /// fewer have arrived, then redraws. Getting back to round 1 clears the paging flag, so a
        /// new countdown follows the newest round.
        /// </summary>
        public void OnCountDownUpdated(int remainingTime)
        {
            if (allQuizList != null)
            {
                int index = GetQuizIndex(remainingTime);
                if (index <= 1)
                {
                    _isNavigatingThroughButton = false;
                }

                if (allQuizList.Count >= index)
                {
                    // With index 3, GetRange(0, 3) reveals rounds 1 to 3.
                    _quizDetails = new List<QuizDetail>(allQuizList.GetRange(0, index));
                }
                else
                {
                    _quizDetails = new List<QuizDetail>(allQuizList);
                }

                ShowQuiz();
            }
        }

        /// <summary>
        /// Stores the received list by reference. Only a complete set, at least TOTAL_QUIZ_COUNT
        /// long, is revealed at once; a partial set keeps the current prefix until the next
        /// countdown tick recomputes it.
        /// </summary>
        public void UpdateQuizData(List<QuizDetail> m_quizData)
        {
            if (m_quizData != null)
            {
                allQuizList = m_quizData;

                if (allQuizList.Count >= TOTAL_QUIZ_COUNT)
                {
                    _quizDetails = new List<QuizDetail>(allQuizList);
                }

                ShowQuiz();
            }
        }

        private void ShowQuiz()
        {
            // Does nothing when no round has been revealed.
            if (_quizDetails != null && _quizDetails.Count > 0)
            {
                if (_currentQuestionIndex < 0 || _currentQuestionIndex >= _quizDetails.Count)
                {
                    _currentQuestionIndex = _quizDetails.Count - 1;
                }

                // While the view follows the newest round, revealing one more round leaves the
                // index on the old last entry, so the index moves to the new last entry. For
                // example, with 3 rounds revealed and index 2, a fourth reveal makes index 2 equal
                // Count - 2, and it becomes 3.
                if (_isNavigatingThroughButton == false)
                {
                    if (_currentQuestionIndex == _quizDetails.Count - 2)
                    {
                        _currentQuestionIndex = _quizDetails.Count - 1;
                    }
                }

                // The quiz number passed for display is 1-based.
                UpdateQuizQuestion(_quizDetails[_currentQuestionIndex], _currentQuestionIndex + 1);
            }
        }

        /// <summary>
        /// Question A always goes to the first row. Question B is drawn only when the scene uses
        /// two questions per round and a second row exists. The heading then reads like "Quiz no :
        /// 3 / 13".
        /// </summary>
        private void UpdateQuizQuestion(QuizDetail quizData, int quizNo)
        {
            if (quizData == null)
            {
                Debug.LogError("Quiz data is null");
                return;
            }

            SpawnQuestion(quizData.A.questions, questionsAndAnsUI[0].questionContainer);

            SpawnAns(quizData.A.options, questionsAndAnsUI[0].optionsContainer);

            if (NUMBER_OF_QUESTIONS_IN_ONE_QUIZ > 1 && questionsAndAnsUI.Count > 1)
            {
                SpawnQuestion(quizData.B.questions, questionsAndAnsUI[1].questionContainer);

                SpawnAns(quizData.B.options, questionsAndAnsUI[1].optionsContainer);
            }

            SpawnShapes(quizData.shapesQueAns, shapeContainer);
            headingText.text = "Quiz no : " + quizNo.ToString() + " / " + TOTAL_QUIZ_COUNT.ToString();
        }

        /// <summary>
        /// Draws an equation from left to right: the first shape alone, then each later shape
        /// preceded by its own symbol as the operator, so the symbol on the first entry is never
        /// shown.
        /// </summary>
        private void SpawnQuestion(List<ShapeData> m_questions, Transform m_Container)
        {
            CommonUtility.DeleteAllChild(m_Container);
            bool isSpawningWin100 = GameManager.instance.GetCurrentScene() == Scenes.Win100;
            for (int i = 0; i < m_questions.Count; i++)
            {
                if (i > 0)
                {
                    Text signText = _uiScript.SpawnSign(m_questions[i].symbol, m_Container);
                    if (isSpawningWin100)
                    {
                        signText.color = Color.black;
                    }

                    _uiScript.SpawnShape(m_questions[i], m_Container);
                }
                else
                {
                    _uiScript.SpawnShape(m_questions[i], m_Container);
                }
            }
        }

        /// <summary>
        /// Numbers the options from 1 and converts each loosely typed value with
        /// CommonUtility.ParseQuizAnswer. In Win100 the text is black and left-aligned.
        /// </summary>
        private void SpawnAns(List<object> m_ans, Transform m_Container)
        {
            CommonUtility.DeleteAllChild(m_Container);
            bool isSpawningWin100 = GameManager.instance.GetCurrentScene() == Scenes.Win100;
            for (int i = 0; i < m_ans.Count; i++)
            {
                Text txt = _uiScript.SpawnOptions(i + 1, CommonUtility.ParseQuizAnswer(m_ans[i]), m_Container);
                if (isSpawningWin100)
                {
                    txt.color = Color.black;
                    txt.alignment = TextAnchor.MiddleLeft;
                }
            }
        }

        /// <summary>
        /// Packs clue equations into grid rows without splitting one across two rows. A one-shape
        /// clue takes 3 cells (shape, "=", value) and a two-shape clue takes 5 cells. Each clue is
        /// followed by one empty spacer cell when the row has room beyond it. When a row lacks the
        /// cells a clue needs, its rest is filled with empty blocks and a new row starts. With 22
        /// columns, one-shape clues leave 18, 14, 10, 6 and then 2 cells, so the sixth clue first
        /// pads 2 cells.
        /// </summary>
        private void SpawnShapes(List<ShapesQueAn> m_shapesQueAns, Transform m_Container)
        {
            int remainingBlocks = NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER;
            CommonUtility.DeleteAllChild(m_Container);

            for (int i = 0; i < m_shapesQueAns.Count; i++)
            {
                if (m_shapesQueAns[i].que.Count == 1)
                {
                    if (remainingBlocks < 3)
                    {
                        _uiScript.SpawnEmptyBlocks(remainingBlocks, shapeContainer);
                        remainingBlocks = NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER;
                    }
                    _uiScript.SpawnShape(m_shapesQueAns[i].que[0],shapeContainer);
                    _uiScript.SpawnSign("=", shapeContainer);
                    _uiScript.SpawnSign(m_shapesQueAns[i].ans.value.ToString(), shapeContainer);

                    // When exactly 3 cells are left, the clue ends the row, so no spacer is added
                    // and the count reaches 0.
                    if (remainingBlocks > 3)
                    {
                        _uiScript.SpawnEmptyBlocks(1, shapeContainer);
                        remainingBlocks -= 4;
                    }
                    else
                    {
                        remainingBlocks -= 3;
                    }
                }
                else
                {
                    // Any clue whose count is not one is drawn as its first two shapes joined by
                    // "+", which needs at least two entries in que.
                    if (remainingBlocks < 5)
                    {
                        _uiScript.SpawnEmptyBlocks(remainingBlocks, shapeContainer);
                        remainingBlocks = NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER;
                    }

                    _uiScript.SpawnShape(m_shapesQueAns[i].que[0], shapeContainer);
                    _uiScript.SpawnSign("+", shapeContainer);
                    _uiScript.SpawnShape(m_shapesQueAns[i].que[1], shapeContainer);
                    _uiScript.SpawnSign("=", shapeContainer);
                    _uiScript.SpawnSign(m_shapesQueAns[i].ans.value.ToString(), shapeContainer);

                    if (remainingBlocks > 5)
                    {
                        _uiScript.SpawnEmptyBlocks(1, shapeContainer);
                        remainingBlocks -= 6;
                    }
                    else
                    {
                        remainingBlocks -= 5;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the panel's button events by name; an unknown name is only logged.
        /// </summary>
        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "next":
                    {
                        // Next moves toward newer rounds; landing on the last revealed round turns
                        // following back on.
                        if (_quizDetails != null && _quizDetails.Count > _currentQuestionIndex + 1)
                        {
                            _currentQuestionIndex++;
                            _isNavigatingThroughButton = true;
                            if (_currentQuestionIndex == _quizDetails.Count - 1)
                            {
                                _isNavigatingThroughButton = false;
                            }
                            ShowQuiz();
                        }
                    }
                    break;

                case "prev":
                    {
                        // Prev stops at the first round and marks the player as paging, so new
                        // reveals do not pull the view forward.
                        if (_quizDetails != null && _quizDetails.Count > 0 && _currentQuestionIndex > 0)
                        {
                            _currentQuestionIndex--;
                            _isNavigatingThroughButton = true;
                            ShowQuiz();
                        }
                    }
                    break;

                case "latest":
                    {
                        if (_quizDetails != null && _quizDetails.Count > 0)
                        {
                            // Latest jumps to the newest revealed round and resumes following.
                            _currentQuestionIndex = _quizDetails.Count - 1;
                            _isNavigatingThroughButton = false;
                            ShowQuiz();
                        }
                    }
                    break;

                case "showQuiz":
                    {
                        quizPanel.SetActive(true);
                    }
                    break;

                case "hideQuiz":
                    {
                        quizPanel.SetActive(false);
                    }
                    break;
                case "quizHistory":
                    {
                        InGameUiManager.instance.ShowQuizHistory();
                    }
                    break;

                default:
                    {
                        Debug.LogError("Unhandled event name found = " + eventName);
                    }
                    break;
            }
        }
    }
}
