/*
 * Plays the Dragon Tiger result sequence in three stages. A scroll is shown with a looping sound
 * for three seconds, then a dealer character runs a frame animation before dealing each card of
 * the result alternately to two table slots, and finally a win pop-up appears if there is a
 * winning amount. ShowAnimation starts the WaitAndShowAnimation coroutine only when no run is in
 * progress. _isAnimationRunning stays set for the whole coroutine and also blocks ShowEndResult,
 * which puts a result sprite into the scroll's card image. The nested ScrollData and
 * CardDistributionDataforDragon classes hold the scene references for the scroll stage and the
 * dealing stage.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace CasinoGames
{
    public class CardScrollerForDragonTiger : MonoBehaviour
    {
        //========================= Variables =======================//

        public static CardScrollerForDragonTiger instance;

        /// <summary>
        /// The scroll and the card image are shown one at a time: ToggleScroll(true) shows the
        /// scroll and hides the image, and ToggleScroll(false) does the reverse.
        /// </summary>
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

            public void ToggleScroll(bool isShow , Sprite cardSprite = null)
            {
                scrollParent.SetActive(isShow);
                cardImage.gameObject.SetActive(!isShow);
                // A null sprite keeps the previous card sprite, so ToggleScroll can be used to
                // change visibility alone.
                if (cardSprite!=null)
                {cardImage.sprite = cardSprite;}
            }
        }

        [SerializeField] private ScrollData _scrollData;

        /// <summary>
        /// andarPos receives cards when the move-inside flag is true and baharPos when it is false;
        /// both slots stay hidden until their first card lands.
        /// </summary>
        [System.Serializable]
        public class CardDistributionDataforDragon
        {
            public Image characterImage, andarPos, baharPos;
            public Sprite[] animationFrames;
            public Transform cardSpawnPos;

            public GameObject cardDistributionPrefab;

            /// <summary>
            /// Seconds between dealer frames, so with 8 frames each deal waits 8 × 0.05 = 0.4 s
            /// before the card moves.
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

            /// <summary>
            /// frame must be a valid index into animationFrames.
            /// </summary>
            public void ChangeFrame(int frame)
            {
                characterImage.sprite = animationFrames[frame];
            }

            /// <summary>
            /// Spawns a card copy under parentObj with cardSpawnPos's position, scale and rotation,
            /// then tweens all three toward the chosen slot over m_animationTime. The slot shows
            /// m_sprite only when the move tween completes. The sound object is destroyed after 2 s
            /// whatever the tween length.
            /// </summary>
            public void ShowCardMoveAnimation(GameObject m_soundsPrefab, Transform parentObj, bool m_isMoveCardInside, Sprite m_sprite, float m_animationTime)
            {
                GameObject gm = Instantiate(cardDistributionPrefab, parentObj);
                gm.transform.position = cardSpawnPos.position;
                gm.transform.localScale = cardSpawnPos.localScale;
                gm.transform.rotation = cardSpawnPos.rotation;

                Transform targetPos = andarPos.transform;
                if (!m_isMoveCardInside) 
                { 
                    targetPos = baharPos.transform; 
                }

                GameObject m_sound = Instantiate(m_soundsPrefab, Vector3.zero, Quaternion.identity);
                Destroy(m_sound, 2f);
                gm.transform.DOMove(targetPos.position, m_animationTime).OnComplete(() => {
                    if (m_isMoveCardInside)
                    {
                        andarPos.gameObject.SetActive(true);
                        andarPos.sprite = m_sprite;
                    }
                    else
                    {
                        baharPos.gameObject.SetActive(true);
                        baharPos.sprite = m_sprite;
                    }
                    Destroy(gm);
                });
                gm.transform.DOScale(targetPos.localScale , m_animationTime);
                gm.transform.DORotateQuaternion(targetPos.rotation , m_animationTime);
                // This timed destroy removes the copy 0.1 s after the tween's length, for example
                // at 0.4 s for a 0.3 s deal.
                Destroy(gm, m_animationTime + 0.1f);
            }
        }

        [SerializeField] private CardDistributionDataforDragon _cardDistributionData;
        /// <summary>
        /// Set from the start of WaitAndShowAnimation until after the win pop-up; while it is true,
        /// ShowAnimation and ShowEndResult ignore their calls.
        /// </summary>
        private bool _isAnimationRunning = false;

        [SerializeField] private CardSpriteData _cardSpriteData;

        [SerializeField] private AudioSource _scrollSound;
        [SerializeField] private GameObject cardDistributeSoundPrefab;
        [SerializeField] private GameObject _wonPopUp;
        [SerializeField] private TMP_Text _wonText;
        [SerializeField] private GameObject openCardsAfterDistributeSoundPrefab;
        [SerializeField] private GameObject shuffleDeckSoundPrefab;

        /// <summary>
        /// Holds the last started coroutine so that ShowAnimation can stop it before starting a new
        /// one.
        /// </summary>
        IEnumerator animationRoutine = null;

        //========================= Methods =======================//

        void Awake()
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
            return _cardSpriteData;
        }

        /// <summary>
        /// A request that arrives during a run is dropped, not queued, and its callback is never
        /// invoked.
        /// </summary>
        public void ShowAnimation(ResultData resultData , System.Action<ResultData> callBack)
        {
            Debug.LogError(resultData.number);
            if (!_isAnimationRunning)
            {
                if (animationRoutine != null)
                {
                    StopCoroutine(animationRoutine);
                }

                animationRoutine = WaitAndShowAnimation(resultData , callBack);
                StartCoroutine(animationRoutine);               
            }
        }

        /// <summary>
        /// Timeline example with 3 cards and 8 frames: 3 s of scroll, 3 × 0.4 s of dealing and a
        /// 0.2 s pause give 4.4 s until the callback, then 2 more seconds if there is a win. Each
        /// card's 0.3 s tween is not waited for, so the last card is still moving when the 0.2 s
        /// pause ends.
        /// </summary>
        IEnumerator WaitAndShowAnimation(ResultData resultData , System.Action<ResultData> callBack)
        {
            _isAnimationRunning = true;

            _cardDistributionData.HideAll();
            _scrollSound.Play();
            
            _scrollData.ToggleScroll(true, resultData.numberSprite);
            yield return new WaitForSeconds(3);//Parchi Time
            _scrollSound.Stop();
            // Hiding the scroll reveals the card image, which already holds
            // resultData.numberSprite.
            _scrollData.ToggleScroll(false, resultData.numberSprite);
            _cardDistributionData.ToggleCharacter(true);

            // Dealing starts on the andar side, so cards 0, 2, 4… go to andarPos and cards 1, 3…
            // go to baharPos.
            bool isMoveCardInside = true;
            for (int i = 0; i < resultData.cardSequences.Count; i++)
            {
                for (int j = 0; j < _cardDistributionData.animationFrames.Length; j++)
                {
                    yield return new WaitForSeconds(CardDistributionDataforDragon.FRAME_CHANGE_DELAY);
                    _cardDistributionData.ChangeFrame(j);
                }

                _cardDistributionData.ShowCardMoveAnimation(cardDistributeSoundPrefab, transform, isMoveCardInside, resultData.cardSequences[i], 0.3f);
                isMoveCardInside = !isMoveCardInside;
            }

            yield return new WaitForSeconds(0.2f);
            _cardDistributionData.ToggleCharacter(false);
            // The callback fires before the win pop-up, while _isAnimationRunning is still true
            // for another 2 s on a win.
            callBack?.Invoke(resultData);

           
            if (resultData.winningAmount > 0)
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

        /// <summary>
        /// Hides the scroll and shows the sprite for the given number in the card image. It is
        /// skipped during a run or when the number is null or empty, and int.Parse throws on
        /// non-numeric text.
        /// </summary>
        public void ShowEndResult(string number)
        {
            if (!IsAnimationRunning() && !string.IsNullOrEmpty(number))
            {
                int resNum = int.Parse(number);
                _scrollData.ToggleScroll(false, _cardSpriteData.GetSprite(resNum));
            }
        }
        /// <summary>
        /// Plays the open-cards sound 3 s after it starts and keeps it for 5 s, then plays the
        /// shuffle sound for 7 s, about 15 s in total.
        /// </summary>
        IEnumerator OpenAfterDistributionSound()
        {
            yield return new   WaitForSeconds(3);
            GameObject opensoundPrefab = Instantiate(openCardsAfterDistributeSoundPrefab, Vector3.zero, Quaternion.identity);
            yield return new WaitForSeconds(5);
            Destroy(opensoundPrefab);
            GameObject shuffleDeck =  Instantiate(shuffleDeckSoundPrefab, Vector3.zero, Quaternion.identity);
            yield return new WaitForSeconds(7);
            Destroy(shuffleDeck);
            

        }

    } // class ends

} // namespace ends
