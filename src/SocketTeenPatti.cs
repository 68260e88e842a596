/*
 * Names the connection states and the server event kinds of a Teen Patti socket session. Both
 * enums end with a NULL member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

[Serializable]
public enum SocketStateTeenPatti
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so Connecting is the default.
    /// Reordering them changes any stored or numerically serialized values.
    /// </summary>
    Connecting,
    WaitingForOpponent,
    Game_Running,
    InitializingCards,
    ReConnecting,
    NULL
}

public enum SocketEvetnsTeenPatti
{
    /// <summary>
    /// Values run from 0 (CONNECT) to 32 (NULL) in declaration order. Inserting a member shifts the
    /// value of every member after it, including NULL.
    /// </summary>
    CONNECT,
    DISCONNECT,
    RECONNECT_ATTEMPT,
    PLAYER_OBJECT,
    ON_OPEN_CARD_DATA_FOUND,
    ON_OPEN_CARD_TIMER_FOUND,
    ON_NEXT_ROUND_TIMER_FOUND,
    ON_GAME_OVER_TIMER_FOUND,
    ON_CALL_TIMER_FOUND, 
    ON_GAME_START_TIMER_FOUND,
    ON_ROUND_NO_FOUND,
    ON_POT_DATA_FOUND,
    ON_RESULT_FOUND,
    ON_RESULT_TIMER_FOUND,
    ON_BET_DATA_FOUND,
    ON_CARD_DISTRIBUTE_TIMER_FOUND,
    ON_MESSAGE_FOUND,
    ON_RECONNECTED,
    ON_MATCH_HISTORY_FOUND,
    ON_BONUS_FOUND,
    ON_SIDE_SHOW_DATA_FOUND,
    ON_SIDE_SHOW_MESSAGE_FOUND,
    ON_ACCEPT_CANCEL_MESSAGE,
    ON_PRIVATE_ROOM_DETAILS_FOUND,
    ON_LEAVE_PLAYER_FOUND,
    ON_TABLE_CARDS_FOUND,
    ON_CARD_EXCHANGE,
    ON_INVITE_FRIEND,
    ON_LOGIN,
    ON_LAST_BETDATA,
    NOTIFICATION,
    ON_UPDATE_EVENT,
    NULL
}
