/*
 * Shows the Dragon vs Tiger round outcome. After a 4.2 s result sound, it shows the win pop-up
 * when there is a winning amount and turns on the dragon, tie or tiger animation chosen by
 * resultData.number. After another 4 s it hides everything and invokes the callback. Each
 * ShowAnimation call starts its own coroutine without checking whether one is already running.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class DragonVsTigerAnimationManager : MonoBehaviour
    {
        //========================= Variables =======================//

        public static DragonVsTigerAnimationManager instance = null;
     

        [SerializeField] private GameObject tigerAnimation;
        [SerializeField] private GameObject dragonAnimation;
        [SerializeField] private GameObject tieAnimation;
        [SerializeField] private GameObject tieLabel;
        [SerializeField] private AudioSource dragonWinSound;
        [SerializeField] private AudioSource tigerWinSound;
        [SerializeField] private AudioSource resultAnimationSound;
        [SerializeField] private GameObject winPopUP;

        [SerializeField] private TMP_Text winAmtText;

        //=========================== Methods =========================//

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            dragonWinSound.Stop();
            tigerWinSound.Stop();
            resultAnimationSound.Stop();
            dragonAnimation.SetActive(false);
            // The tie label is the idle state and is visible whenever the tie animation is hidden.
            tieLabel.SetActive(true);
            tieAnimation.SetActive(false);
        }
       
        /// <summary>
        /// Unlike Start, this also hides tigerAnimation, so every run begins with all three result
        /// animations off.
        /// </summary>
        public void HideAll()
        {
            tigerAnimation.SetActive(false);
            dragonAnimation.SetActive(false);
            tieLabel.SetActive(true);
            tieAnimation.SetActive(false);
        }

        public void ShowAnimation(ResultData resultData , System.Action<ResultData> callBack)
        {
            StartCoroutine(WaitAndShowAnimation(resultData , callBack));
        }

        IEnumerator WaitAndShowAnimation(ResultData resultData , System.Action<ResultData> callBack)
        {
            HideAll();
            resultAnimationSound.Play();
            yield return new WaitForSeconds(4.2f);
            resultAnimationSound.Stop();
           
            if(resultData.winningAmount > 0)
            {
                winPopUP.SetActive(true);
                winAmtText.text = UIUtility.MakeString(resultData.winningAmount);
                // The pop-up grows from zero to full scale over 0.5 s; DOKill stops an earlier
                // scale tween so the two do not run against each other.
                winPopUP.transform.localScale = Vector3.zero;
                winPopUP.transform.DOKill();
                winPopUP.transform.DOScale(1, 0.5f);
                // The balance display takes its amount from InGameManager's current result data,
                // not from the resultData parameter.
                BetHandller.instance.GetBalanceUI().ShowWinAmount(InGameManager.instance.GetResultData().winningAmount);
            } 

            // "1" is dragon, "2" is tie and "3" is tiger; any other value shows no animation, but
            // the wait, cleanup and callback still run.
            if (resultData.number == "1") // Dragon animation
            {
                dragonAnimation.SetActive(true);
                dragonWinSound.Play();
                
            } else if (resultData.number == "2")
            {//tie animation
                tieLabel.SetActive(false);
                tieAnimation.SetActive(true);
                

            } else if (resultData.number == "3")
            {
                tigerWinSound.Play();
                tigerAnimation.SetActive(true);
                
            }

            										
            // The pop-up and animation stay up for 4 s, so a call takes about 8.2 s from start to
            // callback.
            yield return new WaitForSeconds(4);
            winPopUP.SetActive(false);
            HideAll();
            callBack?.Invoke(resultData);
        }

       
    } // class ends

} // namespace ends
