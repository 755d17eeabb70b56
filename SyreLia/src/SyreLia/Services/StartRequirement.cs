/*
 * A plain result holder: ServiceManager runs a program only when Satisfied is true and logs
 * Requirement when it is not.
 */
using Pelneto.Core;

namespace SyreLia.Services
{
    /// <summary>The answer of ServiceRequireManager.RequiresSatisfied for one program.</summary>
    public class StartRequirement
    {
        public StartRequirementEnum Requirement { get; set; }
        public bool Satisfied { get; set; }
        public string CardId { get; set; }
        public string CardMbo { get; set; }
        public string CardName { get; set; }
        public string CardSurName { get; set; }
    }
}
