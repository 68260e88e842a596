/*
 * Lays out a hand of cards as a fan inside a container. CardAlignmentParameters collects the cards
 * and options. CardAnimations.WaitAndArrangeCards, run as a coroutine, computes each card's target
 * position, tilt and draw order, then moves the cards by animation or by setting their transforms
 * directly. Cards are spaced and centred horizontally, tilted in equal angle steps and raised
 * toward the middle of the hand. After placing them, it resizes the container to the hand's width
 * and calls the optional completion callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace TeenPatti
{
    public static class CardAnimations
    {
        /// <summary>
        /// Target pose for one card; every pose is computed before any card moves, so the order can
        /// be reversed afterwards.
        /// </summary>
        private struct CardTargetParameters
        {
            public CardTeenPatti card;
            public Vector3 position;
            public Quaternion rotation;
            public Vector3 scale;
            public int siblingIndex;

            public void MoveCard(bool isMoveWithAnimation)
            {
                if (isMoveWithAnimation)
                {
                    card.MoveLocal(position);
                    card.RotateLocal(rotation);
                    card.Scale(scale);
                }
                else
                {
                    card.transform.localPosition = position;
                    card.transform.localRotation = rotation;
                    card.transform.localScale = scale;
                }
                // Draw order is set in both modes, so later cards render on top.
                card.transform.SetSiblingIndex(siblingIndex);
            }
        }

        public static IEnumerator WaitAndArrangeCards(CardAlignmentParameters parameters)
        {
            // Stops without moving anything or invoking the callback when there is nothing to lay
            // out.
            if (parameters == null || parameters.cards == null || parameters.cards.Count == 0 || parameters.canvas == null) yield break;
            // Width comes from the first card at on-screen scale; a CardGroupParameters component
            // on the container replaces it and the spacing values.
            float cardWidth = parameters.cards[0].GetRectTransform().sizeDelta.x * parameters.canvas.transform.localScale.x * parameters.cards[0].transform.localScale.x;
            float cardHeight = parameters.cards[0].GetRectTransform().sizeDelta.y;

            var angleDif = 4;
            var yDif = 10;
            var cardSpaceFactor = 0.2f;

            if (parameters.container.TryGetComponent(out CardGroupParameters cardGroupParameters))
            {
                angleDif = cardGroupParameters.angleDifference;
                yDif = cardGroupParameters.yDifference;
                cardSpaceFactor = cardGroupParameters.cardSpaceFactor;
                cardWidth = cardGroupParameters.isPlayerCardGroup ? 200 : 135;
            }

            var cardSpaceWidth = cardWidth * cardSpaceFactor;
            var cardSizeDelta = Utility.GetSizeDelta(parameters.cards[0].GetRectTransform(), parameters.canvas);
            float changeRatio = parameters.canvas.GetComponent<CanvasScaler>().referenceResolution.x / Screen.width;

            Vector3 posInitial = Vector3.zero;
            float totalWidth = 0;

            // Total width is one full card plus one overlap step for each further card, so
            // cardSpaceWidth sets how much of each card stays visible. Example: 3 cards, width 200
            // and factor 0.2 give a step of 40, a total of 280 and a start x of -40, so x is -40,
            // 0, 40.
            for (int y = 0; y < parameters.cards.Count; y++)
            {
                if (y == 0)
                    totalWidth += cardWidth;
                else
                    totalWidth += cardSpaceWidth;
            }
            posInitial.x -= ((totalWidth / 2) - (cardWidth / 2));

            // Start angle and height are centred on the middle card. Example with the defaults and
            // 3 cards: the angle starts at 4 and is negated, giving z tilts of 4, 0, -4; y starts
            // at -10 and the cards end at -10, 0, -10.
            var angleInitial = (parameters.cards.Count / 2) * angleDif - (Utility.IsEven(parameters.cards.Count) ? angleDif / 2f : 0f);
            var yInitial = (parameters.cards.Count / 2) * yDif - (Utility.IsEven(parameters.cards.Count) ? yDif / 2f : 0f);

            angleInitial = -angleInitial;
            posInitial.y = -yInitial;

            int siblingIndex = 0;

            List<CardTargetParameters> cardsAnimationData = new List<CardTargetParameters>();
            for (int y = 0; y < parameters.cards.Count; y++)
            {
                // Reparents each card into the container so the local pose below is relative to
                // it.
                parameters.cards[y].transform.parent = parameters.container;
                Quaternion rotationLocal = Quaternion.Euler(Vector3.forward * -angleInitial);

                CardTargetParameters currentCardAnimationData = new CardTargetParameters
                {
                    card = parameters.cards[y],
                    position = posInitial,
                    rotation = rotationLocal,
                    scale = Vector3.one * 1.164619f,
                    siblingIndex = siblingIndex
                };
                cardsAnimationData.Add(currentCardAnimationData);

                posInitial.x += cardSpaceWidth;
                // With an even count, the two middle cards share the top height. Example: 4 cards
                // with yDif 10 give y values of -15, -5, -5, -15.
                if (Utility.IsEven(parameters.cards.Count))
                {
                    if (y + 1 != parameters.cards.Count / 2)
                    {
                        if (y + 1 < parameters.cards.Count / 2)
                            posInitial.y += yDif;
                        else
                            posInitial.y -= yDif;
                    }
                }
                else
                {
                    if (y + 1 <= parameters.cards.Count / 2)
                        posInitial.y += yDif;
                    else
                        posInitial.y -= yDif;
                }

                angleInitial += angleDif;

                siblingIndex++;
            }
            CardAlignmentParameters.AnimationType animType = parameters.animationType;

            // Inverted order animates from the last card back; sibling indexes are kept, so the
            // draw order is unchanged.
            if (animType == CardAlignmentParameters.AnimationType.OneByOneInverted)
                cardsAnimationData = cardsAnimationData.OrderByDescending(o => o.siblingIndex).ToList();

            for (int y = 0; y < cardsAnimationData.Count; y++)
            {
                CardTargetParameters currentCardAnimationData = cardsAnimationData[y];

                currentCardAnimationData.MoveCard(!parameters.isDirectChangePos);
                // Only animated one-by-one layouts wait, 0.1 s of real time between cards, so they
                // still progress when the time scale is zero.
                if (!parameters.isDirectChangePos)
                    if (animType == CardAlignmentParameters.AnimationType.OneByOne || animType == CardAlignmentParameters.AnimationType.OneByOneInverted)
                        yield return new WaitForSecondsRealtime(0.1f);
            }

            // Container size is converted back from screen scale by dividing by the canvas and
            // card scales.
            parameters.container.sizeDelta = new Vector2(totalWidth / parameters.canvas.transform.localScale.x / parameters.cards[0].transform.localScale.x, cardHeight / parameters.canvas.transform.localScale.y / parameters.cards[0].transform.localScale.y);

            yield return new WaitForEndOfFrame();

            // The callback fires only after the end-of-frame wait.
            parameters.OnAnimationEnded?.Invoke();
        }
    }


    [Serializable]
    public class CardAlignmentParameters
    {
        public enum AnimationType
        {
            AllAtOnce,
            OneByOne,
            OneByOneInverted
        }

        public List<CardTeenPatti> cards;
        public RectTransform container;
        public AnimationType animationType = AnimationType.OneByOne;
        public Canvas canvas;
        public Action OnAnimationEnded;
        public bool isDirectChangePos;

        /// <summary>
        /// Collects every CardTeenPatti under the container only when it has children, so an empty
        /// container leaves cards null and the layout coroutine exits at once. isSortCards orders
        /// the cards by ascending card number; isShowAnimation false makes the layout set
        /// transforms directly.
        /// </summary>
        public CardAlignmentParameters(Transform mContainer, Canvas mCanvas, bool isShowAnimation = true, bool isSortCards = false, Action callback = null)
        {
            container = mContainer.GetComponent<RectTransform>();
            canvas = mCanvas;
            if (container.childCount != 0)
            {
                cards = container.GetComponentsInChildren<CardTeenPatti>().ToList();
                if (cards != null && isSortCards)
                    cards = cards.OrderBy(o => o.GetCardData().cardNumber).ThenBy(o => o.GetCardData().cardNumber == CardNumberTeenPatti.BLANK ? 15 : (int)o.GetCardData().cardNumber).ToList();
            }
            isDirectChangePos = !isShowAnimation;
            OnAnimationEnded = callback;
        }

        public CardAlignmentParameters() { }

        public void SetOnAnimationEndedCallback(Action callback)
        {
            OnAnimationEnded = callback;
        }
    }
}
