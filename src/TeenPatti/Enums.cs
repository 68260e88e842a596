/*
 * Names the values shared across the game: in-game screens and screen layers, UI and menu button
 * events, scenes, game and login modes, preference keys, settings slots, card numbers, amount
 * suffixes and socket request names. Several of these enums stand for array positions, as their
 * comments say, so their declaration order is part of their meaning: inserting or reordering a
 * member shifts every later index.
 */
namespace TeenPatti
{
    // Index into InGameManagerUITeenPatti.screens.
    public enum InGameScreensTeenPatti
    {
        Loading,
        MessageScreen,
        InGameMessage,
        Settings,
        SocketMessage,
        Info,
        SideShowPopUp,
        NULL
    }

    public enum InGameUiEventsTeenPatti
    {
        /// <summary>
        /// NULL is 0, so a field of this type that was never set reads as NULL.
        /// </summary>
        NULL,
        Leave_Room,
        GoToLobby,
        Rules,
        Settings,
        IngameBack,
        Chat,
        Info,
        Pack,
        SeeCard,
        ShowCard,
        SideShow,
        SwitchTable,
        StartMatch
    }

    // Index into the screen layer arrays.
    public enum UIScreenLayers
    {
        /// <summary>
        /// Members run from 0 to 7 in order, so LAYER_n stands for slot n.
        /// </summary>
        LAYER_0,
        LAYER_1,
        LAYER_2,
        LAYER_3,
        LAYER_4,
        LAYER_5,
        LAYER_6,
        LAYER_7
    }

    // Index into MainMenuController.screens.
    public enum ScreenType
    {
        TEENPATTI_GAME,
        MESSAGE,
        NULL
    }

    public enum UIHandllerScreen
    {
        MainMenu,
        InGameTeenPatti,
        Registration
    }

    public enum MainMenuButtonEvent
    {
        /// <summary>
        /// As in InGameUiEventsTeenPatti, NULL is 0, the value an unset field of this type holds.
        /// </summary>
        NULL,
        HOME,
        RATE_US,
        GAME,
        TURNAMENT,
        HELP,
        PRIVATE_TABLE_TEENPATTI,
        CREATE_ROOM_TEENPATTI,
        JOIN_ROOM_TEENPATTI,
        WITHDRAW,
        SUPPPORT,
        TABLE_SELECTION,
        LOGOUT,
        UPDATE_APP,
        QUIT_GAME,
        SCRATCH_CARD_POINTS,
        SHARE_CODE,
        SETTINGS,
        PLAY_NOW,
        PLAYER_PROFILE,
        PRIVATE_TABLE,
        CREATE_ROOM,
        JOIN_ROOM,
        ADD_CASH,
        NOTIFICATION,
        REFER_EARN
    }

    // Index into GlobalGameManager.gameScensPrefabs.
    public enum GameScenes
    {
        MainMenu,
        GamePlayTeenPatti
    }

    // ONLINE (a public table) is the default.
    public enum GameMode
    {
        ONLINE,
        PLAY_WITH_FRIENDS,
        OFFLINE
    }

    public enum LoginType
    {
        Guest,
        MobileNumber,
        Facebook
    }

    public enum PrefsKey
    {
        Settings,
        PersonalDetails,
        PlayerProgressData,
        StayLoggedIn,
        UserId,
        LoginType,
        TableSpriteIndex,
        PreviousMatchDetails,
        TableId,
        SelectedAmbienceIndex
    }

    // One slot of SettingsData.settings each.
    public enum SettingsType
    {
        Music,
        Vibration,
        Sound,
        Notification,
        Chat
    }

    public enum GameType
    {
        /// <summary>
        /// This single member sets the length of PlayerPersonalDetails.gamePoints, which is sized
        /// by this enum's name count, at one.
        /// </summary>
        TeenPatti
    }

    public enum CardNumberTeenPatti
    {
        /// <summary>
        /// Starting at 2 makes each number card's value its face value; the court cards follow as
        /// JACK 11, QUEEN 12, KING 13 and ACE 14, so ACE compares highest, and BLANK is 15.
        /// </summary>
        TWO = 2,
        THREE,
        FOUR,
        FIVE,
        SIX,
        SEVEN,
        EIGHT,
        NINE,
        TEN,
        JACK,
        QUEEN,
        KING,
        ACE,
        BLANK
    }

    public enum CardsRanking
    {
    }

    public enum RequestType
    {
        NONE
    }

    // Value n stands for 10^(3n); the name is the suffix shown.
    public enum suffixes
    {
        /// <summary>
        /// For example, T is 4 and so marks 10^12, while None is 0 and marks 10^0, no suffix.
        /// </summary>
        None,
        K,
        M,
        B,
        T
    }

    public enum SocketRequestEvents
    {
        Login,
        JoinRoom,
        IncreaseBet,
        FoldCard,
        SeenCards,
        ShowCards,
        SendBet,
        SideShowRequest,
        SideShowRequestFromUser,
        LeaveTable,
        LeaveForMenu,
        UserReconnect,
        SendReconnectRequest,
        OnlinePlayers,
        SubmitQuizAns
    }
}
