using System;
using Pelneto.HzzoWs;

namespace CytaviaHzzoWs.HzzoWsForOthers;

/// <summary>
/// Interface defines how to query, authorise and cancel supplementary insurance card transactions
/// for some patient on the base of the insurer code and the patient <c>OIB</c>.
/// </summary>
public interface IHzzoWsClientForOthers
{
	/// <summary>
	/// Every method may return null, so check the result before reading ErrorCode or Result.
	/// </summary>
	IHzzoWsResult? DohvatiOthers(string osiguravateljSifra, string pacijentOib);
	IHzzoWsResult? AutorizacijaOthers(string osiguravateljSifra, string pacijentOib, string brojKartice,
		DateTime datTrosak, decimal transIznos, short transTip, string ustanovaSifra);
	/// <summary>
	/// Takes the same card, date, amount and type fields as AutorizacijaOthers, but an
	/// authorisation code in place of the institution code.
	/// </summary>
	IHzzoWsResult? StornoOthers(string osiguravateljSifra, string pacijentOib, string brojKartice,
		DateTime datTrosak, decimal transIznos, short transTip, string autKod);
	IHzzoWsResult? DohvatiOthersNaDan(string osiguravateljSifra, string pacijentOib, DateTime dan);
}
