/*
 * Manages students' job wishes in the SchuelerBeruf table. It lists and loads rows, ranks and
 * counts one student's active wishes by prioritaet, detects a job wished for twice, and inserts,
 * updates, deactivates or deletes wishes. Every method builds its own dbhelper and reads the
 * outcome from dbh.dsdaten.Tables[0]. GetBySchuelerID, Get_Prio, Get_Anzahl, Has_Prio1 and
 * Has_Dublicates only count rows with aktiv=1. DeleteBerufswunsch sets aktiv=0, so afterwards
 * those methods see no wishes for that student. POST and PUT copy properties onto same-named
 * columns by reflection before calling Update_Tabeldata.
 */
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable SYSLIB0011 // Binary Formatter
#pragma warning disable SYSLIB0014 // WebRequest

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using Microsoft.AspNetCore.Mvc;

using BlazorApp.Helper;
using BWPMModels;

#region Controller
namespace BlazorApp.Controller
{
    /// <summary>
    /// Klasse: SchuelerBerufController
    /// </summary>
    public class SchuelerBerufController : ControllerBase
    {
		#region Gets
		/// <summary>
		/// Methode zur Annahme der Getanfrage aller Data
		/// <returns>List<SchuelerBeruf>: eine Liste von Datentypen SchuelerBeruf</returns>
		/// </summary>
		public static List<SchuelerBeruf> GetAllData()
		{
			// Includes inactive wishes, such as those switched off by DeleteBerufswunsch.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from SchuelerBeruf", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<SchuelerBeruf>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen ID
		/// <param name="ID">ID</param>
		/// <returns>List<SchuelerBeruf>: eine Liste von Datentypen SchuelerBeruf</returns>
		/// </summary>
		public static List<SchuelerBeruf> GetByID(int ID)
		{
			// Looks up one wish by its own ID, regardless of aktiv.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from SchuelerBeruf where id=" + ID.ToString(), false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<SchuelerBeruf>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen SchuelerID
		/// <param name="ID">ID</param>
		/// <returns>List<SchuelerBeruf>: eine Liste von Datentypen SchuelerBeruf</returns>
		/// </summary>
		public static List<SchuelerBeruf> GetBySchuelerID(int ID)
		{
			// Returns only the active wishes of one student, sorted so priority 1 comes first;
			// stored priorities 3, 1, 2 come back as 1, 2, 3.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from SchuelerBeruf where aktiv=1 and schuelerid=" + ID.ToString() + " order by prioritaet asc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<SchuelerBeruf>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den letztgeänderten Daten
		/// <returns>List<SchuelerBeruf>: eine Liste von Datentypen SchuelerBeruf</returns>
		/// </summary>
		public static List<SchuelerBeruf> GetLast()
		{
			// Gives the most recently changed wish across all students, active or not.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from SchuelerBeruf order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<SchuelerBeruf>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den Daten des letzten Mutierer
		/// <param name="Mutierer">string: letzte Mutierer</param>
		/// <returns>List<SchuelerBeruf>: eine Liste von Datentypen SchuelerBeruf</returns>
		/// </summary>
		public static List<SchuelerBeruf> GetLastByMutierer(string Mutierer)
		{
			// Restricts GetLast to one mutierer, with quotes in the name doubled before it is
			// placed in the literal.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from SchuelerBeruf where mutierer='"+Mutierer?.Replace("'", "''")+"' order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<SchuelerBeruf>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den vom Benutzer eingegebenen SQL
		/// <param name="SQL">string: SQL</param>
		/// <returns>List<SchuelerBeruf>: eine Liste von Datentypen SchuelerBeruf</returns>
		/// </summary>
		public static List<SchuelerBeruf> GetbyUserSQL(string SQL)
		{
			// Passes the caller's SQL through unchanged and converts the first result table to
			// SchuelerBeruf.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata(SQL, false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<SchuelerBeruf>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage zur Bestimmung der Prios
		/// <param name="SchuelerID">int: SchuelerID</param>
		/// <returns>int: höchste prio</returns>
		/// </summary>
		public static int Get_Prio(int SchuelerID)
		{
			// Returns the highest active prioritaet of the student. Descending order with top 1
			// picks the largest value, so priorities 1, 2 and 4 yield 4.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 prioritaet from schuelerberuf where aktiv=1 and schuelerid=" + SchuelerID.ToString() + " order by prioritaet desc" , false, true, null);
			// A student without active wishes has no row here, so the method returns 0 instead of
			// reading Rows[0].
			if (dbh.dsdaten.Tables[0].Rows.Count==0){return 0;}
			// The first column of the single row is the priority value, converted to int.
			return Convert.ToInt32(dbh.dsdaten.Tables[0].Rows[0][0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage zur Ermittelung die Anzahl von Berufe
		/// <param name="SchuelerID">int: SchuelerID</param>
		/// <returns>int: Anzahl</returns>
		/// </summary>
		public static int Get_Anzahl(int SchuelerID)
		{
			// count(*) always returns one row, so the result is the number of active wishes: 3
			// active and 2 inactive rows give 3, and no rows give 0.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select count(*) from schuelerberuf where aktiv=1 and schuelerid=" + SchuelerID.ToString() , false, true, null);
			// This guard only applies if the query returns no row at all; a count of zero arrives
			// as a row holding 0.
			if (dbh.dsdaten.Tables[0].Rows.Count==0){return 0;}
			return Convert.ToInt32(dbh.dsdaten.Tables[0].Rows[0][0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage zur Bestimmung der Prios
		/// <param name="SchuelerID">int: SchuelerID</param>
		/// <returns>bool: True wenn eine Prio1 vorhanden ist</returns>
		/// </summary>
		public static bool Has_Prio1(int SchuelerID)
		{
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select count(*) from schuelerberuf where prioritaet=1 and aktiv=1 and schuelerid=" + SchuelerID.ToString() , false, true, null);
			if (dbh.dsdaten.Tables[0].Rows.Count==0){return false;}
			// The count is compared as text. Any value other than "0" means at least one active
			// wish has priority 1, and two such wishes also return true.
			if (dbh.dsdaten.Tables[0].Rows[0][0].ToString()=="0")
			{return false;}
			else
			{return true;}
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage zur Prüfung auf doppelte Berufswünsche
		/// <param name="SchuelerID">int: SchuelerID</param>
		/// <returns>bool: True wenn ein Beruf mehrfach gewünscht ist</returns>
		/// </summary>
		public static bool Has_Dublicates(int SchuelerID)
		{
			// SchuelerID is sent as a named parameter rather than spliced into the text.
			// add_sp_param registers it on this dbh before Get_Tabledata runs the query that
			// refers to @SchuelerID.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.add_sp_param("SchuelerID", SchuelerID.ToString());
			// Groups the student's active wishes by berufid and keeps only groups with more than
			// one row. For example, berufid 7 entered at priorities 1 and 3 returns one row
			// containing 7.
			dbh.Get_Tabledata("Select berufid from schuelerberuf where aktiv=1 and schuelerid=@SchuelerID group by berufid having count(*)>1", false, true, null);
			// Any returned group means at least one job is wished for more than once.
			return dbh.dsdaten.Tables[0].Rows.Count > 0;
		}
		#endregion

		#region POST PUT DELETE
		/// <summary>
		/// Methode zur Annahme der POST Anfrage
		/// <param name="SchuelerBerufdata">SchuelerBeruf: Data in SchuelerBeruf Format</param>
		/// <returns>int: ID des neuen Datensatzes</returns>
		/// </summary>
		public static int POST(SchuelerBeruf SchuelerBerufdata)
		{
			// The empty id=-1 load provides the SchuelerBeruf columns for the new row; the
			// returned ID comes from Get_MaxID on a fresh helper.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [SchuelerBeruf] where id=-1", false, true);
			// Neue Zeilen zum dsdaten hinzufügen
			DataRow dr = dbh.dsdaten.Tables[0].NewRow();
			// Die Werte von SchuelerBerufdata zu Zeilen von SchuelerBeruf überweisen
			SchuelerBerufdata.GetType().GetProperties().ToList().ForEach(f => {
			// A property without a matching column is caught and skipped, so the remaining
			// properties still reach the row.
			try
			{ 
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(SchuelerBerufdata, null);}
			else
			{dr[f.Name] = f.GetValue(SchuelerBerufdata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Zeilen zum Table [SchuelerBeruf] im dsdaten hinzufügen
			dbh.dsdaten.Tables[0].Rows.Add(dr);
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
			// Den letzten Id abfragen
			return new dbhelper().Get_MaxID("SchuelerBeruf");
		}
		/// <summary>
		/// Methode zur Annahme der PUT Anfrage
		/// <param name="SchuelerBerufdata">SchuelerBeruf: Data in SchuelerBeruf Format</param>
		/// </summary>
		public static void PUT(SchuelerBeruf SchuelerBerufdata)
		{
			// Rows[0] requires an existing row with SchuelerBerufdata.ID and throws if none is
			// found.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [SchuelerBeruf] where id=" + SchuelerBerufdata.ID.ToString(), false, true);
			// Die Zeile abfragen
			DataRow dr = dbh.dsdaten.Tables[0].Rows[0];
			// Every property, including aktiv and prioritaet, replaces the stored value before
			// Update_Tabeldata saves it.
			SchuelerBerufdata.GetType().GetProperties().ToList().ForEach(f => {
			try
			{
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(SchuelerBerufdata, null);}
			else
			{dr[f.Name] = f.GetValue(SchuelerBerufdata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
		}
		/// <summary>
		/// Methode zur Deaktivierung aller Berufswünsche eines Schülers
		/// <param name="schuelerid">int: SchuelerID</param>
		/// <param name="userid">string: userid</param>
		/// </summary>
		public static void DeleteBerufswunsch(int schuelerid, string userid)
		{
			// Soft delete: every wish of the student, active or not, gets aktiv=0, getdate() as
			// mutiert_am and userid (quotes doubled) as mutierer. The rows stay in the table, so
			// GetAllData and GetByID still return them.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("update [SchuelerBeruf] set aktiv=0,mutiert_am=getdate(), mutierer='" + userid?.Replace("'", "''") + "'  where schuelerid=" + schuelerid.ToString(), false, true);
		}

		/// <summary>
		/// Methode zur Annahme der DELETE Anfrage
		/// <param name="SchuelerBerufdata">SchuelerBeruf: Id in SchuelerBeruf Format</param>
		/// </summary>
		public static void DELETE(SchuelerBeruf SchuelerBerufdata)
		{
			// Removes a single wish by ID permanently, unlike DeleteBerufswunsch, which only
			// deactivates all of a student's wishes.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("delete from [SchuelerBeruf] where id=" + SchuelerBerufdata.ID.ToString(), false, true);
		}
		#endregion
    }
}
#endregion
