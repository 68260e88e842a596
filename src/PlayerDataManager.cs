/*
 * Holds the one cached PlayerGameDetails, loaded lazily from PlayerPrefs JSON on the first
 * GetPlayerGameDetails and written back only by Save. SetPlayerData swaps the cached object
 * without saving. FetchUserBalance refreshes the details from the server and raises
 * OnProfileDataUpdate_Event on success. The other partial parts of this class share the same
 * cache, key and event.
 */
using System;
using CasinoGames;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using JsonUtility = CasinoGames.JsonUtility;

public static partial class PlayerDataManager
{
    /// <summary>
    /// Set by OnLoginSuccess and cleared by the Rummy part's Logout.
    /// </summary>
    public static bool IS_LOGED_IN;
    public static event Action OnProfileDataUpdate_Event;

    private static PlayerGameDetails _playerGameDetails;
    private static readonly string PREFS_KEY = GameConstants.PrefsKey.PlayerPersonalDetails.ToString();

    public static PlayerGameDetails GetPlayerGameDetails()
    {
        if (_playerGameDetails == null)
        {
            // With no stored key, a new empty PlayerGameDetails is cached.
            _playerGameDetails = PlayerPrefs.HasKey(PREFS_KEY) ? JsonUtility.ParseIntoObject<PlayerGameDetails>(PlayerPrefs.GetString(PREFS_KEY)) : new PlayerGameDetails();
        }
        return _playerGameDetails;
    }

    public static void SetPlayerData(PlayerGameDetails m_playerGameDetails)
    {
        // References callers already hold keep the old object; passing null makes the next
        // GetPlayerGameDetails reload from PlayerPrefs.
        _playerGameDetails = m_playerGameDetails;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(PREFS_KEY, JsonUtility.ParseIntoString(GetPlayerGameDetails()));
        // Flushes to disk now rather than at quit.
        PlayerPrefs.Save();
    }

    public static void OnLoginSuccess()
    {
        IS_LOGED_IN = true;
    }

    /// <summary>
    /// Refreshes the stored details (wallet, blocks, rooms) from the server's user record; fields the reply
    /// leaves out, such as the token, are kept.
    /// </summary>
    public static void FetchUserBalance(Action<double, bool> callBack = null)
    {
        WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetUserDetails, "{}", (ResponseData responseData) =>
        {
            bool isSuccess = false;
            if (responseData.IsResponseFound(out string error))
            {
                JsonData jsonData = JsonMapper.ToObject(responseData.response);
                isSuccess = JsonUtility.IsSuccess(jsonData);
                if (isSuccess)
                {
                    JsonConvert.PopulateObject(JsonUtility.ExtractData(jsonData).ToJson(), GetPlayerGameDetails(), new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                    OnProfileDataUpdate_Event?.Invoke();
                }
            }
            // Runs on failure too, with the cached wallet and false.
            callBack?.Invoke(GetPlayerGameDetails().totalWallet, isSuccess);
        }));
    }
}
