/*
 * Per-container card layout settings that start from the shared card group constants, so each
 * container in the scene can override them separately.
 */
using UnityEngine;

namespace TeenPatti
{
    // Fan layout of one card container, read by CardAnimations.WaitAndArrangeCards.
    public class CardGroupParameters : MonoBehaviour
    {
        public int angleDifference = GameConstants.CardGroupConstants.ANGLE_DIFFERENCE;
        public int yDifference = GameConstants.CardGroupConstants.VERTICAL_DIFFERENCE;
        public float cardSpaceFactor = GameConstants.CardGroupConstants.CARD_SPACING_FACTOR;
        public bool isPlayerCardGroup;
    }
}
