/*
 * Holds one user's configuration as five text sections, each paired with a hash, plus the user id
 * that keys the row. ConfigRepository compares these hashes against the stored ones to decide
 * whether a write is needed.
 */
namespace CezihSqlite.Repository {
    public class ConfigEnvelope {
        public string UserId { get; private set; }
        public string AppConfig { get; private set; }
        public string AppConfigHash { get; private set; }
        public string EntIkConfig { get; private set; }
        public string EntIkConfigHash { get; private set; }
        public string User { get; private set; }
        public string UserHash { get; private set; }
        public string MedicalFacility { get; private set; }
        public string MedicalFacilityHash { get; private set; }
        public string StornoConfig { get; private set; }
        public string StornoConfigHash { get; private set; }
        /// <summary>
        /// The setters are private, so every value is fixed at construction. The parameters
        /// alternate between a section and its hash in the same order as the properties.
        /// </summary>
        public ConfigEnvelope(string userId, string appConfig, string appConfigHash, string entIkConfig, string entIkConfigHash, string user, string userHash, string medicalFacility, string medicalFacilityHash, string stornoConfig, string stornoConfigHash) {
            UserId = userId;
            AppConfig = appConfig;
            AppConfigHash = appConfigHash;
            EntIkConfig = entIkConfig;
            EntIkConfigHash = entIkConfigHash;
            User = user;
            UserHash = userHash;
            MedicalFacility = medicalFacility;
            MedicalFacilityHash = medicalFacilityHash;
            StornoConfig = stornoConfig;
            StornoConfigHash = stornoConfigHash;
        }
    }
}
