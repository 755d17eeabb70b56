/*
 * Flat shape of a config table row, with snake_case names that mirror the column names and every
 * value held as a string.
 */
namespace CezihSqlite.Repository {
    public class ConfigInSqlite {
        public string user_id { get; set; }
        public string app_config { get; set; }
        public string app_config_hash { get; set; }
        public string entik_config { get; set; }
        public string entik_config_hash { get; set; }
        public string user { get; set; }
        public string user_hash { get; set; }
        public string medical_facility { get; set; }
        public string medical_facility_hash { get; set; }
        public string storno_config { get; set; }
        public string storno_config_hash { get; set; }
        /// <summary>
        /// GetConfigByUserId neither selects nor fills created, so it stays null on rows read
        /// there.
        /// </summary>
        public string created { get; set; }
    }
}
