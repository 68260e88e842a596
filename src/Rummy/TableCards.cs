/*
 * A card that sits on the table as the deck, the discard pile or the finish slot, chosen by
 * tableCardType. After the first frame it records its starting position, scale and rotation for
 * callers to read back. The discard pile keeps the card underneath its top card, so Pick can
 * reveal it. Discard and finish slots show an empty placeholder when they hold no card. The glow
 * marks the card as pickable, and a click picks it only while the glow is active and it is the
 * local player's turn.
 */
using System.Collections;
using UnityEngine;


namespace Rummy {
	public class TableCards : Card {

		[SerializeField] private GameInstance _gameInstances;
        public TableCardType tableCardType;
        public GameObject emptyObject;
        public GameObject imageParent;
        [SerializeField] private GameObject glowEffect;
        [SerializeField] private GameObject discardHistoryButton;
        [SerializeField] private Card highLighEffect;
        /// <summary>
        /// Read in Start after one frame has ended, and returned unchanged by the GetInitial
        /// getters.
        /// </summary>
        private Vector3 _initialPos;
        private Vector3 _initialScale;
        private Quaternion _initialRotation;
        /// <summary>
        /// The card under the top discard. Pick shows it and clears it, so this class keeps only
        /// one level of history.
        /// </summary>
        private CardData _oldCardData;
        /// <summary>
        /// Scale restored when the glow is shown again. It stays Vector3.one in this class.
        /// </summary>
        private Vector3 _glowEffectScale=Vector3.one;
        private bool _isShowingEmptyCard;
        
        IEnumerator Start ()
        {
            yield return new WaitForEndOfFrame ();
            _initialPos = transform.position;
            _initialScale = transform.localScale;
            _initialRotation = transform.rotation;
            SetRectTransform (GetComponent<RectTransform> ());
            ToggleGlow (false);
        }

        /// <summary>
        /// Hides the glow by scaling it to zero rather than deactivating it, so the active state
        /// read by OnClickThroughButton is left as it is.
        /// </summary>
        public void ToggleGlowEffectScale(bool isShow)
        {
            if (glowEffect != null)
            {
                if (isShow)
                    glowEffect.transform.localScale = _glowEffectScale;
                else
                    glowEffect.transform.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Deck and finish cards simply follow isShow. On the discard pile the glow shows only when
        /// there is a card. A wild joker on top glows only when totalTurnCount is 0, so with the
        /// default -1 it never glows.
        /// </summary>
        public void ToggleGlow (bool isShow,int totalTurnCount=-1,CardData dropCardData=null) {
	        if (glowEffect != null) {
		        if (tableCardType == TableCardType.Discards) {
			        if (isShow) {
				        if (dropCardData == null) {
					        dropCardData = GetCardData ();
				        }

				        if (dropCardData != null) {
					        bool isWildJoker = UtilityScript.IsJokerCard (dropCardData,
					                                                      _gameInstances.InGame.inGameManager
					                                                                    .GetWildJoker ().rank);
					        if (isWildJoker) {
						        glowEffect.SetActive (totalTurnCount == 0);
					        } else {
						        glowEffect.SetActive (isShow);
					        }
				        } else {
					        glowEffect.SetActive (false);
				        }
			        } else {
				        glowEffect.SetActive (false);
			        }
		        } else {
			        glowEffect.SetActive (isShow);
		        }
	        }
        }

        /// <summary>
        /// Shows a ghost copy of the given card with its text at alpha 0.39.
        /// </summary>
        public void ToggleHighLightEffect(bool isShow,CardData card=null)
        {
	        if (highLighEffect != null) {
		        highLighEffect.gameObject.SetActive (isShow);
		        if (isShow) {
			        highLighEffect.SetCardData (card);
			        highLighEffect.GetChildCardData().text.color = UtilityScript.ChangeAlpha(highLighEffect.GetChildCardData().text.color, 0.39f);
		        }
	        }
        }

        /// <summary>
        /// The joker look is refreshed only once the game is initialized and the card visuals
        /// exist. The highlight copy gets the same wild-joker rank.
        /// </summary>
        public override void UpdateWildJoker (Rank _rank, bool isGameInitialized) {
	        UpdateWildJokerRank (_rank);
            if (isGameInitialized && GetChildCardData () != null
             && GetChildCardData ().jokerIcon != null
              && GetChildCardData ().bg != null) {
                ShowJokerCards (CardProperties.GetCardProperties);
            }
            if (highLighEffect != null) {
	            highLighEffect.UpdateWildJoker (_rank, isGameInitialized);
            }
        }

        /// <summary>
        /// this function calls from editor
        /// </summary>
        public void OnClickThroughButton () {
	        SoundController.PlaySound (SoundType.Click);
            // The active glow doubles as the "pickable" flag. A click picks only on the local
            // player's turn, in the PickCard action, with time left and the glow showing.
            if(_gameInstances.InGame.inGameManager.GetCurrentPlayer()!=null &&
             _gameInstances.InGame.inGameManager.GetCurrentPlayer().IsMe () &&
              _gameInstances.InGame.inGameManager.GetCurrentPlayer().GetPlayerAction() == PlayerAction.PickCard &&
               _gameInstances.InGame.inGameManager.GetCurrentPlayer().IsTimeAvailableToPlayTurn () && glowEffect != null &&
                glowEffect.activeInHierarchy
               )
                _gameInstances.InGame.inGameManager.GetCurrentPlayer().PickCard (Pick (),transform,tableCardType);
        }

        public void SetOldCardData(CardData cardData)
        {
            _oldCardData = cardData;
        }

        public CardData GetOldCard()
        {
            return _oldCardData;
        }

        /// <summary>
        /// When given null, discard and finish slots switch to the empty placeholder; otherwise the
        /// placeholder is hidden.
        /// </summary>
        public void SetCard (CardData cardData) {
	        SetCardData (cardData, tableCardType!=TableCardType.Deck);
	        if (tableCardType == TableCardType.Discards || tableCardType == TableCardType.Finish) {
		        if (cardData == null) {
			        ShowEmptyCard ();
		        } else {
			        HideEmptyCard ();
		        }
	        }
        }

        /// <summary>
        /// Returns a clone of the current top card, or null if there is none. On the discard pile
        /// the top reverts to _oldCardData, which is then cleared, so a second Pick without a new
        /// SetOldCardData empties the slot. Other slot types keep their card.
        /// </summary>
        public CardData Pick()
        {
	        var currentCardData = GetCardData ();
	        if (tableCardType == TableCardType.Discards) {
		        SetCardData (_oldCardData);
		        if (_oldCardData == null) {
			        ShowEmptyCard ();
		        } else {
			        HideEmptyCard ();
		        }
		        _oldCardData = null;
	        }
	        return currentCardData?.Clone ();
        }

        public void ToggleCard(bool isShow)
        {
            imageParent.SetActive(isShow);
        }

        /// <summary>
        /// Forces the joker icon on and hides both suit icons.
        /// </summary>
        public void SetWildJokerCard(CardData cardData)
        {
	        SetCardData (cardData);
	        CardChildData childCardData = GetChildCardData ();
	        if (childCardData != null) {
		        childCardData.jokerIcon.SetActive (true);
		        childCardData.icon.gameObject.SetActive (false);
		        childCardData.bigIcon.gameObject.SetActive (false);
	        }
        }

        public Vector3 GetInitialPos () {
	        return _initialPos;
        }

        public Vector3 GetInitialScale () {
	        return _initialScale;
        }

        public Quaternion GetInitialRotation () {
	        return _initialRotation;
        }

        /// <summary>
        /// Both this and HideEmptyCard change nothing unless the card background and emptyObject
        /// are both assigned.
        /// </summary>
        public void ShowEmptyCard()
        {
	        if (GetChildCardData ().bg != null && emptyObject != null) {
		        GetChildCardData ().bg.gameObject.SetActive (false);
		        emptyObject.SetActive (true);
	        }
        }

        public void HideEmptyCard () {
	        if (GetChildCardData ().bg != null && emptyObject != null) {
		        GetChildCardData ().bg.gameObject.SetActive (true);
		        emptyObject.SetActive (false);
	        }
        }

        /// <summary>
        /// Does nothing when no history button is assigned.
        /// </summary>
        public void ToggleDiscardHistory (bool isShow) {
            if(discardHistoryButton != null) {
                discardHistoryButton.SetActive (isShow);
            }
        }

        public void OnClickOnDiscardHistory () {
	        _gameInstances.InGame.inGameUiManager.ShowScreen (InGameScreens.OpenDeckHistory);
        }
    }
}
