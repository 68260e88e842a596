public static class UIUtility
{
    /// <summary>
    /// Amount text: whole amounts without decimals, others with up to two, e.g. 1500 and 12.5.
    /// </summary>
    public static string MakeString(double amount)
    {
        return amount.ToString("0.##");
    }
}
