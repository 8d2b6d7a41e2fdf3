/*
 * Reads, writes and soft-deletes allocation rows of the Zuteilung table and its views, and calls
 * two stored procedures used for allocating. Each method creates its own dbhelper, has it fill the
 * dsdaten DataSet, then maps the first table of that DataSet to a list of model objects, so no
 * connection or state is shared between calls. Queries by key or "top 1" still return a list,
 * which is empty when nothing matches. POST and PUT copy model properties by name into a DataRow
 * and then let the helper write the pending changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using BWPMModels;
namespace BlazorApp.Controller
{
    public class ZuteilungController : ControllerBase
    {
        /// <summary>
        /// Doubles each single quote so a string can sit inside a '...' literal of the SQL text,
        /// for example it's becomes it''s; null becomes the empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
        public static List<BWPMModels.Zuteilung> GetAllData()
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Plain queries here pass false, true, while the procedure calls further down pass
            // true, false together with the procedure name as the text.
            db.Get_Tabledata("Select * from Zuteilung", false, true);
            // The helper leaves its result in dsdaten, so the first table there is the one this
            // query just filled.
            return db.ConvertDataTable<BWPMModels.Zuteilung>(db.dsdaten.Tables[0]);
        }
        public static List<BWPMModels.Zuteilung> GetByID(int ID)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // ID is an int, so the concatenated text holds only digits and an optional minus sign.
            db.Get_Tabledata("Select * from Zuteilung where id=" + ID.ToString(), false, true);
            return db.ConvertDataTable<BWPMModels.Zuteilung>(db.dsdaten.Tables[0]);
        }
        public static List<BWPMModels.ZuteilungView> GetZuteilungBySchuelerID(int ID)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Ordered by prioritaet ascending, so the lowest priority number comes first; the
            // Zuteilung page shows the rows in this order.
            db.Get_Tabledata("Select * from View_Schuelerzuteilung where schuelerid=" + ID.ToString() + " order by prioritaet", false, true);
            return db.ConvertDataTable<BWPMModels.ZuteilungView>(db.dsdaten.Tables[0]);
        }
        public static List<BWPMModels.View_Zuteilung> GetZuteilungen(string SchuelerNr, string BerufID)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Both values are compared as quoted strings, and rows whose id equals SchuelerNr are
            // left out.
            db.Get_Tabledata("Select * from View_Zugeteilt where BerufID='" + SqlText(BerufID) + "' and id<>'" + SqlText(SchuelerNr) + "'", false, true);
            return db.ConvertDataTable<BWPMModels.View_Zuteilung>(db.dsdaten.Tables[0]);
        }

        public static List<BWPMModels.Zuteilung> GetLast()
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Most recently changed row by mutiert_am, so the list has at most one element.
            db.Get_Tabledata("Select top 1 * from Zuteilung order by mutiert_am desc", false, true);
            return db.ConvertDataTable<BWPMModels.Zuteilung>(db.dsdaten.Tables[0]);
        }
        public static List<BWPMModels.Zuteilung> GetLastByMutierer(string Mutierer)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Same as GetLast, limited to rows last changed by the given mutierer.
            db.Get_Tabledata("Select top 1 * from Zuteilung where mutierer='" + SqlText(Mutierer) + "' order by mutiert_am desc", false, true);
            return db.ConvertDataTable<BWPMModels.Zuteilung>(db.dsdaten.Tables[0]);
        }

        public static List<BWPMModels.Zuteilung> GetbyUserSQL(string SQL)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // The statement text is run unchanged and its first result table is mapped to
            // Zuteilung.
            db.Get_Tabledata(SQL, false, true);
            return db.ConvertDataTable<BWPMModels.Zuteilung>(db.dsdaten.Tables[0]);
        }
        public static int POST(BWPMModels.Zuteilung Zuteilungdata)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // The id=-1 filter loads the table's columns into an editable table, which NewRow
            // below needs.
            db.Get_Tabeldata_for_Update("Select top 1 * from [Zuteilung] where id=-1", false, true);
            DataRow dr = db.dsdaten.Tables[0].NewRow();
            // Each public property is written to the column of the same name; a property without a
            // matching column throws inside the lambda and is skipped by the empty catch.
            Zuteilungdata.GetType().GetProperties().ToList().ForEach(f => {
                try
                {
                    if (f.PropertyType == typeof(System.DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Zuteilungdata, null);
                    else
                        dr[f.Name] = f.GetValue(Zuteilungdata, null);
                }
                catch (Exception) { }
            });
            db.dsdaten.Tables[0].Rows.Add(dr);
            // Writes the added row to the database.
            db.Update_Tabeldata();
            // The new ID is read back as the highest ID of the table, which the row just added holds.
            return new BlazorApp.Helper.dbhelper().Get_MaxID("Zuteilung");
        }
        public static void PUT(BWPMModels.Zuteilung Zuteilungdata)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            db.Get_Tabeldata_for_Update("Select top 1 * from [Zuteilung] where id=" + Zuteilungdata.ID.ToString(), false, true);
            // Rows[0] needs the row with this ID to exist; with no match the indexer throws
            // IndexOutOfRangeException.
            DataRow dr = db.dsdaten.Tables[0].Rows[0];
            Zuteilungdata.GetType().GetProperties().ToList().ForEach(f => {
                try
                {
                    if (f.PropertyType == typeof(System.DateTime))
                        dr[f.Name] = (DateTime)f.GetValue(Zuteilungdata, null);
                    else
                        dr[f.Name] = f.GetValue(Zuteilungdata, null);
                }
                catch (Exception) { }
            });
            // Writes the changed column values back to the row.
            db.Update_Tabeldata();
        }
        public static void DELETE(BWPMModels.Zuteilung Zuteilungdata)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Only Zuteilungdata.ID is read; the row is removed by a delete statement.
            db.Get_Tabeldata_for_Update("delete from [Zuteilung] where id=" + Zuteilungdata.ID.ToString(), false, true);
        }
        public static void Inaktivate(int ZuteilungID, string mutierer)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // A soft delete: the row stays, aktiv becomes 0 and mutiert_am takes the server time.
            // As a result GetLast then returns this row.
            db.Exec_SQL("update zuteilung set aktiv=0, mutierer='" + SqlText(mutierer) + "', mutiert_am=getdate() where ID=" + ZuteilungID.ToString());
        }
        // -- Prozedur Zuteilungsmanager START
        public static List<BWPMModels.View_Offene_Plaetze> GetOffenePlaetze(int Berufid, int KlasseTypID)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            // Both ids are passed to get_offene_plaetze as strings, under the names berufnr and
            // klassentyp.
            db.add_sp_param("berufnr", Berufid.ToString());
            db.add_sp_param("klassentyp", KlasseTypID.ToString());
            db.Get_Tabledata("get_offene_plaetze", true, false);
            return db.ConvertDataTable<BWPMModels.View_Offene_Plaetze>(db.dsdaten.Tables[0]);
        }

        public static void insert_zuteilung(int schuelerid, int berufid)
        {
            BlazorApp.Helper.dbhelper db = new BlazorApp.Helper.dbhelper();
            db.add_sp_param("schuelerid", schuelerid.ToString());
            db.add_sp_param("berufid", berufid.ToString());
            // Runs Zuteilung_Manuell for the given student and job; whatever result the procedure
            // returns is not read.
            db.Get_Tabledata("Zuteilung_Manuell", true, false);
        }
        // -- Prozedur Zuteilungsmanager STOP
    }
}
