/*
 * Plain data holder for the library's IInformationRecipientData: five settable string properties,
 * all null after the parameterless constructor, with no validation or behavior.
 */
using com.ericsson.healthcare;

namespace CezihIk.IntegrationComponent
{
	public class EntIkInformationRecipientData : IInformationRecipientData
	{
		public string FirstName
		{
			get;
			set;
		}

		public string GroupIdInstance
		{
			get;
			set;
		}

		public string InstanceIdentifier
		{
			get;
			set;
		}

		public string LastName
		{
			get;
			set;
		}

		public string PractitionerOID
		{
			get;
			set;
		}

		public EntIkInformationRecipientData()
		{
		}
	}
}
