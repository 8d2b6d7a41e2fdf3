// Stands in for SQL Server's client (System.Data.SqlClient): a command runs on SQLite. T-SQL is
// translated, and a stored procedure runs its body from Database/<name>.sql beside the program.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlCommand
    {
        public string CommandText { get; set; } = "";
        public CommandType CommandType { get; set; } = CommandType.Text;
        public SqlConnection Connection { get; set; }
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public SqlCommand() { }

        public SqlCommand(string commandText, SqlConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>
        /// Unlike SqlClient, which throws InvalidOperationException for a missing or unopened
        /// connection, this stub has no such check: without Open, Connection.Sqlite is null and a
        /// NullReferenceException follows.
        /// </summary>
        public int ExecuteNonQuery()
        {
            using var command = ToSqlite();
            return command.ExecuteNonQuery();
        }

        internal SqliteCommand ToSqlite()
        {
            var command = Connection.Sqlite.CreateCommand();
            var text = CommandType == CommandType.StoredProcedure
                ? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", CommandText + ".sql"))
                : CommandText;
            command.CommandText = TSql.ToSqlite(text);
            // SqlDbType is ignored here, so SQLite gets each value as it is, and a null Value is
            // sent as DBNull, where SqlClient reports the parameter as not supplied.
            foreach (var parameter in Parameters)
                command.Parameters.AddWithValue("@" + parameter.ParameterName.TrimStart('@'), parameter.Value ?? DBNull.Value);
            return command;
        }
    }

    public class SqlParameter
    {
        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public object Value { get; set; }
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
        public SqlParameter Add(string parameterName, SqlDbType sqlDbType)
        {
            var parameter = new SqlParameter { ParameterName = parameterName, SqlDbType = sqlDbType };
            Add(parameter);
            return parameter;
        }
    }

    // Rewrites the T-SQL the program sends into SQLite's dialect, leaving string literals alone:
    // "select top N" becomes a LIMIT, getdate() the local time, "dbo." goes, and + next to a
    // literal joins strings (||). [Bracketed] names SQLite reads as they are.
    internal static class TSql
    {
        private static readonly Regex Literal = new Regex("('(?:[^']|'')*')");
        private static readonly Regex Top = new Regex(@"\bselect\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);

        public static string ToSqlite(string sql)
        {
            var parts = Literal.Split(sql);
            string limit = null;
            for (var i = 0; i < parts.Length; i += 2)
            {
                var part = parts[i];
                var top = Top.Match(part);
                if (top.Success && limit == null)
                {
                    limit = top.Groups[1].Value;
                    part = part.Remove(top.Index, top.Length).Insert(top.Index, "select ");
                }
                part = Regex.Replace(part, @"\bgetdate\(\)", "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", RegexOptions.IgnoreCase);
                part = Regex.Replace(part, @"\bdbo\.", "", RegexOptions.IgnoreCase);
                if (i > 0)
                    part = Regex.Replace(part, @"^\s*\+", " ||");
                if (i < parts.Length - 1)
                    part = Regex.Replace(part, @"\+\s*$", "|| ");
                parts[i] = part;
            }
            sql = string.Concat(parts);
            return limit == null ? sql : sql.TrimEnd().TrimEnd(';') + " LIMIT " + limit;
        }
    }
}
