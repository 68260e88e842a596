/*
 * Scores a hand split into groups under Rummy rules. Each group of three or more cards is classed
 * as a pure sequence, impure sequence or set, and any group that fails is invalid. Penalty points,
 * labels and strip colours follow from how many sequences exist, and checklist toggles on
 * InGameManager are switched on. IsValidCard runs the same three checks on one group, and a total
 * of zero gives the result "Win".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Rummy
{
    public static class CardsPointCalculator
    {
        public static CardPoint CalculateCardPoint(List<List<Card>> cards, Rank wildJokerCard)
        {
            int totalSetCount = 0;
            CardPoint cardPoint = new CardPoint();
            cardPoint.groupData = new List<GroupData>();
            List<List<CardData>> cardDatas = UtilityScript.GetCardData(cards);
            cardPoint.resultStatus = new ResultStatus(cards);
            for (int i = 0; i < cardPoint.resultStatus.groups.Length; i++)
            {
                // The constructor already records each group's card count; this loop writes the
                // same values again.
                cardPoint.resultStatus.groups[i] = cards[i].Count;
            }
            int totalPureSequence = 0;
            int totalImpureSequence = 0;
            // Sums the points of every group, valid or not. It becomes the total when the hand has
            // no pure sequence.
            int totalgroupPoint = 0;
            for (int i = 0; i < cardDatas.Count; i++)
            {
                int point = UtilityScript.CalculateCardPoint(cardDatas[i], wildJokerCard);
                totalgroupPoint += point;
                GroupData groupData = new GroupData();
                groupData.cardsList = cards[i];
                // The checks run in a fixed order: pure sequence, impure sequence, then set. The
                // first match decides the type, so a group that passes more than one test is
                // labelled by the first.
                if (cardDatas[i].Count >= 3)
                {
                    if (IsPureSequence(cardDatas[i]))
                    {
                        groupData.cardGroupType = CardGroupType.PureSequence;
                        groupData.point = 0;

                        // Integer division makes long runs count more than once: three to five
                        // cards count 1, six cards count 2.
                        totalPureSequence += cardDatas[i].Count / 3;
                    }
                    else if (IsImpureSequence(cardDatas[i], wildJokerCard))
                    {
                        groupData.cardGroupType = CardGroupType.ImpureSequence;
                        groupData.point = 0;

                        totalImpureSequence += cardDatas[i].Count / 3;
                    }
                    else if (IsSet(cardDatas[i], wildJokerCard))
                    {
                        groupData.cardGroupType = CardGroupType.Set;
                        groupData.point = 0;
                    }
                    else
                    {
                        groupData.cardGroupType = CardGroupType.Invalid;
                        groupData.point = point;
                        cardPoint.totalCalculatedPoint += point;
                    }
                }
                else
                {
                    groupData.cardGroupType = CardGroupType.Invalid;
                    groupData.point = point;
                    cardPoint.totalCalculatedPoint += point;
                }
                cardPoint.groupData.Add(groupData);
            }
            // True once the weighted sequence count reaches two, such as one pure and one impure
            // sequence, or a single six-card pure run.
            bool isGreaterTwo = totalPureSequence + totalImpureSequence >= 2 ? true : false;
            for (int i = 0; i < cardPoint.groupData.Count; i++)
            {
                // With a pure sequence but fewer than two sequences, sets get their points back.
                // With no pure sequence, sets and impure sequences show their points as well.
                if (totalPureSequence > 0)
                {
                    if (cardPoint.groupData[i].cardGroupType == CardGroupType.Set && !isGreaterTwo)
                    {
                        cardPoint.groupData[i].point = UtilityScript.CalculateCardPoint(cardPoint.groupData[i].cardsList, wildJokerCard);
                    }
                }
                else
                {
                    if (cardPoint.groupData[i].cardGroupType == CardGroupType.Set ||
                        cardPoint.groupData[i].cardGroupType == CardGroupType.ImpureSequence)
                    {
                        cardPoint.groupData[i].point = UtilityScript.CalculateCardPoint(cardPoint.groupData[i].cardsList, wildJokerCard);
                    }
                }
            }
            // Example: a three-card pure sequence, a set worth 30 and an invalid group worth 15
            // give 15 + 30 = 45 here. One more sequence would make isGreaterTwo true and leave
            // only 15.
            if (totalPureSequence > 0)
            {
                for (int i = 0; i < cardPoint.groupData.Count; i++)
                {
                    if (!isGreaterTwo)
                    {
                        if (cardPoint.groupData[i].cardGroupType == CardGroupType.Set)
                        {
                            cardPoint.groupData[i].point = UtilityScript.CalculateCardPoint(cardPoint.groupData[i].cardsList, wildJokerCard);
                            cardPoint.totalCalculatedPoint += cardPoint.groupData[i].point;
                        }
                    }
                }
            }
            else
            {
                // With no pure sequence no meld saves anything: every group's points count.
                cardPoint.totalCalculatedPoint = totalgroupPoint;
            }
            if (cardPoint.totalCalculatedPoint > 80)
            {
                // The penalty is capped, so 95 becomes 80.
                cardPoint.totalCalculatedPoint = 80;
            }
            for (int i = 0; i < cardPoint.groupData.Count; i++)
            {
                CardProperties.CardStripsColor stripColor = CardProperties.GetCardProperties.cardStripsColor;
                // A group made only of jokers is labelled "Jokers" in green whatever type it was
                // given, and it skips the set counting below.
                if (UtilityScript.IsAllJokerCards(cardPoint.groupData[i].cardsList, wildJokerCard))
                {
                    cardPoint.groupData[i].groupDesc = "Jokers";
                    cardPoint.groupData[i].stripColor = stripColor.GREEN;
                }
                else
                {
                    switch (cardPoint.groupData[i].cardGroupType)
                    {
                        case CardGroupType.PureSequence:
                            InGameManager.Instance.pureSequence.isOn = true;
                            cardPoint.groupData[i].groupDesc = "Pure Sequence";
                            cardPoint.groupData[i].stripColor = stripColor.GREEN;
                            break;
                        case CardGroupType.ImpureSequence:
                            if (totalPureSequence > 0)
                            {
                                InGameManager.Instance.sequence.isOn = true;
                                cardPoint.groupData[i].groupDesc = "Sequence";
                                cardPoint.groupData[i].stripColor = stripColor.GREEN;
                            }
                            else
                            {
                                cardPoint.groupData[i].groupDesc = "Sequence (" + cardPoint.groupData[i].point.ToString() + ")";
                                cardPoint.groupData[i].stripColor = stripColor.YELLOW;
                            }
                            break;
                        case CardGroupType.Set:
                            // Counts only sets reached in this switch, so the second toggle comes
                            // on when the second such set is labelled.
                            totalSetCount++;
                            if (isGreaterTwo)
                            {
                                InGameManager.Instance.setSeq1.isOn = true;
                                if (totalSetCount == 2)
                                {
                                    InGameManager.Instance.setSeq2.isOn = true;
                                }
                                cardPoint.groupData[i].groupDesc = "Set";
                                cardPoint.groupData[i].stripColor = stripColor.BLUE;
                            }
                            else
                            {
                                if (totalPureSequence > 0)
                                {
                                    cardPoint.groupData[i].groupDesc = "Set (" + cardPoint.groupData[i].point.ToString() + ")";
                                    cardPoint.groupData[i].stripColor = stripColor.YELLOW;
                                }
                                else
                                {
                                    cardPoint.groupData[i].groupDesc = "Set (" + cardPoint.groupData[i].point.ToString() + ")";
                                    cardPoint.groupData[i].stripColor = stripColor.YELLOW;
                                }
                            }
                            break;
                        case CardGroupType.Invalid:
                            cardPoint.groupData[i].groupDesc = "Invalid (" + cardPoint.groupData[i].point.ToString() + ")";
                            cardPoint.groupData[i].stripColor = stripColor.RED;
                            break;
                    }
                }
            }
            if (cardPoint.totalCalculatedPoint == 0)
            {
                // The label rests only on the capped total, so any remaining point gives "Wrong
                // Show".
                cardPoint.resultStatus.result = "Win";
            }
            else
            {
                cardPoint.resultStatus.result = "Wrong Show";
            }
            return cardPoint;
        }

        /// <summary>
        /// Groups under three cards are never valid; larger ones pass if any of the three checks
        /// succeeds.
        /// </summary>
        public static bool IsValidCard(List<Card> cards, Rank wildJokerCard)
        {
            List<CardData> cardsList = UtilityScript.GetCardData(cards);
            if (cardsList.Count >= 3)
            {
                if (IsPureSequence(cardsList))
                {
                    return true;
                }

                if (IsImpureSequence(cardsList, wildJokerCard))
                {
                    return true;
                }

                if (IsSet(cardsList, wildJokerCard))
                {
                    return true;
                }
            }
            return false;
        }

        static bool IsPureSequence(List<CardData> cardsList)
        {
            // A run of three or more cards that all share the first card's rank and suit counts as
            // pure. This check comes before the printed-joker rejection below.
            if (IsLondonCard(cardsList))
            {
                return true;
            }

            List<CardData> cardsInGroup = new List<CardData>(cardsList);
            if (cardsInGroup.Count < 3 || UtilityScript.IsContainsPrintedJokerCards(cardsInGroup))
            {
                return false;
            }

            // After sorting, each card must share the first card's suit and have the rank
            // GetNextValidCardRank gives for the card before it.
            cardsInGroup = UtilityScript.SortCardList(cardsInGroup);
            Suit suit = cardsInGroup[0].suit;
            for (int i = 1; i < cardsInGroup.Count; i++)
            {
                if (cardsInGroup[i].suit != suit || UtilityScript.GetNextValidCardRank(cardsInGroup[i - 1]) != cardsInGroup[i].rank)
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsLondonCard(List<CardData> cardsList)
        {
            List<CardData> cardsInGroup = new List<CardData>(cardsList);
            if (cardsInGroup.Count < 3)
            {
                return false;
            }
            // Compares each card against the first card of the original list; the copy is used
            // only for the count.
            Rank ranK = cardsList[0].rank;
            Suit suit = cardsList[0].suit;
            for (int i = 1; i < cardsInGroup.Count; i++)
            {
                if (cardsInGroup[i].rank != ranK || cardsInGroup[i].suit != suit)
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsImpureSequence(List<CardData> cardsList, Rank wildJokerCard)
        {
            // When the wild rank is the printed Joker, Aces act as wild cards instead.
            if (wildJokerCard == Rank.Joker)
            {
                wildJokerCard = Rank.Ace;
            }

            List<CardData> cardsInGroup = new List<CardData>(cardsList);
            // At least one joker must be present, so a run with no jokers is never impure.
            if (cardsInGroup.Count < 3 || !UtilityScript.IsContainsJokerCard(cardsInGroup, wildJokerCard))
            {
                return false;
            }

            int totalJokerCount = cardsInGroup.Where(c => UtilityScript.IsJokerCard(c, wildJokerCard)).ToList().Count;
            cardsInGroup.RemoveAll(c => UtilityScript.IsJokerCard(c, wildJokerCard));

            cardsInGroup = UtilityScript.SortCardList(cardsInGroup);
            // One or no natural cards left means the jokers can fill every gap.
            if (cardsInGroup.Count <= 1)
            {
                return true;
            }
            int distance = 0;
            Suit suit = cardsInGroup[0].suit;
            for (int i = 0; i < cardsInGroup.Count - 1; i++)
            {
                if (cardsInGroup[i + 1].suit != suit)
                {
                    return false;
                }
                // Gaps between neighbouring natural cards are added up. The run passes if the
                // jokers can cover the total, so 4, 6 and a joker pass when the helper counts one
                // missing rank.
                distance += UtilityScript.CalculateDistanceBetweenCards(cardsInGroup[i].rank, cardsInGroup[i + 1].rank);
            }
            if (distance <= totalJokerCount)
            {
                return true;
            }
            return false;
        }

        static bool IsSet(List<CardData> cardsList, Rank wildJokerCard)
        {
            // More than four cards cannot form a set.
            if (cardsList.Count > 4)
            {
                return false;
            }
            if (wildJokerCard == Rank.Joker)
            {
                wildJokerCard = Rank.Ace;
            }

            List<CardData> cardsInGroup = new List<CardData>(cardsList);
            if (cardsInGroup.Count < 3)
            {
                return false;
            }

            // Jokers here are printed Jokers or cards of the wild rank, found by rank alone.
            int totalJokerCount = cardsInGroup.Where(c => (c.rank == Rank.Joker || c.rank == wildJokerCard)).ToList().Count;
            cardsInGroup.RemoveAll(c => (c.rank == Rank.Joker || c.rank == wildJokerCard));

            for (int i = 0; i < cardsInGroup.Count; i++)
            {
                Rank ranK = cardsInGroup[i].rank;
                Suit suit = cardsInGroup[i].suit;
                for (int j = 0; j < cardsInGroup.Count; j++)
                {
                    if (j != i)
                    {
                        // Every pair of natural cards must match in rank and differ in suit. So 8♠
                        // 8♥ 8♦ passes, while 8♠ 8♠ 8♥ fails.
                        if (ranK != cardsInGroup[j].rank || suit == cardsInGroup[j].suit)
                        {
                            return false;
                        }
                    }
                }
            }
            return (cardsInGroup.Count + totalJokerCount) >= 3;
        }
    }

    [Serializable]
    public class CardPoint
    {
        public int totalCalculatedPoint;
        public List<GroupData> groupData;
        public ResultStatus resultStatus;
    }

    [Serializable]
    public class GroupData
    {
        public List<Card> cardsList;
        public int point;
        public string groupDesc;
        public CardGroupType cardGroupType;
        public Color stripColor;
    }

    [Serializable]
    public class ResultStatus
    {
        public int[] groups;
        public string result;

        /// <summary>
        /// Stores each group's card count in input order and starts with an empty result.
        /// </summary>
        public ResultStatus(List<List<Card>> cards)
        {
            groups = new int[cards.Count];
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i] = cards[i].Count;
            }
            result = "";
        }

        /// <summary>
        /// Leaves groups and result null.
        /// </summary>
        public ResultStatus()
        {
        }
    }
}
