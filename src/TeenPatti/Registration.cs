/*
 * Plain request bodies for registration, login, OTP checks, password and email changes, and player
 * progress. Each one is only a set of public string fields.
 */
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
namespace TeenPatti
{
    public class RegistrationData
    {
        public string userName, email, mobile, countryName, password, registrationType, deviceId, socialId, referalCode, deviceName, deviceOs, deviceRam, deviceModel, deviceProcessor, countryCode;
    }

    public class LoginData
    {
        public string password, email, loginType, countryCode, deviceId, firebaseToken;

        /// <summary>
        /// Reads the stored token when the object is constructed, so a token saved later is not
        /// picked up. If the key was never saved, the field is an empty string.
        /// </summary>
        public LoginData()
        {
            firebaseToken = PlayerPrefs.GetString("fireBaseToken");
        }
    }

    public class EmailIdData
    {
        public string mobile;
    }
    public class OTPVerification
    {
        public string mobile, otp;
    }

    public class Updates
    {
        public string type;
    }

    public class ChangePasswordData
    {
        public string userId, oldPassword, newPassword, confirmPassword;
    }

    public  class ChangeEmailData
    {
        public string old_emailId, updated_emailId, password;
    }
    public class SetPlayerProgressRequestData
    {
        public string userId, playerProgress;
    }
}
