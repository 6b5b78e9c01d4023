namespace Evlarix.Business.Services
{
    using System;
    using System.Configuration;
    using System.Data.SqlClient;

    /// <summary>
    /// Represents the connection to database.
    /// </summary>
    public class Connection
    {
        #region variables

        SqlConnection connection;
        SqlTransaction transaction;

        #endregion variables

        #region properties

        /// <summary>
        /// Gets or sets SqlConnection.
        /// </summary>
        public SqlConnection SqlConnection
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// Gets or sets SqlTransaction.
        /// </summary>
        public SqlTransaction Transaction
        {
            get { return transaction; }
            set { transaction = value; }
        }
        #endregion properties

        #region constructors

        public Connection()
        {
            // Only builds the SqlConnection; it is not opened here. The save and delete methods
            // open it and close it when they finish.
            this.connection = Connection.GetConnection();
        }


        public Connection(string connectionName)
        {
            this.connection = Connection.GetConnection(connectionName);
        }
        #endregion constructors

        #region Static methods

        /// <summary>
        /// Static method for creation of new Connection.
        /// </summary>
        /// <returns>New connection.</returns>
        internal static Connection GetNewConnection()
        {
            return new Connection();
        }

        /// <summary>
        /// Gets the connection from config file.
        /// </summary>
        private static SqlConnection GetConnection()
        {
            // The default entry name "MirableConnection" must exist in the config file's
            // connectionStrings section; otherwise the constructor throws.
            return GetConnection("MirableConnection");
        }

        /// <summary>
        /// Gets the connection given in parameter from config file.
        /// </summary>
        private static SqlConnection GetConnection(string connectionName)
        {
            ConnectionStringSettings connectionStringSetting = ConfigurationManager.ConnectionStrings[connectionName];
            // A missing entry, or one that is empty or only whitespace, fails here instead of
            // failing later when the connection is opened.
            if (connectionStringSetting == null || connectionStringSetting.ConnectionString.Trim() == "")
            {
                throw new Exception("Nie je nastavené pripojenie na databázu.");
            }
            return new SqlConnection(connectionStringSetting.ConnectionString);
        }
        #endregion Static methods
    }
}
