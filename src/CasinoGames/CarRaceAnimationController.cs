/*
 * Plays a timed vertical car race that shows a given result. ShowAnimation calls StopAnimation,
 * which kills tweens, resets the cars and hides the panels, and then starts a coroutine. That
 * coroutine scrolls the background through a flag read in Update, tweens every car's y to random
 * points in three stages, and pushes only the winning car near the end in the last stage. It then
 * slides the finish line in, shows the winning number, and shows a win popup when there are
 * winnings. After 2 s it cleans up through StopAnimation and invokes the callback. Car wrappers
 * are built in Start, one for each child of the cars parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class CarRaceAnimationController : MonoBehaviour
    {
        public static CarRaceAnimationController instance;
        [SerializeField] private RawImage _bgImage;
        [SerializeField] private GameObject _animationParent;
        [SerializeField] private Transform allCarsParent;
        [SerializeField] private Transform initialPos;
        [SerializeField] private Transform endPos;
        [SerializeField] private Transform finishLine;
        [SerializeField] private WinBgUI _winBgUI;
        [SerializeField] private List<CarData> _carData;
        [SerializeField] private AudioSource _carRaceAudio;
        [SerializeField] private GameObject _winPopUp;
        [SerializeField] private TMP_Text _winText;


        public GameObject dummy;

        public Vector2 bgScrollingSpeed;
        private Vector3 _finishLineInitialPos;
        private bool _isScrollBg;
        private IEnumerator _animationRoutine;


        [Serializable]
        public class WinBgUI
        {
            public GameObject parentObj;
            public Image carImage;
            public TMP_Text carNumber;
            public Image[] allCarsInBets;

            public void ToggleUi(bool isShow)
            {
                this.parentObj.SetActive(isShow);
            }

            public void ShowWinNumber(int num)
            {
                this.ToggleUi(true);
                carNumber.text = num.ToString();
                // Expects num in 1..allCarsInBets.Length because it reads element num - 1; the
                // winning car image takes that bet image's colour.
                carImage.color = allCarsInBets[num - 1].color;
            }
        }
        [Serializable]
        public class CarData
        {
            private Transform car;
            private Vector3 initialPos;

            public CarData(Transform carTransform)
            {
                car = carTransform;
                this.initialPos = car.position;
            }

            /// <summary>
            /// Only y is randomised inside [m_minPosY, m_maxPosY]; x and z are kept, with linear
            /// easing.
            /// </summary>
            public void MoveCar(float m_minPosY, float m_maxPosY, float moveDuration)
            {
                var pos = car.position;
                pos.y = UnityEngine.Random.Range(m_minPosY, m_maxPosY);
                car.DOMove(pos, moveDuration).SetEase(Ease.Linear);
            }

            public void ResetAllPos()
            {
                // Killing the tweens first stops a running move from carrying the car away again
                // after it snaps back.
                car.DOKill();
                car.transform.position = this.initialPos;
            }
        }

        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            _carRaceAudio.Stop();
            Init();
        }

        private void Init()
        {
            for (int i = 0; i < allCarsParent.childCount; i++)
            {
                // Children are wrapped in hierarchy order, so child i is car number i + 1.
                _carData.Add(new CarData(allCarsParent.GetChild(i)));
            }
            _animationParent.SetActive(false);
            _finishLineInitialPos = finishLine.transform.position;
            _winBgUI.ToggleUi(false);
            _winPopUp.SetActive(false);
        }

        private void Update()
        {
            if (_isScrollBg)
            {
                // The texture scrolls by bgScrollingSpeed UV units per second while the race flag
                // is set.
                _bgImage.uvRect = new Rect(_bgImage.uvRect.position + this.bgScrollingSpeed * Time.deltaTime, _bgImage.uvRect.size);
            }
        }

        public void StopAnimation()
        {
            _carRaceAudio.Stop();
            if (_animationRoutine != null)
            {
                StopCoroutine(_animationRoutine);
            }
            for (int i = 0; i < _carData.Count; i++)
            {
                _carData[i].ResetAllPos();
            }
            _winBgUI.ToggleUi(false);
            _animationParent.SetActive(false);
            _winPopUp.SetActive(false);
        }

        public void ShowAnimation(ResultData m_resultData, Action<ResultData> m_callBack)
        {
            this.StopAnimation();
            _animationRoutine = WaitAndShowAnimation(m_resultData, m_callBack);
            StartCoroutine(_animationRoutine);
        }

        /// <summary>
        /// The whole run takes about 17.8 s: 3 + 5 + 5 + 2 s of racing, 0.8 s for the finish line
        /// and 2 s of result display.
        /// </summary>
        private IEnumerator WaitAndShowAnimation(ResultData m_resultData, Action<ResultData> m_callBack)
        {
            finishLine.transform.position = _finishLineInitialPos;
            _animationParent.SetActive(true);
            _winBgUI.ToggleUi(false);
            _isScrollBg = true;
            for (int i = 0; i < _carData.Count; i++)
            {
                _carData[i].ResetAllPos();
            }

            // totalGap is end y minus initial y. For example, 0 to 1000 gives a first stage spread
            // of 0..600 over 3 s.
            var totalGap = endPos.position.y - initialPos.position.y;
            var minYPos = initialPos.position.y;
            var maxYPos = minYPos + (totalGap * 0.60f);
            float durationPer = 3f;
            _carRaceAudio.Play();
            for (int i = 0; i < _carData.Count; i++)
            {
                _carData[i].MoveCar(minYPos, maxYPos, durationPer);
            }
            yield return new WaitForSeconds(durationPer);

            // With that example, stage two targets 300..700 over 5 s and stage three targets
            // 300..750.
            minYPos = initialPos.position.y + (totalGap * 0.3f);
            maxYPos = initialPos.position.y + (totalGap * 0.7f);
            durationPer = 5;
            for (int i = 0; i < _carData.Count; i++)
            {
                _carData[i].MoveCar(minYPos, maxYPos, durationPer);
            }
            yield return new WaitForSeconds(durationPer);

            minYPos = initialPos.position.y + (totalGap * 0.3f);
            maxYPos = initialPos.position.y + (totalGap * 0.75f);
            durationPer = 5;
            for (int i = 0; i < _carData.Count; i++)
            {
                _carData[i].MoveCar(minYPos, maxYPos, durationPer);
            }
            yield return new WaitForSeconds(durationPer);

            // In the example, the winner aims for 900..950 in the final 2 s, while the others are
            // re-randomised within the stage-three band of 300..750.
            var minPosY = initialPos.position.y + (totalGap * 0.9f);
            var maxPosY = initialPos.position.y + (totalGap * 0.95f);
            durationPer = 2;
            // A number outside 1..car count matches no index, so every car uses the ordinary band.
            // The int.Parse here throws on a non-integer result string.
            int winNumber = int.Parse(m_resultData.number);
            for (int i = 0; i < _carData.Count; i++)
            {
                if (i == winNumber - 1)
                {
                    _carData[i].MoveCar(minPosY, maxPosY, durationPer);
                }
                else
                {
                    _carData[i].MoveCar(minYPos, maxYPos, durationPer);
                }
            }

            yield return new WaitForSeconds(durationPer);
            durationPer = 0.8f;
            var pos = finishLine.transform.position;
            // The finish line ends 50 units below the end marker's y.
            pos.y = endPos.position.y + (-50f);
            finishLine.DOMove(pos, durationPer).SetEase(Ease.Linear);
            yield return new WaitForSeconds(durationPer);
            _isScrollBg = false;
            _carRaceAudio.Stop();

            _winBgUI.ShowWinNumber(winNumber);

            // Both branches wait 2 s, so the total timing is the same whether or not the popup
            // appears.
            if (m_resultData.winningAmount > 0)
            {
                _winPopUp.SetActive(true);
                _winText.text = "You Won " + UIUtility.MakeString(m_resultData.winningAmount);
                yield return new WaitForSeconds(2f);
                _winPopUp.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(2f);
            }
            
            

            StopAnimation();
            // The callback fires after the race UI is reset and hidden.
            m_callBack?.Invoke(m_resultData);

        }
    }
}
