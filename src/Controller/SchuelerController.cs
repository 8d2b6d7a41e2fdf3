/*
 * Reads and writes the Schueler table. Each static method creates a dbhelper, runs one SQL
 * statement, and either converts or writes dbh.dsdaten.Tables[0]. The active-list methods filter
 * on aktiv=1 and sort by name, then vorname. POST fills an empty schema row from the Schueler
 * properties by reflection and returns the Get_MaxID result. PUT loads the row by ID, overwrites
 * it the same way and saves it, and DELETE removes the row by ID.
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
    /// Klasse: SchülerController
    /// </summary>
    public class SchuelerController : ControllerBase
    {
		#region Gets
		/// <summary>
		/// Methode zur Annahme der Getanfrage aller Data
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetAllData()
		{
			// Returns all students, inactive ones included, in no guaranteed order.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Schueler", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen ID
		/// <param name="ID">ID</param>
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetByID(int ID)
		{
			// Zero or more rows for the given ID; since ID is an int, it enters the SQL as plain
			// digits.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Schueler where id=" + ID.ToString(), false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage aller aktiven Data
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetAllActiveData()
		{
			// Returns active students sorted by name, with vorname deciding the order among equal
			// names.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Schueler where aktiv=1 order by name, vorname", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit übergebenen KlasseID
		/// <param name="ID">ID</param>
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetByKlasseID(int ID)
		{
			// Uses the same ordering as GetAllActiveData, limited to one klasseid; inactive
			// students of that class are left out.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select * from Schueler where aktiv=1 and klasseid=" + ID.ToString() + " order by name, vorname", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den letztgeänderten Daten
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetLast()
		{
			// Returns the single most recently changed student, or an empty list for an empty
			// table.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from Schueler order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den Daten des letzten Mutierer
		/// <param name="Mutierer">string: letzte Mutierer</param>
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetLastByMutierer(string Mutierer)
		{
			// Finds the latest change made by the given mutierer; quotes in the value are doubled
			// so it stays one literal.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata("Select top 1 * from Schueler where mutierer='"+Mutierer?.Replace("'", "''")+"' order by mutiert_am desc", false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		/// <summary>
		/// Methode zur Annahme der Getanfrage mit den vom Benutzer eingegebenen SQL
		/// <param name="SQL">string: SQL</param>
		/// <returns>List<Schueler>: eine Liste von Datentypen Schueler</returns>
		/// </summary>
		public static List<Schueler> GetbyUserSQL(string SQL)
		{
			// Executes the supplied SQL as given and maps the first table it returns to Schueler.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank anfordern
			dbh.Get_Tabledata(SQL, false, true, null);
			// Typenumwandlung von DataSet nach List
			return dbh.ConvertDataTable<Schueler>(dbh.dsdaten.Tables[0]);
		}
		#endregion

		#region POST PUT DELETE
		/// <summary>
		/// Methode zur Annahme der POST Anfrage
		/// <param name="Schuelerdata">Schueler: Data in Schueler Format</param>
		/// <returns>int: ID des neuen Datensatzes</returns>
		/// </summary>
		public static int POST(Schueler Schuelerdata)
		{
			// Schema-only load: id=-1 matches nothing, leaving an empty table whose columns NewRow
			// copies.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [Schueler] where id=-1", false, true);
			// Neue Zeilen zum dsdaten hinzufügen
			DataRow dr = dbh.dsdaten.Tables[0].NewRow();
			// Die Werte von Schuelerdata zu Zeilen von Schueler überweisen
			Schuelerdata.GetType().GetProperties().ToList().ForEach(f => {
			// A failed assignment is caught and ignored inside the lambda, so the ForEach
			// continues with the next property.
			try
			{ 
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(Schuelerdata, null);}
			else
			{dr[f.Name] = f.GetValue(Schuelerdata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Zeilen zum Table [Schueler] im dsdaten hinzufügen
			dbh.dsdaten.Tables[0].Rows.Add(dr);
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
			// Den letzten Id abfragen
			return new dbhelper().Get_MaxID("Schueler");
		}
		/// <summary>
		/// Methode zur Annahme der PUT Anfrage
		/// <param name="Schuelerdata">Schueler: Data in Schueler Format</param>
		/// </summary>
		public static void PUT(Schueler Schuelerdata)
		{
			// Loads the stored row to edit; with no matching ID, the Rows[0] access throws before
			// anything is written.
			dbhelper dbh=new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("Select top 1 * from [Schueler] where id=" + Schuelerdata.ID.ToString(), false, true);
			// Die Zeile abfragen
			DataRow dr = dbh.dsdaten.Tables[0].Rows[0];
			// Every Schueler property replaces the stored column value, so values left unset on
			// Schuelerdata are written as well.
			Schuelerdata.GetType().GetProperties().ToList().ForEach(f => {
			try
			{
			if (f.PropertyType==typeof(DateTime))
			{dr[f.Name] = (DateTime)f.GetValue(Schuelerdata, null);}
			else
			{dr[f.Name] = f.GetValue(Schuelerdata, null);}
			}
			catch(Exception ex)
			{ string message = ex.Message; }
			});
			// Änderungen der dsdaten zur Datenbank überweisen
			dbh.Update_Tabeldata();
		}
		/// <summary>
		/// Methode zur Annahme der DELETE Anfrage
		/// <param name="Schuelerdata">Schueler: Id in Schueler Format</param>
		/// </summary>
		public static void DELETE(Schueler Schuelerdata)
		{
			// Deletes the student row itself; SchuelerBeruf rows that carry this student's ID are
			// not touched here.
			dbhelper dbh = new dbhelper();
			// Daten an der Datenbank zur Ändern anfordern
			dbh.Get_Tabeldata_for_Update("delete from [Schueler] where id=" + Schuelerdata.ID.ToString(), false, true);
		}
		#endregion
    }
}
#endregion
