/*
 * Renders an editing page for the signed-in user's company record. It is open at /Company/Test to
 * authenticated users only, and it is built directly in a RenderTreeBuilder. OnInitializedAsync
 * loads the user's records and takes the first one as the form model. The EditForm, the two tabs
 * of inputs and the modal error dialog all read and write that one Firma object through lambdas. A
 * valid submit sends the edited object to FirmaController.PUT, while an invalid submit opens the
 * dialog until its OK button or the dialog itself clears the flag. AddInputRow builds each
 * labelled text field together with its validation message, so the tab methods only list fields.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Lists;
using Blazored.SessionStorage;
using BlazorApp.Pages.Admin;
using BWPMModels;

namespace BlazorApp.Pages.Company
{
    /// <summary>
    /// The unqualified GetUserID call in OnInitializedAsync resolves to a member inherited from
    /// ListBase.
    /// </summary>
    [Microsoft.AspNetCore.Components.RouteAttribute("/Company/Test")]
    [Microsoft.AspNetCore.Authorization.Authorize]
    public class Test : ListBase
    {
        /// <summary>
        /// Holds every record GetByUserID returned for the user; only its first element is bound to
        /// the form.
        /// </summary>
        public List<Firma> Firmendaten { get; set; }
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        public static int? pkey { get; set; }

        /// <summary>
        /// EditForm needs a non-null Model. This default holds until OnInitializedAsync replaces it
        /// with the loaded record.
        /// </summary>
        private Firma _firma { get; set; } = new Firma();
        /// <summary>
        /// Filled once in OnInitializedAsync and stays empty until then.
        /// </summary>
        private string userid = "";
        public bool Initial { get; set; } = true;

        /// <summary>
        /// Runs only when EditForm validation passes. By then every input has already written its
        /// value into _firma through its ValueChanged callback, so the object sent to PUT carries
        /// the edits.
        /// </summary>
        public void Submit()
        {
            BlazorApp.Controller.FirmaController.PUT(_firma);
        }
        /// <summary>
        /// Runs when DataAnnotationsValidator reports errors on submit. The callback is created
        /// with this component as receiver, so Blazor re-renders it afterwards and the dialog gets
        /// Visible true.
        /// </summary>
        public void InvalidSubmit()
        {
            ShowErrorDialog = true;
        }
        /// <summary>
        /// Drives the Visible parameter of the error dialog; it is written by InvalidSubmit,
        /// CloseDialog and the dialog's VisibleChanged callback.
        /// </summary>
        private bool ShowErrorDialog { get; set; } = false;
        private void CloseDialog()
        {
            ShowErrorDialog = false;
        }

        private void SaveClick()
        {
        }
        protected override async Task OnInitializedAsync()
        {
            // All data on the page belongs to the signed-in user: the id the Company Dashboard
            // stored, else the one of the authentication state.
            userid = await GetUserID();
            Firmendaten = BlazorApp.Controller.FirmaController.GetByUserID(userid);
            // Only the first Firma of the user is edited. GetByUserID creates the record of a user
            // who has none, so the list is not empty.
            _firma = Firmendaten.First();
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders.
        /// They restart at 0 inside each RenderFragment lambda because each fragment is built
        /// separately. The dialog is a sibling after the outer div, outside the EditForm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section e-tab-section");
            builder.OpenComponent<EditForm>(2);
            // EditForm builds its EditContext from this Model. When OnInitializedAsync swaps in
            // the loaded object, the next render passes the new reference and the form then
            // validates that object.
            builder.AddAttribute(3, "Model", _firma);
            builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddAttribute(5, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidSubmit));
            // The EditContext argument is ignored because the inputs receive the context as a
            // cascading value from EditForm; the fragment only delegates to RenderFormContent.
            builder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderFormContent)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(7);
            builder.AddAttribute(8, "Width", "250px");
            builder.AddAttribute(9, "IsModal", true);
            builder.AddAttribute(10, "Visible", ShowErrorDialog);
            // Together with Visible this forms a two-way binding: when the dialog closes itself,
            // false is written back so the next render does not reopen it.
            builder.AddAttribute(11, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowErrorDialog = value));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderErrorDialogContent);
            builder.CloseComponent();
        }

        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-body");
            builder.OpenComponent<SfButton>(4);
            builder.AddAttribute(5, "IsPrimary", true);
            builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveClick));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Speichern")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The validator must sit inside the EditForm so it attaches to that EditContext and
            // checks the data annotations of Firma on submit and on field changes.
            builder.OpenComponent<DataAnnotationsValidator>(8);
            builder.CloseComponent();

            builder.OpenComponent<SfTab>(9);
            builder.AddAttribute(10, "ID", "BlazorTab");
            builder.AddAttribute(11, "Height", "390");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(tab =>
            {
                tab.OpenComponent<TabItems>(0);
                tab.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<TabItem>(0);
                    items.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<TabHeader>(0);
                        header.AddAttribute(1, "Text", "Kontakt-Daten");
                        header.CloseComponent();
                    }));
                    // A method group is passed, so the tab body is rendered by RenderContactTab
                    // from the current _firma on every render.
                    items.AddAttribute(2, "ContentTemplate", (RenderFragment)RenderContactTab);
                    items.CloseComponent();

                    items.OpenComponent<TabItem>(3);
                    items.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<TabHeader>(0);
                        header.AddAttribute(1, "text", "Angaben zur Ausbildung");
                        header.CloseComponent();
                    }));
                    items.AddAttribute(5, "ContentTemplate", (RenderFragment)RenderTrainingTab);
                    items.CloseComponent();
                }));
                tab.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds two columns in one row: address and contact fields on the left, the contact
        /// person on the right. Each AddInputRow call uses a single outer sequence number because
        /// the call wraps its frames in a region.
        /// </summary>
        private void RenderContactTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-6");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            builder.AddMarkupContent(8, "<h5 class=\"card-title\">Adress-Daten</h5>");
            builder.OpenElement(9, "form");
            AddInputRow(builder, 10, "nameZ1", "Name", "namez1", "Firmenname",
                _firma.nameZ1, value => _firma.nameZ1 = value, () => _firma.nameZ1);
            AddInputRow(builder, 11, "nameZ2", "Zusatz", "nameZ2", "Zusatz",
                _firma.nameZ2, value => _firma.nameZ2 = value, () => _firma.nameZ2);
            AddInputRow(builder, 12, "strasse", "Strasse", "strasse", "Strasse",
                _firma.strasse, value => _firma.strasse = value, () => _firma.strasse);
            AddInputRow(builder, 13, "plz", "PLZ", "plz", "Postleitzahl",
                _firma.plz, value => _firma.plz = value, () => _firma.plz);
            AddInputRow(builder, 14, "ort", "Ort", "ort", "Ort",
                _firma.ort, value => _firma.ort = value, () => _firma.ort);
            builder.AddMarkupContent(15, "<hr>");
            AddInputRow(builder, 16, "telefon", "Telefon", "tel", "Telefon-Nummer",
                _firma.tel, value => _firma.tel = value, () => _firma.tel);
            AddInputRow(builder, 17, "email", "E-Mail", "mail", "E-Mail",
                _firma.mail, value => _firma.mail = value, () => _firma.mail, isMail: true);
            AddInputRow(builder, 18, "web", "Internet", "internet", "Internet",
                _firma.web, value => _firma.web = value, () => _firma.web);
            AddInputRow(builder, 19, "Bemerkungen", "Bemerkung", "bemerkung", "Bemerkung",
                _firma.bemerkung, value => _firma.bemerkung = value, () => _firma.bemerkung, textArea: true);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-md-6");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "card");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "card-body");
            builder.AddMarkupContent(26, "<h5 class=\"card-title\">Ansprechperson</h5>");
            builder.OpenElement(27, "form");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "form-group row");
            builder.AddMarkupContent(30, "<label for=\"Anrede\" class=\"col-2 col-form-label\">Anrede</label>");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col-10");
            // The select binds the nullable int anrede by hand. FormatValue turns it into the
            // option's string value, so 2 becomes "2" and selects Frau, and CreateBinder parses
            // the onchange string back to int? before assigning it.
            builder.OpenElement(33, "select");
            builder.AddAttribute(34, "id", "Anrede");
            builder.AddAttribute(35, "name", "Anrede");
            builder.AddAttribute(36, "class", "form-control");
            builder.AddAttribute(37, "value", BindConverter.FormatValue(_firma.anrede));
            builder.AddAttribute(38, "onchange", EventCallback.Factory.CreateBinder<int?>(this, value => _firma.anrede = value, _firma.anrede));
            // Tells the renderer that onchange updates the value attribute, so the option chosen
            // in the browser and the rendered value stay in step.
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(39, "option");
            builder.AddAttribute(40, "value", "1");
            builder.AddContent(41, "Herr");
            builder.CloseElement();
            builder.OpenElement(42, "option");
            builder.AddAttribute(43, "value", "2");
            builder.AddContent(44, "Frau");
            builder.CloseElement();
            builder.OpenElement(45, "option");
            builder.AddAttribute(46, "value", "3");
            builder.AddContent(47, "Damen und Herren");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            AddInputRow(builder, 48, "ansprechperson_anme", "Name", "ansprechperson_name", "Name Ansprechperson",
                _firma.ansprechperson_name, value => _firma.ansprechperson_name = value, () => _firma.ansprechperson_name);
            AddInputRow(builder, 49, "ansprechperson_vorname", "Vorname", "ansprechperson_vorname", "Vorname Ansprechperson",
                _firma.ansprechperon_vorname, value => _firma.ansprechperon_vorname = value, () => _firma.ansprechperon_vorname);
            AddInputRow(builder, 50, "briefanrede", "Briefanrede", "briefanrede", "gewünschte Briefanrede",
                _firma.briefanrede, value => _firma.briefanrede = value, () => _firma.briefanrede);
            AddInputRow(builder, 51, "handy", "Telefon", "handy", "Telefon",
                _firma.handy, value => _firma.handy = value, () => _firma.handy);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the row div opened first; the four closes before it end the right column's
            // form, card-body, card and column.
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one card with two multi-line fields for training details. Unlike the contact
        /// tab, it has no outer row div.
        /// </summary>
        private void RenderTrainingTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-10");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");
            builder.AddMarkupContent(6, "<h5 class=\"card-title\">Allgemeine Angaben</h5>");
            builder.OpenElement(7, "form");
            AddInputRow(builder, 8, "ausbildung_Standort", "Ausbildungsstandort", "ausbildung_Standort", "Allgmeine Angaben über Ausbildungsstandort",
                _firma.ausbildungsstandort, value => _firma.ausbildungsstandort = value, () => _firma.ausbildungsstandort, textArea: true);
            AddInputRow(builder, 9, "ausbildung_bemerkung", "Bemerkung", "ausbildung_bemerkung", "Allgemeine Bemerkungen zu den Ausbildungen",
                _firma.ausbildungsbemerkung, value => _firma.ausbildungsbemerkung = value, () => _firma.ausbildungsbemerkung, textArea: true);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddInputRow(RenderTreeBuilder builder, int sequence, string labelFor, string label, string id, string placeholder,
            string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool textArea = false, bool isMail = false)
        {
            // The region gives each row its own sequence space. The fixed numbers 0 to 19 below
            // can then repeat across calls, while the caller's number keeps rows apart; for
            // example, rows 10 and 11 both contain a frame 0.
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
            // The two component types use different sequence numbers, 8 and 9, so the diff never
            // treats one as the other if a row switched between them.
            if (textArea)
                builder.OpenComponent<InputTextArea>(8);
            else
                builder.OpenComponent<InputText>(9);
            builder.AddAttribute(10, "id", id);
            builder.AddAttribute(11, "class", "form-control");
            builder.AddAttribute(12, "placeholder", placeholder);
            // Only the mail row gets these two attributes. They are not parameters of the input
            // components, so InputBase passes them through as plain HTML attributes, and the
            // browser sees a required email field.
            if (isMail)
            {
                builder.AddAttribute(13, "required", "required");
                builder.AddAttribute(14, "type", "email");
            }
            builder.AddAttribute(15, "Value", value);
            builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(17, "ValueExpression", valueExpression);
            builder.CloseComponent();
            // For uses the same expression as ValueExpression, so the message shows exactly the
            // errors the validator recorded for that field.
            builder.OpenComponent<ValidationMessage<string>>(18);
            builder.AddAttribute(19, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Fills the dialog with a header, a text and one OK button. Clicking OK calls CloseDialog,
        /// which clears the flag so the dialog is hidden on the next render.
        /// </summary>
        private void RenderErrorDialogContent(RenderTreeBuilder builder)
        {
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
                buttons.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

}
