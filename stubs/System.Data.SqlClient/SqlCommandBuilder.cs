// Stands in for SQL Server's client (System.Data.SqlClient): writes the added and changed rows of a
// filled table back to the table its SELECT reads. An INTEGER PRIMARY KEY is left to SQLite on
// INSERT, as SQL Server left an identity column; UPDATE finds the row by its original key.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlCommandBuilder
    {
        private readonly SqlDataAdapter adapter;

        public SqlCommandBuilder(SqlDataAdapter adapter)
        {
            this.adapter = adapter;
            adapter.Builder = this;
        }

        internal int Save(SqliteConnection connection, DataTable table)
        {
            var name = Regex.Match(adapter.SelectCommand.CommandText, @"\bfrom\s+(?:dbo\.)?\[?(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            var keys = new List<string>();
            var identity = false;
            using (var info = connection.CreateCommand())
            {
                info.CommandText = $"PRAGMA table_info([{name}])";
                using var reader = info.ExecuteReader();
                while (reader.Read())
                    if (reader.GetInt32(5) > 0)
                    {
                        keys.Add(reader.GetString(1));
                        identity = reader.GetString(2).Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
                    }
            }
            identity &= keys.Count == 1;
            var columns = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)
                .Where(c => !(identity && c.Equals(keys[0], StringComparison.OrdinalIgnoreCase))).ToList();
            var saved = 0;
            foreach (DataRow row in table.Rows)
            {
                using var command = connection.CreateCommand();
                // Deleted rows reach the continue below, so no DELETE is written; the library's
                // builder generates one for them.
                if (row.RowState == DataRowState.Added)
                    command.CommandText = $"INSERT INTO [{name}] ({string.Join(", ", columns.Select(c => $"[{c}]"))}) " +
                        $"VALUES ({string.Join(", ", columns.Select((c, i) => "@p" + i))})";
                else if (row.RowState == DataRowState.Modified)
                {
                    command.CommandText = $"UPDATE [{name}] SET {string.Join(", ", columns.Select((c, i) => $"[{c}] = @p{i}"))} " +
                        $"WHERE {string.Join(" AND ", keys.Select((k, i) => $"[{k}] = @k{i}"))}";
                    for (var i = 0; i < keys.Count; i++)
                        command.Parameters.AddWithValue("@k" + i, row[keys[i], DataRowVersion.Original]);
                }
                else
                    continue;
                for (var i = 0; i < columns.Count; i++)
                    command.Parameters.AddWithValue("@p" + i, row[columns[i]]);
                // An UPDATE that matches no row is still accepted here; the library's adapter
                // throws DBConcurrencyException for it.
                saved += command.ExecuteNonQuery();
                row.AcceptChanges();
            }
            return saved;
        }
    }
}
