/*
 * Keeps a player's available balance and running total bet for a casino game screen and mirrors
 * both into UI Text fields. Placing, doubling, removing and cancelling bets move money between the
 * two values and then redraw the texts. After a round, ShowWinAmount and UpdateAvailableBalance
 * apply returned values, and ToggleWinAmtAnim can run a coroutine on BetHandller.instance that
 * counts the win into the balance display. Most update methods first stop that coroutine. A chip
 * selector wires every chip button to one callback that highlights the clicked chip and stores its
 * amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [System.Serializable]
    public class BalaneUi
    {
        public Text balanceText;
        public Text totalBetText;
        public Text winAmtText;

        public Text balanceText2;                                   //To update a secondary balance

        public double availableBalance;
        public double totalBet;
        public string betPrefix;
        public string winPrefix;
        public Color winColor, normalColor;
        public bool isApplyWinColor;
        /// <summary>
        /// Handle of the running count-up coroutine. Non-null means an animation is in progress: a
        /// second show request is then ignored, and a hide request uses the handle to stop the
        /// animation.
        /// </summary>
        IEnumerator _updateBalanceRoutine = null;
        double _lastBalance = 0;
        /// <summary>
        /// Called when need to intialize master values.
        /// e.g after game complete
        /// </summary>
        public void Init()
        {
            // The wallet total from player data becomes the starting balance, and the bet resets
            // to zero.
            availableBalance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
            totalBet = 0;
            if (winAmtText != null)
            {
                winAmtText.text = betPrefix + "0";
                if (isApplyWinColor)
                    winAmtText.color = normalColor;
            }
            UpdateAllText();
            ToggleWinAmtAnim(false);

        }

        /// <summary>
        /// Use for updation of Data when a bet is placed!
        /// </summary>
        /// <param name="betAmt">Bet amount.</param>
        public void OnPlaceBet(double betAmt)
        {
            ToggleWinAmtAnim(false);
            // The bet moves from the balance into totalBet, so their sum stays the same. Example:
            // balance 100 with a bet of 10 becomes 90 and 10.
            totalBet += betAmt;
            availableBalance -= betAmt;
            UpdateAllText();
        }

        /// <summary>
        /// Use for double up data updation!
        /// </summary>
        public void DoubleUp()
        {
            ToggleWinAmtAnim(false);
            // Subtracting before doubling means the deduction equals the current bet. Example: bet
            // 20 with balance 80 becomes bet 40 with balance 60. Swapping the two lines would
            // deduct 40.
            availableBalance -= totalBet;
            totalBet *= 2;
            UpdateAllText();
        }
        /// <summary>
        /// Use for remove bet data updation!
        /// </summary>
        /// <param name="betData">Bet data.</param>
        public void OnRemoveBet(BetData betData)
        {
            ToggleWinAmtAnim(false);
            // The amount returned is the bet data's totalBetAmt, which mirrors what OnPlaceBet
            // added.
            totalBet -= betData.totalBetAmt;
            availableBalance += betData.totalBetAmt;
            UpdateAllText();
        }


        /// <summary>
        /// Use for cancel bet all data updation!
        /// </summary>
        public void OnCancelBet()
        {
            ToggleWinAmtAnim(false);
            availableBalance += totalBet;
            totalBet = 0;
            UpdateAllText();
        }


        /// <summary>
        /// Called after game api response
        /// </summary>
        /// <param name="amt">Amt.</param>
        public void ShowWinAmount(double amt)
        {
            ToggleWinAmtAnim(false);
            winAmtText.text = winPrefix + UIUtility.MakeString(amt);
            // The win colour is applied only for a strictly positive amount, so zero shows in the
            // normal colour.
            if (isApplyWinColor)
                winAmtText.color = (amt > 0) ? winColor : normalColor;
        }

        /// <summary>
        /// Called after game api response
        /// update the current balance
        /// </summary>
        public void UpdateAvailableBalance(double amt)
        {
            ToggleWinAmtAnim(false);
            availableBalance = amt;
            // Only the balance texts are redrawn here. The total bet text keeps whatever it last
            // showed.
            balanceText.text = UIUtility.MakeString(availableBalance);
            if (balanceText2 != null)                                                       //Update the secondary balance
                balanceText2.text = UIUtility.MakeString(availableBalance);
        }

        public void ShowLastMatchTotalBet(double amt)
        {
            // In the car race scene on Android, the total bet text is left unchanged.
            if (InGameManager.instance._currentScene == Scenes.CarRaceGame)
            {
                if (GameConstants.currentPlatform == RuntimePlatform.Android)
                    return;
            }
            totalBetText.text = betPrefix + UIUtility.MakeString(amt);
        }


        /// <summary>
        /// Updates all text (based on current values).
        /// </summary>
        public void UpdateAllText()
        {
            balanceText.text = UIUtility.MakeString(availableBalance);
            totalBetText.text = betPrefix + UIUtility.MakeString(totalBet);
            if (balanceText2 != null)                                                       //Update the secondary balance
                balanceText2.text = UIUtility.MakeString(availableBalance);
        }

        /// <summary>
        /// To update total bet.
        /// </summary>
        /// <param name="amt">Amount.</param>
        public void UpdateTotalBet(double amt)
        {
            totalBet = amt;
            totalBetText.text = betPrefix + UIUtility.MakeString(totalBet);
        }

        /// <summary>
        /// Controlls the win amt anim
        /// </summary>
        /// <param name="isShow">If set to <c>true</c> is show.</param>
        public void ToggleWinAmtAnim(bool isShow, double m_winAmt = 0, double m_balance = 0)
        {
            // StartCoroutine needs a MonoBehaviour, so BetHandller.instance hosts the coroutine.
            // When it is null, only an error is logged and the handle is not cleared.
            if (BetHandller.instance != null)
            {
                if (isShow)
                {
                    // If an animation is already running, its original win and balance arguments
                    // stay in effect.
                    if (_updateBalanceRoutine == null)
                    {
                        _updateBalanceRoutine = WaitAndShowCoinAnim(m_winAmt,m_balance);
                        BetHandller.instance.StartCoroutine(_updateBalanceRoutine);
                    }
                }
                else
                {
                        // The win text is blanked only when an animation was cut short. Either way
                        // the handle is cleared.
                        if (_updateBalanceRoutine != null)
                        {
                            winAmtText.text = "";
                            BetHandller.instance.StopCoroutine(_updateBalanceRoutine);
                        }
                    
                    _updateBalanceRoutine = null;
                }

            }
            else
            {
                {
                    Debug.LogError("cannot start coroutine as it requires MonoBehaviour");
                }
            }
        }

        IEnumerator WaitAndShowCoinAnim(double m_winAmt, double m_balance)
        {
            _lastBalance = m_balance;
            // The balance before the win. Example: win 50 and final balance 150 give a base of
            // 100. At each step the fraction i of the win moves from the win text to the balance
            // text, giving about 20 steps spaced 0.05 seconds apart.
            double baseBalance = m_balance - m_winAmt;
            float perStepsIncrement = 0.05f;
            for(float i=perStepsIncrement;i<=1;i+=perStepsIncrement)
            {
                double a = m_winAmt * i;

                balanceText.text = UIUtility.MakeString(baseBalance + a);
                winAmtText.text = UIUtility.MakeString(m_winAmt - a);
                yield return new WaitForSeconds(0.05f);
            }

            // Exact final values are written after the loop, whichever step the float accumulation
            // of i stops at.
            winAmtText.text = "0";
            balanceText.text = UIUtility.MakeString(m_balance);
            if (isApplyWinColor)
                winAmtText.color = normalColor;




            // Clearing the handle lets the next show request start a new animation.
            _updateBalanceRoutine = null;
            yield return new WaitForEndOfFrame();
        }

    }

    //to show chips amount in inspector in a page
    [System.Serializable]
    public class AmountChipsData
    {
        public List<ChipsAmt> chipsList;
        public double selectedAmount;

        public void Init()
        {
            for (int i = 0; i < chipsList.Count; i++)
            {
                // Each chip gets the same callback, so selection logic lives in one place.
                chipsList[i].Init(OnChipsAmountChange);
            }
            //Select first Chip by default
            if(chipsList.Count>0)
                chipsList[0].button.onClick.Invoke();
        }
        void OnChipsAmountChange(ChipsAmt chips)
        {
            SoundManager.instance.PlaySound(SoundTypes.ChipsSelection);
            // Every chip is deselected before the clicked one is selected, so exactly one chip
            // ends up highlighted.
            for (int i = 0; i < chipsList.Count; i++)
            {
                chipsList[i].Toggle(false);
            }
            chips.Toggle(true);
            selectedAmount = chips.amt;
        }

        [System.Serializable]
        public class ChipsAmt
        {
            public GameObject activeEffect;
            public Button button;
            public double amt;

            public void Init(System.Action<ChipsAmt> callBack)
            {
                // Clearing the listeners first keeps repeated Init calls from stacking duplicate
                // callbacks on one button.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    if (callBack!=null)
                        callBack(this);
                });
            }

            public void Toggle(bool isSelected)
            {
                CommonUtility.SetActiveStatus(activeEffect, isSelected);
                if (button != null)
                    button.interactable = !isSelected;
            }
        }

    }

    [System.Serializable]
    public class ChipsSpriteData
    {
        public Sprite spirte;
        public double amt;
    }
}
