/*
 * Gives read, update and delete access to View_Admin_Firmen, and has no insert method. Each call
 * makes a new Helper.dbhelper. Reads pass SQL to Get_Tabledata and map Tables[0] of dsdaten to
 * View_Admin_Firmen objects through ConvertDataTable. PUT loads the row by ID through
 * Get_Tabeldata_for_Update, copies the object's public properties into columns of the same name
 * and calls Update_Tabeldata.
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
    public class View_Admin_FirmenController : ControllerBase
    {
        public static List<View_Admin_Firmen> GetAllData()
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata("Select * from View_Admin_Firmen", false, true);

            return hh.ConvertDataTable<View_Admin_Firmen>(hh.dsdaten.Tables[0]);

        }


        public static List<View_Admin_Firmen> GetByID(int ID)
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata($"Select * from View_Admin_Firmen where id={ID}", false, true);

            return hh.ConvertDataTable<View_Admin_Firmen>(hh.dsdaten.Tables[0]);

        }

        public static List<View_Admin_Firmen> GetLast()
        {
            var hh = new Helper.dbhelper();

            // Only the row with the latest mutiert_am is returned, so the list has one element, or
            // none when there are no rows.
            hh.Get_Tabledata("Select top 1 * from View_Admin_Firmen order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<View_Admin_Firmen>(hh.dsdaten.Tables[0]);

        }
        public static List<View_Admin_Firmen> GetLastByMutierer(string Mutierer)
        {
            var hh = new Helper.dbhelper();

            // Quotes are doubled inside the literal, so u'v becomes u''v, and a null name matches
            // mutierer=''.
            hh.Get_Tabledata($"Select top 1 * from View_Admin_Firmen where mutierer='{Mutierer?.Replace("'", "''")}' order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<View_Admin_Firmen>(hh.dsdaten.Tables[0]);

        }

        public static List<View_Admin_Firmen> GetbyUserSQL(string SQL)
        {
            var hh = new Helper.dbhelper();

            // The given SQL runs unchanged, and its columns must map onto View_Admin_Firmen
            // properties.
            hh.Get_Tabledata($"{SQL}", false, true);

            return hh.ConvertDataTable<View_Admin_Firmen>(hh.dsdaten.Tables[0]);

        }

        public static void PUT(View_Admin_Firmen View_Admin_Firmendata)
        {
            var HH = new Helper.dbhelper();

            HH.Get_Tabeldata_for_Update($"Select top 1 * from [View_Admin_Firmen] where id={View_Admin_Firmendata.ID}");

            // A row with this ID must come back. Without one, Rows[0] throws
            // IndexOutOfRangeException.
            var dr = HH.dsdaten.Tables[0].Rows[0];

            View_Admin_Firmendata.GetType().GetProperties().ToList().ForEach(f =>
            {
                // Each property is set in its own try, so one that has no matching column is
                // skipped and the rest are still copied.
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(View_Admin_Firmendata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(View_Admin_Firmendata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });


            HH.Update_Tabeldata();

        }


        public static void DELETE(View_Admin_Firmen View_Admin_Firmendata)
        {
            var HH = new Helper.dbhelper();

            // The delete text is passed only to Get_Tabeldata_for_Update, with no Update_Tabeldata
            // step after it.
            HH.Get_Tabeldata_for_Update($"delete from [View_Admin_Firmen] where id={View_Admin_Firmendata.ID}");

        }


    }
}
