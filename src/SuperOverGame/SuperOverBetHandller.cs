/*
 * Runs the betting for one ball on a local tally. Start builds the spots with place and remove
 * callbacks and shows the wallet. ToggleBet opens and closes betting. Each press moves the
 * selected chip amount between available balance and total bet. SubmitBet sends every spot's bets
 * in one socket message and locks the board. ClearAllBets unlocks it after the result.
 * _isBettingAvailable and _isBetSubmited gate every press.
 */
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JsonUtility = CasinoGames.JsonUtility;

namespace SuperOverGame
{
    // The bet board for the next ball: one spot per SuperOverNumber, in value order 1 to 7, so a
    // spot's sibling number is the outcome it bets on.
    public class SuperOverBetHandller : MonoBehaviour
    {
        public static SuperOverBetHandller instance;

        /// <summary>
        /// UpdateBalance replaces only availableBalance and leaves totalBet as it was.
        /// </summary>
        [System.Serializable]
        public class BalanceUi
        {
            public TMP_Text balanceText;
            public TMP_Text totalBetText;
            public double availableBalance;
            public double totalBet;

            public void UpdateBalance(double m_balance)
            {
                availableBalance = m_balance;
                UpdateAllText();
            }

            public void UpdateAllText()
            {
                balanceText.text = UIUtility.MakeString(availableBalance);
                totalBetText.text = UIUtility.MakeString(totalBet);
            }
        }

        [SerializeField] BalanceUi _balanceUi;
        [SerializeField] BetHandller.BettingPlaceData _bettingPlaceData;
        [SerializeField] AmountChipsData _amountChipsData;
        [SerializeField] TMP_Text _ballLabelText;
        [SerializeField] Button _submitButton;

        /// <summary>
        /// Holds one entry per spot, found by its bet-number string.
        /// </summary>
        List<BetData> _betData = new List<BetData>();
        bool _isBettingAvailable;
        /// <summary>
        /// Once this is set, presses and submits are ignored until ClearAllBets resets it.
        /// </summary>
        bool _isBetSubmited;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            _betData = BetUtility.InitializeFunTargetTimerTable(_bettingPlaceData.betParentTransform, OnClickOnPlaceBet, RemoveBet);
            _amountChipsData.Init();
            // The starting balance is the wallet total. Later UpdateBalance calls overwrite it.
            _balanceUi.UpdateBalance(PlayerDataManager.GetPlayerGameDetails().totalWallet);
        }

        public BalanceUi GetBalanceUi()
        {
            return _balanceUi;
        }

        public void UpdateLabelText(int m_ballNo, string m_battingTeam)
        {
            _ballLabelText.text = m_battingTeam + " Ball " + m_ballNo;
        }

        // The board is the same for every ball, so the ball and new-match arguments change nothing
        // here; ClearAllBets settles the board between balls. The spots take presses only while it is on.
        public void ToggleBet(bool isOn, SuperOver m_superOver = null, bool isNewMatch = false)
        {
            _isBettingAvailable = isOn;
            BetData.IsTimeAvailableToBet = isOn;
            // Submit is clickable only while betting is open and nothing has been submitted yet.
            _submitButton.interactable = isOn && !_isBetSubmited;
        }

        void OnClickOnPlaceBet(string m_betNumber)
        {
            if (!_isBettingAvailable || _isBetSubmited) return;
            double amount = _amountChipsData.selectedAmount;
            // With a balance of 50 and a chip of 100, only the message shows and nothing is
            // placed.
            if (amount > _balanceUi.availableBalance)
            {
                SuperOverInGameUiManager.instance.ShowMessage("Insufficient Balance!");
                return;
            }
            BetData betData = _betData.Where(x => x.betNumber == m_betNumber).FirstOrDefault();
            // The chip object is made on a spot's first bet and reused for later bets on it.
            if (betData.chips == null)
            {
                betData.chips = Instantiate(_bettingPlaceData.chipsPrefab, _bettingPlaceData.chipsSpawnParent);
                betData.chips.transform.position = betData.GetChipsSpawnPos();
                betData.chipsText = betData.chips.transform.Find("Text").GetComponent<Text>();
            }
            betData.OnClickOnPlaceBet(amount);
            // The amount comes off the balance here, before submitting. With 500 available, two
            // chips of 100 leave 300 available and 200 bet.
            _balanceUi.availableBalance -= amount;
            _balanceUi.totalBet += amount;
            _balanceUi.UpdateAllText();
            SoundManager.instance.PlaySound(SoundTypes.Chips);
        }

        void RemoveBet(string m_betNumber)
        {
            if (!_isBettingAvailable || _isBetSubmited) return;
            BetData betData = _betData.Where(x => x.betNumber == m_betNumber).FirstOrDefault();
            // The spot's whole amount comes back at once, not one chip.
            _balanceUi.availableBalance += betData.totalBetAmt;
            _balanceUi.totalBet -= betData.totalBetAmt;
            betData.RemoveBet();
            _balanceUi.UpdateAllText();
        }

        public void SubmitBet()
        {
            // Submitting needs at least some amount bet, and it happens only once per ball.
            if (!_isBettingAvailable || _isBetSubmited || _balanceUi.totalBet <= 0) return;
            BetSubmitData betSubmitData = new BetSubmitData(GameManager.instance.GetCurrentRoomData().roulleteRoomId, BetUtility.ParseBetIntoServerReadableForm(_betData, Scenes.SuperOver), null, "");
            SocketController.instance.SendToSocketServer(WebConstants.SocketEmits.SubmitBet, JsonUtility.ParseIntoString(betSubmitData));
            // The lock is set as soon as the message is sent, without waiting for a reply.
            _isBetSubmited = true;
            _submitButton.interactable = false;
        }

        // After a ball's result the submitted bets are settled and leave the board; chips never
        // submitted stay for the next ball, until the match is over.
        public void ClearAllBets(bool isMatchOver)
        {
            if (!_isBetSubmited && !isMatchOver) return;
            // Chips never submitted are refunded when the match ends. Submitted amounts were
            // already taken off and are not returned here.
            if (!_isBetSubmited) _balanceUi.availableBalance += _balanceUi.totalBet;
            _betData.ForEach(x => x.DeleteBet());
            _balanceUi.totalBet = 0;
            _isBetSubmited = false;
            _balanceUi.UpdateAllText();
        }
    }
}
