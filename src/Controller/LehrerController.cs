/*
 * Reads and writes rows of the Lehrer table through static methods. Each method creates its own
 * dbhelper, runs one SQL statement and reads the result from that helper's dsdaten.Tables[0]. The
 * read methods turn that table into a List<Lehrer> with ConvertDataTable, so a query that matches
 * nothing yields an empty list rather than null. POST and PUT copy every public property of a
 * Lehrer onto the DataRow column of the same name by reflection, then call Update_Tabeldata to
 * write the change back. GetByUserID calls POST itself when no teacher with the given userid
 * exists, so a read can create a row.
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
    /// Klasse: LehrerController
    /// </summary>
    public class LehrerController : ControllerBase
    {
		#region Gets
		/// <summary>
		/// Methode zur Annahme der Getanfrage aller Data
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetAllData()
		{
			// Returns every teacher row, active or not; GetAllActiveData below narrows the same
			// query to aktiv=1.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Lehrer", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage aller aktiven Data
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetAllActiveData()
		{
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Lehrer where aktiv=1", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen ID
		/// <param name="ID">ID</param>
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetByID(int ID)
		{
			// The integer ID is written into the SQL text as plain digits; an ID with no row gives
			// an empty list.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Lehrer where id=" + ID.ToString(), false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen Email
		/// <param name="EMail">EMail</param>
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetByEMail(string EMail)
		{
			// Only active teachers match. Single quotes in EMail are doubled so the value stays
			// inside the literal, e.g. ab'c is sent as 'ab''c'. If several active rows share the
			// address, all of them come back in the list.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Lehrer where aktiv=1 and EMail='" + EMail?.Replace("'", "''") + "'", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen UserID
		/// <param name="UserID">UserID</param>
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetByUserID(string UserID)
		{
			// Looks the teacher up by userid and creates one on first sight. If the lookup is
			// empty, a new active Lehrer carrying UserID as both userid and mutierer is inserted
			// via POST, and the same query runs again. The returned list then holds the new row,
			// and later calls find that row and insert nothing.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Lehrer where userid='" + UserID?.Replace("'", "''") + "'", false, true, null);
			// Typenumwandlung von DataSet nach List
			if (dbh.dsdaten.Tables[0].Rows.Count==0) 
			{
			Lehrer Lehrerdata = new Lehrer();
			Lehrerdata.aktiv=true;
			Lehrerdata.erstellt_am=DateTime.Now;
			Lehrerdata.mutierer=UserID;
			Lehrerdata.mutiert_am=DateTime.Now;
			Lehrerdata.userid=UserID;
			// POST works on its own dbhelper; the query that follows refills this dbh.dsdaten and
			// replaces the empty result read above.
			POST(Lehrerdata);
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Lehrer where userid='" + UserID?.Replace("'", "''") + "'", false, true, null);
			}
			// Both paths end here: either the original hit or the result of the query repeated
			// after the insert.
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den letztgeänderten Daten
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetLast()
		{
			// Sorting by mutiert_am descending and taking top 1 gives the most recently changed
			// teacher, as a list of at most one element; an empty table gives an empty list.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from Lehrer order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den Daten des letzten Mutierer
		/// <param name="Mutierer">string: letzte Mutierer</param>
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetLastByMutierer(string Mutierer)
		{
			// Same as GetLast, but limited to rows whose mutierer equals the argument, with quotes
			// doubled as in GetByEMail.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from Lehrer where mutierer='"+Mutierer?.Replace("'", "''")+"' order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den vom Benutzer eingegebenen SQL
		/// <param name="SQL">string: SQL</param>
		/// <returns>List<Lehrer>: eine Liste von Datentypen Lehrer</returns>
		/// </summary>
		public static List<Lehrer> GetbyUserSQL(string SQL)
		{
			// The SQL string is passed through unchanged, so the caller decides table, filter and
			// order; only the first result table is converted to Lehrer.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata(SQL, false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Lehrer>(dbh.dsdaten.Tables[0]);
		}
		#endregion

		#region POST PUT DELETE
		/// <summary>
		/// Methode zur Annahme der POST Anfrage
		/// <param name="Lehrerdata">Lehrer: Data in Lehrer Format</param>
		/// <returns>int: ID des neuen Datensatzes</returns>
		/// </summary>
		public static int POST(Lehrer Lehrerdata)
		{
			// Selecting id=-1 loads no row but gives dsdaten.Tables[0] the Lehrer column layout,
			// so NewRow below has one column per table field; this relies on no row having ID -1.
			// The returned ID comes from a separate dbhelper calling Get_MaxID for Lehrer after
			// Update_Tabeldata has written the row.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [Lehrer] where id=-1", false, true);
			// Neue Zeilen zum dsdaten hinzufügen
			DataRow dr = dbh.dsdaten.Tables[0].NewRow();
			// Die Werte von Lehrerdata zu Zeilen von Lehrer überweisen
			Lehrerdata.GetType().GetProperties().ToList().ForEach(f => {
			// A property with no column of the same name, or a value the column rejects, throws
			// here. The catch skips that property, and that column keeps the new row's default.
			try
			{ 
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(Lehrerdata, null);}
			else
			{dr[f.Name] = f.GetValue(Lehrerdata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Zeilen zum Table [Lehrer] im dsdaten hinzufügen
			dbh.dsdaten.Tables[0].Rows.Add(dr);
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
			// Den letzten Id abfragen
			return new dbhelper().Get_MaxID("Lehrer");
		}
		/// <summary>
		/// Methode zur Annahme der PUT Anfrage
		/// <param name="Lehrerdata">Lehrer: Data in Lehrer Format</param>
		/// </summary>
		public static void PUT(Lehrer Lehrerdata)
		{
			// PUT loads the row by the ID in Lehrerdata; Rows[0] throws IndexOutOfRangeException
			// when no row has that ID, so the record must already exist.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [Lehrer] where id=" + Lehrerdata.ID.ToString(), false, true);
			// Die Zeile abfragen
			DataRow dr = dbh.dsdaten.Tables[0].Rows[0];
			// Every property, ID included, overwrites the loaded row's column. A property that
			// fails is skipped as in POST, so that column keeps its stored value.
			Lehrerdata.GetType().GetProperties().ToList().ForEach(f => {
			try
			{
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(Lehrerdata, null);}
			else
			{dr[f.Name] = f.GetValue(Lehrerdata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
		}
		/// <summary>
		/// Methode zur Annahme der DELETE Anfrage
		/// <param name="Lehrerdata">Lehrer: Id in Lehrer Format</param>
		/// </summary>
		public static void DELETE(Lehrer Lehrerdata)
		{
			// Removes the row outright rather than clearing the aktiv flag that GetAllActiveData
			// and GetByEMail read. The statement goes straight to Get_Tabeldata_for_Update, and
			// nothing else is called afterwards.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("delete from [Lehrer] where id=" + Lehrerdata.ID.ToString(), false, true);
		}
		#endregion
    }
}
#endregion
