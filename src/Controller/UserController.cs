/*
 * Static dbhelper-based helpers for the [User] table: read all rows, save one, delete by ID.
 * Saving loads the row for the ID, copies each User property onto the column of the same name and
 * lets dbhelper write the table back.
 */
using BlazorApp.Helper;
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BlazorApp.Controller
{
    public class UserController : ControllerBase
    {
        public static List<User> GetAllData()
        {
            var s = new dbhelper();
            s.Get_Tabledata("Select * from [User]", false, true);
            return s.ConvertDataTable<User>(s.dsdaten.Tables[0]).ToList();
        }

        // A row whose ID is 0 is new and is inserted, and then carries its new ID; any other is updated.
        public static void savedata(User Userdata)
        {
            var s = new dbhelper();
            s.add_sp_param("ID", Userdata.ID.ToString());
            s.Get_Tabeldata_for_Update("Select top 1 * from [User] where id=@ID", false, true);
            // For an update the select must have found the row, because Rows[0] throws when no
            // [User] row has this ID.
            var dr = Userdata.ID == 0 ? s.dsdaten.Tables[0].NewRow() : s.dsdaten.Tables[0].Rows[0];
            Userdata.GetType().GetProperties().ToList().ForEach(f =>
            {
                try
                {
                    // A property with no column of the same name throws here and is skipped by the
                    // catch, so only matching properties are written.
                    dr[f.Name] = f.GetValue(Userdata, null);
                }
                catch (Exception ex)
                {
                    string Err = ex.Message;
                }
            });
            if (Userdata.ID == 0)
                s.dsdaten.Tables[0].Rows.Add(dr);
            s.Update_Tabeldata();
            if (Userdata.ID == 0)
                Userdata.ID = new dbhelper().Get_MaxID("User");
        }

        public static void DELETE(User Userdata)
        {
            var s = new dbhelper();
            s.add_sp_param("ID", Userdata.ID.ToString());
            s.Get_Tabeldata_for_Update("delete from [User] where id=@ID", false, true);
        }
    }
}
