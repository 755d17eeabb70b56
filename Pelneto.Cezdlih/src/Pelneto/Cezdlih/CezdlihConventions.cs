using System;

namespace Pelneto.Cezdlih;

/// <summary>
/// Konvencije za rad sa Cezdlih servisom. 
/// </summary>
public class CezdlihConventions
{
	/// <summary>
	/// URI u produkciji
	/// </summary>
	public Uri CezdlihWsUri { get; } = new("https://cezdlihws.zdravlje.hr:8443/");
	/// <summary>
	/// URI u testu
	/// </summary>
	public Uri TestCezdlihWsUri { get; } = new("https://cezdlihwstest.cuspis.com:10085/");
	
	/// <summary>
	/// URI evac produkcija
	/// </summary>
	public Uri EVacUri { get; } = new("https://evac.portal.zdravlje.hr/WebServices2/CEZDLIHWS.asmx");
	
	/// <summary>
	/// URI evac test
	/// </summary>
	public Uri TestEVacUri { get; } = new("https://evaccert.zdravlje.hr/WebServices2/CEZDLIHWS.asmx");
}
