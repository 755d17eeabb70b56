/*
 * Reads answers and referrals from an SQLite file for test use. The answer query reads from a
 * table named by the constructor's djelatnost argument. That name is inserted as a quoted
 * identifier, because SQL parameters cannot name tables. The referral query reads g9_referral rows
 * for one answer id. Both methods log their SQL at debug level and open a connection per call.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;

using Pelneto.Log;

using CezihContracts.Entity;
using CezihContracts.Metadata;

using Polly.Registry;

namespace CezihSqlite.Repository
{
  // Repository za testiranje
  internal class TestRepository : RepositoryBase, ITestRepository
  {
    /// <summary>
    /// {0} is replaced once in the constructor with the quoted table name, and :id is bound on each
    /// call.
    /// </summary>
    private const string GetAnswerSqlTemplate = @"SELECT answer_xml,ik_msg_id,ik_answer_id,ack_code,type_code,reason_code,text_reason,author,answer_type
            FROM {0}
            WHERE id=:id;";
    private const string GetReferralsSql = @"SELECT id,ik_answer_id,medical_activity,overseer_id,overseer_type,request_id,msg_xml,
              hcp_first_name,hcp_last_name,hcp_medical_team_id,hcp_role_code,hcp_instance_identifier,hcp_telecommunication_address,
              hcp_city,hcp_postal_code,hcp_street_name,hcp_house_number,hcp_country,
              hco_organization_name,hco_instance_identifier,hco_instance_identifier_ext,hco_telecommunication_address,
              hco_city,hco_postal_code,hco_street_name,hco_house_number,hco_country
            FROM g9_referral
            WHERE ik_answer_id=:ik_answer_id;";
    private readonly string _getAnswerSql;

    public TestRepository(string djelatnost, ILogger logger, string fileName, string password = null, IReadOnlyPolicyRegistry<string> registry = null)
      : base(nameof(TestRepository), fileName, logger, password, registry)
    {
      // The query text is built once and reused by every ReadAnswer call. InvariantCulture keeps
      // the formatting independent of the current culture.
      _getAnswerSql = string.Format(CultureInfo.InvariantCulture, GetAnswerSqlTemplate, QuoteIdentifier(djelatnost));
    }
    /// <summary>
    /// Wraps the name in double quotes and doubles any quote inside it: lab becomes "lab", and a"b
    /// becomes "a""b". Null becomes an empty quoted name.
    /// </summary>
    private static string QuoteIdentifier(string name)
      => "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
    /// <summary>
    /// Returns the first matching row as an entity, or null when no row matches. The requested id
    /// is passed on as given, and the last three entity arguments are empty strings.
    /// </summary>
    public ICezihAnswerEntity ReadAnswer(string id)
    {
      Logger.LogDebug(_getAnswerSql);

      using (var connection = GetOpenConnection(ConnectionString))
      {
        using (var cmd = new SQLiteCommand(_getAnswerSql, connection))
        {
          cmd.AddStringParameter("id", id);
          using (SQLiteDataReader dataReader = cmd.ExecuteReader())
            if (dataReader.Read())
            {
              // answer_type is an INTEGER column, so the stored value is read as it is and
              // converted to a whole number.
              int intCezihAnswerType = System.Convert.ToInt32(dataReader.GetValue(8), CultureInfo.InvariantCulture);
              // Columns 0 to 7 are read as text in SELECT order: answer_xml, ik_msg_id,
              // ik_answer_id, ack_code, type_code, reason_code, text_reason and author.
              return new CezihAnswerEntity(
                dataReader.GetString(0), dataReader.GetString(1), dataReader.GetString(2), dataReader.GetString(3), dataReader.GetString(4),
                dataReader.GetString(5), dataReader.GetString(6), dataReader.GetString(7),
                MetadataAdapter.GetCezihAnswer(intCezihAnswerType), id, string.Empty, string.Empty, string.Empty);
            }
        }
      }
      return null;
    }
    /// <summary>
    /// This is an iterator method. The connection opens only when enumeration starts and closes
    /// when enumeration ends or the enumerator is disposed, which foreach does when the loop is
    /// left early.
    /// </summary>
    public IEnumerable<IReferralEntity> FindReferrals(string ikAnswerId)
    {
      Logger.LogDebug(GetReferralsSql);

      using (SQLiteConnection connection = GetOpenConnection(ConnectionString))
      {
        using (SQLiteCommand cmd = new(GetReferralsSql, connection))
        {
          cmd.AddStringParameter("ik_answer_id", ikAnswerId);
          using (SQLiteDataReader referralReader = cmd.ExecuteReader())
          {
            while (referralReader.Read())
            {
              // The 27 selected columns map by position, 0 to 26, onto the ReferralEntity
              // arguments, so the SELECT list and this call must change together.
              yield return new ReferralEntity(
                referralReader.GetString(0), referralReader.GetString(1), referralReader.GetString(2), referralReader.GetString(3), referralReader.GetString(4),
                referralReader.GetString(5), referralReader.GetString(6), referralReader.GetString(7), referralReader.GetString(8), referralReader.GetString(9),
                referralReader.GetString(10), referralReader.GetString(11), referralReader.GetString(12), referralReader.GetString(13),
                referralReader.GetString(14), referralReader.GetString(15), referralReader.GetString(16), referralReader.GetString(17), referralReader.GetString(18),
                referralReader.GetString(19), referralReader.GetString(20), referralReader.GetString(21), referralReader.GetString(22), referralReader.GetString(23),
                referralReader.GetString(24), referralReader.GetString(25), referralReader.GetString(26));
            }
          }
        }
      }
    }
  }
}
