/*
 * Drives the player's bet panel in a Teen Patti table. It builds a two-step list of allowed stakes
 * from the table's current bet, and the plus and minus buttons move through that list. The chosen
 * stake is sent through InGameManagerTeenPatti or SocketControllerTP. Init must run before the
 * other members, because it stores the player whose coins, seen state and auto-play flag the later
 * checks read. ShowBetValue is the one place that clamps the selection to the player's coins and
 * the room's max limit and sets the button states. EnableAllButton decides whether Show or Side
 * Show is offered, from the live player count and both players' seen state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace TeenPatti
{
    public class BetBar : MonoBehaviour
    {
        [SerializeField] private Text placeBetText;
        [SerializeField] private Text value;
        [SerializeField] private Button plus;
        [SerializeField] private Button minus;
        [SerializeField] private Button placeBet;
        private PlayerScriptTeenPatti player;
        private double currentBet;
        private List<double> allowedBetValues;
        /// <summary>
        /// Position in allowedBetValues of the stake on display; PlusBet keeps it between 0 and
        /// Count-1.
        /// </summary>
        private int index;
        [SerializeField] private GameObject btnShow, btnsideShow;
        public GameObject HideObj;
        public int currentPlayingBet;

        /// <summary>
        /// Set by PlusBet so that ShowBetValue reports a changed stake to the server only after a
        /// button press, never after Init.
        /// </summary>
        private bool isClickOnBet;
        private void Start()
        {
            EnableAllButton(false);
            // OneTime is the flag that lets the chaal-limit warning appear once; 0 means it may
            // show again.
            PlayerPrefs.SetInt("OneTime", 0);

        }

        /// <summary>
        /// Rebuilds the list for a new current bet and writes the first value straight to the
        /// label, so the coin and max-limit checks of ShowBetValue don't run here. The player
        /// argument only feeds the seen check; later methods still read the player stored by Init.
        /// </summary>
        public void resetBet(float currentBetValue, PlayerScriptTeenPatti player)
        {
            placeBet.interactable = true;
            currentBet = currentBetValue;
            updateMyStatus(player.IsCardsSeen());
            EnableAllButton(true);
            allowedBetValues = new List<double>(CalculateAllowedBet(currentBet, player.IsCardsSeen()));
            index = 0;
            value.text = allowedBetValues[index].ToString();
        }
        public void Init(float currentBetValue, PlayerScriptTeenPatti player)
        {
            placeBet.interactable = true;
            currentBet = currentBetValue;
            this.player = player;
            updateMyStatus(player.IsCardsSeen());
            allowedBetValues = new List<double>(CalculateAllowedBet(currentBet, player.IsCardsSeen()));
            index = 0;
            ShowBetValue();

            // Re-arms the chaal-limit warning at the start of a round, when the player's turn
            // count is at most 1.
            if (player.GetPlayerData().turnCount <= 1)
                PlayerPrefs.SetInt("OneTime", 0);
        }

        private void updateMyStatus(bool isCardSeen)
        {
            if (isCardSeen)
                placeBetText.text = "Chaal";
            else
                placeBetText.text = "Blind";
        }

        /// <summary>
        /// Moves one step up or down; a step past either end is undone, so with two allowed values
        /// index stays 0 or 1.
        /// </summary>
        public void PlusBet(bool isPlus = true)
        {
            SoundManager.instance.PlayClickSound();

            if (isPlus)
            {
                index++;
                if (index > allowedBetValues.Count - 1)
                    index--;
            }
            else
            {
                index--;
                if (index < 0)
                    index++;
            }
            isClickOnBet = true;
            ShowBetValue();
        }

        private void ShowBetValue()
        {
            currentPlayingBet = (int)allowedBetValues[index];

            // A stake above the player's coins steps back one value when possible and returns
            // before the send step. Example: coins 30, values [20, 40], index 1 gives 40 > 30, so
            // index becomes 0 and 20 is shown.
            if ((int)allowedBetValues[index] > (int)player.GetPlayerData().coins)
            {
                if (index > 0)
                    index--;

                currentPlayingBet = (int)allowedBetValues[index];
                value.text = currentPlayingBet.ToString();

                minus.interactable = index == 0 ? false : true;
                plus.interactable = index == allowedBetValues.Count - 1 ? false : true;
                return;
            }
            else if ((int)allowedBetValues[index] >= GlobalGameManager.instance.GetTeenPattiRoomDetails().maxLimit)
            {
                // At or above the room's max limit, the stored value itself is replaced by the
                // limit and both step buttons lock, so the stake can't change until the list is
                // rebuilt.
                allowedBetValues[index] = GlobalGameManager.instance.GetTeenPattiRoomDetails().maxLimit;
                value.text = allowedBetValues[index].ToString();
                minus.interactable = false;
                plus.interactable = false;
                // Warns once; the flag stays 1 until Start or Init sets it back to 0.
                if (PlayerPrefs.GetInt("OneTime") == 0)
                {
                    InGameManagerTeenPatti.instance.ShowWarningMessage(true, "You have reached chaal limit");
                    PlayerPrefs.SetInt("OneTime", 1);

                }

            }
            else
            {
                value.text = allowedBetValues[index].ToString();
                minus.interactable = index == 0 ? false : true;
                plus.interactable = index == allowedBetValues.Count - 1 ? false : true;
            }



            // Only button-driven changes reach the server, and none while the player is on
            // auto-play.
            if (isClickOnBet)
            {
                if (!player.GetPlayerData().isAutoPlay)
                    global::SocketControllerTP.instance.SendIncreaseBet(allowedBetValues[index]);
            }
            isClickOnBet = false;
        }

        /// <summary>
        /// Returns two stakes, one and two times the base, where a seen player's base is doubled.
        /// Example: bet 10 gives [10, 20] blind and [20, 40] seen.
        /// </summary>
        private List<double> CalculateAllowedBet(double bet, bool isSeen)
        {
            bet *= isSeen ? 2 : 1;
            List<double> allowedBets = new List<double>();
            for (double i = 0; i < 2; i++)
                allowedBets.Add((i + 1) * bet);
            return allowedBets;
        }

        /// <summary>
        /// Returns without effect for a stake the player can't cover. Otherwise it marks the bet as
        /// submitted, hides the panel and sends the bet as a normal bet.
        /// </summary>
        public void PlaceBet()
        {
            if (allowedBetValues[index] > player.GetPlayerData().coins)
                return;

            SoundManager.instance.PlayClickSound();
            InGameManagerTeenPatti.instance.isBetSubmitted = true;

            InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);

            InGameManagerTeenPatti.instance.SendBet(allowedBetValues[index], "normal");
            EnableAllButton(false);
        }

        /// <summary>
        /// Sends a side-show request with the selected stake to the previous player in turn order,
        /// identified by that player's userId. The panel is hidden at once and again after 0.2
        /// seconds through closeBetPanal.
        /// </summary>
        public void sendSideShowBetData()
        {
            if (allowedBetValues[index] > player.GetPlayerData().coins)
                return;
            SoundManager.instance.PlayClickSound();
            InGameManagerTeenPatti.instance.isBetSubmitted = true;

            InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);

            InGameManagerTeenPatti.instance.ShowSendBetAnimationForSideShow(allowedBetValues[index]);

            var preplayer = InGameManagerTeenPatti.instance.GetMyPreviousPlayer();
            var playerId = (int)preplayer.GetPlayerData().userId;
            global::SocketControllerTP.instance.SendSideShowRequest(playerId, allowedBetValues[index], "sideShow");

            EnableAllButton(false);
            Invoke(nameof(closeBetPanal), 0.2f);
        }

        void closeBetPanal()
        {
            InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);

        }
        /// <summary>
        /// Runs the same coin check, submit flag, panel hiding and side-show animation as a side
        /// show, without sending a socket message.
        /// </summary>
        public void SendRequestForExchangeCard(string type, string name)
        {
            if (!CanWeApplyBet())
                return;

            InGameManagerTeenPatti.instance.isBetSubmitted = true;
            InGameManagerTeenPatti.instance.ToggleMyBetPanal(false);

            InGameManagerTeenPatti.instance.ShowSendBetAnimationForSideShow(allowedBetValues[index]);

            EnableAllButton(false);
        }

        public bool CanWeApplyBet()
        {
            if (allowedBetValues[index] > player.GetPlayerData().coins)
                return false;
            return true;
        }
        /// <summary>
        /// Truncates the selected stake to an int.
        /// </summary>
        public int GetCurrentAmount()
        {
            return (int)allowedBetValues[index];
        }

        /// <summary>
        /// Acts only when isShow is true; passing false changes nothing.
        /// </summary>
        public void EnableAllButton(bool isShow)
        {
            if (isShow)
            {
                // More than two live players offers Side Show instead of Show; two or fewer offers
                // only Show.
                if (InGameManagerTeenPatti.instance.GetLivePlayerCount() > 2)
                {

                    btnShow.SetActive(false);
                    btnsideShow.SetActive(true);

                }
                else
                {

                    btnShow.SetActive(true);
                    btnsideShow.SetActive(false);
                }

                // Side Show is usable only when both this player and the previous player have seen
                // their cards; otherwise it is hidden and disabled, and its Image child is turned
                // on.
                if (InGameManagerTeenPatti.instance.GetLivePlayerCount() > 2 && InGameManagerTeenPatti.instance.GetMyPreviousPlayer() != null)
                {
                    if (InGameManagerTeenPatti.instance.GetMyPreviousPlayer().IsCardsSeen() && InGameManagerTeenPatti.instance.GetMyPlayerObject().IsCardsSeen())
                    {
                        btnsideShow.SetActive(true);
                        btnsideShow.GetComponent<Button>().interactable = true;
                        btnsideShow.transform.Find("Image").gameObject.SetActive(false);
                    }
                    else
                    {
                        btnsideShow.SetActive(false);
                        btnsideShow.GetComponent<Button>().interactable = false;
                        btnsideShow.transform.Find("Image").gameObject.SetActive(true);
                    }
                    // Runs last so that the first-turn rule overrides the seen-state result.
                    HideSideShowOnFirstTime();

                }
                else
                {

                    btnsideShow.SetActive(false);
                    btnsideShow.transform.Find("Image").gameObject.SetActive(false);
                    if (InGameManagerTeenPatti.instance.GetLivePlayerCount() <= 2)
                        btnShow.SetActive(true);
                }
            }

        }
        /// <summary>
        /// On the round's first turn (turnCount at most 1), Side Show is hidden and disabled and
        /// its Image child is shown.
        /// </summary>
        public void HideSideShowOnFirstTime()
        {
            if (InGameManagerTeenPatti.instance.turnCount <= 1)
            {
                btnsideShow.SetActive(false);
                btnsideShow.GetComponent<Button>().interactable = false;
                btnsideShow.transform.Find("Image").gameObject.SetActive(true);
            }
        }
    }
}
