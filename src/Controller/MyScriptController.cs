/*
 * Fetches MyScriptGenerator lists from the MyScript service over Helper.HttpClientHelper with GET,
 * then deserializes the JSON in Results.daten with Newtonsoft.Json.
 */
using BWPMModels;
using Helper = BlazorApp.Helper;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BlazorApp.Controller
{
    public class MyScriptController
    {
        public static List<MyScriptGenerator> GetAllData()
        {
            Helper.HttpClientHelper CH = new Helper.HttpClientHelper();

            CH.CallService("MyScript", "", "GET", null);

            return JsonConvert.DeserializeObject<List<BWPMModels.MyScriptGenerator>>(CH.Results.daten);

        }

        public static List<MyScriptGenerator> GetData(int fnkt, string tablename)
        {

            Helper.HttpClientHelper CH = new Helper.HttpClientHelper();

            // The two arguments are joined with a comma into one string, so 3 and "Klasse" give
            // "3,Klasse".
            CH.CallService("MyScript", $"{fnkt},{tablename}", "GET", null);

            return JsonConvert.DeserializeObject<List<BWPMModels.MyScriptGenerator>>(CH.Results.daten);
        }
    }
}
