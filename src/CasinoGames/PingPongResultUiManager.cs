/*
 * Reveals a winning number with a punch animation over a row of number cards. ShowWinAnimation
 * stops any earlier run and starts a coroutine. The coroutine punches every card once in sequence
 * with a punch sound. It then punches again from the first card up to the winning one, and shows
 * the result panel with the winning card's art flying to a target. After that it plays that card's
 * animal sound, sets the won text and invokes the callback. After seven seconds HideAll clears the
 * texts, hides the panel and stops the coroutine and audio. Start calls HideAll so the panel
 * begins hidden.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class PingPongResultUiManager : MonoBehaviour
    {

        #region PublicVariables

        public static PingPongResultUiManager instance;
        [Header("Result UI")]
        public ResultData resultData;

        #endregion

        #region SerializeField

        [SerializeField] private GameObject _resultPanel;
        [SerializeField] private Sprite[] _animalSprites;
        [SerializeField] private Sprite[] _cardBgSprites;
        [SerializeField] private AudioClip[] _animalsAudio;
        [SerializeField] private Image _cardImage;
        [SerializeField] private Image _animalImage;
        [SerializeField] private TMP_Text _wonText;
        [SerializeField] private Transform _allNumberParents;
        [SerializeField] private Transform _targetTransform;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private Text _winNumberText;
        [SerializeField] private GameObject punchAudio;
        #endregion


        #region PrivateVariables
        /// <summary>
        /// Held so both HideAll and ShowWinAnimation can stop a run that is still going.
        /// </summary>
        private IEnumerator _winAnimationRoutine;
        #endregion

        #region UnityMethods
        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            HideAll();
        }
        #endregion
        #region PublicMethods

        public void HideAll()
        {
            _wonText.text = "";
            _winNumberText.text = "";
            _resultPanel.SetActive(false);
            if (_winAnimationRoutine != null)
            {
                StopCoroutine(_winAnimationRoutine);

            }
            if (_audioSource.isPlaying)
            {
                _audioSource.Stop();
            }

        }

        public void ShowWinAnimation(ResultData m_resultData, Action<ResultData> callBack)
        {
            if (_winAnimationRoutine != null)
            {
                StopCoroutine(_winAnimationRoutine);
            }
            _winAnimationRoutine = WaitAndShowAnimation(m_resultData, callBack);
            StartCoroutine(_winAnimationRoutine);

        }
        #endregion
        #region PrivateMethods

        IEnumerator WaitAndShowAnimation(ResultData m_resultData, Action<ResultData> callBack)
        {
            // The number is 1-based, so "5" gives index 4. Bounds are checked against
            // _animalsAudio.Length, and the same index is then used for the child cards, card
            // backgrounds and animal sprites.
            int index = int.Parse(m_resultData.number) - 1;
            if (index >= 0 && index < _animalsAudio.Length)
            {
                // One iteration means one full sweep over every card before the count-up begins.
                int numberOfIteration = 1;
                float waitingTimeForNextPunch = 0.2f;
                int iterationCount = 0;
                while (iterationCount < numberOfIteration)
                {

                    for (int i = 0; i < _allNumberParents.childCount; i++)
                    {
                        StartCoroutine(WaitAndShowPunchAnimation(_allNumberParents.GetChild(i)));
                        // Each punch creates a copy of punchAudio under this object, destroyed
                        // after one second.
                        Destroy(Instantiate(punchAudio, transform), 1);
                        yield return new WaitForSeconds(waitingTimeForNextPunch);
                    }
                    iterationCount++;
                }

                iterationCount = 0;

                // The <= makes the winning card take the last punch; index 2 punches children 0, 1
                // and 2.
                while (iterationCount <= index)
                {
                    StartCoroutine(WaitAndShowPunchAnimation(_allNumberParents.GetChild(iterationCount)));
                    Destroy(Instantiate(punchAudio, transform), 1);
                    yield return new WaitForSeconds(waitingTimeForNextPunch);
                    iterationCount++;
                }


                _resultPanel.SetActive(true);
                Transform winingCard = _allNumberParents.GetChild(index);
                _cardImage.sprite = _cardBgSprites[index];
                _animalImage.sprite = _animalSprites[index];
                _winNumberText.text = m_resultData.number;


                _cardImage.transform.position = winingCard.position;
                // The local position is assigned last, so the card image starts at the winning
                // card's local coordinates.
                _cardImage.transform.localPosition = winingCard.localPosition;

                // Move and scale both take one second, matching the wait below.
                _cardImage.transform.DOMove(_targetTransform.position, 1);
                _cardImage.transform.DOScale(_targetTransform.localScale, 1);


                yield return new WaitForSeconds(1);

                _audioSource.clip = _animalsAudio[index];
                _audioSource.Play();

                if (m_resultData.winningAmount > 0)
                {
                    _wonText.text = "You Won " + UIUtility.MakeString(m_resultData.winningAmount);
                }

                // The callback fires right after the animal sound starts, while the panel still
                // has seven seconds on screen.
                callBack?.Invoke(m_resultData);

                yield return new WaitForSeconds(7);

                HideAll();

            }
            // When the index is out of range, only this end-of-frame yield runs: nothing is shown
            // and the callback is never called.
            yield return new WaitForEndOfFrame();
        }

        IEnumerator WaitAndShowPunchAnimation(Transform childTransform)
        {
            // Each punch resets scale to 1, shrinks to zero in 0.2 s, then grows back with an
            // OutBack overshoot over 0.5 s.
            childTransform.localScale = Vector3.one;
            childTransform.DOScale(Vector3.zero, .2f);
            yield return new WaitForSeconds(.2f);
            childTransform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack);
        }
        #endregion
    }
}
