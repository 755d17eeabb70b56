/*
 * Flat shape of a message row, with snake_case names that mirror column names. Every field is a
 * string except message_type, which is an int, and timestamps such as created, server_created and
 * original_created are kept as text, like the other row classes here. The sent2ik and
 * sent2apli_cezih fields carry their values as strings as well.
 */
namespace CezihSqlite.Repository {
    public class MessageInSqlite {
        public string msg_xml { get; set; }
        public string overseer_type { get; set; }
        public string overseer_id { get; set; }
        public string recipient_id { get; set; }
        public string recipient_first_name { get; set; }
        public string recipient_last_name { get; set; }
        public string recipient_organisation_id { get; set; }
        public int message_type { get; set; }
        public string message_flags { get; set; }
        public string sent2ik { get; set; }
        public string ik_msg_id { get; set; }
        public string server_msg_id { get; set; }
        public string server_created { get; set; }
        public string original_created { get; set; }
        public string created { get; set; }
        public string medical_facility { get; set; }
        public string medical_team { get; set; }
        public string medical_activity { get; set; }
        public string recipients { get; set; }
        public string prescriber_code { get; set; }
        public string sent2apli_cezih { get; set; }
    }
}
