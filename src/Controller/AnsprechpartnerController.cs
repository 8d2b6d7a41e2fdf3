/*
 * Reads and writes rows of the Ansprechpartner table through static methods. Each method creates
 * its own dbhelper, so no connection or data set is shared between calls. Reads run a query with
 * Get_Tabledata and map the first table of dsdaten onto model objects with ConvertDataTable.
 * Writes first load rows with Get_Tabeldata_for_Update, then copy every public property of the
 * model into the column of the same name, then hand the change back with Update_Tabeldata. The
 * load must come first because the row being edited or added lives in the loaded table.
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
    public class AnsprechpartnerController : ControllerBase
    {
        public static List<Ansprechpartner> GetAllData()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from Ansprechpartner", false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        /// <summary>
        /// Builds a display name from name and vorname and sorts by that combined text, so name
        /// Meier and vorname Anna give 'Meier Anna'. Only contacts with aktiv = 1 are returned.
        /// </summary>
        public static List<ViewAnsprechpartner> GetAllAktivData()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("SELECT ID, FirmaID, name + ' ' + vorname AS Ansprechpartner " +
                            "FROM dbo.Ansprechpartner " +
                            "WHERE aktiv = 1 ORDER BY Ansprechpartner", false, true);
            return h.ConvertDataTable<ViewAnsprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Ansprechpartner> GetByID(int ID)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from Ansprechpartner where id=" + ID.ToString(), false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Ansprechpartner> GetByFirmaID(int ID)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select * from Ansprechpartner where aktiv=1 and firmaid="+ ID.ToString(), false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        /// <summary>
        /// Uses the same filter as GetByFirmaID but sorts by surname and then first name, so two
        /// contacts named Meier are ordered by Vorname.
        /// </summary>
        public static List<Ansprechpartner> GetAllAktivDataByFirmaID(int firmaid)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("SELECT * from Ansprechpartner WHERE aktiv = 1 and firmaid="+ firmaid.ToString() +" ORDER BY Name, Vorname", false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        /// <summary>
        /// Returns at most one element, the row with the latest mutiert_am. An empty table gives an
        /// empty list, and for equal timestamps SQL does not fix which row comes first.
        /// </summary>
        public static List<Ansprechpartner> GetLast()
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata("Select top 1 * from Ansprechpartner order by mutiert_am desc", false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        public static List<Ansprechpartner> GetLastByMutierer(string Mutierer)
        {
            dbhelper h = new dbhelper();
            // Single quotes in Mutierer are doubled, so O'Brien goes into the literal as O''Brien
            // and is compared as the text O'Brien. A null Mutierer concatenates as an empty string
            // and matches mutierer=''.
            h.Get_Tabledata("Select top 1 * from Ansprechpartner where mutierer='" + Mutierer?.Replace("'", "''") + "' order by mutiert_am desc", false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        /// <summary>
        /// Runs the statement the caller passes without changing it, and maps its result columns by
        /// name onto Ansprechpartner.
        /// </summary>
        public static List<Ansprechpartner> GetbyUserSQL(string SQL)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabledata(SQL, false, true);
            return h.ConvertDataTable<Ansprechpartner>(h.dsdaten.Tables[0]).ToList();
        }
        public static int POST(Ansprechpartner Ansprechpartnerdata)
        {
            dbhelper h = new dbhelper();
            // NewRow below takes its columns from the table loaded here. The filter on id -1 keeps
            // existing records out of that table as long as no record has that id.
            h.Get_Tabeldata_for_Update("Select top 1 * from [Ansprechpartner] where id=-1");
            DataRow dr = h.dsdaten.Tables[0].NewRow();
            // Each public property is written into the column of the same name. A property with no
            // such column, or with a value the column refuses, throws inside the try and is
            // skipped, so that column keeps the new row's default.
            Ansprechpartnerdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Ansprechpartnerdata, null);
                    else
                        dr[f.Name] = f.GetValue(Ansprechpartnerdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });
            // The row joins the table only when it is added here, and Update_Tabeldata sends the
            // table loaded above. The order load, fill, add, update must therefore be kept.
            h.dsdaten.Tables[0].Rows.Add(dr);
            h.Update_Tabeldata();
            // The returned id is whatever Get_MaxID reports for the table, read through a fresh
            // helper after the insert has been written.
            return new dbhelper().Get_MaxID("Ansprechpartner");
        }
        public static void PUT(Ansprechpartner Ansprechpartnerdata)
        {
            dbhelper h = new dbhelper();
            h.Get_Tabeldata_for_Update("Select top 1 * from [Ansprechpartner] where id=" + Ansprechpartnerdata.ID.ToString());
            // A record with the model's ID must exist. If the query returns no row, Rows[0] throws
            // before any column is changed.
            DataRow dr = h.dsdaten.Tables[0].Rows[0];
            Ansprechpartnerdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Ansprechpartnerdata, null);
                    else
                        dr[f.Name] = f.GetValue(Ansprechpartnerdata, null);
                }
                catch (Exception ec)
                {
                    string tmp = ec.Message;
                }
            });

            h.Update_Tabeldata();
        }
        public static void DELETE(Ansprechpartner Ansprechpartnerdata)
        {
            dbhelper h = new dbhelper();
            // The delete statement goes to the helper's update loader and no Update_Tabeldata
            // follows, so the removal rests on that call running the statement.
            h.Get_Tabeldata_for_Update("delete from [Ansprechpartner] where id=" + Ansprechpartnerdata.ID.ToString());
        }
    }
    public class ViewAnsprechpartner
    {
    }

}
