/*
 * Drives one player's seat on the table UI: name and picture, score labels, dealer badge, chat
 * bubble, declare label and a turn timer bar. The bar's fill tracks the remaining seconds while a
 * DOTween fades it from green to red. References come from the serialized PlayerUIData, which
 * Reset fills by child path. Start hides the seat, and Init then records its centred position for
 * ResetPos. SetData binds a PlayerData, and a turn is shown by repeated SetCountDown calls and
 * cleared with ResetTurn.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    public class PlayerUiManager : MonoBehaviour
    {
        /// <summary>
        /// Displayed names are cut to this many characters.
        /// </summary>
        private const int MAX_NAME_LENGTH = 8;
        [SerializeField] private PlayerUIData _playerUiData;

        private PlayerData _playerData;
        /// <summary>
        /// World position captured by Init after the pivot is centred; it stays zero until Init
        /// runs.
        /// </summary>
        private Vector3 initialPositions;
        private GameInstance _gameInstance;
        /// <summary>
        /// Stops SetCountDown from starting a new colour tween on every tick; only ResetTurn clears
        /// it.
        /// </summary>
        private bool _isTimerColorAnimRunning;

        /// <summary>
        /// Unity editor callback that looks up each reference by its child path under this object,
        /// so renaming a child makes its lookup fail. DeclareText is optional and is left unset
        /// when absent.
        /// </summary>
        private void Reset()
        {
            _playerUiData.activeUI = transform.Find("Active").gameObject;
            _playerUiData.timerTextBg = transform.Find("Active/TimerBar/TextBg").gameObject;
            _playerUiData.dealerButton = transform.Find("Active/Dealer").gameObject;
            _playerUiData.messageBg = transform.Find("Active/PhotoBg/Mask/MessageBg").gameObject;
            _playerUiData.tossCardTransform = transform.Find("Active/TossCardPos").GetComponent<RectTransform>();
            _playerUiData.timeBar = transform.Find("Active/TimerBar").GetComponent<Image>();
            _playerUiData.photo = transform.Find("Active/PhotoBg/Mask/Photo").GetComponent<Image>();
            _playerUiData.messageText = transform.Find("Active/PhotoBg/Mask/MessageBg/Text").GetComponent<Text>();
            _playerUiData.timeText = transform.Find("Active/TimerBar/TextBg/Text").GetComponent<Text>();
            _playerUiData.name = transform.Find("Active/Username").GetComponent<Text>();
            _playerUiData.score = transform.Find("Active/Score").GetComponent<Text>();

            if (transform.Find("DeclareText") != null)
            {
                _playerUiData.declareText = transform.Find("DeclareText").GetComponent<Text>();
            }
        }

        private void Start()
        {
            ResetTurn();
            ToggleUI(false);
            _playerUiData.dealerButton.SetActive(false);
        }

        [System.Serializable]
        public class PlayerUIData
        {
            public GameObject activeUI, messageBg, timerTextBg, dealerButton, cupIcon;
            public Image timeBar, photo;
            public Text score, name, messageText, timeText,  declareText,  totalScore;
            public RectTransform tossCardTransform;
        }

        public Vector3 GetInitialPosition()
        {
            return initialPositions;
        }
        
        public void ResetPos()
        {
            transform.position = initialPositions;
        }

        public void Init(GameType gameType)
        {
            if (gameType != GameType.Point)
            {
                ShowScore("0","Score : ");
            }

            ToggleMessageText(false);
            ResetTurn();
            // The pivot is set to the centre before the position is stored, so ResetPos later
            // restores the position of that centre pivot.
            GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
            initialPositions = transform.position;
        }

        public void ToggleDealerButton(bool isShow)
        {
            if (_playerUiData.dealerButton != null) _playerUiData.dealerButton.SetActive(isShow);
        }

        public void ToggleDeclareText(bool isShow)
        {
            if (_playerUiData.declareText != null) _playerUiData.declareText.gameObject.SetActive(isShow);
        }

        public void ShowScore(string score,string label = "Score : ")
        {
            if (_playerUiData.score != null)
                _playerUiData.score.text = label+score;
        }
        public void ShowTotalScore(string score,string label = "Total Score : ")
        {
            if (_playerUiData.totalScore != null)
                _playerUiData.totalScore.text = label+score;
        }
        

        public void ToggleMessageText(bool isShow, string str = "")
        {
            if (_playerUiData.messageBg != null) _playerUiData.messageBg.SetActive(isShow);

            if (_playerUiData.messageText != null) _playerUiData.messageText.text = str;
        }

        public void SetData(PlayerData playerData)
        {
            _playerData = playerData;
            var userName = playerData.userName;
            // Example: the ten-letter name "ABCDEFGHIJ" is shown as "ABCDEFGH".
            if (userName.Length > MAX_NAME_LENGTH)
            {
                userName = userName.Substring(0, MAX_NAME_LENGTH);
            }

            _playerUiData.name.text = userName;
            _playerUiData.photo.sprite = UtilityScript.LoadLocalSprite(playerData.profilePictureIndex);
        }

        /// <summary>
        /// Order matters here. SetCountDown(0) empties the bar, but it also shows the text
        /// background and may start a zero-length red tween. So afterwards the background is
        /// hidden, the tween is killed, the bar is set back to green and the flag is cleared,
        /// letting the next turn start a fresh tween.
        /// </summary>
        public void ResetTurn()
        {
            ToggleDeclareText(false);
            SetCountDown(0);
            _playerUiData.timerTextBg.SetActive(false);
            if (_playerUiData.timeBar != null)
            {
                _playerUiData.timeBar.DOKill();
                _playerUiData.timeBar.color = Color.green;
            }

            _isTimerColorAnimRunning = false;
        }

        /// <summary>
        /// Fill is remainingTime over maxTime, so 15 of the default 45 gives a third of the bar.
        /// The text has two digits, so 7 shows as "07".
        /// </summary>
        public void SetCountDown(int remainingTime, int maxTime = 45)
        {
            if (_playerUiData.timeBar != null)
            {
                _playerUiData.timeBar.fillAmount = ((float) remainingTime / (float) maxTime);
                // Only the first call of a turn starts the fade, and it lasts as many seconds as
                // were remaining at that call. With one call per second, the bar reaches red as
                // the count hits zero.
                if (_isTimerColorAnimRunning == false)
                {
                    _playerUiData.timeBar.DOColor(Color.red, remainingTime);
                    _isTimerColorAnimRunning = true;
                }
            }

            _playerUiData.timerTextBg.SetActive(true);
            _playerUiData.timeText.text = remainingTime.ToString("00");
        }

        public string GetPlayerName()
        {
            if (_playerData != null)
                return _playerData.userName;
            return "";
        }

        public Transform GetTossCard()
        {
            return _playerUiData.tossCardTransform;
        }

        /// <summary>
        /// Falls back to this object's own position when the active panel is not assigned.
        /// </summary>
        public Vector3 GetCardPickTargetPos()
        {
            if (_playerUiData != null && _playerUiData.activeUI != null)
                return _playerUiData.activeUI.transform.position;
            return transform.position;
        }

        public void ToggleUI(bool isShow)
        {
            _playerUiData.activeUI.SetActive(isShow);
        }

        /// <summary>
        /// Blanks the name and score, while the dealer badge, timer and message are left as they
        /// are.
        /// </summary>
        public void ResetData()
        {
            _playerUiData.name.text = "";
            _playerUiData.score.text = "";
            _playerUiData.photo.sprite = UtilityScript.LoadLocalSprite("");
        }
    }
}
