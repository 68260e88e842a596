using System;

namespace TeenPatti
{
    // One Teen Patti room of the room list: boot (minLimit), chaal limit (maxLimit), pot limit and the
    // commission taken from the pot in percent.
    [Serializable]
    public class RoomDataTeenPatti
    {
        public int teenPattiRoomId;
        public double minLimit;
        public double maxLimit;
        public double potLimit;
        public double adminCommission;
        public int gameMode;
        public int noOfCards;
    }
}
