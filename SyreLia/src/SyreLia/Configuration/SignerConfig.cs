/*
 * Configures the signing service by running the common service parsing and then, when
 * rabbitmq_max_answer_wait holds a usable number, appending it as a -Q switch.
 */
using System.Diagnostics.CodeAnalysis;
using Pelneto.Core;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class SignerConfig : ServiceConfig, ISignerConfig
    {
        public int RabbitMqMaxAnswerWait { get; protected set; }

        public SignerConfig(ConfigurationHelper configurationHelper) : base(CytaviaService.Signer, "SolteVex", configurationHelper) { }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public void ParseSignerHashTable(Section section)
        {
            Pelneto.Extensions.Preconditions.CheckNotNull(section, nameof(section));
            ParseServiceHashTable(section);
            var rabbitMqMaxAnswerWaitStringValue = ConfigurationParser.GetString(section.Get("rabbitmq_max_answer_wait", ""));
            // The value must parse as an int and be zero or more: "15" adds " -Q 15", while blank,
            // non-numeric or negative values such as "-1" add nothing.
            if (!string.IsNullOrWhiteSpace(rabbitMqMaxAnswerWaitStringValue) && int.TryParse(rabbitMqMaxAnswerWaitStringValue, out var rabbitMqMaxAnswerWaitValue))
            {
                if (rabbitMqMaxAnswerWaitValue >= 0)
                {
                    ProgramArgs += $" -Q {rabbitMqMaxAnswerWaitValue}";
                }
            }
        }
    }
}
