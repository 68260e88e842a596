/*
 * Plays a horse race for a given result and then reports back through a callback. ShowAnimation
 * stops any race in progress and starts a coroutine. The coroutine opens the starting doors and
 * runs the front-view horses for one second. It then switches to a side view with a scrolling
 * background, where every horse moves to random positions in timed stages, and afterwards only the
 * winning horse is pushed near the end. Finally the finish line slides in and the win panel shows
 * for two seconds. HorseData wraps one lane's transforms and remembers their starting state, so
 * StopAnimation can snap everything back between races.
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
    public class HorseAnimationController : MonoBehaviour
    {
        #region PublicVariables

        /// <summary>
        /// Assigned in Awake, so the last instance to wake is the one reached through this field.
        /// </summary>
        public static HorseAnimationController instance;
        /// <summary>
        /// Added to the background's UV origin every frame while scrolling, scaled by
        /// Time.deltaTime, so the value is in UV units per second.
        /// </summary>
        public Vector2 bgScrollingSpeed;
        #endregion

        #region SerializeField

        [SerializeField] private RawImage _bgImage;
        [SerializeField] private WinBgUI _winBgUI;
        [SerializeField] private Transform frontRunHorseParent;
        [SerializeField] private Transform sideRunHorseParent;
        /// <summary>
        /// Filled by Init with one entry per front-run child, in child order; a result number n
        /// maps to entry n - 1.
        /// </summary>
        [SerializeField] private List<HorseData> _horseData;
        /// <summary>
        /// The x distance between this and sideRunEndPos is the track length; every stage position
        /// is a fraction of it.
        /// </summary>
        [SerializeField] private Transform sideRunInitialPos;
        [SerializeField] private Transform sideRunEndPos;
        [SerializeField] private Transform finishLine;
        [SerializeField] private GameObject frontRunAnimationParent;
        [SerializeField] private GameObject sideRunAnimationParent;
        [SerializeField] private AudioSource _horseRaceSound;
        [SerializeField] private AudioSource _horseScreamSound;
        #endregion
        #region PrivateVariables

        /// <summary>
        /// Captured once in Init, so each race starts the finish line from the same place even
        /// after the previous race moved it.
        /// </summary>
        private Vector3 finishLineInitialPos;
        /// <summary>
        /// True only from the side-view switch until the finish line has arrived; Update reads it
        /// to scroll the background.
        /// </summary>
        private bool _isScrollBg = false;
        /// <summary>
        /// Held so StopAnimation can cut a race short when it is interrupted or restarted.
        /// </summary>
        private IEnumerator _animationRoutine;
        #endregion
        #region Serializable_Class

        [Serializable]
        public class WinBgUI
        {
            public GameObject parentObj;
            public GameObject winBg;
            public Image numberBg;
            public Image horseImage;
            public TMP_Text horseNumber;
            public TMP_Text horseName;
            public TMP_Text bonusText;
            public TMP_Text winAmt;
            public Sprite redBg;
            public Sprite blackBg;
            public Sprite[] horseSprites;
            /// <summary>
            /// Indexed by result number minus one; ShowWinNumber reads it only when the number is
            /// from 1 to the array length.
            /// </summary>
            public readonly string[] HORSE_NAME = new string[]
            {
                "Badal",
                "Shera",
                "Toofan",
                "Hira",
                "Lucky",
                "Tiger",
                "Tarzan",
                "Raftar",
                "Jeet",
                "Lucky",
                "Baazigar",
                "Chetak"
            };
            public void ToggleUi(bool isShow)
            {
                parentObj.SetActive(isShow);
            }

            public void ShowWinNumber(ResultData m_resultData)
            {
                // int.Parse throws on text that is not a whole number, so the panel would never be
                // shown for such a result.
                int num = int.Parse(m_resultData.number);

                // The won banner appears only for a positive amount; zero hides it.
                if (m_resultData.winningAmount > 0)
                {
                    winBg.SetActive(true);
                    winAmt.text = "You Won " + UIUtility.MakeString(m_resultData.winningAmount);

                }
                else
                {
                    winBg.SetActive(false);
                }

                // The multiplier is shown only above 1, so a bonus of 3 displays "X3", while 1 or
                // less clears the text.
                if (m_resultData.bonus > 1)
                {
                    bonusText.text = "X" + m_resultData.bonus;

                }
                else
                {

                    bonusText.text = "";

                }

                ToggleUi(true);

                // set the right bg for the number 1-12 :- 3,4,6,11,12 - black 0r else is red
                if (num == 3 || num == 4 || num == 6 || num == 11 || num == 12)
                {
                    numberBg.sprite = blackBg;
                }
                else
                {
                    numberBg.sprite = redBg;
                }

                // For number 5 this uses HORSE_NAME[4] and horseSprites[4]; the same index serves
                // both arrays.
                if (num > 0 && num <= HORSE_NAME.Length)
                {
                    // set name and image for the image
                    horseName.text = HORSE_NAME[num - 1];
                    horseImage.sprite = horseSprites[num - 1];
                    horseNumber.text = num.ToString();
                }
                else
                {
                    // For an out-of-range number the panel stays visible, but the name, image and
                    // number keep whatever they showed before.
                    Debug.Log("Index out of range Exception found length not matchced num = " + num.ToString() + "  length = " + HORSE_NAME.Length.ToString());
                }
            }
        }

        [Serializable]
        public class HorseData
        {
            /// <summary>
            /// Door angles are in degrees about the local up axis; both doors tween over
            /// DOOR_ANIM_TIME seconds.
            /// </summary>
            public const float LEFT_DOOR_OPEN_ANGLE = 90f;
            public const float RIGHT_DOOR_OPEN_ANGLE = -120f;
            public const float DOOR_ANIM_TIME = 0.1f;

            /// <summary>
            /// Each front horse draws its own duration between these bounds, so the horses reach
            /// their targets at different moments.
            /// </summary>
            public const float HORSE_MIN_MOVE_DURATION = 1.5f;
            public const float HORSE_MAX_MOVE_DURATION = 2f;
            private Transform frontRunHorse;
            private Transform sideRunHorse;
            private Transform frontRunHorseTargetPos;
            private Animator frontRunHorseAnimator;
            private Animator sideRunHorseAnimator;
            private Transform leftDoor;
            private Transform rightDoor;
            private Vector3 frontHorseInitialPos;
            private Vector3 sideHorseInitialPos;
            private Quaternion leftDoorInitialRot;
            private Quaternion rightDoorInitialRot;

            public void ShowDoorOpenAnimation()
            {

                // DOLocalRotate sets absolute local angles rather than adding to the current
                // rotation, so the doors always end at the same open pose.
                leftDoor.DOLocalRotate(Vector3.up * LEFT_DOOR_OPEN_ANGLE, DOOR_ANIM_TIME, RotateMode.Fast);
                rightDoor.DOLocalRotate(Vector3.up * RIGHT_DOOR_OPEN_ANGLE, DOOR_ANIM_TIME, RotateMode.Fast);
            }

            public void ShowHorseFrontRunAnimation()
            {
                frontRunHorseAnimator.enabled = true;
                // The animator runs only while the horse moves; the tween targets TargetPos's
                // world position at a constant speed.
                frontRunHorse.transform.DOMove(frontRunHorseTargetPos.position, UnityEngine.Random.Range(HORSE_MIN_MOVE_DURATION, HORSE_MAX_MOVE_DURATION)).SetEase(Ease.Linear);
            }

            public HorseData(Transform frontRunHorseTransform, Transform sideRunHorseTransform)
            {
                // The lane must have children named Horse, TargetPos, LeftDoor and RightDoor,
                // because the lines below read them at once. The Animator comes from the same
                // Horse child.
                CommonUtility.TryGetComponentInChild<Transform>(frontRunHorseTransform, "Horse", out frontRunHorse);
                CommonUtility.TryGetComponentInChild<Transform>(frontRunHorseTransform, "TargetPos", out frontRunHorseTargetPos);
                CommonUtility.TryGetComponentInChild<Transform>(frontRunHorseTransform, "LeftDoor", out leftDoor);
                CommonUtility.TryGetComponentInChild<Transform>(frontRunHorseTransform, "RightDoor", out rightDoor);
                CommonUtility.TryGetComponentInChild<Animator>(frontRunHorseTransform, "Horse", out frontRunHorseAnimator);
                // Animators start disabled so the horses stand still until a race begins.
                this.frontRunHorseAnimator.enabled = false;
                sideRunHorse = sideRunHorseTransform;
                sideRunHorseAnimator = sideRunHorse.GetComponent<Animator>();
                sideRunHorseAnimator.enabled = false;
                // These starting world positions and door rotations are what ResetAllPos restores.
                frontHorseInitialPos = frontRunHorse.transform.position;
                sideHorseInitialPos = sideRunHorse.transform.position;
                leftDoorInitialRot = leftDoor.localRotation;
                rightDoorInitialRot = rightDoor.localRotation;
            }

            /// <summary>
            /// Only x changes: the horse tweens to a random x between the two bounds, keeping its
            /// current y and z.
            /// </summary>
            public void MoveSideRunHorse(float m_minPosX, float m_maxPosX, float moveDuration)
            {
                Vector3 finalMovePos = sideRunHorse.position;
                finalMovePos.x = UnityEngine.Random.Range(m_minPosX, m_maxPosX);
                sideRunHorse.transform.DOMove(finalMovePos, moveDuration).SetEase(Ease.Linear);

            }

            public void ToggleSideRunHorseAnimator(bool m_isShow)
            {
                sideRunHorseAnimator.enabled = m_isShow;
            }

            public void ResetAllPos()
            {
                // Running tweens are killed before the snap back; otherwise a tween in progress
                // would keep moving the transform after the reset.
                frontRunHorse.DOKill();
                sideRunHorse.DOKill();
                this.frontRunHorseAnimator.enabled = false;
                sideRunHorseAnimator.enabled = false;
                frontRunHorse.transform.position = frontHorseInitialPos;
                sideRunHorse.transform.position = sideHorseInitialPos;
                leftDoor.DOKill();
                rightDoor.DOKill();
                leftDoor.localRotation = leftDoorInitialRot;
                rightDoor.localRotation = rightDoorInitialRot;
            }
        }
        #endregion
        #region UnityMethods

        void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            _horseRaceSound.Stop();
            Init();
        }

        void Init()
        {
            // Child i of the front parent is paired with child i of the side parent, so the side
            // parent needs at least as many children.
            for (int i = 0; i < frontRunHorseParent.childCount; i++)
            {
                _horseData.Add(new HorseData(frontRunHorseParent.GetChild(i), sideRunHorseParent.GetChild(i)));
            }
            frontRunAnimationParent.SetActive(false);
            sideRunAnimationParent.SetActive(false);
            finishLineInitialPos = finishLine.transform.position;
            _winBgUI.ToggleUi(false);

        }


        // Update is called once per frame
        void Update()
        {
            if (_isScrollBg)
            {
                // Only the UV origin shifts and the size stays the same. For example, a speed of
                // (0.5, 0) at 60 frames per second adds about 0.0083 to x each frame.
                _bgImage.uvRect = new Rect(_bgImage.uvRect.position + bgScrollingSpeed * Time.deltaTime, _bgImage.uvRect.size);
            }
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Called before every new race and at the end of each one. It stops the sound and the
        /// coroutine, resets every lane, and hides both views and the win panel.
        /// </summary>
        public void StopAnimation()
        {
            _horseRaceSound.Stop();
            if (_animationRoutine != null)
            {
                StopCoroutine(_animationRoutine);
            }
            foreach (var horseElements in _horseData)
            {
                horseElements.ResetAllPos();
            }

            frontRunAnimationParent.SetActive(false);
            sideRunAnimationParent.SetActive(false);
            _winBgUI.ToggleUi(false);

        }

        /// <summary>
        /// Stopping first means a second call restarts the race instead of running two coroutines
        /// on the same horses.
        /// </summary>
        public void ShowAnimation(ResultData m_resultData, Action<ResultData> m_callBack)
        {
            StopAnimation();
            _animationRoutine = WaitAndShowHorseFrontAnimation(m_resultData, m_callBack);
            StartCoroutine(_animationRoutine);
        }
        #endregion
        #region PrivateMethods

        private IEnumerator WaitAndShowHorseFrontAnimation(ResultData m_resultData, Action<ResultData> m_callBack)
        {
            // Moves the finish line back from where the previous race left it.
            finishLine.transform.position = finishLineInitialPos;

            frontRunAnimationParent.SetActive(true);
            sideRunAnimationParent.SetActive(false);
            _winBgUI.ToggleUi(false);

            for (int i = 0; i < _horseData.Count; i++)
            {
                _horseData[i].ResetAllPos();
                _horseData[i].ShowDoorOpenAnimation();
                _horseData[i].ShowHorseFrontRunAnimation();
            }
            //play horse race sound
            _horseRaceSound.Play();
            // The front view lasts one second while the doors open and the front horses run.
            yield return new WaitForSeconds(1.0f);
            frontRunAnimationParent.SetActive(false);
            sideRunAnimationParent.SetActive(true);

            _isScrollBg = true;

            // maxX works out to a point 40% of the way from start to end. For example, with start
            // x 100 and end x 1100, totalGap is -1000 and maxX is 100 + 400 = 500.
            float totalGap = sideRunInitialPos.position.x - sideRunEndPos.position.x;
            float minX = sideRunInitialPos.position.x;
            float maxX = minX + totalGap * -0.4f;
            // Each stage waits exactly as long as its tweens, so the next stage begins as the
            // previous moves end.
            float animDuration = 5f;

            //Aanimal moved from start to 40%
            for (int i = 0; i < _horseData.Count; i++)
            {
                _horseData[i].MoveSideRunHorse(minX, maxX, animDuration);
                // Side-view animators are switched on here only and switched off after the finish.
                _horseData[i].ToggleSideRunHorseAnimator(true);
            }
            yield return new WaitForSeconds(animDuration);

            //Aanimal moved to 30% - 40%
            minX = sideRunInitialPos.position.x + totalGap * -0.3f;
            maxX = sideRunInitialPos.position.x + totalGap * -0.4f;
            animDuration = 5f;
            for (int i = 0; i < _horseData.Count; i++)
            {
                _horseData[i].MoveSideRunHorse(minX, maxX, animDuration);
            }
            yield return new WaitForSeconds(animDuration);

            //Aanimal moved to 30% - 60%
            minX = sideRunInitialPos.position.x + totalGap * -0.3f;
            maxX = sideRunInitialPos.position.x + totalGap * -0.6f;
            animDuration = 5f;
            for (int i = 0; i < _horseData.Count; i++)
            {
                _horseData[i].MoveSideRunHorse(minX, maxX, animDuration);
            }
            yield return new WaitForSeconds(animDuration);


            //Aanimal moved to 40% - 75%
            minX = sideRunInitialPos.position.x + totalGap * -0.4f;
            maxX = sideRunInitialPos.position.x + totalGap * -0.75f;
            animDuration = 10f;
            for (int i = 0; i < _horseData.Count; i++)
            {
                _horseData[i].MoveSideRunHorse(minX, maxX, animDuration);
            }
            yield return new WaitForSeconds(animDuration);

            //Winning horse moved to winning position 80% - 95%
            minX = sideRunInitialPos.position.x + totalGap * -0.8f;
            maxX = sideRunInitialPos.position.x + totalGap * -0.95f;
            animDuration = 5f;

            // The result number is 1-based, so "4" moves _horseData[3]. For an out-of-range number
            // no horse moves, but the five-second wait still happens.
            int winningHorseIndex = int.Parse(m_resultData.number);

            if (winningHorseIndex > 0 && winningHorseIndex <= _horseData.Count)
            {
                // Only the winner goes to 80–95% of the track; the other horses stay where the
                // previous stage left them.
                _horseData[winningHorseIndex - 1].MoveSideRunHorse(minX, maxX, animDuration);
            }
            yield return new WaitForSeconds(animDuration);


            //finish line moving
            animDuration = 0.8f;
            Vector3 finishTargetPos = finishLine.transform.position;
            // The target x is 100 world units beyond the end marker's x.
            finishTargetPos.x = sideRunEndPos.position.x + 100;
            finishLine.DOMove(finishTargetPos, animDuration).SetEase(Ease.Linear);
            yield return new WaitForSeconds(animDuration);

            // Scrolling stops once the finish line arrives, and the horses' run animations stop
            // just below.
            _isScrollBg = false;

            _horseRaceSound.Stop();
            _horseScreamSound.Play();

            for (int i = 0; i < _horseData.Count; i++)
            {
                _horseData[i].ToggleSideRunHorseAnimator(false);
            }

            // The panel stays for two seconds, then StopAnimation hides it and resets the lanes
            // before the callback receives the result.
            _winBgUI.ShowWinNumber(m_resultData);
            yield return new WaitForSeconds(2f);
            StopAnimation();
            m_callBack?.Invoke(m_resultData);
        }
        #endregion

    }
}
