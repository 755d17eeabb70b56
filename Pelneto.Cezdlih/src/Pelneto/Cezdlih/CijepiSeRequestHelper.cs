
/*
 * Builds a PrijavaZainteresiranihType from a CijepiSeZainteresiranDTO by copying each field one to
 * one, with no checks or defaults.
 */
using CezdlihServiceReference;

namespace Pelneto.Cezdlih;

/// <summary>
/// Helper za CijepiSeZainteresiranDTO
/// </summary>
public static class CijepiSeRequestHelper
{
	/// <summary>
	/// PrijavaZainteresiranihType
	/// </summary>
	/// <param name="cijepiSeZainteresiranDTO"></param>
	/// <returns></returns>
	public static PrijavaZainteresiranihType CreatePrijavaZainteresiranih(CijepiSeZainteresiranDTO cijepiSeZainteresiranDTO)
	{
		// The two Specified flags come from the DTO rather than being set here, so BrojPrijave and
		// DatumPrijave are marked present only when the caller sets those flags; a null DTO throws
		// NullReferenceException on the first field read.
		return new PrijavaZainteresiranihType
		{
			DatumRodjenja = cijepiSeZainteresiranDTO.DatumRodjenja,
			Mbo = cijepiSeZainteresiranDTO.Mbo,
			Oib = cijepiSeZainteresiranDTO.Oib,
			Email = cijepiSeZainteresiranDTO.Email,
			MobTel = cijepiSeZainteresiranDTO.MobTel,
			FiksniTel = cijepiSeZainteresiranDTO.FiksniTel,
			KanalKomunikacije = cijepiSeZainteresiranDTO.KanalKomunikacije,
			KronicniBolesnik = cijepiSeZainteresiranDTO.KronicniBolesnik,
			Aktivan = cijepiSeZainteresiranDTO.Aktivan,
			BrojPrijave = cijepiSeZainteresiranDTO.BrojPrijave,
			BrojPrijaveSpecified = cijepiSeZainteresiranDTO.BrojPrijaveSpecified,
			SifraOpcine = cijepiSeZainteresiranDTO.SifraOpcine,
			DatumPrijave = cijepiSeZainteresiranDTO.DatumPrijave,
			DatumPrijaveSpecified = cijepiSeZainteresiranDTO.DatumPrijaveSpecified,
			DozaSlijedCijepljenja = cijepiSeZainteresiranDTO.DozaSlijedCijepljenja
		};
	}
}
