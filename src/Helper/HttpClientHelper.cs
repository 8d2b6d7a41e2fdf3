/*
 * Calls a configured REST API synchronously and keeps the outcome in Results. The constructor
 * reads the base address and the ApiKey header value from appsettings.json. Each CallService call
 * then builds a new HttpClient, sends one request chosen by fnkt, and blocks until it completes.
 * Results is shared across calls on the same instance, and each verb sets only some of its fields.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace BlazorApp.Helper
{
    public class HttpClientHelper
    {
        public class DataStore<T>
        {
            public string daten { get; set; }
            public bool resultstatus { get; set; }
            public string resultstatuscode { get; set; }
        }
        public HttpResponseMessage ResponsTask;
        public HttpResponseMessage ResponsResult;
        string apikey = "";
        public DataStore<object> Results = new DataStore<object>();
        public String BaseAPI = "";
        string uri = "";

        public HttpClientHelper()
        {
            ParameterHelper ph = new ParameterHelper();
            // Must hold an absolute URI, because CallService passes it to new Uri.
            uri = ph.GetParameter("API");
            apikey = ph.GetParameter("ApiKey");
        }

        public void CallService(string api,string key, string fnkt, object daten)
        {
            using System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
            client.BaseAddress = new Uri(uri);
            client.DefaultRequestHeaders.Add("ApiKey", apikey);
            HttpResponseMessage response;
            // Any fnkt other than GET, PUT, POST or DELETE sends nothing and leaves Results
            // unchanged.
            switch (fnkt) 
            { 
                case "GET":
                    if (key != "")
                    {
                        // A non-empty key becomes the last path segment, e.g. api anrede with key
                        // 5 requests anrede/5.
                        api = api + "/" + key;
                    }
                    Task<HttpResponseMessage> responseTaskG = client.GetAsync(api);
                    responseTaskG.Wait();
                    response = responseTaskG.Result;
                    // Only GET sets resultstatus and daten; PUT, POST and DELETE set only
                    // resultstatuscode, so fields from an earlier call remain in Results.
                    this.Results.resultstatus = response.IsSuccessStatusCode;
                    if (response.IsSuccessStatusCode)
                    {
                        var readTask = response.Content.ReadAsStringAsync();
                        readTask.Wait();
                        this.Results.daten = readTask.Result;
                    }
                    else
                    {
                        this.Results.daten = null;
                    }
                    return;
                case "PUT":
                    if (key != "")
                    {
                        api = api + "/" + key;
                    }
                    var putResponse = client.PutAsJsonAsync(api, daten).Result;
                    // Stores the HttpStatusCode enum name, e.g. OK for 200, not the number.
                    Results.resultstatuscode = putResponse.StatusCode.ToString();
                    return;
                case "POST":
                    // POST ignores key and sends the object as JSON to api itself.
                    var postResponse = client.PostAsJsonAsync(api, daten).Result;
                    this.Results.resultstatuscode = postResponse.StatusCode.ToString();
                    return;
                case "DELETE":
                    if (key != "")
                    {
                        api = api + "/" + key;
                    }
                    var deleteResponse = client.DeleteAsync(api).Result;
                    this.Results.resultstatuscode = deleteResponse.StatusCode.ToString();
                    return;
            }
        }
    }
}
