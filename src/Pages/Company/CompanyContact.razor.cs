/*
 * Shows and edits the contact persons of one company in a Syncfusion grid whose markup is built by
 * hand in BuildRenderTree. After the first render, OnAfterRenderAsync loads the company either
 * from the route id or from the logged-in user's id, then fills GridData unless the company's name
 * line is empty, in which case a modal dialog sends the user back to the company form.
 * OnBeginHandler stamps audit fields and saves through AnsprechpartnerController before the grid
 * applies an add, edit or delete. Deletes only set aktiv to false, and they are refused while
 * active Firmaberuf records still point at the contact. After a save, OnCompletedHandler uses
 * DataHandler to page through the grid until it finds the saved ID, then selects that row; the
 * fields Value, foundrow and ContinuePaging carry that search state between the two methods.
 */
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BlazorApp.Controller;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using BlazorApp.Pages.Admin;
using Blazored.SessionStorage;
using Syncfusion.Blazor.Notifications;
using static Syncfusion.Blazor.Popups.DialogTemplates;

namespace BlazorApp.Pages.Company
{
	/// <summary>
	/// The second route fills paramfid; without it paramfid keeps the int default 0, which every
	/// branch below treats as "company of the logged-in user".
	/// </summary>
	[Route("/Company/CompanyContact")]
	[Route("/Company/CompanyContact/{paramfid:int}")]
	[Microsoft.AspNetCore.Authorization.Authorize]
	public class CompanyContact : ListBase
	{
		/// <summary>
		/// A nonzero value selects a specific company, shows the two navigation buttons and changes
		/// the targets used by CloseDialog and the Navigate methods.
		/// </summary>
		[Parameter]
		public int paramfid { get; set; }

		/// <summary>
		/// Set by the reference capture in BuildRenderTree, so it is null before the first render
		/// and is only used from grid event handlers.
		/// </summary>
		private SfGrid<Ansprechpartner> Grid { get; set; }
		/// <summary>
		/// Stays null until OnAfterRenderAsync loads it, and stays null entirely when the
		/// incomplete-company dialog path is taken; the grid then shows no rows.
		/// </summary>
		public List<Ansprechpartner> GridData { get; set; }
		[Inject] private ISessionStorageService sessionStorage { get; set; }

		public List<Ansprechpartner> Ansprechpartners { get; set; }

		public static int? pkey { get; set; }

		public bool Initial { get; set; } = true;

		private string ToastPosition = "Right";
		/// <summary>
		/// Passed as the toast's Content; the same text is shown after both adds and edits.
		/// </summary>
		private string ToastContent = "Daten erfolgreich gespeichert";
		/// <summary>
		/// Filled by the reference capture on the SfToast; OnBeginHandler calls ShowAsync on it
		/// without awaiting, so saving does not wait for the toast.
		/// </summary>
		private SfToast ToastObj;
		private ToastEffect ShowAnimation = ToastEffect.FadeIn;
		private ToastEffect HideAnimation = ToastEffect.FadeOut;

        /// <summary>
        /// Starts as an empty Firma so the first render can read nameZ1 and ort before any data has
        /// been loaded.
        /// </summary>
        private Firma _firma { get; set; } = new Firma();

		public bool InitialRender { get; set; }

		public List<Firma> Firmendaten { get; set; }
        /// <summary>
        /// Set to true only when the loaded company has an empty nameZ1; CloseDialog reads it to
        /// tell the two dialogs apart.
        /// </summary>
        bool ShowDialog { get; set; } = false;

		/// <summary>
		/// Empty until OnAfterRenderAsync runs; grid handlers write it into mutierer.
		/// </summary>
		string userid = "";

		public bool ShowDialogDeleteError = false; 

		/// <summary>
		/// Both dialogs' OK buttons call this. The incomplete-company dialog has ShowDialog true
		/// and goes to the company form; the delete-error dialog leaves ShowDialog false and so
		/// takes the else branch.
		/// </summary>
		private void CloseDialog()
		{
			if (ShowDialog)
			{
				ShowDialog = false; //true nur in OnAfterRenderAsyn
				// With paramfid 42 the target is "/Company/Company/42"; with 0 it is
				// "/Company/Company".
				NavigationManager.NavigateTo("/Company/Company" + (paramfid != 0 ? "/" + paramfid : ""), false);
			}
			else
			{
				NavigationManager.NavigateTo("/Company/Berufsangebot", false);
			}

		}

        protected override async void OnInitialized()
        {
		}

        /// <summary>
        /// Runs its body only once; changes made here after a render are not shown unless
        /// StateHasChanged is called, hence the calls on both exit paths.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
			if (!firstRender) return;
			userid = await GetUserID();
			if (paramfid != 0)  //Beim Wechsel von der Firmenübersicht her oder wenn eine Firma (admin) bearbeitet wird
			{
				Firmendaten = FirmaController.GetByID(paramfid);
            }
			else  //Istzustand beim erneuten Laden
			{
				Firmendaten = FirmaController.GetByUserID(userid);
			}

			// First throws InvalidOperationException when the controller returns an empty list, so
			// an unknown id or user stops the load here.
			_firma = Firmendaten.First();

            // Only an exact empty string opens the dialog; a null nameZ1 does not equal "" and
            // falls through to loading the contacts.
            if (_firma.nameZ1 == "") { 
				ShowDialog = true;
				StateHasChanged();
				return;
			}

			// Contacts are fetched by the company's ID, not by paramfid, so both load paths end in
			// the same query.
			GridData = AnsprechpartnerController.GetByFirmaID(_firma.ID);  //Aktuell angemeldet
			StateHasChanged();
		}


		/// <summary>
		/// Called before the grid applies a toolbar action; setting Args.Cancel here stops the grid
		/// from applying it.
		/// </summary>
		private async Task OnBeginHandler(ActionEventArgs<Ansprechpartner> Args)
        {
			if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
			{
				// The grid reports a new row with Action "Add"; every other Save is treated as an
				// edit of an existing row.
				if (Args.Action == "Add")
				{
					Args.Data.erstellt_am = DateTime.Now;
					Args.Data.mutierer = userid;
					Args.Data.mutiert_am = DateTime.Now;
					Args.Data.aktiv = true;
					Args.Data.FirmaID = _firma.ID;
					// POST returns the new key, which must be on the row before the grid stores it
					// because ID is the grid's primary key column.
					Args.Data.ID = AnsprechpartnerController.POST(Args.Data);
					// Remembered so OnCompletedHandler and DataHandler can find the new row again
					// after the grid re-sorts.
					Value = Args.Data.ID;  //Datensatz nach sortieren selektieren
					ToastObj.ShowAsync();
				}
				else
				{
					Args.Data.mutierer = userid.ToString();
					Args.Data.mutiert_am = DateTime.Now;
					AnsprechpartnerController.PUT(Args.Data);
					ToastObj.ShowAsync();
				}
			}

			// Delete is soft: the row is updated with aktiv false instead of being removed from
			// storage.
			if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
			{
				//Zuerst im Berufsprofil prüfen ob noch Angebote für diesen Eintrag existieren. Falls Ja => Fehlermeldung
				List<Firmaberuf> FB = FirmaberufController.GetAllAktiveByAnsprechpartnerID(Args.Data.ID);
				// Any active Firmaberuf referencing this contact blocks the delete; cancelling
				// keeps the row in the grid, and the flag shows the error dialog when the
				// EventCallback re-renders the component.
				if (FB.Count > 0)
                {
					Args.Cancel = true;
					ShowDialogDeleteError = true;
					return;
                }
                else
                {
					Args.Data.aktiv = false;
					Args.Data.mutierer = userid;
					Args.Data.mutiert_am = DateTime.Now;
					AnsprechpartnerController.PUT(Args.Data);
					// Reloads the list after the update, so the grid shows what the controller now
					// returns for this company.
					GridData = AnsprechpartnerController.GetByFirmaID(_firma.ID);
				}
			}

		}

		/// <summary>
		/// Runs after the grid has applied the action; only saves are handled, so nothing is
		/// reselected after a delete.
		/// </summary>
		public async Task OnCompletedHandler(ActionEventArgs<Ansprechpartner> Args)
		{
			if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
			{
				// Rows are matched by the ID primary key, which for new rows was set from POST in
				// OnBeginHandler.
				await this.Grid.SetRowData(Args.Data.ID, Args.Data);  //ID wird im Kontroller übergeben
				Value = Args.Data.ID;

				// DataHandler leaves the grid on the page that contains the row, so the returned
				// index is taken relative to that page.
				double rowIndex = await DataHandler();
				await Grid.SelectRow(rowIndex);
			}
		}

		public async void RowDataBoundHandler(BeforeDataBoundArgs<Ansprechpartner> args)
		{
			Initial = false;
		}

		/// <summary>
		/// Walks the grid page by page from page 1 and returns the page-relative index of the row
		/// whose ID equals Value. With 25 rows and page size 12, PageCount is 25 / 12 + 1 = 3; if
		/// the row is the fourth on page 2, the method returns 3 with page 2 showing. When no row
		/// matches, foundrow keeps whatever it held from an earlier call (0 at first).
		/// </summary>
		public async Task<double> DataHandler()
		{
			// Integer division plus one gives one page too many when the count divides evenly,
			// e.g. 24 / 12 + 1 = 3; the loop then breaks on page 3 after finding nothing.
			int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
			// Reset because a previous search leaves it false.
			ContinuePaging = true;
			
			// Refresh and a jump to page 1 make the search start from the first page of the
			// current sort order.
			Grid.Refresh();
			await Grid.GoToPage(1);  //Vorbereiten der Paging
			
			for (int i = 1; i <= PageCount; i++)
			{
				// Only the rows of the page currently shown are returned, which is why the loop
				// has to change pages.
				List<Ansprechpartner> Rows = await Grid.GetCurrentViewRecords();

				for (int j = 0; j < Grid.PageSettings.PageSize; j++)
				{
					// The last page can hold fewer rows than PageSize, so indexes past Rows.Count
					// are skipped.
					if (j < Rows.Count)
					{
						if (Rows[j].ID == Value)
						{
							foundrow = j;
							ContinuePaging = false;
							break;

						}
					}
				}

				if (ContinuePaging == true)
				{
					// On the last page without a match the loop stops instead of asking for a page
					// that does not exist.
					if (i >= PageCount)
					{
						break;
					}
					else
					{
						await Grid.GoToPage(i + 1);
					}

				}
				else
				{
					return foundrow;
				}
			}
			return foundrow;
		}

		/// <summary>
		/// Shared search flag for DataHandler: true means keep paging, false means the row was
		/// found.
		/// </summary>
		public bool ContinuePaging = true;

		/// <summary>
		/// ID of the row to locate after a save; written by OnBeginHandler and OnCompletedHandler,
		/// read by DataHandler.
		/// </summary>
		public int Value = 0;
		public int foundrow = 0;

		/// <summary>
		/// Does nothing when paramfid is 0; the button that calls it is only rendered when paramfid
		/// is nonzero.
		/// </summary>
		private void NavigateToFirmenuebersicht()
		{
			if (paramfid != 0)  //Beim Wechsel von der Firmenübersicht her oder wenn eine Firma (admin) bearbeitet wird
			{
				NavigationManager.NavigateTo("/Admin/Company/Company", false);
			}
		}

		/// <summary>
		/// Opens the company dashboard for the same company id as this page.
		/// </summary>
		private void NavigateToFirmendaten()
		{
			if (paramfid != 0)  //Beim Wechsel von der Firmenübersicht her oder wenn eine Firma (admin) bearbeitet wird
			{
				NavigationManager.NavigateTo("/Company/Dashboard/" + paramfid.ToString(), false);
			}
		}

		/// <summary>
		/// The sequence numbers must stay fixed literals per position so Blazor can diff renders;
		/// each nested RenderFragment has its own builder and counts again from 0.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "card");
			builder.OpenElement(2, "h6");
			builder.AddAttribute(3, "class", "card-header card-header1");
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "row");
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "col-sm");
			builder.AddContent(8, "Ansprechpartner ");
			// Until the company is loaded this shows the empty values of the initial Firma, so the
			// header carries only the fixed text.
			builder.AddContent(9, _firma.nameZ1);
			builder.AddContent(10, " ");
			builder.AddContent(11, _firma.ort);
			builder.CloseElement();
			// The two navigation buttons and their tooltips appear only when a company id came in
			// through the route.
			if (paramfid != 0)
			{
				builder.OpenComponent<SfButton>(12);
				builder.AddAttribute(13, "id", "btnclist");
				builder.AddAttribute(14, "CssClass", "btn");
				builder.AddAttribute(15, "IconCss", "fas fa-bank");
				builder.AddAttribute(16, "IsPrimary", false);
				builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToFirmenuebersicht));
				builder.CloseComponent();
				builder.AddContent(18, " ");
				builder.OpenComponent<SfButton>(19);
				builder.AddAttribute(20, "id", "btncdata");
				builder.AddAttribute(21, "CssClass", "btn");
				builder.AddAttribute(22, "IconCss", "far fa-address-card");
				builder.AddAttribute(23, "IsPrimary", false);
				builder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToFirmendaten));
				builder.CloseComponent();
				builder.OpenComponent<SfTooltip>(25);
				builder.AddAttribute(26, "ID", "Tooltip");
				// The selector matches the id given to the first button above; the second tooltip
				// targets the other button the same way.
				builder.AddAttribute(27, "Target", "#btnclist");
				builder.AddAttribute(28, "Content", "Firmenübersicht");
				builder.CloseComponent();
				builder.OpenComponent<SfTooltip>(29);
				builder.AddAttribute(30, "ID", "Tooltip");
				builder.AddAttribute(31, "Target", "#btncdata");
				builder.AddAttribute(32, "Content", "Firmendaten");
				builder.CloseComponent();
			}
			builder.AddMarkupContent(33, "<div class=\"col-sm\"><div class=\"float-right\"></div></div>");
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(34, "div");
			builder.AddAttribute(35, "class", "card-body");
			builder.OpenElement(36, "div");
			builder.AddAttribute(37, "class", "col-lg-12 control-section");
			builder.OpenElement(38, "div");
			builder.AddAttribute(39, "class", "content-wrapper");
			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "row");
			builder.OpenComponent<SfGrid<Ansprechpartner>>(42);
			// Null on the first render, so the grid starts empty and picks up the data on the
			// re-render triggered in OnAfterRenderAsync.
			builder.AddAttribute(43, "DataSource", GridData);
			builder.AddAttribute(44, "AllowPaging", true);
			builder.AddAttribute(45, "AllowSorting", true);
			builder.AddAttribute(46, "Toolbar", new List<string>() { "Add", "Edit", "Delete" });
			builder.AddAttribute(47, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<GridPageSettings>(0);
				content.AddAttribute(1, "PageCount", 5);
				content.AddAttribute(2, "PageSizes", true);
				content.CloseComponent();

				content.OpenComponent<GridEditSettings>(3);
				content.AddAttribute(4, "AllowAdding", true);
				content.AddAttribute(5, "AllowDeleting", true);
				content.AddAttribute(6, "ShowDeleteConfirmDialog", true);
				content.AddAttribute(7, "AllowEditing", true);
				// Editing in a dialog makes every add or edit end in a single Save action, which
				// OnBeginHandler handles.
				content.AddAttribute(8, "Mode", EditMode.Dialog);
				content.CloseComponent();

				content.OpenComponent<GridEvents<Ansprechpartner>>(9);
				content.AddAttribute(10, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<Ansprechpartner>>(this, OnBeginHandler));
				content.AddAttribute(11, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<Ansprechpartner>>(this, OnCompletedHandler));
				content.AddAttribute(12, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<Ansprechpartner>>(this, RowDataBoundHandler));
				content.CloseComponent();

				content.OpenComponent<GridColumns>(13);
				content.AddAttribute(14, "ChildContent", (RenderFragment)(columns =>
				{
					columns.OpenComponent<GridColumn>(0);
					columns.AddAttribute(1, "Field", "ID");
					columns.AddAttribute(2, "HeaderText", "Id");
					// The primary key lets SetRowData, edit and delete identify rows; AllowAdding
					// false keeps it out of the add dialog because POST supplies it.
					columns.AddAttribute(3, "IsPrimaryKey", true);
					columns.AddAttribute(4, "AllowAdding", false);
					columns.AddAttribute(5, "Width", "60");
					columns.AddAttribute(6, "Visible", false);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(7);
					// Hidden because OnBeginHandler sets FirmaID from the loaded company on add.
					columns.AddAttribute(8, "Field", "FirmaID");
					columns.AddAttribute(9, "HeaderText", "Firmaid");
					columns.AddAttribute(10, "Width", "100");
					columns.AddAttribute(11, "Visible", false);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(12);
					columns.AddAttribute(13, "Field", "name");
					columns.AddAttribute(14, "HeaderText", "Name");
					columns.AddAttribute(15, "Width", "100");
					columns.AddAttribute(16, "Visible", true);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(17);
					columns.AddAttribute(18, "Field", "vorname");
					columns.AddAttribute(19, "HeaderText", "Vorname");
					columns.AddAttribute(20, "Width", "100");
					columns.AddAttribute(21, "Visible", true);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(22);
					columns.AddAttribute(23, "Field", "anrede");
					columns.AddAttribute(24, "HeaderText", "Anrede");
					columns.AddAttribute(25, "Width", "100");
					columns.AddAttribute(26, "Visible", true);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(27);
					columns.AddAttribute(28, "Field", "tel");
					columns.AddAttribute(29, "HeaderText", "Tel");
					columns.AddAttribute(30, "Width", "100");
					columns.AddAttribute(31, "Visible", true);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(32);
					columns.AddAttribute(33, "Field", "email");
					columns.AddAttribute(34, "HeaderText", "Email");
					columns.AddAttribute(35, "Width", "100");
					columns.AddAttribute(36, "Visible", true);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(37);
					// Hidden because only the code sets aktiv: true on add, false on delete.
					columns.AddAttribute(38, "Field", "aktiv");
					columns.AddAttribute(39, "HeaderText", "Aktiv");
					columns.AddAttribute(40, "Width", "100");
					columns.AddAttribute(41, "Visible", false);
					columns.AddAttribute(42, "DisplayAsCheckBox", true);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(43);
					columns.AddAttribute(44, "Field", "erstellt_am");
					columns.AddAttribute(45, "HeaderText", "Erstellt_am");
					columns.AddAttribute(46, "Width", "100");
					columns.AddAttribute(47, "Visible", false);
					columns.AddAttribute(48, "Format", "d");
					columns.AddAttribute(49, "Type", ColumnType.Date);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(50);
					columns.AddAttribute(51, "Field", "mutiert_am");
					columns.AddAttribute(52, "HeaderText", "Mutiert_am");
					columns.AddAttribute(53, "Width", "100");
					columns.AddAttribute(54, "Visible", false);
					columns.AddAttribute(55, "Format", "d");
					columns.AddAttribute(56, "Type", ColumnType.Date);
					columns.CloseComponent();

					columns.OpenComponent<GridColumn>(57);
					columns.AddAttribute(58, "Field", "mutierer");
					columns.AddAttribute(59, "HeaderText", "Mutierer");
					columns.AddAttribute(60, "Width", "100");
					columns.AddAttribute(61, "Visible", false);
					columns.CloseComponent();
				}));
				content.CloseComponent();
			}));
			// Stores the grid instance in Grid once it is rendered; the handlers need it for
			// SetRowData, paging and selection.
			builder.AddComponentReferenceCapture(48, reference => Grid = (SfGrid<Ansprechpartner>)reference);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenComponent<SfDialog>(49);
			builder.AddAttribute(50, "Width", "250px");
			builder.AddAttribute(51, "IsModal", true);
			// VisibleChanged writes the dialog's own close back into ShowDialog so the flag and
			// the dialog stay in step.
			builder.AddAttribute(52, "Visible", ShowDialog);
			builder.AddAttribute(53, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => ShowDialog = value));
			builder.AddAttribute(54, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenComponent<DialogTemplates>(0);
				dialog.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, " Formmular unvollständig ")));
				dialog.AddAttribute(2, "Content", (RenderFragment)(text => text.AddContent(0, " Bitte zuerst die Firmen-Daten vollständig ausfüllen. ")));
				dialog.CloseComponent();
				dialog.OpenComponent<DialogButtons>(3);
				dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
				{
					buttons.OpenComponent<DialogButton>(0);
					buttons.AddAttribute(1, "Content", "OK");
					buttons.AddAttribute(2, "IsPrimary", true);
					buttons.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
					buttons.CloseComponent();
				}));
				dialog.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<SfDialog>(55);
			builder.AddAttribute(56, "Width", "250px");
			builder.AddAttribute(57, "IsModal", true);
			builder.AddAttribute(58, "Visible", ShowDialogDeleteError);
			builder.AddAttribute(59, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => ShowDialogDeleteError = value));
			builder.AddAttribute(60, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenComponent<DialogTemplates>(0);
				dialog.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, " Löschung nicht möglich ")));
				dialog.AddAttribute(2, "Content", (RenderFragment)(text => text.AddContent(0, " Dem Ansprechpartner sind noch Berufsangebote zugeordnet. Diese bitte zuerst löschen. ")));
				dialog.CloseComponent();
				dialog.OpenComponent<DialogButtons>(3);
				dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
				{
					buttons.OpenComponent<DialogButton>(0);
					buttons.AddAttribute(1, "Content", "OK");
					buttons.AddAttribute(2, "IsPrimary", true);
					// ShowDialog is false while this dialog is open, so CloseDialog navigates away
					// rather than just hiding it.
					buttons.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
					buttons.CloseComponent();
				}));
				dialog.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenElement(61, "div");
			builder.AddAttribute(62, "class", "col-lg-12 control-section toast-default-section");
			builder.OpenComponent<SfToast>(63);
			builder.AddAttribute(64, "ID", "toast_default");
			builder.AddAttribute(65, "Content", ToastContent);
			// Timeout is in milliseconds, so the toast hides after five seconds.
			builder.AddAttribute(66, "Timeout", 5000);
			builder.AddAttribute(67, "Icon", "e-meeting");
			builder.AddAttribute(68, "ChildContent", (RenderFragment)(toast =>
			{
				toast.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(0);
				toast.AddAttribute(1, "X", "Right");
				toast.AddAttribute(2, "Y", "Bottom");
				toast.CloseComponent();
				toast.OpenComponent<ToastAnimationSettings>(3);
				toast.AddAttribute(4, "ChildContent", (RenderFragment)(animation =>
				{
					animation.OpenComponent<ToastShowAnimationSettings>(0);
					animation.AddAttribute(1, "Effect", ShowAnimation);
					animation.CloseComponent();
					animation.OpenComponent<ToastHideAnimationSettings>(2);
					animation.AddAttribute(3, "Effect", HideAnimation);
					animation.CloseComponent();
				}));
				toast.CloseComponent();
			}));
			builder.AddComponentReferenceCapture(69, reference => ToastObj = (SfToast)reference);
			builder.CloseComponent();
			builder.CloseElement();

			// The icon rule applies only inside #toast_default, while the background colour rule
			// applies to every toast container on the page.
			builder.AddMarkupContent(70, "<style>\r\n\t.bootstrap4 #toast_default .e-meeting::before {\r\n\t\tcontent: \"\\e763\";\r\n\t\tfont-size: 20px;\r\n\t}\r\n\r\n\t.e-toast-container .e-toast {\r\n\t\tbackground-color: lightgreen;\r\n\t}\r\n</style>");
		}
	}
}
