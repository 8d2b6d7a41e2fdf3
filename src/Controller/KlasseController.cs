/*
 * Reads and writes rows of the Klasse table and runs one class check through the same helper. Each
 * method makes its own Helper.dbhelper, runs SQL with Get_Tabledata and maps Tables[0] of dsdaten
 * to Klasse objects using ConvertDataTable. POST and PUT fill a DataRow by reflection, setting
 * each column named like a Klasse property, and save it with Update_Tabeldata.
 * Klassenpruefung_Schueler hands the name chkklasse and a one-row parameter table to Get_Tabledata
 * and returns the DataTable it gets back, without converting it.
 */
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Helper = BlazorApp.Helper;

namespace BlazorApp.Controller
{
    public class KlasseController : ControllerBase
    {
        public static List<Klasse> GetAllData()
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata("Select * from Klasse", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }

        public static List<Klasse> GetAllActiveData()
        {
            var hh = new Helper.dbhelper();

            // Only rows with aktiv=1 are returned. GetAllData above returns inactive classes as
            // well.
            hh.Get_Tabledata("Select * from Klasse where aktiv=1", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }
        public static List<Klasse> GetByID(int ID)
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata($"Select * from Klasse where id={ID}", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }

        public static List<Klasse> GetByLehrerID(int ID)
        {
            var hh = new Helper.dbhelper();

            // Only active classes of the given Lehrer are returned. A Lehrer with none yields an
            // empty list.
            hh.Get_Tabledata($"Select * from Klasse where aktiv=1 and lehrerid={ID}", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }

        public static List<Klasse> GetLast()
        {
            var hh = new Helper.dbhelper();

            // Sorting by mutiert_am descending with top 1 gives the single latest-changed Klasse,
            // or no element at all.
            hh.Get_Tabledata("Select top 1 * from Klasse order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }
        public static List<Klasse> GetLastByMutierer(string Mutierer)
        {
            var hh = new Helper.dbhelper();

            // Doubling single quotes keeps the name a single literal, so p'q becomes p''q. A null
            // value produces mutierer=''.
            hh.Get_Tabledata($"Select top 1 * from Klasse where mutierer='{Mutierer?.Replace("'", "''")}' order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }

        public static List<Klasse> GetbyUserSQL(string SQL)
        {
            var hh = new Helper.dbhelper();

            // The supplied text is run unchanged, and the columns it returns decide which Klasse
            // properties get filled.
            hh.Get_Tabledata($"{SQL}", false, true);

            return hh.ConvertDataTable<Klasse>(hh.dsdaten.Tables[0]);

        }


        public static int POST(Klasse Klassedata)
        {
            var HH = new Helper.dbhelper();


            // Selecting id=-1 gives the table the Klasse columns for NewRow, which creates a
            // detached row with that layout.
            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Klasse] where id=-1");

            var dr = HH.dsdaten.Tables[0].NewRow();

            Klassedata.GetType().GetProperties().ToList().ForEach(f =>
            {
                // A failure on one property, such as a missing column or an incompatible value, is
                // caught, so only that column stays unset.
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Klassedata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Klassedata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });

            // The row is added so that Update_Tabeldata finds it as an insert.
            HH.dsdaten.Tables[0].Rows.Add(dr);

            HH.Update_Tabeldata();

            // A separate helper returns the highest Klasse ID after the save, and this is taken as
            // the inserted row's ID.
            return new Helper.dbhelper().Get_MaxID("Klasse");
        }


        public static void PUT(Klasse Klassedata)
        {
            var HH = new Helper.dbhelper();

            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Klasse] where id={Klassedata.ID}");

            // A Klasse with this ID is required. An empty result makes Rows[0] throw
            // IndexOutOfRangeException.
            var dr = HH.dsdaten.Tables[0].Rows[0];

            Klassedata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Klassedata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Klassedata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });


            HH.Update_Tabeldata();

        }
        /// <summary>
        /// The parameter table has Paramname and Paramvalue columns and one row, Param1, holding
        /// the class ID as text, so class 12 gives Param1 = "12".
        /// </summary>
        public static DataTable Klassenpruefung_Schueler(int KlasseID)
        {
            var HH = new Helper.dbhelper();

            DataTable dt = new DataTable();
            dt.Columns.Clear();
            dt.Rows.Clear();
            dt.Columns.Add("Paramname");
            dt.Columns.Add("Paramvalue");
            DataRow ddr = dt.NewRow();
            ddr[0] = "Param1";
            ddr[1] = KlasseID.ToString();
            dt.Rows.Add(ddr);

            // Unlike the queries above, this call passes true and false for the flags, together
            // with the parameter table, and the result comes back as a raw DataTable.
            return HH.Get_Tabledata("chkklasse", true, false, sp_params: dt);

        }

        public static void DELETE(Klasse Klassedata)
        {
            var HH = new Helper.dbhelper();

            // The delete text goes only to Get_Tabeldata_for_Update, and no Update_Tabeldata call
            // follows.
            HH.Get_Tabeldata_for_Update($"delete from [Klasse] where id={Klassedata.ID}");

        }


    }
}
