/*
 * Turns a card code into a rank and shows the card's face or back on its Image. CardDataTeenPatti
 * parses the code once. ShowCard takes the suit from the code's last letter and the rank from
 * cardNumber to pick the sprite. The rest of the card's methods are DOTween moves, parenting and a
 * selection state that lifts the card.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    // A card code is its rank and suit, e.g. "AS", "10H", "2C"; an empty or unknown code is BLANK.
    [Serializable]
    public class CardDataTeenPatti
    {
        public CardNumberTeenPatti cardNumber;
        public string cardsName;

        public CardDataTeenPatti(string cardCode)
        {
            // A null code is stored as an empty string, so the length checks below hold.
            cardsName = cardCode ?? "";
            // The rank is all but the last character: "10H" gives "10". A one-character code gives
            // "", which becomes BLANK.
            string rank = cardsName.Length > 1 ? cardsName.Substring(0, cardsName.Length - 1) : "";
            int index = Array.IndexOf(new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" }, rank);
            // cardNumber is TWO plus the position in the list, so subtracting TWO gets the
            // position back.
            cardNumber = index < 0 ? CardNumberTeenPatti.BLANK : CardNumberTeenPatti.TWO + index;
        }
    }

    // One card on the table: its data, its face (a sprite of the Teen_Patti_Card sheet, ordered by suit C, D, H, S
    // and rank 2..A) or its back, and its moves.
    [RequireComponent(typeof(Image))]
    public class CardTeenPatti : MonoBehaviour
    {
        public int siblingIndex;
        [SerializeField] private CardDataTeenPatti cardData;
        private PlayerScriptTeenPatti parentPlayer;
        private bool isDraggable;
        private bool isSelected;

        public RectTransform GetRectTransform()
        {
            return GetComponent<RectTransform>();
        }

        public CardDataTeenPatti GetCardData()
        {
            return cardData;
        }

        public void SetCardData(CardDataTeenPatti data, bool isShowCard = false)
        {
            cardData = data;
            if (isShowCard)
                ShowCard(true);
        }

        public void ShowCard(bool isFaceUp)
        {
            // Only ranks from TWO to ACE have a face. A null card or BLANK shows the back.
            bool isKnown = cardData != null && cardData.cardNumber >= CardNumberTeenPatti.TWO && cardData.cardNumber <= CardNumberTeenPatti.ACE;
            // A last letter outside C, D, H, S gives -1, which also shows the back.
            int suit = isKnown ? "CDHS".IndexOf(cardData.cardsName[cardData.cardsName.Length - 1]) : -1;
            // "10H" has suit 2 and rank position 8, so it uses sprite 2*13+8 = 34.
            GetComponent<Image>().sprite = isFaceUp && suit >= 0
                ? InGameManagerTeenPatti.GetSpriteFromCardIndex(suit * 13 + (cardData.cardNumber - CardNumberTeenPatti.TWO))
                : InGameManagerTeenPatti.instance.cardBackSprite;
        }

        public void MoveLocal(Vector3 localPosition)
        {
            transform.DOLocalMove(localPosition, GameConstants.Animations.CARD_MOVE_DURATION);
        }

        public void RotateLocal(Quaternion localRotation)
        {
            transform.DOLocalRotate(localRotation.eulerAngles, GameConstants.Animations.CARD_MOVE_DURATION);
        }

        public void Scale(Vector3 scale)
        {
            transform.DOScale(scale, GameConstants.Animations.CARD_MOVE_DURATION);
        }

        /// <summary>
        /// Unlike the local moves, this takes the caller's duration.
        /// </summary>
        public void Move(Vector3 position, bool isAnimate, float duration)
        {
            if (isAnimate)
                transform.DOMove(position, duration);
            else
                transform.position = position;
        }

        public void SetParentTransform(Transform parent)
        {
            transform.SetParent(parent);
        }

        public void SetParentPlayer(PlayerScriptTeenPatti player)
        {
            parentPlayer = player;
        }

        public void ToggleDragging(bool isDrag)
        {
            isDraggable = isDrag;
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        // A selected card stands out above the hand.
        public void ToggleCardSelection(bool isSelect, bool isAnimate)
        {
            // A repeated call with the same state returns early, so the card never shifts twice.
            if (isSelect == isSelected)
                return;
            isSelected = isSelect;
            // Selecting lifts the card by a fixed amount from where it stands, and deselecting
            // lowers it by the same amount.
            Vector3 target = transform.localPosition + Vector3.up * (isSelect ? 1 : -1) * GameConstants.Animations.SELECTED_CARD_UP_MOVE_AMOUNT;
            if (isAnimate)
                MoveLocal(target);
            else
                transform.localPosition = target;
        }
    }
}
