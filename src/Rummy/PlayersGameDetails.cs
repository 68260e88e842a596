/*
 * Serializable container pairing a PlayerData with a list of CardData.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Rummy
{
    
    [System.Serializable]

    public class PlayersGameDetails
    {
        public PlayerData playerData;
        public List<CardData> cardData;
    
    }
}
