namespace Pelneto.Cezdlih
{
    /// <summary>
    /// ClientDLIH šalje prijavu nuspojava cijepljenja za precizno definirane 
    /// sifre preparata u PreparatReakcija tabeli - <see cref="PreparatDTO"/>
    /// </summary>
    public class PrijavaNuspojaveCijepljenjaRequest
    {
        /// <inheritdoc/>
        public string ServerId { get; set; }

        /// <inheritdoc/>
        public string PorukaId { get; set; }

        ///<inheritdoc/>
        public string ServerTs { get; set; }

        ///<inheritdoc/>
        public string UserId { get; set; }

        /// <inheritdoc/>
        public OsobniPodaciDTO OsobniPodaci { get; set; }
        
        /// <inheritdoc/>
        public UstanovaDTO Ustanova { get; set; }
        
        /// <inheritdoc/>
        public PreparatDTO Preparat { get; set; }

        /// <inheritdoc/>
        public string Oboljenja { get; set; }

        /// <inheritdoc/>
        public string PreparatReakcija { get; set; }

        /// <inheritdoc/>
        public string Reakcije { get; set; }
    }
}
