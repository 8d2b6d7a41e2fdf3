/*
 * Provides static read, insert, update and delete helpers for the AspNetRoles table, like the
 * Anrede controller, each running on its own dbhelper instance. Unlike the integer-keyed table,
 * updates and deletes quote Id as a string literal. POST returns no key.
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
    public class AspNetRolesController : ControllerBase
    {
        public static List<AspNetRoles> GetAllData()
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from AspNetRoles", false, true);
            return s.ConvertDataTable<BWPMModels.AspNetRoles>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetRoles> GetByID(int ID)
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from AspNetRoles where id=" + ID, false, true);
            return s.ConvertDataTable<BWPMModels.AspNetRoles>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetRoles> GetByName(string Name)
        {
            var s = new dbhelper();
            // Name is matched as a quoted literal with apostrophes doubled; a null name matches
            // only an empty name.
            s.Get_Tabledata("Select * from AspNetRoles where name='" + Name?.Replace("'", "''") + "'", false, true);
            return s.ConvertDataTable<BWPMModels.AspNetRoles>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetRoles> GetLast()
        {
            var s = new dbhelper();
            // An empty table gives an empty list; otherwise the list holds the one role with the
            // latest mutiert_am.
            s.Get_Tabledata("Select top 1 * from AspNetRoles order by mutiert_am desc", false, true);
            return s.ConvertDataTable<BWPMModels.AspNetRoles>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetRoles> GetLastByMutierer(string Mutierer)
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select top 1 * from AspNetRoles where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return s.ConvertDataTable<BWPMModels.AspNetRoles>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<AspNetRoles> GetbyUserSQL(string SQL)
        {
            var s = new dbhelper();
            // Runs caller-supplied SQL as given; only columns named like AspNetRoles properties
            // reach the result objects.
            s.Get_Tabledata(SQL, false, true);
            return s.ConvertDataTable<BWPMModels.AspNetRoles>(s.dsdaten.Tables[0]).ToList();
        }

        public static void POST(AspNetRoles AspNetRolesdata)
        {
            var s = new dbhelper();
            // The id -1 makes the fill return zero rows but the full column set, which NewRow and
            // the generated INSERT both need.
            s.Get_Tabeldata_for_Update("Select top 1 * from [AspNetRoles] where id=-1", false, true);
            var dr = s.dsdaten.Tables[0].NewRow();
            var properties = AspNetRolesdata.GetType().GetProperties().ToList();
            // Copies each property into its same-named column; a property without a column throws
            // and is passed over by the catch.
            properties.ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetRolesdata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetRolesdata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            s.dsdaten.Tables[0].Rows.Add(dr);
            // Nothing is returned, unlike the integer-keyed POST, because no maximum ID is read.
            s.Update_Tabeldata();
        }

        public static void PUT(AspNetRoles AspNetRolesdata)
        {
            var s = new dbhelper();
            // Id is turned into text and quoted with apostrophes doubled, e.g. a'b becomes 'a''b'.
            s.Get_Tabeldata_for_Update("Select top 1 * from [AspNetRoles] where id='" + Convert.ToString(AspNetRolesdata.Id)?.Replace("'", "''") + "'", false, true);
            // Rows[0] throws when the Id matches no role.
            var dr = s.dsdaten.Tables[0].Rows[0];
            var properties = AspNetRolesdata.GetType().GetProperties().ToList();
            properties.ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(AspNetRolesdata, null);
                    else
                        dr[f.Name] = f.GetValue(AspNetRolesdata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            s.Update_Tabeldata();
        }

        public static void DELETE(AspNetRoles AspNetRolesdata)
        {
            var s = new dbhelper();
            // The delete runs during the adapter's fill, and nothing reports how many rows were
            // removed.
            s.Get_Tabeldata_for_Update("delete from [AspNetRoles] where id='" + Convert.ToString(AspNetRolesdata.Id)?.Replace("'", "''") + "'", false, true);
        }
    }
}
