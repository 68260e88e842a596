/*
 * Declares the Rummy game's input callbacks and its enums: card groups, ranks and suits, click
 * events, game modes and types, screens, player actions, prefs keys, socket request and response
 * events, socket states, sounds, table card piles and web-request keys and methods. Implementers
 * of the three interfaces learn what happened only from which method is called or, for clicks,
 * from the string name passed in. Implicit values count from 0 in declaration order. Adding a
 * member anywhere but the end renumbers the members after it.
 */
using System;

namespace Rummy
{
    
    #region INTERFACE

    //Navigation Click Listner
    public interface NavigationClickListner
    {
        void OnTabKeyDown();
        void OnEnterKeyDown();
    }

    //Back Click Handller
    public interface BackClickHandller
    {
        void OnClickedOnBackButton();
    }

    //Button ClickHandller

    public interface ButtonClickHandller
    {
        void HandleClickEvent(string eventName);
    }

    #endregion

    #region ENUM

    [Serializable]
    public enum CardGroupType
    {
        /// <summary>
        /// Invalid is last at 3, so an unset CardGroupType is PureSequence.
        /// </summary>
        PureSequence,
        ImpureSequence,
        Set,
        Invalid
    }
    public enum ClickEvents
    {
        Back,
        Profile,
        Withdraw,
        AddCash,
        Adhar,
        Pan,
        Bank,
        Points,
        Pool,
        Deal,
        HowToPlay,
        Filter,
        CashGame,
        PrivateTable,
        Tournament,
        ShareReferralCode,
        LoginWithFacebook,
        ChnagePassword,
        KYC,
        Logout,
        ChangeProfilePicture,
        Login,
        Register,
        ForgotPassword,
        Submit,
        ReSend,
        SFX,
        Vibrations,
        Group,
        Discard,
        Show,
        Drop,
        Sort,
        Settings,
        AddGame,
        LeaveTable,
        Practice,
        CreateRoom,
        JoinRoom,
        ChangeNumber,
        LoginViaOTP,
        LoginViaPassword,
        LoginWithGoogle,
        LogoutFacebook,
        LogoutGoogle,
        PrivacyPolicy,
        Email,
        Phone,
        ChooseImageFromGallary,
        MyTransactions,
        DOB,
        Share,
        Chat,
        AppleLogin,
        BgMusic
    }

    [Serializable]
    public enum GameMode
    {
        /// <summary>
        /// Null is last at 4, so an unset GameMode is Cash, not Null.
        /// </summary>
        Cash,
        Practice,
        PrivateTable,
        Tournament,
        Null
    }

    [Serializable]
    public enum GameType
    {
        Point,
        Pool,
        Deal
    }
    
    public enum InGameScreens
    {
        Message,
        Loading,
        CardSubmission,
        Result,
        Settings,
        OpenDeckHistory,
        AddGame,
        Chat,
        Reconnecting,
        GameInfo,
        AddCash,
        Scoreboard,
        LastHand,
        LeaveMenu
    }

    public enum MainMenuScreens
    {
        Lobby,
        Registration,
        Message,
        RoomSelection,
        Profile,
        KYC,
        AddCash,
        WithdrawCash,
        Loading,
        /// <summary>
        /// Menu is set to 11 and Tournament to 14, leaving 9, 10 and 13 unnamed; Settings follows
        /// Menu as 12, and PrivateTable ends the list at 21.
        /// </summary>
        Menu = 11,
        Settings,
        Tournament = 14,
        PROMOTIONS,
        Support,
        LeaderBoard,
        ApplyCoupon,
        MyTransactions,
        TableSelection,
        PrivateTable
    }

    [Serializable]
    public enum MessageKey
    {
        Rejoin,
        Messag,
    }

    [Serializable]
    public enum PlayerAction
    {
        PickCard,
        Discard,
        Null
    }

    /// <summary>
    /// PrefsKey and PrefsKeys are separate enums that share member names. Settings is 0 in both,
    /// but CardGroupingData is 4 here and 3 in PrefsKeys, and any key built with ToString() gives
    /// the same text for both.
    /// </summary>
    public enum PrefsKey
    {
        Settings,
        PreviousMatchDetails,
        TableSpriteIndex,
        SelectedAmbienceIndex,
        CardGroupingData,
        PlayerGameDetails,
        NULL
    } 
    
    public enum PrefsKeys
    {
        Settings,
        PlayerPersonalDetails,
        PreviousRunningGames,
        CardGroupingData
    }

    [Serializable]
    public enum Rank
    {
        /// <summary>
        /// Two is 0, so for numbered cards the integer is the face value minus two (Seven is 5, Ten
        /// is 8); Ace is 12, above King, and Joker at 13 is highest.
        /// </summary>
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King,
        Ace,
        Joker
    }

    public enum RequestEvents
    {
        JOIN_ROOM,
        PICK_CARD,
        DISCARD,
        LEAVE_TABLE,
        SHOW_CARD,
        SUBMIT_ALL_CARDS,
        DROP_GAME,
        GET_DISCARDED_CARD_DETAILS,
        RECONECT_REQUEST,
        SEND_MESSAGE,
        SPLIT_REQUEST,
        REJOIN_REQUEST,
        /// <summary>
        /// ON_LAST_ROUND_RESULT_FOUND is also a member of SocketEvents; here it is 12 and there 22,
        /// and the two enums are different types.
        /// </summary>
        ON_LAST_ROUND_RESULT_FOUND,
        GET_PRIVATE_TABLE_DETAILS,
        CREATE_PRIVATE_TABLE,
        JOIN_PRIVATE_ROOM,
        JOIN_TOURNAMENT,
        DO_LOGIN,
        START_PRIVATE_TABLE_GAME
    }

    [Serializable]
    public enum RoomVisibleFor
    {
        Private,
        Online,
        Both
    }

    public enum Scenes
    {
        MainMenu,
        InGame
    }
    [Serializable]
    public enum ScreenLayer
    {
        Layer_1,
        Layer_2,
        Layer_3,
        Layer_4,
        Layer_5,
        LAYER_6
    }
    public enum SocketEvents
    {
        /// <summary>
        /// CONNECT is 0 and NULL is 30, so an unset SocketEvents field holds CONNECT.
        /// </summary>
        CONNECT,
        DISCONNECT,
        PLAYER_OBJECT,
        ON_TURN_CHANGE,
        MATCH_MAKING_COUNT_DOWN,
        PLAYER_TURN_COUNT_DOWN,
        JOKER_CARD_DETAILS,
        SHOW_CARD_TIME,
        TABLE_RESULT,
        NEXT_ROUND_COUNT_DOWN,
        GAME_OVER_COUNT_DOWN,
        DISCARDED_CARD_DATA,
        BOTS_DETAILS,
        ON_RECONNECTED,
        TOSS_DATA,
        TOSS_TIMER,
        ON_CHAT_RESPONSE_FOUND,
        ON_RE_JOIN_SCCESS,
        ON_PRIVATE_ROOM_DETAILS_FOUND,
        ON_REMATCH_TIMER_FOUND,
        ON_REMATCH_DETAILS_FOUND,
        ON_FORCE_LEFT_RESPONSE_FOUND,
        ON_LAST_ROUND_RESULT_FOUND,
        CHECK_CORRECT_SHOW_COUNT_DOWN,
        JOIN_ROOM_MESSAGE_FOUND,
        MATCH_DETAILS_TEST,
        ONLINE_PLAYER_COUNT,
        SHUFFLE_CARDS,
        ON_ADMIN_VALUES_CHANGED,
        PRIVATE_TABLE_START_RESP,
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
    public enum SoundType
    {
        Click,
        CardMove,
        CardShuffle,
        TurnStart,
        TimeEnd,
        BgMusic,
        CardDiscard,
        MainMenuClick
    }

    [Serializable]
    public enum Suit
    {
        /// <summary>
        /// Suit ends with Joker at 4, while Rank.Joker is 13; they share a name but not a value.
        /// </summary>
        Club,
        Diamond,
        Heart,
        Spade,
        Joker
    }

    public enum TableCardType
    {
        Deck,
        Discards,
        Finish,
        WildJoker
    }

    [Serializable]
    public enum WebRequestKey
    {
        Registration,
        Login,
        OTP_Verification,
        OTP_Verification_For_ForgotPassword,
        ResendOTP,
        GetUserDetails,
        GetSettings,
        SetPlayerProgressData,
        GetPlayerProgressData,
        SetPassword,
        ForgotPassword,
        ChangePassword,
        UpdateUserProfile,
        GetRoomDetails,
        WithdrawAmount, 
        UpdateSessionTables,
        GetSupportMessage,
        SendSupportMessage,
        GetKycDetails,
        SetKycDetails,
        GetTransaction,
        GetGameHistory,
        CancelWithdrawOrder,
        ClaimCoupon,
        GetReferalHistory,
        GetLocationDetails,
        Leaderboard,
        CheckCoupon,
        GetAllCouponsData,
        ClaimAddCashAmount,
        GenerateToken,
        GetTournamentList,
        RegisterTournament,
        UnRegisterTournament,
        GetTournamentLeaderboard,
        ShowCards,
        SubmitCards,
        DropRound,
        DropInNextTurn,
        GetActiveOffers,
        PickCard,
        Discard
    }

    [Serializable]
    public enum WebRequestMethod
    {
        /// <summary>
        /// The same four members and values as the Ludo and CasinoGames WebRequestMethod, but each
        /// is its own type, so a value moves between them only by an explicit cast.
        /// </summary>
        Get,
        Post,
        PostWithFormData,
        GetTexture
    }

    #endregion
}
