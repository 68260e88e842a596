/*
 * Lookup from an emoji type to its animation frames, filled in the inspector and reached through
 * the static instance set in Awake.
 */
using UnityEngine;

namespace Ludo {
    public class EmojiSpriteHolder : MonoBehaviour {
        public static EmojiSpriteHolder instance;

        [System.Serializable]
        public class EmojiSpriteAnimations {
            public Sprite[] sprites;
            public EmojiType emojiType;
        }
        [System.Serializable]
        public enum EmojiType {
            Zombie, Cry, SadGreen, Sad, Love, Sigar, Crying, Angry
        }

        public EmojiSpriteAnimations[] emojiSpriteHolder;
        private void Awake() {
            instance = this;
        }
        /// <summary>
        /// Returns the frames of the first entry with that type, or null if none matches.
        /// </summary>
        public Sprite[] GetEmojiSprites(EmojiType emojiType) {
            for (int i = 0; i < emojiSpriteHolder.Length; i++) {
                if (emojiSpriteHolder[i].emojiType == emojiType) {
                    return emojiSpriteHolder[i].sprites;
                }
            }
            return null;
        }
    }

}
