/*
 * Declares the Ludo game's enums: action states, board colours, dice faces, game modes, scenes and
 * screens, match counters, prefs keys, screen layers, socket request and response events, socket
 * states, sounds and web-request keys and methods. Several type names repeat ones in the
 * CasinoGames and Rummy namespaces with different members. A file that imports two of these
 * namespaces must qualify such names, or the compiler reports them as ambiguous.
 */
using System;
namespace Ludo
{
    //Handles All the Enums of this game

    public enum ActionStates
    {
        Open,
        Kill,
        Pass,
        InDangerOnWinningPos,
        WinningTokenToSafe,
        NormalTokenToSafe,
        InDangerOnNormalPos,
        Chase,
        Movables
    }

    [Serializable]
    public enum BoardColors
    {
        BLUE,
        YELLOW,
        GREEN,
        RED
    }

    [Serializable] //Represents the Number of the rolled dice 
    public enum DiceNumber
    {
        /// <summary>
        /// ONE is 0, so the integer is the face minus one: a roll of 6 casts to (DiceNumber)5, and
        /// (int)DiceNumber.THREE is 2.
        /// </summary>
        ONE,
        TWO,
        THREE,
        FOUR,
        FIVE,
        SIX
    }

    [Serializable]
    public enum GameMode
    {
        OFFLINE,
        ONLINE,
        PlAY_WITH_FRIENDS,
        TOURNAMENT
    }

    [Serializable]
    public enum GameScenes
    {
        MainMenu,
        InGame
    }

    [Serializable]
    public enum InGameScreens
    {
        /// <summary>
        /// SocketMessage is pinned to 0 and the rest follow in order, ending with Settings at 7.
        /// </summary>
        SocketMessage = 0,
        SearchingScreen,
        LoadingScreen,
        WinnerScreen,
        Message,
        Chat,
        PlayWithFriends,
        Settings
    }

    [Serializable]
    public enum MainMenuScreens
    {
        Splash,
        Lobby,
        ColorSelection,
        Message,
        LoadingScreen,
        Profile,
        Registration,
        /// <summary>
        /// Settings is set to 8, leaving 7 unnamed after Registration at 6; the members after it
        /// run from KYC at 9 to WithdrawalHistory at 18.
        /// </summary>
        Settings=8,
        KYC,
        HowToPlay,
        AddCash,
        WithdrawCash,
        TransactionsHistory,
        WalletPopUP,
        Leaderboard,
        Rules,
        Offers,
        WithdrawalHistory,
        
    }

    [Serializable]
    public enum MatchCounters
    {
        ClassicWin,
        QuickWin,
        ClassicLose,
        QuickLose
    }

    public enum PlayWithFriendsScreens
    {
        RoomCode,
        JoinRoom,
        RoomDetails
    }

    public enum PrefsKey
    {
        PlayerGameDetails,
        SettingsData,
        MatchDetails,
        AIData
    }
    [Serializable]
    public enum ScreenLayer
    {
        Layer_1,
        Layer_2,
        Layer_3,
        Layer_4,
        Layer_5,
        /// <summary>
        /// The last layer is spelled LAYER_6 in capitals, unlike Layer_1 to Layer_5, so code naming
        /// it by string must match that case.
        /// </summary>
        LAYER_6,
    }
    public enum SocketRequestEvents
    {
        Login,
        JoinRoom,
        RollDice,
        MoveToken,
        LeaveTable,
        SendMessage,
        CreatePrivateRoom,
        GetPrivateRoomDetails,
        JoinPrivateRoom,
        SendReconnectRequest,
        OnlinePlayers,
        SubmitQuizAns,

    }

    public enum SocketResponseEvents
    {
        /// <summary>
        /// CONNECT is 0 and NULL is 18, so a field of this type left unset reads as CONNECT rather
        /// than NULL.
        /// </summary>
        CONNECT,
        DISCONNECT,
        RECONNECT_ATTEMPT,
        PLAY_GAME,
        SINGLE_PLAYER_OBJECT,
        MATCH_MAKING_COUNT_DOWN,
        ROLL_DICE_COUNT_DOWN,
        ON_DICE_RESULT_FOUND,
        ON_TOKEN_MOVE_EVENT_FOUND,
        ON_RECONNECTED,
        ON_MESSAGE_FOUND,
        ON_ROOM_DETAILS_FOUND,
        IS_BOT_WINNER,
        ONLINE_PLAYER_COUNT,
        ON_ADMIN_VALUE_CHANGED,
        QUIZ,
        ON_QUIZ_RESULT_FOUND,
        ON_GAME_OVER_COUNT_DOWN_FOUND,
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

    public enum Sounds
    {
        Click,
        TokenMove,
        TokenSafeArea,
        TokenPass,
        TokenKill,
        Dice
    }

    public enum WebRequestKey
    {
        GetUserDetails,
        GetRoomDetails,
        GetSettings,
        SetLudoPlayerProgressData,
        GetLudoPlayerProgressData
    }

    [Serializable]
    public enum WebRequestMethod //Handles all web Methods of this game
    {
        Get,
        Post,
        PostWithFormData,
        GetTexture

    }
}
