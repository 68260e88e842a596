/*
 * The player's stored account record, written whole as JSON to PlayerPrefs and filled from server
 * user data; other partial parts add Ludo and Rummy members.
 */
using System;
using System.Collections.Generic;

[Serializable]
public partial class PlayerGameDetails
{
    public string userName;
    public string password;
    public string userToken;
    public double totalWallet;
    public List<int> availableRoomIds = new List<int>();
    public bool isAccountBlock;
    public bool isBetLock;
    public bool isRememberMe;
    public int isPasswordChanged;

    public bool IsPasswordChanged()
    {
        // Only the value 2 counts as changed; 0, 1 or any other number does not.
        return isPasswordChanged == 2;
    }

    public bool ToggleRememberMe()
    {
        isRememberMe = !isRememberMe;
        // Flips the flag and returns the new value; it is stored only when Save runs.
        return isRememberMe;
    }

    public double GetTotalBalance()
    {
        return totalWallet;
    }
}
