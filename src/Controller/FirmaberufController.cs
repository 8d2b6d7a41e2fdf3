/*
 * Gives static read, insert, update and delete access to the Firmaberuf table, with a new
 * Helper.dbhelper for each call. Queries go through Get_Tabledata, and Tables[0] of dsdaten is
 * converted into Firmaberuf objects by ConvertDataTable. Inserts and updates load the table
 * through Get_Tabeldata_for_Update, set one DataRow from the object's public properties by column
 * name, and save it with Update_Tabeldata. The two Aktive lookups return only rows with aktiv=1
 * for one Firma or one Ansprechpartner.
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
    public class FirmaberufController : ControllerBase
    {
        public static List<Firmaberuf> GetAllData()
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata("Select * from Firmaberuf", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }


        public static List<Firmaberuf> GetByID(int ID)
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata($"Select * from Firmaberuf where id={ID}", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }

        public static List<BWPMModels.Firmaberuf> GetAllAktiveByFirmaID(int ID)
        {
            var hh = new Helper.dbhelper();

            // ID is an int, so only digits enter the SQL text. Inactive rows of that Firma are
            // left out, and an unknown ID gives an empty list.
            hh.Get_Tabledata($"Select * from Firmaberuf where aktiv=1 and firmaid={ID}", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }

        public static List<BWPMModels.Firmaberuf> GetAllAktiveByAnsprechpartnerID(int ID)
        {
            var hh = new Helper.dbhelper();

            // This uses the same active-only filter as the Firma lookup, keyed on
            // ansprechpartnerid.
            hh.Get_Tabledata($"Select * from Firmaberuf where aktiv=1 and ansprechpartnerid={ID}", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }

        public static List<Firmaberuf> GetLast()
        {
            var hh = new Helper.dbhelper();

            // Sorting by mutiert_am descending with top 1 yields the single most recently changed
            // row, or an empty list for an empty table.
            hh.Get_Tabledata("Select top 1 * from Firmaberuf order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }
        public static List<Firmaberuf> GetLastByMutierer(string Mutierer)
        {
            var hh = new Helper.dbhelper();

            // Quotes in the name are doubled to keep it inside the literal, so x'y becomes x''y. A
            // null name becomes mutierer=''.
            hh.Get_Tabledata($"Select top 1 * from Firmaberuf where mutierer='{Mutierer?.Replace("'", "''")}' order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }

        public static List<Firmaberuf> GetbyUserSQL(string SQL)
        {
            var hh = new Helper.dbhelper();

            // The SQL is executed exactly as supplied, and its columns must match Firmaberuf
            // properties for the conversion.
            hh.Get_Tabledata($"{SQL}", false, true);

            return hh.ConvertDataTable<Firmaberuf>(hh.dsdaten.Tables[0]);

        }


        public static int POST(Firmaberuf Firmaberufdata)
        {
            var HH = new Helper.dbhelper();


            // No row is expected for id=-1. The query serves to give the table its columns, so
            // that NewRow produces a row shaped like Firmaberuf.
            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Firmaberuf] where id=-1");

            var dr = HH.dsdaten.Tables[0].NewRow();

            Firmaberufdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                // Each property is copied in its own try, so a name without a column or a value
                // the column refuses is dropped silently and the loop goes on.
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Firmaberufdata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Firmaberufdata, null);
                    }
                }
                catch(Exception ex)
                {
                    var message = ex.Message;
                }
            });

            // The row must be in the table before Update_Tabeldata, or it would not be saved.
            HH.dsdaten.Tables[0].Rows.Add(dr);

            HH.Update_Tabeldata();

            // The return value is the table's highest ID, read by a separate helper after the
            // save, and it is taken as the new row's ID.
            return new Helper.dbhelper().Get_MaxID("Firmaberuf");
        }


        public static void PUT(Firmaberuf Firmaberufdata)
        {
            var HH = new Helper.dbhelper();

            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Firmaberuf] where id={Firmaberufdata.ID}");

            // This assumes the row with this ID exists. If it does not, Rows[0] throws
            // IndexOutOfRangeException before anything is changed.
            var dr = HH.dsdaten.Tables[0].Rows[0];

            Firmaberufdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Firmaberufdata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Firmaberufdata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });


            HH.Update_Tabeldata();

        }


        public static void DELETE(Firmaberuf Firmaberufdata)
        {
            var HH = new Helper.dbhelper();

            // Only Get_Tabeldata_for_Update receives the delete text, and there is no
            // Update_Tabeldata step afterwards.
            HH.Get_Tabeldata_for_Update($"delete from [Firmaberuf] where id={Firmaberufdata.ID}");

        }


    }
}
