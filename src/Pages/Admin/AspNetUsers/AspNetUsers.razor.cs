/*
 * Admin-only page that lists user accounts in a Syncfusion grid, loaded once at initialization
 * from AspNetUsersController. When an edited row is saved, the grid sends it to PUT before
 * committing the change. Once the save completes, the page updates the row, pages through the grid
 * to find the saved record by Id, and selects it. After each render it also stores a user id in
 * session storage if none is there yet.
 */
using BWPMModels;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using BlazorApp.Controller;
using BlazorApp.Shared;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;

using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Mail;

using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.PdfViewer;
using Syncfusion.Blazor.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Blazored.SessionStorage;
using Syncfusion.Blazor.Grids.Export;

namespace BlazorApp.Pages.Admin.AspNetUsers
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/AspNetUsers/AspNetUsersList")]
    public partial class AspNetUsers : ListBase
    {
        //Injecting  session service
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        
        private string userid = "";

        SfGrid<BWPMModels.AspNetUsers> Grid;
        public List<BWPMModels.AspNetUsers> GridData { get; set; }
        public List<BWPMModels.AspNetUsers> AspNetUserss { get; set; }
        public static int? pkey { get; set; }
        public bool InitialRender { get; set; }
        public bool Initial { get; set; } = true;

        protected override void OnInitialized()
        {
            GridData = AspNetUsersController.GetAllData();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This runs after every render, not only the first. The authentication state is
            // consulted only when no UserID is stored yet.
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null)
            {
                var authState = await authenticationStateTask;
                // This takes the value of the first claim, whatever its type. Both branches store
                // this same value, so being authenticated does not change what is written.
                var userId = authState.User.Claims.FirstOrDefault()?.Value;
                var user = authState.User;
                if (user.Identity.IsAuthenticated)
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                }
                else
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                }
            }
        }

        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.AspNetUsers> Args)
        {
            // Only saves are handled here. Added rows are not sent anywhere, while edited rows go
            // to PUT before the grid finishes its save.
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                }
                else
                {
                    AspNetUsersController.PUT(Args.Data);
                }
            }
        }

        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.AspNetUsers> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                await Grid.SetRowData(Args.Data.Id, Args.Data);
                double rowIndex = 0;
                // Value holds the saved Id so DataHandler can search for it. The index it returns
                // is a position within the page where the match was found.
                Value = Args.Data.Id;
                rowIndex = await DataHandler();
                await Grid.SelectRow(rowIndex);
            }
        }

        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.AspNetUsers> args)
        {
            if (Initial == true)
            {
            }
            // Initial turns false after the first data bind and stays false.
            Initial = false;
        }
        /// <summary>
        /// ContinuePaging, Value and foundrow are shared between OnCompletedHandler and
        /// DataHandler.
        /// </summary>
        public bool ContinuePaging = true;
        public string Value = "";
        public int foundrow = 0;
        public async Task<double> DataHandler()
        {
            // The page count is computed with integer division plus one. For example, 25 records
            // with a page size of 10 gives 2 + 1 = 3, and 20 records also gives 3.
            int PageCount = GridData.Count / Grid.PageSettings.PageSize;
            PageCount = PageCount + 1;
            ContinuePaging = true;
            Grid.Refresh();
            await Grid.GoToPage(1);
            for (var i = 1; i <= PageCount; i++)
            {
                List<BWPMModels.AspNetUsers> Rows = await Grid.GetCurrentViewRecords();

                for (var j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    // The j < Rows.Count() check keeps a partly filled last page from being
                    // indexed past its end.
                    if (j < Rows.Count() && Rows[j].Id == Value)
                    {
                        foundrow = j;
                        ContinuePaging = false;
                        break;
                    }
                }
                if (ContinuePaging == true)
                {
                    if (i >= PageCount)
                    {
                        break;
                    }
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    return foundrow;
                }
            }
            // With no match, this returns foundrow unchanged: 0 on the first search, otherwise the
            // index from an earlier search.
            return foundrow;
        }
    }
}
