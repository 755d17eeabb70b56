/*
 * Identifies an information recipient as a single practitioner (names, instance identifier, OID),
 * as a group instance, or as both, with get-only properties set by the three constructors. The
 * practitioner-only constructor sets GroupIdInstance to empty, and the group-only constructor
 * empties the four practitioner fields, so fields a constructor does not take are empty strings
 * rather than null.
 */
namespace CezihContracts.EntIk
{
	public class CezihInformationRecipient
	{
		public string FirstName { get; }
		public string GroupIdInstance { get; }
		public string InstanceIdentifier { get; }
		public string LastName { get; }
		public string PractitionerOID { get; }

		public CezihInformationRecipient(
			string firstName, string lastName, string instanceIdentifier, string practitionerOID)
		{
			FirstName = firstName;
			LastName = lastName;
			InstanceIdentifier = instanceIdentifier;
			PractitionerOID = practitionerOID;
			GroupIdInstance = string.Empty;
		}

		public CezihInformationRecipient(string groupIdInstance)
		{
			GroupIdInstance = groupIdInstance;
			FirstName = LastName = InstanceIdentifier = PractitionerOID = string.Empty;
		}

        public CezihInformationRecipient(string groupIdInstance, string firstName, string lastName, string instanceIdentifier, string practitionerOID)
        {
	        FirstName = firstName;
	        LastName = lastName;
	        InstanceIdentifier = instanceIdentifier;
	        PractitionerOID = practitionerOID;
	        GroupIdInstance = groupIdInstance;
        }
	}
}
