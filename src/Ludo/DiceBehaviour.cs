using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    // A seat's dice: shown or hidden, tappable while its player may roll, and the roll itself (the faces flicker for
    // a moment, then the number is shown and handed to the seat).
    public class DiceBehaviour : MonoBehaviour
    {
        private const int ROLL_FLICKERS = 15;

        [SerializeField] private Image diceImage;
        [SerializeField] private Button diceButton;
        private Sprite[] diceFaces;
        private string diceColor;
        private bool isRolling;
        private Action<DiceNumber> onRollFinished;

        // The faces come from the "Dice/<colour>" sprites, one per number. The dice waits for its player's turn.
        protected void Initialize(Action<DiceNumber> m_onRollFinished, string colorName)
        {
            ToggleDiceButton(false, false);
            onRollFinished = m_onRollFinished;
            diceColor = colorName;
            diceFaces = Resources.LoadAll<Sprite>("Dice/" + colorName);
            diceButton.onClick.RemoveAllListeners();
            diceButton.onClick.AddListener(OnClickOnDice);
        }

        // The dice button: a tap of the player.
        public void OnClickOnDice()
        {
            OnClickOnDice(false);
        }

        public virtual void OnClickOnDice(bool isRollThroughScript, bool isRollForOpponent = false, DiceNumber diceNumberToGenerate = DiceNumber.ONE)
        {
            if (CanRollDice())
                StartDiceRollRoutine(diceNumberToGenerate);
        }

        protected void ToggleDiceButton(bool isShowDice, bool canRollDice)
        {
            diceImage.gameObject.SetActive(isShowDice);
            diceButton.interactable = canRollDice;
        }

        protected bool CanRollDice()
        {
            return diceButton.interactable;
        }

        protected bool IsDiceRollAvailble()
        {
            return CanRollDice() && !isRolling && diceImage.gameObject.activeInHierarchy;
        }

        protected void StartDiceRollRoutine(DiceNumber diceNumber)
        {
            StartCoroutine(WaitAndShowDiceRoll(diceNumber));
        }

        private IEnumerator WaitAndShowDiceRoll(DiceNumber diceNumber)
        {
            isRolling = true;
            for (int i = 0; i < ROLL_FLICKERS; i++)
            {
                ShowFace((DiceNumber)UnityEngine.Random.Range(0, 6));
                yield return new WaitForSeconds(GameConstant.DICE_ANIMATION_DELAY);
            }
            ShowFace(diceNumber);
            isRolling = false;
            Debug.Log(diceColor + " dice: " + ((int)diceNumber + 1));
            onRollFinished?.Invoke(diceNumber);
        }

        private void ShowFace(DiceNumber diceNumber)
        {
            if ((int)diceNumber < diceFaces.Length)
                diceImage.sprite = diceFaces[(int)diceNumber];
        }
    }
}
