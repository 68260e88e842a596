/*
 * Maps one-based card numbers to sprites in a serialized array, either one at a time or as a list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CasinoGames
{
    [System.Serializable]
    public class CardSpriteDataOfDragonTiger
    {
        public Sprite[] cardSprites;

        public List<Sprite> GetSprite(List<int> indexes)
        {
            List<Sprite> sprites = new List<Sprite>();

            if (indexes != null && indexes.Count > 0)
            {
                for (int i = 0; i < indexes.Count; i++)
                {
                    // Numbers outside 1..Length, 0 included, are skipped instead of added as null,
                    // so the list can be shorter than the input; for example, [0, 3] gives one
                    // sprite, cardSprites[2].
                    if (indexes[i] > 0 && indexes[i] <= cardSprites.Length)
                    {
                        sprites.Add(cardSprites[indexes[i] - 1]);
                    }
                }
            }

            return sprites;
        }

        public Sprite GetSprite(int index)
        {
            if (index >= 1 && index <= cardSprites.Length)
            {
                return cardSprites[index - 1];
            }
            // An out-of-range number yields null, so callers must check the result.
            return null;
        }
    }
}
