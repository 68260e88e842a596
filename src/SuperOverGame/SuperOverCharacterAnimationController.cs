using System.Collections;
using CasinoGames;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace SuperOverGame
{
    // Shows each bowled ball: a popup with its outcome, and one card per ball of the match.
    public class SuperOverCharacterAnimationController : MonoBehaviour
    {
        public static SuperOverCharacterAnimationController instance;

        [SerializeField] GameObject _ballResultPopUp;
        [SerializeField] TMP_Text _ballResultText;
        [SerializeField] TMP_Text[] _cardTexts;

        int _lastShownBall;

        private void Awake()
        {
            instance = this;
        }

        public void ResetAll()
        {
            StopAllCoroutines();
            _ballResultPopUp.SetActive(false);
            _ballResultText.text = "";
        }

        public void ResetCardHistoryUI()
        {
            for (int i = 0; i < _cardTexts.Length; i++) _cardTexts[i].text = "";
        }

        public void UpdateCardHistoryUI(SuperOver m_superOver)
        {
            for (int i = 0; i < m_superOver.scoreBoard.Count && i < _cardTexts.Length; i++)
            {
                _cardTexts[i].text = OverResutUiManager.GetBallText(m_superOver.scoreBoard[i]);
            }
        }

        // On entry or resume the last ball is shown as it stands, without replaying its popup.
        public void UpdateDetails(SuperOver m_superOver)
        {
            _lastShownBall = m_superOver.scoreBoard.Count;
            UpdateCardHistoryUI(m_superOver);
            if (_lastShownBall > 0) _ballResultText.text = OverResutUiManager.GetBallText(m_superOver.scoreBoard[_lastShownBall - 1]);
        }

        // Every table message of the result state carries the ball, so each ball pops up once.
        public void ShowAnimation(SuperOver m_superOver)
        {
            if (m_superOver.scoreBoard.Count <= 0 || m_superOver.scoreBoard.Count == _lastShownBall) return;
            _lastShownBall = m_superOver.scoreBoard.Count;
            _ballResultText.text = OverResutUiManager.GetBallText(m_superOver.scoreBoard[_lastShownBall - 1]);
            StopAllCoroutines();
            StartCoroutine(ShowBallResultAnim());
        }

        IEnumerator ShowBallResultAnim()
        {
            _ballResultPopUp.SetActive(true);
            _ballResultPopUp.transform.localScale = Vector3.zero;
            _ballResultPopUp.transform.DOScale(Vector3.one, 0.3f);
            yield return new WaitForSeconds(2f);
            _ballResultPopUp.SetActive(false);
        }
    }
}
