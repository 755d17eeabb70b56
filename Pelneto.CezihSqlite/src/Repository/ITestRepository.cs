/*
 * Reads one answer by id, and reads the referrals linked to an answer id.
 */
using System.Collections.Generic;

using CezihContracts.Entity;

namespace CezihSqlite.Repository
{
  // Repository za testiranje
  internal interface ITestRepository
  {
    ICezihAnswerEntity ReadAnswer(string id);
    IEnumerable<IReferralEntity> FindReferrals(string ikAnswerId);
  }
}
