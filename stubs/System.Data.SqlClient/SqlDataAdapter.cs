// Stands in for SQL Server's client (System.Data.SqlClient): Fill runs any statement on SQLite and
// types each value by its declared column type as SQL Server did (integer → Int32, bit → Boolean,
// datetime → DateTime, text → String, NULL → DBNull); Update writes through a SqlCommandBuilder.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlDataAdapter
    {
        private readonly string connectionString;
        public SqlCommand SelectCommand { get; set; }
        internal SqlCommandBuilder Builder { get; set; }

        public SqlDataAdapter() { }

        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection)
        {
            SelectCommand = new SqlCommand(selectCommandText, selectConnection);
        }

        public SqlDataAdapter(string selectCommandText, string selectConnectionString)
        {
            SelectCommand = new SqlCommand(selectCommandText, null);
            connectionString = selectConnectionString;
        }

        public int Fill(DataTable dataTable)
        {
            return Run(connection => Read(() => dataTable));
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return Run(connection => Read(() => dataSet.Tables[srcTable] ?? dataSet.Tables.Add(srcTable)));
        }

        public int Update(DataSet dataSet, string srcTable)
        {
            // Needs a SqlCommandBuilder made on this adapter. Without one, Builder is null and
            // this throws even when the table has no changes, where the library returns 0.
            return Run(connection => Builder.Save(connection, dataSet.Tables[srcTable]));
        }

        // Opens the connection for the call unless the command came with an open one.
        private int Run(Func<SqliteConnection, int> work)
        {
            var given = SelectCommand.Connection;
            var connection = given ?? new SqlConnection(connectionString);
            var opened = connection.Sqlite == null;
            if (opened)
                connection.Open();
            SelectCommand.Connection = connection;
            try
            {
                return work(connection.Sqlite);
            }
            finally
            {
                SelectCommand.Connection = given;
                if (opened)
                    connection.Close();
            }
        }

        // A statement that returns no columns (UPDATE, DELETE, INSERT) adds no table.
        private int Read(Func<DataTable> table)
        {
            using var command = SelectCommand.ToSqlite();
            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0)
                return 0;
            var types = new Type[reader.FieldCount];
            for (var i = 0; i < types.Length; i++)
                types[i] = ClrType(reader.GetDataTypeName(i));
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var values = new object[types.Length];
                for (var i = 0; i < types.Length; i++)
                {
                    values[i] = reader.GetValue(i);
                    if (values[i] == DBNull.Value)
                        continue;
                    types[i] ??= ClrType(reader.GetDataTypeName(i)) ?? values[i].GetType();
                    values[i] = types[i] == typeof(DateTime)
                        ? DateTime.Parse(Convert.ToString(values[i], CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
                        : Convert.ChangeType(values[i], types[i], CultureInfo.InvariantCulture);
                }
                rows.Add(values);
            }
            var dataTable = table();
            for (var i = 0; i < types.Length; i++)
                if (!dataTable.Columns.Contains(reader.GetName(i)))
                    dataTable.Columns.Add(reader.GetName(i), types[i] ?? typeof(string));
            foreach (var values in rows)
            {
                var row = dataTable.NewRow();
                for (var i = 0; i < values.Length; i++)
                    row[reader.GetName(i)] = values[i];
                dataTable.Rows.Add(row);
                row.AcceptChanges();
            }
            return rows.Count;
        }

        /// <summary>
        /// Any type containing int maps to Int32. So bigint, smallint and tinyint, which SQL Server
        /// reads as Int64, Int16 and Byte, come back as Int32, and a bigint past Int32's range
        /// makes ChangeType throw.
        /// </summary>
        private static Type ClrType(string declaredType)
        {
            var type = declaredType.ToLowerInvariant();
            if (type == "bit")
                return typeof(bool);
            if (type.Contains("int"))
                return typeof(int);
            if (type.Contains("date") || type.Contains("time"))
                return typeof(DateTime);
            if (type.Contains("char") || type.Contains("text"))
                return typeof(string);
            if (type.Contains("real") || type.Contains("floa") || type.Contains("doub"))
                return typeof(double);
            return null;
        }
    }
}
