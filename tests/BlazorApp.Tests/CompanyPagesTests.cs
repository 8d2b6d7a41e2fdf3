/*
 * Drives the company's own pages and the administrator's company list through bUnit. It then
 * checks what reached the database through the controllers' static methods and where the
 * NavigationManager points. Most tests start from a fresh Unique user whose company row already
 * exists and is completed by NewCompany. SignedIn sets the session keys the pages read; leaving
 * them out imitates a page opened in a new tab. A page gets its company from the session, or for
 * an administrator from the paramfid parameter that Open adds only when nonzero. Clicks and
 * changes run on the renderer's thread, and the helpers' Single calls fail on any ambiguous match.
 */
using AngleSharp.Dom;
using BlazorApp.Controller;
using BWPMModels;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using CompanyForm = BlazorApp.Pages.Company.Company;
using CompanyList = BlazorApp.Pages.Admin.Company.Company;

namespace BlazorApp.Tests
{
    // The company screens, signed in as a company (or an administrator), on the test database.
    [Collection(TestDatabase.Collection)]
    public class CompanyPagesTests
    {
        /// <summary>
        /// Same scheme as the admin tests: the name plus six hex digits of a new GUID.
        /// </summary>
        private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..6];

        // A company with complete data of the given user.
        private static Firma NewCompany(string user)
        {
            // Exactly one company row must already exist for the user, or Single throws. The
            // fields set next give it a name, address, phone and mail; the mail is what the admin
            // list's EMail button opens.
            var firma = FirmaController.GetByUserID(user).Single();
            (firma.nameZ1, firma.strasse, firma.plz, firma.ort, firma.tel, firma.mail) = (Unique("Firma"), "Weg 1", "8000", "Zürich", "044", "info@firma.example");
            // Writes the fields back; the returned object carries the new nameZ1 the tests look
            // for on screen.
            FirmaController.PUT(firma);
            return firma;
        }

        // The session keys as the dashboard leaves them for the company's pages.
        private static Firma SignedIn(PageTestContext ctx, Firma firma)
        {
            // Session storage holds strings, so the ID is stored as text.
            ctx.SessionStorage.Items["UserID"] = firma.userid;
            ctx.SessionStorage.Items["FirmaID"] = firma.ID.ToString();
            return firma;
        }

        /// <summary>
        /// Every contact gets vorname Vera, so it shows as the name followed by Vera, e.g. "Dürr
        /// Vera"; returns the new contact's ID.
        /// </summary>
        private static int NewContact(Firma firma, string name) =>
            AnsprechpartnerController.POST(new Ansprechpartner { FirmaID = firma.ID, name = name, vorname = "Vera", aktiv = true, mutiert_am = DateTime.Now, mutierer = firma.userid });

        // An occupation, a time and a class type under these names.
        private static (int Beruf, int Zeit, int Typ) NewMasterData(string beruf, string zeit, string typ) =>
            (BerufController.POST(new Beruf { bezeichnung = beruf, aktiv = true, mutiert_am = DateTime.Now, mutierer = "setup" }),
             ZeitenController.POST(new Zeiten { bezeichnung = zeit, aktiv = true, mutiert_am = DateTime.Now, mutierer = "setup" }),
             KlassentypController.POST(new Klassentyp { bezeichnung = typ, aktiv = true, mutiert_am = DateTime.Now, mutierer = "setup" }));

        private static Firmaberuf NewOffer(Firma firma, int contact, string beruf)
        {
            // New master data for each offer, so the occupation's name is unique and can find the
            // offer's row.
            var (berufID, zeitID, typID) = NewMasterData(beruf, Unique("Zeit"), Unique("Typ"));
            var offer = new Firmaberuf { firmaID = firma.ID, ansprechpartnerID = contact, berufID = berufID, zeitID = zeitID, klassetypID = typID, anzahl = 2, aktiv = true, mutiert_am = DateTime.Now, mutierer = firma.userid };
            // POST returns the new ID; storing it on offer lets a later PUT update this same row.
            offer.ID = FirmaberufController.POST(offer);
            return offer;
        }

        /// <summary>
        /// Only the path is compared: the base address and any query are dropped, leaving e.g.
        /// /Company/Company.
        /// </summary>
        private static string Uri(PageTestContext ctx) => new Uri(ctx.Services.GetRequiredService<NavigationManager>().Uri).AbsolutePath;

        // Each action finds its element and triggers it in one step on the renderer's thread, so that no
        // render of the page or of its components comes in between.
        private static void Click(IRenderedComponent<IComponent> cut, string selector, Func<IElement, bool> which) =>
            cut.InvokeAsync(() => cut.FindAll(selector).Single(which).Click()).Wait();

        /// <summary>
        /// Matches the element's whole text after trimming, not a part of it.
        /// </summary>
        private static void Click(IRenderedComponent<IComponent> cut, string selector, string text) =>
            Click(cut, selector, e => e.TextContent.Trim() == text);

        /// <summary>
        /// index picks one of several matches, as for the three textareas of the offer form.
        /// </summary>
        private static void Change(IRenderedComponent<IComponent> cut, string selector, string value, int index = 0) =>
            cut.InvokeAsync(() => cut.FindAll(selector)[index].Change(value)).Wait();

        private static void Toolbar(IRenderedComponent<IComponent> cut, string item) => Click(cut, "button.e-toolbar-item", item);

        /// <summary>
        /// Unlike the admin tests' Row, this does no paging; exactly one rendered row must contain
        /// the text.
        /// </summary>
        private static IElement Row(IRenderedComponent<IComponent> cut, string text) =>
            cut.FindAll("tr.rz-data-row").Single(r => r.TextContent.Contains(text));

        /// <summary>
        /// Clicking the first cell of the row selects it for the toolbar's Edit and Delete.
        /// </summary>
        private static void SelectRow(IRenderedComponent<IComponent> cut, string text) =>
            Click(cut, "tr.rz-data-row td:first-child", td => td.ParentElement.TextContent.Contains(text));

        private static IRenderedComponent<IComponent> Open<T>(PageTestContext ctx, int paramfid = 0) where T : IComponent => Open(ctx, typeof(T), paramfid);

        private static IRenderedComponent<IComponent> Open(PageTestContext ctx, Type page, int paramfid = 0) =>
            (IRenderedComponent<IComponent>)ctx.Render(b =>
            {
                b.OpenComponent(0, page);
                // Left out for 0, so 0 opens a page as the company itself, without a company ID.
                if (paramfid != 0)
                    b.AddAttribute(1, "paramfid", paramfid);
                b.CloseComponent();
            });

        [Fact]
        public void The_dashboard_shows_the_companys_data_contacts_and_offers_and_opens_its_pages()
        {
            var user = Unique("dash");
            // A Firma context; the session keys stay empty until the dashboard sets them.
            using var ctx = new PageTestContext("Firma", user);
            var firma = NewCompany(user);
            var beruf = Unique("Gärtner");
            NewOffer(firma, NewContact(firma, "Dürr"), beruf);

            var cut = Open<Pages.Company.Dashboard>(ctx);

            // The offer's occupation appearing shows the grids have loaded.
            cut.WaitForAssertion(() => Assert.Contains(beruf, cut.Markup));
            Assert.Contains(firma.nameZ1, cut.Find(".card-body").TextContent);
            // The first grid lists contacts, the second offers.
            var (contacts, offers) = (cut.FindAll(".e-grid")[0], cut.FindAll(".e-grid")[1]);
            // A contact row begins with name, then vorname; an offer row begins with the
            // occupation, then the contact's full name.
            Assert.Equal(new[] { "Dürr", "Vera" }, contacts.QuerySelectorAll("tr.rz-data-row td").Take(2).Select(td => td.TextContent.Trim()));
            Assert.Equal(new[] { beruf, "Dürr Vera" }, offers.QuerySelectorAll("tr.rz-data-row td").Take(2).Select(td => td.TextContent.Trim()));
            // Rendering the dashboard is what stores the session keys the other pages read.
            Assert.Equal((user, firma.ID.ToString()), (ctx.SessionStorage.Items["UserID"], ctx.SessionStorage.Items["FirmaID"]));
            // The back-to-list button appears only for an administrator, as the admin list test
            // shows.
            Assert.Empty(cut.FindAll("#btnclist"));
            foreach (var (button, page) in new[] { ("#btn1", "Company"), (".card-header2 button", "CompanyContact"), (".card-header3 button", "Berufsangebot") })
            {
                // Each button leads to the company's page with no ID in the path.
                Click(cut, button, _ => true);
                Assert.Equal("/Company/" + page, Uri(ctx));
            }
        }

        // Opened straight away in a new tab, before the dashboard has stored UserID and FirmaID, a page shows
        // the signed-in company's data; its forms save there.
        [Theory]
        [InlineData(typeof(CompanyForm))]
        [InlineData(typeof(Pages.Company.Test))]
        [InlineData(typeof(Pages.Company.CompanyContact))]
        [InlineData(typeof(Pages.Company.Berufsangebot))]
        public void A_company_page_opened_in_a_new_tab_shows_and_saves_the_signed_in_companys_data(Type page)
        {
            var user = Unique("tab");
            using var ctx = new PageTestContext("Firma", user);
            var firma = NewCompany(user);
            var kunz = Unique("Kunz");
            NewContact(firma, kunz);
            // SignedIn is not called here, so only the signed-in user identifies the company.
            var cut = Open(ctx, page);

            // The contact and offer pages are only checked for showing the company's contact.
            if (page == typeof(Pages.Company.CompanyContact) || page == typeof(Pages.Company.Berufsangebot))
            {
                cut.WaitForAssertion(() => Assert.Contains(kunz, cut.Markup));
                return;
            }
            // The form pages show the company's name in #namez1 once loaded, and the save must
            // land on this company's row.
            cut.WaitForAssertion(() => Assert.Equal(firma.nameZ1, cut.Find("#namez1").GetAttribute("value")));
            Change(cut, "#ansprechperson_name", "Roth");
            Click(cut, "button", "Speichern");
            Assert.Equal("Roth", FirmaController.GetByID(firma.ID).Single().ansprechperson_name);
        }

        [Fact]
        public void The_company_form_stores_a_complete_form_and_shows_the_dialog_for_an_incomplete_one()
        {
            var user = Unique("form");
            using var ctx = new PageTestContext("Firma", user);
            // Signed in as the dashboard leaves it, with both session keys set.
            var firma = SignedIn(ctx, NewCompany(user));
            var name = Unique("Neu");
            var cut = Open<CompanyForm>(ctx);
            cut.WaitForAssertion(() => Assert.Equal(firma.nameZ1, cut.Find("#namez1").GetAttribute("value")));

            Change(cut, "#namez1", name);
            // The Anrede select takes the value 2, stored as anrede 2.
            Change(cut, "#Anrede", "2");
            Change(cut, "#ansprechperson_name", "Roth");
            Click(cut, "button", "Speichern");

            var saved = FirmaController.GetByID(firma.ID).Single();
            // Untouched fields keep their values, as ort stays Zürich, and the save is stamped
            // with the user.
            Assert.Equal((name, 2, "Roth", "Zürich", user), (saved.nameZ1, saved.anrede, saved.ansprechperson_name, saved.ort, saved.mutierer));
            // A complete form saves without any dialog.
            Assert.Empty(cut.FindAll(".e-dialog"));

            // Emptying ort makes the form incomplete: Speichern then shows a dialog and stores
            // nothing, so ort stays Zürich.
            Change(cut, "#ort", "");
            Click(cut, "button", "Speichern");

            Assert.Contains("Formmular unvollständig", cut.Find(".e-dialog").TextContent);
            Assert.Equal("Zürich", FirmaController.GetByID(firma.ID).Single().ort);
            // OK closes the dialog.
            Click(cut, ".e-dialog button", "OK");
            Assert.Empty(cut.FindAll(".e-dialog"));
        }

        [Fact]
        public void A_contact_is_added_and_edited_and_its_deletion_is_refused_while_an_offer_uses_it()
        {
            var user = Unique("contact");
            using var ctx = new PageTestContext("Firma", user);
            var firma = SignedIn(ctx, NewCompany(user));
            var name = Unique("Lang");
            var cut = Open<Pages.Company.CompanyContact>(ctx);
            // The header shows the company's name once the page has loaded it.
            cut.WaitForAssertion(() => Assert.Contains(firma.nameZ1, cut.Find(".card-header").TextContent));

            Toolbar(cut, "Add");
            Change(cut, "#name", name);
            Change(cut, "#vorname", "Lea");
            Click(cut, ".e-footer-content button", "Save");

            // The company is new, so the added contact is its only one.
            var contact = AnsprechpartnerController.GetByFirmaID(firma.ID).Single();
            // A new contact is saved active and stamped with the user.
            Assert.Equal((name, "Lea", true, user), (contact.name, contact.vorname, contact.aktiv, contact.mutierer));
            cut.WaitForAssertion(() => Row(cut, name));

            SelectRow(cut, name);
            Toolbar(cut, "Edit");
            Change(cut, "#tel", "079 123");
            Click(cut, ".e-footer-content button", "Save");

            Assert.Equal("079 123", AnsprechpartnerController.GetByID(contact.ID).Single().tel);
            // The grid shows the new phone number after the save.
            cut.WaitForAssertion(() => Assert.Contains("079 123", Row(cut, name).TextContent));

            // The offer is made directly in the database, after the page loaded, and uses this
            // contact.
            var offer = NewOffer(firma, contact.ID, Unique("Bäcker"));
            Toolbar(cut, "Delete");
            Click(cut, ".e-delete-dialog button", "OK");

            // Deleting a contact that an active offer uses is refused: the dialog says so, and the
            // contact stays active and listed.
            Assert.Contains("Löschung nicht möglich", cut.Find(".e-dialog").TextContent);
            Assert.True(AnsprechpartnerController.GetByID(contact.ID).Single().aktiv);
            Row(cut, name);
            // The dialog's OK leads to the offers page. bUnit's navigation manager only records
            // the address, so cut is still the contact page in the steps below.
            Click(cut, ".e-dialog button", "OK");
            Assert.Equal("/Company/Berufsangebot", Uri(ctx));

            // Once the offer is inactive, the contact no longer counts as in use.
            offer.aktiv = false;
            FirmaberufController.PUT(offer);
            Toolbar(cut, "Delete");
            Click(cut, ".e-delete-dialog button", "OK");

            // Delete only marks the contact inactive; the row then leaves the grid.
            Assert.False(AnsprechpartnerController.GetByID(contact.ID).Single().aktiv);
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("tr.rz-data-row")));
        }

        [Fact]
        public void An_offer_is_added_from_the_form_and_edited_and_deleted_in_the_grid()
        {
            var user = Unique("offer");
            using var ctx = new PageTestContext("Firma", user);
            var firma = SignedIn(ctx, NewCompany(user));
            var kunz = Unique("Kunz");
            var contact = NewContact(firma, kunz);
            var (beruf, zeit, typ) = (Unique("Maler"), Unique("Zeit"), Unique("Typ"));
            var (berufID, zeitID, typID) = NewMasterData(beruf, zeit, typ);
            var cut = Open<Pages.Company.Berufsangebot>(ctx);
            // Waits until the dropdowns have rendered, shown by an item 50 among their items.
            cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".rz-dropdown-item"), i => i.TextContent.Trim() == "50"));

            // Inserting with nothing chosen shows a dialog listing each missing choice and stores
            // no offer.
            Click(cut, "button", "Berufsangebot einfügen");

            // Splitting on default(char[]) splits at any whitespace. With empty parts removed and
            // single spaces between, line breaks and indentation in the markup don't matter.
            Assert.Equal("Angaben sind unvollständig - Bitte einen Beruf auswählen- Bitte einen Ansprechpartner auswählen- Bitte einen Zeit auswählen OK",
                string.Join(" ", cut.Find(".e-dialog").TextContent.Split(default(char[]), StringSplitOptions.RemoveEmptyEntries)));
            Assert.Empty(FirmaberufController.GetAllAktiveByFirmaID(firma.ID));
            Click(cut, ".e-dialog button", "OK");

            // Occupation, contact and time are chosen from list boxes by their shown text.
            Click(cut, ".rz-listbox li", beruf);
            Click(cut, ".rz-listbox li", kunz + " Vera");
            Click(cut, ".rz-listbox li", zeit);
            // Dropdowns give the number of places, 7, and the class type.
            Click(cut, ".rz-dropdown-item", "7");
            Click(cut, ".rz-dropdown-item", typ);
            // The three textareas are, in order, the general, pupils' and location remarks, as the
            // checks below show.
            Change(cut, "textarea", "Allgemein", 0);
            Change(cut, "textarea", "Schuhe", 1);
            Change(cut, "textarea", "Bahnhof", 2);
            Click(cut, "button", "Berufsangebot einfügen");

            var offer = FirmaberufController.GetAllAktiveByFirmaID(firma.ID).Single();
            Assert.Equal((berufID, contact, zeitID, 7, typID), (offer.berufID, offer.ansprechpartnerID, offer.zeitID, offer.anzahl, offer.klassetypID));
            Assert.Equal(("Allgemein", "Schuhe", "Bahnhof", user), (offer.bemerkung, offer.schuelerbemerkung, offer.standortbemerkung, offer.mutierer));
            // The new row's first five cells: occupation, contact, time, class type and number.
            cut.WaitForAssertion(() => Assert.Equal(new[] { beruf, kunz + " Vera", zeit, typ, "7" }, Row(cut, beruf).QuerySelectorAll("td").Take(5).Select(td => td.TextContent.Trim())));

            SelectRow(cut, beruf);
            Toolbar(cut, "Edit");
            // Editing in the grid's dialog changes the number of places from 7 to 4.
            Change(cut, "#anzahl", "4");
            Click(cut, ".e-footer-content button", "Save");

            Assert.Equal(4, FirmaberufController.GetByID(offer.ID).Single().anzahl);

            SelectRow(cut, beruf);
            // Delete here asks for no confirmation; it marks the offer inactive, and the grid
            // empties.
            Toolbar(cut, "Delete");

            Assert.False(FirmaberufController.GetByID(offer.ID).Single().aktiv);
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("tr.rz-data-row")));
        }

        // The company itself, or an administrator who opened the company's pages from the list.
        [Theory]
        [InlineData("Firma")]
        [InlineData("Administrators")]
        public void A_company_without_its_data_is_sent_to_the_company_form_from_contacts_and_offers(string role)
        {
            var user = Unique("new");
            using var ctx = new PageTestContext(role, user);
            // A company signs in with its own row, left incomplete because NewCompany is not
            // called. An administrator instead gets the incomplete company of another new user.
            var firma = role == "Firma" ? SignedIn(ctx, FirmaController.GetByUserID(user).Single()) : FirmaController.GetByUserID(Unique("new")).Single();
            // Only the administrator passes the company ID, as when coming from the admin list.
            var paramfid = role == "Firma" ? 0 : firma.ID;

            // Both pages are rendered in the same context, and each must show the dialog.
            foreach (var cut in new[] { Open<Pages.Company.CompanyContact>(ctx, paramfid), Open<Pages.Company.Berufsangebot>(ctx, paramfid) })
            {
                cut.WaitForAssertion(() => Assert.Contains("Bitte zuerst die Firmen-Daten vollständig ausfüllen.", cut.Find(".e-dialog").TextContent));
                Click(cut, ".e-dialog button", "OK");
                // OK leads to the company form, with the company's ID in the path when an
                // administrator came in by paramfid.
                Assert.Equal(role == "Firma" ? "/Company/Company" : $"/Company/Company/{firma.ID}", Uri(ctx));
            }
        }

        [Fact]
        public void The_admin_list_opens_a_companys_pages_with_its_id()
        {
            // Signed in as an administrator; the listed company belongs to another new user.
            using var ctx = new PageTestContext("Administrators", "admin-company");
            var firma = NewCompany(Unique("listed"));
            var cut = Open<CompanyList>(ctx);
            // Pages the list forward until the company's row shows.
            PageTestContext.PageTo(cut, firma.nameZ1);

            foreach (var (command, page) in new[] { ("Firma-Übersicht", "Dashboard"), ("Firmen-Daten", "Company"), ("Ansprechperson", "CompanyContact"), ("Berufsangebot", "Berufsangebot") })
            {
                // Each command is the button with that title in this company's row.
                Click(cut, $"button[title='{command}']", b => b.Closest("tr").TextContent.Contains(firma.nameZ1));
                // Each opens the company's page with its ID in the path.
                Assert.Equal($"/Company/{page}/{firma.ID}", Uri(ctx));
            }

            // Opened with the ID, the dashboard shows this company to the administrator.
            var dashboard = Open<Pages.Company.Dashboard>(ctx, firma.ID);
            dashboard.WaitForAssertion(() => Assert.Contains(firma.nameZ1, dashboard.Find(".card-body").TextContent));
            Click(dashboard, "#btn1", _ => true);
            // Its form button keeps the ID in the path.
            Assert.Equal($"/Company/Company/{firma.ID}", Uri(ctx));
            // The back-to-list button is shown to an administrator and leads to the admin company
            // list.
            Click(dashboard, "#btnclist", _ => true);
            Assert.Equal("/Admin/Company/Company", Uri(ctx));
        }

        [Fact]
        public void The_admin_list_mails_a_company_and_deletes_it_by_marking_it_inactive()
        {
            using var ctx = new PageTestContext("Administrators", "admin-company");
            var firma = NewCompany(Unique("deleted"));
            var cut = Open<CompanyList>(ctx);
            PageTestContext.PageTo(cut, firma.nameZ1);

            Click(cut, "button[title='EMail']", b => b.Closest("tr").TextContent.Contains(firma.nameZ1));
            // The EMail button navigates to a mailto address built from the company's mail. It is
            // the only navigation in this test, so it is the first entry in History.
            Assert.Equal("mailto:info@firma.example", ctx.Services.GetRequiredService<Bunit.TestDoubles.BunitNavigationManager>().History.First().Uri);
            Click(cut, "button[title='Löschen']", b => b.Closest("tr").TextContent.Contains(firma.nameZ1));
            // Löschen marks the company inactive rather than removing it.
            Assert.False(FirmaController.GetByID(firma.ID).Single().aktiv);
            // The row stays in the list, with its checkbox now unchecked.
            cut.WaitForAssertion(() => Assert.False(Row(cut, firma.nameZ1).QuerySelector("input[type=checkbox]").HasAttribute("checked")));
        }
    }
}
