using System;

namespace Pelneto.Rabbit
{
    /// <summary>
    /// These names and flags must match between client and server, because both sides declare the
    /// same exchanges and queues.
    /// </summary>
    public interface IRmqConventions
    {
        /// <summary>
        /// station id vidi 03-NAMING-STANDARD.md
        /// </summary>
        string StationId { get; }

        /// <summary>
        /// ime naprave koja je kolicinski najveci dio cijelog story-a
        /// npr. ime softvera koji generira JALDENO poruke
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// verzija aplikacije
        /// </summary>
        string ProductVersion { get; }

        /// <summary>
        /// program radi bilo u produkciji bilo certifikacijskom okruzenju
        /// </summary>
        string RunEnvironment { get; }

        /// <summary>
        /// The unit is not stated in this file.
        /// </summary>
        int WaitToStopConsuming { get; }

        /// <summary>
        /// Komunikacija sa serverom se odvija za ovo kanalom koji se jos zove i exchange
        /// </summary>
        string ToServerControlExchangeName { get; }

        /// <summary>
        /// Da li je exchange durable
        /// </summary>
        bool ToServerControlExchangeDurable { get; }

        /// <summary>
        /// Nakon definiranja exchangea potrebno je i routing key
        /// </summary>
        string ToServerControlRoutingKey { get; }

        /// <summary>
        /// na decentraliziranoj osnovi (na strani klijenta) se definira naziv queue-a
        /// </summary>
        string ToServerControlQueueName { get; }

        string ToServerMessageExchangeName { get; }

        bool ToServerMessageExchangeDurable { get; }

        string ToServerMessageRoutingKey { get; }

        string ToClientMessageQueueName { get; }

        /// <summary>
        /// podatak koji ukazuje na to da ce rabbit ali i client zapamtiti bindanja pri restartu
        /// </summary>
        bool ToClientMessageQueueDurable { get; }

        /// <summary>
        /// u slucaju da se rabbitmq server restarta nece se restartati 
        /// </summary>
        bool ToClientMessageQueueAutoDelete { get; }

        string ToClientMessageExchangeName { get; }

        /// <summary>
        /// za routing se koristi ova vrijednost
        /// </summary>
        string ToClientMessageRoutingKey { get; }

        /// <summary>
        /// vrijednost je u sekundama, ova vrijednost se prosljedjuje u CytaviaRequestMessage.SerializedMessageTimeoutMs ??
        /// </summary>
        int ToServerMessageExpirationTimeout { get; }

        string ToServerMessageQueueName { get; }

        /// <summary>
        /// optimizacijski potrebno definirati dodatnu kolicinu vremena za ocekivanje "oeheader-oekontent ACK" 
        /// voljko zato jer se postojece nije stiglo poslati
        /// To je samo waiter duze serijalizacije sa diska ili mreze
        /// </summary>
        int WaitOeHeaderAck { get; }

        /// <summary>
        /// kao i prethodno
        /// </summary>
        int WaitOeContentAck { get; }

        TimeSpan RequestedHeartBeat { get; }

        /// <summary>
        /// Limits how many unacknowledged messages the broker delivers to this consumer at a time.
        /// </summary>
        ushort PrefetchCount { get; }

        bool PersistentMessages { get; }

        /// <summary>
        /// When true, a publish counts as sent only after the broker confirms it.
        /// </summary>
        bool PublisherConfirms { get; }

        /// <summary>
        /// Verzija protokola (npr. na 1.0, 1.0.1 instaliranoj instanci Cytavia-JALDENO-a
        /// Klijent i server moraju imati istu verziju protokola.
        /// </summary>
        string CytaviaProtoVer { get; }
    }
}
