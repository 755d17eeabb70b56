/*
 * Flattens structured answer data (authors, error lists, recipients and identifiers) into single
 * delimited strings for AnswerTransferData records and log text. Every delimiter comes from the
 * injected conventions object, so changing a convention changes the string layout that consumers
 * of published answers must parse. Apart from that object, the methods keep no state.
 */
using Pelneto.Extensions;
using CezihContracts.EntIk;
using com.ericsson.healthcare;
using System.Collections.Generic;
using System.Linq;

namespace CezihIk.Answers
{
	public class EntIkAnswerAdapter : IEntIkAnswerAdapter
	{
		private readonly IEntIkConventions _entIkConventions;

		public EntIkAnswerAdapter(IEntIkConventions entIkConventions)
		{
			_entIkConventions = entIkConventions;
		}

		/// <summary>
		/// A null author yields an empty string; when the organization name is present, it is
		/// returned as is.
		/// </summary>
		public string FormatAuthorAttribute(IHCProvider autor, string medicalActivity)
		{
			if (autor != null)
			{
				string delimiter = _entIkConventions.AuthorDelimiter;

				string autorString = autor.HCOrganization?.OrganizationName ??
					(string.Empty + delimiter + autor.HCOrganization?.Address);

				return autorString;
			}

			return string.Empty;
		}

		public string FormatMessageTypeCode(List<IErrorDetails> errorList)
		{
			// Joins one code per error in list order; an empty list gives an empty string, and a
			// null list makes Select throw ArgumentNullException.
			return string.Join(_entIkConventions.ErrorDetailsDelimiter, errorList.Select(x => x.MessageTypeCode.ToString()));
		}

		public string FormatReasonCode(List<IErrorDetails> errorList)
		{
			return string.Join(_entIkConventions.ErrorDetailsDelimiter, errorList.Select(x => x.ReasonCode.ToString()));
		}

		public string FormatTextDetails(List<IErrorDetails> errorList)
		{
			return string.Join(_entIkConventions.ErrorDetailsDelimiter, errorList.Select(x => (x.Text ?? string.Empty) + "(" + x.TextDetails));
		}

		public string FormatRecipient(string id, string firstName, string lastName, string medicalInstitutionId)
		{
			// Null parts become empty, so the output always has four slots; for example ("1",
			// null, "X", "9") with delimiter "|" gives "1||X|9".
			List<string> values = new List<string>
			{
				id ?? string.Empty,
				firstName ?? string.Empty,
				lastName ?? string.Empty,
				medicalInstitutionId ?? string.Empty
			};

			return string.Join(_entIkConventions.RecipientDelimiter, values);
		}

		public string FormatRecipients(IInformationRecipientData[] informationRecipients)
		{
			Preconditions.CheckNotNull(informationRecipients, nameof(informationRecipients));

			List<string> recipientStringList = new List<string>();
			foreach (IInformationRecipientData recipient in informationRecipients)
			{
				List<string> values = new List<string>
				{
					recipient.InstanceIdentifier ?? string.Empty,
					recipient.FirstName ?? string.Empty,
					recipient.LastName ?? string.Empty,
					recipient.GroupIdInstance ?? string.Empty
				};

				recipientStringList.Add(string.Join(_entIkConventions.RecipientDelimiter, values));
			}

			// Recipients are joined with the same delimiter used inside each one, so two
			// recipients give eight slots in one flat sequence; an empty array gives an empty
			// string.
			return string.Join(_entIkConventions.RecipientDelimiter, recipientStringList);
		}

		public string FormatReportSender(string id, string medicalInstitutionId)
		{
			List<string> values = new List<string>
			{
				id ?? string.Empty,
				medicalInstitutionId ?? string.Empty
			};

			return string.Join(_entIkConventions.RecipientDelimiter, values);
		}

		public string FormatRequestId(string id, string serverId)
		{
			// Whitespace-only values count as missing. ("12","7") gives "IkMsgId=12 (ServerId=7)",
			// ("12","") gives "IkMsgId=12", (" ","7") gives "(ServerId=7)", and two missing values
			// give an empty string.
			bool shouldSkipId = string.IsNullOrWhiteSpace(id);
			bool shouldSkipServerId = string.IsNullOrWhiteSpace(serverId);

			if (!shouldSkipServerId)
			{
				serverId = "(ServerId=" + serverId + ")";
				if (shouldSkipId)
				{
					return serverId;
				}
			}

			if (!shouldSkipId)
			{
				id = "IkMsgId=" + id;
				if (!shouldSkipServerId)
				{
					return id + " " + serverId;
				}
				return id;
			}

			return string.Empty;
		}
	}
}
