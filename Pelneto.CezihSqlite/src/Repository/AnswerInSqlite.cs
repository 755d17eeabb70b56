/*
 * Flat record of one answer with no logic; every property is a string except the integer
 * answer_type, and the names keep their snake_case form.
 */
namespace CezihSqlite.Repository
{
    public class AnswerInSqlite
    {
        public string ik_msg_id { get; set; }
        public string ik_answer_id { get; set; }
        public string answer_xml { get; set; }
        public string answer_data { get; set; }
        public string ack_code { get; set; }
        public string type_code { get; set; }
        public string reason_code { get; set; }
        public string text_reason { get; set; }
        public string author { get; set; }
        public int answer_type { get; set; }
        public string answer_flags { get; set; }
        public string server_msg_id { get; set; }
        /// <summary>
        /// created and response_time are plain strings, so this type does no date parsing and
        /// checks no format.
        /// </summary>
        public string created { get; set; }
        public string response_time { get; set; }
        public string recipient { get; set; }
        public string sent2apli_cezih { get; set; }

        public AnswerInSqlite()
        {
        }
    }
}
