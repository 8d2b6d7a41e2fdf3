/*
 * Reads the View_Berufsangebot rows of one company, passing its ID as the @FirmaID parameter, as a
 * list of View_Berufsangebot. The method is static, so it is not an MVC action.
 */
using BlazorApp.Helper;
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;

namespace BlazorApp.Controller
{
    public class View_BerufsangebotController : ControllerBase
    {
        public static List<View_Berufsangebot> GetByFirmaID(int ID)
        {
            var s = new dbhelper();
            s.add_sp_param("FirmaID", ID.ToString());
            s.Get_Tabledata("Select * from View_Berufsangebot where firmaid=@FirmaID", false, true);
            return s.ConvertDataTable<View_Berufsangebot>(s.dsdaten.Tables[0]).ToList();
        }
    }
}
