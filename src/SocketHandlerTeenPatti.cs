/*
 * Serializable data holders for a Teen Patti socket layer, with no behavior of their own.
 * SocketRequestTeenPatti names an emit event and carries its payload as an object or as plain
 * text. SocketResponseTeenPatti pairs an incoming event type with its raw data string. The other
 * classes are payload shapes, mostly keyed by tableId and userId.
 */
using System;

using UnityEngine;

[Serializable]
public class SocketRequestTeenPatti
{
    public object jsonDataToBeSend = null;
    public string plainDataToBeSend = null;
    public string emitEvent;
    public string requestDataStructure = null;
}

[Serializable]
public class SocketResponseTeenPatti
{
    public SocketEvetnsTeenPatti eventType;
    /// <summary>
    /// Kept as an untyped string; its shape depends on eventType.
    /// </summary>
    public string data;
}

[Serializable]
public class FoldData
{
    public string tableId;
    public string userId;
}

[Serializable]
public class CardSeenData
{
    public string tableId;
    public string userId;
    public string coins;
}

[Serializable]
public class ShowCardData
{
    public string tableId;
    public string userId;
}
[Serializable]
public class BetData1
{
    public string tableId;
    public string userId;
    /// <summary>
    /// Numeric here and in SideShowRequestData, unlike the string coins fields of CardSeenData,
    /// ExchangeCardData and RematchData.
    /// </summary>
    public double coins;
    public string type;
}

[Serializable]
public class ReconnectDataTeenPatti
{
    public string tableId;
    public string userId;
    /// <summary>
    /// A yes/no choice held as a string, like isAccept and isBuyIn; only PrintingData.isRePrinting
    /// is a bool.
    /// </summary>
    public string isYesOrNo;
}

[Serializable]
public class SendMessageDataTeenPatti
{
    public string tableId;
    public string from;
    public string to;
    public string title;
    public string desc;
}


[Serializable]
public class ExchangeCardData
{
    public string tableId;
    public string userId;
    public string card;
    public string exchangeFrom;
    public string coins;
}

[Serializable]
public class RematchData
{
    public string isBuyIn;
    public string userId;
    public string tableId;
    public string coins;
}

[Serializable]
public class SideShowRequestData
{
    public string userId;
    public string tableId;
    public string sideShowUserId;
    public double coins;
    public string type;
    public string showingMessage;
}

[Serializable]
public class AcceptSideShowRequestData
{
    public string userId;
    public string tableId;
    public string isAccept;
    public string showingMessage;
}

[Serializable]
public class RoomCodeRequestData
{
    public string roomId;
    public string userId;
}

[Serializable]
public class JoinPrivateTableData
{
    public string joinRoomId;
    public string roomId;
    public string userId;
}

[Serializable]
public class SLoginData
{
    public string userId;
    public string deviceId;
}

[Serializable]
public class PrintingData
{
    public string ticketTime;
    public string drawTime;
    public string ticketId;
    public string totalBet;
    public string winAmt;
    public bool isRePrinting;
    /// <summary>
    /// Fully qualified because BetHistory lives in the CasinoGames namespace, which is not imported
    /// here.
    /// </summary>
    public System.Collections.Generic.List<CasinoGames.BetHistory> betHistory;
    public string multiplier;
}
