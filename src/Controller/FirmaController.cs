/*
 * Reads, creates, updates and deletes rows of the Firma table, using a fresh Helper.dbhelper for
 * every call and turning result tables into Firma objects with ConvertDataTable. The read methods
 * pass SQL text to Get_Tabledata and convert Tables[0] of dsdaten. The write methods load a table
 * through Get_Tabeldata_for_Update, change one DataRow and save it with Update_Tabeldata. POST and
 * PUT copy every public property into the column of the same name, so property and column names
 * must match. GetByUserID calls POST to create a record for a user who has none yet.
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
    public class FirmaController : ControllerBase
    {
        public static List<Firma> GetAllData()
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata("Select * from Firma", false, true);

            return hh.ConvertDataTable<Firma>(hh.dsdaten.Tables[0]);

        }


        public static List<Firma> GetByID(int ID)
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata($"Select * from Firma where id={ID}", false, true);

            return hh.ConvertDataTable<Firma>(hh.dsdaten.Tables[0]);

        }

        public static List<Firma> GetLast()
        {
            var hh = new Helper.dbhelper();

            // Rows are sorted newest first by mutiert_am and only one is taken, so the list holds
            // at most the most recently changed Firma, or is empty if the table is.
            hh.Get_Tabledata("Select top 1 * from Firma order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Firma>(hh.dsdaten.Tables[0]);

        }
        public static List<Firma> GetLastByMutierer(string Mutierer)
        {
            var hh = new Helper.dbhelper();

            // Single quotes are doubled so the name stays inside the SQL string literal, so a'b
            // becomes a''b. A null Mutierer interpolates as an empty string, giving mutierer=''.
            hh.Get_Tabledata($"Select top 1 * from Firma where mutierer='{Mutierer?.Replace("'", "''")}' order by mutiert_am desc", false, true);

            return hh.ConvertDataTable<Firma>(hh.dsdaten.Tables[0]);

        }

        public static List<Firma> GetbyUserSQL(string SQL)
        {
            var hh = new Helper.dbhelper();

            // The caller's text runs as given, so it must return columns that ConvertDataTable can
            // map onto Firma.
            hh.Get_Tabledata($"{SQL}", false, true);

            return hh.ConvertDataTable<Firma>(hh.dsdaten.Tables[0]);

        }

        public static List<Firma> GetByUserID(string UserID)
        {
            var hh = new Helper.dbhelper();

            hh.Get_Tabledata($"Select * from Firma where userid='{UserID?.Replace("'", "''")}'", false, true);

            // The first lookup for a user who has no Firma row creates one: active, created and
            // changed now, with the user ID as both userid and mutierer.
            if (hh.dsdaten.Tables[0].Rows.Count == 0)
            {
                Firma F = new Firma();
                F.aktiv = true;
                F.erstellt_am = System.DateTime.Now;
                F.mutierer = UserID;
                F.mutiert_am = System.DateTime.Now;
                F.userid = UserID;
                POST(F);
                // The query runs again so that it reads the row POST just wrote, and the caller
                // gets the new record instead of an empty list.
                hh.Get_Tabledata($"Select * from Firma where userid='{UserID?.Replace("'", "''")}'", false, true);
            }

            return hh.ConvertDataTable<Firma>(hh.dsdaten.Tables[0]);

        }

        public static int POST(Firma Firmadata)
        {
            var HH = new Helper.dbhelper();


            // The id=-1 filter loads the Firma column layout for the insert. NewRow below builds a
            // row with those columns but does not add it yet.
            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Firma] where id=-1");

            var dr = HH.dsdaten.Tables[0].NewRow();

            Firmadata.GetType().GetProperties().ToList().ForEach(f =>
            {
                // A property with no matching column, or a value the column rejects, throws here
                // and is skipped, so the remaining properties are still copied.
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Firmadata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Firmadata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });

            // The row is attached to the table before Update_Tabeldata so that the save sees it as
            // a new row.
            HH.dsdaten.Tables[0].Rows.Add(dr);

            HH.Update_Tabeldata();

            // The new record's ID is read back as the table's highest ID, through a second helper
            // instance.
            return new Helper.dbhelper().Get_MaxID("Firma");
        }


        public static void PUT(Firma Firmadata)
        {
            var HH = new Helper.dbhelper();

            HH.Get_Tabeldata_for_Update($"Select top 1 * from [Firma] where id={Firmadata.ID}");

            // Rows[0] needs a Firma with this ID to exist. With none, the collection is empty and
            // this throws IndexOutOfRangeException.
            var dr = HH.dsdaten.Tables[0].Rows[0];

            Firmadata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    if (f.PropertyType == typeof(DateTime))
                    {
                        dr[f.Name] = (DateTime)f.GetValue(Firmadata, null);
                    }
                    else
                    {
                        dr[f.Name] = f.GetValue(Firmadata, null);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            });


            HH.Update_Tabeldata();

        }


        public static void DELETE(Firma Firmadata)
        {
            var HH = new Helper.dbhelper();

            // The delete statement is handed to Get_Tabeldata_for_Update, and no Update_Tabeldata
            // call follows, unlike in POST and PUT.
            HH.Get_Tabeldata_for_Update($"delete from [Firma] where id={Firmadata.ID}");

        }


    }
}
