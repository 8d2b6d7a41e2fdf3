/*
 * Loads one teacher's record, either by the route's paramtid or by the user ID kept in session
 * storage, and edits it in the first tab and that teacher's classes in a grid on the second tab.
 * The second tab stays locked until the teacher is saved with a valid submit. Each class is
 * written through KlasseController when a grid save begins. After the save completes, the grid
 * pages through its views to find and select the saved row, using the ID kept in Value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Anrede = BWPMModels.Anrede;
using BlazorApp.Controller;
using Schulhaus = BWPMModels.Schulhaus;
using Lehrer = BWPMModels.Lehrer;
using Klasse = BWPMModels.Klasse;


namespace BlazorApp.Pages.Teacher
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/Teacher/TeacherContact")]
    [Route("/Teacher/TeacherContact/{paramtid:int}")]
    public partial class Teacher : Admin.ListBase
    {

        [Inject]
        NavigationManager NavManager { get; set; }
        [Inject]
        private Blazored.SessionStorage.ISessionStorageService sessionStorage { get; set; }
        [Parameter]
        public int paramtid { get; set; }
        /// <summary>
        /// List of Klassen
        /// </summary>
        private SfGrid<BWPMModels.Klasse> Grid { get; set; }
        public List<BWPMModels.Klasse> GridData { get; set; }
        public List<Klasse> Klasses { get; set; }
        /// <summary>
        /// Loaded once when the component is created, and supplies the default school for a teacher
        /// who has none set.
        /// </summary>
        private List<BWPMModels.Schulhaus> _schulhaus { get; set; } = SchulhausController.GetAllData();
        /// <summary>
        /// controll if the page is rendered first
        /// </summary>
        public bool InitialRender { get; set; }
        /// <summary>
        /// object for Lehrer
        /// </summary>
        public List<BWPMModels.Lehrer> Lehrerdaten { get; set; }
        private BWPMModels.Lehrer _lehrer { get; set; } = new BWPMModels.Lehrer();
        private string userid = "";
        /// <summary>
        /// object for create the right Id
        /// </summary>
        public static int? pkey { get; set; }

        /// <summary>
        /// SF-Tab
        /// </summary>
        private Syncfusion.Blazor.Navigations.SfTab Tab;

        /// <summary>
        /// control if the screen is initial
        /// </summary>
        public bool Initial { get; set; } = true;

        /// <summary>
        /// Id of the last saved Klasse
        /// </summary>
        public int Value = 0;

        /// <summary>
        /// Index of the row DataHandler last found, within the page it leaves the grid on; it keeps
        /// its value between searches.
        /// </summary>
        public int foundrow = 0;
        public bool ContinuePaging = true;

        /// <summary>
        /// Saves the teacher, then unlocks the class tab and switches to it.
        /// </summary>
        public void Submit()
        {
            LehrerController.PUT(_lehrer);
            Tab.EnableTab(1, true);
            Tab.Select(1);
        }

        /// <summary>
        /// Relocks the class tab and goes back to the teacher tab with the error dialog shown.
        /// </summary>
        public void InvalidSubmit()
        {
            Tab.EnableTab(1, false);
            Tab.Select(0);
            ShowErrorDialog = true;
        }

        private bool ShowErrorDialog { get; set; } = false;

        private bool ShowErrorDialog_grid { get; set; } = false;
        private void CloseDialog()
        {
            ShowErrorDialog = false;
        }
        private void SaveClick()
        {
        }
        private void WeiterClick()
        {
            NavManager.NavigateTo("/Teacher/TeacherStudent", false);
        }







        protected override async void OnInitialized()
        {

        }

        /// <summary>
        /// Locks the class tab when the tabs are created, so classes can only be edited after
        /// Submit has saved the teacher.
        /// </summary>
        public async Task TabCreate()
        {
            await Tab.EnableTab(1, false);
        }
        public async Task SelectTrainBack()
        {
            await Tab.Select(0);
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The user ID is read from session storage on every render. When none is stored, the
            // first claim's value is stored and used, or null if there are no claims, whether or
            // not the user is authenticated.
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null)
            {
                var authState = await authenticationStateTask;
                string userId = authState.User.Claims.FirstOrDefault()?.Value.ToString();
                var user = authState.User;
                if (user.Identity.IsAuthenticated)
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                    userid = userId;
                }
                else
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                    userid = userId;
                }
            }
            // Teacher and classes load only after the first render. A paramtid of 0 means no route
            // ID, so the teacher linked to the user ID is used. First needs at least one match and
            // throws otherwise.
            if (firstRender == true)
            {
                if (paramtid != 0)
                {
                    Lehrerdaten = LehrerController.GetByID(paramtid);
                }
                else
                {
                    Lehrerdaten = LehrerController.GetByUserID(userid);
                }
                _lehrer = Lehrerdaten.First();
                // The selects show their first option for an empty value; the model takes what they show.
                _lehrer.anredeID ??= 1;
                _lehrer.schulhausID ??= _schulhaus.FirstOrDefault()?.ID;
                GridData = KlasseController.GetByLehrerID(_lehrer.ID);
                await sessionStorage.SetItemAsync("LehrerID", _lehrer.ID.ToString());
                // Needed because the data arrive after the first render; without it the form keeps
                // showing the empty Lehrer from the field initializer.
                StateHasChanged();
            }
        }



        /// <summary>
        /// OnBegin
        /// </summary>
        /// <param name="Args"></param>
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.Klasse> Args)
        {
            // Runs before the grid saves. A new class gets the teacher, timestamps, editor and
            // active flag, and its ID comes from POST. An edited class gets only the editor and
            // time before PUT. Value holds the ID for OnCompletedHandler.
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    Args.Data.lehrerID = _lehrer.ID;
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID = BlazorApp.Controller.KlasseController.POST(Args.Data);
                    Value = Args.Data.ID;
                }
                else
                {
                    Args.Data.mutierer = userid.ToString();
                    Args.Data.mutiert_am = DateTime.Now;
                    KlasseController.PUT(Args.Data);
                    Value = Args.Data.ID;
                    Grid.Refresh();
                }

            }
        }

        public async Task OnCompletedHandler(ActionEventArgs<Klasse> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                // SetRowData matches the row by ID. DataHandler returns an index within the page
                // it leaves the grid on, which is what SelectRow needs.
                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double rowIndex = 0;
                Value = Args.Data.ID;
                rowIndex = await DataHandler();
                await Grid.SelectRow(rowIndex);
            }
        }

        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.Klasse> args)
        {
            Initial = false;
        }


        public async Task<double> DataHandler()
        {
            // Integer division plus one: 25 classes with page size 12 give 3 pages, and 24 classes
            // also give 3, the last one empty. The j < Rows.Count check covers short or empty
            // pages.
            int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            int CurrentPage = 1;
            Grid.Refresh();
            // The search starts at page 1 and moves one page at a time until it finds the row
            // whose ID equals Value, then stops on that page.
            await Grid.GoToPage(1);
            for (int i = 1; i <= PageCount; i++)
            {
                List<Klasse> Rows = await Grid.GetCurrentViewRecords();
                for (int j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    if (j < Rows.Count && Rows[j].ID == Value)
                    {
                        foundrow = j;
                        ContinuePaging = false;
                        break;
                    }
                }
                if (ContinuePaging)
                {
                    if (i >= PageCount)
                    {
                        // Keeps GoToPage from going past the last counted page.
                        break;
                    }
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    return foundrow;
                }
            }
            return foundrow;
        }




    }
}
