/*
 * Declares the casino games' enums: game identifiers, screen and scene names, socket event and
 * state names, sound and table-text kinds, and web-request keys and methods. None of them has
 * behaviour, so all they carry is their names and integer values. Where values are implicit they
 * count up from 0 in declaration order. Inserting or reordering such a member renumbers every
 * member after it, which changes what any stored or sent integer decodes to.
 */
using System;

namespace CasinoGames
{
    /// <summary>
    /// GameTypes sets each integer explicitly and leaves gaps: 0, 2, 7, 8, 9, 14, 17 and 18 have no
    /// name. Casting one of those gives an unnamed value, and Enum.IsDefined returns false for it;
    /// default(GameTypes) is 0 as well.
    /// </summary>
    [Serializable]
    public enum GameTypes
    {
        FunTargetTimer = 1,
        AmericanRoulette = 3,
        AndarBahar = 4,
        Spin2WinProTimer = 5,
        FunTarget = 6,
        Ping_Pong = 10,
        AB_Spin = 11,
        RouletteTimer = 12,
        FunCasino = 13,
        RouletteTimerManualMode = 15,
        Win100 = 16,
        DragonVsTiger = 19,
        HorseGame = 20,
        CarRaceGame = 21,
        BullRace = 22,
        SuperOver = 23,
        Ludo = 24,
        Rummy = 25,
        TeenPatti = 26
    }

    [Serializable]
    public enum InGameScreens
    {
        Connecting,
        Message,
        Loading,
        InfoScreen,
        History,
        Rules
    }

    [Serializable]
    public enum MainMenuScreens
    {
        Login,
        Lobby,
        Message,
        ChangePassword,
        AppDownload,
        SplashScreen
    }

    [Serializable]
    public enum Scenes
    {
        /// <summary>
        /// Scene values are implicit, 0 to 15, and do not match GameTypes: AmericanRoulette is 4
        /// here but 3 there, and PingPong is spelled Ping_Pong there. Neither a cast nor a name
        /// match converts every game from one enum to the other.
        /// </summary>
        MainMenu,
        FunTargetTimer,
        FunTarget,
        Spin2WinProTimer,
        AmericanRoulette,
        AB_Spin,
        RouletteTimer,
        FunCasino,
        Win100,
        PingPong,
        AndarBahar,
        DragonVsTiger,
        HorseGame,
        CarRaceGame,
        BullRace,
        SuperOver
    }

    /// <summary>
    /// Values run from CONNECT at 0 to NULL at 15, so an unassigned field of this type holds
    /// CONNECT, not NULL; SocketState below likewise defaults to Connecting.
    /// </summary>
    [Serializable]
    public enum SocketResponseEvents
    {
        CONNECT,
        DISCONNECT,
        PLAYER_OBJECT,
        ON_JOININNING_MESSAGE_FOUND,
        ON_BET_RESPONSE_FOUND,
        ON_RECONNECTED,
        LEAVE_TABLE,
        ON_SETTINGS_CHANGED_FROM_ADMIN,
        TAKE_BET_RESPONSE,
        UPDATE_EVENT,
        TABLE_MESSAGE,
        LOGIN,
        CANCEL_BET,
        CLAIM_TICKET_REPONSE,
        RELOGIN_RESPONSE,
        NULL
    }

    [Serializable]
    public enum SocketState
    {
        Connecting,
        WaitingForOpponent,
        Game_Running,
        InitializingCards,
        ReConnecting,
        NULL
    }

    [Serializable]
    public enum SoundTypes
    {
        /// <summary>
        /// Each value is written out and equals the member's position, so reordering lines changes
        /// no number; the highest in use is 14.
        /// </summary>
        wheelRotate = 0,
        CountDownSound = 1,
        Win = 2,
        Lost = 3,
        Chips = 4,
        ClearChips = 5,
        Buttons = 6,
        TakeBet = 7,
        NoMoreBets = 8,
        LastChance = 9,
        PlaceYourBets = 10,
        ChipsSelection = 11,
        CardDistributionSound = 12,
        SuperOverWin = 13,
        Click = 14
    }

    public enum TableTextType
    {
        /// <summary>
        /// Null is first, so an unset TableTextType is Null.
        /// </summary>
        Null,
        MinBet,
        Won,
        ForAmusement,
        BetSubmited,
        BetTimeOver,
        NoMoreBets,
        LastChance,
        PlaceYourBets,
        TakeBet,
        NoMorePlayPlease,
        InsufficientBalance
    }

    [Serializable]
    public enum WebRequestKey
    {
        Login,
        GetRoomDetails,
        ChangePassword,
        GetSettings,
        GetUserDetails,
        GetNumberHistory,
        TakeBet,
        GetQuizHistory,
        ResultHistory,
        Support,
        GetReports,
        ClaimTickets,
        GetListOfTickets,
        GetAdvanceBetTickets,
        GetPlayerProgressData,
        SetPlayerProgressData,
        Logout,
        GetLudoPlayerProgressData,
        SetLudoPlayerProgressData,
        GetServerDateTime,
        GetGameLossEntries
    }

    [Serializable]
    public enum WebRequestMethod
    {
        Get,
        Post,
        PostWithFormData,
        GetTexture
    }
}
