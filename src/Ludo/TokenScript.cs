/*
 * Drives one Ludo token: its highlight, step-by-step animated movement along its owner's
 * waypoints, being sent back to base, and the kill and win effects. Init must run first because it
 * finds the child renderers that most other methods use. A click or scripted call goes through
 * OnClickOnToken, StartMoving and the forward coroutine, which then calls OnStopMoving to decide
 * between a win, a kill or a plain end of turn and report it to the parent PlayerScript.
 * currentPos is the shared state: 0 means the token is in base, n means it stands on waypoint n-1,
 * and END_POS is the finish. The isMovingToken and isMovingTokenToHome flags block overlapping
 * moves, and StopGame clears them to cut a running move short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace Ludo
{
    public class TokenScript : MonoBehaviour
    {
        #region Private Variables
        /// <summary>
        /// Finish index on the token's own path; CheckMovableToken and OnStopMoving compare
        /// currentPos against it.
        /// </summary>
        public const int END_POS = 57;
        private SpriteRenderer childTokenSprite;
        private SpriteRenderer tokenHighLightSpriteRenderer;
        private Vector3 childTokenInitialPos;
        private Vector3 childTokenInitialScale;
        private bool canMoveThisToken = false;
        [SerializeField]
        private int currentPos;
        /// <summary>
        /// World position at the time Init ran; tokens are sent back here when reset, killed or
        /// synced to 0.
        /// </summary>
        private Vector3 initialPos;
        private PlayerScript parentPlayerScript;
        private int tokenId;
        /// <summary>
        /// Raised in OnGotKilled, so it counts how often this token was sent home; OnStopMoving
        /// uses it to pick the comeback message.
        /// </summary>
        private int numberOfKills;
        /// <summary>
        /// Recorded on each click; when true, the safe-square chat messages are skipped.
        /// </summary>
        private bool _isAutoMoving=false;
        private bool isMovingToken = false;
        private bool isMovingTokenToHome=false;
        #endregion

        private void Start()
        {
            gameObject.tag = "Token";
        }
        /// <summary>
        /// Expects child objects named "Token" and "HighLightEffect"; the Find calls fail without
        /// them. Starts the token at sorting order 10 with its highlight off.
        /// </summary>
        public void Init(PlayerScript tokenGroupScript, Sprite sprite, int tokenIdToAssign, BoardColors tokenColor,Sprite m_TokenHighLightSpriteEffect)
        {
            tokenId = tokenIdToAssign;
            parentPlayerScript = tokenGroupScript;
            childTokenSprite = transform.Find("Token").gameObject.GetComponent<SpriteRenderer>();
            tokenHighLightSpriteRenderer = transform.Find("HighLightEffect").gameObject.GetComponent<SpriteRenderer>();
            tokenHighLightSpriteRenderer.gameObject.SetActive(false);
            tokenHighLightSpriteRenderer.sprite = m_TokenHighLightSpriteEffect;
            childTokenInitialPos = childTokenSprite.transform.localPosition;
            childTokenInitialScale = childTokenSprite.transform.localScale;
            childTokenSprite.sprite = sprite;
            initialPos = transform.position;
            SetLayer(10);
            ToggleMovableToken(false);
        }

        /// <summary>
        /// Steps to move are (int)diceNumber + 1. A SIX frees any token up to position 51,
        /// including one in base. Other rolls only move a token that has left its base spot and
        /// would not pass END_POS; e.g. at 54, a roll worth 3 steps reaches 57 and is allowed, but
        /// 4 steps is not.
        /// </summary>
        public bool CheckMovableToken(DiceNumber diceNumber)//to check  movable token is posible and set it .will return true if token is movable
        {
            if (diceNumber == DiceNumber.SIX)
            {
                if (currentPos <= 51)
                {
                    ToggleMovableToken(true);
                    return true;
                }
            }
            else if ((transform.position != initialPos) && currentPos + ((int)diceNumber + 1) <= END_POS)
            {
                ToggleMovableToken(true);
                return true;
            }

            ToggleMovableToken(false);
            return false;
        }

        /// <summary>
        /// Showing the highlight also tweens the root back to scale 1. Hiding it snaps the child
        /// sprite back to its Init scale and offset, clearing leftovers from earlier animations.
        /// </summary>
        public void ToggleMovableToken(bool isShow)//to set  highlight effect to true 
        {
            canMoveThisToken = isShow;
            tokenHighLightSpriteRenderer.gameObject.SetActive(isShow);
            if (isShow) ResetScale();
            else
            {
                childTokenSprite.transform.localScale = childTokenInitialScale;
                childTokenSprite.transform.localPosition = childTokenInitialPos;
            }
        }

        public bool IsActive()//to check if token is active or not
        {
            return canMoveThisToken;
        }

        /// <summary>
        /// A local player may move only a highlighted token. isMoveThroughScript skips both checks
        /// so that AI or remote moves can drive the token. Only the local player's own online moves
        /// are sent through the socket, which keeps a remote move from being sent back again.
        /// </summary>
        public void OnClickOnToken(bool isMoveThroughScript = false,bool m_isAutoMoving=false)//event when someone hit on the token to move it if it is active 
        {
            _isAutoMoving = m_isAutoMoving;
            if ((IsActive() && GetParentScript().IsMe()) || isMoveThroughScript)
            {
                StartMoving();
                parentPlayerScript.ToggleMovableToken(false, DiceNumber.ONE);
                if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE && parentPlayerScript.IsMe())
                {
                    SocketController.instance.SendTokenMoveEvent("active", tokenId);
                }
            }
        }

        private void StartMoving()
        {
            // Guards against a second start while the forward coroutine is still running.
            if (!isMovingToken)
            {
                if (GetParentScript().IsMe())
                {
                    // For the local player, the chosen token and the current roll are passed to
                    // the AI manager before the move changes the board.
                    MovableTokensData tokenDataToSave = AIManager.instance.GetTokenStats(GetParentScript(), GetParentScript().GetDiceResult());
                    if (tokenDataToSave != null)
                    {
                        AIManager.instance.LearnPlayerAction(tokenDataToSave, this);
                    }
                }
                StartCoroutine(WaitAndMoveTokenForwardSide((int)parentPlayerScript.GetDiceResult() + 1));
            }
        }

        private IEnumerator WaitAndMoveTokenForwardSide(int stepsToMove)//to move token forward bbased on dice number
        {
            // Leaving base always takes one step, onto waypoint 0, whatever the roll.
            if (currentPos == 0)
            {// if token is at entry pos and rolled dice is less then 6.it should go by 1 step
                stepsToMove = 1;
            }
            isMovingToken = true;
            WayPoint[] wayPoints = GetParentScript().GetWayPoint();
            // Each step waits a frame, then tweens to wayPoints[currentPos] over 0.2s with a
            // squash to 0.9 and back. If StopGame clears isMovingToken, the remaining iterations
            // do nothing. Example: from 10 with 4 steps, the token visits waypoints 10 to 13 and
            // ends at currentPos 14.
            for (int i = 0; i < stepsToMove; i++)
            {
                yield return new WaitForEndOfFrame();
                if (isMovingToken)
                {
                    if (currentPos>=0 && currentPos<wayPoints.Length)
                    {
                        Vector3 nextPos = wayPoints[currentPos].pos;

                        SoundManager.instance.PlaySound(Sounds.TokenMove);//to play sound
                        transform.DOMove(nextPos, 0.2f);
                        transform.DOScale(Vector3.one * 0.9f, 0.2f * 0.3f);
                        yield return new WaitForSeconds(0.2f * 0.3f);
                        transform.DOScale(Vector3.one, 0.2f * 0.7f);
                        yield return new WaitForSeconds(0.2f * 0.7f);
                        currentPos++;
                    }else
                    {
                        Debug.LogError("Index out of bound exception found ");
                    }
                }
            }
            // Only a move that finished normally takes the sorting layer of the last waypoint
            // reached and runs the end-of-move checks.
            if (isMovingToken)
            {
                SetLayer(wayPoints[currentPos - 1].layer);
                yield return new WaitForSeconds(0.1f);
                OnStopMoving();
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
            isMovingToken = false;
        }
        private IEnumerator WaitAndMoveTokenAtHome()// event to move token at the home(entry pos)
        {
            isMovingTokenToHome = true;
            SoundManager.instance.PlaySound(Sounds.TokenKill);
            WayPoint[] wayPoints = GetParentScript().GetWayPoint();
            // Walks back through every earlier waypoint at 0.03s each, so the token is seen
            // retracing its path. Clearing isMovingTokenToHome stops the walk, and the final reset
            // is then skipped.
            for (int i = currentPos - 1; i >= 0; i--)
            {
                if (isMovingTokenToHome)
                {
                    currentPos = i;
                    Vector3 nextpos = wayPoints[i].pos;
                    transform.DOMove(nextpos, 0.02f);
                    yield return new WaitForSeconds(0.03f);
                }
            }
            if (isMovingTokenToHome)
            {
                // Back in base: restore the base sorting order 10, the 0 position and the spot
                // from Init.
                SetLayer(10);
                currentPos = 0;
                transform.DOMove(initialPos, 0.02f);
                yield return new WaitForSeconds(0.02f);
                ResetScale();
            }else
            {
                yield return new WaitForEndOfFrame();
            }
            isMovingTokenToHome = false;
        }

        /// <summary>
        /// Ignored while a trip home is already running, so a token cannot be sent home twice at
        /// once.
        /// </summary>
        public void OnGotKilled()
        {
            if (!isMovingTokenToHome)
            {
                numberOfKills++;
                StartCoroutine(WaitAndMoveTokenAtHome());
            }
        }

        private void OnStopMoving()//to check for some event like winning or killing after stopping the player
        {
            // At or past the finish the turn is reported with the second flag set, and the win
            // animation plays.
            if (currentPos >= END_POS)
            {
                GetParentScript().OnTurnCompleted(false, true, false);
                SoundManager.instance.PlaySound(Sounds.TokenPass);//to play sound
                // Stopping the player on the win spot
                InGameManager.instance.ShowTokenWinAnimation();
                StartCoroutine(WaitAndShowWinAnimation(childTokenSprite.transform, Camera.main.transform));
                return;
            }
            else if (currentPos < 52)
            {
                if (!IsOnStopPoint())
                {
                    // Every token at the same global square that belongs to another player is
                    // captured. The turn is reported with the first flag set before the animation
                    // sends the victims home.
                    TokenScript[] tokens = InGameManager.instance.GetTokensAtPos(GetGlobalPos());
                    List<TokenScript> otherTokens = new List<TokenScript>();
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        if (tokens[i].GetParentScript() != GetParentScript())
                        {
                            otherTokens.Add(tokens[i]);
                        }
                    }
                    if (otherTokens.Count > 0)
                    {
                        GetParentScript().OnTurnCompleted(true, false, false);
                        StartCoroutine(WaitAndShowKillingAnimation(childTokenSprite.transform, otherTokens, Camera.main.transform));
                        return;
                    }
                }
                else
                {
                    SoundManager.instance.PlaySound(Sounds.TokenSafeArea);
                    // Chat messages only appear for the local player's own moves. Position 2 or
                    // less pays out the comeback message only if this token has been sent home
                    // before, one time in three.
                    if (!_isAutoMoving && parentPlayerScript.IsMe())
                    {
                        if (currentPos > 2)
                        {
                            if (Random.Range(0, 3) == 0) parentPlayerScript.ShowChatMessage("NICE MOVE!!!");
                        }
                        else
                        {
                            if (numberOfKills > 0 && Random.Range(0, 3) == 0) parentPlayerScript.ShowChatMessage("GREAT COMEBACK!!!!!!");
                        }
                    }

                }
            }
            // Reached by every landing that is neither a win nor a kill.
            GetParentScript().OnTurnCompleted(false, false, false);
        }
        #region getter & setter
        /// <summary>
        /// Turns the player's relative position into a square on the shared 52-square loop so that
        /// tokens of different players can be compared. Example: currentPos 50 plus a global value
        /// of 13 gives 63, which wraps to 11. Base and home lane return -1, so they never match a
        /// board square.
        /// </summary>
        public int GetGlobalPos()
        {
            if (currentPos == 0 || currentPos > 51)//for entry pos and home lanes
            {
                return -1;
            }
            else
            {
                int globalPos = (currentPos + GetParentScript().GetGlobalValue());
                if (globalPos > 52)
                {
                    globalPos -= 52;
                }
                return globalPos;
            }
        }
        public int GetCurrentPos()
        {
            return currentPos;
        }
        public PlayerScript GetParentScript()
        {
            return parentPlayerScript;
        }
        /// <summary>
        /// Any negative argument means "use currentPos". Home-lane positions always count as safe.
        /// The listed positions are the safe squares on the token's own path.
        /// </summary>
        public bool IsOnStopPoint(int pos = -10)
        {
            if (pos < 0) pos = currentPos;
            if (pos > 51) return true;
            switch (pos)
            {
                case 1:
                case 9:
                case 14:
                case 22:
                case 27:
                case 35:
                case 40:
                case 48:
                    {
                        return true;
                    }
            }
            return false;
        }

        public bool IsInHomeLane()
        {
            if (currentPos > 51)
            {
                return true;
            }
            return false;
        }

        public void ResetTurn()
        {
            ToggleMovableToken(false);
        }

        public void SetLayer(int layerIndex)
        {
            childTokenSprite.sortingOrder = layerIndex;
        }
        public int Getlayer()
        {
            if (childTokenSprite == null) return 0;
            return childTokenSprite.sortingOrder;
        }
        /// <summary>
        /// Ignored while the token is being sent home, so the walk back is not disturbed.
        /// </summary>
        public void SetPos(Vector3 pos)
        {
            if (!isMovingTokenToHome)
            {
                transform.DOMove(pos, 0.2f);
            }
        }

        public void SetScale(float scale)
        {
            transform.DOScale(scale, 0.2f).SetEase(Ease.InOutBack);
        }

        public void ResetScale()
        {
            transform.DOScale(1, 0.2f).SetEase(Ease.InOutBack);
        }

        #endregion
        public bool IsTokenMoving()
        {
            if (isMovingToken || isMovingTokenToHome)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the token's position from an outside source. It does nothing while an animation is
        /// running so it cannot fight the coroutines. Values of 0 or less snap the token to base. A
        /// positive value snaps it to waypoint updatedPos-1 with that waypoint's layer. A value
        /// beyond the waypoint list still updates currentPos but leaves the transform where it is.
        /// </summary>
        public void ValidatePos(int updatedPos )
        {
            if (IsTokenMoving()) return;

            if (currentPos != updatedPos) // token pos no need to be updated if tokenscript and cloned token script is same ( we shouldn't process while someone is making a move )
            {  
                currentPos = updatedPos;
                if (currentPos <= 0)
                {
                    if (currentPos < 0)
                    {
                        currentPos = 0;
                    }
                    transform.position = initialPos;
                    ResetScale();
                }
                else
                {
                    WayPoint[] wayPoints = GetParentScript().GetWayPoint();
                    if (currentPos >= 0  && (currentPos-1) < wayPoints.Length)
                    {
                        transform.position = wayPoints[currentPos - 1].pos;
                        SetLayer(wayPoints[currentPos - 1].layer);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing both flags makes any running move coroutine skip its remaining steps and its
        /// end-of-move handling.
        /// </summary>
        public void StopGame()
        {
            isMovingToken = isMovingTokenToHome = false;
        }

        public void OnPlayerLeft()
        {
            // Moves the token far outside the visible board and resets its position to base.
            transform.position = Vector3.one * 1000;
            currentPos = 0;
        }
        #region Winning and killing animation
        /// <summary>
        /// objectToAnimate is the child sprite. The victims are flagged as moving home during the
        /// effect, which makes SetPos and ValidatePos leave them alone.
        /// </summary>
        private IEnumerator WaitAndShowKillingAnimation(Transform objectToAnimate, List<TokenScript> killedToken, Transform camTransform)
        {
            if (parentPlayerScript.IsMe())
            {
                int r = Random.Range(0, 2);
                if (r == 0) parentPlayerScript.ShowChatMessage("YOU KILLED IT MAN!!!");
                else if (r == 1) parentPlayerScript.ShowChatMessage("OHH YES!!!");
            }
            float duratrion = 1f;
            for (int i = 0; i < killedToken.Count; i++)
            {
                killedToken[i].isMovingTokenToHome = true;
            }
            int initiallayer = Getlayer();
            // Sorting order 1000 lifts the attacker above every other token while it rises 0.5
            // units, grows by 1.4 and spins three full turns over one second.
            SetLayer(1000);
            Vector3 initialPos = objectToAnimate.position;
            Vector3 newPos = initialPos;
            newPos.y += 0.5f;
            Vector3 initialScale = objectToAnimate.localScale;
            objectToAnimate.DOMove(newPos, duratrion);
            objectToAnimate.DOScale(initialScale * 1.4f, duratrion);
            objectToAnimate.DORotate(Vector3.up * 1080, duratrion, RotateMode.FastBeyond360);
            yield return new WaitForEndOfFrame();
            SetLayer(1000);
            yield return new WaitForSeconds(duratrion);
            // Drops back in 0.1s, then punches the scale and shakes the camera at the moment of
            // impact.
            objectToAnimate.DOMove(initialPos, duratrion * 0.1f);
            objectToAnimate.DOScale(initialScale, duratrion * 0.1f);
            yield return new WaitForSeconds(duratrion * 0.1f);
            objectToAnimate.DOPunchScale(initialScale * 0.4f, 1, 10, 0.2f);
            camTransform.DOShakePosition(duratrion / 2, 0.1f,10,50,false,true);
            // The flag is cleared first because OnGotKilled would otherwise ignore the call and
            // the victim would never go home.
            for (int i = 0; i < killedToken.Count; i++)
            {
                killedToken[i].isMovingTokenToHome = false;
                killedToken[i].OnGotKilled();
            }
            SetLayer(initiallayer);
            yield return new WaitForSeconds(1.1f);
            // After the punch has had time to finish, the child and root transforms go back to
            // their resting values.
            childTokenSprite.transform.localScale = childTokenInitialScale;
            childTokenSprite.transform.localPosition = childTokenInitialPos;
            transform.localScale = Vector3.one;

        }
        private IEnumerator WaitAndShowWinAnimation(Transform objectToAnimate, Transform camTransform)
        {
            if (parentPlayerScript.IsMe())
            {
                int r = Random.Range(0, 3);
                if (r == 0) parentPlayerScript.ShowChatMessage("UNSTOPPABLE!!!");
                else if (r == 1) parentPlayerScript.ShowChatMessage("OH YES!!!");
                else if (r == 2) parentPlayerScript.ShowChatMessage("WELL PLAYED!!!");
            }
            float duratrion = 1f;
            Vector3 initialScale = objectToAnimate.localScale;
            // Spins three full turns while growing to 1.3 and shrinking back, each half taking
            // 0.5s, then restores the child sprite's Init scale and offset.
            objectToAnimate.DOScale(initialScale * 1.3f, duratrion / 2);
            objectToAnimate.DORotate(Vector3.up * 1080, duratrion, RotateMode.FastBeyond360);
            yield return new WaitForSeconds(duratrion / 2);
            objectToAnimate.DOScale(initialScale, duratrion / 2);
            yield return new WaitForSeconds(duratrion / 2);
            childTokenSprite.transform.localScale = childTokenInitialScale;
            childTokenSprite.transform.localPosition = childTokenInitialPos;
        }
        #endregion
    }
}
