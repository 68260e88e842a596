/*
 * Carries the id of the ticket being claimed, set by the constructor.
 */
namespace TormeZo
{
    [System.Serializable]
    public class ClaimTicketParameter
    {
        public string ticketId;

        public ClaimTicketParameter(string m_ticketId)
        {
            this.ticketId = m_ticketId;
        }
    }
}
