/*
 * Serializable request bodies for the KYC status check, the KYC update, balance transfer and room
 * details. Every field is a string, so values such as balance and account numbers are sent as
 * text.
 */
using System;


namespace TeenPatti
{
    [Serializable]
    public class KYCStatusData
    {
        public string emailId;
        public string userId;
    }

    [Serializable]
    public class UpdateKYCData
    {
        public string userId;
        public string mobile;
        public string aadharUserName;
        public string panUserName;
        public string aadharNo;
        public string panNo;
        /// <summary>
        /// The image fields are strings, so each image must be encoded as text before it is
        /// assigned.
        /// </summary>
        public string aadharFrontImg;
        public string aadharBackImg;
        public string panImg;
        public string accno;
        public string accHolderName;
        public string ifsc;
        public string bankName;
        public string bankCity;

    }

    [Serializable]
    public class BalanceTransferData
    {
        public string userId;
        public string toUserId;
        public string balance;
        public string password;
    }

    [Serializable]
    public class RoomDetails
    {

        public string gameType;

    }
}
