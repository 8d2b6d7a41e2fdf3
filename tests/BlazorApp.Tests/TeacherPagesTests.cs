/*
 * Drives the teacher's dashboard, contact and pupil pages and the administrators' teacher list
 * with bUnit against the shared test database. Each test checks both the rendered markup and what
 * the controllers read back afterwards. Every test makes its own teacher, classes, pupils and
 * occupations under a fresh GUID-based user id, so tests in the shared collection never match each
 * other's rows. The private helpers write that data directly through the controllers, then render
 * a page in a PageTestContext. That context's session storage is either primed with UserID and
 * LehrerID or left empty. Loaded and WaitForAssertion cover the asynchronous loads the pages start
 * after their first render.
 */
using AngleSharp.Dom;
using Blazored.SessionStorage;
using BlazorApp.Controller;
using BlazorApp.Pages.Teacher;
using Bunit;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using AdminTeacherList = BlazorApp.Pages.Admin.Teacher.Teacher;
using TeacherContact = BlazorApp.Pages.Teacher.Teacher;

namespace BlazorApp.Tests
{
    // The teacher's screens and the administrators' teacher list, through the pages as the program joins them.
    [Collection(TestDatabase.Collection)]
    public class TeacherPagesTests
    {
        /// <summary>
        /// Upper bound for the waits below. The pages load their data after the first render, so an
        /// immediate assert could see an empty grid.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        [Fact]
        public void The_dashboard_lists_the_classes_green_when_complete_and_red_otherwise_and_opens_the_teachers_pages()
        {
            // Dash-1 has size 1 and Dash-2 has size 2. Dash-1's one pupil gets three wishes, while
            // Dash-2 has one of two pupils and that pupil has no wishes.
            var (user, lehrer, complete) = Teacher("Dash", 1);
            var incomplete = NewClass(lehrer, "Dash-2", 2);
            var pupil = NewPupil(complete, "Voll");
            // Occupation ids 1 to 3 double as priorities 1 to 3 here.
            for (int prio = 1; prio <= 3; prio++)
                NewWish(pupil, prio, prio);
            NewPupil(incomplete, "Halb");
            using var ctx = Context("Lehrer", user);

            var page = ctx.Render<Dashboard>();

            // Two coloured rows, one per class, show the class list has loaded. Loaded then lets
            // the renders from that load finish before the single-element Finds below.
            Loaded(page, () => Assert.Equal(2, page.FindAll("tr.rowred, tr.rowgreen").Count));
            Assert.Contains("Dash-1", page.Find("tr.rowgreen").TextContent);
            Assert.Contains("Dash-2", page.Find("tr.rowred").TextContent);
            Assert.Contains("Lehrer-Dash", page.Find(".card-body").TextContent);
            // The dashboard writes both keys itself. StudentContext sets the same keys by hand for
            // pages rendered without the dashboard.
            Assert.Equal((user, lehrer.ID.ToString()), (ctx.SessionStorage.Items["UserID"], ctx.SessionStorage.Items["LehrerID"]));
            var nav = ctx.Services.GetRequiredService<NavigationManager>();
            // The buttons are found by their position ids; the URI checks pin which page each one
            // opens.
            page.Find("#btn0").Click();
            Assert.EndsWith("/Teacher/TeacherContact", nav.Uri);
            page.Find("#btn2").Click();
            Assert.EndsWith("/Teacher/TeacherStudent", nav.Uri);
        }

        [Fact]
        public void Saved_contact_data_is_stored_and_opens_the_classes_where_a_class_is_added_and_edited()
        {
            // Makes sure at least one active building exists so the select has an entry. The
            // assertion below expects the first building GetAllData returns, which need not be
            // this one.
            SchulhausController.POST(new Schulhaus { bezeichnung = "Kontakt-Schulhaus", aktiv = true, mutierer = "contact" });
            var user = "contact-" + Guid.NewGuid();
            using var ctx = Context("Lehrer", user);
            var page = ctx.Render<TeacherContact>();
            // Before any contact data is saved, the second tab, which holds the classes, must
            // carry the disabled state.
            page.WaitForAssertion(() => Assert.Contains("rz-state-disabled", page.FindAll(".rz-tabview-nav li")[1].ClassName), Wait);

            page.Find("#namez1").Change("Keller");
            page.Find("#nameZ2").Change("Eva");
            page.Find("#tel").Change("044 000 00 00");
            page.Find("#handy").Change("079 000 00 00");
            page.Find("#mail").Change("eva@schule.example");
            page.Find("form").Submit();

            // Single also proves the save changed the one teacher row for this user rather than
            // adding a second.
            var lehrer = LehrerController.GetByUserID(user).Single();
            // The selects were left as they showed: the first salutation and building.
            Assert.Equal(("Keller", "Eva", "eva@schule.example", 1, SchulhausController.GetAllData().First().ID),
                (lehrer.name, lehrer.vorname, lehrer.email, lehrer.anredeID, lehrer.schulhausID));
            // Waiting for the grid shows that the valid save opened the classes tab.
            page.WaitForElement(".e-grid");
            // Add opens the grid's edit dialog; its footer button saves the new class.
            Toolbar(page, "Add").Click();
            page.Find("#bezeichnung").Change("K-neu");
            page.Find("#klassengroesse").Change("18");
            page.Find(".e-footer-content button").Click();
            var klasse = KlasseController.GetByLehrerID(lehrer.ID).Single();
            // The page stores the class as active, with the teacher's user id as mutierer.
            Assert.Equal(("K-neu", 18, true, user), (klasse.bezeichnung, klasse.klassengroesse, klasse.aktiv, klasse.mutierer));

            // Clicking a cell selects the only row, which the toolbar's Edit acts on.
            page.Find("tr.rz-data-row td:nth-child(4)").Click();
            Toolbar(page, "Edit").Click();
            page.Find("#klassengroesse").Change("20");
            page.Find(".e-footer-content button").Click();
            Assert.Equal(20, KlasseController.GetByID(klasse.ID).Single().klassengroesse);
            // The grid refreshes after the save, so the new size is awaited rather than read at
            // once.
            page.WaitForAssertion(() => Assert.Contains("20", Row(page, "K-neu").TextContent));
        }

        [Fact]
        public void Incomplete_contact_data_shows_the_error_dialog_and_keeps_the_classes_closed()
        {
            var user = "contact-" + Guid.NewGuid();
            using var ctx = Context("Lehrer", user);
            var page = ctx.Render<TeacherContact>();
            page.WaitForAssertion(() => Assert.Contains("rz-state-disabled", page.FindAll(".rz-tabview-nav li")[1].ClassName), Wait);

            // Only the surname is filled; the other required fields stay empty.
            page.Find("#namez1").Change("Ohne Rest");
            page.Find("form").Submit();

            Assert.Contains("Bitte das Formular vollständig ausfüllen.", page.Find(".e-dialog").TextContent);
            Assert.Contains("rz-state-disabled", page.FindAll(".rz-tabview-nav li")[1].ClassName);
            // The teacher row for the user keeps an empty name, so nothing of the partial form was
            // stored.
            Assert.Equal("", LehrerController.GetByUserID(user).Single().name);
        }

        [Fact]
        public void A_new_pupil_is_created_saved_and_deleted_after_confirmation()
        {
            // Class size 2 makes the counter read 0 of 2 before the save and 1 of 2 after it.
            var (user, lehrer, klasse) = Teacher("Neu", 2);
            using var ctx = StudentContext(user, lehrer);
            var page = ctx.Render<TeacherStudent>();
            Loaded(page, () => Assert.Contains("0 von 2 Schüler erfasst", page.Find(".col-md-2 .panel-body").TextContent));

            Button(page, "Neuer Schüler").Click();
            page.Find("#Name").Change("Graf");
            page.Find("#Vorname").Change("Ida");
            Button(page, "Änderungen speichern").Click();

            var pupil = SchuelerController.GetByKlasseID(klasse).Single();
            Assert.Equal(("Graf", "Ida", user), (pupil.name, pupil.vorname, pupil.mutierer));
            Assert.Contains("Graf Ida", page.Find(".col-md-2 .rz-listbox").TextContent);
            Assert.Contains("1 von 2 Schüler erfasst", page.Find(".col-md-2 .panel-body").TextContent);

            Button(page, "Schüler löschen").Click();
            Assert.Contains("Schüler 'Graf Ida' wirklich löschen?", page.Find(".e-dialog").TextContent);
            page.FindAll(".e-dialog button").Single(b => b.TextContent.Trim() == "Ja").Click();

            // Deleting only deactivates the pupil. GetByKlasseID no longer returns it, yet GetByID
            // still finds the row with aktiv false.
            Assert.Empty(SchuelerController.GetByKlasseID(klasse));
            Assert.False(SchuelerController.GetByID(pupil.ID).Single().aktiv);
            Assert.DoesNotContain("Graf Ida", page.Find(".col-md-2 .rz-listbox").TextContent);
        }

        [Fact]
        public void Wishes_added_by_button_and_double_click_get_the_next_priority_until_the_hint_is_gone()
        {
            var (page, ctx, pupil, berufe) = PupilPage("Add", 0);
            using var _ = ctx;
            // With no wishes, the hint names both the missing count and the missing priority 1.
            Assert.Contains("es sollten 3 Berufswünsche", Hint(page));
            Assert.Contains("Es fehlt ein Berufswunsch mit Priorität 1", Hint(page));

            // Each way of adding takes the next priority: the button gives 1, the double click
            // gives 2, and the button again gives 3.
            ChooseBeruf(page, berufe[0]);
            Button(page, "Beruf zuordnen").Click();
            ChooseBeruf(page, berufe[1]);
            // Double-clicking the occupation column's container adds the selected occupation as
            // the button does.
            page.Find("div.col-md-4").DoubleClick();
            ChooseBeruf(page, berufe[2]);
            Button(page, "Beruf zuordnen").Click();

            Assert.Equal(new[] { (berufe[0].ID, 1), (berufe[1].ID, 2), (berufe[2].ID, 3) }, Wishes(pupil));
            page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("#Grid3 tr.rz-data-row").Count));
            // With three wishes and a priority 1 among them, the hint panel is empty.
            Assert.Equal("", Hint(page));
        }

        [Fact]
        public void Assigning_without_a_chosen_occupation_asks_for_one_and_adds_nothing()
        {
            var (page, ctx, pupil, _) = PupilPage("Leer", 0);
            using var __ = ctx;

            // No occupation has been chosen in the list before this click.
            Button(page, "Beruf zuordnen").Click();

            Assert.Contains("Bitte zuerst einen Beruf auswählen!", page.Find(".e-dialog").TextContent);
            Assert.Empty(Wishes(pupil));
        }

        [Fact]
        public void A_wish_is_edited_in_the_dialog_and_deleted_from_the_toolbar()
        {
            var (page, ctx, pupil, berufe) = PupilPage("Edit", 3);
            using var _ = ctx;

            // Clicking the occupation's cell selects its row for the toolbar's Edit and Delete.
            Cell(page, berufe[1]).Click();
            Toolbar(page, "Edit").Click();
            page.Find("#bemerkung").Change("am liebsten draussen");
            page.Find(".e-footer-content button").Click();
            Assert.Equal("am liebsten draussen", SchuelerBerufController.GetBySchuelerID(pupil).Single(w => w.berufID == berufe[1].ID).bemerkung);

            Cell(page, berufe[1]).Click();
            // The remaining wishes keep priorities 1 and 3, so no renumbering follows a delete;
            // two wishes bring back the hint about three.
            Toolbar(page, "Delete").Click();
            Assert.Equal(new[] { (berufe[0].ID, 1), (berufe[2].ID, 3) }, Wishes(pupil));
            Assert.Contains("es sollten 3 Berufswünsche", Hint(page));
        }

        [Fact]
        public void Priority_minus_and_plus_one_from_the_context_menu_move_a_wish()
        {
            var (page, ctx, pupil, berufe) = PupilPage("Prio", 3);
            using var _ = ctx;

            // Priorität +1 raises the number, so priority 1 becomes 2. That leaves two wishes at 2
            // and none at 1, which the hint then reports.
            Menu(page, berufe[0], "Priorität +1");
            Assert.Equal(new[] { (berufe[0].ID, 2), (berufe[1].ID, 2), (berufe[2].ID, 3) }, Wishes(pupil).OrderBy(w => w.Item1));
            page.WaitForAssertion(() => Assert.Contains("Es fehlt ein Berufswunsch mit Priorität 1", Hint(page)));

            // Priorität -1 lowers the number, so 3 becomes 2. All three now share priority 2;
            // duplicates are kept, not shifted.
            Menu(page, berufe[2], "Priorität -1");
            Assert.Equal(new[] { (berufe[0].ID, 2), (berufe[1].ID, 2), (berufe[2].ID, 2) }, Wishes(pupil).OrderBy(w => w.Item1));
        }

        [Fact]
        public void Dropping_a_wish_on_the_first_row_gives_it_priority_1_and_moves_the_others_down()
        {
            var (page, ctx, pupil, berufe) = PupilPage("Drop", 3);
            using var _ = ctx;

            // The drag starts on the row of the priority-3 wish and ends on the row of the
            // priority-1 wish.
            Cell(page, berufe[2]).ParentElement.DragStart();
            Cell(page, berufe[0]).ParentElement.Drop();

            // The dropped wish takes priority 1 and the former 1 and 2 move to 2 and 3. For berufe
            // 0, 1, 2 the priorities go from 1, 2, 3 to 2, 3, 1.
            Assert.Equal(new[] { (berufe[2].ID, 1), (berufe[0].ID, 2), (berufe[1].ID, 3) }, Wishes(pupil));
            // The grid lists by priority after the drop, so the dropped occupation now fills the
            // first row's name column.
            page.WaitForAssertion(() => Assert.StartsWith(berufe[2].bezeichnung, page.Find("#Grid3 tr.rz-data-row td:nth-child(2)").TextContent.Trim()));
        }

        [Fact]
        public void A_new_teacher_without_classes_opens_the_pupils_page_with_no_class_chosen()
        {
            var user = "Ohne-" + Guid.NewGuid();
            // GetByUserID yields the single teacher row for a never-seen user id; no class is made
            // for it.
            using var ctx = StudentContext(user, LehrerController.GetByUserID(user).Single());
            var page = ctx.Render<TeacherStudent>();

            // The counter shows zero pupils and the class drop-down offers no item.
            Loaded(page, () => Assert.Contains("von 0 Schüler erfasst", page.Find(".col-md-2 .panel-body").TextContent));
            Assert.Empty(page.FindAll(".col-md-2 .rz-dropdown-item"));
        }

        [Fact]
        public void Clearing_the_class_choice_empties_the_pupil_list()
        {
            // The pupil is listed as "Clear Kind" because NewPupil gives every pupil the first
            // name Kind.
            var (page, ctx, _, _) = PupilPage("Clear", 0);
            using var __ = ctx;

            page.Find(".col-md-2 .rz-dropdown-clear-icon").Click();

            page.WaitForAssertion(() => Assert.DoesNotContain("Clear Kind", page.Find(".col-md-2 .rz-listbox").TextContent));
            Assert.Contains("von 0 Schüler erfasst", page.Find(".col-md-2 .panel-body").TextContent);
        }

        [Fact]
        public void In_a_new_tab_without_session_data_the_teacher_sees_the_saved_contact_data_and_classes()
        {
            var (user, _, _) = Teacher("Tab", 1);
            // browserStorage delays every session read and write, so each page renders once before
            // it knows the user.
            using var ctx = Context("Lehrer", user, browserStorage: true);
            KlassentypController.POST(new Klassentyp { bezeichnung = "Typ", aktiv = true, mutierer = "typ" });

            var contact = ctx.Render<TeacherContact>();
            contact.WaitForAssertion(() => Assert.Equal("Lehrer-Tab", contact.Find("#namez1").GetAttribute("value")), Wait);
            // Emptying the storage makes the pupils page start without UserID and LehrerID. It
            // must then find the teacher again from the context's user and choose the class Tab-1.
            ctx.SessionStorage.Items.Clear();
            var pupils = ctx.Render<TeacherStudent>();
            Loaded(pupils, () => Assert.Equal("Tab-1", pupils.Find(".col-md-2 .rz-dropdown-label").TextContent.Trim()));
        }

        [Fact]
        public async Task The_admin_teacher_list_opens_a_teachers_contact_data_and_pupils_by_the_teachers_id()
        {
            var (_, lehrer, _) = Teacher("Admin", 1);
            var admin = "admin-" + Guid.NewGuid();
            using var ctx = Context("Administrators", admin);
            KlassentypController.POST(new Klassentyp { bezeichnung = "Typ-Admin", aktiv = true, mutierer = "admin" });
            var nav = ctx.Services.GetRequiredService<NavigationManager>();
            var list = ctx.Render<AdminTeacherList>();
            // The newest teacher is on the last page.
            await list.InvokeAsync(() => list.FindComponent<Syncfusion.Blazor.Grids.SfGrid<Lehrer>>().Instance.GoToPage(1000));

            // Both buttons are looked up by title inside the teacher's row. Each one navigates to
            // a page with the teacher's id at the end of the path.
            Row(list, "Lehrer-Admin").QuerySelector("button[title='Lehrer-Daten']").Click();
            Assert.EndsWith("/Teacher/TeacherContact/" + lehrer.ID, nav.Uri);
            Row(list, "Lehrer-Admin").QuerySelector("button[title='Schüler-Daten']").Click();
            Assert.EndsWith("/Teacher/TeacherStudent/" + lehrer.ID, nav.Uri);

            // bUnit's navigation renders nothing, so each target page is rendered here with
            // paramtid set to the teacher's id.
            var contact = ctx.Render<TeacherContact>(p => p.Add(c => c.paramtid, lehrer.ID));
            contact.WaitForAssertion(() => Assert.Equal("Lehrer-Admin", contact.Find("#namez1").GetAttribute("value")), Wait);
            var pupils = ctx.Render<TeacherStudent>(p => p.Add(c => c.paramtid, lehrer.ID));
            Loaded(pupils, () => Assert.Equal("Admin-1", pupils.Find(".col-md-2 .rz-dropdown-label").TextContent.Trim()));
            // Opening the teacher's pages as administrator created no teacher row for the
            // administrator's own user id.
            Assert.DoesNotContain(LehrerController.GetAllData(), l => l.userid == admin);
        }

        [Fact]
        public void The_admin_teacher_list_mails_a_teacher_and_deletes_one_by_marking_it_inactive()
        {
            var (_, lehrer, _) = Teacher("Weg", 1);
            // A unique e-mail makes the row findable by text and the mailto target checkable.
            lehrer.email = Guid.NewGuid() + "@schule.example";
            LehrerController.PUT(lehrer);
            using var ctx = Context("Administrators", "admin-weg");
            var list = ctx.Render<AdminTeacherList>();
            PageTestContext.PageTo(list, lehrer.email, Wait);

            Row(list, lehrer.email).QuerySelector("button[title='EMail']").Click();
            // The EMail button's mailto request is read from the navigation history of bUnit's
            // navigation manager.
            Assert.Equal("mailto:" + lehrer.email, ctx.Services.GetRequiredService<Bunit.TestDoubles.BunitNavigationManager>().History.First().Uri);
            Row(list, lehrer.email).QuerySelector("button[title='Löschen']").Click();
            // The row stays in the table, with aktiv set to false.
            Assert.False(LehrerController.GetByID(lehrer.ID).Single().aktiv);
        }

        [Fact]
        public void The_demo_drop_down_takes_the_chosen_class()
        {
            using var ctx = Context("Lehrer");
            var page = ctx.Render<LBDemo>();

            // The item is picked by its text; KlasseID holds the chosen item's value as a string.
            page.FindAll(".rz-dropdown-item").Single(i => i.TextContent.Trim() == "Bezeichnung 3").Click();

            Assert.Equal("3", page.Instance.KlasseID);
        }

        // A teacher made as the pages make one for a new user, named "Lehrer-<name>", with a class "<name>-1".
        private static (string user, Lehrer lehrer, int klasse) Teacher(string name, int groesse)
        {
            // The GUID suffix keeps user ids apart across tests sharing the database.
            var user = name + "-" + Guid.NewGuid();
            // The teacher row comes from GetByUserID itself; Single fails if it returns none or
            // several.
            var lehrer = LehrerController.GetByUserID(user).Single();
            lehrer.name = "Lehrer-" + name;
            LehrerController.PUT(lehrer);
            return (user, lehrer, NewClass(lehrer, name + "-1", groesse));
        }

        /// <summary>
        /// Returns KlasseController.POST's result, which callers use as the new class id.
        /// </summary>
        private static int NewClass(Lehrer lehrer, string name, int groesse) =>
            KlasseController.POST(new Klasse { bezeichnung = name, klassengroesse = groesse, lehrerID = lehrer.ID, aktiv = true, mutiert_am = DateTime.Now, mutierer = "class-" + Guid.NewGuid() });

        private static int NewPupil(int klasse, string name) =>
            SchuelerController.POST(new Schueler { name = name, vorname = "Kind", klasseID = klasse, aktiv = true, mutiert_am = DateTime.Now, mutierer = "pupil-" + Guid.NewGuid() });

        /// <summary>
        /// Stores an active wish; berufID is used as given, without any check here.
        /// </summary>
        private static void NewWish(int pupil, int beruf, int prio) =>
            SchuelerBerufController.POST(new SchuelerBeruf { schuelerID = pupil, berufID = beruf, prioritaet = prio, aktiv = true, mutiert_am = DateTime.Now, mutierer = "wish-" + Guid.NewGuid() });

        private static PageTestContext Context(string role, string user = "user-1", bool browserStorage = false)
        {
            var ctx = new PageTestContext(role, user);
            // The wrapper shares ctx.SessionStorage, so tests still read and write Items directly
            // while the pages get delayed answers. It must be registered before the first Render,
            // and as the later registration it is the one the container resolves.
            if (browserStorage)
                ctx.Services.AddSingleton<ISessionStorageService>(new BrowserSessionStorage(ctx.SessionStorage));
            return ctx;
        }

        // Waits until the page shows what it loads, then until the renders that came with it are done.
        private static void Loaded<T>(IRenderedComponent<T> page, Action assertion) where T : IComponent
        {
            page.WaitForAssertion(assertion, Wait);
            // An empty InvokeAsync queues behind the work already on the renderer's dispatcher.
            // Renders started by the load are therefore finished before the test goes on.
            page.InvokeAsync(() => { }).GetAwaiter().GetResult();
        }

        // The session storage answering after a yield, as the browser's answers after a round trip: the pages render
        // once while they wait for it.
        private class BrowserSessionStorage(MemorySessionStorage items) : ISessionStorageService
        {
            public async ValueTask<T> GetItemAsync<T>(string key)
            {
                // Yields before delegating, so callers awaiting the read resume only after the
                // page has had a chance to render.
                await Task.Yield();
                return await items.GetItemAsync<T>(key);
            }

            public async ValueTask SetItemAsync<T>(string key, T data)
            {
                await Task.Yield();
                await items.SetItemAsync(key, data);
            }
        }

        private static PageTestContext StudentContext(string user, Lehrer lehrer)
        {
            // Every call adds another class type named Typ; no test here depends on how many
            // exist.
            KlassentypController.POST(new Klassentyp { bezeichnung = "Typ", aktiv = true, mutierer = "typ" });
            var ctx = Context("Lehrer", user, browserStorage: true);
            // The keys are set as the dashboard leaves them, so the pupils page starts from the
            // given teacher.
            ctx.SessionStorage.Items["UserID"] = user;
            ctx.SessionStorage.Items["LehrerID"] = lehrer.ID.ToString();
            return ctx;
        }

        // The pupils page with one pupil, chosen at the start, who has the first `wishes` of three offered occupations.
        private static (IRenderedComponent<TeacherStudent>, PageTestContext, int, List<Beruf>) PupilPage(string name, int wishes)
        {
            var (user, lehrer, klasse) = Teacher(name, 1);
            var pupil = NewPupil(klasse, name);
            // One active, current company offers each of the three occupations once.
            var firma = FirmaController.POST(new Firma { nameZ1 = "Firma-" + name, aktiv = true, aktuell = true, mutiert_am = DateTime.Now, mutierer = "firma-" + Guid.NewGuid() });
            var berufe = new List<Beruf>();
            for (int i = 1; i <= 3; i++)
            {
                var beruf = new Beruf { bezeichnung = name + "-Beruf-" + i, aktiv = true, mutiert_am = DateTime.Now, mutierer = "beruf-" + Guid.NewGuid() };
                // POST returns the id, which is written back so tests can match cells and wishes
                // by ID.
                beruf.ID = BerufController.POST(beruf);
                FirmaberufController.POST(new Firmaberuf { firmaID = firma, berufID = beruf.ID, anzahl = 1, aktiv = true, mutiert_am = DateTime.Now, mutierer = "fb-" + Guid.NewGuid() });
                berufe.Add(beruf);
                // wishes 0 gives none and 3 gives priorities 1 to 3 in occupation order. With
                // wishes 2, berufe[0] gets priority 1 and berufe[1] gets priority 2.
                if (i <= wishes)
                    NewWish(pupil, beruf.ID, i);
            }
            var ctx = StudentContext(user, lehrer);
            var page = ctx.Render<TeacherStudent>();
            // The pupil's entry in the list shows that the class was chosen at the start; the
            // grid's row count must then equal the wishes made.
            Loaded(page, () => Assert.Contains(name + " Kind", page.Find(".col-md-2 .rz-listbox").TextContent));
            Assert.Equal(wishes, page.FindAll("#Grid3 tr.rz-data-row").Count);
            return (page, ctx, pupil, berufe);
        }

        /// <summary>
        /// A missing priority reads as 0. Several tests compare the list in the order the
        /// controller returns it.
        /// </summary>
        private static List<(int, int)> Wishes(int pupil) =>
            SchuelerBerufController.GetBySchuelerID(pupil).Select(w => (w.berufID, w.prioritaet ?? 0)).ToList();

        private static string Hint(IRenderedComponent<TeacherStudent> page) => page.Find(".container .panel-body").TextContent.Trim();

        private static void ChooseBeruf(IRenderedComponent<TeacherStudent> page, Beruf beruf) =>
            page.FindAll(".col-md-4 .rz-listbox li").Single(li => li.TextContent.Trim() == beruf.bezeichnung).Click();

        private static IElement Cell(IRenderedComponent<TeacherStudent> page, Beruf beruf) =>
            page.FindAll("#Grid3 tr.rz-data-row td").First(td => td.TextContent.Trim() == beruf.bezeichnung);

        private static void Menu(IRenderedComponent<TeacherStudent> page, Beruf beruf, string item)
        {
            // A right-click opens the grid's context menu, whose item is then picked by its exact
            // text.
            Cell(page, beruf).ContextMenu();
            page.FindAll("li.e-menu-item").Single(li => li.TextContent.Trim() == item).Click();
        }

        private static IElement Row<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
            page.FindAll("tr.rz-data-row").First(tr => tr.TextContent.Contains(text));

        private static IElement Toolbar<T>(IRenderedComponent<T> page, string item) where T : IComponent =>
            page.FindAll(".e-toolbar-item").First(b => b.TextContent.Trim() == item);

        private static IElement Button<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
            page.FindAll("button").First(b => b.TextContent.Trim() == text);
    }
}
