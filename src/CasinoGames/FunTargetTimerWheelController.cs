/*
 * Drives a spinning number wheel built on WheelController. RotateWheel switches the effects to a
 * spinning state and starts the base rotation; its completion handler switches them to a result
 * state, shows the bonus sprite, and writes the winning number with its wheel neighbours into the
 * last-win texts. lastResultNum is set when a spin starts, so StopRotation can still show that
 * result if stopping succeeds. EnlargeWheel and ResetTransform tween the component and its child
 * named "Wheel" between the enlarged and original placements, showing the black background on
 * enlarge and hiding it only after the reset finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class FunTargetTimerWheelController : WheelController
    {
        public static FunTargetTimerWheelController instance;

        /// <summary>
        /// ShowText fills only as many fields as there are texts and ignores extra strings; too few
        /// strings log an error and change nothing.
        /// </summary>
        [Serializable]
        public class LastWinUI
        {
            public Text[] texts;

            public void ShowText(string[] resNum)
            {
                if(resNum.Length >= texts.Length)
                {
                    for (int i = 0; i < texts.Length; i++)
                    {
                        texts[i].text = resNum[i];
                    }
                }
                else
                {
                    Debug.LogError("Argument out of range exception");
                }
            }
        }

        [SerializeField] LastWinUI _lastWinUI;

        /// <summary>
        /// Maps a bonus value to its sprite; GetBonusImage falls back to the first entry when no
        /// value matches.
        /// </summary>
        [Serializable]
        public class BonusImageData
        {
            public int bonus;
            public Sprite sprite;
        }

        [SerializeField] BonusImageData[] _bonusImageData;

        [SerializeField] Animator wheelRotatorAnimator;

        public GameObject bonusMoveAnimObject;
        public GameObject wheelPointerEffect;
        public GameObject starsEffect;
        public GameObject wheelOverlay;
        public Image bonusImage;



        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // The rotation properties are set up for the current scene before Init runs.
            _rotationProperties.Init(GameManager.instance.GetCurrentScene());
            Init();
            ToggleStartsEffect(true);
            ToggleWheelPointerEffect(false);
            ToggleWheelOverlay(false);
            ToggleBonusAnimation(false);
            ToggleWheelRotatorAnimator(false);
        }


        /// <summary>
        /// The bonus string is read with int.Parse, so non-numeric text throws; a null or empty
        /// bonus leaves the bonus image unchanged.
        /// </summary>
        public override void RotateWheelAt(string num, string bonus)
        {
            base.RotateWheelAt(num, bonus);
            if (bonusImage != null && !string.IsNullOrEmpty(bonus))
            {
                int bonuss = int.Parse(bonus);
                Sprite bonusSprite = GetBonusImage(bonuss);
                if (bonusSprite != null)
                {
                    CommonUtility.Toggle(bonusImage, true);
                    bonusImage.sprite = bonusSprite;
                }
            }
        }

        public void ToggleBonusAnimation(bool isShow)
        {
            CommonUtility.Toggle(bonusMoveAnimObject, isShow);
        }

        public void ToggleWheelRotatorAnimator(bool isShow)
        {
            if (wheelRotatorAnimator != null)
            {wheelRotatorAnimator.enabled =isShow;}
        }

        public void ToggleWheelOverlay(bool isShow)
        {
            CommonUtility.Toggle(wheelOverlay, isShow);
        }

       
        /// <summary>
        /// The win sound plays 5 s after the call, independent of the 0.5 s tweens. callback runs
        /// when the wheel's move tween completes and must not be null.
        /// </summary>
        public void EnlargeWheel(System.Action callback)
        {
            StartCoroutine(WinningSoundPlay(5f));
            blackBg.SetActive(true);
            transform.DOMove(enlargedWheelBgTransform.position, 0.5f);
            transform.DOScale(enlargedWheelBgTransform.localScale, 0.5f);
            // transform.Find looks up a direct child named "Wheel"; if there is none it returns
            // null and the tween call throws.
            transform.Find("Wheel").DORotate(enlargedWheelTransform.eulerAngles, 0.5f);
            transform.Find("Wheel").DOMove(enlargedWheelTransform.position, 0.5f).OnComplete(() => {
            callback.Invoke();
            });
        }
        public IEnumerator WinningSoundPlay(float time)
        {
            yield return new WaitForSeconds(time);
            SoundManager.instance.PlaySound(SoundTypes.Win);
        }

        public GameObject blackBg;

        public Transform enlargedWheelBgTransform;
        public Transform enlargedWheelTransform;

        public Transform originalWheelBgTransform;
        public Transform originalWheelTransform;

        /// <summary>
        /// Reverses EnlargeWheel over 0.5 s, and the black background stays visible until the
        /// wheel's move tween completes.
        /// </summary>
        public void ResetTransform()
        {
            transform.DOMove(originalWheelBgTransform.position, 0.5f);
            transform.DOScale(originalWheelBgTransform.localScale, 0.5f);
            transform.Find("Wheel").DORotate(originalWheelTransform.eulerAngles, 0.5f);
            transform.Find("Wheel").DOMove(originalWheelTransform.position, 0.5f).OnComplete(() => { 
                blackBg.SetActive(false);
            });
        }

        public void ToggleWheelPointerEffect(bool isShow)
        {
            CommonUtility.Toggle(wheelPointerEffect, isShow);
        }

        public void ToggleStartsEffect(bool isShow)
        {
            CommonUtility.Toggle(starsEffect, isShow);
        }

        /// <summary>
        /// lastResultNum is stored before the spin starts so that StopRotation can show this result
        /// even if the completion handler never runs.
        /// </summary>
        public void RotateWheel(ResultData resultData, System.Action<ResultData> callBack)
        {       
            ToggleBonusAnimation(true);
            CommonUtility.Toggle(bonusImage, false);
            lastResultNum = resultData.number;
            ToggleStartsEffect(false);
            ToggleWheelRotatorAnimator(true);
            StartWheelRotation(resultData, (ResultData res) =>
            {
                ToggleWheelRotatorAnimator(false);
                ToggleWheelOverlay(true);
                ToggleStartsEffect(true);
                ToggleWheelPointerEffect(true);
                ToggleBonusAnimation(false);
                if (bonusImage != null)
                {
                    CommonUtility.Toggle(bonusImage, true);
                    // The bonus comes from the original request's resultData, while the number
                    // shown comes from res passed by the base rotation.
                    bonusImage.sprite = GetBonusImage(resultData.bonus);
                }
                 ShowLastWin(res.number);
                callBack?.Invoke(res);
            });
        }
        /// <summary>
        /// Example: with entries for bonus 2 and 5, bonus 5 returns its own sprite and bonus 7
        /// returns the sprite for bonus 2, the first entry; a null or empty array returns null.
        /// </summary>
        Sprite GetBonusImage(int m_bonus)
        {
            if (_bonusImageData != null && _bonusImageData.Length > 0)
            {
                var res = _bonusImageData.Where(x => x.bonus == m_bonus).FirstOrDefault();
                if (res != null)
                {
                    return res.sprite;
                }
                return _bonusImageData[0].sprite;
            }
            return null;
        }

        public void StopRotation()
        {            
            // The last result is shown only when StopWheelRotation returns true and a spin has
            // recorded a number.
            if(StopWheelRotation())
            {
                if(!string.IsNullOrEmpty(lastResultNum))
                {                    
                    ShowLastWin(lastResultNum);                    
                }
            }
        }


        /// <summary>
        /// Finds resNum in wheelNumbers and shows it between its neighbours, wrapping at both ends.
        /// For a wheel "0" to "9", "0" gives {"9","0","1"} and "9" gives {"8","9","0"}. A number
        /// not on the wheel leaves the texts unchanged.
        /// </summary>
        public void ShowLastWin(string resNum)
        {           
            if(_lastWinUI!= null &&  _lastWinUI.texts!= null && _lastWinUI.texts.Length>0 && _lastWinUI.texts[0] != null)
            {
                for (int i = 0; i < _rotationProperties.wheelNumbers.Length; i++)
                {
                    if (resNum == _rotationProperties.wheelNumbers[i])
                    {
                        string[] resNum2 = new string[3];
                        resNum2[1] = resNum;
                        if (i == 0)
                        {
                            resNum2[0] = _rotationProperties.wheelNumbers[_rotationProperties.wheelNumbers.Length - 1];
                            resNum2[2] = _rotationProperties.wheelNumbers[i + 1];
                        }
                        else if (i >= _rotationProperties.wheelNumbers.Length - 1)
                        {
                            resNum2[0] = _rotationProperties.wheelNumbers[i - 1];
                            resNum2[2] = _rotationProperties.wheelNumbers[0];
                        }
                        else
                        {
                            resNum2[0] = _rotationProperties.wheelNumbers[i - 1];
                            resNum2[2] = _rotationProperties.wheelNumbers[i + 1];
                        }
                        _lastWinUI.ShowText(resNum2);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Empty until the first RotateWheel call, and StopRotation skips the display while it is
        /// empty.
        /// </summary>
        string lastResultNum = "";
    } // class ends

} // namespace ends
