/*
 * Gives typed access to one set of decrypted dl3 secrets. The constructor picks known keys out of
 * a dictionary such as the one Dl3SecretContent.Deserialize returns, and AsDictionary maps the
 * properties back to the same keys. Several property names differ from their keys; for example,
 * FenmeNexVhost is stored under CEZIH_VHOST. The pairing therefore exists only in the constructor
 * switch, AsDictionary and Dl3SecretsWriter.CreateContent, which must change together.
 */
using System.Collections.Generic;

namespace Pelneto.Security.Dl3
{
    public class Dl3Secrets
    {
        /// <summary>
        /// Returns a new list on each call, in the same order as AsDictionary. It includes DLVER,
        /// which Dl3FileHandler keeps out of the encrypted text because the version lives in the
        /// file header.
        /// </summary>
        public static List<string> Keys()
        {
            return new List<string>()
            {
                Dl3SecretConvention.RmqServer,
                Dl3SecretConvention.RmqPort,
                Dl3SecretConvention.RmqUseAmqps,
                Dl3SecretConvention.RmqCertPath,
                Dl3SecretConvention.CAcertPath,
                Dl3SecretConvention.RmqCertPassPhrase,
                Dl3SecretConvention.FenmeNexVHost,
                Dl3SecretConvention.HzzoWsVHost,
                Dl3SecretConvention.SignerVHost,
                Dl3SecretConvention.CezihWsVHost,
                Dl3SecretConvention.CezdlihVHost,
                Dl3SecretConvention.JaldenoVHost,
                Dl3SecretConvention.User,
                Dl3SecretConvention.Password,
                Dl3SecretConvention.Pin,
                Dl3SecretConvention.CardId,
                Dl3SecretConvention.CardOwner,
                Dl3SecretConvention.UserId,
                Dl3SecretConvention.DlVersion
            };
        }

        /// <summary>
        /// Every property defaults to an empty string and is set only in the constructor, so a key
        /// missing from the input reads as empty rather than null.
        /// </summary>
        public string Server { get; } = string.Empty;
        public string Port { get; } = string.Empty;
        public string UseAmqps { get; } = string.Empty;
        public string CertPath { get; } = string.Empty;
        public string CertPassPhrase { get; } = string.Empty;
        public string CAcertPath { get; } = string.Empty;

        public string FenmeNexVhost { get; } = string.Empty;
        public string CytaviaHzzoWsVHost { get; } = string.Empty;
        public string SolteVexVHost { get; } = string.Empty;
        public string FenmeNexWsVHost { get; } = string.Empty;
        public string BrasaVelVHost { get; } = string.Empty;

        public string CytaviaJaldenoVHost { get; } = string.Empty;
        public string Username { get; } = string.Empty;
        public string Password { get; } = string.Empty;
        public string CardId { get; } = string.Empty;
        public string Owner { get; } = string.Empty;
        public string Pin { get; } = string.Empty;
        public string UserId { get; } = string.Empty;

        /// <summary>
        /// The path the secrets were read from. It is not part of the stored content, and Equal
        /// ignores it.
        /// </summary>
        public string SecretsFileName { get; } = string.Empty;

        /// <summary>
        /// The DLVER value, which after a read comes from the file header. Dl3Utils parses it as a
        /// CalVer to decide whether UserId or CardId identifies the owner.
        /// </summary>
        public string SecretsVersion { get; } = string.Empty;

        /// <summary>
        /// content must not be null. Keys are matched case-sensitively against the uppercase
        /// constants, which holds for Deserialize output because it upper-cases keys. Unknown keys
        /// are ignored, and null values become empty strings.
        /// </summary>
        public Dl3Secrets(Dictionary<string, string> content, string secretsFileName = "")
        {
            var contentKeys = content.Keys;
            foreach(var s in contentKeys)
            {
                switch(s)
                {
                    case Dl3SecretConvention.RmqServer:
                        Server = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.RmqPort:
                        Port = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.RmqUseAmqps:
                        UseAmqps = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.RmqCertPath:
                        CertPath = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.CAcertPath:
                        CAcertPath = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.RmqCertPassPhrase:
                        CertPassPhrase = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.FenmeNexVHost:
                        FenmeNexVhost = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.HzzoWsVHost:
                        CytaviaHzzoWsVHost = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.SignerVHost:
                        SolteVexVHost = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.CezihWsVHost:
                        FenmeNexWsVHost = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.CezdlihVHost:
                        BrasaVelVHost = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.JaldenoVHost:
                        CytaviaJaldenoVHost = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.User:
                        Username = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.Password:
                        Password = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.Pin:
                        Pin = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.CardId:
                        CardId = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.CardOwner:
                        Owner = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.UserId:
                        UserId = content[s] ?? string.Empty;
                        break;

                    case Dl3SecretConvention.DlVersion:
                        SecretsVersion = content[s] ?? string.Empty;
                        break;
                }
            }

            // A null file name is stored as empty, so the property never returns null.
            SecretsFileName = secretsFileName ?? string.Empty;
        }

        /// <summary>
        /// Compares every stored secret and SecretsVersion with ordinal string equality, but not
        /// SecretsFileName, so the same secrets read from two paths are equal. other must not be
        /// null.
        /// </summary>
        public bool Equal(Dl3Secrets other)
        {
            return Server == other.Server &&
                   Port == other.Port &&
                   UseAmqps == other.UseAmqps &&
                   CertPath == other.CertPath &&
                   CAcertPath == other.CAcertPath &&
                   CertPassPhrase == other.CertPassPhrase &&
                   FenmeNexVhost == other.FenmeNexVhost &&
                   CytaviaHzzoWsVHost == other.CytaviaHzzoWsVHost &&
                   SolteVexVHost == other.SolteVexVHost &&
                   FenmeNexWsVHost == other.FenmeNexWsVHost &&
                   BrasaVelVHost == other.BrasaVelVHost &&
                   CytaviaJaldenoVHost == other.CytaviaJaldenoVHost &&
                   Username == other.Username &&
                   Password == other.Password &&
                   CardId == other.CardId &&
                   UserId == other.UserId &&
                   SecretsVersion == other.SecretsVersion &&
                   Owner == other.Owner &&
                   Pin == other.Pin;
        }


        /// <summary>
        /// Builds a new dictionary of all nineteen keys, the inverse of the constructor mapping.
        /// When it is written through Dl3SecretsWriter, Dl3FileHandler drops the DLVER entry, and
        /// on read the header version replaces it.
        /// </summary>
        public Dictionary<string, string> AsDictionary()
        {
            return new Dictionary<string, string>
            {
                [Dl3SecretConvention.RmqServer] = Server,
                [Dl3SecretConvention.RmqPort] = Port,
                [Dl3SecretConvention.RmqUseAmqps] = UseAmqps,
                [Dl3SecretConvention.RmqCertPath] = CertPath,
                [Dl3SecretConvention.CAcertPath] = CAcertPath,
                [Dl3SecretConvention.RmqCertPassPhrase] = CertPassPhrase,
                [Dl3SecretConvention.FenmeNexVHost] = FenmeNexVhost,
                [Dl3SecretConvention.HzzoWsVHost] = CytaviaHzzoWsVHost,
                [Dl3SecretConvention.SignerVHost] = SolteVexVHost,
                [Dl3SecretConvention.CezihWsVHost] = FenmeNexWsVHost,
                [Dl3SecretConvention.CezdlihVHost] = BrasaVelVHost,
                [Dl3SecretConvention.JaldenoVHost] = CytaviaJaldenoVHost,
                [Dl3SecretConvention.User] = Username,
                [Dl3SecretConvention.Password] = Password,
                [Dl3SecretConvention.Pin] = Pin,
                [Dl3SecretConvention.CardId] = CardId,
                [Dl3SecretConvention.CardOwner] = Owner,
                [Dl3SecretConvention.UserId] = UserId,
                [Dl3SecretConvention.DlVersion] = SecretsVersion
            };
        }
    }
}
