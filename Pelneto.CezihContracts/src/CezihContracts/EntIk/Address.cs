/*
 * Plain address record: the constructor copies its five strings into properties with private
 * setters, so the values are fixed after construction. Nothing is validated, so null or empty
 * parts pass through.
 */
namespace CezihContracts.EntIk
{
	public class Address : IAddress
	{
		public string City { get; private set; }
		public string Country { get; private set; }
		public string HouseNumber { get; private set; }
		public string PostalCode { get; private set; }
		public string StreetName { get; private set; }

		public Address(string city, string country, string houseNumber, string postalCode, string streetName)
		{
			City = city;
			Country = country;
			HouseNumber = houseNumber;
			PostalCode = postalCode;
			StreetName = streetName;
		}
	}
}
