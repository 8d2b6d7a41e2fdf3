/*
 * Serves the AspNetUserRolle table with the same read and write pattern as the neighbouring
 * controllers. It also offers PUTPassword, which edits the PasswordHash of an AspNetUsers row.
 * Each static method creates a fresh dbhelper. GetByID, PUT and DELETE hand the id to the
 * statement as the named parameter @ID, registered through add_sp_param before the statement runs.
 * The other lookups embed their values in the SQL text.
 */
using BlazorApp.Helper;
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace BlazorApp.Controller
{
    public class AspNetUserRolleController : ControllerBase
    {
        public static List<AspNetUserRolle> GetAllData()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from AspNetUserRolle", false, true);
            return h.ConvertDataTable<AspNetUserRolle>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRolle> GetByID(int ID)
        {
            dbhelper h = new dbhelper();
            // The id is passed as its decimal text, so 42 becomes "42", and is bound to @ID.
            h.add_sp_param("ID", ID.ToString());
            h.Get_Tabledata("Select * from AspNetUserRolle where id=@ID", false, true);
            return h.ConvertDataTable<AspNetUserRolle>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRolle> GetLast()
        {
            dbhelper h = new dbhelper();
            // Returns at most one row, the most recently changed one by mutiert_am, or an empty
            // list.
            h.Get_Tabledata("Select top 1 * from AspNetUserRolle order by mutiert_am desc", false, true);
            return h.ConvertDataTable<AspNetUserRolle>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRolle> GetLastByMutierer(string Mutierer)
        {
            dbhelper h = new dbhelper();
            // Quotes are doubled so a name like O'Brien is compared as literal text. A null
            // Mutierer becomes an empty string in the concatenation.
            h.Get_Tabledata("Select top 1 * from AspNetUserRolle where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return h.ConvertDataTable<AspNetUserRolle>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRolle> GetbyUserSQL(string SQL)
        {
            dbhelper h = new dbhelper();
            // Runs the caller's statement as given and maps its columns by name onto
            // AspNetUserRolle.
            h.Get_Tabledata(SQL, false, true);
            return h.ConvertDataTable<AspNetUserRolle>(h.dsdaten.Tables[0]).ToList();
        }
        public static void POST(AspNetUserRolle AspNetUserRolledata)
        {
            dbhelper h = new dbhelper();
            // The columns for NewRow come from this load, and the id -1 filter keeps existing rows
            // out of it as long as none has that id.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUserRolle] where id=-1");
            DataRow dr = h.dsdaten.Tables[0].NewRow();
            // Properties without a matching column, or with values the column rejects, throw
            // inside the try and are skipped, so those columns keep their defaults.
            AspNetUserRolledata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetUserRolledata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetUserRolledata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });
            // The row must be added before Update_Tabeldata, which writes only what the loaded
            // table holds.
            h.dsdaten.Tables[0].Rows.Add(dr);
            h.Update_Tabeldata();
        }
        public static void PUT(AspNetUserRolle AspNetUserRolledata)
        {
            dbhelper h = new dbhelper();
            h.add_sp_param("ID", AspNetUserRolledata.Id);
            // @ID is registered before the load that uses it. A row with that id must exist, or
            // Rows[0] throws.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUserRolle] where id=@ID");
            DataRow dr = h.dsdaten.Tables[0].Rows[0];
            AspNetUserRolledata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetUserRolledata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetUserRolledata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });

            h.Update_Tabeldata();
        }

        public static void PUTPassword(AspNetUsers aspNetUser)
        {
            dbhelper h = new dbhelper();
            // Quotes in the id are doubled. A null Id makes the whole ?. chain null, which
            // concatenates as empty and looks up id=''.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUsers] where id='" + aspNetUser.Id?.ToString().Replace("'", "''") + "'");
            // The user row must exist, otherwise Rows[0] throws before the hash is set.
            var dr = h.dsdaten.Tables[0].Rows[0];
            // Only PasswordHash is assigned, so every other column of the user keeps its stored
            // value when the row is written back.
            dr["PasswordHash"] = aspNetUser.PasswordHash;

            h.Update_Tabeldata();
        }


        public static void DELETE(AspNetUserRolle AspNetUserRolledata)
        {
            dbhelper h = new dbhelper();
            h.add_sp_param("ID", AspNetUserRolledata.Id);
            // The delete runs through the update loader with @ID bound beforehand, and no
            // Update_Tabeldata follows.
            h.Get_Tabeldata_for_Update("delete from [AspNetUserRolle] where id=@ID");
        }

    }
}
