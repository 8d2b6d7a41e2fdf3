/*
 * Wraps ADO.NET access to the SQL Server database named by the BlazorAppContextConnection
 * connection string, and converts query results into objects, dictionaries and text. Each instance
 * holds one DataSet, dsdaten, whose tables every query replaces, so callers read dsdaten.Tables[0]
 * right after the call that filled it. Editing goes through a kept SqlDataAdapter:
 * Get_Tabeldata_for_Update loads rows and stores the adapter, callers change dsdaten, and
 * Update_Tabeldata writes the changes back, in that order on the same instance. Parameters queued
 * with add_sp_param are bound as varchar to later queries.
 */
using Blazored.SessionStorage;
using BlazorApp.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace BlazorApp.Helper
{
    public class dbhelper
    {
        /// <summary>
        /// Name and value pairs queued by add_sp_param; only the constructor clears them, so every
        /// later query on this instance binds them again.
        /// </summary>
        private DataTable SP_Parameters = new DataTable();
        private String connectionstring;
        //Update to Database
        private SqlDataAdapter dadaten;

        //create dataset
        public DataSet dsdaten = new DataSet();

        public dbhelper()
        {
            var Con = GetConfiguration();
            // Read once here; every connection and adapter this instance opens uses this string.
            connectionstring = Con.GetSection("ConnectionStrings").GetSection("BlazorAppContextConnection").Value;
            SP_Parameters.Rows.Clear();
            SP_Parameters.Columns.Clear();
            SP_Parameters.Columns.Add("Paramname");
            SP_Parameters.Columns.Add("Paramvalue");
        }

        public string Get_Option(int ID)
        {
            try
            {
                // Returns the Inhalt column of the optionen row with this ID, as text.
                var strSQL = "Select Inhalt from optionen where id=" + ID;
                DataTable dt = new DataTable();
                SqlDataAdapter daten = new SqlDataAdapter(strSQL, connectionstring);
                daten.Fill(dt);
                return dt.Rows[0][0].ToString();
            }
            catch(Exception)
            {
                // Any failure, including a missing row where Rows[0] throws, gives an empty
                // string, so a missing row and an empty Inhalt both return "".
                return "";
            }
        }

        // The highest ID of the table; right after an insert, the new row's.
        public int Get_MaxID(String Tablename)
        {
            // Replaces dsdaten with a one-cell result; on an empty table MAX gives NULL, and
            // Convert.ToInt32 of DBNull throws InvalidCastException.
            Get_Tabledata("Select max(ID) from [" + Tablename + "]", false, true);
            return Convert.ToInt32(dsdaten.Tables[0].Rows[0][0]);
        }

        public void add_sp_param(string paramname,string paramvalue)
        {
            // Parameters accumulate in call order on this instance.
            DataRow dr1 = SP_Parameters.NewRow(); dr1[0] = paramname; dr1[1] = paramvalue;
            SP_Parameters.Rows.Add(dr1);
        }

        /// <summary>
        /// Builds only the column schema, one column per public property with that property's type,
        /// and names the table after the class; no row is added, so the values of o are not copied.
        /// </summary>
        public static DataTable ObjectToDataTable(Object o)
        {
            DataTable t = new DataTable();

            List<System.Reflection.PropertyInfo> columns = o.GetType().GetProperties().ToList();

            foreach (var item in columns)
            {
                t.Columns.Add(item.Name, item.PropertyType);
            }
            t.TableName = o.GetType().Name;
            return t;
        }

        public IConfigurationRoot GetConfiguration()
        {
            var builder = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile("appsettings.json", true, false);

            return builder.Build();
        }

        /// <summary>
        /// Runs a query and returns the filled table, which is also dsdaten.Tables[0]. With
        /// is_SQL_String the first argument is the whole command text. Otherwise it is a table name
        /// wrapped in Select * from, or a procedure name when StoredProc is set.
        /// </summary>
        public DataTable Get_Tabledata(String Tablename,bool StoredProc=false,bool is_SQL_String=false, DataTable sp_params = null)
        {
            SqlConnection Con = new SqlConnection();
            Con.ConnectionString = connectionstring;
            Con.Open();
            SqlDataAdapter data = new SqlDataAdapter("", Con);
            SqlCommand command = new SqlCommand();
            command.Connection = Con;
            if (StoredProc)
            {
                command.CommandType = CommandType.StoredProcedure;
                // The placeholder is removed only when it appears after position 0, e.g.
                // procX@@Mandantnr@@ becomes procX.
                if (Tablename.IndexOf("@@Mandantnr@@") > 0)
                    Tablename = Tablename.Replace("@@Mandantnr@@", "");
                command.CommandText = Tablename;
            }
            else
            {
                command.CommandType = CommandType.Text;
                command.CommandText = "Select * from " + Tablename;
            }
            // Overrides both branches above, so the text runs verbatim; combined with StoredProc,
            // the command type stays StoredProcedure.
            if (is_SQL_String)
                command.CommandText = Tablename;
            // A passed sp_params table replaces the queued SP_Parameters for this call. Each entry
            // is bound as varchar with its value as a string, e.g. @id with 5 binds '5'.
            foreach (DataRow dr in (sp_params ?? SP_Parameters).Rows)
            {
                command.Parameters.Add(dr["Paramname"].ToString(), SqlDbType.VarChar);
                command.Parameters[command.Parameters.Count - 1].Value = dr["Paramvalue"].ToString();
            }
            data.SelectCommand = command;
            // Dropping the old tables first makes the new result Tables[0], even though it is
            // named Daten.
            dsdaten.Tables.Clear();
            try
            {
                data.Fill(dsdaten,"Daten");
            }
            finally
            {
                // Closes the connection even when Fill throws; the exception still reaches the
                // caller, and dsdaten is left without tables.
                Con.Close();
            }
            return dsdaten.Tables[0];
        }

        /// <summary>
        /// Loads rows for editing and keeps the adapter in dadaten for Update_Tabeldata. The first
        /// argument is always taken as SQL text.
        /// </summary>
        public void Get_Tabeldata_for_Update(String Tablename, bool StoredProc = false, bool is_SQL_String = false)
        {
            // Clearing rows and tables leaves only this result in dsdaten when Update_Tabeldata
            // picks Tables[0].
            dsdaten.Clear();
            dsdaten.Tables.Clear();
            // The adapter opens and closes its own connection during Fill and Update.
            dadaten = new SqlDataAdapter(Tablename, connectionstring);
            foreach (DataRow dr in SP_Parameters.Rows)
                dadaten.SelectCommand.Parameters.Add(dr["Paramname"].ToString(), SqlDbType.VarChar).Value = dr["Paramvalue"].ToString();
            // The table is named after the SQL text itself, and Update_Tabeldata later looks it up
            // by that name.
            dadaten.Fill(dsdaten, Tablename);
        }

        /// <summary>
        /// Runs a statement that returns no rows; queued SP_Parameters are not bound here, and the
        /// connection is closed even if execution throws.
        /// </summary>
        public void Exec_SQL(String SQL)
        {
            SqlConnection Con = new SqlConnection();
            Con.ConnectionString = connectionstring;
            Con.Open();
            SqlCommand command = new SqlCommand();
            command.Connection = Con;
            command.CommandText = SQL;
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                Con.Close();
            }
        }

        /// <summary>
        /// Needs a prior Get_Tabeldata_for_Update on this instance, because only that call sets
        /// dadaten.
        /// </summary>
        public void Update_Tabeldata()
        {
            // Creating the builder attaches it to the adapter, which then derives INSERT, UPDATE
            // and DELETE commands from the select. For updates and deletes, the select must return
            // a primary key or unique column.
            SqlCommandBuilder objComBuilder = new SqlCommandBuilder(dadaten);
            // Sends every added, changed or deleted row of the first table to the database in one
            // call.
            dadaten.Update(dsdaten, dsdaten.Tables[0].TableName);
        }

        /// <summary>
        /// Pivots the table by column: each column name maps to its values in row order, e.g. Id to
        /// [1,2] and Name to [Herr,Frau], and DBNull cells stay DBNull.Value. Column names are
        /// unique in a DataTable, so Add never meets a duplicate key.
        /// </summary>
        public Dictionary<string, List<object>> DatatableToDictionary(DataTable dataTable)
        {
            Dictionary<string, List<object>> dictionary = new Dictionary<string, List<object>>();

            foreach (DataColumn col in dataTable.Columns)
            {
                List<object> columnData = new List<object>();
                foreach (DataRow row in dataTable.Rows)
                {
                    columnData.Add(row[col.ColumnName]);
                }
                dictionary.Add(col.ColumnName, columnData);
            }

            return dictionary;
        }

        /// <summary>
        /// Creates one new T per row, in row order; an empty table gives an empty list.
        /// </summary>
        public List<T> ConvertDataTable<T>(DataTable dt)
        {
            List<T> data = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                T item = GetItem<T>(row);
                data.Add(item);
            }
            return data;
        }

        /// <summary>
        /// Copies each cell into the public property whose name matches the column exactly, case
        /// included; T needs a parameterless constructor.
        /// </summary>
        private T GetItem<T>(DataRow dr)
        {
            Type temp = typeof(T);
            T obj = Activator.CreateInstance<T>();

            foreach (DataColumn column in dr.Table.Columns)
            {
                foreach (System.Reflection.PropertyInfo pro in temp.GetProperties())
                {
                    if (pro.Name == column.ColumnName)
                    {
                        try
                        {
                            // A cell whose value does not fit the property, such as DBNull or a
                            // different numeric type, throws here and is skipped, leaving the
                            // property at its default.
                            pro.SetValue(obj, dr[column.ColumnName], null);
                        }
                        catch
                        {
                        }
                    }
                    else
                        continue;
                }
            }
            return obj;
        }

        /// <summary>
        /// Works like ConvertDataTable but also fills non-public properties, writes DBNull as null,
        /// converts cells to text for string properties, and parses Guid properties from their
        /// text. A null table returns null instead of an empty list.
        /// </summary>
        public IEnumerable<T> GetEntities<T>(DataTable dt)
        {
            if (dt == null)
            {
                return null;
            }

            List<T> entityList = new List<T>();
            // Get properties of type T - the entity
            List<string> propList = new List<string>();
            // This instance only serves to list which columns have a matching property, so
            // unmatched columns are ignored for every row.
            T entity = Activator.CreateInstance<T>();
            foreach (DataColumn dc in dt.Columns)
            {
                System.Reflection.PropertyInfo p = entity.GetType().GetProperty(dc.ColumnName, System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (p != null)
                {
                    propList.Add(dc.ColumnName);
                }
            }

            foreach (DataRow row in dt.Rows)
            {
                T newObject = Activator.CreateInstance<T>();
                foreach (string s in propList)
                {
                    if (row[s] != DBNull.Value)
                    {
                        // String properties get the cell's ToString text, e.g. an int cell 5
                        // becomes "5"; Guid properties use Guid.Parse, which throws
                        // FormatException on text that is not a GUID.
                        if (newObject.GetType().GetProperty(s).PropertyType == typeof(string))
                            newObject.GetType().GetProperty(s,
                                System.Reflection.BindingFlags.Public |
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(newObject, row[s].ToString(),
                                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, null, null);
                        else
                            if(newObject.GetType().GetProperty(s).PropertyType == typeof(System.Guid))
                            newObject.GetType().GetProperty(s,
                                System.Reflection.BindingFlags.Public |
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(newObject, Guid.Parse(row[s].ToString()),
                                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, null, null);
                        else
                        newObject.GetType().GetProperty(s,
                            System.Reflection.BindingFlags.Public |
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(newObject, row[s],
                                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, null, null);
                    }
                    else
                    {
                        newObject.GetType().GetProperty(s,
                            System.Reflection.BindingFlags.Public |
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(newObject, null,
                                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, null, null);
                    }
                }
                entityList.Add(newObject);
            }

            return entityList.AsEnumerable();
        }

        /// <summary>
        /// Writes rows as a JSON array of objects, with every value as a quoted, JavaScript-escaped
        /// string, e.g. [{"Id":"1","Name":"Herr"}]. A table without rows returns an empty string
        /// rather than [].
        /// </summary>
        public string DataTableToJSONWithStringBuilder(DataTable table)
        {
            var JSONString = new StringBuilder();
            if (table.Rows.Count > 0)
            {
                JSONString.Append("[");
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    JSONString.Append("{");
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        if (j < table.Columns.Count - 1)
                        {
                            JSONString.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + HttpUtility.JavaScriptStringEncode(table.Rows[i][j].ToString()) + "\",");
                        }
                        else if (j == table.Columns.Count - 1)
                        {
                            JSONString.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + HttpUtility.JavaScriptStringEncode(table.Rows[i][j].ToString()) + "\"");
                        }
                    }
                    if (i == table.Rows.Count - 1)
                    {
                        JSONString.Append("}");
                    }
                    else
                    {
                        JSONString.Append("},");
                    }
                }
                JSONString.Append("]");
            }
            return JSONString.ToString();
        }

        /// <summary>
        /// Renders rows as unquoted name:value pairs inside braces; e.g. two rows give
        /// {{Id:1,Name:Herr},{Id:2,Name:Frau}}, and no rows give {}. The table needs at least one
        /// column, because Columns[0] is read first.
        /// </summary>
        public string ConvertDataTableToString(DataTable table)
        {
            int numcolumns = table.Columns.Count;
            int numrows = table.Rows.Count;
            int count = 0;
            string firstcell = table.Columns[0].ColumnName;
            string retval = "{";
            foreach (DataRow dr in table.Rows)
            {
                retval = retval + "{";
                foreach (DataColumn column in table.Columns)
                {
                    string fld = dr[column.ColumnName].ToString();
                    // Values are written as their ToString text, with no quoting or escaping.
                    retval = retval + column.ColumnName + ":" + fld;
                    if (column.Ordinal != numcolumns - 1)
                    {
                        retval = retval + ",";
                    }
                }
                retval = retval + "}";
                count++;
                if (count != numrows)
                {
                    retval = retval + ",";
                }
            }
            retval = retval + "}";
            return retval;
        }
    }
}
