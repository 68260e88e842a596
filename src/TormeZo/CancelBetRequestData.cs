/*
 * Carries the room and the ticket that a bet cancellation names, both set by the constructor.
 */
namespace TormeZo
{
    [System.Serializable]
    public class CancelBetRequestData
    {
        public int roomId;
        public string ticketId;

        public CancelBetRequestData(int m_roomId, string m_ticketId)
        {
            this.roomId = m_roomId;
            this.ticketId = m_ticketId;
        }
    }
}
