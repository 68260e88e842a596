/*
 * Rummy's members of PlayerDataManager. Two user requests go through Rummy's Send_Post_Request
 * extension with the body "{}", and Logout is also here. Both requests call back with a success
 * flag, a result and a message that is empty on success. The details fetch also writes into the
 * shared cached PlayerGameDetails and raises OnProfileDataUpdate_Event.
 */
using System;
using LitJson;
using Newtonsoft.Json;
using Rummy;
using JsonUtility = Rummy.JsonUtility;

// Rummy's members of the shared player details: the user record and the unfinished tables, fetched with Rummy's
// own web services (the login token comes from the hub's login).
public static partial class PlayerDataManager
{
    public static void FetchRummyUserDetails(Action<bool, PlayerGameDetails, string> callBack = null)
    {
        "{}".Send_Post_Request(WebRequestKey.GetUserDetails, (ResponseData responseData) =>
        {
            if (!responseData.IsResponseFound(out string errorMessage))
            {
                // The cached details go back unchanged with the error.
                callBack?.Invoke(false, GetPlayerGameDetails(), errorMessage);
                return;
            }
            JsonData jsonData = JsonUtility.ParseIntoJsonObject(responseData.data);
            if (!JsonUtility.IsSuccess(jsonData))
            {
                callBack?.Invoke(false, GetPlayerGameDetails(), JsonUtility.GetMessage(jsonData));
                return;
            }
            // Fields missing from the data object keep their stored values; Replace rebuilds lists
            // instead of appending to them. Nothing is saved here.
            JsonConvert.PopulateObject(JsonUtility.ExtractData(jsonData).ToJson(), GetPlayerGameDetails(), new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            // The event fires before the callback, so listeners see the new values first.
            OnProfileDataUpdate_Event?.Invoke();
            callBack?.Invoke(true, GetPlayerGameDetails(), "");
        });
    }

    public static void FetchRummyUserProgressData(Action<bool, UserGameDetails, string> callBack)
    {
        "{}".Send_Post_Request(WebRequestKey.GetPlayerProgressData, (ResponseData responseData) =>
        {
            if (!responseData.IsResponseFound(out string errorMessage))
            {
                // Failures pass null, so the callback must check the flag before using the
                // details.
                callBack?.Invoke(false, null, errorMessage);
                return;
            }
            JsonData jsonData = JsonUtility.ParseIntoJsonObject(responseData.data);
            if (!JsonUtility.IsSuccess(jsonData))
            {
                callBack?.Invoke(false, null, JsonUtility.GetMessage(jsonData));
                return;
            }
            // The data object is parsed as PlayerProgressData, and only its data member reaches
            // the callback.
            PlayerProgressData progressData = JsonUtility.ParseIntoObject<PlayerProgressData>(JsonUtility.ExtractData(jsonData).ToJson());
            callBack?.Invoke(true, progressData.data, "");
        });
    }

    public static void Logout()
    {
        IS_LOGED_IN = false;
        // An empty token is what IsLogedIn reads as logged out; Save keeps it that way across
        // restarts.
        GetPlayerGameDetails().userToken = "";
        Save();
    }
}

public partial class PlayerGameDetails
{
    public string userId;

    public bool IsLogedIn()
    {
        return !string.IsNullOrEmpty(userToken);
    }

    public bool IsAccountOrBetBlock()
    {
        // Either flag alone is enough.
        return isAccountBlock || isBetLock;
    }
}
