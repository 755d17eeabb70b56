using System;

namespace Pelneto.Cezdlih;

/// <summary>
/// Konvertor operacija u enum.
/// </summary>
public static class CezdlihOpConverter
{
	/// <summary>
	/// Metoda mapira vrijednost iz stringa u CezdlihRequest
	/// </summary>
	/// <param name="r"></param>
	/// <returns></returns>
	public static CezdlihRequest FromString(string r)
	{
		// Any name that is not a member of CezdlihRequest, or a number out of range, maps to None
		// instead of throwing; matching ignores case.
		try
		{
			var mapped = Enum.Parse(typeof(CezdlihRequest), r, true);
			return (CezdlihRequest)mapped;
		}
		catch (ArgumentException)
		{
			return CezdlihRequest.None;
		}
		catch (OverflowException)
		{
			return CezdlihRequest.None;
		}
	}
}
