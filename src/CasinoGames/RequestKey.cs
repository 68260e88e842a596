namespace CasinoGames
{
    public static class RequestKey
    {
        /// <summary>
        /// Key of image downloads, which go without the player token; outside the range of WebRequestKey.
        /// </summary>
        public const WebRequestKey IMAGE_RESPONSE = (WebRequestKey)(-1);
    }
}
