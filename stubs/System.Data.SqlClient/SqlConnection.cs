// Stands in for SQL Server's client (System.Data.SqlClient): SQL Server does not run here, so the
// connection opens the SQLite file named by the connection string through Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection
    {
        public string ConnectionString { get; set; }
        internal SqliteConnection Sqlite { get; private set; }

        public SqlConnection() { }

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public void Open()
        {
            Sqlite = new SqliteConnection(ConnectionString);
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite?.Dispose();
            Sqlite = null;
        }
    }
}
