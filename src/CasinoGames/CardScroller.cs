/*
 * Shows a card result in two phases. First a scrolling strip plays with sound for 3 s, then the
 * result card sprite is revealed. Next a dealer character runs through its frames for each card in
 * cardSequences, and each card is tweened alternately into the andar and bahar slots. After that
 * the callback is invoked, and a win popup shows for 2 s when there are winnings. A separate
 * coroutine started with it plays timed sound prefabs. The _isAnimationRunning flag stops a new
 * run from starting while one is in progress, and it stops ShowEndResult from changing the card
 * during a run. CardSpriteData maps 1-based card numbers to sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class CardScroller : MonoBehaviour
    {
        public static CardScroller instance;
        [SerializeField] private ScrollData _scrollData;
        [SerializeField] private CardDistributionData _cardDistributionData;
        private bool _isAnimationRunning;
        [SerializeField]private CardSpriteData _cardSpriteData;
        [SerializeField] private AudioSource _scrollSound;
        [SerializeField]private GameObject cardDistributeSoundPrefab;
        [SerializeField]private GameObject _wonPopUp;
        [SerializeField]private TMP_Text _wonText;
        [SerializeField]private GameObject openCardsAfterDistributeSoundPrefab;
        [SerializeField]private GameObject shuffleDeckSoundPrefab;
        IEnumerator animationRoutine;
        

        [System.Serializable]
        public class CardDistributionData
        {
            public Image characterImage;
            public Image andarPos;
            public Image baharPos;
            public Sprite[] animationFrames;
            public Transform cardSpawnPos;
            public GameObject cardDistributionPrefab;
            /// <summary>
            /// Each character frame waits 0.05 s, so a 10-frame animation adds 0.5 s before every
            /// card is dealt.
            /// </summary>
            public const float FRAME_CHANGE_DELAY = 0.05f;

            public void HideAll()
            {
                ToggleCharacter(false);
                andarPos.gameObject.SetActive(false);
                baharPos.gameObject.SetActive(false);
            }

            public void ToggleCharacter(bool isShow)
            {
                characterImage.gameObject.SetActive(isShow);
            }

            public void ChangeFrame(int frame)
            {
                characterImage.sprite = animationFrames[frame];
            }

            /// <summary>
            /// A copy of the card prefab starts at the spawn point's position, scale and rotation
            /// and is tweened to the target slot's values over m_animationTime. When the move
            /// completes, the slot is shown with m_sprite and the copy is destroyed. The timed
            /// Destroy at m_animationTime + 0.1 s still removes the copy if the move tween is
            /// killed, since a killed tween does not run onComplete.
            /// </summary>
            public void ShowCardMoveAnimation(GameObject m_soundsPrefab, Transform parentObj, bool m_isMoveCardInside, Sprite m_sprite, float m_animationTime)
            {
                var gm = Instantiate(cardDistributionPrefab, parentObj);
                gm.transform.position = cardSpawnPos.position;
                gm.transform.localScale = cardSpawnPos.localScale;
                gm.transform.rotation = cardSpawnPos.rotation;

                
                Transform targetPos = andarPos.transform;
                if(!m_isMoveCardInside) {
                    targetPos = baharPos.transform;
                }
                // Each deal sound instance is removed after 2 s.
                Destroy(Instantiate(m_soundsPrefab, Vector3.zero, Quaternion.identity), 2f);
                var tweneer = gm.transform.DOMove(targetPos.position, m_animationTime);
                tweneer.onComplete = () =>
                {
                    if(m_isMoveCardInside) {
                        andarPos.gameObject.SetActive(true);
                        andarPos.sprite = m_sprite;
                    }
                    else {
                        baharPos.gameObject.SetActive(true);
                        baharPos.sprite = m_sprite;
                    }

                    Destroy(gm);
                };
                gm.transform.DOScale(targetPos.localScale, m_animationTime);
                gm.transform.DORotateQuaternion(targetPos.rotation, m_animationTime);

                Destroy(gm, m_animationTime + 0.1f);
            }
        }

        [System.Serializable]
        public class ScrollData
        {
            [SerializeField] private GameObject scrollParent;
            [SerializeField] private Image cardImage;

            public void HideAll()
            {
                scrollParent.SetActive(false);
                cardImage.gameObject.SetActive(false);
            }

            /// <summary>
            /// The strip and the card image are shown one at a time: true shows the strip and hides
            /// the card, false does the reverse. A null sprite leaves the card's current sprite in
            /// place.
            /// </summary>
            public void ToggleScroll(bool isShow, Sprite cardSprite = null)
            {
                scrollParent.SetActive(isShow);
                cardImage.gameObject.SetActive(!isShow);
                if (cardSprite != null)
                {
                    this.cardImage.sprite = cardSprite;
                }
            }
        }

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            _scrollSound.Stop();
            _scrollData.HideAll();
            _cardDistributionData.HideAll();
            _wonPopUp.SetActive(false);
        }
        public CardSpriteData GetCardSpriteData()
        {
            return this._cardSpriteData;
        }
        public void ShowAnimation(ResultData resultData, Action<ResultData> callBack)
        {
            // While a run is in progress the call is dropped completely, and its callback is never
            // invoked.
            if (!_isAnimationRunning)
            {
                if (animationRoutine != null)
                {
                    StopCoroutine(animationRoutine);
                }
                animationRoutine = WaitAndShowAnimation(resultData, callBack);
                // The sound routine is not tied to animationRoutine and runs for 15 s. The open
                // sound starts at 3 s, is replaced by the shuffle sound at 8 s, and that is
                // removed at 15 s.
                StartCoroutine(OpenAfterDistributionSound());
                StartCoroutine(animationRoutine);
            }
        }

        private IEnumerator WaitAndShowAnimation(ResultData resultData, Action<ResultData> callBack)
        {
            _isAnimationRunning = true;
            _cardDistributionData.HideAll();
            _scrollSound.Play();
            // The result sprite is set while the card is hidden, so the reveal after the 3 s wait
            // shows it at once.
            _scrollData.ToggleScroll(true, resultData.numberSprite);
            yield return new WaitForSeconds(3f);
            _scrollSound.Stop();
            _scrollData.ToggleScroll(false, resultData.numberSprite);
            _cardDistributionData.ToggleCharacter(true);
            bool isMoveCardInside = true;
            // Even indexes go to andar and odd ones to bahar; for example, three cards land andar,
            // bahar, andar. Each later card replaces that slot's sprite.
            for (int i = 0; i < resultData.cardSequences.Count; i++)
            {
                for (int j = 0; j < _cardDistributionData.animationFrames.Length; j++)
                {
                    // The delay comes before each frame change, so the first frame also appears
                    // only after 0.05 s.
                    yield return new WaitForSeconds(CardDistributionData.FRAME_CHANGE_DELAY);
                    _cardDistributionData.ChangeFrame(j);
                }
                _cardDistributionData.ShowCardMoveAnimation(cardDistributeSoundPrefab, transform, isMoveCardInside, resultData.cardSequences[i],0.3f);
                isMoveCardInside = !isMoveCardInside;
            }
            yield return new WaitForSeconds(0.2f);
            _cardDistributionData.ToggleCharacter(false);
            // The callback runs before the win popup, so for about 2 s the caller has the result
            // while IsAnimationRunning still returns true.
            callBack?.Invoke(resultData);
            if(resultData.winningAmount > 0)
            {
                _wonPopUp.SetActive(true);
                _wonText.text = "You Won " + UIUtility.MakeString(resultData.winningAmount);
                yield return new WaitForSeconds(2f);
                _wonPopUp.SetActive(false);
            }
            _isAnimationRunning = false;
        }
        
        public bool IsAnimationRunning()
        {
            return _isAnimationRunning;
        }
        public void ShowEndResult(string number)
        {
            if(IsAnimationRunning() || string.IsNullOrEmpty(number))
            {
                return;
            }
            // A non-integer number throws in int.Parse. A number outside the sprite range yields
            // null, so the card image is shown with its previous sprite.
            _scrollData.ToggleScroll(false, _cardSpriteData.GetSprite(int.Parse(number)));
        }

        IEnumerator OpenAfterDistributionSound(){
            yield return new WaitForSeconds(3f);
            var opensoundPrefab = Instantiate(openCardsAfterDistributeSoundPrefab, Vector3.zero, Quaternion.identity);
            yield return new WaitForSeconds(5f);
            Destroy(opensoundPrefab);
            var shuffleDeck = Instantiate(shuffleDeckSoundPrefab, Vector3.zero, Quaternion.identity);
            yield return new WaitForSeconds(7f);
            Destroy(shuffleDeck);
        }
    }


    [System.Serializable]
    public class CardSpriteData
    {
        public Sprite[] cardSprites;

        public List<Sprite> GetSprite(List<int> indexes)
        {
            List<Sprite> sprites = new List<Sprite>();
            // A null or empty list gives an empty result. Entries outside 1..cardSprites.Length
            // are skipped, so the result can be shorter than the input.
            if (indexes != null && indexes.Count > 0)
            {
                for (int i = 0; i < indexes.Count; i++)
                {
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
            if (index >= 1 && index <= this.cardSprites.Length)
            {
                return this.cardSprites[index - 1];
            }

            // For 0, negative or too-large indexes the result is null, not an exception.
            return null;
        }
    }
}
