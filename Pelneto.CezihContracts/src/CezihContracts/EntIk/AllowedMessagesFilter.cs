/*
 * Decides which CezihMessage kinds a user role may send: the constructor picks a fixed list for
 * the given UserRole, IsMessageAllowed tests membership in it, and AllowedMessagesTypes exposes
 * the same list read-only. Nothing in the class changes the list after the constructor returns, so
 * both queries agree for the object's whole life. A role with no case in the switch keeps the
 * empty list created first, so it allows no message at all.
 */
using CezihContracts.Metadata;
using System.Collections.Generic;

namespace CezihContracts.EntIk
{
	public class AllowedMessagesFilter : IAllowedMessages
	{
		/// <summary>
		/// Whitelist for ForUserRole. The switch in the constructor replaces it once; no entries
		/// are added or removed afterwards.
		/// </summary>
		private readonly List<CezihMessage> _allowedMessages;

		public UserRole ForUserRole { get; private set; }

		/// <summary>
		/// Linear search using default enum equality. For example, a filter built for
		/// UserRole.Sestra returns true only for UzorciZaUputnicaULabPZZ and returns false for
		/// Storno.
		/// </summary>
		public bool IsMessageAllowed(CezihMessage message)
		{
			return _allowedMessages.Contains(message);
		}

		/// <summary>
		/// AsReadOnly wraps the live list rather than copying it, so callers can enumerate the
		/// whitelist but cannot modify it.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<CezihMessage> AllowedMessagesTypes()
		{
			return _allowedMessages.AsReadOnly();
		}

		public AllowedMessagesFilter(UserRole forRole)
		{
			ForUserRole = forRole;
			// Fallback for any role that no case below matches: the empty list makes
			// IsMessageAllowed return false for every message instead of throwing.
			_allowedMessages = new List<CezihMessage>();
			switch (ForUserRole)
			{
				// Doktor gets 21 messages. The Ginekolog, Pedijatar, SkolskaSpecialist and HitnaDr
				// lists below are variations of this one, so compare them when editing any of
				// them.
				case UserRole.Doktor:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.Storno,
						CezihMessage.PrijavaOzljedeBolesti,
						CezihMessage.PrijavaZarazneBolesti,
						CezihMessage.UputnicaLijecnickomPovjerenstvu,
						CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci,
						CezihMessage.SkraceniPompidouObrazac,
						CezihMessage.PrijavaMaligneNeoplazme,
						CezihMessage.PrijavaNepozeljnihPojavaPriImunizaciji,
						CezihMessage.Racun,
						CezihMessage.ReceptHRV,
						CezihMessage.UputnicaULabPZZ2,
						CezihMessage.UzorciZaUputnicaULabPZZ,
						CezihMessage.IzvjesceOBolovanju,
						CezihMessage.IzvjesceOPosjetuLijecnikuOpceMedicine,
						CezihMessage.ZahtjevZaPreuzimanjemReceptHRV,
						CezihMessage.OdgovorNaReceptHRV,
						CezihMessage.SKZZIBOLUputnica_NMW,
						CezihMessage.KomunikacijskaPoruka,
						CezihMessage.EPomagalaZahtjev,
						CezihMessage.EFizikalnaTerapijaUKuciZahtjev,
						CezihMessage.ENjegaUKuciZahtjev
					};
					break;
				}
				// Single entry; Storno is not included, so IsMessageAllowed(Storno) is false for
				// this role.
				case UserRole.Sestra:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.UzorciZaUputnicaULabPZZ,
					};
					break;
				}
				// Sixteen entries. Compared with Doktor, this list adds
				// IzvjesceOPosjetuStomatologu, EPomagalaIsporuka, EPomagalaDohvat and
				// EPomagalaRezervacija. It lacks PrijavaZarazneBolesti, IzvjesceOBolovanju and
				// EFizikalnaTerapijaUKuciZahtjev, among others.
				case UserRole.Stomatolog:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.Storno,
						CezihMessage.PrijavaOzljedeBolesti,
						CezihMessage.UputnicaLijecnickomPovjerenstvu,
						CezihMessage.PrijavaMaligneNeoplazme,
						CezihMessage.Racun,
						CezihMessage.ReceptHRV,
						CezihMessage.IzvjesceOPosjetuStomatologu,
						CezihMessage.ZahtjevZaPreuzimanjemReceptHRV,
						CezihMessage.OdgovorNaReceptHRV,
						CezihMessage.SKZZIBOLUputnica_NMW,
						CezihMessage.KomunikacijskaPoruka,
						CezihMessage.EPomagalaZahtjev,
						CezihMessage.EPomagalaIsporuka,
						CezihMessage.EPomagalaDohvat,
						CezihMessage.EPomagalaRezervacija,
						CezihMessage.ENjegaUKuciZahtjev
					};
					break;
				}
				// Same 21 entries as Doktor, except that IzvjesceOPosjetuLijecnikuGinekologu takes
				// the place of IzvjesceOPosjetuLijecnikuOpceMedicine.
				case UserRole.Ginekolog:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.Storno,
						CezihMessage.PrijavaOzljedeBolesti,
						CezihMessage.PrijavaZarazneBolesti,
						CezihMessage.UputnicaLijecnickomPovjerenstvu,
						CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci,
						CezihMessage.SkraceniPompidouObrazac,
						CezihMessage.PrijavaMaligneNeoplazme,
						CezihMessage.PrijavaNepozeljnihPojavaPriImunizaciji,
						CezihMessage.Racun,
						CezihMessage.ReceptHRV,
						CezihMessage.UputnicaULabPZZ2,
						CezihMessage.UzorciZaUputnicaULabPZZ,
						CezihMessage.IzvjesceOBolovanju,
						CezihMessage.IzvjesceOPosjetuLijecnikuGinekologu,
						CezihMessage.ZahtjevZaPreuzimanjemReceptHRV,
						CezihMessage.OdgovorNaReceptHRV,
						CezihMessage.SKZZIBOLUputnica_NMW,
						CezihMessage.KomunikacijskaPoruka,
						CezihMessage.EPomagalaZahtjev,
						CezihMessage.EFizikalnaTerapijaUKuciZahtjev,
						CezihMessage.ENjegaUKuciZahtjev
					};
					break;
				}
				// Twenty entries: the Doktor list without IzvjesceOBolovanju, and with
				// IzvjesceOPosjetuLijecnikuPedijatru in place of
				// IzvjesceOPosjetuLijecnikuOpceMedicine.
				case UserRole.Pedijatar:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.Storno,
						CezihMessage.PrijavaOzljedeBolesti,
						CezihMessage.PrijavaZarazneBolesti,
						CezihMessage.UputnicaLijecnickomPovjerenstvu,
						CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci,
						CezihMessage.SkraceniPompidouObrazac,
						CezihMessage.PrijavaMaligneNeoplazme,
						CezihMessage.PrijavaNepozeljnihPojavaPriImunizaciji,
						CezihMessage.Racun,
						CezihMessage.ReceptHRV,
						CezihMessage.UputnicaULabPZZ2,
						CezihMessage.UzorciZaUputnicaULabPZZ,
						CezihMessage.IzvjesceOPosjetuLijecnikuPedijatru,
						CezihMessage.ZahtjevZaPreuzimanjemReceptHRV,
						CezihMessage.OdgovorNaReceptHRV,
						CezihMessage.SKZZIBOLUputnica_NMW,
						CezihMessage.KomunikacijskaPoruka,
						CezihMessage.EPomagalaZahtjev,
						CezihMessage.EFizikalnaTerapijaUKuciZahtjev,
						CezihMessage.ENjegaUKuciZahtjev
					};
					break;
				}
				// Six entries; only Storno and KomunikacijskaPoruka are also in the Doktor list.
				case UserRole.SkzzSpecialist:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.Storno,
						CezihMessage.ZahtjevZaPreuzimanjeSKZZIBOLUputnica2,
						CezihMessage.ZahtjevZaSKZZIBOLUputnica2,
						CezihMessage.OdgovorNaSKZZIBOLUputnica2,
						CezihMessage.OdgovorNaUputnicaULabPZZ2,
						CezihMessage.KomunikacijskaPoruka,
                    };
					break;
				}
				// The Pedijatar list minus EFizikalnaTerapijaUKuciZahtjev and ENjegaUKuciZahtjev,
				// plus EPomagalaDohvat, EPomagalaIsporuka and EPomagalaRezervacija: 21 entries in
				// all.
				case UserRole.SkolskaSpecialist:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.Storno,
						CezihMessage.PrijavaOzljedeBolesti,
						CezihMessage.PrijavaZarazneBolesti,
						CezihMessage.UputnicaLijecnickomPovjerenstvu,
						CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci,
						CezihMessage.SkraceniPompidouObrazac,
						CezihMessage.PrijavaMaligneNeoplazme,
						CezihMessage.PrijavaNepozeljnihPojavaPriImunizaciji,
						CezihMessage.Racun,
						CezihMessage.ReceptHRV,
						CezihMessage.UputnicaULabPZZ2,
						CezihMessage.UzorciZaUputnicaULabPZZ,
						CezihMessage.IzvjesceOPosjetuLijecnikuPedijatru,
						CezihMessage.ZahtjevZaPreuzimanjemReceptHRV,
						CezihMessage.OdgovorNaReceptHRV,
						CezihMessage.SKZZIBOLUputnica_NMW,
						CezihMessage.KomunikacijskaPoruka,
						CezihMessage.EPomagalaZahtjev,
						CezihMessage.EPomagalaDohvat,
						CezihMessage.EPomagalaIsporuka,
						CezihMessage.EPomagalaRezervacija,
					};
					break;
				}
				// Two entries, both also in the SkzzSpecialist list; Storno is absent, so
				// IsMessageAllowed(Storno) is false here.
				case UserRole.SkzzTehnicarSestra:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.ZahtjevZaPreuzimanjeSKZZIBOLUputnica2,
                        CezihMessage.ZahtjevZaSKZZIBOLUputnica2,
					};
					break;
				}

                    // The largest list at 24 entries: every Doktor message plus EPomagalaIsporuka,
                    // EPomagalaDohvat and EPomagalaRezervacija. Membership is all that matters, so
                    // the differing order has no effect.
                    case UserRole.HitnaDr:
					{
						_allowedMessages = new List<CezihMessage>()
						{
										CezihMessage.Storno,
									CezihMessage.PrijavaOzljedeBolesti,
									CezihMessage.PrijavaZarazneBolesti,
									CezihMessage.UputnicaLijecnickomPovjerenstvu,
									CezihMessage.PrijedlogZaProvodjenjeNjegeUKuci,
									CezihMessage.SkraceniPompidouObrazac,
									CezihMessage.PrijavaMaligneNeoplazme,
									CezihMessage.PrijavaNepozeljnihPojavaPriImunizaciji,
									CezihMessage.Racun,
									CezihMessage.ReceptHRV,
									CezihMessage.UputnicaULabPZZ2,
									CezihMessage.UzorciZaUputnicaULabPZZ,
									CezihMessage.IzvjesceOBolovanju,
									CezihMessage.IzvjesceOPosjetuLijecnikuOpceMedicine,
									CezihMessage.ZahtjevZaPreuzimanjemReceptHRV,
									CezihMessage.OdgovorNaReceptHRV,
									CezihMessage.SKZZIBOLUputnica_NMW,
									CezihMessage.KomunikacijskaPoruka,
									CezihMessage.EPomagalaZahtjev,
									CezihMessage.EPomagalaIsporuka,
									CezihMessage.EPomagalaDohvat,
									CezihMessage.EPomagalaRezervacija,
									CezihMessage.EFizikalnaTerapijaUKuciZahtjev,
									CezihMessage.ENjegaUKuciZahtjev
										};
						break;
					}
                    
                    // Three EPomagala messages plus Storno. EPomagalaPropisivacIsporucitelj below
                    // is the same set with EPomagalaZahtjev added.
                    case UserRole.EPomagalaIsporucitelj:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.EPomagalaIsporuka,
						CezihMessage.EPomagalaRezervacija,
						CezihMessage.EPomagalaDohvat,
						CezihMessage.Storno
					};
					break;
				}
				case UserRole.EPomagalaPropisivacIsporucitelj:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.EPomagalaZahtjev,
						CezihMessage.EPomagalaIsporuka,
						CezihMessage.EPomagalaRezervacija,
						CezihMessage.EPomagalaDohvat,
						CezihMessage.Storno
					};
					break;
				}
				// ENjegaUKuciDohvat, ENjegaUKuciRezervacija, ENjegaUKuciIzvrsenje and Storno;
				// ENjegaUKuciZahtjev is not in this list.
				case UserRole.KucniNjegovatelj:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.ENjegaUKuciDohvat,
						CezihMessage.ENjegaUKuciRezervacija,
						CezihMessage.ENjegaUKuciIzvrsenje,
						CezihMessage.Storno
					};
					break;
				}
				// Combines ZahtjevZaSKZZIBOLUputnica2 with EFizikalnaTerapijaUKuciDohvat,
				// EFizikalnaTerapijaUKuciIzvrsenje and Storno; EFizikalnaTerapijaUKuciZahtjev is
				// not included.
				case UserRole.KucniTerapeut:
				{
					_allowedMessages = new List<CezihMessage>()
					{
						CezihMessage.ZahtjevZaSKZZIBOLUputnica2,
						CezihMessage.EFizikalnaTerapijaUKuciDohvat,
						CezihMessage.EFizikalnaTerapijaUKuciIzvrsenje,
						CezihMessage.Storno
					};
					break;
				}
			}
		}
	}
}
