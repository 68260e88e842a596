/*
 * Request body holding only the room id, under the field roulleteRoomId.
 */
using System;

namespace CasinoGames
{
    [Serializable]
    public class TakeBetData
    {
        public int roulleteRoomId;

        public TakeBetData(int m_roomId)
        {
            roulleteRoomId = m_roomId;
        }
    }
}
