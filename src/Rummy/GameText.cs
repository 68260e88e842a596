/*
 * Holds the Rummy client's user-facing text as string constants, grouped by topic in nested
 * structs that serve only as name scopes and have no instance fields. Callers read them as
 * GameText.Group.Name, and several are fragments that read as a sentence only after a value is
 * joined to them, such as the withdrawal limits and the OTP notices. Because they are const, each
 * value is copied into every compiled caller at build time. A changed value reaches a caller only
 * once that caller is rebuilt.
 */
namespace Rummy
{
    public static class GameText
    {
        /// <summary>
        /// The rupee sign as a one-character string; the two withdrawal-limit messages in
        /// Validations write the same character into their own literals rather than reading this
        /// constant.
        /// </summary>
        public const string RUPEES_SIGN = "₹";

        public struct Cards
        {
            public const string Pure_Sequence = "Pure Sequence";
            public const string Sequene = "Sequence";
            public const string Set = "Set";
            public const string Invalid = "Invalid";
            public const string Jokers = "Jokers";
        }

        public struct GamePlay
        {
            public const string PointValue = "Point Value";
            public const string EntryFee = "Entry Fee";
            public const string MinEntry = "Min Entry";
            public const string Prize = "Prize";
            public const string Free = "Free";
            public const string Winnings = "Winnings";
            public const string Point = "Point";
            public const string Pool = "Pool";
            public const string Deal = "Deal";
            public const string Score = "Score";
            /// <summary>
            /// Each OTP notice opens a parenthesis it does not close and ends with a space, so the
            /// number or address and any closing bracket must come from text appended after it.
            /// </summary>
            public const string OTP_Sent_To_Mobile = "(OTP sent to your mobile number : ";
            public const string OTP_Sent_To_Email = "(OTP sent to your mail: ";
        }

        public struct Loading
        { public const string Connecting = "Connecting...";  }

        public struct KYC
        {
            public const string kycDetails = "KYC Details";
            public const string phoneDetails = "Phone Details";
            public const string mailDetails = "Mail Details";
            public const string PanDetails = "Pan Details";
            public const string BankDetails = "Bank Details";

            public const string Change = "Change";
            public const string Verified = "Verified";
            public const string UnVerified = "Unverified";
            public const string Verify = "Verify";
        }

        public struct Message
        {
            public const string Match_Details_not_Found = "This table is closed. Please join another game table from lobby";
            public const string Connecting = "Connecting...";
            /// <summary>
            /// Texts such as the 3-table, 5-minute, 6-group and 8-character limits only display
            /// those numbers; nothing here checks them, so a changed limit must also be edited into
            /// the text.
            /// </summary>
            public const string You_cannot_Add_more_than_3_tables = "You cannot add more than 3 tables";
            public const string You_have_reach_maximum_number_of_Resend_Otp = "Your max attempts has reached. Please try again after 5 minutes";
            public const string Are_Sure_Exit = "Are you sure you want to exit?";
            public const string Are_Sure_You_Want_To_Leave = "Are you sure you want to leave this table?";
            public const string Are_Sure_You_Want_To_Declare = "Are you sure you want to declare?";
            public const string Are_Sure_To_Show = "Are you sure you want to show?";
            public const string Are_Sure_To_Drop = "Are you sure you want to drop this game?";
            public const string You_Cannot_Make_More_Than_6_Groups = "Sorry, you cannot have more than 6 groups";
            public const string Dont_Have_Sufficient_Coins = "You don't have sufficient amount to play";
            public const string Dont_Have_Sufficient_Coins_To_Rejoin = "You don't have sufficient amount to Re-Join";
            public const string Are_Sure_To_Logout = "Are you sure you want to logout?";
            public const string Connection_Lost_Do_Want_To_Re_connect = "Unable to connect Please check your internet connection and retry";
            public const string AuthonticationFailed = "Authentication failed please login again to continue";
            public const string You_Cannot_Initiate_Withdrawal_Until_KYC_Verified = "You cannot initiate a withdraw until your email,mobile and KYC approved.";
            public const string You_dont_have_amount_to_withdraw = "You don't have amount to withdraw";


            /// <summary>
            /// Button captions sit in the same struct as the messages; ContactUs is written without
            /// a space and shows that way.
            /// </summary>
            public const string Yes = "Yes";
            public const string No = "No";
            public const string Ok = "Ok";
            public const string Drop = "Drop";
            public const string DropMove = "Drop & Move";
            public const string Retry = "Retry";
            public const string Cancel = "Cancel";
            public const string ContactUs = "ContactUs";
            public const string Login = "Login";

        }

        public struct Result
        {
            public const string WrongShow = "Wrong Show";
            public const string Win = "Win";
            public const string Lost = "Lost";
            /// <summary>
            /// FirstDrop and MiddleDrop are written without spaces, so shown as they are they read
            /// as single words.
            /// </summary>
            public const string FirstDrop = "FirstDrop";
            public const string MiddleDrop = "MiddleDrop";
            public const string Dropped = "Dropped";
            public const string Left = "Left";
            /// <summary>
            /// The countdown labels carry no number and no trailing space, so a caller adds its own
            /// separator before any value appended.
            /// </summary>
            public const string NextMatchStartsIn = "Next match starting in";
            public const string NextRoundIn = "Next round will start in";
            public const string GameOverIn = "Game will over in";
        }

        public struct TableText
        {
            public const string WaitingForOpponent = "Waiting for opponent";
            public const string GameWillStartIn = "Game will start in";
            public const string ArrangeCards = "Arrange all cards in sequence";
            public const string OpponentNotFound = "Opponent not found";
            /// <summary>
            /// WonToss starts in lower case with no subject, so it reads as a sentence only with a
            /// name and a space placed before it.
            /// </summary>
            public const string WonToss = "has won toss and will play first";
        }

        public struct Validations
        {
            public const string All_Fields_Are_Require = "All fields are require";
            public const string Please_enter_valid_email = "Please enter valid email";
            public const string Please_enter_valid_mobile = "Please enter valid mobile no";
            public const string Password_must_be_atleast_8 = "Password must contains atleast 8 characters";
            public const string Password_does_not_matched = "Password does not matched";
            public const string Please_enter_OTP = "Please enter OTP";
            public const string Please_enter_valid_pan = "Please enter valid pan details";
            public const string Please_enter_valid_name = "Please enter valid name";
            public const string Please_enter_your_DOB = "Please enter your DOB";
            public const string Please_upload_pan_card_image = "Please upload pan card image";
            public const string Please_upload_document_image = "Please upload document image";
            public const string Please_select_Document_Type = "Please select document type";
            public const string Account_no_does_not_Matched = "Account no does not matched";
            public const string Please_Enter_Mobile_Email_and_Password = "Please enter mobile number,email and password";
            public const string Please_Enter_Mobile_and_Password = "Please enter mobile number and password";
            public const string Image_Size_Should_Be_Less_Than_1Mb = "Image size should be less than 1 mb";
            public const string From_Date_Should_Be_Less_Than_To_Date = "From date should be lesss than to date";
            /// <summary>
            /// Both withdrawal-limit prefixes end with the rupee sign and a space, so appending an
            /// amount completes them: Maximum_Withdrawal_is + 5000 yields "Maximum withdrawal
            /// amount is ₹ 5000".
            /// </summary>
            public const string Maximum_Withdrawal_is = "Maximum withdrawal amount is ₹ ";
            public const string Minimum_withdrawal_limit_is = "Minimum withdrawal limit is ₹ ";
            public const string Please_enter_amount_for_withdrawal = "Please enter amount for withdrawal";
            public const string Please_enter_room_code = "Please enter room code";
        }

        public struct Web
        {
            /// <summary>
            /// Plain sentences with no trailing space, unlike the prefixes in Validations, so they
            /// display as they are.
            /// </summary>
            public const string No_Internet = "Internet connection not found";
            public const string Initialization_Error = "Initialization error";
            public const string Default_Error = "Server response not found";
        }

    }
}
