/*
 * Holds the colors and sprites used to draw cards, grouped into three serializable sets, and
 * exposes one shared instance loaded from the Resources folder. The first read of
 * GetCardProperties loads the asset and caches it in a static field, and later reads return the
 * cached object.
 */
using UnityEngine;


namespace Rummy
{
    [CreateAssetMenu(fileName = "Card Properties",  menuName = "Scriptables/Card Properties")]
    public class CardProperties : ScriptableObject
    {
        public CardStripsColor  cardStripsColor;
        public CardIconSprites  cardIconSprites;
        public CardColor        cardColor;

        static CardProperties _cardProperties;

        public static CardProperties GetCardProperties
        {
            get
            {
                // If no asset exists at that path, Resources.Load returns null and nothing is
                // cached, so every later read tries the load again.
                if (_cardProperties == null)
                {
                    _cardProperties = Resources.Load<CardProperties>(@"Scriptables/Card_Properties");
                }
                return _cardProperties;
            }
        }

        [System.Serializable]
        public class CardColor
        {
            public Color wildJokerColor;
            public Color normalCardColor;
            public Color redColor;
            public Color blackColor;
        }

        [System.Serializable]
        public class CardStripsColor
        {
            public Color YELLOW;
            public Color BLUE;
            public Color GREEN;
            public Color RED;
        }

        [System.Serializable]
        public class CardIconSprites
        {
            public Sprite king;
            public Sprite queen;
            public Sprite jack;
            public Sprite joker;
            public Sprite club;
            public Sprite diamond;
            public Sprite spade;
            public Sprite heart;
            public Sprite backCardSprite;
            public Sprite frontSideSprite;
        }
    }
}
