/*
 * Reads and writes the AspNetUserRoles assignment table. Every static method builds its own
 * dbhelper, reads map dsdaten.Tables[0] onto AspNetUserRoles, and writes copy model properties
 * into a loaded DataRow before Update_Tabeldata. A row here is identified by the pair of user id
 * and role id. PUT and DELETE pass that pair as named parameters through add_sp_param before the
 * statement runs.
 */
using BlazorApp.Helper;
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BlazorApp.Controller
{
    public class AspNetUserRolesController : ControllerBase
    {
        public static List<AspNetUserRoles> GetAllData()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from AspNetUserRoles", false, true);
            return h.ConvertDataTable<AspNetUserRoles>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRoles> GetByID(int ID)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from AspNetUserRoles where id=" + ID.ToString(), false, true);
            return h.ConvertDataTable<AspNetUserRoles>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRoles> GetLast()
        {
            dbhelper h = new dbhelper();
            // Returns at most one row, the one with the latest mutiert_am; an empty table gives an
            // empty list.
            h.Get_Tabledata("Select top 1 * from AspNetUserRoles order by mutiert_am desc", false, true);
            return h.ConvertDataTable<AspNetUserRoles>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRoles> GetLastByMutierer(string Mutierer)
        {
            dbhelper h = new dbhelper();
            // Quotes in Mutierer are doubled, so O'Brien is matched as literal text. A null value
            // concatenates as an empty string and matches mutierer=''.
            h.Get_Tabledata("Select top 1 * from AspNetUserRoles where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return h.ConvertDataTable<AspNetUserRoles>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetUserRoles> GetbyUserSQL(string SQL)
        {
            dbhelper h = new dbhelper();
            // The caller's statement runs as given, and its columns are mapped by name onto
            // AspNetUserRoles.
            h.Get_Tabledata(SQL, false, true);
            return h.ConvertDataTable<AspNetUserRoles>(h.dsdaten.Tables[0]).ToList();
        }
        public static void POST(AspNetUserRoles AspNetUserRolesdata)
        {
            dbhelper h = new dbhelper();
            // NewRow below takes its column layout from this load. Filtering on the text '-1'
            // keeps existing assignments out as long as no userid equals it.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUserRoles] where userid='-1'");
            DataRow dr = h.dsdaten.Tables[0].NewRow();
            // A property with no matching column, or with a value the column rejects, throws
            // inside the try and is skipped, so that column keeps its default.
            AspNetUserRolesdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetUserRolesdata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetUserRolesdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });
            h.dsdaten.Tables[0].Rows.Add(dr);
            // No id is read back after the insert, because the user and role ids that identify the
            // new row already come from the caller's model.
            h.Update_Tabeldata();
        }
        // PreviousRoleId names the assignment of the user that gets the new role; without it, the user's first one does.
        public static void PUT(AspNetUserRoles AspNetUserRolesdata, string PreviousRoleId = null)
        {
            dbhelper h = new dbhelper();
            // Both parameters are registered before Get_Tabeldata_for_Update runs the statement
            // that refers to @UserId and @RoleId.
            h.add_sp_param("UserId", AspNetUserRolesdata.UserId);
            h.add_sp_param("RoleId", PreviousRoleId);
            // When @RoleId is the empty string, the OR makes every row of the user match and top 1
            // picks one of them. Otherwise only the row with that role id matches.
            h.Get_Tabeldata_for_Update("Select top 1 * from [AspNetUserRoles] where userid=@UserId and (@RoleId='' or roleid=@RoleId)");
            // At least one matching row must exist, or Rows[0] throws and nothing is written.
            DataRow dr = h.dsdaten.Tables[0].Rows[0];
            // The loop also copies the model's UserId and RoleId onto the selected row. For a user
            // with roles A and B, PreviousRoleId B and a model carrying RoleId C turn the B
            // assignment into C and leave A untouched.
            AspNetUserRolesdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetUserRolesdata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetUserRolesdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });

            h.Update_Tabeldata();
        }
        public static void DELETE(AspNetUserRoles AspNetUserRolesdata)
        {
            dbhelper h = new dbhelper();
            h.add_sp_param("UserId", AspNetUserRolesdata.UserId);
            h.add_sp_param("RoleId", AspNetUserRolesdata.RoleId);
            // Both ids must match, so only that single role of that user is removed. The statement
            // is run by the update loader and no Update_Tabeldata follows.
            h.Get_Tabeldata_for_Update("delete from [AspNetUserRoles] where userid=@UserId and roleid=@RoleId");
        }

    }
}
