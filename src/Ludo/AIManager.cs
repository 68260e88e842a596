/*
 * Chooses moves for computer-controlled tokens using a per-category preference that it learns over
 * time. GetTokenStats sorts one player's tokens into lists indexed by ActionStates, such as
 * opening, moving, landing on a stop point, capturing, chasing or being threatened.
 * GetBestTokenToMove walks those lists and takes a token from a category with a chance set by that
 * category's stored taken/offered ratio. If no category is taken, it falls back to the most
 * advanced movable token. LearnPlayerAction updates the ratios from the token a player actually
 * moved, and WriteActionParametrs saves them to PlayerPrefs, from which Start reloads them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Ludo {
public class AIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke; other scripts reach the AI through it.
    /// </summary>
    public static AIManager instance;
    /// <summary>
    /// Learned counts per category: column 0 counts moves that used a token from that category, and
    /// column 1 counts calls in which the category had any token. It stays null until Start runs,
    /// so GetBestTokenToMove, LearnPlayerAction and WriteActionParametrs need Start to have
    /// happened first.
    /// </summary>
    private ActionParameters actionParameters;
    private float[] actionProbability;
    void Awake() { instance = this; }
    void Start()
    {
        actionProbability = new float[Enum.GetNames(typeof(ActionStates)).Length];
        actionParameters = GetActionParamters();
    }     
    /// <summary>
    /// Expects the lists built by GetTokenStats for the same turn, and returns null when nothing
    /// can move.
    /// </summary>
    public TokenScript GetBestTokenToMove(MovableTokensData movableTokens,PlayerScript player, DiceNumber diceResult) {
        int length = Enum.GetNames(typeof(ActionStates)).Length;
        // Categories are tried in ActionStates order, stopping at the first non-empty one that
        // wins its roll, so earlier enum values take priority; the last enum value is never tried
        // in this loop.
        for (int i = 0; i < length-1; i++) {
            if (movableTokens.movableTokens[i].Count > 0)
            {
                // Chance as a percentage from the stored ratio: 7 taken out of 10 offered gives
                // 70. A row whose offered count is still 0 gives 0/0, which is NaN, so the
                // comparison below is false and the category is passed over.
                float probability = ((float)actionParameters.actions[i, 0]/ (float)actionParameters.actions[i, 1])*100;
                // The int overload of Random.Range returns 0 to 99, so 70 passes on 71 of the 100
                // values, and a ratio of 1 or more always passes.
                if (UnityEngine.Random.Range(0, 100) <= probability)
                {
                    // Uniform pick within the category; a token listed several times in it is
                    // proportionally more likely to be picked.
                    return movableTokens.movableTokens[i][UnityEngine.Random.Range(0, movableTokens.movableTokens[i].Count)];
                }
            }
        }
        // Fallback when no category won its roll: the movable token with the greatest
        // GetCurrentPos. On a tie the earlier token is kept, because the comparison is strict.
        if (movableTokens.movableTokens[(int)ActionStates.Movables].Count > 0)
        {
            TokenScript tokenFarToHome = movableTokens.movableTokens[(int)ActionStates.Movables][0];
            for (int i = 1; i < movableTokens.movableTokens[(int)ActionStates.Movables].Count; i++)
            {
                if (tokenFarToHome.GetCurrentPos() < movableTokens.movableTokens[(int)ActionStates.Movables][i].GetCurrentPos())
                {
                    tokenFarToHome = movableTokens.movableTokens[(int)ActionStates.Movables][i];
                }
            }
            return tokenFarToHome;
        }
        
        // Reached only when Movables is empty, which GetTokenStats produces when no token is at
        // base on a six, no home-lane token fits the roll and no token is on the main track.
        return null;
    }
    /// <summary>
    /// Learns from an observed move: call it with the lists that were offered that turn and the
    /// token then moved. Changes stay in memory until WriteActionParametrs saves them.
    /// </summary>
    public void LearnPlayerAction(MovableTokensData movableTokens, TokenScript movedToken)
    {
        int length = Enum.GetNames(typeof(ActionStates)).Length;
        for (int i = 0; i < movableTokens.movableTokens.Count; i++)
        {
            for (int j = 0; j < movableTokens.movableTokens[i].Count; j++)
            {
                // A token listed twice in one category, as Kill or Chase can list it for several
                // opponents, raises column 0 twice for one move.
                if(movedToken == movableTokens.movableTokens[i][j])
                {
                    actionParameters.actions[i, 0]++;
                } 
            }
            // Column 1 rises once per non-empty category per call, so an available category that
            // was not chosen loses ground: 7/10 becomes 8/11 if chosen and 7/11 if skipped.
            if(movableTokens.movableTokens[i].Count > 0)
            {
                actionParameters.actions[i, 1]++;
            }           
        }   
    }
    /// <summary>
    /// Builds one list per ActionStates value for the player's tokens under this roll. A token can
    /// appear in several lists, and in the threat lists once per matching opponent token. Opponents
    /// come from InGameManager, skipping null slots and any player with the same userId.
    /// </summary>
    public MovableTokensData GetTokenStats(PlayerScript player, DiceNumber diceResult) {
        // DiceNumber values sit one below the pip count, matching the minus-one conversion
        // DiceScript applies to the server number.
        int diceNumber = (int)diceResult + 1;
        // Threat window: gaps of 1 to 7 steps count as Chase or danger.
        int oppnentThreatBetDistance = 8;
        int oppnentThreatFrontDistance = 7;
        
        MovableTokensData movebleTokens = new MovableTokensData();
        movebleTokens.movableTokens = new List<List<TokenScript>>();
        int length = Enum.GetNames(typeof(ActionStates)).Length;
        for (int i = 0; i < length; i++)
        {
            movebleTokens.movableTokens.Add(new List<TokenScript>());
        }


        PlayerScript[] allPlayers = InGameManager.instance.GetAllPlayers();
        foreach (TokenScript token in player.GetAllTokens()) {
            // Position 0 is base; a token there can leave only on a six, and is then listed both
            // as an opening move and as movable.
            if (token.GetCurrentPos() == 0) {
                if (diceResult == DiceNumber.SIX) {
                    movebleTokens.movableTokens[(int)ActionStates.Open].Add(token);
                    movebleTokens.movableTokens[(int)ActionStates.Movables].Add(token);
                }
            } else if(token.IsInHomeLane()) {
                // Home-lane moves may not overshoot 57. From 54 a 3 lands exactly (Pass), while
                // a 4 makes 58 and the token is not listed.
                if(token.GetCurrentPos() + diceNumber <= (GameConstant.TOTAL_GLOBAL_POS + 5))
                {
                    movebleTokens.movableTokens[(int)ActionStates.Movables].Add(token);
                    if (token.GetCurrentPos() + diceNumber == (GameConstant.TOTAL_GLOBAL_POS + 5))
                    {
                        movebleTokens.movableTokens[(int)ActionStates.Pass].Add(token);
                    }
                }
                
            }else {
                movebleTokens.movableTokens[(int)ActionStates.Movables].Add(token);
                if (token.IsOnStopPoint(token.GetCurrentPos() + diceNumber)) //SAFETY CHECK
                {
                    // From 51 the gap is 57 - 51 = 6 < 7, so a stop point that close counts as
                    // WinningTokenToSafe rather than NormalTokenToSafe.
                    if((GameConstant.TOTAL_GLOBAL_POS+5 - token.GetCurrentPos()) < oppnentThreatFrontDistance) {
                        movebleTokens.movableTokens[(int)ActionStates.WinningTokenToSafe].Add(token);
                    }
                    else
                    {
                        movebleTokens.movableTokens[(int)ActionStates.NormalTokenToSafe].Add(token);
                    }
                }
              
                // Threat scan against every token of every other player.
                for (int i = 0; i < allPlayers.Length; i++)
                {
                    if (allPlayers[i] != null && allPlayers[i].GetPlayerData().userId != player.GetPlayerData().userId)
                    {
                        
                        foreach (TokenScript opponentToken in allPlayers[i].GetAllTokens())
                        {
                            // Opponent tokens on stop points are ignored here both as targets and
                            // as threats.
                            if (!opponentToken.IsOnStopPoint())
                            {
                                int oppDistance = GetTokenDistance(token, opponentToken);
                                // Forward steps from our token to the opponent. With a roll of 4,
                                // a gap of 4 is Kill and gaps of 1–3 or 5–7 are Chase. A gap of 0
                                // (same square) or -1 (negative position) is skipped.
                                if (oppDistance > 0)
                                {//With dice roll we can attack
                                    if (oppDistance == diceNumber)
                                    {
                                        movebleTokens.movableTokens[(int)ActionStates.Kill].Add(token);
                                    }else if (oppDistance < oppnentThreatBetDistance)
                                    {//With dice roll in future we can able to attack
                                        movebleTokens.movableTokens[(int)ActionStates.Chase].Add(token);
                                    }
                                } 
                                // Same measure in reverse: an opponent 1 to 7 steps behind puts
                                // the token in danger. It also goes on the winning-position list
                                // when fewer than 7 steps remain to 57, which means position 51 or
                                // beyond.
                                int opponentDistance = GetTokenDistance(opponentToken, token);
                                if (opponentDistance > 0 && opponentDistance < oppnentThreatBetDistance)
                                {
                                    movebleTokens.movableTokens[(int)ActionStates.InDangerOnNormalPos].Add(token);
                                    if ((GameConstant.TOTAL_GLOBAL_POS + 5 - token.GetCurrentPos()) < oppnentThreatFrontDistance)
                                    {
                                        movebleTokens.movableTokens[(int)ActionStates.InDangerOnWinningPos].Add(token);
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
        }
        return movebleTokens;
    }
    /// <summary>
    /// Steps forward from fromToken to toToken on the 52-square loop, from 0 to 51. The result is
    /// -1 if either global position is negative.
    /// </summary>
    public int GetTokenDistance(TokenScript fromToken, TokenScript toToken)
    {
        if (fromToken.GetGlobalPos() >= 0 && toToken.GetGlobalPos() >= 0) {
            int distance = toToken.GetGlobalPos() - fromToken.GetGlobalPos();
            if(distance < 0)
            {
                // Wraps past the end of the loop: going from 50 to 3 gives 3 - 50 = -47, plus 52 =
                // 5 steps.
                distance = distance + GameConstant.TOTAL_GLOBAL_POS;
            }
            return distance;
        } 
        
        return -1;
    }
    /// <summary>
    /// Loads the counts from PlayerPrefs. On the first run it seeds defaults and saves them at
    /// once, so later runs take the stored branch.
    /// </summary>
    private ActionParameters GetActionParamters()
    {
        ActionParameters parameters = new ActionParameters();
        int length = Enum.GetNames(typeof(ActionStates)).Length;
        parameters.actions = new int[length,2];
        // Appending "" turns PrefsKey.AIData into the string key.
        string parameterString = PlayerPrefs.GetString(PrefsKey.AIData + "");
        if (!string.IsNullOrEmpty(parameterString))
        {
            // The parsed object replaces the array allocated above, so the stored data must carry
            // its own actions array.
            parameters = JsonUtility.ParseIntoObject<ActionParameters>(parameterString);
        }
        else
        {
            // Seeds are taken/offered out of 10: rows 0 to 2 start at 100%, rows 3 and 4 at 80%,
            // row 7 at 70%, rows 5 and 8 at 50% and row 6 at 10%. Any other row stays 0/0 and is
            // passed over until LearnPlayerAction has offered it.
            parameters.actions[0,1] = 10;
            parameters.actions[0,0] = 10;

            parameters.actions[1, 1] = 10;
            parameters.actions[1, 0] = 10;

            parameters.actions[2, 1] = 10;
            parameters.actions[2, 0] = 10;

            parameters.actions[7, 1] = 10;
            parameters.actions[7, 0] = 7;

            parameters.actions[6, 1] = 10;
            parameters.actions[6, 0] = 1;

            parameters.actions[3, 1] = 10;
            parameters.actions[3, 0] = 8;

            parameters.actions[5, 1] = 10;
            parameters.actions[5, 0] = 5;

            parameters.actions[4, 1] = 10;
            parameters.actions[4, 0] = 8;

            parameters.actions[8, 1] = 10;
            parameters.actions[8, 0] = 5;


            PlayerPrefs.SetString(PrefsKey.AIData + "", JsonUtility.ParseIntoString(parameters));
        }
        return parameters;
    }
    /// <summary>
    /// Saves under the same key GetActionParamters reads, so learned counts reach the next session
    /// only after this call.
    /// </summary>
    public void WriteActionParametrs()
    {
        PlayerPrefs.SetString(PrefsKey.AIData + "", JsonUtility.ParseIntoString(actionParameters));
    }
    /// <summary>
    /// Position score for a player, higher being better. It adds up token positions, plus 5 per
    /// home-lane token and 2 more at 57 or beyond, plus 2 per main-track token on a stop point,
    /// then adjusts for nearby opponents.
    /// </summary>
    public int GetWinningProbabilityPoint(PlayerScript player)
    {
        int totalPoint = 0;
        int oppnentThreatBetDistance = 8;
        // Both lists hold opponent global positions already scored and persist across the whole
        // token loop. So each opponent square is scored only against the first of the player's
        // tokens that reaches it, once for the bonus and once for the penalty.
        List<int> opponentPostions = new List<int>();
        List<int> tokenPostions = new List<int>();

        PlayerScript[] allPlayers = InGameManager.instance.GetAllPlayers();
        foreach (TokenScript token in player.GetAllTokens())
        {
            totalPoint = totalPoint + token.GetCurrentPos();
            if (token.GetCurrentPos() != 0)
            {
                if (token.IsInHomeLane())
                {
                    totalPoint = totalPoint + 5;
                    if(token.GetCurrentPos() >= (GameConstant.TOTAL_GLOBAL_POS + 5))
                    {
                        totalPoint = totalPoint + 2;
                    }
                }
                else
                {
                    if (token.IsOnStopPoint())
                    {
                        totalPoint = totalPoint + 2;
                    }                   
                  
                    for (int i = 0; i < allPlayers.Length; i++)
                    {
                        if (allPlayers[i] != null && allPlayers[i].GetPlayerData().userId != player.GetPlayerData().userId)
                        {
                            foreach (TokenScript opponentToken in allPlayers[i].GetAllTokens())
                            {
                                // Tokens at base (position 0) neither add nor subtract.
                                if (opponentToken.GetCurrentPos() > 0)
                                {
                                    if (!IsValueExist(opponentPostions, opponentToken.GetGlobalPos()))
                                    {
                                        if (!opponentToken.IsOnStopPoint())
                                        {
                                            opponentPostions.Add(opponentToken.GetGlobalPos());
                                            int opDistance = GetTokenDistance(token, opponentToken);
                                            if (opDistance > 0 && opDistance < oppnentThreatBetDistance)
                                            {
                                                // Chase bonus: an opponent off a stop point 3 steps
                                                // ahead adds 8 - 3 = 5.
                                                totalPoint = totalPoint + (oppnentThreatBetDistance - opDistance);
                                            }
                                        }
                                       
                                    }
                                    // The danger check runs only for our tokens off stop points,
                                    // and unlike the bonus it includes opponents on stop points.
                                    if (!token.IsOnStopPoint() && !IsValueExist(tokenPostions, opponentToken.GetGlobalPos()))
                                    {
                                        tokenPostions.Add(opponentToken.GetGlobalPos());
                                        int tkDistance = GetTokenDistance(opponentToken, token);

                                        if (tkDistance > 0 && tkDistance < oppnentThreatBetDistance)
                                        {
                                            // Danger penalty: an opponent 3 steps behind subtracts
                                            // 5.
                                            totalPoint = totalPoint + -(oppnentThreatBetDistance - tkDistance);
                                        }
                                    }
                                }
                                
                                
                                
                            }                            
                        }
                    }
                }
            }
        }
        return totalPoint;
    }
    /// <summary>
    /// Linear membership test over the score lists.
    /// </summary>
    private bool IsValueExist(List<int> listToCheck, int valueToCheck)
    {
        for (int i = 0; i < listToCheck.Count; i++)
        {
            if (listToCheck[i] == valueToCheck) return true;
        }
        return false;
    }
}
/// <summary>
/// Stored form of the counts: actions[category, 0] holds times taken and actions[category, 1] holds
/// times offered.
/// </summary>
[Serializable]
public class ActionParameters
{
    public int[,] actions;
}
[Serializable]
public class MovableTokensData
{
    /// <summary>
    /// The outer index is an ActionStates value and the inner list holds the tokens in that
    /// category.
    /// </summary>
    public List<List<TokenScript>> movableTokens;
}

}
