/*
 * Holds the identifying fields of a review and gives it value equality. Two instances are equal
 * when MachineGuid, ReviewId and StationId match ordinally, whatever LastReviewFileName holds, and
 * the hash code uses the same three fields so it agrees with Equals.
 */
using System;

namespace Pelneto.Review
{
    public struct ReviewData : IEquatable<ReviewData>
    {
        public string MachineGuid { get; }
        public string ReviewId { get; }
        public string StationId { get; }
        public string LastReviewFileName { get; }

        public ReviewData(string lastReviewFileName, string machineGuid, string stationId, string reviewId)
        {
            LastReviewFileName = lastReviewFileName;
            MachineGuid = machineGuid;
            StationId = stationId;
            ReviewId = reviewId;
        }

        public override bool Equals(object obj)
        {
            if(obj is ReviewData revData)
                return this.Equals(revData);

            return false;
        }

        /// <summary>
        /// XORs the hashes of the three compared fields. Each must be non-null here, so hashing a
        /// default instance throws.
        /// </summary>
        public override int GetHashCode()
        {
            return this.MachineGuid.GetHashCode() ^
                   this.ReviewId.GetHashCode() ^
                   this.StationId.GetHashCode();
        }

        public static bool operator ==(ReviewData left, ReviewData right) => left.Equals(right);

        public static bool operator !=(ReviewData left, ReviewData right) => !(left == right);

        public bool Equals(ReviewData other)
        {
            return other.MachineGuid == this.MachineGuid &&
                   other.ReviewId == this.ReviewId &&
                   other.StationId == this.StationId;
        }
    }
}
