/*
 * Reads the LehrerKlassenuebersicht view rows of one LehrerID, sorted by Klasse, passing the ID as
 * the @LehrerID parameter. The method is static, so MVC never exposes it as an action.
 */
using BlazorApp.Helper;
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;

namespace BlazorApp.Controller
{
    public class LehrerKlassenuebersichtController : ControllerBase
    {
        public static List<LehrerKlassenuebersicht> GetByLehrerID(int ID)
        {
            var s = new dbhelper();
            s.add_sp_param("LehrerID", ID.ToString());
            s.Get_Tabledata("Select * from LehrerKlassenuebersicht where LehrerID=@LehrerID order by Klasse", false, true);
            return s.ConvertDataTable<LehrerKlassenuebersicht>(s.dsdaten.Tables[0]).ToList();
        }
    }
}
