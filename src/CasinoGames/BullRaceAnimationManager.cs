/*
 * Plays a timed bull race that shows a given result. ShowAnimation first calls StopAnimation,
 * which stops the previous coroutine, puts the bulls back at their recorded positions and hides
 * the panels. It then starts a coroutine that plays sound and sets a flag that makes Update scroll
 * the background. The coroutine tweens every bull's x to random points in stages, moves only the
 * winning bull further ahead, and slides the finish line in. It then shows the win panel for 2 s,
 * calls StopAnimation again and hands the result to the callback. Bull wrappers are appended in
 * Start, one for each child of the bulls parent.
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
    public class BullRaceAnimationManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it holds whichever instance woke last.
        /// </summary>
        public static BullRaceAnimationManager instance;
        [SerializeField] private RawImage _bgImage;
        [SerializeField] private Transform _bullsParentTransform;
        [SerializeField] private List<BullData> _bullData;
        [SerializeField] private Transform animationInitialPos;
        [SerializeField] private Transform animationEndPos;
        [SerializeField] private Transform finishLine;
        [SerializeField] private GameObject animationParentObj;
        [SerializeField] private WinBgUI _winBgUI;
        public Vector2 bgScrollingSpeed;
        private Vector3 finishLineInitialPos;
        private bool _isScrollBg;
        private IEnumerator _animationRoutine;
        [SerializeField]private AudioSource _bullRunSound;

        [Serializable]
        public class WinBgUI
        {
            public GameObject parentObj;
            public GameObject winBg;
            public Image numberBg;
            public Image bullImage;
            public TMP_Text bonusText;
            public TMP_Text winAmt;
            public Sprite[] bullSprites;
            public Sprite[] numberSprites;

            public void ToggleUi(bool isShow)
            {
                parentObj.SetActive(isShow);
            }

            public void ShowWinNumber(ResultData m_resultData)
            {
                // The result number is a 1-based bull index; a non-integer string makes int.Parse
                // throw before any UI changes.
                var num = int.Parse(m_resultData.number);
                
                if(m_resultData.winningAmount>0)
                {
                    winBg.SetActive(true);
                    winAmt.text = "You Won " + UIUtility.MakeString(m_resultData.winningAmount);
                }
                else
                {
                    winBg.SetActive(false);
                }

                // Only multipliers above 1 are shown, e.g. bonus 3 gives "X3"; 1 or less clears
                // the text.
                if(m_resultData.bonus > 1)
                {
                    bonusText.text = "X" + m_resultData.bonus;
                }
                else
                {
                    bonusText.text = "";
                }
                ToggleUi(true);
                // num 1 maps to element 0 of the sprite arrays. When num is out of range it is
                // only logged, and the panel keeps its previous sprites.
                if (num > 0 && num <= bullSprites.Length)
                {
                    numberBg.sprite = numberSprites[num - 1];
                    bullImage.sprite = bullSprites[num - 1];
                }
                else
                {
                    Debug.Log("Index out of range Exception found length not matchced num = " + num + "  length = " + bullSprites.Length);
                }

            }
        }

        [Serializable]
        public class BullData
        {
            private Transform bullTranform;
            private Animator bullAnimator;
            public const float HORSE_MIN_MOVE_DURATION = 1.5f;
            public const float HORSE_MAX_MOVE_DURATION = 2f;
            private Vector3 initialPos;
            /// <summary>
            /// Disables the animator and records the current position as the reset point, so
            /// wrappers built in Init reset to the layout the scene starts with.
            /// </summary>
            public BullData(Transform m_bullTransform)
            {
                this.bullTranform = m_bullTransform;
                bullAnimator = bullTranform.GetComponent<Animator>();
                bullAnimator.enabled = false;
                initialPos = bullTranform.position;
            }

            /// <summary>
            /// Only x is randomised inside [m_minPosX, m_maxPosX]; y and z are kept, and the tween
            /// runs at constant speed.
            /// </summary>
            public void MoveBull(float m_minPosX, float m_maxPosX,float moveDuration)
            {
                var pos = bullTranform.position;
                pos.x = UnityEngine.Random.Range(m_minPosX, m_maxPosX);
                bullTranform.DOMove(pos, moveDuration).SetEase(Ease.Linear);

            }

            public void ToggleAnimator(bool m_isShow)
            {
                this.bullAnimator.enabled = m_isShow;
            }

            public void ResetAllPos()
            {

                bullAnimator.enabled = false;
                bullTranform.position = initialPos;
            }
        }


        private void Awake()
        {
            instance = this;
        }
        void Start()
        {
            _bullRunSound.Stop();
            Init();
        }

        private void Init()
        {
            for (int i = 0; i < this._bullsParentTransform.childCount; i++)
            {
                // Children are wrapped in hierarchy order, so child i is bull number i + 1 when
                // the winner is looked up.
                this._bullData.Add(new BullData(this._bullsParentTransform.GetChild(i)));
            }
            animationParentObj.SetActive(false);
            finishLineInitialPos = finishLine.transform.position;
            _winBgUI.ToggleUi(false);
        }

        private void Update()
        {
            if (_isScrollBg)
            {
                // Offsetting the uvRect position shifts the texture inside the image, with
                // bgScrollingSpeed in UV units per second; the rect size is kept.
                _bgImage.uvRect = new Rect(_bgImage.uvRect.position + this.bgScrollingSpeed * Time.deltaTime, _bgImage.uvRect.size);
            }
        }

        /// <summary>
        /// Used both to cancel a race early and as the coroutine's own last step, so both paths
        /// share the same cleanup.
        /// </summary>
        public void StopAnimation()
        {
            _bullRunSound.Stop();
            if (_animationRoutine != null)
            {
                StopCoroutine(_animationRoutine);
            }
            foreach (var bull in _bullData)
            {
                bull.ResetAllPos();
            }
            animationParentObj.SetActive(false);
            _winBgUI.ToggleUi(false);
        }

        public void ShowAnimation(ResultData m_resultData, Action<ResultData> m_callBack)
        {
            StopAnimation();
            // The enumerator is kept so that StopAnimation can stop this exact routine.
            _animationRoutine = WaitAndShowAnimation(m_resultData, m_callBack);
            StartCoroutine(_animationRoutine);
        }

        /// <summary>
        /// The whole run takes about 20.8 s: 4 + 4 + 5 + 5 s of racing, 0.8 s for the finish line
        /// and 2 s of the win panel.
        /// </summary>
        private IEnumerator WaitAndShowAnimation(ResultData m_resultData, Action<ResultData> m_callBack)
        {
            finishLine.transform.position = finishLineInitialPos;
            _winBgUI.ToggleUi(false);
            _bullRunSound.Play();
            animationParentObj.SetActive(true);
            _isScrollBg = true;
            // totalGap is initial x minus end x. For example, initial 0 and end 1000 give -1000,
            // so -0.6 times the gap is +600 and the first range is 0..600, heading toward the end.
            var totalGap = animationInitialPos.position.x - animationEndPos.position.x;
            var minXPos = animationInitialPos.position.x;
            var maxXPos = minXPos + (totalGap * -0.6f);
            var durationPer = 4f;

            for (int i = 0; i < _bullData.Count; i++)
            {
                _bullData[i].MoveBull(minXPos, maxXPos, durationPer);
                _bullData[i].ToggleAnimator(true);
            }
            yield return new WaitForSeconds(durationPer);

            // With the same example, the second stage spreads the bulls between 300 and 700.
            minXPos = animationInitialPos.position.x + (totalGap * -0.3f);
            maxXPos = animationInitialPos.position.x + (totalGap * -0.7f);
            durationPer = 4f;
            for (int i = 0; i < _bullData.Count; i++)
            {
                _bullData[i].MoveBull(minXPos, maxXPos, durationPer);
            }
            yield return new WaitForSeconds(durationPer);


            minXPos = animationInitialPos.position.x + (totalGap * -0.3f);
            maxXPos = animationInitialPos.position.x + (totalGap * -0.75f);
            durationPer = 5f;
            // No new tween starts during this 5 s wait; the bulls stay where the second stage left
            // them while the background keeps scrolling.
            yield return new WaitForSeconds(durationPer);
            // In the example, the winner's range is 800..950, ahead of the 300..700 band where the
            // others stopped.
            minXPos = animationInitialPos.position.x + (totalGap * -0.8f);
            maxXPos = animationInitialPos.position.x + (totalGap * -0.95f);
            durationPer = 5f;
            int winNumber = int.Parse(m_resultData.number);
            // If the number is outside 1..bull count, no bull pulls ahead, but the race still runs
            // to the end.
            if (winNumber > 0 && winNumber <= _bullData.Count)
            {
                _bullData[winNumber - 1].MoveBull(minXPos, maxXPos, durationPer);
            }
            yield return new WaitForSeconds(durationPer);

            durationPer = 0.8f;
            var targetPosition = finishLine.transform.position;
            // The finish line is tweened to 100 units past the end marker's x, keeping its y and
            // z.
            targetPosition.x = animationEndPos.position.x + 100f;
            finishLine.DOMove(targetPosition, durationPer).SetEase(Ease.Linear);

            yield return new WaitForSeconds(durationPer);
            _isScrollBg = false;
            _bullRunSound.Stop();
            for (int i = 0; i < _bullData.Count; i++)
            {
                _bullData[i].ToggleAnimator(false);
            }

            _winBgUI.ShowWinNumber(m_resultData);
            yield return new WaitForSeconds(2f);

            StopAnimation();
            // The callback runs after cleanup, so the race UI is already hidden when the caller
            // gets the result.
            m_callBack?.Invoke(m_resultData);
        }
    }
}
