using com.ericsson.healthcare;

namespace CezihIk.IntegrationComponent
{
	public class EntIkGuardian : IGuardian
	{
		/// <summary>
		/// Arguments are first name, last name, then person identifier. All three stay settable
		/// afterwards.
		/// </summary>
		public EntIkGuardian(string name, string lastName, string personId)
		{
			this.Name = name;
			this.LastName = lastName;
			this.PersonIdentifier = personId;
		}
		/// <summary>
		///  Patients last name
		/// </summary>
		public string LastName { get; set; }

		/// <summary>
		///  Patients first name
		/// </summary>
		public string Name { get;  set; }

		/// <summary>
		///  Patient's personnel identification code
		///  Oib, LBO, VBO, MBO
		/// </summary>
		public string PersonIdentifier { get; set; }
	}
}
