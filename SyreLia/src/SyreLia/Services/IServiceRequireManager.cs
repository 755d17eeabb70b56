/*
 * Internal check of a program's start requirements, using a secrets file prefix, with a
 * lock-protected smart card retry limit.
 */
#nullable enable

namespace SyreLia.Services
{
	internal interface IServiceRequireManager
	{
		StartRequirement RequiresSatisfied(string programName, Pelneto.Core.StartRequirementEnum requires, string secretsFilePrefix);
		Pelneto.Core.Property.SlimLockedProperty<int> SmartCardMaxRetry { get; set; }

	}
}
