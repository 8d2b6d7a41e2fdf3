/*
 * Static dbhelper-based access to the Zeiten table: three readers plus POST and PUT writers. Both
 * writers load a DataTable, copy each Zeiten property onto the column of the same name and skip
 * properties without one. They then let dbhelper write the table back, and POST reports the
 * highest ID as the new row's.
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
    public class ZeitenController : ControllerBase
    {
        public static List<Zeiten> GetAllData()
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from Zeiten order by reihenfolge", false, true);
            return s.ConvertDataTable<Zeiten>(s.dsdaten.Tables[0]).ToList();
        }
        public static List<Zeiten> GetAllAktiveData()
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from Zeiten where aktiv=1 order by reihenfolge", false, true);
            return s.ConvertDataTable<Zeiten>(s.dsdaten.Tables[0]).ToList();
        }
        /// <summary>
        /// Returns a list of at most one row: the Zeiten row this mutierer changed last by
        /// mutiert_am, or an empty list if there is none.
        /// </summary>
        public static List<Zeiten> GetLastByMutierer(string Mutierer)
        {
            var s = new dbhelper();
            s.add_sp_param("Mutierer", Mutierer);
            s.Get_Tabledata("Select top 1 * from Zeiten where mutierer=@Mutierer order by mutiert_am desc", false, true);
            return s.ConvertDataTable<Zeiten>(s.dsdaten.Tables[0]).ToList();
        }

        public static int POST(Zeiten Zeitendata)
        {
            var s = new dbhelper();
            // The id=-1 filter loads the table's columns, not its rows. The new row is then built
            // from that schema.
            s.Get_Tabeldata_for_Update("Select top 1 * from [Zeiten] where id=-1", false, true);
            var dr = s.dsdaten.Tables[0].NewRow();
            Zeitendata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    dr[f.Name] = f.GetValue(Zeitendata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            s.dsdaten.Tables[0].Rows.Add(dr);
            s.Update_Tabeldata();
            // The highest Zeiten ID, read with a fresh dbhelper after the write, is returned as
            // the ID of the row just added.
            return new dbhelper().Get_MaxID("Zeiten");
        }

        public static void PUT(Zeiten Zeitendata)
        {
            var s = new dbhelper();
            s.add_sp_param("ID", Zeitendata.ID.ToString());
            s.Get_Tabeldata_for_Update("Select top 1 * from [Zeiten] where id=@ID", false, true);
            // Rows[0] throws when no row has Zeitendata.ID, so PUT works only for an existing row.
            var dr = s.dsdaten.Tables[0].Rows[0];
            Zeitendata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    dr[f.Name] = f.GetValue(Zeitendata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            s.Update_Tabeldata();
        }
    }
}
