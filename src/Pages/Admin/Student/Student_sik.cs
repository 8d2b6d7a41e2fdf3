/*
 * Renders an administration page where a user picks a class, then a pupil, and edits that pupil's
 * data, occupation wishes and assignments. OnInitializedAsync loads the classes, teachers and
 * class types and picks the first of each. It then calls Update_Schueler_Klasse, which fills the
 * pupil list and selects a pupil through SchuelerSelected. SchuelerSelected loads the pupil record
 * into _schueler and refreshes the wish and assignment grids from SchuelerID. Most handlers share
 * this state: they read SchuelerID, KlasseID and userid, call the synchronous controller methods,
 * reload the grid lists and let Blazor re-render. One SfDialog is driven by ShowDeleteConfirmation
 * and shows either a yes/no delete confirmation or a single-button notice.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System;
using System.Net.Http;
using BWPMModels;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using BlazorApp.Pages.Shared;
using Blazored.SessionStorage;

namespace BlazorApp.Pages.Admin.Student
{
    /// <summary>
    /// Only authenticated users in the Administrators role can open this route; others are stopped
    /// by the authorization layer before the component renders.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Student/Student_sik")]
    public class Student_sik : ListBase
    {
        /// <summary>
        /// Injected services: jsRuntime is used by NewClick to move focus, and sessionStorage holds
        /// the LehrerID and UserID values that OnInitializedAsync and OnAfterRenderAsync read.
        /// </summary>
        [Inject] NavigationManager NavManager { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Element handed to the browser function SetFocusToElement in NewClick.
        /// </summary>
        protected ElementReference ToFocus;
        /// <summary>
        /// Used as the mutierer value on every record this page writes, so it must be loaded before
        /// any save runs.
        /// </summary>
        public string userid;
        /// <summary>
        /// ID of the selected pupil, bound two-way to the pupil list box. 0 means no pupil is
        /// chosen, which InsertBeruf checks; after an empty class is loaded, UpdateSchulerliste
        /// leaves it at 0.
        /// </summary>
        public int SchuelerID;
        /// <summary>
        /// Occupation picked in the wish list box; InsertBeruf treats 0 as "none picked".
        /// </summary>
        public int BerufID;
        /// <summary>
        /// Bound to a hidden input in the pupil card header and filled from the session's UserID at
        /// start.
        /// </summary>
        public string UID = "";
        /// <summary>
        /// Indices of the open accordion panels, counted from zero, so the third panel (Zuteilung)
        /// starts expanded. ExpandedIndicesChanged writes the user's choice back here.
        /// </summary>
        public int[] ExpandItems = new int[] { 2 };

        /// <summary>
        /// Captured reference to the OffenePlaetze child. It stays null until the Zuteilung panel
        /// has rendered once, and GridChanged and Berufswunsch_Click call ReloadData on it.
        /// </summary>
        private OffenePlaetze OP { get; set; }
        private BerufswunschListe BWL { get; set; }
        /// <summary>
        /// Header, text and button mode of the shared dialog. DialogShowYesNO true shows Ja/Nein
        /// wired to DeleteConfirmed/AbortDelete; false shows a single OK wired to DialogConfirmed.
        /// </summary>
        public string DialogHeader { get; set; } = "";
        public string DialogText { get; set; } = "";
        public bool DialogShowYesNO { get; set; } = true;
        /// <summary>
        /// Warning markup that pruefung builds; BuildBerufswuensche renders it unescaped as a
        /// MarkupString, so HTML such as &lt;br /&gt; inside it takes effect.
        /// </summary>
        public string berufhinweis = "";
        /// <summary>
        /// Class completeness text and colour that pruefung_klasse sets to "red" or "green".
        /// </summary>
        public string klassehinweis = "";
        public string klassehinweiscolor = "red";

        /// <summary>
        /// Sole visibility flag of the dialog, used both for delete confirmations and for the
        /// InsertBeruf notices.
        /// </summary>
        public bool ShowDeleteConfirmation { get; set; } = false;
        public string lehrerID = "";

        public int hiddenschuelerid = 0;

        public string[] sfSchuelerID { get; set; }



        /// <summary>
        /// Dropdown values are kept as strings because the Radzen dropdowns bind to the string id
        /// of iKlasse; "0" means no class. They are turned into ints with Convert.ToInt32 when a
        /// controller is called.
        /// </summary>
        public string KlasseID = "0";
        public string LehrerID = "0";
        public string SchuelerklasseID = "0";
        public string KlasseTypID = "0";
        /// <summary>
        /// FieldDisabled disables the name, first name and remark inputs, and DropDownEnabled
        /// enables the class-type dropdown. Both unlock only once a pupil has been loaded by
        /// SchuelerSelected or NewClick.
        /// </summary>
        public bool FieldDisabled = true;
        public bool DropDownEnabled = false;

        /// <summary>
        /// Full model lists from the controllers. Klasse and Lehrer are turned into the
        /// id/bezeichnung lists the dropdowns show, and Schueler is reused for both the class list
        /// and the single-pupil lookup.
        /// </summary>
        public List<Klasse> Klasse { get; set; }
        public List<Lehrer> Lehrer { get; set; }
        public List<Schueler> Schueler { get; set; }
        /// <summary>
        /// Grid reference that the SfGrid of wishes captures; OnCompletedHandler and DataHandler
        /// use it to page and select rows.
        /// </summary>
        private SfGrid<SchuelerBeruf> Grid { get; set; }
        /// <summary>
        /// Assignment grid reference. Both assignment grids write to this field, so it holds
        /// whichever capture ran last.
        /// </summary>
        private SfGrid<ZuteilungView> GridZuteilung { get; set; }
        /// <summary>
        /// GridData feeds the wish grid; GridDataZuteilung feeds both assignment grids.
        /// update_griddata reloads both for the current SchuelerID.
        /// </summary>
        public List<SchuelerBeruf> GridData { get; set; }
        public List<ZuteilungView> GridDataZuteilung { get; set; }
        public List<View_Zuteilung> GridDataView_Zutielung { get; set; }






        /// <summary>
        /// Active class types, loaded once when the component instance is constructed.
        /// OnInitializedAsync reads element 0, so this list must not be empty.
        /// </summary>
        public List<Klassentyp> klassentyp { get; set; } = Controller.KlassentypController.GetAllAktiveData();

        /// <summary>
        /// Pupil being edited and model of the EditForm. SchuelerSelected replaces the instance, so
        /// the form rebinds to the newly loaded record.
        /// </summary>
        private Schueler _schueler { get; set; } = new Schueler();
        /// <summary>
        /// Occupations offered, loaded at construction. The wish list box shows them, and the wish
        /// grid's foreign column uses them to turn berufID into a name.
        /// </summary>
        public List<BWPMModels.Beruf> berufe { get; set; } = Controller.BerufController.GetBerufsangebot();

        public void GridClicked()
        {
        }

        /// <summary>
        /// Callback from OffenePlaetze through OnGridChanged; wert is not read. ZuteilungBerufID
        /// still holds the wish last clicked in Berufswunsch_Click, and OP must have been captured
        /// first.
        /// </summary>
        public void GridChanged(string wert)
        {
            // An assignment was made: reload the pupil's assignments and the open places of the
            // clicked wish.
            update_griddata();
            OP.ReloadData(ZuteilungBerufID, _schueler.klassentypID);
        }
        public bool InitialRender { get; set; }


        /// <summary>
        /// Display lists bound to the list box and dropdowns: pupils, the class choice in the pupil
        /// form, the class filter and the teacher filter. intKlasse and Schuelerklasse receive the
        /// same iKlasse objects.
        /// </summary>
        public List<Schuelerlist> schuelerliste = new List<Schuelerlist>();
        public List<iKlasse> Schuelerklasse = new List<iKlasse>();
        public List<iKlasse> intKlasse = new List<iKlasse>();
        public List<iLehrer> intLehrer = new List<iLehrer>();

       

        /// <summary>
        /// Search state of DataHandler. These are fields, so foundrow keeps its last value between
        /// calls and is returned when no row matches.
        /// </summary>
        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;


        /// <summary>
        /// RowDataBoundHandler sets this to false on the first data bind of the wish grid.
        /// </summary>
        public bool Initial { get; set; } = true;
   





        public List<Lehrer> Lehrerdaten { get; set; }
        private Lehrer _lehrer { get; set; } = new Lehrer();

        /// <summary>
        /// ZuteilungID is the assignment last right-clicked in an assignment grid. ZuteilungBerufID
        /// is the occupation of the wish last clicked, and it is passed to
        /// OffenePlaetze.ReloadData.
        /// </summary>
        public int ZuteilungID = 0;
        public int ZuteilungBerufID = 0;

        /// <summary>
        /// Builds the page by hand on a RenderTreeBuilder. Each sequence number must stay the same
        /// for its call site across renders so the diff can match frames. A left column holds the
        /// class/teacher filters and the pupil list; a right column holds an accordion with three
        /// panels; a shared modal dialog follows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card");
            builder.AddMarkupContent(6, "<h6 class=\"card-header card-header2\">Schüler / Berufswunsch</h6>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-body");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-md-2");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card");
            builder.AddMarkupContent(19, "<h6 class=\"card-header\">\r\n                            Klasse/Lehrer\r\n                        </h6>");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "card-body");
            builder.AddMarkupContent(22, "\r\n                            Klasse\r\n                            ");
            // Class filter. ValueChanged stores the selection in KlasseID, and Change calls
            // OnChange, which reloads the pupils of that class.
            builder.OpenComponent<Radzen.Blazor.RadzenDropDown<string>>(23);
            builder.AddAttribute(24, "AllowClear", true);
            builder.AddAttribute(25, "Data", intKlasse);
            builder.AddAttribute(26, "Change", EventCallback.Factory.Create<object>(this, args => OnChange(args, "DropDown")));
            builder.AddAttribute(27, "TextProperty", "bezeichnung");
            builder.AddAttribute(28, "ValueProperty", "id");
            builder.AddAttribute(29, "Value", (object)KlasseID);
            builder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, value => KlasseID = value));
            builder.AddAttribute(31, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => KlasseID));
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\r\n                            Lehrer\r\n                            ");
            // Teacher filter, filled from intLehrer and bound two-way to LehrerID.
            builder.OpenComponent<Radzen.Blazor.RadzenDropDown<string>>(33);
            builder.AddAttribute(34, "AllowClear", true);
            builder.AddAttribute(35, "Data", intLehrer);
            builder.AddAttribute(37, "TextProperty", "bezeichnung");
            builder.AddAttribute(38, "ValueProperty", "id");
            builder.AddAttribute(39, "Value", (object)LehrerID);
            builder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => LehrerID = value));
            builder.AddAttribute(41, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => LehrerID));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "<br>");

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "card");
            builder.OpenElement(48, "h6");
            builder.AddAttribute(49, "class", "card-header");
            builder.AddMarkupContent(50, "\r\n                            Schüler\r\n                            ");
            // Hidden input bound to UID; CreateBinder writes the browser's value back on change,
            // and SetUpdatesAttributeName tells the renderer that the element itself updates
            // "value".
            builder.OpenElement(51, "input");
            builder.AddAttribute(52, "type", "hidden");
            builder.AddAttribute(53, "value", BindConverter.FormatValue(UID));
            builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, new System.Action<string>(value => UID = value), UID));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "card-body");
            // Pupil list. Items come from schuelerliste through their id and bezeichnung
            // properties, the selection is bound to SchuelerID, and Change calls SchuelerChange to
            // load the pupil.
            builder.OpenComponent<Radzen.Blazor.RadzenListBox<int>>(60);
            builder.AddAttribute(61, "Data", schuelerliste);
            builder.AddAttribute(62, "TextProperty", "bezeichnung");
            builder.AddAttribute(63, "ValueProperty", "id");
            builder.AddAttribute(64, "Style", "height:350px");
            builder.AddAttribute(65, "Change", EventCallback.Factory.Create<object>(this, args => SchuelerChange(args, "schuelerlist")));
            builder.AddAttribute(66, "Value", (object)SchuelerID);
            builder.AddAttribute(67, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SchuelerID = value));
            builder.AddAttribute(68, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => SchuelerID));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "col-md-10");
            // Accordion with three panels built by separate methods. Multiple expand mode lets
            // several panels stay open at once, and the state is kept in ExpandItems.
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfAccordion>(76);
            builder.AddAttribute(77, "ExpandMode", Syncfusion.Blazor.Navigations.ExpandMode.Multiple);
            builder.AddAttribute(78, "ExpandedIndices", ExpandItems);
            builder.AddAttribute(79, "ExpandedIndicesChanged", EventCallback.Factory.Create<int[]>(this, value => ExpandItems = value));
            builder.AddAttribute(80, "ChildContent", (RenderFragment)(accordion =>
            {
                accordion.OpenComponent<Syncfusion.Blazor.Navigations.AccordionItems>(82);
                accordion.AddAttribute(83, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<Syncfusion.Blazor.Navigations.AccordionItem>(85);
                    items.AddAttribute(86, "HeaderTemplate", (RenderFragment)(header => header.AddMarkupContent(87, "<h4>Schüler-Daten</h4>")));
                    items.AddAttribute(88, "ContentTemplate", (RenderFragment)BuildSchuelerDaten);
                    items.CloseComponent();
                    items.OpenComponent<Syncfusion.Blazor.Navigations.AccordionItem>(196);
                    items.AddAttribute(197, "HeaderTemplate", (RenderFragment)(header => header.AddMarkupContent(198, "<h4>Berufswünsche</h4>")));
                    items.AddAttribute(199, "ContentTemplate", (RenderFragment)BuildBerufswuensche);
                    items.CloseComponent();
                    items.OpenComponent<Syncfusion.Blazor.Navigations.AccordionItem>(346);
                    items.AddAttribute(347, "HeaderTemplate", (RenderFragment)(header => header.AddMarkupContent(348, "<h4>Zuteilung</h4>")));
                    items.AddAttribute(349, "ContentTemplate", (RenderFragment)BuildZuteilung);
                    items.CloseComponent();
                }));
                accordion.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Page styles that hide the column headers of the grid with id Grid1 and the footer of
            // Grid3.
            builder.AddMarkupContent(545, "<style>\r\n    #Grid1.e-grid .e-gridheader .e-columnheader,\r\n    #Grid3.e-grid .e-gridfooter {\r\n        display: none;\r\n    }\r\n</style>\r\n\r\n");

            // Shared modal dialog. Visible follows ShowDeleteConfirmation, and VisibleChanged
            // writes back when the dialog closes itself, so the flag stays in step.
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(546);
            builder.AddAttribute(547, "Width", "350px");
            builder.AddAttribute(548, "IsModal", true);
            builder.AddAttribute(549, "Visible", ShowDeleteConfirmation);
            builder.AddAttribute(550, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowDeleteConfirmation = value));
            builder.AddAttribute(551, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(553);
                dialog.AddAttribute(554, "Header", (RenderFragment)(header => header.AddContent(555, DialogHeader)));
                dialog.AddAttribute(556, "Content", (RenderFragment)(content => content.AddContent(557, DialogText)));
                dialog.CloseComponent();
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(559);
                dialog.AddAttribute(560, "ChildContent", (RenderFragment)(buttons =>
                {
                    // DialogShowYesNO chooses the button set. Delete prompts get Ja/Nein, and
                    // notices from InsertBeruf get a single OK that only hides the dialog.
                    if (DialogShowYesNO)
                    {
                        buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(563);
                        buttons.AddAttribute(564, "Content", "Ja");
                        buttons.AddAttribute(565, "IsPrimary", true);
                        buttons.AddAttribute(566, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DeleteConfirmed));
                        buttons.CloseComponent();
                        buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(568);
                        buttons.AddAttribute(569, "Content", "Nein");
                        buttons.AddAttribute(570, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AbortDelete));
                        buttons.CloseComponent();
                    }
                    else
                    {
                        buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(573);
                        buttons.AddAttribute(574, "Content", "OK");
                        buttons.AddAttribute(575, "IsPrimary", true);
                        buttons.AddAttribute(576, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, DialogConfirmed));
                        buttons.CloseComponent();
                    }
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Pupil data panel: an EditForm over _schueler with name, first name and remark inputs,
        /// plus class and class-type dropdowns. A valid submit calls Submit, and an invalid one
        /// calls InvalidSubmit.
        /// </summary>
        private void BuildSchuelerDaten(RenderTreeBuilder content)
        {
            content.AddMarkupContent(89, "<hr>");
            content.OpenComponent<EditForm>(90);
            content.AddAttribute(91, "Model", _schueler);
            content.AddAttribute(92, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            content.AddAttribute(93, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidSubmit));
            content.AddAttribute(94, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Hidden field bound to _schueler.ID with a change binder, so the form always
                // carries the edited pupil's key.
                form.OpenElement(96, "input");
                form.AddAttribute(97, "type", "hidden");
                form.AddAttribute(98, "id", "hiddenschuelerid");
                form.AddAttribute(99, "name", "hiddenschuelerid");
                form.AddAttribute(100, "value", BindConverter.FormatValue(_schueler.ID));
                form.AddAttribute(101, "onchange", EventCallback.Factory.CreateBinder(this, new System.Action<int>(value => _schueler.ID = value), _schueler.ID));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();

                form.OpenElement(103, "div");
                form.AddAttribute(104, "class", "row");
                form.AddMarkupContent(106, "<div class=\"col-md-1\">\r\n\r\n                                                Name\r\n                                            </div>");
                form.OpenElement(107, "div");
                form.AddAttribute(108, "class", "col-md-3");
                // The name inputs bind straight to _schueler properties, so typed text changes the
                // loaded record in memory before anything is saved.
                form.OpenComponent<InputText>(110);
                form.AddAttribute(111, "id", "Name");
                form.AddAttribute(112, "class", "form-control");
                form.AddAttribute(113, "placeholder", "Nachname");
                form.AddAttribute(114, "disabled", FieldDisabled);
                form.AddAttribute(115, "Value", _schueler.name);
                form.AddAttribute(116, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _schueler.name = value));
                form.AddAttribute(117, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _schueler.name));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(119);
                form.AddAttribute(120, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _schueler.name));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(123, "<div class=\"col-md-1\">\r\n\r\n                                                Vorname\r\n                                            </div>");
                form.OpenElement(124, "div");
                form.AddAttribute(125, "class", "col-md-3");
                form.OpenComponent<InputText>(127);
                form.AddAttribute(128, "id", "Vorname");
                form.AddAttribute(129, "class", "form-control");
                form.AddAttribute(130, "placeholder", "Vorname");
                form.AddAttribute(131, "disabled", FieldDisabled);
                form.AddAttribute(132, "Value", _schueler.vorname);
                form.AddAttribute(133, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _schueler.vorname = value));
                form.AddAttribute(134, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _schueler.vorname));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(136);
                form.AddAttribute(137, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _schueler.name));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(140, "<div class=\"col-md-1\">\r\n\r\n                                                Bemerkung\r\n                                            </div>");
                form.OpenElement(141, "div");
                form.AddAttribute(142, "class", "col-md-3");
                form.OpenComponent<InputText>(144);
                form.AddAttribute(145, "id", "Bemerkung");
                form.AddAttribute(146, "class", "form-control");
                form.AddAttribute(147, "placeholder", "Bemerkung");
                form.AddAttribute(148, "disabled", FieldDisabled);
                form.AddAttribute(149, "Value", _schueler.bemerkung);
                form.AddAttribute(150, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _schueler.bemerkung = value));
                form.AddAttribute(151, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => _schueler.bemerkung));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(155, "div");
                form.AddAttribute(156, "class", "row");
                form.AddMarkupContent(158, "<div class=\"col-md-1\">\r\n                                                Klasse\r\n                                            </div>");
                form.OpenElement(159, "div");
                form.AddAttribute(160, "class", "col-md-3");
                // The pupil's class is bound to SchuelerklasseID rather than _schueler.klasseID;
                // Submit and SaveClick copy it into the record when saving.
                form.OpenComponent<Radzen.Blazor.RadzenDropDown<string>>(162);
                form.AddAttribute(163, "AllowClear", true);
                form.AddAttribute(164, "Data", Schuelerklasse);
                form.AddAttribute(165, "TextProperty", "bezeichnung");
                form.AddAttribute(166, "ValueProperty", "id");
                form.AddAttribute(167, "Value", (object)SchuelerklasseID);
                form.AddAttribute(168, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SchuelerklasseID = value));
                form.AddAttribute(169, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => SchuelerklasseID));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(172, "<div class=\"col-md-1\">\r\n                                                Typ\r\n                                            </div>");
                form.OpenElement(173, "div");
                form.AddAttribute(174, "class", "col-md-3");
                // Class-type dropdown. Field settings map the Klassentyp ID to the value and
                // bezeichnung to the text, and KlasseTypID holds the chosen ID as a string.
                form.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, Klassentyp>>(176);
                form.AddAttribute(177, "Placeholder", "Klassentyp");
                form.AddAttribute(178, "DataSource", klassentyp);
                form.AddAttribute(179, "Enabled", DropDownEnabled);
                form.AddAttribute(180, "Value", KlasseTypID);
                form.AddAttribute(181, "ValueChanged", EventCallback.Factory.Create<string>(this, value => KlasseTypID = value));
                form.AddAttribute(182, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => KlasseTypID));
                form.AddAttribute(183, "ChildContent", (RenderFragment)(dropDown =>
                {
                    dropDown.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(185);
                    dropDown.AddAttribute(186, "Value", "ID");
                    dropDown.AddAttribute(187, "Text", "bezeichnung");
                    dropDown.CloseComponent();
                }));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(191, "<div class=\"col-md-1\">\r\n                                            </div>");
                form.AddMarkupContent(192, "<div class=\"col-md-3\">\r\n                                            </div>");
                form.CloseElement();
                form.AddMarkupContent(193, "<br>");
            }));
            content.CloseComponent();
        }

        /// <summary>
        /// Wishes panel. On the left are the occupation list and the "Beruf zuordnen" button that
        /// calls InsertBeruf; on the right is the grid of the pupil's wishes (Grid3), with the
        /// pruefung warnings under it.
        /// </summary>
        private void BuildBerufswuensche(RenderTreeBuilder content)
        {
            content.OpenElement(201, "div");
            content.AddAttribute(202, "class", "row");

            content.OpenElement(204, "div");
            content.AddAttribute(205, "class", "col-md-4");
            // ValueProperty is "ID" in upper case, matching the Beruf model, whereas the local
            // display classes use "id"; these strings must match the property names exactly.
            content.OpenComponent<Radzen.Blazor.RadzenListBox<int>>(207);
            content.AddAttribute(208, "Data", berufe);
            content.AddAttribute(209, "TextProperty", "bezeichnung");
            content.AddAttribute(210, "ValueProperty", "ID");
            content.AddAttribute(211, "Style", "height:250px");
            content.AddAttribute(212, "Value", (object)BerufID);
            content.AddAttribute(213, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BerufID = value));
            content.AddAttribute(214, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => BerufID));
            content.CloseComponent();
            content.AddMarkupContent(215, "<br>");
            content.OpenComponent<Radzen.Blazor.RadzenButton>(216);
            content.AddAttribute(217, "style", "margin: 0 1rem 1rem 0");
            content.AddAttribute(218, "Click", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, args => InsertBeruf()));
            content.AddAttribute(219, "Text", "Beruf zuordnen");
            content.AddAttribute(220, "ButtonStyle", Radzen.ButtonStyle.Secondary);
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(223, "div");
            content.AddAttribute(224, "class", "col-md-8");
            // Grid of the selected pupil's wishes. Saves and deletes go through OnBeginHandler and
            // OnCompletedHandler, and a record click calls Berufswunsch_Click to show open places
            // for that occupation.
            content.OpenComponent<SfGrid<SchuelerBeruf>>(226);
            content.AddAttribute(227, "ID", "Grid3");
            content.AddAttribute(228, "DataSource", GridData);
            content.AddAttribute(229, "AllowPaging", false);
            content.AddAttribute(230, "AllowSorting", true);
            content.AddAttribute(231, "Toolbar", new List<string>() { "Edit", "Delete" });
            content.AddAttribute(232, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(234);
                grid.AddAttribute(235, "PageCount", 5);
                grid.AddAttribute(236, "PageSizes", (object)true);
                grid.CloseComponent();
                grid.OpenComponent<GridEditSettings>(238);
                grid.AddAttribute(239, "AllowAdding", true);
                grid.AddAttribute(240, "AllowDeleting", true);
                grid.AddAttribute(241, "AllowEditing", true);
                grid.AddAttribute(242, "Mode", EditMode.Dialog);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<SchuelerBeruf>>(244);
                grid.AddAttribute(245, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SchuelerBeruf>>(this, OnBeginHandler));
                grid.AddAttribute(246, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SchuelerBeruf>>(this, OnCompletedHandler));
                grid.AddAttribute(247, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<SchuelerBeruf>>(this, RowDataBoundHandler));
                grid.AddAttribute(248, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<SchuelerBeruf>>(this, Berufswunsch_Click));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(249);
                grid.AddAttribute(250, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(252);
                    columns.AddAttribute(253, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(254, "AllowFiltering", false);
                    columns.AddAttribute(255, "AllowSorting", false);
                    columns.AddAttribute(256, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(258);
                    columns.AddAttribute(259, "Field", "ID");
                    columns.AddAttribute(260, "HeaderText", "Id");
                    columns.AddAttribute(261, "IsPrimaryKey", true);
                    columns.AddAttribute(262, "AllowAdding", false);
                    columns.AddAttribute(263, "Visible", false);
                    columns.AddAttribute(264, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(266);
                    columns.AddAttribute(267, "Field", "schuelerID");
                    columns.AddAttribute(268, "HeaderText", "Schuelerid");
                    columns.AddAttribute(269, "Width", "100");
                    columns.AddAttribute(270, "Visible", false);
                    columns.CloseComponent();

                    // Foreign-key column: it looks up each row's berufID in berufe by ID and shows
                    // bezeichnung in place of the number.
                    columns.OpenComponent<GridForeignColumn<BWPMModels.Beruf>>(272);
                    columns.AddAttribute(273, "Field", "berufID");
                    columns.AddAttribute(274, "HeaderText", "Beruf");
                    columns.AddAttribute(275, "ForeignKeyField", "ID");
                    columns.AddAttribute(276, "ForeignKeyValue", "bezeichnung");
                    columns.AddAttribute(277, "ForeignDataSource", berufe);
                    columns.AddAttribute(278, "Width", "150");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(280);
                    columns.AddAttribute(281, "Field", "bemerkung");
                    columns.AddAttribute(282, "HeaderText", "Bemerkung");
                    columns.AddAttribute(283, "Width", "100");
                    columns.AddAttribute(284, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(286);
                    columns.AddAttribute(287, "Field", "prioritaet");
                    columns.AddAttribute(288, "HeaderText", "Prioritaet");
                    columns.AddAttribute(289, "Width", "100");
                    columns.AddAttribute(290, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(292);
                    columns.AddAttribute(293, "Field", "aktiv");
                    columns.AddAttribute(294, "HeaderText", "Aktiv");
                    columns.AddAttribute(295, "Width", "100");
                    columns.AddAttribute(296, "Visible", false);
                    columns.AddAttribute(297, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(299);
                    columns.AddAttribute(300, "Field", "erstellt_am");
                    columns.AddAttribute(301, "HeaderText", "Erstellt_am");
                    columns.AddAttribute(302, "Width", "100");
                    columns.AddAttribute(303, "Visible", false);
                    columns.AddAttribute(304, "Format", "d");
                    columns.AddAttribute(305, "Type", ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(307);
                    columns.AddAttribute(308, "Field", "mutiert_am");
                    columns.AddAttribute(309, "HeaderText", "Mutiert_am");
                    columns.AddAttribute(310, "Width", "100");
                    columns.AddAttribute(311, "Visible", false);
                    columns.AddAttribute(312, "Format", "d");
                    columns.AddAttribute(313, "Type", ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(315);
                    columns.AddAttribute(316, "Field", "mutierer");
                    columns.AddAttribute(317, "HeaderText", "Mutierer");
                    columns.AddAttribute(318, "Width", "100");
                    columns.AddAttribute(319, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(321);
                    columns.AddAttribute(322, "Field", "mandantnr");
                    columns.AddAttribute(323, "HeaderText", "Mandantnr");
                    columns.AddAttribute(324, "Width", "100");
                    columns.AddAttribute(325, "Visible", false);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Captures the grid instance into Grid on render, so Grid is null until this panel has
            // been built once.
            content.AddComponentReferenceCapture(328, value => Grid = (SfGrid<SchuelerBeruf>)value);
            content.CloseComponent();

            content.OpenElement(330, "div");
            content.AddAttribute(331, "class", "container");
            content.AddMarkupContent(332, "<h2></h2>");
            content.OpenElement(333, "div");
            content.AddAttribute(334, "class", "panel panel-default");
            content.OpenElement(336, "div");
            content.AddAttribute(337, "class", "panel-body");
            content.AddAttribute(338, "style", "color:red");
            // Cast to MarkupString, so the <br /> tags in berufhinweis render as line breaks and
            // are not escaped.
            content.AddContent(339, (MarkupString)berufhinweis);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();

            content.CloseElement();
        }

        /// <summary>
        /// Assignment panel: it shows the same assignment grid twice (Grid5 and Grid6) and the
        /// OffenePlaetze child that lists open offers for the selected pupil.
        /// </summary>
        private void BuildZuteilung(RenderTreeBuilder content)
        {
            content.OpenElement(351, "div");
            content.AddAttribute(352, "class", "row");
            content.AddMarkupContent(354, "<div class=\"col-sm-4\">\r\n                                            <h4>Berufswunsch</h4>\r\n                                        </div>");
            content.OpenElement(355, "div");
            content.AddAttribute(356, "class", "col-md-8");
            content.AddMarkupContent(358, "<h4>Zuteilung</h4>");
            // Each grid is built inside its own region, so BuildZuteilungGrid's sequence numbers,
            // which start at 0, are scoped to that region and do not clash with this method's or
            // with each other.
            content.OpenRegion(359);
            BuildZuteilungGrid(content, "Grid5");
            content.CloseRegion();
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(439, "<div class=\"row\">\r\n                                        &nbsp;\r\n                                    </div>");

            content.OpenElement(440, "div");
            content.AddAttribute(441, "class", "row");
            content.OpenElement(443, "div");
            content.AddAttribute(444, "class", "col-md-4");
            content.AddMarkupContent(446, "<h5>Zugeteilt</h5>");
            content.OpenRegion(447);
            BuildZuteilungGrid(content, "Grid6");
            content.CloseRegion();
            content.CloseElement();
            content.OpenElement(526, "div");
            content.AddAttribute(527, "class", "col-md-8");
            content.AddMarkupContent(529, "<h5>Offene Angebote</h5>");
            // Child listing open offers. It gets SchuelerID as a parameter and reports changes
            // through OnGridChanged into GridChanged; its reference goes into OP.
            content.OpenComponent<OffenePlaetze>(530);
            content.AddAttribute(531, "SchuelerID", (object)SchuelerID);
            content.AddAttribute(532, "OnGridChanged", EventCallback.Factory.Create<string>(this, GridChanged));
            content.AddComponentReferenceCapture(533, value => OP = (OffenePlaetze)value);
            content.CloseComponent();
            content.AddMarkupContent(534, "\r\n                                            &nbsp;\r\n                                        ");
            content.CloseElement();
            content.CloseElement();
        }

        /// <summary>
        /// Builds one assignment grid over GridDataZuteilung with the given element id. Editing is
        /// switched off, so rows change only through the "Löschen" context menu item, whose Id
        /// "deleteentry" is matched in OnContextMenuClick.
        /// </summary>
        private void BuildZuteilungGrid(RenderTreeBuilder builder, string gridId)
        {
            builder.OpenComponent<SfGrid<ZuteilungView>>(0);
            builder.AddAttribute(1, "ID", gridId);
            builder.AddAttribute(2, "DataSource", GridDataZuteilung);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "AllowSorting", true);
            builder.AddAttribute(5, "Toolbar", new List<string>() { "Add", "Edit", "Update", "Cancel" });
            builder.AddAttribute(6, "ContextMenuItems", new List<object>() { new ContextMenuItemModel() { Text = "Löschen", Target = ".e-content", Id = "deleteentry" } });
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(8);
                grid.AddAttribute(9, "PageCount", 5);
                grid.AddAttribute(10, "PageSizes", (object)true);
                grid.CloseComponent();
                grid.OpenComponent<GridEditSettings>(11);
                grid.AddAttribute(12, "AllowAdding", false);
                grid.AddAttribute(13, "AllowDeleting", false);
                grid.AddAttribute(14, "AllowEditing", false);
                grid.AddAttribute(15, "Mode", EditMode.Dialog);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<ZuteilungView>>(16);
                grid.AddAttribute(17, "ContextMenuItemClicked", EventCallback.Factory.Create<ContextMenuClickEventArgs<ZuteilungView>>(this, OnContextMenuClick));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(18);
                grid.AddAttribute(19, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(20);
                    columns.AddAttribute(21, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(22, "AllowFiltering", false);
                    columns.AddAttribute(23, "AllowSorting", false);
                    columns.AddAttribute(24, "Width", "50");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(25);
                    columns.AddAttribute(26, "Field", "ID");
                    columns.AddAttribute(27, "HeaderText", "Id");
                    columns.AddAttribute(28, "IsPrimaryKey", true);
                    columns.AddAttribute(29, "AllowAdding", false);
                    columns.AddAttribute(30, "Width", "60");
                    columns.AddAttribute(31, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(32);
                    columns.AddAttribute(33, "Field", "schuelerid");
                    columns.AddAttribute(34, "HeaderText", "Schuelerid");
                    columns.AddAttribute(35, "Width", "100");
                    columns.AddAttribute(36, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(37);
                    columns.AddAttribute(38, "Field", "beruf");
                    columns.AddAttribute(39, "HeaderText", "Beruf");
                    columns.AddAttribute(40, "Width", "100");
                    columns.AddAttribute(41, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(42);
                    columns.AddAttribute(43, "Field", "zeit");
                    columns.AddAttribute(44, "HeaderText", "Zeite");
                    columns.AddAttribute(45, "Width", "100");
                    columns.AddAttribute(46, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(47);
                    columns.AddAttribute(48, "Field", "firma");
                    columns.AddAttribute(49, "HeaderText", "Firma");
                    columns.AddAttribute(50, "Width", "100");
                    columns.AddAttribute(51, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(52);
                    columns.AddAttribute(53, "Field", "prioritaet");
                    columns.AddAttribute(54, "HeaderText", "Prio.");
                    columns.AddAttribute(55, "Width", "40");
                    columns.AddAttribute(56, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(57);
                    columns.AddAttribute(58, "Field", "bemerkung");
                    columns.AddAttribute(59, "HeaderText", "Bemerkung");
                    columns.AddAttribute(60, "Width", "100");
                    columns.AddAttribute(61, "Visible", true);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(62, value => GridZuteilung = (SfGrid<ZuteilungView>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads session values, fills the class and teacher filters, picks the first class, class
        /// type and teacher as defaults, and then loads that class's pupils. Indexing with [0]
        /// throws ArgumentOutOfRangeException if the class, class-type or teacher list comes back
        /// empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            lehrerID = await sessionStorage.GetItemAsync<string>("LehrerID");
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            UID = userid;


            Klasse = Controller.KlasseController.GetAllActiveData();
            intKlasse.Clear();
            // Each class becomes one iKlasse with its ID as a string. The same object goes into
            // both the filter list and the pupil-form class list.
            foreach (var item in Klasse)
            {
                iKlasse kl = new iKlasse();
                kl.id = item.ID.ToString();
                kl.bezeichnung = item.bezeichnung;
                intKlasse.Add(kl);
                Schuelerklasse.Add(kl);
            }
            KlasseID = Klasse[0].ID.ToString();
            SchuelerklasseID = Klasse[0].ID.ToString();
            KlasseTypID=klassentyp[0].ID.ToString();

            Lehrer = Controller.LehrerController.GetAllActiveData();
            intLehrer.Clear();
            foreach (var item in Lehrer)
            {
                iLehrer ll = new iLehrer();
                ll.id = item.ID.ToString();
                // Teacher entries are shown as "name vorname"; ToString on a null name or vorname
                // throws NullReferenceException.
                ll.bezeichnung = item.name.ToString() + " " + item.vorname.ToString();
                intLehrer.Add(ll);

            }
            LehrerID = Lehrer[0].ID.ToString();
            // Must run after KlasseID is set, because it reads KlasseID to fetch the pupils.
            Update_Schueler_Klasse();
        }


        /// <summary>
        /// Runs after every render. If the session has no UserID, it takes the value of the user's
        /// first claim from the awaited authentication state and stores it; both branches store the
        /// same value, so the Identity check does not change what is written.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            userid = await sessionStorage.GetItemAsync<string>("UserID"); 
            if (userid == null)
            {

                var authState = await authenticationStateTask;
                // FirstOrDefault() returns null when the user has no claims, and so does userId.
                var userId = authState.User.Claims.FirstOrDefault()?.Value;
                var user = authState.User;
                if (user.Identity.IsAuthenticated)
                {
                    await sessionStorage.SetItemAsync<string>("UserID", userId);
                }
                else
                {
                    await sessionStorage.SetItemAsync<string>("UserID", userId);
                }

            }
        }

        /// <summary>
        /// Handler for the class filter's Change event. name is not read.
        /// </summary>
        private void OnChange(object value, string name)
        {
            // The drop-down's Change event passes the new value. Clearing the selection gives a
            // null value, which leaves no class chosen ("0").
            this.KlasseID = value?.ToString() ?? "0";
            Update_Schueler_Klasse();
        }



        /// <summary>
        /// Reloads the pupil list and class check; the Syncfusion change arguments are not read,
        /// and KlasseID must already hold the new class.
        /// </summary>
        public void ChangeKlasse(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Klasse> args)
        {
            Update_Schueler_Klasse();
        }

        /// <summary>
        /// Order matters: the pupil list is rebuilt, and possibly a new pupil selected, before the
        /// class completeness check runs.
        /// </summary>
        public void Update_Schueler_Klasse()
        {
            UpdateSchulerliste();
            pruefung_klasse();
        }

        /// <summary>
        /// Rebuilds schuelerliste for KlasseID and keeps the current pupil if it is still in the
        /// class; otherwise it selects the first one. Example: pupils 7 and 9 with SchuelerID 9
        /// keep 9; with SchuelerID 3 the selection becomes 7 and SchuelerSelected loads it. An
        /// empty class leaves SchuelerID at 0 and the fields locked.
        /// </summary>
        public void UpdateSchulerliste()
        {
            // Convert.ToInt32 throws FormatException if KlasseID is not numeric; the "0" default
            // gives class 0.
            Schueler = Controller.SchuelerController.GetByKlasseID(Convert.ToInt32(KlasseID));
            schuelerliste.Clear();
            int firstSchuelerID = 0;
            bool hasid = false;
            foreach (var item in Schueler)
            {
                Schuelerlist ssl = new Schuelerlist();
                ssl.id = item.ID;
                // firstSchuelerID keeps the first pupil's ID. A pupil whose ID is 0 would leave firstSchuelerID open to the
                // next pupil.
                if (firstSchuelerID == 0)
                {
                    firstSchuelerID = ssl.id;
                }
                if (SchuelerID == ssl.id)
                {
                    hasid = true;
                }
                ssl.bezeichnung = item.name + " " + item.vorname;
                schuelerliste.Add(ssl);
            }
            // The current pupil is not in this class: lock the fields first, then switch the
            // selection. SchuelerSelected unlocks them again only when a pupil exists.
            if (!hasid)
            {
                FieldDisabled = true;
                DropDownEnabled = false;
                SchuelerID = -1;
                SchuelerID = firstSchuelerID;
                if (schuelerliste.Count > 0)
                {
                    SchuelerSelected();
                }
 

            }
            pruefung_klasse();
        }
        
        /// <summary>
        /// Handler for the pupil list's Change event. It reloads from SchuelerID, the field the
        /// list box binds its value to; val and name are not used afterwards.
        /// </summary>
        private void SchuelerChange(object value, string name)
        {
            var val = (value as IEnumerable<object>) != null ? string.Join(", ", (value as IEnumerable<object>)) : value;
            SchuelerSelected();
        }

        /// <summary>
        /// Loads the record for SchuelerID into _schueler, copies its class and class type into the
        /// dropdown fields, unlocks editing and refreshes the grids and wish warnings. First()
        /// throws InvalidOperationException if GetByID returns no record.
        /// </summary>
        private void SchuelerSelected()
        {
            Schueler = Controller.SchuelerController.GetByID(Convert.ToInt32(SchuelerID));
            _schueler = Schueler.First();
            SchuelerklasseID = _schueler.klasseID.ToString();
            KlasseTypID = _schueler.klassentypID.ToString();
            FieldDisabled = false;
            DropDownEnabled = true;
            update_griddata();
            pruefung();
        }

        /// <summary>
        /// Valid form submit: it copies the dropdown choices and audit fields into _schueler and
        /// saves it with PUT. A null dropdown value converts to 0, and non-numeric text throws
        /// FormatException.
        /// </summary>
        public void Submit()
        {
            _schueler.klasseID = Convert.ToInt32(SchuelerklasseID);
            _schueler.klassentypID = Convert.ToInt32(KlasseTypID);
            _schueler.mutierer = userid;
            _schueler.mutiert_am = DateTime.Now;
            Controller.SchuelerController.PUT(_schueler);

        }
        public void InvalidSubmit()
        {
        }

        /// <summary>
        /// Re-reads the stored pupil and copies only the edited fields onto it before saving, so
        /// columns not on the form keep their stored values. It then rebuilds the list so a changed
        /// name shows.
        /// </summary>
        void SaveClick()
        {
            Schueler S = new Schueler();
            S = Controller.SchuelerController.GetByID(_schueler.ID).First();
            S.name = _schueler.name;
            S.vorname = _schueler.vorname;
            S.bemerkung = _schueler.bemerkung;
            S.klasseID = Convert.ToInt32(SchuelerklasseID);
            S.klassentypID = Convert.ToInt32(KlasseTypID);
            Controller.SchuelerController.PUT(S);
            UpdateSchulerliste();
        }

        /// <summary>
        /// Creates a pupil with placeholder name "Neuer Schüler" in the filtered class, takes the
        /// new ID that POST returns, rebuilds the list, selects the new pupil and asks the browser
        /// to focus ToFocus. The JS call's task is not awaited.
        /// </summary>
        void NewClick()
        {
            int nr = 0;
            Schueler S = new Schueler();
            S.aktiv = true;
            S.erstellt_am = DateTime.Now;
            S.mutiert_am = DateTime.Now;
            S.mutierer = userid;
            S.name = "Neuer Schüler";
            S.vorname = "";
            S.bemerkung = "";
            S.klasseID = Convert.ToInt32(KlasseID);
            S.klassentypID = Convert.ToInt32(KlasseTypID);
            nr=Controller.SchuelerController.POST(S);
            FieldDisabled = false;
            DropDownEnabled = true;
            UpdateSchulerliste();
            // Set after UpdateSchulerliste, because that call may already have moved the selection
            // to another pupil of the class.
            SchuelerID = nr;
            SchuelerSelected();
            jsRuntime.InvokeVoidAsync("SetFocusToElement", ToFocus);
        }

        /// <summary>
        /// Only opens the confirmation. The real change happens in DeleteConfirmed when the user
        /// clicks "Ja".
        /// </summary>
        void DeleteClick()
        {
            DialogHeader = "Löschbestätigung";
            DialogText = "Schüler '" + _schueler.name +" "+_schueler.vorname+ "' wirklich löschen?'";
            DialogShowYesNO = true;
            ShowDeleteConfirmation = true;
        }

        /// <summary>
        /// Marks the pupil inactive rather than removing the row, stamps the audit fields, calls
        /// DeleteBerufswunsch for that pupil, closes the dialog and rebuilds the list. If the pupil
        /// no longer appears there, UpdateSchulerliste selects the first remaining one.
        /// </summary>
        void DeleteConfirmed()
        {
            _schueler.aktiv = false;
            _schueler.mutierer = userid;
            _schueler.mutiert_am = DateTime.Now;
            Controller.SchuelerController.PUT(_schueler);
            Controller.SchuelerBerufController.DeleteBerufswunsch(_schueler.ID, userid);
            ShowDeleteConfirmation = false;
            UpdateSchulerliste();
        }

        void AbortDelete()
        {
            ShowDeleteConfirmation = false;
        }

        /// <summary>
        /// Handler of the single OK button; it only hides the dialog.
        /// </summary>
        void DialogConfirmed()
        {
            ShowDeleteConfirmation = false;
        }
        /// <summary>
        /// Adds the picked occupation as a wish of the selected pupil, or shows an OK-only notice
        /// when the pupil or the occupation is missing. The new wish's priority is one above
        /// Get_Prio's result; for example, if Get_Prio returns 2, the wish gets priority 3.
        /// </summary>
        void InsertBeruf()
        {          
            if (SchuelerID==0)
            {
                DialogHeader = "Daten unvollständig";
                DialogText = "Bitte zuerst einen Schüler auswählen!";
                DialogShowYesNO = false;
                ShowDeleteConfirmation = true;
            }
            else if (BerufID == 0)
            {
                DialogHeader = "Daten unvollständig";
                DialogText = "Bitte zuerst einen Beruf auswählen!";
                DialogShowYesNO = false;
                ShowDeleteConfirmation = true;
            }
            else
            {
                ShowDeleteConfirmation = false;
                SchuelerBeruf SB = new SchuelerBeruf();
                SB.aktiv = true;
                SB.bemerkung = "";
                SB.berufID = BerufID;
                SB.erstellt_am = DateTime.Now;
                SB.mutiert_am = DateTime.Now;
                SB.mutierer = userid;
                SB.schuelerID = SchuelerID;
                int prio = Controller.SchuelerBerufController.Get_Prio(SchuelerID);
                SB.prioritaet = prio + 1;
                Controller.SchuelerBerufController.POST(SB);
                update_griddata();
                pruefung();

            }
        }

        /// <summary>
        /// Reloads both grid sources for the current SchuelerID. Blazor passes the new lists to the
        /// grids on the next render.
        /// </summary>
        void update_griddata()
        {
            GridData = Controller.SchuelerBerufController.GetBySchuelerID(SchuelerID);
            GridDataZuteilung = Controller.ZuteilungController.GetZuteilungBySchuelerID(SchuelerID);
        }


        /// <summary>
        /// Runs before the wish grid applies an action. A save with Action "Add" inserts through
        /// POST and writes the returned ID into the row, so the grid's primary key matches the
        /// database. Other saves update through PUT. A delete only sets aktiv to false and saves
        /// with PUT. Each case then rebuilds the warnings.
        /// </summary>
        private async Task OnBeginHandler(Syncfusion.Blazor.Grids.ActionEventArgs<SchuelerBeruf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    // Insertvorgang
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID=Controller.SchuelerBerufController.POST(Args.Data);
                    // Remembered so that DataHandler can find and select the saved row after the
                    // grid reloads.
                    Value = Args.Data.ID;
                    pruefung();

                }
                else
                {
                    // Update
                    Args.Data.mutierer = userid.ToString();
                    Args.Data.mutiert_am = DateTime.Now;
                    Controller.SchuelerBerufController.PUT(Args.Data);
                    pruefung();
                }

            }

            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
            {
                Args.Data.mutierer = userid.ToString();
                Args.Data.mutiert_am = DateTime.Now;
                Args.Data.aktiv = false;

                Controller.SchuelerBerufController.PUT(Args.Data);
                pruefung();
            }
        }
        /// <summary>
        /// After a save completes, it writes the saved data into the grid row with that ID, finds
        /// the row's position through DataHandler and selects it.
        /// </summary>
        public async Task OnCompletedHandler(Syncfusion.Blazor.Grids.ActionEventArgs<SchuelerBeruf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                
                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double res = 0;
                Value = Args.Data.ID;
                res = await DataHandler();
                await Grid.SelectRow(res);
            }
        }

        /// <summary>
        /// Only clears Initial; the bound-data arguments are not read.
        /// </summary>
        public async void RowDataBoundHandler(Syncfusion.Blazor.Grids.BeforeDataBoundArgs<SchuelerBeruf> args)
        {
            Initial = false;
        }
        /// <summary>
        /// Pages through the wish grid from page 1 until a row with ID == Value is on screen, and
        /// returns its index within that page. The page count is Count / PageSize + 1; for example,
        /// 25 rows at size 12 give 3 pages. When no row matches, the previous foundrow is returned.
        /// </summary>
        public async Task<double> DataHandler()
        {
            int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            // Refresh and a jump to the first page reset the view, so the search always starts at
            // page 1.
            Grid.Refresh();
            await Grid.GoToPage(1);
            for (int i = 1; i <= PageCount; i++)
            {
                List<SchuelerBeruf> Rows = await Grid.GetCurrentViewRecords();
                for (var j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    // Rows can be shorter than the page size on the last page, so j is
                    // bounds-checked before Rows[j] is read.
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
                        // The last page is searched: the row is on no page, so the search ends.
                        break;
                    }
                    await Grid.GoToPage(i + 1);

                }
                else
                {
                    // The grid is left on the page where the row was found, so the returned index
                    // is valid for SelectRow.
                    return foundrow;
                }
            }
            return foundrow;
        }



        /// <summary>
        /// Rebuilds berufhinweis from two checks: whether the pupil has fewer wishes than the
        /// number stored in option 4, and whether any wish has priority 1. Any exception is
        /// swallowed, leaving the text built up to that point.
        /// </summary>
        public void pruefung()
        {
            berufhinweis = "";
            try
            {
                Helper.dbhelper dh = new Helper.dbhelper();
                // Convert.ToInt32 of the option text throws on non-numeric values, which ends up
                // in the empty catch.
                if (Controller.SchuelerBerufController.Get_Anzahl(SchuelerID) < Convert.ToInt32(dh.Get_Option(4)))
                {
                    berufhinweis = berufhinweis + "\r\n- es sollten 3 Berufswünsche ausgewählt werden<br />";
                }
                if (Controller.SchuelerBerufController.Has_Prio1(SchuelerID) == false)
                {
                    berufhinweis = berufhinweis + "\r\n- Es fehlt ein Berufswunsch mit Priorität 1";
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Calls the stored procedure sp_chk_klasse with KlasseID and reads the first row. Column 1
        /// is shown as the recorded count out of column 0. Example: 23 and 25 give "- 23 von 25
        /// Schüler erfasst" in red; equal values turn it green. An empty result throws on Rows[0].
        /// </summary>
        public void pruefung_klasse()
        {
            klassehinweis = "";
            Helper.dbhelper dh = new Helper.dbhelper();
            dh.add_sp_param("Param1", KlasseID.ToString());
            dh.Get_Tabledata("sp_chk_klasse", true, false);
            // The two values are compared as strings, so "25" and "25.0" would count as different.
            if (dh.dsdaten.Tables[0].Rows[0][0].ToString() != dh.dsdaten.Tables[0].Rows[0][1].ToString())
            {
                klassehinweis = klassehinweis + "\r\n- " + dh.dsdaten.Tables[0].Rows[0][1].ToString() + " von " + dh.dsdaten.Tables[0].Rows[0][0].ToString() + " Schüler erfasst";
                klassehinweiscolor = "red";
            }
            else
            {
                klassehinweis = klassehinweis + "\r\n- " + dh.dsdaten.Tables[0].Rows[0][1].ToString() + " von " + dh.dsdaten.Tables[0].Rows[0][0].ToString() + " Schüler erfasst";
                klassehinweiscolor = "green";
            }
        }

        /// <summary>
        /// Context menu of an assignment grid. It remembers the clicked row's ID for any item, but
        /// only "deleteentry" inactivates the assignment and reloads the pupil's assignments.
        /// </summary>
        public void OnContextMenuClick(Syncfusion.Blazor.Grids.ContextMenuClickEventArgs<ZuteilungView> args)
        {
            ZuteilungID = args.RowInfo.RowData.ID;
            if (args.Item.Id == "deleteentry")
            {
                Controller.ZuteilungController.Inaktivate(ZuteilungID, userid);
                GridDataZuteilung = Controller.ZuteilungController.GetZuteilungBySchuelerID(SchuelerID);
            }
        }
        /// <summary>
        /// Click on a wish row. It loads the assignments for that pupil and occupation, then has
        /// OffenePlaetze show open places for the occupation and _schueler's class type, so a pupil
        /// must have been loaded.
        /// </summary>
        public void Berufswunsch_Click(RecordClickEventArgs<SchuelerBeruf> args)
        {
            GridDataView_Zutielung = Controller.ZuteilungController.GetZuteilungen(args.RowData.schuelerID.ToString(), args.RowData.berufID.ToString());
            // The open places of the wish's occupation for the pupil's class type.
            ZuteilungBerufID = args.RowData.berufID;
            OP.ReloadData(ZuteilungBerufID, _schueler.klassentypID);

        }



        /// <summary>
        /// Display rows for the class dropdowns. The dropdowns find these properties through the
        /// strings "id" and "bezeichnung", so renaming a property breaks binding without a compile
        /// error.
        /// </summary>
        public class iKlasse
        {
            public string id { get; set; }
            public string bezeichnung { get; set; }

        }
        /// <summary>
        /// Display rows for the teacher dropdown, with the ID as a string and bezeichnung as "name
        /// vorname".
        /// </summary>
        public class iLehrer
        {
            public string id { get; set; }
            public string bezeichnung { get; set; }
        }
        /// <summary>
        /// Display rows for the pupil list box. The id is an int so it binds directly to
        /// SchuelerID.
        /// </summary>
        public class Schuelerlist
        {
            public int id { get; set; }
            public string bezeichnung { get; set; }

        }




    }
}
