/*
 * Copies data from the program's DTO types into the service-reference request types, one static
 * factory per target type. The methods share no state, so they can be called in any order. Single
 * objects are mapped field by field. List inputs become arrays in the same order, and every list
 * method here returns an empty array for a null or empty list instead of throwing. A few fields
 * get fixed values or empty-string defaults instead of a straight copy.
 */
using System;
using System.Collections.Generic;


using CezdlihServiceReference;

namespace Pelneto.Cezdlih;

/// <summary>
/// CezdlihRequestHelper
/// </summary>
public static class CezdlihRequestHelper
{
	/// <summary>
	/// OsobniPodaciType
	/// </summary>
	/// <param name="osobniPodaciDTO"></param>
	/// <returns></returns>
	public static OsobniPodaciType CreateOsobniPodaciType(OsobniPodaciDTO osobniPodaciDTO)
	{
		// Enum.Parse with ignoreCase true, so a string that differs from an ItemChoiceType member
		// name only in letter case still matches, and a numeric string is taken as a value. A null
		// or unknown string throws here, before the object is built, since nothing catches it as
		// CezdlihOpConverter does.
		var itemElementName = (ItemChoiceType)Enum.Parse(typeof(ItemChoiceType), osobniPodaciDTO.ItemElementName, true);

		// Every other field is copied as it stands, nulls included; only ItemElementName is
		// converted, from text to the enum parsed above.
		return new OsobniPodaciType
		{
			Ime = osobniPodaciDTO.Ime,
			Prezime = osobniPodaciDTO.Prezime,
			Item = osobniPodaciDTO.Item,
			ItemElementName = itemElementName,
			Spol = osobniPodaciDTO.Spol,
			DatumRodjenja = osobniPodaciDTO.DatumRodjenja,
			MjestoRodjenja = osobniPodaciDTO.MjestoRodjenja,
			DrzavaRodjenja = osobniPodaciDTO.DrzavaRodjenja,
			AdresaPrebivalista = osobniPodaciDTO.AdresaPrebivalista,
			MjestoPrebivalista = osobniPodaciDTO.MjestoPrebivalista,
			Tezina = osobniPodaciDTO.Tezina,
			Visina = osobniPodaciDTO.Visina,
			VrticSkolaFakultet = osobniPodaciDTO.VrticSkolaFakultet,
			Alergije = osobniPodaciDTO.Alergije,
			NuspojaveLijekova = osobniPodaciDTO.NuspojaveLijekova,
		};
	}
	/// <summary>
	/// CijepljenjeType
	/// </summary>
	/// <param name="cijepljenjeDTO"></param>
	/// <returns></returns>
	public static CijepljenjeType CreateCijepljenjeType(CijepljenjeDTO cijepljenjeDTO)
	{
		// RokUporabeSpecified is set to true whatever the DTO holds, so RokUporabe is always
		// marked as present, while NuspojaveCijepljenjaSpecified is taken from the DTO and can be
		// false.
		return new CijepljenjeType
		{
			DatumCijepljenja = cijepljenjeDTO.DatumCijepljenja,
			DozaSlijedCijepljenja = cijepljenjeDTO.DozaSlijedCijepljenja,
			FaksimilCijepitelja = cijepljenjeDTO.FaksimilCijepitelja,
			HalmedSifraCjepiva = cijepljenjeDTO.HalmedSifraCjepiva,
			Napomena = cijepljenjeDTO.Napomena,
			NuspojaveCijepljenja = cijepljenjeDTO.NuspojaveCijepljenja,
			NuspojaveCijepljenjaSpecified = cijepljenjeDTO.NuspojaveCijepljenjaSpecified,
			PodaciOProizvodacu = cijepljenjeDTO.PodaciOProizvodacu,
			RokUporabe = cijepljenjeDTO.RokUporabe,
			RokUporabeSpecified = true,
			Serija = cijepljenjeDTO.Serija,
			SifraVrsteCjepivo = cijepljenjeDTO.SifraVrsteCjepivo,
			ZasticenoIme = cijepljenjeDTO.ZasticenoIme,
			DrzavaCijepljenja = cijepljenjeDTO.DrzavaCijepljenja,
		};
	}
	/// <summary>
	/// OboljenjaCijepljenjeType
	/// </summary>
	/// <param name="oboljenja"></param>
	/// <returns></returns>
	public static OboljenjaCijepljenjeType[] CreateOboljenja(List<OboljenjaCijepljenjeDTO> oboljenja)
	{
		// A null list is handled like an empty one and yields a zero-length array rather than an
		// exception.
		if (oboljenja == null || oboljenja.Count == 0)
			return [];

		var index = 0;
		// The array is sized to the list count and filled through a post-incremented index, so a
		// list of three DTOs lands at positions 0, 1 and 2 in list order.
		var podaciOboljenja = new OboljenjaCijepljenjeType[oboljenja.Count];
		foreach (var oboljenjaCijepljenjeDTO in oboljenja)
		{
			podaciOboljenja[index++] = new OboljenjaCijepljenjeType
			{
				MKBSifra = oboljenjaCijepljenjeDTO.MKBSifra,
				Lijekovi = oboljenjaCijepljenjeDTO.Lijekovi,
			};
		}

		return podaciOboljenja;
	}
	/// <summary>
	/// ArrayOfAlergijeTypeAlergijeAlergije
	/// </summary>
	/// <param name="alergije"></param>
	/// <returns></returns>
	public static ArrayOfAlergijeTypeAlergijeAlergije[] CreatePodaciAlergije(List<AlergijaDTO> alergije)
	{
		// Same null-or-empty guard as CreateOboljenja; an alergije list of two items gives a
		// two-element array in list order.
		if (alergije == null || alergije.Count == 0)
			return [];

		var index = 0;
		var podaciAlergija = new ArrayOfAlergijeTypeAlergijeAlergije[alergije.Count];
		foreach (var alergija in alergije)
		{
			podaciAlergija[index++] = new ArrayOfAlergijeTypeAlergijeAlergije
			{
				MKBSifra = alergija.MKBSifra,
				Napomena = alergija.Napomena
			};
		}

		return podaciAlergija;
	}
	/// <summary>
	/// ArrayOfNuspojaveLijekTypeLijekoviLijekovi
	/// </summary>
	/// <param name="lijekovi"></param>
	/// <returns></returns>
	public static ArrayOfNuspojaveLijekTypeLijekoviLijekovi[] CreatePodaciOLijeku(List<PodaciOLijekuDTO> lijekovi)
	{
		// Same guard and ordering; each result entry is a new object built from one DTO.
		if (lijekovi == null || lijekovi.Count == 0)
			return [];

		var index = 0;
		var podaciLijekova = new ArrayOfNuspojaveLijekTypeLijekoviLijekovi[lijekovi.Count];
		foreach (var lijek in lijekovi)
		{
			podaciLijekova[index++] = new ArrayOfNuspojaveLijekTypeLijekoviLijekovi
			{
				SifraLijeka = lijek.SifraLijeka,
				MKBSifra = lijek.MKBSifra,
				Napomena = lijek.Napomena
			};
		}

		return podaciLijekova;
	}
	/// <summary>
	/// PodaciOUstanoviType
	/// </summary>
	/// <param name="ustanovaDTO"></param>
	/// <returns></returns>
	public static PodaciOUstanoviType CreatePodaciOUstanovi(UstanovaDTO ustanovaDTO)
	{
		// Faksimil and SifraUstanove fall back to an empty string when null, so those two are
		// never null in the request, while address, e-mail and phone stay null if the DTO leaves
		// them null.
		return new PodaciOUstanoviType
		{
			AdresaUstanove = ustanovaDTO.AdresaUstanove,
			Faksimil = ustanovaDTO.Faksimil ?? string.Empty,
			SifraUstanove = ustanovaDTO.SifraUstanove ?? string.Empty,
			Kontaktemail = ustanovaDTO.Kontaktemail,
			KontaktTelefon = ustanovaDTO.KontaktTelefon,
		};
	}
	/// <summary>
	/// ArrayOfPreparatReakcijaTypePreparatReakcija
	/// </summary>
	/// <param name="preparatiReakcije"></param>
	/// <returns></returns>
	public static ArrayOfPreparatReakcijaTypePreparatReakcija[] CreatePreparatReakcija(List<PreparatReakcijaDTO> preparatiReakcije)
	{
		// Null or empty input gives an empty array; otherwise one new entry per DTO, in list
		// order.
		if (preparatiReakcije == null || preparatiReakcije.Count == 0)
			return [];

		var index = 0;
		var podaciPreparati = new ArrayOfPreparatReakcijaTypePreparatReakcija[preparatiReakcije.Count];
		foreach (var preparat in preparatiReakcije)
		{
			podaciPreparati[index++] = new ArrayOfPreparatReakcijaTypePreparatReakcija
			{
				Preparat = preparat.Preparat,
				Reakcija = preparat.Reakcija
			};
		}

		return podaciPreparati;
	}
	/// <summary>
	/// ReakcijeType
	/// </summary>
	/// <param name="reakcije"></param>
	/// <returns></returns>
	public static ReakcijeType[] CreateReakcijeType(List<ReakcijaDTO> reakcije)
	{
		if (reakcije == null || reakcije.Count == 0)
			return [];

		var index = 0;
		var podaciReakcija = new ReakcijeType[reakcije.Count];
		foreach (var reakcija in reakcije)
		{
			// MKBSifra and OpisReakcije become empty strings when null: a reaction with neither
			// set is sent with both as "", while the other three fields are copied unchanged.
			podaciReakcija[index++] = new ReakcijeType()
			{
				DatumReakcije = reakcija.DatumReakcije,
				IshodBolesti = reakcija.IshodBolesti,
				MKBSifra = reakcija.MKBSifra ?? string.Empty,
				OpisReakcije = reakcija.OpisReakcije ?? string.Empty,
				PrethodneReakcije = reakcija.PrethodneReakcije
			};
		}

		return podaciReakcija;
	}
	/// <summary>
	/// PreparatType
	/// </summary>
	/// <param name="preparatDTO"></param>
	/// <returns></returns>
	public static PreparatType CreatePreparat(PreparatDTO preparatDTO)
	{
		// DatumPrimjeneSpecified and RokUporabeSpecified are both forced to true, so both dates
		// are always marked as set, even if the DTO left them at their default values.
		return new PreparatType
		{
			DatumPrimjene = preparatDTO.DatumPrimjene,
			DatumPrimjeneSpecified = true,
			DozaSlijedCijepljenja = preparatDTO.DozaSlijedCijepljenja,
			NacinPrimjene = preparatDTO.NacinPrimjene,
			HalmedSifraCjepiva = preparatDTO.HalmedSifraCjepiva,
			Kolicina = preparatDTO.Kolicina,
			PodaciOProizvodacu = preparatDTO.PodaciOProizvodacu,
			RokUporabe = preparatDTO.RokUporabe,
			RokUporabeSpecified = true,
			Serija = preparatDTO.Serija,
			SifraVrsteCjepivo = preparatDTO.SifraVrsteCjepivo,
			ZasticenoIme = preparatDTO.ZasticenoIme,
		};
	}
}
