/*
 * Draws a coloured strip under one group of the player's hand cards, with end caps, a label, left
 * and right reorder arrows and an "add here" button. CreateStrip copies the group and sizes from
 * StripParameters, then UpdatePos sizes and places the strip from the group's outermost cards;
 * UpdatePos and UpdateCards are called again as the group changes. Arrow clicks and the add button
 * pass the stored group id to the player object, so they depend on CreateStrip having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace Rummy
{
    public class CardStripScript : MonoBehaviour
    {
        [SerializeField]
        Image leftImage, rightImage, middleImage;
        [SerializeField]
        RectTransform leftRect, rightRect, middleRect;
        [SerializeField]
        Text text;
        [SerializeField]
        Image addHereButtonImage;
        [SerializeField]
        public GameObject leftChildArrow, rightChildArrow;

        private PlayerScript myPlayerObject;

        /// <summary>
        /// CreateStrip and UpdatePos replace this whole object; UpdateCards swaps only its card
        /// list.
        /// </summary>
        GroupData groupData = new GroupData();

        [SerializeField]
        private int cardsGroupId = 0;

        const float MAX_ANIM_TIME = 0.3f;

        private float widthFactor = 0;
        private Vector2 cardSize;
        /// <summary>
        /// Static, so every strip shares it: it is measured from the first strip created and reused
        /// by all later ones.
        /// </summary>
        public static float StripYSize = 0.0f;

        public void CreateStrip(StripParameters stripParameters)
        {
            // The add button starts hidden on every new strip.
            ToggleAddHereButton(false);
            groupData = stripParameters.groupData;
            if (stripParameters.gameInstances != null)
            {
                myPlayerObject = stripParameters.gameInstances.InGame.inGameManager.MyPlayer;
            }
            // The measurement runs only while the shared value is still unset, so it needs the
            // canvas of the first strip's game instance.
            if (StripYSize <= 0)
                StripYSize = UtilityScript.GetSizeDelta(middleImage.GetComponent<RectTransform>(), stripParameters.gameInstances.InGame.inGameUiManager.GetCanvas()).y;
            widthFactor = stripParameters.widthFactor;
            cardSize = stripParameters.cardSize;
            // The width is scaled here, so the 70% padding added in UpdatePos is 70% of the scaled
            // card width.
            cardSize.x *= widthFactor;
            // Reads the first card, so the group passed in must hold at least one card.
            cardsGroupId = groupData.cardsList[0].GetGroupId();
            UpdatePos(groupData, false);
        }

        public void UpdatePos(GroupData updatedGroupData, bool isAnimate = true)
        {
            groupData = updatedGroupData;
            // Element 0 is the leftmost card's position and element 1 the rightmost's; their
            // horizontal gap sets both the strip's centre and its width.
            Vector3[] startEndPos = UtilityScript.GetLeftAndRightSideCardInList(groupData.cardsList);
            Vector2 stripSize = UtilityScript.GetSize(middleRect);

            float size = startEndPos[1].x - startEndPos[0].x;
            Vector3 destPos = startEndPos[0];
            destPos.x += size / 2;
            // The centre drops by half a card height and rises by half a strip height: with card
            // height 200 and strip height 40 it ends 80 below the leftmost card's y.
            destPos.y += -(cardSize.y * 0.5f);
            destPos.y += StripYSize * 0.5f;
            // The scale is applied after the centre is found, so widthFactor changes the width and
            // not the placement. Example: cards at x 100 and 400, factor 1, scaled card width 100
            // give centre 250 and width 300 + 70 = 370.
            size *= widthFactor;
            stripSize.x = size + (cardSize.x * 0.7f);

            middleRect.sizeDelta = stripSize;
            // Completing any running move first means the new tween or direct placement starts
            // from the last target instead of competing with an older tween.
            DOTween.Kill(middleRect.transform, true);
            if (isAnimate)
                middleRect.transform.DOMove(destPos, MAX_ANIM_TIME, false).SetEase(Ease.InOutCubic);
            else
                middleRect.position = destPos;

            // Both caps use the left cap's width. With a middle width of 370 and a cap width of
            // 20, the left cap goes to local x -195 and the right cap to +195.
            float leftRectWidth = leftRect.rect.width;
            Vector3 localEnds = Vector3.zero;
            localEnds.x += -(middleRect.rect.width / 2);
            localEnds.x += -(leftRectWidth * 0.5f);
            leftRect.localPosition = localEnds;
            localEnds.x *= -1;
            rightRect.localPosition = localEnds;

            middleImage.color = groupData.stripColor;
            leftImage.color = groupData.stripColor;
            rightImage.color = groupData.stripColor;
            addHereButtonImage.color = groupData.stripColor;
            text.text = groupData.groupDesc;
            // Without a player object the arrows keep their earlier state.
            if (myPlayerObject != null)
            {
                leftChildArrow.SetActive(myPlayerObject.IsGroupAvailableAt(true, groupData.cardsList[0].GetGroupId()));
                rightChildArrow.SetActive(myPlayerObject.IsGroupAvailableAt(false, groupData.cardsList[0].GetGroupId()));
            }
        }

        public void UpdateCards(List<Card> updatedCard)
        {
            // An empty list keeps the previous group id but still clears the cards.
            if (updatedCard.Count > 0)
            {
                cardsGroupId = updatedCard[0].GetGroupId();
            }
            groupData.cardsList = updatedCard;
        }

        /// <summary>
        /// The arrow's visibility, set in UpdatePos, acts as the permission check: a hidden arrow
        /// makes the click do nothing.
        /// </summary>
        public void MoveGroup(bool isMoveLeft)
        {
            if (isMoveLeft)
            {
                if (leftChildArrow.activeInHierarchy)
                {
                    myPlayerObject.ChangeGroupOrder(cardsGroupId, isMoveLeft);
                }
            }
            else
            {
                if (rightChildArrow.activeInHierarchy)
                {
                    myPlayerObject.ChangeGroupOrder(cardsGroupId, isMoveLeft);
                }
            }
        }

        public int GetGroupId()
        {
            return cardsGroupId;
        }

        /// <summary>
        /// The comparison ignores order and compares cards with ==. It returns true when the counts
        /// differ or when any card in currentList is missing from the stored list; stored [B, A]
        /// against [A, B] gives false.
        /// </summary>
        public bool IsListUpdated(List<Card> currentList)
        {
            List<Card> allCurrentCards = groupData.cardsList;
            if (currentList.Count != allCurrentCards.Count)
            {
                return true;
            }
            for (int i = 0; i < currentList.Count; i++)
            {
                bool isFound = false;
                for (int j = 0; j < allCurrentCards.Count; j++)
                {
                    if (currentList[i] == allCurrentCards[j])
                    {
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    return true;
                }
            }
            return false;
        }

        public void ToggleAddHereButton(bool isShow)
        {
            // A null check lets strips without an add button skip this call.
            if (addHereButtonImage != null)
                addHereButtonImage.gameObject.SetActive(isShow);
        }

        public void OnClickOnAddHere()
        {
            // Adds whatever cards the player has selected to this strip's group; nothing happens
            // before a player object is known.
            if (myPlayerObject != null)
            {
                myPlayerObject.AddSelectedCardsInGroup(GetGroupId());
            }
        }
    }

    /// <summary>
    /// Carries the inputs CreateStrip reads: the group, the unscaled card size, the width factor
    /// and the game instance.
    /// </summary>
    [Serializable]
    public class StripParameters
    {
        public GroupData groupData;
        public Vector2 cardSize;
        public float widthFactor;
        public GameInstance gameInstances;

        public StripParameters(GroupData groupData, Vector2 cardSize, float widthFactor, GameInstance gameInstances, Vector3 destPos, float spacing)
        {
            this.groupData = groupData;
            this.cardSize = cardSize;
            this.widthFactor = widthFactor;
            this.gameInstances = gameInstances;
        }

        public StripParameters()
        {
        }
    }
}
