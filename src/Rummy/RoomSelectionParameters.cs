/*
 * Bundles a game type and mode with the rooms that match them. The constructor keeps rooms of the
 * given type and leaves out Online-visible rooms for private tables and Private-visible rooms for
 * every other mode. The parameterless constructor leaves roomData null.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Rummy
{
    //Params defination

    [System.Serializable]
    public class RoomSelectionParameters
    {
        public GameType gameType;
        public GameMode gameMode;
        public List<RoomData> roomData;

        public RoomSelectionParameters(GameType m_type, GameMode m_mode, List<RoomData> m_roomData)
        {
            gameType = m_type;
            gameMode = m_mode;

            if (m_mode == GameMode.PrivateTable)
                roomData = m_roomData.Where(x => x.type == m_type && x._gameVisible != RoomVisibleFor.Online).ToList();
            else
                roomData = m_roomData.Where(x => x.type == m_type && x._gameVisible != RoomVisibleFor.Private).ToList();
        }

        public RoomSelectionParameters()
        {

        }
    }
}
