/*
 * Produces a semicolon-separated key=value connection string for LiteDB. It either returns a
 * string handed to the constructor as is, or builds one from the four settable properties. A
 * caller either passes a complete string, or uses the parameterless constructor and fills
 * Filename, Password, Connection and InitialSize before reading ConnectionString. The string is
 * built anew on each read, so property changes show up at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelneto.Storage
{
    public class LiteDbConnectionStringBuilder
    {
        private const string FilenameKey = "Filename";
        private const string ConnectionKey = "Connection";
        private const string PasswordKey = "Password";
        private const string InitialSizeKey = "Initial Size";

        /// <summary>
        /// Set only by the string constructor. While it holds non-blank text, the four properties
        /// are ignored entirely.
        /// </summary>
        private readonly string _connectionString;

        public string Filename { get; set; }
        public string Connection { get; set; }
        public string Password { get; set; }
        public string InitialSize { get; set; }

        public string ConnectionString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_connectionString))
                {
                    return _connectionString;
                }

                return CreateConnectionString();
            }
        }

        // litedb connection string examples:
        // Filename={FullFilename};Password={Password}
        // Connection=shared;Filename=mydata.db;Initial Size=32KB
        public LiteDbConnectionStringBuilder(string connectionString)
        {
            _connectionString = connectionString;
        }

        public LiteDbConnectionStringBuilder()
        {
        }

        /// <summary>
        /// Each property is included under its fixed key only when it has non-whitespace content. A
        /// blank property leaves no key behind, and with none set there are no pairs at all.
        /// </summary>
        private string CreateConnectionString()
        {
            var dict = new Dictionary<string, string>();

            if (!string.IsNullOrWhiteSpace(Filename))
            {
                dict[FilenameKey] = Filename;
            }

            if (!string.IsNullOrWhiteSpace(Password))
            {
                dict[PasswordKey] = Password;
            }

            if (!string.IsNullOrWhiteSpace(Connection))
            {
                dict[ConnectionKey] = Connection;
            }

            if (!string.IsNullOrWhiteSpace(InitialSize))
            {
                dict[InitialSizeKey] = InitialSize;
            }

            var pairs = new List<string>(dict.Count);

            foreach (var val in dict)
            {
                pairs.Add(val.Key + "=" + val.Value);
            }

            // Pairs are joined with ';' and no trailing separator, and values are written
            // verbatim. For example, Filename "mydata.db" and Connection "shared" give two pairs
            // with one ';' between them.
            return string.Join(";", pairs);
        }
    }
}
