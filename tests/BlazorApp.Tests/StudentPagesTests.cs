/*
 * Sets up a class of pupils, occupations, offers and a wish directly in SQLite, then drives the
 * admin pupil pages Student and Student_sik through their drop-downs, list boxes, grids and menus.
 * After each action it checks both the rendered markup and the stored rows, read through the
 * controllers or raw SQL. The random tag in every name keeps this test's rows distinguishable from
 * those of other tests in the shared database.
 */
using BlazorApp.Pages.Admin.Student;
using BlazorApp.Pages.Shared;
using BWPMModels;
using Bunit;
using Microsoft.Data.Sqlite;
using Syncfusion.Blazor.Grids;
using Xunit;

namespace BlazorApp.Tests
{
    // The admin pupil screens Student and Student_sik, used as an administrator would.
    [Collection(TestDatabase.Collection)]
    public class StudentPagesTests
    {
        // A class of two pupils, two occupations on offer (2 places for the class type) and Beat's wish.
        private readonly string tag = Guid.NewGuid().ToString("N")[..6];
        /// <summary>
        /// xUnit constructs the class anew for each test, so every test gets its own fresh rows and
        /// tag.
        /// </summary>
        private readonly int typ, lehrer, klasse, koch, maler, angebot, beat, wunsch;

        public StudentPagesTests()
        {
            typ = Scalar("INSERT INTO Klassentyp (bezeichnung, aktiv) VALUES ('Sek', 1)");
            lehrer = Scalar($"INSERT INTO Lehrer (name, vorname, aktiv) VALUES ('Lehr', '{tag}', 1)");
            klasse = Scalar($"INSERT INTO Klasse (bezeichnung, klassengroesse, aktiv) VALUES ('K{tag}', 20, 1)");
            koch = Scalar($"INSERT INTO Beruf (bezeichnung, aktiv) VALUES ('Koch {tag}', 1)");
            maler = Scalar($"INSERT INTO Beruf (bezeichnung, aktiv) VALUES ('Maler {tag}', 1)");
            var firma = Scalar($"INSERT INTO Firma (nameZ1, aktiv, aktuell) VALUES ('Rössli {tag}', 1, 1)");
            // Koch is offered with two places for the class type; the OffenePlaetze test expects
            // this 2 and then 1.
            angebot = Scalar($"INSERT INTO Firmaberuf (firmaID, berufID, klassetypID, anzahl, aktiv) VALUES ({firma}, {koch}, {typ}, 2, 1)");
            Scalar($"INSERT INTO Firmaberuf (firmaID, berufID, klassetypID, anzahl, aktiv) VALUES ({firma}, {maler}, {typ}, 1, 1)");
            Scalar($"INSERT INTO Schueler (name, vorname, klasseID, klassemtypID, aktiv) VALUES ('Muster', 'Anna', {klasse}, {typ}, 1)");
            beat = Scalar($"INSERT INTO Schueler (name, vorname, klasseID, klassemtypID, aktiv) VALUES ('Zahn', 'Beat', {klasse}, {typ}, 1)");
            // Beat's only wish has priority 2, which is why the pages show the missing priority-1
            // hint.
            wunsch = Scalar($"INSERT INTO SchuelerBeruf (schuelerID, berufID, bemerkung, prioritaet, aktiv) VALUES ({beat}, {koch}, '', 2, 1)");
        }

        private static int Scalar(string sql)
        {
            using var connection = new SqliteConnection(TestDatabase.ConnectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            // For an INSERT, last_insert_rowid() is appended so ExecuteScalar returns the new
            // row's ID. Any other statement returns its first column, such as aktiv or a count.
            command.CommandText = sql.StartsWith("INSERT") ? sql + "; SELECT last_insert_rowid();" : sql;
            return Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// Clicks the first element matching the selector whose aria-label equals the label.
        /// First() throws if none matches.
        /// </summary>
        private static void Choose<T>(IRenderedComponent<T> page, string selector, string label) where T : Microsoft.AspNetCore.Components.IComponent =>
            page.FindAll(selector).First(li => li.GetAttribute("aria-label") == label).Click();

        /// <summary>
        /// Gives a row's cell texts with whitespace trimmed, in column order.
        /// </summary>
        private static string[] Cells(AngleSharp.Dom.IElement row) => row.QuerySelectorAll("td").Select(td => td.TextContent.Trim()).ToArray();

        // Renders the page (in a fresh session) with the class chosen and Beat selected.
        private IRenderedComponent<T> OpenAtBeat<T>(PageTestContext ctx) where T : Microsoft.AspNetCore.Components.IComponent
        {
            var page = ctx.Render<T>();
            Choose(page, "li.rz-dropdown-item", "K" + tag);
            Choose(page, ".rz-listbox li", "Zahn Beat");
            return page;
        }

        [Fact]
        public void Student_lists_the_chosen_class_and_shows_the_chosen_pupil_with_wishes_and_hint()
        {
            using var ctx = new PageTestContext("Administrators", "admin-1");
            var page = ctx.Render<Student>();
            Choose(page, "li.rz-dropdown-item", "K" + tag);
            // The pupil list shows "name vorname" ordered by name.
            Assert.Equal(new[] { "Muster Anna", "Zahn Beat" }, page.FindAll(".rz-listbox li").Select(li => li.TextContent.Trim()));

            page.FindAll(".rz-accordion-header button")[0].Click();
            // The first pupil's data shows once the panel is open, before any pupil has been
            // chosen.
            Assert.Equal("Muster", page.Find("#Name").GetAttribute("value"));
            Choose(page, ".rz-listbox li", "Zahn Beat");
            Assert.Equal(("Zahn", "Beat"), (page.Find("#Name").GetAttribute("value"), page.Find("#Vorname").GetAttribute("value")));
            // The first accordion panel stays expanded after the pupil changes.
            Assert.Equal("true", page.FindAll(".rz-accordion-header button")[0].GetAttribute("aria-expanded"));
            Assert.Contains("Koch " + tag, page.Find("#Grid4 tr.rz-data-row").TextContent);
            page.FindAll(".rz-accordion-header button")[1].Click();
            Assert.Contains("Koch " + tag, page.Find("#Grid3 tr.rz-data-row").TextContent);
            // Beat's only wish has priority 2, so the hint asks for a priority-1 wish.
            Assert.Contains("Es fehlt ein Berufswunsch mit Priorität 1", page.Find(".panel-body").TextContent);
        }

        // Choosing a teacher (one whose ID is not the class's) leaves the class's pupils listed; clearing the class
        // lists none of them.
        [Theory]
        [InlineData(typeof(Student))]
        [InlineData(typeof(Student_sik))]
        public void The_class_drop_down_alone_chooses_the_pupils_listed(Type pageType)
        {
            Scalar($"INSERT INTO Lehrer (name, vorname, aktiv) VALUES ('Anders', '{tag}', 1)");
            using var ctx = new PageTestContext("Administrators", "admin-1");
            // Renders whichever page type the theory passes.
            var page = ctx.Render(b => { b.OpenComponent(0, pageType); b.CloseComponent(); });
            // Reads only the pupil list in the narrow column, not other list boxes on the page.
            string[] Pupils() => page.FindAll(".col-md-2 .rz-listbox li").Select(li => li.TextContent.Trim()).ToArray();
            Choose(page, "li.rz-dropdown-item", "K" + tag);

            Choose(page, "li.rz-dropdown-item", (lehrer != klasse ? "Lehr " : "Anders ") + tag);
            Assert.Equal(new[] { "Muster Anna", "Zahn Beat" }, Pupils());

            // Clearing the class drop-down empties the pupil list.
            page.Find(".rz-dropdown-clear-icon").Click();
            Assert.DoesNotContain("Zahn Beat", Pupils());
        }

        [Fact]
        public void Student_edits_a_wish_and_deletes_it()
        {
            using var ctx = new PageTestContext("Administrators", "admin-1");
            var page = OpenAtBeat<Student>(ctx);
            page.FindAll(".rz-accordion-header button")[1].Click();

            // The row must be selected before Edit acts on it.
            page.Find("#Grid3 tr.rz-data-row td").Click();
            page.FindAll("#Grid3 .e-toolbar-item").First(b => b.TextContent == "Edit").Click();
            page.Find("#Grid3_dialogEdit_wrapper #bemerkung").Change("schnuppert gern");
            page.Find("#Grid3_dialogEdit_wrapper #prioritaet").Change("1");
            page.FindAll("#Grid3_dialogEdit_wrapper button").First(b => b.TextContent == "Save").Click();

            var saved = Controller.SchuelerBerufController.GetBySchuelerID(beat).Single();
            // mutierer is the signed-in user's ID from the NameIdentifier claim, here "admin-1".
            Assert.Equal(("schnuppert gern", 1, "admin-1"), (saved.bemerkung, saved.prioritaet, saved.mutierer));
            page.WaitForAssertion(() => Assert.Contains("schnuppert gern", page.Find("#Grid3 tr.rz-data-row").TextContent));
            // With the wish now at priority 1 the hint is gone.
            Assert.DoesNotContain("Priorität 1", page.Find(".panel-body").TextContent);

            page.Find("#Grid3 tr.rz-data-row td").Click();
            page.FindAll("#Grid3 .e-toolbar-item").First(b => b.TextContent == "Delete").Click();

            Assert.Empty(Controller.SchuelerBerufController.GetBySchuelerID(beat));
            // Delete deactivates the wish row rather than removing it.
            Assert.Equal(0, Scalar($"SELECT aktiv FROM SchuelerBeruf WHERE ID = {wunsch}"));
            Assert.Empty(page.FindAll("#Grid3 tr.rz-data-row"));
        }

        [Fact]
        public void Student_sik_adds_the_chosen_occupation_as_the_next_wish()
        {
            using var ctx = new PageTestContext("Administrators", "admin-1");
            var page = OpenAtBeat<Student_sik>(ctx);
            page.FindAll(".rz-accordion-header button")[1].Click();

            Choose(page, ".rz-accordion .rz-listbox li", "Maler " + tag);
            page.FindAll("button").First(b => b.TextContent.Contains("Beruf zuordnen")).Click();

            var added = Controller.SchuelerBerufController.GetBySchuelerID(beat).Single(w => w.berufID == maler);
            // With Beat's existing wish at priority 2, the added wish gets priority 3 and is
            // active.
            Assert.Equal((3, true), (added.prioritaet, added.aktiv));
            Assert.Contains(page.FindAll("#Grid3 tr.rz-data-row"), row => row.TextContent.Contains("Maler " + tag));
        }

        [Fact]
        public void Student_sik_asks_for_an_occupation_before_adding_a_wish()
        {
            using var ctx = new PageTestContext("Administrators", "admin-1");
            var page = OpenAtBeat<Student_sik>(ctx);
            page.FindAll(".rz-accordion-header button")[1].Click();

            // Clicks assign without having chosen an occupation in the list.
            page.FindAll("button").First(b => b.TextContent.Contains("Beruf zuordnen")).Click();

            Assert.Contains("Bitte zuerst einen Beruf auswählen!", page.Find(".e-dialog").TextContent);
            // The dialog appears and no wish is added: Beat still has exactly one.
            Assert.Single(Controller.SchuelerBerufController.GetBySchuelerID(beat));
        }

        [Fact]
        public void Student_sik_lists_the_open_places_of_a_clicked_wish_and_assigns_one()
        {
            using var ctx = new PageTestContext("Administrators", "admin-1");
            var page = OpenAtBeat<Student_sik>(ctx);
            page.FindAll(".rz-accordion-header button")[1].Click();

            // Clicking Beat's Koch wish loads that occupation's open places into OffenePlaetze.
            page.Find("#Grid3 tr.rz-data-row td").Click();
            var offen = page.FindComponent<OffenePlaetze>();
            var row = offen.Find("tr.rz-data-row");
            // Firm name, an empty column, two open places and the class type "Sek".
            Assert.Equal(new[] { "Rössli " + tag, "", "2", "Sek" }, Cells(row));

            row.QuerySelector("td").ContextMenu();
            offen.FindAll("li.e-menu-item").Single(li => li.TextContent == "Zuteilen").Click();

            // Exactly one active assignment of Beat to the Koch offer was stored.
            Assert.Equal(1, Scalar($"SELECT count(*) FROM Zuteilung WHERE schuelerID = {beat} AND firmaberufID = {angebot} AND aktiv = 1"));
            // The second SfGrid of ZuteilungView on the page is the list of assigned places.
            var zugeteilt = page.FindComponents<SfGrid<ZuteilungView>>()[1];
            Assert.Contains("Rössli " + tag, zugeteilt.Find("tr.rz-data-row").TextContent);
            // The open places column drops from 2 to 1 after the assignment.
            Assert.Equal("1", Cells(offen.Find("tr.rz-data-row"))[2]);
        }

        [Fact]
        public void Student_sik_withdraws_an_assignment_with_Loeschen()
        {
            // Inserts an active assignment directly so the page opens with one assigned place.
            var zuteilung = Scalar($"INSERT INTO Zuteilung (schuelerID, firmaberufID, aktiv) VALUES ({beat}, {angebot}, 1)");
            using var ctx = new PageTestContext("Administrators", "admin-1");
            var page = OpenAtBeat<Student_sik>(ctx);
            var zugeteilt = page.FindComponents<SfGrid<ZuteilungView>>()[1];

            zugeteilt.Find("tr.rz-data-row td").ContextMenu();
            zugeteilt.FindAll("li.e-menu-item").Single(li => li.TextContent == "Löschen").Click();

            // Withdrawing deactivates the assignment row and stamps the signed-in admin as
            // mutierer.
            Assert.Equal(0, Scalar($"SELECT aktiv FROM Zuteilung WHERE ID = {zuteilung}"));
            Assert.Equal("admin-1", Controller.ZuteilungController.GetByID(zuteilung).Single().mutierer);
            Assert.Empty(zugeteilt.FindAll("tr.rz-data-row"));
        }
    }
}
