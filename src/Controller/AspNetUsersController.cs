/*
 * Reads and writes the AspNetUsers table: lookups by id, user name, e-mail and latest change, plus
 * insert, update and delete driven by model properties. Each static method uses its own dbhelper.
 * Reads convert dsdaten.Tables[0] into AspNetUsers objects, and writes edit a row in the table
 * loaded by Get_Tabeldata_for_Update before calling Update_Tabeldata. Ids are compared as quoted
 * text, so string values are put into the SQL with single quotes doubled.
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
    public class AspNetUsersController : ControllerBase
    {
        public static List<AspNetUsers> GetAllData()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from AspNetUsers", false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUsers> GetByID(int ID)
        {
            dbhelper h = new dbhelper();
            // The int id is bound to @ID as its decimal text, so 42 is sent as "42".
            h.add_sp_param("ID", ID.ToString());
            h.Get_Tabledata("Select * from AspNetUsers where id=@ID", false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUsers> GetByUserName(string UserName)
        {
            dbhelper h = new dbhelper();
            // Returns every row with exactly that user name: an empty list when there is none, and
            // more than one element if the column holds duplicates. Quotes are doubled, and a null
            // name searches for ''.
            h.Get_Tabledata("Select * from AspNetUsers where UserName='" + UserName?.Replace("'", "''") + "'", false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUsers> GetByEMail(string EMail)
        {
            dbhelper h = new dbhelper();
            // Works like GetByUserName on the EMail column, so an address containing a quote is
            // matched literally and a null address searches for ''.
            h.Get_Tabledata("Select * from AspNetUsers where EMail='" + EMail?.Replace("'", "''") + "'", false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUsers> GetLast()
        {
            dbhelper h = new dbhelper();
            // Returns at most one row, the latest by mutiert_am, or an empty list for an empty
            // table.
            h.Get_Tabledata("Select top 1 * from AspNetUsers order by mutiert_am desc", false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUsers> GetLastByMutierer(string Mutierer)
        {
            dbhelper h = new dbhelper();
            // Doubling quotes keeps a value like O'Brien intact inside the literal. A null
            // Mutierer concatenates as empty.
            h.Get_Tabledata("Select top 1 * from AspNetUsers where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUsers> GetbyUserSQL(string SQL)
        {
            dbhelper h = new dbhelper();
            // The caller's statement runs unchanged, and its columns are mapped by name onto
            // AspNetUsers.
            h.Get_Tabledata(SQL, false, true);
            return h.ConvertDataTable<AspNetUsers>(h.dsdaten.Tables[0]).ToList();
        }
        public static void POST(AspNetUsers AspNetUsersdata)
        {
            dbhelper h = new dbhelper();
            // This load supplies the column layout for NewRow. Comparing with the text '-1' keeps
            // existing users out as long as no id equals it.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUsers] where id='-1'");
            DataRow dr = h.dsdaten.Tables[0].NewRow();
            // Every property that has a column of the same name is copied, PasswordHash included.
            // Failures on single properties are caught and skipped.
            AspNetUsersdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetUsersdata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetUsersdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });
            // Adding the row before Update_Tabeldata is what makes the insert part of the table
            // that gets written.
            h.dsdaten.Tables[0].Rows.Add(dr);
            h.Update_Tabeldata();
        }
        public static void PUT(AspNetUsers AspNetUsersdata)
        {
            dbhelper h = new dbhelper();
            // An id containing a quote, such as a'b, is searched as a''b in the literal. The row
            // must exist, or Rows[0] below throws.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUsers] where id='" + AspNetUsersdata.Id.ToString().Replace("'", "''") + "'");
            DataRow dr = h.dsdaten.Tables[0].Rows[0];
            // Every property that maps to a column overwrites the stored value, whereas
            // PUTPassword in AspNetUserRolleController changes only PasswordHash.
            AspNetUsersdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetUsersdata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetUsersdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });

            h.Update_Tabeldata();
        }
        public static void DELETE(AspNetUsers AspNetUsersdata)
        {
            dbhelper h = new dbhelper();
            // The delete runs through the update loader with the quoted id, and no
            // Update_Tabeldata follows.
            h.Get_Tabeldata_for_Update("delete from [AspNetUsers] where id='" + AspNetUsersdata.Id.ToString().Replace("'", "''") + "'");
        }

    }
}
