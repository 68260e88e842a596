using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Rummy
{
    // Helpers of the Rummy screens: screen parameters, sizes and text, seat order, and the hand's groups and card rules.
    public static class UtilityScript
    {
        #region Screens and UI

        // A screen's parameters sit on the ScreenParameterHolder of the screen it belongs to.
        public static bool GetScreenParameters(GameObject screen, out ScreenParameters parameters)
        {
            ScreenParameterHolder holder = screen.GetComponentInParent<ScreenParameterHolder>();
            parameters = null;
            return holder != null && holder.GetScreenParameters(out parameters);
        }

        public static void DestroyAllChild(Transform parent, int startIndex = 0)
        {
            for (int i = startIndex; i < parent.childCount; i++)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        public static Vector2 GetSize(this RectTransform rectTransform)
        {
            return rectTransform.rect.size;
        }

        public static Vector2 GetSizeDelta(RectTransform rectTransform, Canvas canvas)
        {
            return rectTransform.sizeDelta * canvas.transform.localScale.x;
        }

        public static bool IsOverlapping(RectTransform first, RectTransform second)
        {
            Rect a = GetWorldRect(first), b = GetWorldRect(second);
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }

        // Stretches the block behind the hand from its leftmost to its rightmost card.
        public static void MatchSizeToCard(RectTransform block, List<Card> cards, Canvas canvas)
        {
            if (cards == null || cards.Count == 0)
            {
                return;
            }
            Vector3[] ends = GetLeftAndRightSideCardInList(cards);
            Vector2 cardSize = GetSizeDelta(cards[0].GetRectTransform(), canvas);
            block.sizeDelta = new Vector2((ends[1].x - ends[0].x) / canvas.transform.localScale.x + cards[0].GetRectTransform().sizeDelta.x, cardSize.y / canvas.transform.localScale.x);
            block.position = (ends[0] + ends[1]) / 2f;
        }

        public static Vector3[] GetLeftAndRightSideCardInList(List<Card> cards)
        {
            Vector3 left = cards[0].transform.position, right = left;
            for (int i = 1; i < cards.Count; i++)
            {
                Vector3 position = cards[i].transform.position;
                if (position.x < left.x) left = position;
                if (position.x > right.x) right = position;
            }
            return new[] { left, right };
        }

        public static Color ChangeAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        // Profile pictures are sprites served by Resources under their index; an empty index gives none.
        public static Sprite LoadLocalSprite(string index)
        {
            return string.IsNullOrEmpty(index) ? null : Resources.Load<Sprite>(index);
        }

        public static Sprite ConvertIntoSprite(Texture2D texture, string spriteName)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = spriteName;
            return sprite;
        }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        static Rect GetWorldRect(RectTransform rectTransform)
        {
            Rect rect = rectTransform.rect;
            Vector3 position = rectTransform.position, scale = rectTransform.lossyScale;
            return new Rect(position.x + rect.x * scale.x, position.y + rect.y * scale.y, rect.width * scale.x, rect.height * scale.y);
        }

        #endregion

        #region Text and lists

        // An amount as short text: 80 gives "80", 12.5 gives "12.5".
        public static string MakeString(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        // An amount rounded to paise: 1234.5 gives "1234.50".
        public static string GetRound(double value)
        {
            return Math.Round(value, 2).ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static bool MatchList(List<float> first, List<float> second)
        {
            return first != null && second != null && first.SequenceEqual(second);
        }

        #endregion

        #region Game data

        // The round the table plays, from the first seat of the playerObject list ([[players]]).
        public static int GetRoundNo(JsonData data)
        {
            return data[0].Count > 0 ? int.Parse(data[0][0]["matchRound"].ToString()) : 0;
        }

        // The match has started once the cards are dealt: some seat of the list holds cards.
        public static bool IsMatchStarted(JsonData data)
        {
            for (int i = 0; i < data[0].Count; i++)
            {
                if (data[0][i]["cards"].Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetUserWhosTurn(List<string> turnOrder, int currentTurnIndex)
        {
            return currentTurnIndex >= 0 && currentTurnIndex < turnOrder.Count ? turnOrder[currentTurnIndex] : "";
        }

        // The seats from the local player on, in turn order, so the local player takes seat 0.
        public static List<PlayersGameDetails> SortPlayerList(List<PlayersGameDetails> players, string myUserId)
        {
            return StartFrom(players, players.FindIndex(o => o.playerData.userId == myUserId));
        }

        public static List<PlayerData> SortPlayerList(List<PlayerData> players, string myUserId)
        {
            return StartFrom(players, players.FindIndex(o => o.userId == myUserId));
        }

        public static List<TossData> SortTossList(List<TossData> tossData, string myUserId)
        {
            return StartFrom(tossData, tossData.FindIndex(o => o.userId == myUserId));
        }

        static List<T> StartFrom<T>(List<T> list, int first)
        {
            return first <= 0 ? list : list.Skip(first).Concat(list.Take(first)).ToList();
        }

        #endregion

        #region Card groups

        // The hand's groups in group id order, each keeping the hand's card order.
        public static List<List<Card>> GetAllGroups(List<Card> cards)
        {
            return cards.GroupBy(o => o.GetGroupId()).OrderBy(o => o.Key).Select(o => o.ToList()).ToList();
        }

        public static List<Card> MergeGroup(List<List<Card>> groups)
        {
            return groups.SelectMany(o => o).ToList();
        }

        // A fresh hand is grouped by suit, each group in rank order, printed jokers in a group of their own.
        public static List<Card> MakeDefaultGroup(List<Card> cards)
        {
            List<List<Card>> groups = cards.GroupBy(o => o.GetCardData().suit).OrderBy(o => o.Key)
                .Select(o => o.OrderBy(c => c.GetCardData().rank).ToList()).ToList();
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].ForEach(o => o.SetGroupId(i));
            }
            return MergeGroup(groups);
        }

        // Restores a saved grouping by card index; a card the saved data lacks goes into a new group after the others
        // (at most the sixth).
        public static void AssignGroupIDs(List<Card> cards, List<CardGroupingData.CardGroup> groups)
        {
            int newGroupId = Math.Min(groups.Max(o => o.groupID) + 1, GameConstants.GamePlay.MAXIMUM_GROUP_ALLOWED - 1);
            for (int i = 0; i < cards.Count; i++)
            {
                CardGroupingData.CardGroup group = groups.FirstOrDefault(o => o.cardID == cards[i].GetCardData().GetServerCardObject().cardIndex);
                cards[i].SetGroupId(group != null ? group.groupID : newGroupId);
            }
        }

        public static int[] GetGroupCount(List<List<Card>> groups)
        {
            return groups.Select(o => o.Count).ToArray();
        }

        // Cuts a declared hand into its groups by the group sizes; cards past the sizes make a last group.
        public static List<List<Card>> MakeGroup(List<Card> cards, int[] groupSizes)
        {
            List<List<Card>> groups = new List<List<Card>>();
            int index = 0;
            for (int i = 0; groupSizes != null && i < groupSizes.Length && index < cards.Count; i++)
            {
                groups.Add(cards.Skip(index).Take(groupSizes[i]).ToList());
                index += groupSizes[i];
            }
            if (index < cards.Count)
            {
                groups.Add(cards.Skip(index).ToList());
            }
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].ForEach(o => o.SetGroupId(i));
            }
            return groups;
        }

        // The neighbouring group's id on that side: -1 when there is none on the left, 1000 on the right.
        public static int GetGroupIdAt(List<Card> cards, int groupId, bool isLeft)
        {
            if (isLeft)
            {
                return cards.Select(o => o.GetGroupId()).Where(o => o < groupId).DefaultIfEmpty(-1).Max();
            }
            return cards.Select(o => o.GetGroupId()).Where(o => o > groupId).DefaultIfEmpty(1000).Min();
        }

        // The two groups trade ids, and each strip keeps following its own cards.
        public static void SwapGroupOrder(List<Card> cards, int groupId, int otherGroupId, CardStripScript strip, CardStripScript otherStrip)
        {
            List<Card> group = cards.Where(o => o.GetGroupId() == groupId).ToList();
            List<Card> otherGroup = cards.Where(o => o.GetGroupId() == otherGroupId).ToList();
            group.ForEach(o => o.SetGroupId(otherGroupId));
            otherGroup.ForEach(o => o.SetGroupId(groupId));
            if (strip != null) strip.UpdateCards(group);
            if (otherStrip != null) otherStrip.UpdateCards(otherGroup);
        }

        // The hand as the server takes it: group after group, each in rank order with its jokers last.
        public static List<Card> SortInGroupOrder(List<Card> cards, Rank wildJoker)
        {
            return MergeGroup(GetAllGroups(cards).Select(group =>
            {
                List<CardData> sorted = SortCardList(GetCardData(group).Where(o => !IsJokerCard(o, wildJoker)).ToList());
                return group.Where(o => !IsJokerCard(o.GetCardData(), wildJoker)).OrderBy(o => sorted.IndexOf(o.GetCardData()))
                    .Concat(group.Where(o => IsJokerCard(o.GetCardData(), wildJoker))).ToList();
            }).ToList());
        }

        public static List<ServerCardObject> GetServerCardList(List<Card> cards)
        {
            return cards.Select(o => o.GetCardData().GetServerCardObject()).ToList();
        }

        // Matches the hand with the server's list by card index.
        public static CardComparisonResult CompareCards(List<Card> cards, List<ServerCardObject> serverCards)
        {
            CardComparisonResult result = new CardComparisonResult();
            result.additionalCards = cards.Where(o => !serverCards.Any(s => s.cardIndex == o.GetCardData().GetServerCardObject().cardIndex)).ToList();
            result.missingCards = serverCards.Where(s => !cards.Any(o => o.GetCardData().GetServerCardObject().cardIndex == s.cardIndex)).ToList();
            result.isAllCardValid = result.additionalCards.Count == 0 && result.missingCards.Count == 0;
            return result;
        }

        #endregion

        #region Card rules

        public static List<List<CardData>> GetCardData(List<List<Card>> groups)
        {
            return groups.Select(GetCardData).ToList();
        }

        public static List<CardData> GetCardData(List<Card> cards)
        {
            return cards.Select(o => o.GetCardData()).ToList();
        }

        // Jokers count nothing; Ace and the picture cards 10 each, the others their face value.
        public static int CalculateCardPoint(List<CardData> cards, Rank wildJoker)
        {
            int points = 0;
            for (int i = 0; i < cards.Count; i++)
            {
                if (!IsJokerCard(cards[i], wildJoker))
                {
                    points += cards[i].rank >= Rank.Ten ? GameConstants.GamePlay.MAXIMUM_POINT_FOR_SINGLE_CARD : (int)cards[i].rank + 2;
                }
            }
            return points;
        }

        public static int CalculateCardPoint(List<Card> cards, Rank wildJoker)
        {
            return CalculateCardPoint(GetCardData(cards), wildJoker);
        }

        public static bool IsAllJokerCards(List<Card> cards, Rank wildJoker)
        {
            return cards.Count > 0 && cards.All(o => IsJokerCard(o.GetCardData(), wildJoker));
        }

        public static bool IsContainsPrintedJokerCards(List<CardData> cards)
        {
            return cards.Any(o => o.rank == Rank.Joker);
        }

        public static bool IsContainsJokerCard(List<CardData> cards, Rank wildJoker)
        {
            return cards.Any(o => IsJokerCard(o, wildJoker));
        }

        // A printed joker, or a card of the wild rank; when the wild card drawn is a printed joker, Aces are wild.
        public static bool IsJokerCard(CardData card, Rank wildJoker)
        {
            return card.rank == Rank.Joker || card.rank == (wildJoker == Rank.Joker ? Rank.Ace : wildJoker);
        }

        // Rank order with printed jokers last. Aces go first instead when the other cards sit nearer the low end,
        // so A-2-3 reads as a run and K-A-2 does not.
        public static List<CardData> SortCardList(List<CardData> cards)
        {
            List<CardData> sorted = cards.OrderBy(o => o.rank).ToList();
            List<CardData> others = sorted.Where(o => o.rank != Rank.Ace && o.rank != Rank.Joker).ToList();
            if (others.Count > 0 && sorted.Any(o => o.rank == Rank.Ace) && (int)others.Last().rank + 1 < (int)Rank.Ace - (int)others[0].rank)
            {
                sorted = sorted.Where(o => o.rank == Rank.Ace).Concat(sorted.Where(o => o.rank != Rank.Ace)).ToList();
            }
            return sorted;
        }

        public static Rank GetNextValidCardRank(CardData card)
        {
            return card.rank == Rank.Ace ? Rank.Two : card.rank + 1;
        }

        // The ranks missing between two cards of a run sorted by SortCardList (an Ace on the left is low); the same
        // rank twice can never be bridged.
        public static int CalculateDistanceBetweenCards(Rank first, Rank second)
        {
            int from = first == Rank.Ace && second != Rank.Ace ? -1 : (int)first;
            return (int)second > from ? (int)second - from - 1 : 100;
        }

        #endregion
    }
}
