/*
 * Reads and changes rows of the Klassentyp table with a new Helper.dbhelper per call. Queries run
 * through Get_Tabledata, and Tables[0] of dsdaten is turned into Klassentyp objects by
 * ConvertDataTable. POST and PUT set a DataRow from the object's public properties, matched to
 * columns by name, before Update_Tabeldata saves it. POST returns the table's highest ID after the
 * insert.
 */
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Helper = BlazorApp.Helper;

namespace BlazorApp.Controller
{
    public class KlassentypController : ControllerBase
    {
        public static List<Klassentyp> GetAllData()
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata("Select * from Klassentyp", false, true);

            return hh.ConvertDataTable<Klassentyp>(hh.dsdaten.Tables[0]);

        }

        public static List<Klassentyp> GetAllAktiveData()
        {
            var hh = new Helper.dbhelper();

            // Only types flagged aktiv=1 are returned, and the list is empty when there are none.
            hh.Get_Tabledata($"Select * from Klassentyp where aktiv=1", false, true);

            return hh.ConvertDataTable<Klassentyp>(hh.dsdaten.Tables[0]);

        }
        public static List<Klassentyp> GetByID(int ID)
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata($"Select * from Klassentyp where id={ID}", false, true);

            return hh.ConvertDataTable<Klassentyp>(hh.dsdaten.Tables[0]);

        }

        public static List<Klassentyp> GetLast()
        {
            var hh = new Helper.dbhelper();

            // Only the Klassentyp with the latest mutiert_am is returned, as a one-element list,
            // or an empty list if the table has no rows.
            hh.Get_Tabledata("Select top 1 * from Klassentyp order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Klassentyp>(hh.dsdaten.Tables[0]);

        }
        public static List<Klassentyp> GetLastByMutierer(string Mutierer)
        {
            var hh = new Helper.dbhelper();

            // Doubling quotes keeps the value inside the SQL literal, so m'n becomes m''n, and
            // null becomes an empty match.
            hh.Get_Tabledata($"Select top 1 * from Klassentyp where mutierer='{Mutierer?.Replace("'", "''")}' order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Klassentyp>(hh.dsdaten.Tables[0]);

        }

        public static List<Klassentyp> GetbyUserSQL(string SQL)
        {
            var hh = new Helper.dbhelper();

            // The query text is used verbatim, so its result columns must line up with Klassentyp
            // properties.
            hh.Get_Tabledata($"{SQL}", false, true);

            return hh.ConvertDataTable<Klassentyp>(hh.dsdaten.Tables[0]);

        }


        public static int POST(Klassentyp Klassentypdata)
        {
            var HH = new Helper.dbhelper();


            // The id=-1 filter fetches the column layout that NewRow needs for the new Klassentyp
            // row.
            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Klassentyp] where id=-1");

            var dr = HH.dsdaten.Tables[0].NewRow();

            Klassentypdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                // Errors for a single property are caught and dropped, so columns without a
                // matching value keep their defaults.
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Klassentypdata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Klassentypdata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });

            // Adding the row before the save is what makes Update_Tabeldata insert it.
            HH.dsdaten.Tables[0].Rows.Add(dr);

            HH.Update_Tabeldata();

            // The new row's ID is taken as the highest ID in Klassentyp, read through another
            // helper instance.
            return new Helper.dbhelper().Get_MaxID("Klassentyp");
        }


        public static void PUT(Klassentyp Klassentypdata)
        {
            var HH = new Helper.dbhelper();

            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Klassentyp] where id={Klassentypdata.ID}");

            // The Klassentyp must already exist, or Rows[0] on the empty result throws
            // IndexOutOfRangeException.
            var dr = HH.dsdaten.Tables[0].Rows[0];

            Klassentypdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Klassentypdata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Klassentypdata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });


            HH.Update_Tabeldata();

        }


        public static void DELETE(Klassentyp Klassentypdata)
        {
            var HH = new Helper.dbhelper();

            // Nothing beyond Get_Tabeldata_for_Update receives the delete statement, and no save
            // step follows.
            HH.Get_Tabeldata_for_Update($"delete from [Klassentyp] where id={Klassentypdata.ID}");

        }


    }
}
