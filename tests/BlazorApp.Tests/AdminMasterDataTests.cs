/*
 * Drives the administrator's master-data list pages through bUnit and checks the results in the
 * database through the controllers' static methods. Screen maps a page name to its component type,
 * the id of its dialog's name field, a read of the whole table and an insert that returns the new
 * ID, so one theory covers all six pages. Each test renders the page in a PageTestContext, clicks
 * toolbar buttons, and fills and saves the dialog. It then reads the rows back and expects the
 * saved row to be highlighted. The tests share one database, so rows pile up across tests; Unique
 * names keep each lookup to a single row.
 */
using BlazorApp.Controller;
using BWPMModels;
using Bunit;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace BlazorApp.Tests
{
    // The admin master-data screens, signed in as an administrator, on the test database.
    [Collection(TestDatabase.Collection)]
    public class AdminMasterDataTests
    {
        /// <summary>
        /// User ID under which the tests sign in; saves are expected to carry it in mutierer.
        /// </summary>
        private const string Admin = "admin-1";

        /// <summary>
        /// Keys for Screen, fed to each theory; Zeiten matches no named arm and so takes Screen's
        /// last one.
        /// </summary>
        public static TheoryData<string> Pages => new() { "Anrede", "Beruf", "Klassentyp", "Optionen", "Schulhaus", "Zeiten" };

        // Each list page: its type, the dialog field of its name, its table as the data layer reads it,
        // and a row put in by the data layer under a given name.
        private static (Type Page, string Field, Func<IEnumerable<object>> Table, Func<string, int> Insert) Screen(string name) => name switch
        {
            "Anrede" => (typeof(Pages.Admin.Anrede.Anrede), "bezeichnung", AnredeController.GetAllData, n => AnredeController.POST(new Anrede { bezeichnung = n, mutierer = n })),
            "Beruf" => (typeof(Pages.Admin.Beruf.BerufListe), "bezeichnung", BerufController.GetAllData, n => BerufController.POST(new Beruf { bezeichnung = n, mutierer = n })),
            "Klassentyp" => (typeof(Pages.Admin.KlassenTyp.KlassentypList), "bezeichnung", KlassentypController.GetAllData, n => KlassentypController.POST(new Klassentyp { bezeichnung = n, mutierer = n })),
            "Optionen" => (typeof(Pages.Admin.Optionen.OptionenList), "Bezeichnung", OptionenController.GetAllData, n => OptionenController.POST(new Optionen { Bezeichnung = n, mutierer = n })),
            "Schulhaus" => (typeof(Pages.Admin.Schulhaus.SchulhausList), "bezeichnung", SchulhausController.GetAllData, n => SchulhausController.POST(new Schulhaus { bezeichnung = n, mutierer = n })),
            _ => (typeof(Pages.Admin.Zeiten.Zeitenlist), "bezeichnung", ZeitenController.GetAllData, n => ZeitenController.POST(new Zeiten { bezeichnung = n, reihenfolge = 1000, mutierer = n })),
        };

        /// <summary>
        /// The page type is known only at run time, so it is rendered from a render fragment rather
        /// than Render&lt;T&gt;; the cast lets all pages be handled alike.
        /// </summary>
        private static IRenderedComponent<IComponent> Open(PageTestContext ctx, Type page) =>
            (IRenderedComponent<IComponent>)ctx.Render(b => { b.OpenComponent(0, page); b.CloseComponent(); });

        /// <summary>
        /// Reads a string property by reflection, so field must match the property's case exactly,
        /// as Bezeichnung does for Optionen; a name with no such property throws.
        /// </summary>
        private static string Text(object row, string field) => (string)row.GetType().GetProperty(field).GetValue(row);

        /// <summary>
        /// Single throws unless exactly one toolbar button has exactly this text.
        /// </summary>
        private static void Toolbar(IRenderedComponent<IComponent> cut, string item) =>
            cut.FindAll("button.e-toolbar-item").Single(b => b.TextContent == item).Click();

        // Pages forward until the row with the text shows.
        private static AngleSharp.Dom.IElement Row(IRenderedComponent<IComponent> cut, string text)
        {
            // After paging, exactly one row must contain the text, which the Unique names ensure.
            PageTestContext.PageTo(cut, text);
            return cut.FindAll("tr.rz-data-row").Single(r => r.TextContent.Contains(text));
        }

        /// <summary>
        /// Appends six hex digits of a new GUID, e.g. "Beruf 3f9a1c", so a name is not met in rows
        /// left by earlier tests.
        /// </summary>
        private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..6];

        private static void SaveDialog(IRenderedComponent<IComponent> cut, string field, string value)
        {
            // field is also the id of the dialog's input, e.g. #bezeichnung; Change raises its
            // change event before Save is clicked.
            cut.Find("#" + field).Change(value);
            cut.FindAll(".e-footer-content button").Single(b => b.TextContent == "Save").Click();
        }

        [Fact]
        public void The_dashboard_renders()
        {
            using var ctx = new PageTestContext("Administrators", Admin);
            // Only checks that the dashboard renders; its markup begins with a style element.
            Assert.StartsWith("<style>", ctx.Render<Pages.Admin.Dashboard.Dashboard>().Markup);
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void The_list_shows_the_rows_of_the_table(string name)
        {
            var (page, field, table, _) = Screen(name);
            using var ctx = new PageTestContext("Administrators", Admin);
            var cut = Open(ctx, page);

            // At most 12 rows, one first page, are expected in the grid: with 20 rows in the
            // table, 12 names are checked, taken in the order GetAllData returns them.
            var rows = table().Take(12).Select(r => Text(r, field)).ToList();
            // Retries until the grid has rendered as many rows as expected.
            cut.WaitForAssertion(() => Assert.Equal(rows.Count, cut.FindAll("tr.rz-data-row").Count));
            Assert.All(rows, r => Assert.Contains(r, cut.Find("table").TextContent));
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void Add_stores_a_new_row_stamped_by_the_user_and_selects_it(string name)
        {
            var (page, field, table, _) = Screen(name);
            var value = Unique(name);
            using var ctx = new PageTestContext("Administrators", Admin);
            var cut = Open(ctx, page);

            Toolbar(cut, "Add");
            SaveDialog(cut, field, value);

            // The value is new, so Single finds exactly the row the dialog saved; dynamic reads
            // the stamp fields from whichever model type the table holds.
            dynamic saved = table().Single(r => Text(r, field) == value);
            // Both dates are compared by day with today, and the row must come back active
            // although the test fills in only the name.
            Assert.Equal((Admin, true, DateTime.Today, DateTime.Today), ((string)saved.mutierer, (bool)saved.aktiv, ((DateTime)saved.erstellt_am).Date, ((DateTime)saved.mutiert_am).Date));
            // The saved row must end up selected, shown by the rz-state-highlight class.
            cut.WaitForAssertion(() => Assert.Contains(value, cut.Find("tr.rz-state-highlight").TextContent));
        }

        [Fact]
        public void A_row_saved_past_the_first_page_is_found_there_and_selected()
        {
            var value = Unique("Haus hinten");
            // Tops Schulhaus up to 13 rows before the new one is added, so the table runs past a
            // first page of 12. For example, from 5 rows it adds Haus 5 to Haus 12.
            for (int i = SchulhausController.GetAllData().Count; i < 13; i++)
                SchulhausController.POST(new Schulhaus { bezeichnung = "Haus " + i, aktiv = true, mutiert_am = DateTime.Now, mutierer = "paging" });
            using var ctx = new PageTestContext("Administrators", Admin);
            var cut = Open(ctx, typeof(Pages.Admin.Schulhaus.SchulhausList));

            Toolbar(cut, "Add");
            SaveDialog(cut, "bezeichnung", value);

            // The highlight shows the list moved to the row's page and selected it.
            cut.WaitForAssertion(() => Assert.Contains(value, cut.Find("tr.rz-state-highlight").TextContent));
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void Edit_changes_the_row_and_stamps_the_user(string name)
        {
            var (page, field, table, insert) = Screen(name);
            var (before, after) = (Unique(name), Unique(name));
            // insert stamps mutierer with the name itself, so the edit below must restamp it with
            // Admin; it returns the new row's ID.
            var id = insert(before);
            using var ctx = new PageTestContext("Administrators", Admin);
            var cut = Open(ctx, page);

            // Clicking a cell of the row selects it for the toolbar's Edit.
            Row(cut, before).QuerySelector("td:nth-child(2)").Click();
            Toolbar(cut, "Edit");
            SaveDialog(cut, field, after);

            // Looked up by ID because the edit changed the name.
            dynamic saved = table().Single(r => (int)((dynamic)r).ID == id);
            // The inserts in Screen set no erstellt_am. An edit is expected to leave it at
            // DateTime.MinValue while mutiert_am gets today.
            Assert.Equal((after, Admin, DateTime.Today, DateTime.MinValue), (Text(saved, field), (string)saved.mutierer, ((DateTime)saved.mutiert_am).Date, (DateTime)saved.erstellt_am));
            cut.WaitForAssertion(() => Assert.Contains(after, cut.Find("tr.rz-state-highlight").TextContent));
        }

        // No claim gives no user ID: the page still opens, and an edit is still saved.
        [Theory]
        [MemberData(nameof(Pages))]
        public void A_visitor_with_no_claims_opens_the_page_and_saves_an_edit(string name)
        {
            var (page, field, table, insert) = Screen(name);
            var (before, after) = (Unique(name), Unique(name));
            var id = insert(before);
            // A context with no role and no user.
            using var ctx = new PageTestContext();
            var cut = Open(ctx, page);

            Row(cut, before).QuerySelector("td:nth-child(2)").Click();
            Toolbar(cut, "Edit");
            SaveDialog(cut, field, after);

            // Only the new text is checked; with no user ID there is no stamp to compare.
            Assert.Equal(after, Text(table().Single(r => (int)((dynamic)r).ID == id), field));
        }

        // On a later page too: the numbers go on from the pages before.
        [Fact]
        public void Dropping_a_time_on_another_renumbers_the_order()
        {
            // before ends as the row count ahead of the three new times.
            int before = ZeitenController.GetAllData().Count;
            // Pads the table to a multiple of 12 that is at least 12, so the three times added
            // next start a new page. For example, 17 rows get 7 more to make 24. The padding has
            // reihenfolge 1500 and the three new times 2000.
            for (; before < 12 || before % 12 != 0; before++)
                ZeitenController.POST(new Zeiten { bezeichnung = Unique("Block"), reihenfolge = 1500, mutierer = "drop", mutiert_am = DateTime.Now });
            var names = new[] { Unique("Morgen"), Unique("Mittag"), Unique("Abend") };
            var ids = names.Select(n => ZeitenController.POST(new Zeiten { bezeichnung = n, reihenfolge = 2000, mutierer = n, mutiert_am = DateTime.Now })).ToList();
            using var ctx = new PageTestContext("Administrators", Admin);
            var cut = Open(ctx, typeof(Pages.Admin.Zeiten.Zeitenlist));

            // Drags the last of the three, Abend, onto the first, Morgen.
            Row(cut, names[2]).DragStart();
            Row(cut, names[0]).Drop();

            var order = ZeitenController.GetAllData().Where(z => ids.Contains(z.ID)).Select(z => (z.ID, z.reihenfolge));
            // Abend takes Morgen's place and the others move down, numbered on from the rows
            // before: with before = 24 they get 25, 26 and 27. Assert.Equal compares sequences, so
            // GetAllData must return the three in this order.
            Assert.Equal(new[] { (ids[2], before + 1), (ids[0], before + 2), (ids[1], before + 3) }, order);
        }
    }
}
