/*
 * Ludo's members of the shared PlayerDataManager. The user-details fetch writes the server's data
 * object into the cached PlayerGameDetails. Match progress is stored as JSON in PlayerPrefs. The
 * fetch's callback always receives the cached details, updated or not, plus a message that is
 * empty on success.
 */
using System;
using Ludo;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using JsonUtility = Ludo.JsonUtility;

// Ludo's part of the player's data: the user details the Ludo server keeps (wallet, last unfinished table) and the
// match progress kept on this device.
public static partial class PlayerDataManager
{
    private static readonly string PROGRESS_PREFS_KEY = PrefsKey.MatchDetails.ToString();

    public static void FetchLudoUserDetails(Action<bool, PlayerGameDetails, string> callBack = null)
    {
        WebServicesUtility.Send_Post_Request("{}", WebRequestKey.GetUserDetails, (ResponseData responseData) =>
        {
            string message;
            if (!responseData.IsResponseFound(out message))
            {
                // Network or empty-body failure: the cached details go back untouched with the
                // error text.
                callBack?.Invoke(false, GetPlayerGameDetails(), message);
                return;
            }
            JsonData jsonData = JsonUtility.ParseIntoJsonObject(responseData.data);
            if (!JsonUtility.IsSuccess(jsonData))
            {
                // The server replied but did not report success; its message field is passed on.
                callBack?.Invoke(false, GetPlayerGameDetails(), jsonData["message"].ToString());
                return;
            }
            // PopulateObject overwrites only fields present in data, so locally kept ones such as
            // userToken stay. Replace makes lists such as availableRoomIds be rebuilt instead of
            // appended to. Nothing is written to PlayerPrefs here.
            JsonConvert.PopulateObject(jsonData["data"].ToJson(), GetPlayerGameDetails(), new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            callBack?.Invoke(true, GetPlayerGameDetails(), "");
        });
    }

    public static PlayerProgressData GetPlayerProgressData()
    {
        // With no stored progress a new PlayerProgressData is returned; edits reach storage only
        // through SetPlayerProgressData.
        return PlayerPrefs.HasKey(PROGRESS_PREFS_KEY) ? JsonUtility.ParseIntoObject<PlayerProgressData>(PlayerPrefs.GetString(PROGRESS_PREFS_KEY)) : new PlayerProgressData();
    }

    public static void SetPlayerProgressData(PlayerProgressData progressData)
    {
        // SetString alone; Unity writes PlayerPrefs to disk on PlayerPrefs.Save or when the
        // application quits.
        PlayerPrefs.SetString(PROGRESS_PREFS_KEY, JsonUtility.ParseIntoString(progressData));
    }
}

public partial class PlayerGameDetails
{
    public string lastRoomId;

    public bool IsLastRoomIdFound(out string roomId)
    {
        roomId = lastRoomId;
        // Null and empty both mean no unfinished table; roomId is set either way.
        return !string.IsNullOrEmpty(lastRoomId);
    }

    // The hub keeps no picture of its own: the default avatar.
    public Sprite GetProfilePicture()
    {
        return UtilityScript.LoadLocalSprite("");
    }
}
