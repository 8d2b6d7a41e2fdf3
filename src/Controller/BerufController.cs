/*
 * Reads and writes the Beruf table and lists the occupations currently on offer. Like the other
 * controllers, each static method uses its own dbhelper, reads map dsdaten.Tables[0] onto Beruf,
 * and writes change a row loaded by Get_Tabeldata_for_Update before sending it back with
 * Update_Tabeldata. GetBerufsangebot joins Beruf to Firma through the FirmaBeruf link table. It
 * finds the occupations that an active, current company offers.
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
    public class BerufController : ControllerBase
    {
        public static List<Beruf> GetAllData()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from Beruf", false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Beruf> GetAllAktiveData()
        {
            dbhelper h = new dbhelper();
            // Returns only rows with aktiv=1, sorted alphabetically by bezeichnung.
            h.Get_Tabledata("Select * from Beruf where aktiv=1 order by bezeichnung", false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Beruf> GetByID(int ID)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from Beruf where id=" + ID.ToString(), false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Beruf> GetLast()
        {
            dbhelper h = new dbhelper();
            // Returns at most one row, the one changed most recently by mutiert_am, or an empty
            // list.
            h.Get_Tabledata("Select top 1 * from Beruf order by mutiert_am desc", false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Beruf> GetLastByMutierer(string Mutierer)
        {
            dbhelper h = new dbhelper();
            // Quotes are doubled so O'Brien is matched as text, and a null Mutierer matches
            // mutierer=''.
            h.Get_Tabledata("Select top 1 * from Beruf where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Beruf> GetbyUserSQL(string SQL)
        {
            dbhelper h = new dbhelper();
            // Runs the caller's statement as given and maps its columns by name onto Beruf.
            h.Get_Tabledata(SQL, false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
        public static int POST(Beruf Berufdata)
        {
            dbhelper h = new dbhelper();
            // NewRow takes its columns from this load, and the id -1 filter keeps existing
            // occupations out of it as long as none has that id.
            h.Get_Tabeldata_for_Update("Select top 1 * from [Beruf] where id=-1");
            DataRow dr = h.dsdaten.Tables[0].NewRow();
            // A property without a matching column, or with a value the column rejects, throws
            // inside the try and is skipped, so that column keeps its default.
            Berufdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Berufdata, null);
                    else
                        dr[f.Name] = f.GetValue(Berufdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });
            // The row has to be added before Update_Tabeldata, which writes only what the loaded
            // table holds.
            h.dsdaten.Tables[0].Rows.Add(dr);
            h.Update_Tabeldata();
            // The returned id is what Get_MaxID reports for Beruf after the insert, read through a
            // second helper.
            return new dbhelper().Get_MaxID("Beruf");
        }
        public static void PUT(Beruf Berufdata)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabeldata_for_Update("Select top 1 * from [Beruf] where id=" + Berufdata.ID.ToString());
            // The occupation must exist, or Rows[0] throws before any column is copied.
            DataRow dr = h.dsdaten.Tables[0].Rows[0];
            Berufdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Berufdata, null);
                    else
                        dr[f.Name] = f.GetValue(Berufdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });

            h.Update_Tabeldata();
        }
        public static void DELETE(Beruf Berufdata)
        {
            dbhelper h = new dbhelper();
            // The delete is handed to the update loader and no Update_Tabeldata follows, so the
            // removal depends on that call running it.
            h.Get_Tabeldata_for_Update("delete from [Beruf] where id=" + Berufdata.ID.ToString());
        }

        public static List<Beruf> GetBerufsangebot()
        {
            dbhelper h = new dbhelper();
            string mySql = "";
            // DISTINCT collapses repeats, so an occupation linked to three qualifying companies
            // yields one row. Only ID and bezeichnung are selected, so other Beruf properties get
            // no value from this query.
            mySql = "SELECT  distinct dbo.Beruf.ID, dbo.Beruf.bezeichnung ";
            mySql += "FROM  dbo.FirmaBeruf INNER JOIN ";
            mySql += "dbo.Firma ON dbo.FirmaBeruf.firmaID = dbo.Firma.ID INNER JOIN ";
            mySql += "dbo.Beruf ON dbo.FirmaBeruf.berufID = dbo.Beruf.ID ";
            // All four tests must hold: the occupation, the company link and the company must be
            // active, and the company must be marked aktuell. Dropping any one of them lets offers
            // from inactive or outdated entries into the list.
            mySql += "WHERE(dbo.Beruf.aktiv = 1) AND(dbo.FirmaBeruf.aktiv = 1) AND(dbo.Firma.aktiv = 1) AND(dbo.Firma.aktuell = 1) order by dbo.beruf.bezeichnung";
            h.Get_Tabledata(mySql, false, true);
            return h.ConvertDataTable<Beruf>(h.dsdaten.Tables[0]).ToList();
        }
    }
}
