
/*
 * Builds the request header and converts lists of vaccine-related DTOs into the arrays that the
 * service-reference request types expect. Each list method allocates an array of the list's Count
 * and fills slot i from element i with a new object of copied fields, so length and order match
 * the input. Unlike CezdlihRequestHelper, these methods have no null guard: Count is read
 * directly, so the list must not be null, and an empty list yields an empty array. Nothing is
 * shared between calls.
 */
using CezdlihServiceReference;

using System;
using System.Collections.Generic;

namespace Pelneto.Cezdlih;

/// <summary>
/// RequestHelper
/// </summary>
public static class RequestHelper
{
	/// <summary>
	/// Kreiranje potrebnog headera potrebnog kod slanja zahtjeva na servis. 
	/// </summary>
	/// <param name="porukaID">Jedinstveni identifikator poruke</param>
	/// <param name="vrijemeSlanja">DateTime slanja poruke</param>
	public static ZaglavljeZahtjevType CreateZaglavljeZahtjevType(string porukaID, DateTime vrijemeSlanja)
	{
		// The header only pairs the two values; PorukaID and VrijemeSlanja are neither checked nor
		// generated here, so a unique id and the send time must come from the caller.
		return new ZaglavljeZahtjevType
		{
			PorukaID = porukaID,
			VrijemeSlanja = vrijemeSlanja
		};
	}
	/// <summary>
	/// PrimkaCjepiva
	/// </summary>
	/// <param name="primkeCjepiva"></param>
	/// <returns></returns>
	public static ArrayOfStavkeCjepivaTypeCjepivoCjepivo[] CreatePrimkaCjepiva(List<PrimkaCjepivoDTO> primkeCjepiva)
	{
		// With three DTOs the array has length 3 and slot i gets element i; a null list throws
		// NullReferenceException on Count before any slot is filled.
		ArrayOfStavkeCjepivaTypeCjepivoCjepivo[] podaciPrimkaCjepiva = new ArrayOfStavkeCjepivaTypeCjepivoCjepivo[primkeCjepiva.Count];

		for (int i = 0; i < primkeCjepiva.Count; i++)
		{
			var cjepivoDTO = primkeCjepiva[i];
			// KolicinaOriginalnihPakiranjaSpecified is copied from the DTO, so the package
			// quantity is marked present only where the caller set the flag; RokUporabe has no
			// flag here and is always assigned.
			podaciPrimkaCjepiva[i] = new ArrayOfStavkeCjepivaTypeCjepivoCjepivo
			{
				ATK10SifraCjepiva = cjepivoDTO.ATK10SifraCjepiva,
				Doza = cjepivoDTO.Doza,
				GenerickoImeCjepiva = cjepivoDTO.GenerickoImeCjepiva,
				JedinicaMjere = cjepivoDTO.JedinicaMjere,
				JedinstvenaSifraCjepiva = cjepivoDTO.JedinstvenaSifraCjepiva,
				KolicinaOriginalnihPakiranja = cjepivoDTO.KolicinaOriginalnihPakiranja,
				KolicinaOriginalnihPakiranjaSpecified = cjepivoDTO.KolicinaOriginalnihPakiranjaSpecified,
				NazivProizvodacaCjepiva = cjepivoDTO.NazivProizvodacaCjepiva,
				PrezentacijaCjepiva = cjepivoDTO.PrezentacijaCjepiva,
				RokUporabe = cjepivoDTO.RokUporabe,
				Serija = cjepivoDTO.Serija,
				SifraVrsteCjepiva = cjepivoDTO.SifraVrsteCjepiva,
				ZasticenoImeCjepiva = cjepivoDTO.ZasticenoImeCjepiva
			};
		}

		return podaciPrimkaCjepiva;
	}
	/// <summary>
	/// GrupaCjepivaType
	/// </summary>
	/// <param name="grupeCjepiva"></param>
	/// <returns></returns>
	public static ArrayOfSlanjePlanaImunizacijeZahtjevCjepivoCjepivo[] CreateGrupaCjepivaZaPlanImunizacije(List<GrupaCjepivaDTO> grupeCjepiva)
	{
		// Same index-for-index mapping as CreatePrimkaCjepiva, with a non-null list required.
		var podaciGrupaCjepiva = new ArrayOfSlanjePlanaImunizacijeZahtjevCjepivoCjepivo[grupeCjepiva.Count];

		for (int i = 0; i < grupeCjepiva.Count; i++)
		{
			var cjepivoDTO = grupeCjepiva[i];
			podaciGrupaCjepiva[i] = new ArrayOfSlanjePlanaImunizacijeZahtjevCjepivoCjepivo
			{
				SifraGrupeCjepiva = cjepivoDTO.SifraGrupeCjepiva,
				Kolicina = cjepivoDTO.Kolicina,
				PlaniraniBrojPacijenata = cjepivoDTO.PlaniraniBrojPacijenata,
				Napomena = cjepivoDTO.Napomena
			};
		}

		return podaciGrupaCjepiva;
	}
	/// <summary>
	/// GrupaCjepiva
	/// </summary>
	/// <param name="grupeCjepiva"></param>
	/// <returns></returns>
	public static ArrayOfSlanjeNarudzbenicaZahtjevCjepivoCjepivo[] CreateNarudzbenicaZahtjevCjepivo(List<GrupaCjepivaNarudzbeDTO> grupeCjepiva)
	{
		// A list of two DTOs gives a two-element array whose slot 1 holds the second DTO's three
		// values.
		var podaciCjepiva = new ArrayOfSlanjeNarudzbenicaZahtjevCjepivoCjepivo[grupeCjepiva.Count];

		for (int i = 0; i < grupeCjepiva.Count; i++)
		{
			var cjepivoDTO = grupeCjepiva[i];
			podaciCjepiva[i] = new ArrayOfSlanjeNarudzbenicaZahtjevCjepivoCjepivo
			{
				SifraVrsteCjepivo = cjepivoDTO.SifraVrsteCjepivo,
				TrazenaKolicina = cjepivoDTO.TrazenaKolicina,
				Napomena = cjepivoDTO.Napomena
			};
		}

		return podaciCjepiva;
	}
	/// <summary>
	/// SlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo
	/// </summary>
	/// <param name="izdanaCjepiva"></param>
	/// <returns></returns>
	public static ArrayOfSlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo[] CreatePopisIzdanihCjepivaZaOtpremnicu(List<IzdanoCjepivoZaOtpremnicuDTO> izdanaCjepiva)
	{
		var podaciIzdanihCjepiva = new ArrayOfSlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo[izdanaCjepiva.Count];

		for (int i = 0; i < izdanaCjepiva.Count; i++)
		{
			var cjepivoDTO = izdanaCjepiva[i];
			// Each item is built in a local first and then stored at index i; the Specified flag
			// passes through from the DTO as in CreatePrimkaCjepiva, and the other fields are
			// copied without checks.
			var izdanoCjepivo = new ArrayOfSlanjeOtpremniceZahtjevIzdanoCjepivoIzdanoCjepivo
			{
				JedinstvenaSifraCjepiva = cjepivoDTO.JedinstvenaSifraCjepiva,
				ZasticenoImeCjepiva = cjepivoDTO.ZasticenoImeCjepiva,
				GenerickoImeCjepiva = cjepivoDTO.GenerickoImeCjepiva,
				SifraVrsteCjepiva = cjepivoDTO.SifraVrsteCjepiva,
				NazivProizvodacaCjepiva = cjepivoDTO.NazivProizvodacaCjepiva,
				ATK10SifraCjepiva = cjepivoDTO.ATK10SifraCjepiva,
				JedinicaMjere = cjepivoDTO.JedinicaMjere,
				Serija = cjepivoDTO.Serija,
				RokUporabe = cjepivoDTO.RokUporabe,
				NarucenihDoza = cjepivoDTO.NarucenihDoza,
				IzdanaKolicina = cjepivoDTO.IzdanaKolicina,
				KolicinaOriginalnihPakiranja = cjepivoDTO.KolicinaOriginalnihPakiranja,
				KolicinaOriginalnihPakiranjaSpecified = cjepivoDTO.KolicinaOriginalnihPakiranjaSpecified,
				PrezentacijaCjepiva = cjepivoDTO.PrezentacijaCjepiva,
				IndikatorZamrzavanja = cjepivoDTO.IndikatorZamrzavanja,
				VVMStatus = cjepivoDTO.VVMStatus
			};
			podaciIzdanihCjepiva[i] = izdanoCjepivo;
		}

		return podaciIzdanihCjepiva;
	}
	/// <summary>
	/// SlanjeLagerSlanjeLagerRequestLager
	/// </summary>
	/// <param name="lager"></param>
	/// <returns></returns>
	public static SlanjeLagerSlanjeLagerRequestLager[] CreateLager(List<LagerDTO> lager)
	{
		// A null lager list throws on Count; an empty one returns an empty array; otherwise each
		// entry takes its DTO's five values at the same index.
		var podaciLagera = new SlanjeLagerSlanjeLagerRequestLager[lager.Count];

		for (int i = 0; i < lager.Count; i++)
		{
			var lagerDTO = lager[i];
			var stavkaLagera = new SlanjeLagerSlanjeLagerRequestLager
			{
				HalmedSifraCjepiva = lagerDTO.HalmedSifraCjepiva,
				KolicinaCjepiva = lagerDTO.KolicinaCjepiva,
				Serija = lagerDTO.Serija,
				SifraVrsteCjepiva = lagerDTO.SifraVrsteCjepiva,
				RokUporabe = lagerDTO.RokUporabe
			};
			podaciLagera[i] = stavkaLagera;
		}

		return podaciLagera;
	}
	/// <summary>
	/// VracenaCjepivaDTO
	/// </summary>
	/// <param name="vracenaCjepiva"></param>
	/// <returns></returns>
	public static ArrayOfStavkeCjepivaTypeCjepivo1VracenoOtpisanoCjepivo[] CreateVracenihOtpisanihCjepiva(List<VracenaCjepivaDTO> vracenaCjepiva)
	{
		// Same allocation and index mapping as the other list methods here;
		// KolicinaOriginalnihPakiranjaSpecified again comes from the DTO instead of being forced
		// to true, as RokUporabeSpecified is in CezdlihRequestHelper.
		var podaciVracenihOtpisanihCjepiva = new ArrayOfStavkeCjepivaTypeCjepivo1VracenoOtpisanoCjepivo[vracenaCjepiva.Count];
		for (int i = 0; i < vracenaCjepiva.Count; i++)
		{
			var cjepivoDTO = vracenaCjepiva[i];
			var respons = new ArrayOfStavkeCjepivaTypeCjepivo1VracenoOtpisanoCjepivo
			{
				JedinstvenaSifraCjepiva = cjepivoDTO.JedinstvenaSifraCjepiva,
				SifraVrsteCjepiva = cjepivoDTO.SifraVrsteCjepiva,
				ATK10SifraCjepiva = cjepivoDTO.ATK10SifraCjepiva,
				GenerickoImeCjepiva = cjepivoDTO.GenerickoImeCjepiva,
				ZasticenoImeCjepiva = cjepivoDTO.ZasticenoImeCjepiva,
				NazivProizvodacaCjepiva = cjepivoDTO.NazivProizvodacaCjepiva,
				PrezentacijaCjepiva = cjepivoDTO.PrezentacijaCjepiva,
				Doza = cjepivoDTO.Doza,
				Serija = cjepivoDTO.Serija,
				JedinicaMjere = cjepivoDTO.JedinicaMjere,
				KolicinaOriginalnihPakiranja = cjepivoDTO.KolicinaOriginalnihPakiranja,
				KolicinaOriginalnihPakiranjaSpecified = cjepivoDTO.KolicinaOriginalnihPakiranjaSpecified,
				RokUporabe = cjepivoDTO.RokUporabe
			};
			podaciVracenihOtpisanihCjepiva[i] = respons;
		}

		return podaciVracenihOtpisanihCjepiva;
	}
}
