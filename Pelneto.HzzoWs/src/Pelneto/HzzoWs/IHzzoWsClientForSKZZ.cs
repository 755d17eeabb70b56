using Pelneto.HzzoWs;

namespace Pelneto.HzzoWs;

/// <summary>
/// Interface defines how to get insurance information for some patient on the base of some insurance
/// criteria. In particular case, this <c>HZZO.WS</c> client the insurance criterion is Mandatory
/// Health Insurance card (<c>HCIC/MHIC</c>) number (this service works as a kind of authenticator for
/// health care institutions).
/// </summary>
public interface IHzzoWsClientForSKZZ
{
	/// <summary>
	/// Gets insurance information about the patient eligible for appropriate health care based on his insurance number
	/// <c>MBO/HCIC</c>.
	/// </summary>
	/// <param name="mbo"> The appropriate questioned Mandatory Health Insurance card (<c>HCIC/MHIC</c>) number.</param>
	/// <returns>A <see cref="IHzzoWsResult"/>object containing information about the patient insurance.</returns>
	IHzzoWsResult? GetInfoByMbo(string mbo);

	/// <summary>
	/// Gets information about the insured person entitled to a certain health care based on the
	/// insurer's address (<c>FLID</c>) and the insured person community insurance card number
	/// (<c>IDOSIG</c>).
	/// </summary>
	/// <param name="flid"> The appropriate questioned insurer fiscal address (<c>FLID</c>).</param>
	/// <param name="id"> The appropriate questioned community insurance card number (<c>FLID/IDCARDID</c>).</param>
	/// <returns>A <see cref="IHzzoWsResult"/>object containing information about the patient insurance.</returns>
	IHzzoWsResult? GetInfoByFlidId(string flid, string id);
}
