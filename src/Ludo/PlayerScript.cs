/*
 * Drives one seat in a Ludo match: it binds four tokens and the seat's UI panel, then runs each
 * turn from the dice result through the token move to turn completion, and reports a win to
 * InGameManager. In offline mode non-local seats act as bots: they roll after a random delay and
 * their token is chosen by AIManager. Online, rolls and moves from other players arrive through
 * the event methods. The class also runs the turn timer bar, life icons, emoji and chat bubbles,
 * and a weighted dice generator. Init must run before turns start, because tokens, dice and the UI
 * references are only set there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

namespace Ludo
{
    public class PlayerScript : MonoBehaviour
    {
        /// <summary>
        /// Four tokens, filled in Init from children named "0" to "3"; null until then, which is
        /// why ResetTurn and StopGame check it.
        /// </summary>
        TokenScript[] tokens;
        [SerializeField]
        WayPoint[] wayPoints;

        [SerializeField]
        PlayerDetails playerDetails;
        DiceScript dice;
        [SerializeField]
        Image profileImage, timerBar;
        Text playerName;

        bool isPass;
        bool isLeft;

        /// <summary>
        /// Last rolled number, stored by both local rolls and network move events; OnTurnCompleted
        /// reads it to decide on a bonus turn.
        /// </summary>
        DiceNumber diceResult;
        [SerializeField]
        int globalValue = 0;
        /// <summary>
        /// Seconds left in the turn: set to 20 at turn start and updated by ShowRemainingTime;
        /// IsTimeAvailableToPlay tests it against zero.
        /// </summary>
        int turnRemainingTime;

        [SerializeField]
        GameObject turnGlowAnimation, leftImage, messagePopUp, diceGlowEffectObj;
        Image emojiImage;
        Vector3 messagePopUpInitialScale;
        Transform playerUI;

        Image[] lifeImages;

        IEnumerator emojiAnimationRoutine, messageAnimationRoutine;

        /// <summary>
        /// Count of recent sixes: GetDiceNumber raises it on each six and lowers it on any other
        /// number. While it is at least one, the weighted roll is skipped.
        /// </summary>
        int continuesSixAppearCount = 0;


        private ChatStatusButtonData _chatStatusButtonData = new ChatStatusButtonData();

        /// <summary>
        /// Finds every token and UI part by a fixed child name, and any missing name throws. It
        /// starts the dice with OnDiceNumberFound as its callback, draws the lives and the name,
        /// and applies the profile picture. It must run before OnTurnStarted, because tokens, dice,
        /// timerBar and lifeImages are only assigned here.
        /// </summary>
        public void Init(PlayerDetails playerData, Sprite tokenSprite, int globalValueToAssign, WayPoint[] wayPointToAssign, BoardColors tokenColorIndex, Transform belongingPlayerUI,Sprite leftPlayerSprite, Sprite m_TokenHighLightSpriteEffect)
        {
            playerUI = belongingPlayerUI;
            globalValue = globalValueToAssign;
            playerDetails = playerData;

            tokens = new TokenScript[4];
            for (int i = 0; i < 4; i++)
            {
                tokens[i] = transform.Find(i.ToString()).gameObject.GetComponent<TokenScript>();
                tokens[i].Init(this, tokenSprite, i, tokenColorIndex, m_TokenHighLightSpriteEffect);
            }

            dice = playerUI.transform.Find("dice").GetComponent<DiceScript>();
            playerName = playerUI.transform.Find("UserName").GetComponent<Text>();
            profileImage = playerUI.transform.Find("PhotoBG/Mask/Photo").GetComponent<Image>();
            timerBar = playerUI.transform.Find("Timer/Bar").GetComponent<Image>();
            turnGlowAnimation = transform.Find("TurnGlowEffect").gameObject;
            leftImage = transform.Find("Left_Image").gameObject;
            messagePopUp = playerUI.Find("Message").gameObject;
            emojiImage = playerUI.Find("EmojiAnimator").GetComponent<Image>();
            diceGlowEffectObj = playerUI.Find("DiceGlowEffect").gameObject;
            messagePopUpInitialScale = messagePopUp.transform.localScale;

            messagePopUp.SetActive(false);
            emojiImage.gameObject.SetActive(false);
            dice.Init(this, OnDiceNumberFound, playerDetails.boardColor.ToString());

            // The local player's own Chat object is hidden.
            if (IsMe())
            {
                Transform json = playerUI.Find("Chat");
                if (json != null)
                    json.gameObject.SetActive(false);
            }

            if (playerUI.transform.Find("ChatStatus") != null)
            {
                _chatStatusButtonData.SetData(playerUI.transform.Find("ChatStatus"), () =>
                {
                    _chatStatusButtonData.ToggleChat();
                });
            }
            // The chat status button starts hidden, even when it was found and wired.
            _chatStatusButtonData.ToggleParent(false);

            Transform lifeTransfrom = playerUI.transform.Find("Life_Container");
            lifeImages = new Image[lifeTransfrom.childCount];
            for (int i = 0; i < lifeTransfrom.childCount; i++)
            {
                lifeImages[i] = lifeTransfrom.GetChild(i).GetComponent<Image>();
            }

            // Offline seats start with every life icon filled; online seats show the playerLife
            // count from their details.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                UpdateLife(lifeImages.Length);
            }
            else
            {
                UpdateLife(GetPlayerData().playerLife);
            }

            leftImage.GetComponent<SpriteRenderer>().sprite = leftPlayerSprite;

            playerName.text = playerData.userName;
            wayPoints = wayPointToAssign;

            // OnPlayerLeft can run before Init: it sets isLeft and returns because playerUI is
            // still null, so Init replays it here once the UI exists.
            if (isLeft)
            {
                OnPlayerLeft();
            }

            // The local player's picture comes from saved player data. Other players use the
            // picture in their details, or a locally loaded fallback sprite when it is null.
            if (IsMe())
                UpdatedPlayerProfile(PlayerDataManager.GetPlayerGameDetails().GetProfilePicture());
            else if (playerData.profileImage != null)
            {
                UpdatedPlayerProfile(playerData.profileImage);
            }
            else
            {
                UpdatedPlayerProfile(UtilityScript.LoadLocalSprite(""));
            }
        }

        // A Snake & Ladder seat: the player's details and the profile panel that shows them.
        public void Init(SnakeLadder.ProfileUI profileUI, PlayerDetails playerData)
        {
            playerUI = profileUI.transform;
            playerDetails = playerData;
        }

        public bool IsChatEnabled()
        {
            return _chatStatusButtonData.IsChatEnabled();
        }

        public void UpdatedPlayerProfile(Sprite userProfile)
        {
        }

        public TokenScript[] GetAllTokens()
        {
            return tokens;
        }

        public DiceNumber GetDiceResult()
        {
            return diceResult;
        }

        /// <summary>
        /// Does nothing once the game has ended. Otherwise it turns the glows on, resets the timer
        /// to 20 seconds with a full bar and enables the dice. Offline, a non-local seat is a bot
        /// and rolls by itself.
        /// </summary>
        public void OnTurnStarted()
        {
            if (InGameManager.instance.IsGameEnded()) return;
            ToggleTurnGlowEffect(true);
            ToggleDiceGlowEffect(true);
            turnRemainingTime = 20;
            dice.ToggleDice(true, true);
            timerBar.fillAmount = 1f;


            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                if (!IsMe())
                {
                    StartCoroutine(WaitAndRollDice());
                }
            }
        }

        /// <summary>
        /// Bot roll after a random delay of 1 to 2 seconds.
        /// </summary>
        IEnumerator WaitAndRollDice()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            dice.OnClickOnDice(true,false,DiceNumber.ONE);
        }

        /// <summary>
        /// Replays a roll received from another player with the given number.
        /// </summary>
        public void OnDiceRollEventFound(DiceNumber diceNumber)
        {
            dice.OnClickOnDice(true, true, diceNumber);
        }

        /// <summary>
        /// The number is stored before the move because the token move and OnTurnCompleted read it;
        /// out-of-range token ids are ignored.
        /// </summary>
        public void OnTokenMoveEventFound(int tokenId, DiceNumber diceNumber)
        {
            diceResult = diceNumber;
            if (tokenId >= 0 && tokenId < tokens.Length)
            {
                tokens[tokenId].OnClickOnToken(true, false);
            }
        }

        /// <summary>
        /// True while any token is still animating a move.
        /// </summary>
        bool IsMovingAnyToken()
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].IsTokenMoving())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Dice callback: stores the result and, unless a token is still moving, highlights the
        /// tokens that can move, which ends the turn at once if none can. A token is then picked
        /// automatically. Offline, the local player gets GetDefaultTokenToMove and a bot gets
        /// AIManager's choice. Online, only the local player is auto-moved; other players' moves
        /// arrive through OnTokenMoveEventFound.
        /// </summary>
        public void OnDiceNumberFound(DiceNumber diceNumber)
        {
            diceResult = diceNumber;
            if (IsMovingAnyToken())
            {
                dice.ToggleDice(true, false);
                ToggleMovableToken(false);
            }
            else
            {
                dice.ToggleDice(true, false);
                ToggleMovableToken(true, diceNumber);
            }

            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                if (IsMe())
                {
                    TokenScript tokenScript = GetDefaultTokenToMove();
                    if(tokenScript != null)
                        tokenScript.OnClickOnToken(false, true);
                }
                else
                {
                    TokenScript tokenScript = AIManager.instance.GetBestTokenToMove(AIManager.instance.GetTokenStats(this, diceResult), this, diceResult);
                    if (tokenScript != null)
                    {
                        tokenScript.OnClickOnToken(true, false);
                    }
                }
            }
            else if (IsMe())
            {
                TokenScript tokenScript = GetDefaultTokenToMove();
                if (tokenScript != null)
                    tokenScript.OnClickOnToken(false, true);
            }
        }

        /// <summary>
        /// With isShow true, each token is asked whether it can move by diceNumber, and the yes
        /// answers are counted. Zero movable tokens completes the turn with the no-move flag set.
        /// With isShow false, every highlight is cleared and diceNumber is ignored.
        /// </summary>
        public void ToggleMovableToken(bool isShow, DiceNumber diceNumber = DiceNumber.ONE)
        {
            int moveableTokenCount = 0;

            if (isShow)
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    if (tokens[i].CheckMovableToken(diceNumber))
                    {
                        moveableTokenCount++;
                    }
                }

                if (moveableTokenCount <= 0)
                {
                    OnTurnCompleted(false, false, true);
                }
            }
            else
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    tokens[i].ToggleMovableToken(false);
                }
            }
        }

        /// <summary>
        /// Runs after every move or skipped move: it settles tokens sharing a square, checks for a
        /// win and, offline, hands the turn on. A six, a kill or isTokenPass leads to
        /// SwitchTurn(true), unless no token could move or this seat has already won; those cases
        /// take the plain SwitchTurn(). Example: a six with nothing movable calls SwitchTurn().
        /// Online, no turn switch is made here.
        /// </summary>
        public void OnTurnCompleted(bool isKilledAnyToken, bool isTokenPass, bool isTokenNotAvailableToMove = false)
        {
            InGameManager.instance.ValidateTokensOnSamePos();
            CheckIfWin();

            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
            {
                if (!InGameManager.instance.IsGameEnded())
                {
                    if (GetDiceResult() == DiceNumber.SIX || isKilledAnyToken || isTokenPass)
                    {
                        if (isTokenNotAvailableToMove || isPass)
                        {
                            InGameManager.instance.SwitchTurn();
                        }
                        else
                        {
                            InGameManager.instance.SwitchTurn(true);
                        }
                    }
                    else
                    {
                        InGameManager.instance.SwitchTurn();
                    }
                }
            }
            ToggleDiceGlowEffect(false);
        }

        /// <summary>
        /// The running timer tween is completed and killed before the bar is emptied, then the dice
        /// is disabled and each token's turn state is reset. Seats without tokens skip that part,
        /// but both glows are still turned off.
        /// </summary>
        public void ResetTurn()
        {
            if (tokens != null)
            {
                timerBar.DOKill(true);
                timerBar.fillAmount = 0;
                dice.ToggleDice(false, false);
                for (int i = 0; i < tokens.Length; i++)
                {
                    tokens[i].ResetTurn();
                }
            }
            ToggleTurnGlowEffect(false);
            ToggleDiceGlowEffect(false);
        }

        void ToggleTurnGlowEffect(bool isShow)
        {
            if (turnGlowAnimation != null)
            {
                turnGlowAnimation.SetActive(isShow);
            }
        }

        public void ToggleDiceGlowEffect(bool isShow)
        {
            Debug.LogError("DiceGlowEffect false");
            if (diceGlowEffectObj != null)
            {
                diceGlowEffectObj.SetActive(isShow);
            }
        }

        public PlayerDetails GetPlayerData()
        {
            return playerDetails;
        }

        /// <summary>
        /// A seat takes part only while it has neither won (isPass) nor left.
        /// </summary>
        public bool IsAvailable()
        {
            if (!isPass && !isLeft)
            {
                return true;
            }
            return false;
        }

        public bool IsLeft()
        {
            return isLeft;
        }

        public WayPoint[] GetWayPoint()
        {
            return wayPoints;
        }

        public int GetGlobalValue()
        {
            return globalValue;
        }

        /// <summary>
        /// Position 57 counts as finished; the player wins only when every token is there.
        /// </summary>
        void CheckIfWin()
        {
            int winTokens = 0;
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].GetCurrentPos() == 57)
                {
                    winTokens++;
                }
            }
            if (winTokens >= tokens.Length)
            {
                OnPlayerWin();
            }
        }

        /// <summary>
        /// Shows the win effect and sets isPass, so IsAvailable turns false and any later bonus
        /// turn is switched away. It then reports the win by user id.
        /// </summary>
        void OnPlayerWin()
        {
            transform.Find("WinEffect").gameObject.SetActive(true);
            isPass = true;
            InGameManager.instance.OnPlayerWin(GetPlayerData().userId);
        }

        public bool IsWon()
        {
            return isPass;
        }

        public void DestroyPlayerObject()
        {
            if (playerUI != null)
                Destroy(playerUI.gameObject);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Maps the remaining seconds onto the bar with a 3-second margin: the value is cut by 3
        /// (or set to 0 below 3) and divided by 17. Example: 20 gives 17 and a full bar, 10 gives 7
        /// and a fill of 7/17 ≈ 0.41, and 4 or less leaves at most 1 and disables the dice. The
        /// fill tweens over 1 second after any earlier tween is finished.
        /// </summary>
        public void ShowRemainingTime(float remainigTime)
        {
            if (remainigTime < 3)
            {
                remainigTime = 0;
            }
            else
            {
                remainigTime -= 3;
            }
            if (remainigTime <= 1)
            {
                dice.ToggleDice(false,false);
            }
            // Truncated to whole seconds; a value below 1 makes IsTimeAvailableToPlay false.
            turnRemainingTime = (int)remainigTime;
            float testingValue = remainigTime / 17f;
            timerBar.DOKill(true);
            timerBar.DOFillAmount(testingValue, 1f);
        }

        public bool IsTimeAvailableToPlay()
        {
            if (turnRemainingTime > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a token only when the choice makes no difference, that is when all active tokens
        /// share one position, such as a single active token. Two active tokens on different
        /// positions return null so the player must pick; no active token also returns null.
        /// </summary>
        TokenScript GetDefaultTokenToMove()
        {
            TokenScript tokenScript = null;
            
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].IsActive())
                {
                    if (tokenScript == null)
                    {
                        tokenScript = tokens[i];
                    }
                    else
                    {
                        if(tokens[i].GetCurrentPos() != tokenScript.GetCurrentPos())
                        {
                            return null;
                        }
                    }
                }
            }
            return tokenScript;
        }

        /// <summary>
        /// Compares this seat's user id with the local player's saved user id.
        /// </summary>
        public bool IsMe()
        {
            if (GetPlayerData().userId == PlayerDataManager.GetPlayerGameDetails().userId)
                return true;
            else
                return false;
        }

        public DiceScript GetDice()
        {
            return dice;
        }

        /// <summary>
        /// Stops every token, then clears the turn display; does nothing before Init has set
        /// tokens.
        /// </summary>
        public void StopGame()
        {
            if(tokens != null)
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    tokens[i].StopGame();
                }
                ResetTurn();
            }
        }

        bool IsMovableWithDice(DiceNumber diceNumber)
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                if((57 - tokens[i].GetCurrentPos()) > (int)diceNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// isLeft is set first, so IsAvailable turns false even before the UI exists; Init replays
        /// this call in that case. Otherwise each token is told and the left marker is shown.
        /// </summary>
        public void OnPlayerLeft()
        {
            isLeft = true;
            if (playerUI == null)
                return;

            for (int i = 0; i < tokens.Length; i++)
            {
                tokens[i].OnPlayerLeft();
            }

            if (leftImage != null)
            {
                leftImage.SetActive(true);
            }
            else
            {
                transform.Find("Left_Image").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the first lifeCount icons and empties the rest. Example with 3 icons: 2 gives
        /// filled, filled, empty; 5 fills all three, and the extra count is ignored by the length
        /// guard.
        /// </summary>
        public void UpdateLife(int lifeCount)
        {
            for (int i = 0; i < lifeCount; i++)
            {
                if (lifeImages.Length > i)
                {
                    lifeImages[i].sprite = InGameUiManager.instance.filledLifeSprite;
                }
            }
            for(int i = lifeCount; i < lifeImages.Length; i++)
            {
                if (lifeImages.Length > i)
                {
                    lifeImages[i].sprite = InGameUiManager.instance.emptyLifeSprite;
                }
            }
        }

        /// <summary>
        /// Any running emoji routine is stopped first, so two routines never swap frames on the
        /// same image. A null image or an empty sprite list only logs an error.
        /// </summary>
        public void ShowEmojiAnimation(Sprite[] sprites)
        {
            if (emojiImage != null && sprites != null && sprites.Length > 0)
            {
                if (emojiAnimationRoutine != null)
                {
                    StopCoroutine(emojiAnimationRoutine);
                }
                emojiAnimationRoutine = WaitAndShowEmojiAnimations(sprites);
                StartCoroutine(emojiAnimationRoutine);
            }
            else
            {
                Debug.LogError("Null Reference exception found ", this.gameObject);
            }
        }

        /// <summary>
        /// Pops the emoji in over 0.3 s, then shows a new frame every 0.15 s, wrapping to the
        /// first, for 4 seconds (about 27 frames). It then shrinks the emoji over 0.3 s and hides
        /// it. The routine field is cleared at the end.
        /// </summary>
        IEnumerator WaitAndShowEmojiAnimations(Sprite[] sprites)
        {
            float animationTime = 4f;
            float perFrameWaitingTime = 0.15f;
            float currentTime = 0;

            emojiImage.transform.DOKill(true);
            emojiImage.gameObject.SetActive(true);
            emojiImage.transform.localScale = Vector3.zero;
            emojiImage.transform.DOScale(1f, 0.3f);

            int frameIndex = 0;
            while (currentTime < animationTime)
            {
                emojiImage.sprite = sprites[frameIndex];
                yield return new WaitForSeconds(perFrameWaitingTime);
                frameIndex++;
                if (frameIndex >= sprites.Length)
                {
                    frameIndex = 0;
                }
                currentTime += perFrameWaitingTime;
            }
            emojiImage.transform.DOScale(0f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            emojiImage.gameObject.SetActive(false);
            yield return new WaitForEndOfFrame();
            emojiAnimationRoutine = null;
        }

        /// <summary>
        /// Any bubble routine still running is stopped so it can't hide the new text early. The
        /// popup needs a child named "Text".
        /// </summary>
        public void ShowChatMessage(string msg)
        {
            if (messagePopUp != null)
            {
                Text messageText = messagePopUp.transform.Find("Text").GetComponent<Text>();

                if (messageAnimationRoutine != null)
                {
                    StopCoroutine(messageAnimationRoutine);
                }
                messageAnimationRoutine = WaitAndShowMessagePopUP(msg, messageText);
                StartCoroutine(messageAnimationRoutine);
            }
        }


        /// <summary>
        /// Scales the bubble from zero up to its original scale over 0.3 s and keeps it for 2 s. It
        /// then shrinks the bubble over 0.3 s, hides it and clears the routine field.
        /// </summary>
        IEnumerator WaitAndShowMessagePopUP(string msg,Text messageText)
        {
            messagePopUp.SetActive(true);
            messagePopUp.transform.DOKill(true);
            messagePopUp.transform.localScale = Vector3.zero;
            messagePopUp.transform.DOScale(messagePopUpInitialScale, 0.3f);
            messageText.text = msg;
            yield return new WaitForSeconds(2f);
            messagePopUp.transform.DOScale(0f, 0.3f);
            yield return new WaitForSeconds(0.3f);
            yield return new WaitForEndOfFrame();
            messagePopUp.SetActive(false);
            messageAnimationRoutine = null;
        }
        public GameObject GetMessagePopUp()
        {
            return messagePopUp;
        }

        /// <summary>
        /// Gifts are placed at the timer bar's world position.
        /// </summary>
        public Vector3 GetGiftPos()
        {
            return timerBar.transform.position;
        }

        /// <summary>
        /// Produces a weighted roll. After a six (streak count at least one), the number comes from
        /// Random.Range(0, name count − 1), whose int upper bound is exclusive. Otherwise a six is
        /// forced with a chance of 6 in 20, since Range(0, 20) gives 0–19 and ≤5 matches six
        /// values. The chance drops to 3 in 20 when IsBotWinner is true and some token is past
        /// position 0. Every other outcome falls back to the same Range draw. The streak count then
        /// rises on a six and falls by one otherwise, never below zero.
        /// </summary>
        public DiceNumber GetDiceNumber()
        {
            DiceNumber dicenumver = DiceNumber.ONE;
            if (continuesSixAppearCount >= 1)
            {
                dicenumver = (DiceNumber)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(DiceNumber)).Length - 1);
            }
            else
            {
                bool isAllTokenInBase = true;
                for (int i = 0; i < tokens.Length; i++)
                {
                    if (tokens[i].GetCurrentPos() > 0)
                    {
                        isAllTokenInBase = false;
                        break;
                    }
                }

                if (InGameManager.instance.IsBotWinner())
                {
                    if (isAllTokenInBase)
                    {
                        if (UnityEngine.Random.Range(0, 20) <= 5)
                        {
                            dicenumver = DiceNumber.SIX;
                        }
                        else
                        {
                            dicenumver = (DiceNumber)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(DiceNumber)).Length - 1);
                        }
                    }
                    else
                    {
                        if (UnityEngine.Random.Range(0, 20) <= 2)
                        {
                            dicenumver = DiceNumber.SIX;
                        }
                        else
                        {
                            dicenumver = (DiceNumber)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(DiceNumber)).Length - 1);
                        }
                    }

                }
                else
                {
                    if (UnityEngine.Random.Range(0, 20) <= 5)
                    {
                        dicenumver = DiceNumber.SIX;
                    }
                    else
                    {
                        dicenumver = (DiceNumber)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(DiceNumber)).Length - 1);
                    }

                }
            }

            if (dicenumver == DiceNumber.SIX)
            {
                continuesSixAppearCount++;
            }
            else if (continuesSixAppearCount > 0)
            {
                continuesSixAppearCount--;
            }

            return dicenumver;
        }
    }

    /// <summary>
    /// Per-seat data: identity, display name, picture, colour, left flag, and the life count shown
    /// online.
    /// </summary>
    [Serializable]
    public class PlayerDetails
    {
        public string userId;
        public string userName;
        public Sprite profileImage;
        public BoardColors boardColor;
        public bool isPlayerLeft;
        public int playerLife;
    }

    /// <summary>
    /// State of a seat's chat toggle button: an enabled flag and the two icons that show it.
    /// </summary>
    [Serializable]
    public class ChatStatusButtonData
    {
        public GameObject parentObject;

        public GameObject activeIcon;
        public GameObject deactiveIcon;

        bool _isChatEnabled;

        /// <summary>
        /// Old listeners are removed first so repeated calls don't stack callbacks, then chat
        /// starts enabled. Until this runs, IsChatEnabled returns false.
        /// </summary>
        public void SetData(Transform parentTransform, Action m_CallBack)
        {
            parentObject = parentTransform.gameObject;
            activeIcon = parentTransform.Find("ActiveIcon").gameObject;
            deactiveIcon = parentTransform.Find("DeactiveIcon").gameObject;
            Button statusButton = parentObject.GetComponent<Button>();
            statusButton.onClick.RemoveAllListeners();
            statusButton.onClick.AddListener(() => { m_CallBack?.Invoke(); });
            _isChatEnabled = true;
            activeIcon.SetActive(_isChatEnabled);
            deactiveIcon.SetActive(!_isChatEnabled);
        }

        public void ToggleParent(bool isShow)
        {
            if (parentObject != null)
            {
                parentObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// The flag flips even when the icons are missing; only the icon update is skipped.
        /// </summary>
        public void ToggleChat()
        {
            _isChatEnabled = !_isChatEnabled;

            if ((activeIcon != null) && (deactiveIcon != null))
            {
                activeIcon.SetActive(_isChatEnabled);
                deactiveIcon.SetActive(!_isChatEnabled);
            }
        }

        public bool IsChatEnabled()
        {
            return _isChatEnabled;
        }
    }
}
