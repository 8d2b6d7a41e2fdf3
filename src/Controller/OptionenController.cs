/*
 * Maps the Optionen table to List<Optionen> and back, following the same pattern as the Lehrer
 * controller: every static method builds a fresh dbhelper, runs one statement and reads
 * dbh.dsdaten.Tables[0]. No method here filters on aktiv, so every read covers all rows. Writes
 * copy each property onto the same-named column by reflection and then call Update_Tabeldata. POST
 * reports the new key through Get_MaxID on a second helper.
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
    /// Klasse: OptionenController
    /// </summary>
    public class OptionenController : ControllerBase
    {
		#region Gets
		/// <summary>
		/// Methode zur Annahme der Getanfrage aller Data
		/// <returns>List<Optionen>: eine Liste von Datentypen Optionen</returns>
		/// </summary>
		public static List<Optionen> GetAllData()
		{
			// No filter and no ORDER BY, so the rows come back in whatever order the database
			// returns them.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Optionen", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Optionen>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen ID
		/// <param name="ID">ID</param>
		/// <returns>List<Optionen>: eine Liste von Datentypen Optionen</returns>
		/// </summary>
		public static List<Optionen> GetByID(int ID)
		{
			// Yields a list of zero rows when the ID is absent, so callers must handle an empty
			// result rather than null.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Optionen where id=" + ID.ToString(), false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Optionen>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den letztgeänderten Daten
		/// <returns>List<Optionen>: eine Liste von Datentypen Optionen</returns>
		/// </summary>
		public static List<Optionen> GetLast()
		{
			// Top 1 after sorting mutiert_am descending picks the latest change; when timestamps
			// are equal, the database decides which row wins.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from Optionen order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Optionen>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den Daten des letzten Mutierer
		/// <param name="Mutierer">string: letzte Mutierer</param>
		/// <returns>List<Optionen>: eine Liste von Datentypen Optionen</returns>
		/// </summary>
		public static List<Optionen> GetLastByMutierer(string Mutierer)
		{
			// Quotes in Mutierer are doubled, so ab'c is matched as the literal 'ab''c'.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from Optionen where mutierer='"+Mutierer?.Replace("'", "''")+"' order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Optionen>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den vom Benutzer eingegebenen SQL
		/// <param name="SQL">string: SQL</param>
		/// <returns>List<Optionen>: eine Liste von Datentypen Optionen</returns>
		/// </summary>
		public static List<Optionen> GetbyUserSQL(string SQL)
		{
			// Runs the caller's statement unchanged and maps its first result table to Optionen
			// objects.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata(SQL, false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Optionen>(dbh.dsdaten.Tables[0]);
		}
		#endregion

		#region POST PUT DELETE
		/// <summary>
		/// Methode zur Annahme der POST Anfrage
		/// <param name="Optionendata">Optionen: Data in Optionen Format</param>
		/// <returns>int: ID des neuen Datensatzes</returns>
		/// </summary>
		public static int POST(Optionen Optionendata)
		{
			// The id=-1 select returns zero rows but carries the table schema that NewRow needs
			// for an empty Optionen row.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [Optionen] where id=-1", false, true);
			// Neue Zeilen zum dsdaten hinzufügen
			DataRow dr = dbh.dsdaten.Tables[0].NewRow();
			// Die Werte von Optionendata zu Zeilen von Optionen überweisen
			Optionendata.GetType().GetProperties().ToList().ForEach(f => {
			// Each property is written to the column with its name. One that cannot be written is
			// caught and ignored, so the remaining properties are still copied before the row is
			// added.
			try
			{ 
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(Optionendata, null);}
			else
			{dr[f.Name] = f.GetValue(Optionendata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Zeilen zum Table [Optionen] im dsdaten hinzufügen
			dbh.dsdaten.Tables[0].Rows.Add(dr);
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
			// Den letzten Id abfragen
			return new dbhelper().Get_MaxID("Optionen");
		}
		/// <summary>
		/// Methode zur Annahme der PUT Anfrage
		/// <param name="Optionendata">Optionen: Data in Optionen Format</param>
		/// </summary>
		public static void PUT(Optionen Optionendata)
		{
			// Loads exactly the row being edited; Rows[0] assumes that row exists and throws
			// before any write if it does not.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [Optionen] where id=" + Optionendata.ID.ToString(), false, true);
			// Die Zeile abfragen
			DataRow dr = dbh.dsdaten.Tables[0].Rows[0];
			// Overwrites the loaded values column by column, using the same per-property catch as
			// POST.
			Optionendata.GetType().GetProperties().ToList().ForEach(f => {
			try
			{
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(Optionendata, null);}
			else
			{dr[f.Name] = f.GetValue(Optionendata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
		}
		/// <summary>
		/// Methode zur Annahme der DELETE Anfrage
		/// <param name="Optionendata">Optionen: Id in Optionen Format</param>
		/// </summary>
		public static void DELETE(Optionen Optionendata)
		{
			// Deletes one Optionen row by ID through Get_Tabeldata_for_Update; no Update_Tabeldata
			// call follows.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("delete from [Optionen] where id=" + Optionendata.ID.ToString(), false, true);
		}
		#endregion
    }
}
#endregion
