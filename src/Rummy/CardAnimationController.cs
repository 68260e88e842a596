/*
 * Runs the card table's timed animations as coroutines on a single MonoBehaviour: the toss reveal,
 * dealing the local player's hand and the table cards, laying out card groups with their strips,
 * and a deck reshuffle. For the toss and the deal, the public entry point starts a private
 * coroutine and returns a waiter on it, so a caller can yield until the animation ends. The toss,
 * deal and alignment paths finish by invoking a caller-supplied callback. Cards move through
 * Card's Move, Rotate and Scale helpers, and WaitForSeconds pauses are matched to those tween
 * durations. The parameter classes at the end carry the scene objects each animation reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using static Rummy.GameConstants.ResolutionDetails;



namespace Rummy
{
    public class CardAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it holds whichever instance woke last and stays null until one has
        /// woken.
        /// </summary>
        public static CardAnimationController instance;

        private void Awake()
        {
            instance = this;
        }
        #region Toss Animation

        /// <summary>
        /// The animation runs on this component, so disabling or destroying it stops the coroutine,
        /// and then the callback is never invoked.
        /// </summary>
        public IEnumerator ShowTossAnimation(TossAnimationParameters
        parameters, Action callBackMethod = null)
        {
           

            // The sequence is started here and a waiter on it is handed back, so a caller that yields on it
            // waits for the running sequence instead of starting a second copy.
            IEnumerator m_IEnumerator = WaitAndShowTossAnimation(parameters, callBackMethod);

            Coroutine m_Coroutine = StartCoroutine(m_IEnumerator);


            return WaitForCoroutine(m_Coroutine);
        }

        IEnumerator WaitAndShowTossAnimation(TossAnimationParameters
             m_parameters, Action callBackMethod)
        {
            // Spawned cards are kept here so they can all be destroyed once the winner message is
            // cleared.
            List<Card> _tossCards = new List<Card>();


            for (int i = 0; i < m_parameters.tossData.Count; i++)
            {
                // Each toss card starts at the table centre with the scale of its own destination
                // slot, so it does not resize in flight.
                Card _card = Instantiate(m_parameters.cardPrefab, m_parameters.cardLayer).GetComponent<Card>();
                _card.transform.position = m_parameters.centerPos;
                _card.transform.localScale = m_parameters.tossData[i].cardDestinationPos.localScale;
                _card.SetCardData(m_parameters.tossData[i].cardData, false, false);
                _tossCards.Add(_card);
                // Cards enter 0.2 s apart, and each card's flight starts after the pause. With
                // three players, the third card starts moving at about 0.6 s.
                yield return new WaitForSeconds(0.2f);
                // The child coroutine is not awaited, because this loop only paces the spawning. A
                // null gameData counts as a hidden table.
                StartCoroutine(WaitAndShowChildTossAnimation(_card, m_parameters.tossData[i].cardDestinationPos, m_parameters.cardProperties,m_parameters.gameData!= null && m_parameters.gameData.isTableVisible));
            }
            // One second after the last card starts covers its 0.6 s move. The winner text then
            // stays up for 2.6 s before it is cleared.
            yield return new WaitForSeconds(1.0f);
            m_parameters.tableText.SetText(m_parameters.winnerPlayerName + " has won toss and will play first");
            yield return new WaitForSeconds(2.6f);

            m_parameters.tableText.SetText("");

            // The toss cards are removed before the callback runs, so the callback sees a table
            // without them.
            for (int i = 0; i < _tossCards.Count; i++)
            {
                Destroy(_tossCards[i].gameObject);

            }

            callBackMethod?.Invoke();
        }

        /// <summary>
        /// Flips a card face-up while it travels. The first 0.3 s turn leaves it edge-on, the face
        /// sprites are swapped at that point, and the second turn brings it back, all within the
        /// 0.6 s move.
        /// </summary>
        IEnumerator WaitAndShowChildTossAnimation(Card card, Transform targetPos, CardProperties cardProperties, bool isGameVisible)
        {
            SoundController.PlaySound(SoundType.CardMove);
            if (isGameVisible)
            {
                SoundController.PlaySound(SoundType.CardMove);
            }
            card.Rotate(new Vector3(0, 90, 0), false, 0.3f);
            card.Move(targetPos.position, 0.6f, null, Ease.OutBack);
            yield return new WaitForSeconds(0.3f);
            card.LoadCardSprites(cardProperties, true);
            card.Rotate(new Vector3(0, -90f, 0), false, 0.3f);
        }
        #endregion

        #region Card Distribution Animation

        /// <summary>
        /// Uses the same start-then-wait pattern as the toss: the deal begins at once, and the
        /// returned enumerator only waits for it.
        /// </summary>
        public IEnumerator ShowCardDistributionAnimation(CardDistributionAnimationParameters parameters, Action callBackMethod)
        {
            IEnumerator m_IEnumerator = WaitAndShowCardDistributionAnimation
            (parameters, callBackMethod);

            Coroutine m_Coroutine = StartCoroutine(m_IEnumerator);


            return WaitForCoroutine(m_Coroutine);
        }

        /// <summary>
        /// Yielding a Coroutine inside another coroutine suspends until that coroutine completes,
        /// which is what lets callers yield on the public methods.
        /// </summary>
        private IEnumerator WaitForCoroutine(Coroutine coroutine)
        {
            yield return coroutine;
        }

        /// <summary>
        /// Deals the local hand from the deck and then reveals the wild joker and the first
        /// discard. The show slot is enabled last, just before the callback.
        /// </summary>
        IEnumerator WaitAndShowCardDistributionAnimation(CardDistributionAnimationParameters parameters, Action callBackMethod)
        {
            // The deck is placed on the show slot at full scale so the cards appear to be dealt
            // from there. It returns to its initial position once dealing is done.
            parameters.tableCards.deck.ToggleCard(true);
            parameters.tableCards.deck.transform.position = parameters.tableCards.show.transform.position;
            parameters.tableCards.deck.transform.localScale = Vector3.one;
            // An empty hand throws on _cards[0]. A single card divides by zero below, but the
            // spacing is only added after that card has already been placed.
            List<Card> _cards = parameters.myPlayerObject.GetPlayerData().cards;
            // The hand spreads over 40% of the container width, converted to world units by the
            // canvas scale. Example: a 1000-wide container at scale 1 gives 400, and with a
            // 100-wide card and 13 cards the spacing is (400 - 100) / 12 = 25.
            float expectedSize = parameters.cardsContainer.rect.width * parameters.canvas.transform.localScale.x;

            expectedSize = expectedSize * 0.4f;

            float cardWidth = _cards[0].GetRectTransform().sizeDelta.x * parameters.canvas.transform.localScale.x * _cards[0].transform.localScale.x;

            float _distanceBetweenCards = (expectedSize - cardWidth) / (_cards.Count - 1f);

            Vector3 _spawnPos = parameters.cardsContainer.transform.position;

            // Shifting left by half the span between the first and last card centres centres the
            // row. In the example, the first card sits 150 left of centre and the last sits 150
            // right.
            _spawnPos.x += -(expectedSize - cardWidth) / 2;

            // This is the delay between successive cards, so a 13-card hand takes 1.3 s to deal.
            float _animationDifference = 0.1f;
            SoundController.PlaySound(SoundType.CardShuffle);
            if (parameters.gameData != null && parameters.gameData.isTableVisible)
            {
                SoundController.PlaySound(SoundType.CardShuffle);
            }
            for (int i = 0; i < _cards.Count; i++)
            {
                // Each card starts its move first, and its flip starts 0.1 s later while the next
                // card is already moving.
                _cards[i].Move(_spawnPos, 0.3f, null, Ease.OutBack);
                _spawnPos.x += _distanceBetweenCards;

                yield return new WaitForSeconds(_animationDifference);

                StartCoroutine(ShowCardTurnAnimation(_cards[i]));
            }
            // The 0.6 s and 0.3 s waits together cover the last card's 0.6 s flip before the deck
            // moves away.
            yield return new WaitForSeconds(0.6f);

            yield return new WaitForSeconds(0.3f);
            parameters.tableCards.deck.Move(parameters.tableCards.deck.GetInitialPos(), 0.3f, null, Ease.OutBack);
            parameters.tableCards.deck.Scale(parameters.tableCards.deck.GetInitialScale(), 0.3f, Ease.OutBack);

            yield return new WaitForSeconds(0.3f);
            // A temporary copy flies in place of the wild joker, so the real slot stays hidden
            // until the copy lands. The copy is parented to the joker slot but starts at the
            // deck's position and scale.
            Card _dummyWildJoker = Instantiate(parameters.cardPrefab, parameters.tableCards.wildJoker.transform).GetComponent<Card>();
            _dummyWildJoker.SetCardData(parameters.tableCards.wildJoker.GetCardData(), true, false);
            _dummyWildJoker.ToggleJokerIcon(false);
            _dummyWildJoker.transform.position = parameters.tableCards.deck.transform.position;
            _dummyWildJoker.transform.localScale = parameters.tableCards.deck.transform.localScale;
            Vector3 _move = parameters.tableCards.deck.transform.position;

            // The copy first flies left of the deck by 10% of Screen.width and grows to 1.3x while
            // it turns edge-on.
            _move.x += -(Screen.width * 0.1f);
            _dummyWildJoker.Move(_move, 0.6f, null, Ease.OutBack);
            _dummyWildJoker.Rotate(new Vector3(0, 90f, 0), false, 0.3f);
            _dummyWildJoker.Scale(Vector3.one * 1.3f, 0.3f, Ease.OutBack);

            yield return new WaitForSeconds(0.3f);
            // At the edge-on point, the data is set again together with the face sprites, and the
            // joker icon and the child icon are turned off before the copy turns back.
            _dummyWildJoker.SetCardData(parameters.tableCards.wildJoker.GetCardData(), true, false);
            _dummyWildJoker.ToggleJokerIcon(false);
            _dummyWildJoker.LoadCardSprites(CardProperties.GetCardProperties, false);
            _dummyWildJoker.GetChildCardData().icon.gameObject.SetActive(false);
            _dummyWildJoker.Rotate(new Vector3(0, -90f, 0), false, 0.3f);
            _dummyWildJoker.Scale(parameters.tableCards.wildJoker.GetInitialScale(), 0.3f, Ease.OutBack);

            yield return new WaitForSeconds(0.3f);
            // In the last leg, the copy moves onto the slot and matches its rotation. The real
            // wild joker is shown only after the copy is destroyed.
            _dummyWildJoker.Move(parameters.tableCards.wildJoker.transform.position, 0.3f, null, Ease.OutBack);
            _dummyWildJoker.Rotate(parameters.tableCards.wildJoker.transform.rotation, false, 0.3f);
            yield return new WaitForSeconds(0.3f);
            Destroy(_dummyWildJoker.gameObject);
            parameters.tableCards.wildJoker.ToggleCard(true);


            // The discard pile repeats the flip pattern. It appears on the deck, flies to its
            // initial position at 1.3x, swaps from back to face when edge-on, and settles at its
            // initial scale.
            parameters.tableCards.discards.ToggleCard(true);

            parameters.tableCards.discards.transform.position = parameters.tableCards.deck.transform.position;

            // The back sprite is loaded first so the card stays face-down until the mid-flip swap.
            parameters.tableCards.discards.LoadBackSideSprite(CardProperties.GetCardProperties);
            parameters.tableCards.discards.Move(parameters.tableCards.discards.GetInitialPos(), 0.6f, null, Ease.OutBack);
            parameters.tableCards.discards.Scale(Vector3.one * 1.3f, 0.3f, Ease.OutBack);
            parameters.tableCards.discards.Rotate(new Vector3(0, 90f, 0), false, 0.3f);

            yield return new WaitForSeconds(0.3f);
            parameters.tableCards.discards.LoadCardSprites(CardProperties.GetCardProperties, false);
            parameters.tableCards.discards.Rotate(new Vector3(0, -90f, 0), false, 0.3f);
            parameters.tableCards.discards.Scale(parameters.tableCards.discards.GetInitialScale(), 0.3f, Ease.OutBack);

            yield return new WaitForSeconds(0.3f);
            // The show slot is enabled only after the deck has left its position, and the callback
            // runs right after.
            parameters.tableCards.show.ToggleCard(true);

            callBackMethod?.Invoke();

        }

        /// <summary>
        /// Flips one dealt card in place. It grows to 1.5x on the way to edge-on and returns to
        /// Vector3.one as it turns back, 0.6 s in total.
        /// </summary>
        IEnumerator ShowCardTurnAnimation(Card card)
        {
            card.Rotate(new Vector3(0, 90f, 0), false, 0.3f);
            card.Scale(Vector3.one * 1.5f, 0.3f, Ease.OutBack);
            yield return new WaitForSeconds(0.3f);
            card.LoadCardSprites(CardProperties.GetCardProperties, true);
            card.Rotate(new Vector3(0, -90f, 0), false, 0.3f);
            card.Scale(Vector3.one, 0.3f, Ease.OutBack);

        }
        #endregion

        #region Card Alignment Animation

        /// <summary>
        /// Nothing is returned, so the result arrives only through parameters.OnAnimationEnded.
        /// </summary>
        public void AlignCardGroups(CardAlignmentParameters parameters)
        {
           
            StartCoroutine(WaitAndAlignCards(parameters));

           
        }



        /// <summary>
        /// Lays out the groups left to right, with two extra spacings between groups. It then
        /// reuses or creates one strip per group and destroys the strips no group claimed. The
        /// coroutine runs synchronously up to its final yield, so OnAnimationEnded fires inside the
        /// StartCoroutine call.
        /// </summary>
        private IEnumerator WaitAndAlignCards
        (CardAlignmentParameters parameters)
        {
            // Holds the strips kept or created for this layout and is passed to OnAnimationEnded.
            // It stays empty on the early-exit path.
            List<CardStripScript> m_strips = new List<CardStripScript>();

            // When there is nothing to lay out, the callback still fires with an empty list
            // whenever parameters itself exists.
            if (parameters == null || parameters.cards == null || parameters.cards.Count <= 0 || parameters.cards[0] == null)
            {
                if (parameters != null)
                {
                    parameters.OnAnimationEnded?.Invoke(m_strips);
                }
                yield break;
            }
            // For a pack, every group is merged into the first one. RemoveAt(i) shifts the next
            // group into slot i, and i-- keeps the loop on that slot, so [A, B, C] becomes a
            // single list holding A, then B, then C.
            if (parameters.isPack)
            {
                for (int i = 1; i < parameters.cards.Count; i++)
                {
                    parameters.cards[0].AddRange(parameters.cards[i]);
                    parameters.cards.RemoveAt(i);
                    i--;
                }
            }
            // Centring the pivot makes the container's position its horizontal middle, which the
            // spawn offsets below rely on.
            if (parameters != null && parameters.container != null)
            {
                parameters.container.pivot = Vector2.one * 0.5f;
            }

            float expectedSize = UtilityScript.GetSizeDelta(parameters.container, parameters.canvas).x;

            // The card width in world units is the size delta times the canvas scale times the
            // card's own scale. It is taken from the first card and applied to all cards.
            float cardWidth = parameters.cards[0][0].GetRectTransform().sizeDelta.x * parameters.canvas.transform.localScale.x * parameters.cards[0][0].transform.localScale.x;

            // The divisor counts the spacings: numberOfCards - 1 between cards, plus two for each
            // gap between groups. Example: 13 cards in 4 groups give 12 + 6 = 18. numberOfCards
            // comes from the caller rather than being counted from the lists.
            float distanceBetweenCards = (expectedSize - cardWidth) / (parameters.numberOfCards - 1 + (parameters.cards.Count - 1) * 2f);


            Vector2 _cardStripSize = UtilityScript.GetSizeDelta(parameters.cards[0][0].GetRectTransform(), parameters.canvas);

            // This is the ratio of canvas width to screen pixels, and it is passed to newly
            // created strips.
            float _adjustHeight = UtilityScript.GetSize(parameters.canvas.GetComponent<RectTransform>()).x / Screen.width;

            // Sets the upper bound on spacing as a fraction of screen width, scaled by
            // CARD_GAP_FACTOR. Packed hands use a much tighter bound.
            float _maxGap = 0.039f;

            if (parameters.isPack)
            {
                _maxGap = 0.007f;
            }

            float _gap = Screen.width * (_maxGap * CARD_GAP_FACTOR);

            Vector3 spawnPos = parameters.container.transform.position;

            // If an even spread would exceed the cap, the spacing is clamped and the row is
            // centred on its own width instead of filling the container. With a cap of 20 and 18
            // spacings, the first card sits 180 left of centre.
            if (distanceBetweenCards > _gap)
            {
                distanceBetweenCards = _gap;
                float numerator = parameters.numberOfCards - 1 + (parameters.cards.Count - 1) * 2f;
                numerator *= _gap;
                spawnPos.x += -(numerator / 2f); ;
            }
            else
            {
                // Otherwise the row fills the container, and the first card is offset by half of
                // the width left over after one card.
                spawnPos.x += -(expectedSize - cardWidth) / 2;
            }

            // On the result screen, the start moves back to the fill-width position while the
            // possibly clamped spacing is kept.
            if(parameters.isResultScreen)
            {
                spawnPos = parameters.container.transform.position;
                spawnPos.x += -(expectedSize - cardWidth) / 2;
            }
            // This count runs across all groups, so sibling order follows left-to-right order and
            // later cards draw on top.
            int _index = 0;
            for (int i = 0; i < parameters.cards.Count; i++)
            {
                bool _doesStripExists = false;
                // Stores this group's left edge, where a newly created strip is placed.
                Vector3 _stripPos = spawnPos;
                for (int j = 0; j < parameters.cards[i].Count; j++)
                {
                    if (parameters.isDirectChangePos)
                    {
                        parameters.cards[i][j].transform.position = spawnPos;
                        // The sibling index is set in both branches; only the position differs,
                        // set instantly here or through a 0.5 s tween below.
                        parameters.cards[i][j].transform.SetSiblingIndex(_index);
                    }
                    else
                    {
                        parameters.cards[i][j].Move(spawnPos, 0.5f, null, Ease.OutBack);
                        parameters.cards[i][j].transform.SetSiblingIndex(_index);
                    }

                    spawnPos.x += distanceBetweenCards;

                    _index++;
                }
                // The two extra spacings after each group match the two per gap counted in the
                // divisor. After the last group they go unused.
                spawnPos.x += distanceBetweenCards * 2f;

                if (parameters.isCreateStrip && parameters.stripsList != null && parameters.cards[i].Count > 0)
                {
                    // Strips whose group id matches this group's first card are collected, and all
                    // of them are then removed from stripsList. Only the first match is reused and
                    // repositioned with this group's data.
                    List<CardStripScript> _sameStrips = parameters.stripsList.Where(o => o.GetGroupId() == parameters.cards[i][0].GetGroupId()).ToList();


                    parameters.stripsList.RemoveAll(o => o.GetGroupId() == parameters.cards[i][0].GetGroupId());
                    if (_sameStrips.Count > 0)
                    {
                        CardStripScript _currentStrip = _sameStrips[0];
                        // cardPoint.groupData is indexed by group position, so it needs an entry
                        // for every group in cards.
                        _currentStrip.UpdatePos(parameters.cardPoint.groupData[i], true);
                        parameters.stripsList.Remove(_currentStrip);


                        m_strips.Add(_currentStrip);

                        _doesStripExists = true;

                    }

                }
                // A group without a reusable strip gets a new one, built at the group's left edge
                // with the current spacing.
                if (parameters.isCreateStrip && !_doesStripExists)
                {
                    CardStripScript _currentStrip = Instantiate(parameters.stripPrefab, parameters.stripLayer).GetComponent<CardStripScript>();
                    StripParameters _params = new StripParameters(parameters.cardPoint.groupData[i], _cardStripSize, _adjustHeight, parameters.gameInstances, _stripPos, distanceBetweenCards);

                    _currentStrip.CreateStrip(_params);

                    m_strips.Add(_currentStrip);


                    // The object name is a random integer from 1 to 99.
                    _currentStrip.gameObject.name = UnityEngine.Random.Range(1, 100).ToString();
                }



            }
            // Whatever is still in stripsList matched no current group and is destroyed. Null
            // entries are skipped.
            if (parameters.stripsList != null)
            {
                for (int i = 0; i < parameters.stripsList.Count; i++)
                {
                    if (parameters.stripsList[i] != null)
                    {
                        Destroy(parameters.stripsList[i].gameObject);
                    }
                }
            }


            // The callback receives the strips before the end-of-frame wait.
            parameters.OnAnimationEnded?.Invoke(m_strips);

            yield return new WaitForEndOfFrame();
        }
        /// <summary>
        /// Synchronous layout for packed cards. It uses the same spacing maths with a fixed cap of
        /// 1% of screen width times CARD_GAP_FACTOR, does no merging, keeps or creates no strips,
        /// and returns an empty list. It has no null or empty checks, so parameters, the container,
        /// the canvas and cards[0][0] must exist.
        /// </summary>
        public List<CardStripScript> PackCards
        (CardAlignmentParameters parameters)
        {
            if (parameters != null && parameters.container != null)
            {
                parameters.container.pivot = Vector2.one * 0.5f;
            }

            float expectedSize = UtilityScript.GetSizeDelta(parameters.container, parameters.canvas).x;

            float cardWidth = parameters.cards[0][0].GetRectTransform().sizeDelta.x * parameters.canvas.transform.localScale.x * parameters.cards[0][0].transform.localScale.x;

            float distanceBetweenCards = (expectedSize - cardWidth) / (parameters.numberOfCards - 1 + (parameters.cards.Count - 1) * 2f);


            Vector2 _cardStripSize = UtilityScript.GetSizeDelta(parameters.cards[0][0].GetRectTransform(), parameters.canvas);

            float _adjustHeight = UtilityScript.GetSize(parameters.canvas.GetComponent<RectTransform>()).x / Screen.width;

            float _gap = Screen.width * (0.01f * CARD_GAP_FACTOR);

            Vector3 spawnPos = parameters.container.transform.position;

            if (distanceBetweenCards > _gap)
            {
                distanceBetweenCards = _gap;
                float numerator = parameters.numberOfCards - 1 + (parameters.cards.Count - 1) * 2f;
                numerator *= _gap;
                spawnPos.x += -(numerator / 2f); ;
            }
            else
            {
                spawnPos.x += -(expectedSize - cardWidth) / 2;
            }
            int _index = 0;
            for (int i = 0; i < parameters.cards.Count; i++)
            {

                for (int j = 0; j < parameters.cards[i].Count; j++)
                {
                    // Tweens here last 0.3 s, compared with 0.5 s in the coroutine layout.
                    if (parameters.isDirectChangePos)
                    {
                        parameters.cards[i][j].transform.position = spawnPos;
                        parameters.cards[i][j].transform.SetSiblingIndex(_index);
                    }
                    else
                    {
                        parameters.cards[i][j].Move(spawnPos, 0.3f, null, Ease.OutBack);
                        parameters.cards[i][j].transform.SetSiblingIndex(_index);
                    }

                    spawnPos.x += distanceBetweenCards;

                    _index++;
                }
                spawnPos.x += distanceBetweenCards * 2f;


                if (parameters.stripsList != null && parameters.cards[i].Count > 0)
                {
                    

                    for (int k = 0; k < parameters.stripsList.Count; k++)
                    {
                        Destroy(parameters.stripsList[k].gameObject);
                    }

                }

            }
            return new List<CardStripScript>();
        }
        #endregion

        #region Shuffle AnimationCard
        /// <summary>
        /// Starts the reshuffle and returns at once; no callback is offered.
        /// </summary>
        public void ShowCardShuffleAnimation(ShuffleCardParameters m_shuffleCardParameters)
        {
            StartCoroutine(WaitAndShufleCardAnimation(m_shuffleCardParameters));
        }
        /// <summary>
        /// Gathers the deck and discards onto the show slot and bounces ten throwaway cards off it,
        /// 0.3 s apart. It then sends the discards and deck back and re-shows the wild joker and
        /// the show slot.
        /// </summary>
        IEnumerator WaitAndShufleCardAnimation(ShuffleCardParameters m_parameters)
        {
            m_parameters.tableCards.wildJoker.gameObject.SetActive(false);
            m_parameters.tableCards.show.gameObject.SetActive(false);

            m_parameters.tableCards.discards.gameObject.SetActive(true);
            m_parameters.tableCards.deck.gameObject.SetActive(true);

            m_parameters.tableCards.deck.Move(m_parameters.tableCards.show.transform.position, 0.3f, null, Ease.OutBack);
            m_parameters.tableCards.discards.Move(m_parameters.tableCards.show.transform.position, 0.3f, null, Ease.OutBack);

            yield return new WaitForSeconds(0.3f);
            m_parameters.tableCards.discards.gameObject.SetActive(false);

            List<GameObject> spawnedCardsList = new List<GameObject>();
            // Ten prefab copies are spawned together at the show slot. They are only visuals, and
            // each one is destroyed at the end of its own ShuffleCard run.
            for (int i = 0; i < 10; i++)
            {
                GameObject gm = Instantiate(m_parameters.cardPrefab, m_parameters.cardLayer);

                gm.transform.position = m_parameters.tableCards.show.transform.position;
                spawnedCardsList.Add(gm);
            }
            for (int i = 0; i < spawnedCardsList.Count; i++)
            {
                // The first card starts after 0.3 s and the tenth after 3 s. The 0.6 s wait that
                // follows covers the tenth card's 0.6 s run.
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(ShuffleCard(spawnedCardsList[i], m_parameters.cardLayer));
            }
            yield return new WaitForSeconds(0.6f);
            m_parameters.tableCards.discards.gameObject.SetActive(true);
            m_parameters.tableCards.discards.Move(m_parameters.tableCards.discards.GetInitialPos(), 0.3f, null, Ease.OutBack);
            yield return new WaitForSeconds(0.3f);
            m_parameters.tableCards.deck.gameObject.SetActive(true);
            m_parameters.tableCards.deck.Move(m_parameters.tableCards.deck.GetInitialPos(), 0.3f, null, Ease.OutBack);
            yield return new WaitForSeconds(0.3f);
            m_parameters.tableCards.wildJoker.gameObject.SetActive(true);
            m_parameters.tableCards.show.gameObject.SetActive(true);
        }

        /// <summary>
        /// Moves the card 180 units down, then back up while it grows to 1.4x and shrinks toward
        /// its starting scale. The object is destroyed at 0.6 s, which is 0.15 s into its 0.3 s
        /// shrink tween.
        /// </summary>
        IEnumerator ShuffleCard(GameObject gm, Transform m_cardLayer, float cardMoveDuration = 0.3f)
        {
            // Moving the card to the last sibling index draws it above the cards spawned before
            // it.
            gm.transform.SetSiblingIndex(m_cardLayer.childCount - 1);
            Vector3 initialPos = gm.transform.position;
            Vector3 initialScale = gm.transform.localScale;
            Vector3 newPos = initialPos;
            newPos.y += -180f;

            gm.transform.DOMove(newPos, cardMoveDuration);

            yield return new WaitForSeconds(cardMoveDuration);
            gm.transform.DOScale(initialScale * 1.4f, cardMoveDuration / 2f);
            gm.transform.DOMove(initialPos, cardMoveDuration);
            yield return new WaitForSeconds(cardMoveDuration / 2f);
            gm.transform.DOScale(initialScale, cardMoveDuration);
            yield return new WaitForSeconds(cardMoveDuration / 2f);
            Destroy(gm);
        }

        #endregion
    }
    /// <summary>
    /// Holds the scene references for the reshuffle: the table slots, the prefab for the temporary
    /// cards and the layer they spawn under.
    /// </summary>
    [Serializable]
    public class ShuffleCardParameters
    {
        public Table_Cards tableCards;
        public GameObject cardPrefab;
        public Transform cardLayer;
    }

    [Serializable]
    public class TossData
    {
        /// <summary>
        /// Neither constructor sets this field, and the toss reads both its position and its scale,
        /// so it must be assigned before the toss runs.
        /// </summary>
        public Transform cardDestinationPos;
        public CardData cardData;
        public string userId;
        public string userName;
        public TossData(string userId, string userName, CardData cardData)
        {
            this.userId = userId;
            this.userName = userName;
            this.cardData = cardData;
        }

        public TossData()
        {
        }
    }

    [Serializable]
    public class TossAnimationParameters
    {
        public List<TossData> tossData;
        public GameObject cardPrefab;
        public Vector3 centerPos;
        public Transform cardLayer;
        public CardProperties cardProperties;
        public float entryAmount;
        public TableText tableText;
        public string winnerPlayerName;
        /// <summary>
        /// May be null, in which case the animations treat the table as not visible.
        /// </summary>
        public GameData gameData;
    }


    [Serializable]
    public class CardDistributionAnimationParameters
    {
        public PlayerScript myPlayerObject;
        public Table_Cards tableCards;
        public RectTransform cardsContainer;
        public Canvas canvas;
        public GameObject cardPrefab;
        public GameData gameData;

    }

    /// <summary>
    /// Input for the layout methods. cards lists the groups in display order, and with isPack set
    /// WaitAndAlignCards merges these lists in place, which changes the caller's data.
    /// </summary>
    [Serializable]
    public class CardAlignmentParameters
    {
        public List<List<Card>> cards;
        public RectTransform container;
        /// <summary>
        /// The caller supplies this total, and the spacing maths uses it instead of summing the
        /// group sizes.
        /// </summary>
        public int numberOfCards;
        public Canvas canvas;
        public Action<List<CardStripScript>> OnAnimationEnded;
        /// <summary>
        /// When set, cards jump to their slots instead of tweening there.
        /// </summary>
        public bool isDirectChangePos;
        public bool isCreateStrip;
        public RectTransform stripLayer;
        /// <summary>
        /// Holds the strips from the previous layout. WaitAndAlignCards removes every strip sharing
        /// a group id with a current group and destroys the rest.
        /// </summary>
        public List<CardStripScript> stripsList;
        public GameObject stripPrefab;
        public CardPoint cardPoint;
        public GameInstance gameInstances;
        public bool isPack;
        public bool isResultScreen;

    }
}
