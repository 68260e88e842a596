using System;
using System.Collections.Generic;
using LitJson;

namespace Rummy
{
    // A card's rank and suit, with the server's card object it came from.
    [Serializable]
    public class CardData
    {
        public Rank rank;
        public Suit suit;
        public ServerCardObject serverCard;

        public CardData()
        {
        }

        public CardData(JsonData data) : this(new ServerCardObject(long.Parse(data["cardIndex"].ToString()), int.Parse(data["num"].ToString()), int.Parse(data["type"].ToString())))
        {
        }

        // The server's numbering: num 1 is the Ace, 2 to 10 the pips, 11 to 13 Jack, Queen and King, 0 a printed
        // joker; type follows Suit (Club, Diamond, Heart, Spade, Joker).
        public CardData(int num, int type) : this(new ServerCardObject(0, num, type))
        {
        }

        public CardData(ServerCardObject card)
        {
            serverCard = card;
            rank = card.num == 0 ? Rank.Joker : card.num == 1 ? Rank.Ace : (Rank)(card.num - 2);
            suit = (Suit)card.type;
        }

        public ServerCardObject GetServerCardObject()
        {
            return serverCard;
        }

        public CardData Clone()
        {
            return new CardData(serverCard.Clone());
        }

        public static List<CardData> ParseServerObjectList(JsonData data)
        {
            List<CardData> cards = new List<CardData>();
            for (int i = 0; i < data.Count; i++)
            {
                cards.Add(new CardData(data[i]));
            }
            return cards;
        }
    }

    // The card as the server sends and takes it: cardIndex tells apart the cards of the shoe, num and type give its face.
    [Serializable]
    public class ServerCardObject
    {
        public long cardIndex;
        public int num;
        public int type;

        public ServerCardObject()
        {
        }

        public ServerCardObject(long cardIndex, int num, int type)
        {
            this.cardIndex = cardIndex;
            this.num = num;
            this.type = type;
        }

        public ServerCardObject Clone()
        {
            return new ServerCardObject(cardIndex, num, type);
        }

        public static List<ServerCardObject> ParseServerObjectList(JsonData data)
        {
            List<ServerCardObject> cards = new List<ServerCardObject>();
            for (int i = 0; i < data.Count; i++)
            {
                cards.Add(new CardData(data[i]).GetServerCardObject());
            }
            return cards;
        }
    }
}
