using UnityEngine;

namespace Ludo {
    public class DiceScript : DiceBehaviour {

        PlayerScript playerScript;
        /// <summary>
        /// Must run before ToggleDice or OnClickOnDice, which both read playerScript.
        /// </summary>
        public void Init(PlayerScript playerParentScript, System.Action<DiceNumber> diceAnimationFinishMethodCallBack, string colorName) {
            playerScript = playerParentScript;
            Initialize(diceAnimationFinishMethodCallBack, colorName);
        }

        /// <summary>
        ///  Called when teh dice object is inactive, Activate the dice and set the to roll
        /// </summary>
        public void ToggleDice(bool isShowDice, bool canRollDice) {
            // Only the local player's dice drives the UI glow.
            if (playerScript.IsMe()) {
                InGameUiManager.instance.ToggleDiceGlowEffect(canRollDice);
            }
            ToggleDiceButton(isShowDice, canRollDice);
        }

        /// <summary>
        /// Called when clicked on dice button
        /// </summary>
        public override void OnClickOnDice(bool isRollThroughScript, bool isRollForOpponent = false, DiceNumber diceNumberToGenerate = DiceNumber.ONE) {
            // The server number is one-based and DiceNumber zero-based, so 6 maps to index 5.
            DiceNumber diceNumber = (DiceNumber)(InGameManager.instance.SERVER_GIVEN_DICE_NUMBER - 1);
            // Opponent rolls skip the ownership and availability checks and keep the server value.
            if (!isRollForOpponent) {
                // A tap needs the local player and an available roll; script-driven rolls bypass
                // both.
                if ((GetPlayerParentScript().IsMe() && IsDiceRollAvailble()) || isRollThroughScript) {
                    if (!isRollForOpponent)
                    {
                        if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE) {
                            ///Set the predict dice number if manual dice is on and the user havenot taken turn yet.
                            ////If dice is rolled through local dice roll button then get the predicted value                            
                            diceNumber = GetPlayerParentScript().GetDiceNumber();
                        } else {
                            diceNumber = (DiceNumber)(InGameManager.instance.SERVER_GIVEN_DICE_NUMBER - 1);
                        }
                    }
                } else {
                    return;
                }
            }
            if (CanRollDice()) {
                // Only the local player's online roll is reported; opponent rolls just animate the
                // server value.
                if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE && GetPlayerParentScript().IsMe()) {
                    SocketController.instance.SendDiceRequest(diceNumber);
                }
                SoundManager.instance.PlaySound(Sounds.Dice);
                StartDiceRollRoutine(diceNumber);
            }
            // Runs on every path past the early return, leaving the dice visible but not rollable.
            ToggleDice(true, false);
        }

        PlayerScript GetPlayerParentScript() {
            return playerScript;
        }
    }
}
