/*
 * Reads and writes rows of the Anrede table through dbhelper, using a new helper for each call so
 * the methods share no state. Reads pass a complete SQL string to Get_Tabledata, then
 * ConvertDataTable maps the result onto Anrede objects by matching column and property names.
 * Writes first load an editable table with Get_Tabeldata_for_Update, add or change a row from the
 * object's properties by reflection, and then call Update_Tabeldata. That call must come last
 * because it reuses the adapter the load created.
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
    public class AnredeController : ControllerBase
    {
        public static List<Anrede> GetAllData()
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from Anrede", false, true);
            return s.ConvertDataTable<BWPMModels.Anrede>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<Anrede> GetByID(int ID)
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from Anrede where id=" + ID, false, true);
            return s.ConvertDataTable<BWPMModels.Anrede>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<Anrede> GetLast()
        {
            var s = new dbhelper();
            // Returns at most one element, the row with the latest mutiert_am, or an empty list
            // when the table has no rows.
            s.Get_Tabledata("Select top 1 * from Anrede order by mutiert_am desc", false, true);
            return s.ConvertDataTable<BWPMModels.Anrede>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<Anrede> GetLastByMutierer(string Mutierer)
        {
            var s = new dbhelper();
            // Doubling apostrophes keeps the value inside the quoted literal, e.g. a'b becomes
            // 'a''b'; a null Mutierer concatenates as an empty string and so matches mutierer=''.
            s.Get_Tabledata("Select top 1 * from Anrede where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return s.ConvertDataTable<BWPMModels.Anrede>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<Anrede> GetbyUserSQL(string SQL)
        {
            var s = new dbhelper();
            s.Get_Tabledata(SQL, false, true);
            return s.ConvertDataTable<BWPMModels.Anrede>(s.dsdaten.Tables[0]).ToList();
        }

        public static int POST(Anrede Anrededata)
        {
            var s = new dbhelper();
            // No row has id -1, so this loads only the column schema; NewRow then has every Anrede
            // column, and the command builder can derive an INSERT from this select.
            s.Get_Tabeldata_for_Update("Select top 1 * from [Anrede] where id=-1", false, true);
            var dr = s.dsdaten.Tables[0].NewRow();
            var properties = Anrededata.GetType().GetProperties().ToList();
            properties.ForEach(f =>
            {
                // A property with no same-named column makes the indexer throw; the catch skips
                // it, so that column keeps its default and the remaining properties are still
                // copied.
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Anrededata, null);
                    else
                        dr[f.Name] = f.GetValue(Anrededata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            s.dsdaten.Tables[0].Rows.Add(dr);
            s.Update_Tabeldata();
            // Reads the ID on a separate helper, so the result table held by s is not replaced.
            return new dbhelper().Get_MaxID("Anrede");
        }

        public static void PUT(Anrede Anrededata)
        {
            var s = new dbhelper();
            s.Get_Tabeldata_for_Update("Select top 1 * from [Anrede] where id=" + Anrededata.ID, false, true);
            // Throws if no row has this ID, so the record must already exist.
            var dr = s.dsdaten.Tables[0].Rows[0];
            var properties = Anrededata.GetType().GetProperties().ToList();
            properties.ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Anrededata, null);
                    else
                        dr[f.Name] = f.GetValue(Anrededata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            s.Update_Tabeldata();
        }

        public static void DELETE(Anrede Anrededata)
        {
            var s = new dbhelper();
            // The delete statement is handed to the adapter as its select command and runs when
            // Fill executes it; no rows come back.
            s.Get_Tabeldata_for_Update("delete from [Anrede] where id=" + Anrededata.ID, false, true);
        }
    }
}
