/*
 * Carries a support request's title, contact number, reason and description as strings, all set by
 * the single constructor.
 */
namespace TormeZo
{
    [System.Serializable]
    public class SupportRequestData
    {
        public string title;
        public string contactNo;
        public string reason;
        public string desc;

        public SupportRequestData(string m_title, string m_contactNo, string m_reason, string m_desc)
        {
            this.title = m_title;
            this.contactNo = m_contactNo;
            this.reason = m_reason;
            this.desc = m_desc;
        }
    }
}
