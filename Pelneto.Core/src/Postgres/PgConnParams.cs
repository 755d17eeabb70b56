using System.Data.Common;
using System.Globalization;
using Pelneto.Extensions;

namespace Pelneto.Postgres
{
    ///<summary>
    ///Builder for connection string.
    ///</summary>
    public class PgConnParams : IPgConnParams
    {
        ///<summary>
        ///Constructs new object of PgConnParams class.
        ///</summary>
        public PgConnParams(string server, int port, string user, string password,
            string database, string schema, string applicationName, string otherParameters = "")
        {
            // This class only stores the parts and does not compose a connection string itself.
            // The setters are protected, so only subclasses can change values after construction.
            this.Server = server;
            this.User = user;
            this.Database = database;
            this.Schema = schema;
            // The password is held as a plain string property.
            this.Password = password;
            this.ApplicationName = applicationName;
            // Extra options default to "" and are stored unparsed.
            this.DatabaseConnectionOptions = otherParameters;
            // The port is kept as text, formatted with the invariant culture so it does not vary
            // by locale; 5432 becomes "5432".
            this.Port = port.ToString(CultureInfo.InvariantCulture);
        }

        #region Properties that comprise a PostgreSQL DB connection string
        ///<summary>
        ///Address of database server cluster
        ///</summary>
        public string Server { get; protected set; }

        ///<summary>
        ///User that application uses for company core connection
        ///</summary>
        public string User { get; protected set; }

        ///<summary>
        ///Password for DB
        ///</summary>
        public string Password { get; protected set; }

        ///<summary>
        ///Database in database server cluster
        ///</summary>
        public string Database { get; protected set; }

        ///<summary>
        ///Database schema
        ///</summary>
        public string Schema { get; protected set; }

        ///<summary>
        ///Database port
        ///</summary>
        public string Port { get; protected set; }

        // additional options
        public string DatabaseConnectionOptions { get; protected set; }

        ///<summary>
        ///Gets/sets application name on SQL server level
        ///</summary>
        public string ApplicationName { get; protected set; }
        #endregion
    }
}
