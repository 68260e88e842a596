/*
 * A UI card that shows its CardData either face up, from the shared CardProperties sprites and
 * colors, or face down. The wild joker rank is kept per card, so the joker icon can be recomputed
 * when UpdateWildJoker changes it. Taps and drags arrive through CardDragController overrides and
 * reach the owning PlayerScript only when that owner is the local player. Move, Scale and Rotate
 * start DOTween tweens on the transform and return at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Rummy
{
    // One card on the table or in a hand: its data, group, selection and face, and the tweens that move it.
    public class Card : CardDragController
    {
        public static Card LAST_SELCTED_CARD;

        [SerializeField] private CardChildData _childCardData;
        [SerializeField] private CardData _cardData;
        /// <summary>
        /// Stored for callers through SetGroupId; the card itself never reads it.
        /// </summary>
        private int _groupId;
        private Rank _wildJokerRank;
        private PlayerScript _owner;
        private RectTransform _rectTransform;
        private bool _isSelected;
        /// <summary>
        /// Tells which side shows, so ShowJokerCards leaves a face-down card alone.
        /// </summary>
        private bool _isFaceShown;
        /// <summary>
        /// World position when a drag began, passed back to the owner when the drag ends.
        /// </summary>
        private Vector3 _dragStartPos;

        public void Init(CardData cardData, PlayerScript owner, Rank wildJokerRank, bool isShowFace = true)
        {
            _owner = owner;
            _wildJokerRank = wildJokerRank;
            // Owner and rank are stored first because loading the face reads _wildJokerRank for
            // the joker icon.
            SetCardData(cardData, isShowFace);
        }

        // A null card keeps the current face; the piles show their empty placeholder for it.
        public void SetCardData(CardData cardData, bool isShowFace = true, bool isShowJokerIcon = true)
        {
            _cardData = cardData;
            if (cardData == null)
            {
                return;
            }
            if (isShowFace)
            {
                LoadCardSprites(CardProperties.GetCardProperties, isShowJokerIcon);
            }
            else
            {
                LoadBackSideSprite(CardProperties.GetCardProperties);
            }
        }

        public CardData GetCardData()
        {
            return _cardData;
        }

        public int GetGroupId()
        {
            return _groupId;
        }

        public void SetGroupId(int groupId)
        {
            _groupId = groupId;
        }

        public bool IsSelected()
        {
            return _isSelected;
        }

        // A selected card stands raised above the row.
        public void ToggleCardSelection(bool isSelect)
        {
            // A repeat of the current state is ignored, so a card is never raised or lowered
            // twice.
            if (_isSelected == isSelect)
            {
                return;
            }
            _isSelected = isSelect;
            // Selecting adds SELECTED_CARD_UP_MOVE_AMOUNT to the local y and deselecting subtracts
            // it, so a select and deselect pair returns the card to its row.
            transform.localPosition += Vector3.up * (isSelect ? GameConstants.Animations.SELECTED_CARD_UP_MOVE_AMOUNT : -GameConstants.Animations.SELECTED_CARD_UP_MOVE_AMOUNT);
        }

        public void Move(Vector3 position, float duration, Action onComplete, Ease ease)
        {
            // The card reaches the position after duration seconds; a null onComplete is skipped.
            transform.DOMove(position, duration).SetEase(ease).OnComplete(() => onComplete?.Invoke());
        }

        public void Scale(Vector3 scale, float duration, Ease ease)
        {
            transform.DOScale(scale, duration).SetEase(ease);
        }

        // By the given angles from the current rotation, or to them when isAbsolute.
        public void Rotate(Vector3 eulerAngles, bool isAbsolute, float duration)
        {
            // Relative mode adds Euler angles: a card at 10 degrees on z given (0, 0, 20) turns to
            // 30.
            transform.DORotate(isAbsolute ? eulerAngles : transform.eulerAngles + eulerAngles, duration);
        }

        public void Rotate(Quaternion rotation, bool isAbsolute, float duration)
        {
            // Relative mode multiplies the current rotation by the given one, so the turn is taken
            // about the card's own axes.
            transform.DORotateQuaternion(isAbsolute ? rotation : transform.rotation * rotation, duration);
        }

        public void LoadCardSprites(CardProperties cardProperties, bool isShowJokerIcon = true)
        {
            _isFaceShown = true;
            CardProperties.CardIconSprites sprites = cardProperties.cardIconSprites;
            Sprite suitSprite = GetSuitSprite(sprites);
            _childCardData.bg.sprite = sprites.frontSideSprite;
            _childCardData.text.text = GetLabel();
            // Diamonds and hearts take the red color; clubs, spades and any other suit take black.
            _childCardData.text.color = _cardData.suit == Suit.Diamond || _cardData.suit == Suit.Heart ? cardProperties.cardColor.redColor : cardProperties.cardColor.blackColor;
            _childCardData.icon.sprite = suitSprite;
            _childCardData.icon.gameObject.SetActive(true);
            // Kings, queens and jacks show their picture large; every other rank shows the suit
            // sprite large.
            _childCardData.bigIcon.sprite = _cardData.rank == Rank.King ? sprites.king : _cardData.rank == Rank.Queen ? sprites.queen : _cardData.rank == Rank.Jack ? sprites.jack : suitSprite;
            _childCardData.bigIcon.gameObject.SetActive(true);
            // The icon needs both the caller's flag and IsJokerCard against this card's wild rank.
            _childCardData.jokerIcon.SetActive(isShowJokerIcon && UtilityScript.IsJokerCard(_cardData, _wildJokerRank));
        }

        public void LoadBackSideSprite(CardProperties cardProperties)
        {
            _isFaceShown = false;
            // The back hides the label and every front element, the joker icon included.
            _childCardData.bg.sprite = cardProperties.cardIconSprites.backCardSprite;
            _childCardData.text.text = "";
            _childCardData.icon.gameObject.SetActive(false);
            _childCardData.bigIcon.gameObject.SetActive(false);
            _childCardData.jokerIcon.SetActive(false);
        }

        public void ShowJokerCards(CardProperties cardProperties)
        {
            // A face-down or empty card is skipped, so the back never shows a joker icon.
            if (_isFaceShown && _cardData != null)
            {
                _childCardData.jokerIcon.SetActive(UtilityScript.IsJokerCard(_cardData, _wildJokerRank));
            }
        }

        public virtual void UpdateWildJoker(Rank rank, bool isGameInitialized)
        {
            UpdateWildJokerRank(rank);
            // Before the game is set up only the rank is stored; the icon follows on the next face
            // load.
            if (isGameInitialized)
            {
                ShowJokerCards(CardProperties.GetCardProperties);
            }
        }

        public void UpdateWildJokerRank(Rank rank)
        {
            _wildJokerRank = rank;
        }

        public void ToggleJokerIcon(bool isShow)
        {
            // Sets the icon directly, without the joker check.
            _childCardData.jokerIcon.SetActive(isShow);
        }

        public RectTransform GetRectTransform()
        {
            // Looked up once and cached; SetRectTransform can replace the cached value.
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }

        public void SetRectTransform(RectTransform rectTransform)
        {
            _rectTransform = rectTransform;
        }

        public CardChildData GetChildCardData()
        {
            return _childCardData;
        }

        // Only the local player's own hand reacts to taps and drags.
        public override void OnClickOnCard()
        {
            if (_owner != null && _owner.IsMe())
            {
                // The owner's CheckSelectedCards runs after the toggle, so it sees the new state.
                ToggleCardSelection(!_isSelected);
                _owner.CheckSelectedCards();
            }
        }

        public override void OnDragStarted()
        {
            if (_owner != null && _owner.IsMe())
            {
                _dragStartPos = transform.position;
                _owner.OnCardDraggingStarted(this);
            }
        }

        public override void OnDraggingEnded()
        {
            if (_owner != null && _owner.IsMe())
            {
                _owner.OnCardDraggingEnded(this, _dragStartPos);
            }
        }

        // The face text: rank and suit, e.g. "10♥", or "Joker" for a printed joker.
        private string GetLabel()
        {
            if (_cardData.rank == Rank.Joker)
            {
                return "Joker";
            }
            // Ranks below Jack are pips shown as their value plus 2: rank 0 gives "2", and server
            // num 10 becomes rank 8 and shows "10".
            string rank = _cardData.rank == Rank.Ace ? "A" : _cardData.rank == Rank.King ? "K" : _cardData.rank == Rank.Queen ? "Q" : _cardData.rank == Rank.Jack ? "J" : ((int)_cardData.rank + 2).ToString();
            // The suit's number indexes the four symbols in Suit order, Club first.
            return rank + "♣♦♥♠"[(int)_cardData.suit];
        }

        private Sprite GetSuitSprite(CardProperties.CardIconSprites sprites)
        {
            switch (_cardData.suit)
            {
                case Suit.Club: return sprites.club;
                case Suit.Diamond: return sprites.diamond;
                case Suit.Heart: return sprites.heart;
                case Suit.Spade: return sprites.spade;
                // Any other suit, such as Joker, uses the joker sprite.
                default: return sprites.joker;
            }
        }
    }

    /// <summary>
    /// The card's child UI elements, assigned in the Inspector.
    /// </summary>
    [Serializable]
    public class CardChildData
    {
        public Text text;
        public Image bg;
        public GameObject jokerIcon;
        public Image icon;
        public Image bigIcon;
    }
}
