/*
 * Carries a result-history query's type, date and room id, all as strings and all set by the
 * constructor.
 */
namespace TormeZo
{
    [System.Serializable]
    public class ResultHistoryData_Req
    {
        public string type;
        public string date;
        public string roomId;

        public ResultHistoryData_Req(string m_type, string m_date, string m_roomId)
        {
            this.type = m_type;
            this.date = m_date;
            this.roomId = m_roomId;
        }
    }
}
