/*
 * Shows and edits one company record as a form, either the company picked by the numeric route
 * segment or, when that segment is absent (0), the company tied to the signed-in user.
 * OnInitializedAsync loads the record into _firma, and the hand-written render tree binds every
 * form control to _firma's fields. A valid submit stamps the user id onto the record, sends it to
 * FirmaController.PUT and pops a toast. An invalid submit shows a modal error dialog instead. A
 * non-zero paramfid also unlocks the navigation buttons and the aktiv/aktuell checkboxes.
 */
using BlazorApp.Controller;
using BlazorApp.Pages.Admin;
using BWPMModels;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.RichTextEditor;
using Blazored.SessionStorage;

namespace BlazorApp.Pages.Company
{
	/// <summary>
	/// Class Company
	/// </summary>
	[Route("/Company/Company")]
	[Route("/Company/Company/{paramfid:int}")]
	[Microsoft.AspNetCore.Authorization.Authorize]

	public class Company : ListBase
	{
		/// <summary>
		/// Gets or sets the company id.
		/// </summary>
		/// <value>The company id.</value>
		[Parameter]
		public int paramfid { get; set; }
		/// <summary>
		/// Result of the load in OnInitializedAsync; only its first element is used as the edited
		/// record.
		/// </summary>
		public List<Firma> Firmendaten { get; set; }
		[Inject] private ISessionStorageService sessionStorage { get; set; }
		/// <summary>
		/// Starts as an empty Firma so the first render, which can happen before OnInitializedAsync
		/// finishes awaiting, still has a model for the EditForm. It is later replaced by the
		/// loaded record.
		/// </summary>
		private Firma _firma { get; set; } = new Firma();
		/// <summary>
		/// Filled once in OnInitializedAsync and reused by Submit as the mutierer value, so it is
		/// empty if Submit could run before loading ends.
		/// </summary>
		private string userid = "";
		/// <summary>
		/// Being static, one value is shared by every instance of this page in the process, not
		/// held per user or per circuit.
		/// </summary>
		public static int? pkey { get; set; }
		
		public bool Initial { get; set; } = true;

		/// <summary>
		/// Drives the SfDialog Visible attribute; InvalidSubmit sets it, and CloseDialog or the
		/// dialog's own VisibleChanged clears it.
		/// </summary>
		private bool ShowErrorDialog { get; set; } = false;

		private string ToastPosition = "Right";
		private string ToastContent = "Daten erfolgreich gespeichert";
		/// <summary>
		/// Assigned by the component reference capture in BuildRenderTree, so it stays null until
		/// the toast has rendered once.
		/// </summary>
		private SfToast ToastObj;
		private ToastEffect ShowAnimation = ToastEffect.FadeIn;
		private ToastEffect HideAnimation = ToastEffect.FadeOut;

		/// <summary>
		/// Emitted as raw markup at the top of every render; the rule on .e-pager hides grid pagers
		/// on the page.
		/// </summary>
		private const string HeaderStyle = @"<style>
	.e-icons {
		font-size: 10px;
	}

	.e-search:before {
		content: '\e993';
	}

	.e-upload:before {
		content: '\e725';
	}

	.e-companylist:before {
		content: '\e71f';
	}
	.e-font:before {
		content: '\e34c';
	}

	.e-plus-icon::before {
		content: '\e78f';
	}

	.e-pager {
		display: none;
	}

	.btn {
		border-radius: 0;
		height: 24px;
		width: 24px;
	}

	.e-copy::before {
		content: '\e77b';
	}

	.e-btn.e-icon-btn {
		padding: initial;
	}
</style>
";

		private const string ToastStyle = @"<style>


	.bootstrap4 #toast_default .e-meeting::before {
		content: ""\e763"";
		font-size: 20px;
	}


	.e-toast-container .e-toast {
		background-color: lightgreen;
	}
</style>";

		/// <summary>
		/// Builds the page layout.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are fixed literals rather than counters so Blazor's diff can match
			// frames between renders even when the paramfid block below is skipped.
			builder.AddMarkupContent(0, HeaderStyle);
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "card");
			builder.OpenElement(3, "h6");
			builder.AddAttribute(4, "class", "card-header card-header1");
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "row");
			builder.AddMarkupContent(7, "<div class=\"col-sm\">Firmen-Daten</div>");
			// The two header buttons and their tooltips exist only on the id-based route; for
			// example, /Company/Company/7 gives paramfid 7 and shows them, while /Company/Company
			// leaves it 0 and hides them.
			if (paramfid != 0)
			{
				builder.OpenComponent<SfButton>(8);
				builder.AddAttribute(9, "id", "btnclist");
				builder.AddAttribute(10, "CssClass", "btn");
				builder.AddAttribute(11, "IconCss", "fas fa-bank");
				builder.AddAttribute(12, "IsPrimary", false);
				builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToFirmenuebersicht));
				builder.CloseComponent();
				builder.AddContent(14, " ");
				builder.OpenComponent<SfButton>(15);
				builder.AddAttribute(16, "id", "btncdata");
				builder.AddAttribute(17, "CssClass", "btn");
				builder.AddAttribute(18, "IconCss", "far fa-address-card");
				builder.AddAttribute(19, "IsPrimary", false);
				builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToFirmendaten));
				builder.CloseComponent();
				builder.OpenComponent<SfTooltip>(21);
				builder.AddAttribute(22, "ID", "Tooltip");
				// The tooltip finds its button through the CSS selector "#btnclist", so it depends
				// on the id set a few lines above.
				builder.AddAttribute(23, "Target", "#btnclist");
				builder.AddAttribute(24, "Content", "Firmenübersicht");
				builder.CloseComponent();
				builder.OpenComponent<SfTooltip>(25);
				builder.AddAttribute(26, "ID", "Tooltip");
				builder.AddAttribute(27, "Target", "#btncdata");
				builder.AddAttribute(28, "Content", "Firmendaten");
				builder.CloseComponent();
			}
			builder.AddMarkupContent(29, "<div class=\"col-sm\"><div class=\"float-right\"></div></div>");
			builder.CloseElement();
			builder.CloseElement();
			builder.OpenElement(30, "div");
			builder.AddAttribute(31, "class", "card-body");
			builder.OpenElement(32, "div");
			builder.AddAttribute(33, "class", "control-section e-tab-section");
			builder.OpenComponent<EditForm>(34);
			// When OnInitializedAsync swaps _firma for the loaded record, EditForm receives a
			// different Model instance and builds a fresh EditContext for it.
			builder.AddAttribute(35, "Model", _firma);
			builder.AddAttribute(36, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
			builder.AddAttribute(37, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidSubmit));
			// The fragment ignores the EditContext argument; BuildFormContent binds straight to
			// _firma instead.
			builder.AddAttribute(38, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenComponent<SfDialog>(39);
			builder.AddAttribute(40, "Width", "250px");
			builder.AddAttribute(41, "IsModal", true);
			builder.AddAttribute(42, "Visible", ShowErrorDialog);
			// Writes the dialog's own visibility changes back into ShowErrorDialog, so closing it
			// by any means keeps the field in sync with what is on screen.
			builder.AddAttribute(43, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowErrorDialog = value));
			builder.AddAttribute(44, "ChildContent", (RenderFragment)BuildDialogContent);
			builder.CloseComponent();

			builder.OpenElement(45, "div");
			builder.AddAttribute(46, "class", "col-lg-12 control-section toast-default-section");
			builder.OpenComponent<SfToast>(47);
			builder.AddAttribute(48, "ID", "toast_default");
			// The toast text is fixed when rendered; it only appears once Submit calls ShowAsync
			// on the captured reference.
			builder.AddAttribute(49, "Content", ToastContent);
			// Timeout is in milliseconds, so the toast hides itself after five seconds.
			builder.AddAttribute(50, "Timeout", 5000);
			builder.AddAttribute(51, "Icon", "e-meeting");
			builder.AddAttribute(52, "ChildContent", (RenderFragment)BuildToastContent);
			// Keeps a handle to the toast so Submit can show it on demand.
			builder.AddComponentReferenceCapture(53, value => ToastObj = (SfToast)value);
			builder.CloseComponent();
			builder.CloseElement();
			builder.AddMarkupContent(54, ToastStyle);
		}

		/// <summary>
		/// Builds the content of the company form.
		/// </summary>
		private void BuildFormContent(RenderTreeBuilder builder)
		{
			// Checks the data annotations on Firma, which decides whether EditForm calls Submit or
			// InvalidSubmit.
			builder.OpenComponent<DataAnnotationsValidator>(0);
			builder.CloseComponent();
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "row");

			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "col-md-6");
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "card");
			builder.AddMarkupContent(7, "<h6 class=\"card-header card-header1\">Kontakt-Daten</h6>");
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "card-body");
			// Each row gets its own top-level sequence number and renders inside its own region,
			// so the numbers used inside BuildInputRow never clash with the ones here.
			BuildInputRow<InputText>(builder, 10, "nameZ1", "Name", "namez1", "Firmenname", _firma.nameZ1, value => _firma.nameZ1 = value, () => _firma.nameZ1);
			BuildInputRow<InputText>(builder, 11, "nameZ2", "Zusatz", "nameZ2", "Zusatz", _firma.nameZ2, value => _firma.nameZ2 = value, () => _firma.nameZ2);
			BuildInputRow<InputText>(builder, 12, "strasse", "Strasse", "strasse", "Strasse", _firma.strasse, value => _firma.strasse = value, () => _firma.strasse);
			BuildInputRow<InputText>(builder, 13, "plz", "PLZ", "plz", "Postleitzahl", _firma.plz, value => _firma.plz = value, () => _firma.plz);
			BuildInputRow<InputText>(builder, 14, "ort", "Ort", "ort", "Ort", _firma.ort, value => _firma.ort = value, () => _firma.ort);
			builder.AddMarkupContent(15, "<hr>");
			BuildInputRow<InputText>(builder, 16, "telefon", "Telefon", "tel", "Telefon-Nummer", _firma.tel, value => _firma.tel = value, () => _firma.tel);
			// Only the e-mail row passes requiredEmail, which adds the HTML required and
			// type=email attributes and so adds browser-side checks on top of the annotation
			// validation.
			BuildInputRow<InputText>(builder, 17, "email", "E-Mail", "mail", "E-Mail", _firma.mail, value => _firma.mail = value, () => _firma.mail, true);
			BuildInputRow<InputText>(builder, 18, "web", "Internet", "internet", "Internet", _firma.web, value => _firma.web = value, () => _firma.web);
			BuildInputRow<InputTextArea>(builder, 19, "Bemerkungen", "Bemerkung", "bemerkung", "Bemerkung", _firma.bemerkung, value => _firma.bemerkung = value, () => _firma.bemerkung);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "col-md-6");
			builder.OpenElement(22, "div");
			builder.AddAttribute(23, "class", "card");
			builder.AddMarkupContent(24, "<h5 class=\"card-header card-header1\">Ansprech-Person</h5>");
			builder.OpenElement(25, "div");
			builder.AddAttribute(26, "class", "card-body");
			// A region restarts sequence numbering at 0, which allows the inline select below to
			// reuse small numbers without colliding with the surrounding frames.
			builder.OpenRegion(27);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "form-group row");
			builder.AddMarkupContent(2, "<label for=\"Anrede\" class=\"col-2 col-form-label\">Anrede</label>");
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "col-10");
			builder.OpenElement(5, "select");
			builder.AddAttribute(6, "id", "Anrede");
			builder.AddAttribute(7, "name", "Anrede");
			builder.AddAttribute(8, "class", "form-control");
			// The select shows the stored anrede as text. The options map Herr to 1, Frau to 2 and
			// Damen und Herren to 3.
			builder.AddAttribute(9, "value", BindConverter.FormatValue(_firma.anrede));
			// CreateBinder parses the selected option's string back into int? on change, so
			// picking Frau stores 2 in _firma.anrede.
			builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _firma.anrede = value, _firma.anrede));
			// Tells the renderer that onchange updates the value attribute, so later renders don't
			// reset the browser's selection.
			builder.SetUpdatesAttributeName("value");
			builder.OpenElement(11, "option");
			builder.AddAttribute(12, "value", "1");
			builder.AddContent(13, "Herr");
			builder.CloseElement();
			builder.OpenElement(14, "option");
			builder.AddAttribute(15, "value", "2");
			builder.AddContent(16, "Frau");
			builder.CloseElement();
			builder.OpenElement(17, "option");
			builder.AddAttribute(18, "value", "3");
			builder.AddContent(19, "Damen und Herren");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseRegion();
			BuildInputRow<InputText>(builder, 28, "ansprechperson_anme", "Name", "ansprechperson_name", "Name Ansprechperson", _firma.ansprechperson_name, value => _firma.ansprechperson_name = value, () => _firma.ansprechperson_name);
			// The label for and the input id differ on this row, so clicking the label does not
			// focus the field.
			BuildInputRow<InputText>(builder, 29, "ansprechperson_vorname", "Vorname", "ansprechperson_vorname", "Vorname Ansprechperson", _firma.ansprechperon_vorname, value => _firma.ansprechperon_vorname = value, () => _firma.ansprechperon_vorname);
			BuildInputRow<InputText>(builder, 30, "briefanrede", "Briefanrede", "briefanrede", "gewünschte Briefanrede", _firma.briefanrede, value => _firma.briefanrede = value, () => _firma.briefanrede);
			BuildInputRow<InputText>(builder, 31, "handy", "Telefon", "handy", "Telefon", _firma.handy, value => _firma.handy = value, () => _firma.handy);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(32, "<p></p>");
			builder.OpenElement(33, "div");
			builder.AddAttribute(34, "class", "card");
			builder.AddMarkupContent(35, "<h5 class=\"card-header card-header1\">Angaben zur Ausbildung</h5>");
			builder.OpenElement(36, "div");
			builder.AddAttribute(37, "class", "card-body");
			BuildInputRow<InputTextArea>(builder, 38, "ausbildung_Standort", "Ausbildungsstandort", "ausbildung_Standort", "Allgmeine Angaben über Ausbildungsstandort", _firma.ausbildungsstandort, value => _firma.ausbildungsstandort = value, () => _firma.ausbildungsstandort);
			BuildInputRow<InputTextArea>(builder, 39, "ausbildung_bemerkung", "Bemerkung", "ausbildung_bemerkung", "Allgemeine Bemerkungen zu den Ausbildungen", _firma.ausbildungsbemerkung, value => _firma.ausbildungsbemerkung = value, () => _firma.ausbildungsbemerkung);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "row");
			builder.OpenElement(42, "div");
			builder.AddAttribute(43, "class", "col-md-6");
			// On the user's own route (paramfid 0) the activity flags are not rendered, so they
			// can only be edited on the id-based route. Sequences 44 to 60 are then absent, and
			// the diff handles that because the numbers are fixed.
			if (paramfid != 0)
			{
				builder.AddMarkupContent(44, "<br>");
				builder.OpenElement(45, "div");
				builder.AddAttribute(46, "class", "card");
				builder.OpenElement(47, "div");
				builder.AddAttribute(48, "class", "card-body");
				builder.AddMarkupContent(49, "<h5 class=\"card-title\">Diverses</h5>");
				builder.OpenComponent<SfCheckBox<bool>>(50);
				builder.AddAttribute(51, "Label", "Aktiv");
				builder.AddAttribute(52, "Checked", _firma.aktiv);
				builder.AddAttribute(53, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _firma.aktiv = value));
				// CheckedExpression identifies the bound field the same way ValueExpression does
				// for the text inputs.
				builder.AddAttribute(54, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => _firma.aktiv));
				builder.CloseComponent();
				builder.AddMarkupContent(55, "<br>");
				builder.OpenComponent<SfCheckBox<bool>>(56);
				builder.AddAttribute(57, "Label", "Aktuell");
				builder.AddAttribute(58, "Checked", _firma.aktuell);
				builder.AddAttribute(59, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _firma.aktuell = value));
				builder.AddAttribute(60, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => _firma.aktuell));
				builder.CloseComponent();
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(61, "div");
			builder.AddAttribute(62, "class", "card");
			builder.OpenElement(63, "div");
			builder.AddAttribute(64, "class", "card-body");
			// This button is bound to SaveClick. Saving through the form goes through EditForm's
			// OnValidSubmit, which calls Submit.
			builder.OpenComponent<SfButton>(65);
			builder.AddAttribute(66, "IsPrimary", true);
			builder.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveClick));
			builder.AddAttribute(68, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Speichern")));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Builds a labelled input row with its validation message.
		/// </summary>
		private void BuildInputRow<TInput>(RenderTreeBuilder builder, int sequence, string labelFor, string label, string id, string placeholder, string value, Action<string> setValue, System.Linq.Expressions.Expression<Func<string>> valueExpression, bool requiredEmail = false) where TInput : InputBase<string>
		{
			// Wrapping the row in a region keyed by the caller's sequence lets every row reuse the
			// inner numbers 0 to 18.
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "form-group row");
			builder.OpenElement(2, "label");
			builder.AddAttribute(3, "for", labelFor);
			builder.AddAttribute(4, "class", "col-2 col-form-label");
			builder.AddContent(5, label);
			builder.CloseElement();
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "col-10");
			// TInput is restricted to InputBase<string> components, which is what InputText and
			// InputTextArea are, so both single-line and multi-line fields share this layout.
			builder.OpenComponent<TInput>(8);
			builder.AddAttribute(9, "id", id);
			builder.AddAttribute(10, "class", "form-control");
			builder.AddAttribute(11, "placeholder", placeholder);
			// Sequences 12 and 13 are emitted only for the e-mail row. Other rows skip them, and
			// this stays consistent across renders because the flag never changes for a given row.
			if (requiredEmail)
			{
				builder.AddAttribute(12, "required", "required");
				builder.AddAttribute(13, "type", "email");
			}
			builder.AddAttribute(14, "Value", value);
			builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
			// ValueExpression lets the input find its field in the EditContext, so validation
			// state and CSS classes follow the right property.
			builder.AddAttribute(16, "ValueExpression", valueExpression);
			builder.CloseComponent();
			builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationMessage<string>>(17);
			// Reuses the same expression so the message shows only the errors for this row's
			// field.
			builder.AddAttribute(18, "For", valueExpression);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseRegion();
		}

		/// <summary>
		/// Builds the content of the error dialog.
		/// </summary>
		private void BuildDialogContent(RenderTreeBuilder builder)
		{
			// The header and body text are fixed; the dialog only tells the user that the form is
			// incomplete, not which fields are wrong.
			builder.OpenComponent<DialogTemplates>(0);
			builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddMarkupContent(0, " Formmular unvollständig ")));
			builder.AddAttribute(2, "Content", (RenderFragment)(content => content.AddMarkupContent(0, " Bitte das Formular vollständig ausfüllen. ")));
			builder.CloseComponent();
			builder.OpenComponent<DialogButtons>(3);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
			{
				buttons.OpenComponent<DialogButton>(0);
				buttons.AddAttribute(1, "Content", "OK");
				buttons.AddAttribute(2, "IsPrimary", true);
				// The OK button clears ShowErrorDialog, which hides the dialog on the next render.
				buttons.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
				buttons.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds the position and animation settings of the toast.
		/// </summary>
		private void BuildToastContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(0);
			// Places the toast at the bottom right of the viewport.
			builder.AddAttribute(1, "X", "Right");
			builder.AddAttribute(2, "Y", "Bottom");
			builder.CloseComponent();
			builder.OpenComponent<ToastAnimationSettings>(3);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(animation =>
			{
				animation.OpenComponent<ToastShowAnimationSettings>(0);
				// Uses the fade-in and fade-out effects held in the ShowAnimation and
				// HideAnimation fields.
				animation.AddAttribute(1, "Effect", ShowAnimation);
				animation.CloseComponent();
				animation.OpenComponent<ToastHideAnimationSettings>(2);
				animation.AddAttribute(3, "Effect", HideAnimation);
				animation.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Submits the form.
		/// </summary>

		public void Submit()
		{
			// Records the user id loaded at initialization as the last editor before the record is
			// sent.
			_firma.mutierer = this.userid;
			// Sends the whole bound record, including any fields this form does not show, because
			// _firma is the loaded object itself.
			FirmaController.PUT(_firma);
			// Depends on ToastObj having been captured, which happens after the toast's first
			// render.
			ToastObj.ShowAsync();
		}

		/// <summary>
		/// Invalids the submit.
		/// </summary>
		public void InvalidSubmit()
		{
			// EditForm calls this when the annotation validation fails; setting the flag makes the
			// modal dialog visible on the re-render that follows the event.
			ShowErrorDialog = true;
		}

		/// <summary>			
		/// Closes the dialog.
		/// </summary>
		private void CloseDialog()
		{
			ShowErrorDialog = false;
		}

		/// <summary>
		/// Saves the click.
		/// </summary>
		private void SaveClick()
		{
		}

		//Fill in all data after opening
		/// <summary>
		/// Called when [initialized asynchronous].
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
		// The user id is fetched first because the own-company branch looks the record up by it,
		// and Submit reuses it later.
		userid = await GetUserID();
			// A route id takes priority: /Company/Company/7 loads company 7, and otherwise the
			// company linked to the user id is loaded.
			if (paramfid != 0)
			{
				Firmendaten = FirmaController.GetByID(paramfid);
			}
			else
			{
				Firmendaten = FirmaController.GetByUserID(userid);
			}
			// First() throws InvalidOperationException when the lookup returns no rows, so an
			// unknown id or a user without a company ends initialization with that exception. Any
			// extra rows are ignored.
			_firma = Firmendaten.First();

		}
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			
		}
		//Navigate to CompanyList
		private void NavigateToFirmenuebersicht()
		{
			// Acts only on the id-based route, which matches the only case where its button is
			// rendered.
			if (paramfid != 0)
			{
				NavigationManager.NavigateTo("/Admin/Company/Company");
			}
		}
		//Navigate to CompanyData
		private void NavigateToFirmendaten()
		{
			if (paramfid != 0)
			{
				// Builds the target from the route id; for example, paramfid 7 navigates to
				// /Company/Dashboard/7.
				NavigationManager.NavigateTo("/Company/Dashboard/" + paramfid);
			}
		}
		
	}
}
