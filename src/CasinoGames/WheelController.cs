/*
 * Spins a roulette-style wheel so it stops on a given result, along with a second wheel turning
 * the other way and an optional small last-win wheel. RotationProperties turns a result label into
 * a rotation angle from the slot's index in wheelNumbers. Its Init must record the wheel's
 * starting rotation before any spin, because every spin resets to it first. StartWheelRotation
 * runs the spin coroutine, which animates with DOTween, waits out the spin, updates the last-win
 * display and then calls back. StopWheelRotation cuts a spin short, and RotateWheelAt snaps
 * straight to a result when no spin is running.
 */
namespace CasinoGames
{
    using DG.Tweening;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class WheelController : MonoBehaviour
    {
        /// <summary>
        /// Inspector settings for the main wheel, plus the angle math that maps a result to a
        /// rotation.
        /// </summary>
        [System.Serializable]
        public class RotationProperties
        {
            [Header("Wheel Properties")]
            public Transform wheel;
            [Header("Wheel Properties")]
            public Transform wheel2;
            /// <summary>
            /// Length of the main spin in seconds; the coroutine waits this long before it shows
            /// the result.
            /// </summary>
            public float totalRotationTime;
            /// <summary>
            /// When isAddOffset is set, this many extra degrees go in full to the slot farthest
            /// from index 0 and shrink toward index 0.
            /// </summary>
            public float offsetValue;
            public Ease ease;
            public Ease wheel2Ease;
            /// <summary>
            /// Full turns added before the slot angle in an animated spin.
            /// </summary>
            public int numberOfWheelRotaion;
            public bool isPickWheelNumbersFromScript;
            public bool isAddOffset;
            /// <summary>
            /// Axis vector that is multiplied by the computed degrees, so it sets which local axis
            /// turns and in which direction.
            /// </summary>
            public Vector3 rotationAngle;
            [HideInInspector]
            public Quaternion initialWheelRotation;
            /// <summary>
            /// Slot labels in the order the wheel passes them; slot i sits i × 360 / length degrees
            /// from the starting rotation.
            /// </summary>
            [Header("Numbers")]
            public string[] wheelNumbers;
            /// <summary>
            /// Built-in label orders that Init can assign when isPickWheelNumbersFromScript is set.
            /// </summary>
            public readonly string[] WheelNumbersAmericanRoulette = { "18", "6", "21", "33", "16", "4", "23", "35", "14", "2", "37", "28", "9", "26", "30", "11", "7", "20", "32", "17", "5", "22", "34", "15", "3", "24", "36", "13", "1", "38", "27", "10", "25", "29", "12", "8", "19", "31" };
            public readonly string[] WheelNumbersRouletteTimer = {"37","26","3","35","12","28","7","29","18","22","9","31","14","20","1","33","16","24","5","10","23","8","30","11","36","13","27","6","34","17","25","2","21","4","19","15","32"};

            /// <summary>
            /// Returns the degrees to add to the starting rotation; a label that is not found falls
            /// back to index 0. With 38 slots, index 10 and 5 extra turns, the result is 360 / 38 ×
            /// 10 + 1800, about 1894.74, plus any offset. isAvoidExtraRotation drops the full turns
            /// so the value can be used for a static snap.
            /// </summary>
            public float GetRotationAmount(string m_winNumber, bool isAvoidExtraRotation=false)
            {
                int index = 0;
                float offset = 0;

                for (int i = 0; i < wheelNumbers.Length; i++)
                {
                    if (wheelNumbers[i] == m_winNumber)
                    {
                        index = i;
                        break;
                    }
                }
                if (isAddOffset)
                {
                    // OffsetNo is the slot's distance from index 0 going the shorter way round.
                    // With 38 slots, index 30 lies past the midpoint 19 and gives 8, so the offset
                    // is 8 / 19 × offsetValue.
                    int OffsetNo = 0;
                    if (index > wheelNumbers.Length / 2f)
                    {
                        OffsetNo = wheelNumbers.Length - index;
                    }
                    else
                    {
                        OffsetNo = index;
                    }

                    if (OffsetNo > 0)
                    {
                        offset = (float)OffsetNo / (float)(wheelNumbers.Length / 2);
                    }
                    offset *= offsetValue;
                }
                //x = 360 / Number of bits * index of winning number + number of wheel rotation in terms of angle
                if (isAvoidExtraRotation)
                {
                    return  360 / (float)wheelNumbers.Length * index + offset;
                }
                else
                {
                    return 360 / (float)wheelNumbers.Length * index + numberOfWheelRotaion * 360 + offset;
                }

              
            }

            /// <summary>
            /// Picks the built-in label order for the scene when asked to. It records the wheel's
            /// current local rotation as the base that every spin resets to.
            /// </summary>
            public void Init(Scenes m_sceneName)
            {
                if (isPickWheelNumbersFromScript)
                {
                    if (m_sceneName == Scenes.AmericanRoulette)
                    {
                        wheelNumbers = WheelNumbersAmericanRoulette;
                    }
                    else
                    {
                        wheelNumbers = WheelNumbersRouletteTimer;

                    }
                }

                initialWheelRotation = wheel.localRotation;
            }
        }

        public RotationProperties _rotationProperties;
        /// <summary>
        /// Stays set for the whole spin coroutine, including the waits after the spin;
        /// RotateWheelAt does nothing while it is set.
        /// </summary>
        private bool isWheelAnimationRunning = false;
        [SerializeField]
        private LastWinWheelUI _lastWinWheelUI;

        [SerializeField]
        private Text numberHighLight;

        /// <summary>
        /// Endless idle spin of wheel2, started by StartRotation.
        /// </summary>
        private Tween wheelRotationTween;

        private IEnumerator wheelRotatorRoutine;

        /// <summary>
        /// Resets the last-win display and hides the highlight; in RouletteTimer the second wheel
        /// also starts its idle spin.
        /// </summary>
        public void Init()
        {
            _lastWinWheelUI.Init();
            ToggleNumberHighLight(false);
            if (GameManager.instance.GetCurrentScene() == Scenes.RouletteTimer)
            {
                StartRotation();
            }
           
        }

        /// <summary>
        /// Shows or hides the highlight by toggling its parent object. When shown, the label is
        /// converted to the scene's local form.
        /// </summary>
        public void ToggleNumberHighLight(bool isShow, string num="")
        {
            if (numberHighLight != null)
            {
                numberHighLight.transform.parent.gameObject.SetActive(isShow);
                if (isShow == true)
                {
                    numberHighLight.text = CommonUtility.ConvertWheelNumberIntoLocalValue(num, GameManager.instance.GetCurrentScene());
                }
            }
        }

        /// <summary>
        /// Replaces any running spin. In AmericanRoulette the spin starts only after
        /// FunTargetTimerWheelController finishes enlarging the wheel; if that controller is
        /// absent, nothing spins and the callback is never called.
        /// </summary>
        protected void StartWheelRotation(ResultData resultData, System.Action<ResultData> callBack)
        {
            if (_rotationProperties == null)
            {
                Debug.LogError("Null Reference exception found wheel Properties not found");
                return;
            }

            if (wheelRotatorRoutine != null)
            {
                StopCoroutine(wheelRotatorRoutine);
            }

            if (GameManager.instance != null && GameManager.instance.GetCurrentScene() == Scenes.AmericanRoulette)
            {
                if (FunTargetTimerWheelController.instance != null)
                {
                    FunTargetTimerWheelController.instance.EnlargeWheel(delegate ()
                    {
                        wheelRotatorRoutine = WaitAndRotateWheel(resultData, callBack);
                        StartCoroutine(wheelRotatorRoutine);
                    });
                }
            }
            else
            {
                wheelRotatorRoutine = WaitAndRotateWheel(resultData, callBack);

                StartCoroutine(wheelRotatorRoutine);
            }
        }

        /// <summary>
        /// Snaps the wheels to show a result without animation. Rotations are applied from the
        /// saved base rotations, so repeated calls do not add up.
        /// </summary>
        public virtual void RotateWheelAt(string num, string bonus)
        {
            if (IsWheelAnimationRunning() == false)
            {
                _rotationProperties.wheel.localRotation = _rotationProperties.initialWheelRotation;
                _rotationProperties.wheel.Rotate(_rotationProperties.rotationAngle * _rotationProperties.GetRotationAmount(num, true));

                if (_lastWinWheelUI.wheel != null)
                {
                    // DOKill(true) completes any running tween, so it cannot keep turning the mini
                    // wheel after the snap.
                    _lastWinWheelUI.wheel.DOKill(true);
                    _lastWinWheelUI.wheel.localRotation = _lastWinWheelUI.initialWheelRotation;
                    _lastWinWheelUI.ballParent.gameObject.SetActive(true);
                    _lastWinWheelUI.ballParent.localRotation = _lastWinWheelUI.inititalBallParentRotation;
                    // The ball parent turns by the same angle as the mini wheel, but in the
                    // opposite direction.
                    _lastWinWheelUI.ballParent.Rotate(_lastWinWheelUI.rotationAngle * -_rotationProperties.GetRotationAmount(num, true));
                    _lastWinWheelUI.wheel.Rotate(_lastWinWheelUI.rotationAngle * _rotationProperties.GetRotationAmount(num, true));

                    if (_lastWinWheelUI.lastWinText != null)
                    {
                        TextProperties textProperties = CommonUtility.GetTextProperties(num);
                        _lastWinWheelUI.lastWinText.text = CommonUtility.ConvertWheelNumberIntoLocalValue(num, GameManager.instance.GetCurrentScene());
                        _lastWinWheelUI.lastWinText.color = textProperties.color;
                    }
                }
            }
        }

        public bool IsWheelAnimationRunning()
        {
            return isWheelAnimationRunning;
        }

        /// <summary>
        /// Turns wheel2 linearly without end, one full turn against rotationAngle every 10 seconds,
        /// added to its current rotation.
        /// </summary>
        public void StartRotation()
        {
            wheelRotationTween = _rotationProperties.wheel2.DOLocalRotate(_rotationProperties.rotationAngle * -360f, 10f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        }

        public void StopRotation()
        {
            if (wheelRotationTween != null)
            {
                if (wheelRotationTween.IsActive())
                {
                    wheelRotationTween.Kill();
                }
            }
        }

        /// <summary>
        /// Ends a spin early. It stops the sound and the coroutine, and completes the main and mini
        /// wheel tweens so they jump to their end rotations. Returns whether a spin was in
        /// progress; the result callback of a stopped spin is never called.
        /// </summary>
        public bool StopWheelRotation()
        {
            SoundManager.instance.StopSound(SoundTypes.wheelRotate);
            bool checkFlag = isWheelAnimationRunning;
            if (wheelRotatorRoutine != null)
            {
                StopCoroutine(wheelRotatorRoutine);
            }

            _rotationProperties.wheel.DOKill(true);

            if (_lastWinWheelUI.wheel != null)
            {
                _lastWinWheelUI.wheel.DOKill(true);
            }

            isWheelAnimationRunning = false;
            return checkFlag;
        }

        private IEnumerator WaitAndRotateWheel(ResultData resultData, System.Action<ResultData> callBack)
        {
            isWheelAnimationRunning = true;

            // Completing any earlier tween before the reset keeps it from moving the wheel
            // afterwards, so the additive spin below lands exactly on the slot angle.
            _rotationProperties.wheel.DOKill(true);
            //Reset wheel ball position
            _rotationProperties.wheel.localRotation = _rotationProperties.initialWheelRotation;
            if (GameManager.instance.GetCurrentScene() == Scenes.RouletteTimer)
            {
                if (_rotationProperties.wheel2 != null)
                {
                    // The idle loop is stopped first so that its rotation does not add to the
                    // three counter-turns.
                    StopRotation();
                    _rotationProperties.wheel2.DOLocalRotate(_rotationProperties.rotationAngle * -1080f, _rotationProperties.totalRotationTime, RotateMode.LocalAxisAdd).SetEase(_rotationProperties.wheel2Ease);
                }

            }
            else
            {
                if (_rotationProperties.wheel2 != null)
                {
                    _rotationProperties.wheel2.DOLocalRotate(_rotationProperties.rotationAngle * -1080, _rotationProperties.totalRotationTime, RotateMode.LocalAxisAdd).SetEase(_rotationProperties.wheel2Ease);
                }
            }

            if (_lastWinWheelUI.wheel != null)
            {
                // The mini wheel spins freely with its ball hidden during the main spin, and is
                // snapped to the result afterwards.
                _lastWinWheelUI.wheel.DOLocalRotate(_lastWinWheelUI.rotationAngle * (_lastWinWheelUI.numberOfRotation * 360), _lastWinWheelUI.rotationDuration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
                _lastWinWheelUI.ballParent.gameObject.SetActive(false);
            }

            _rotationProperties.wheel.DOLocalRotate(_rotationProperties.rotationAngle * _rotationProperties.GetRotationAmount(resultData.number), _rotationProperties.totalRotationTime, RotateMode.LocalAxisAdd).SetEase(_rotationProperties.ease);
            // The result is revealed only after totalRotationTime has passed.
            yield return new WaitForSeconds(_rotationProperties.totalRotationTime);
            if (GameManager.instance != null && GameManager.instance.GetCurrentScene() == Scenes.AmericanRoulette)
            {
                // In AmericanRoulette the stopped wheel is held for 2 real seconds before its
                // transform is restored.
                yield return new WaitForSecondsRealtime(2);
                if (FunTargetTimerWheelController.instance != null)
                {
                   FunTargetTimerWheelController.instance.ResetTransform();
                }
            }
            ToggleNumberHighLight(true, resultData.number);
            
            if (_lastWinWheelUI.wheel != null)
            {
                _lastWinWheelUI.wheel.DOKill(true);
                _lastWinWheelUI.wheel.localRotation = _lastWinWheelUI.initialWheelRotation;

                _lastWinWheelUI.ballParent.gameObject.SetActive(true);
                _lastWinWheelUI.ballParent.localRotation = _lastWinWheelUI.inititalBallParentRotation;
                // On the mini wheel, the ball parent is set to the counter-angle at once, while
                // the wheel is tweened to the slot angle over 0.2 s.
                _lastWinWheelUI.ballParent.Rotate(_lastWinWheelUI.rotationAngle * -_rotationProperties.GetRotationAmount(resultData.number, true));
                _lastWinWheelUI.wheel.DOLocalRotate(_lastWinWheelUI.rotationAngle * _rotationProperties.GetRotationAmount(resultData.number, true), 0.2f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);
            }

            if (GameManager.instance != null && GameManager.instance.GetCurrentScene() == Scenes.AmericanRoulette)
            {
                if (FunTargetTimerWheelController.instance != null)
                {
                    FunTargetTimerWheelController.instance.ToggleBonusAnimation(false);
                }
                yield return new WaitForSeconds(2);
            }


            if (_lastWinWheelUI.lastWinText != null)
            {
                TextProperties textProperties = CommonUtility.GetTextProperties(resultData.number);
                _lastWinWheelUI.lastWinText.text = CommonUtility.ConvertWheelNumberIntoLocalValue(resultData.number,GameManager.instance.GetCurrentScene());
                _lastWinWheelUI.lastWinText.color = textProperties.color;
            }

            // The flag is cleared before the callback so that the callback can start the next spin
            // or call RotateWheelAt.
            isWheelAnimationRunning = false;
            callBack?.Invoke(resultData);
            // The highlight is hidden at the end of the frame in which the callback runs. In
            // AmericanRoulette it has already been visible through the 2 second wait above.
            yield return new WaitForEndOfFrame();
            ToggleNumberHighLight(false);
        }
    }

    /// <summary>
    /// Settings for the small wheel that shows the last result, with its ball on a separate parent
    /// transform.
    /// </summary>
    [System.Serializable]
    public class LastWinWheelUI
    {
        public Transform wheel;
        public Transform ballParent;
        public Text lastWinText;
        public Vector3 rotationAngle;
        public int numberOfRotation;
        public float rotationDuration;

        [HideInInspector]
        public Quaternion inititalBallParentRotation;

        [HideInInspector]
        public Quaternion initialWheelRotation;

        /// <summary>
        /// Records the base rotations that snaps reset to; ballParent must be assigned whenever
        /// wheel is, because it is read without a check. Also clears the last-win text.
        /// </summary>
        public void Init()
        {
            if (wheel != null)
            {
                inititalBallParentRotation = ballParent.localRotation;
                initialWheelRotation = wheel.localRotation;
            }

            if (lastWinText != null)
            {
                lastWinText.text = "";
            }
        }
    }
}
