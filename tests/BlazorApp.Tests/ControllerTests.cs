/*
 * Drives the controllers' static POST, PUT and read methods against one shared test database and
 * checks that what was written reads back with its values and types intact. The usual pattern is
 * to post a row, read it by ID or through a list method, change a field, put it back and read it
 * again. The database also holds seeded rows and rows from other tests, so the list assertions
 * filter to the IDs the test created or match on values it set itself. NewFirma and NewWish post a
 * company or a wish with the bookkeeping fields filled in.
 */
using BlazorApp.Controller;
using BlazorApp.Helper;
using BWPMModels;
using Xunit;

namespace BlazorApp.Tests
{
    // The calls the screens make, through the controllers, dbhelper and the SQL client stand-in.
    [Collection(TestDatabase.Collection)]
    public class ControllerTests
    {
        /// <summary>
        /// Carries milliseconds (123), so the equality checks on mutiert_am show that the full
        /// timestamp survives a write and read, not just whole seconds.
        /// </summary>
        private static readonly DateTime When = new DateTime(2024, 5, 6, 7, 8, 9, 123);

        /// <summary>
        /// The first assertions rely on seeded rows: Anrede IDs 1 to 3 exist with these texts, and
        /// option 4 holds "3".
        /// </summary>
        [Fact]
        public void Master_data_posts_read_back_typed_and_puts_change_them()
        {
            // Each ID is read with Single(), so GetByID must return exactly one row for an
            // existing ID.
            Assert.Equal(new[] { "Herr", "Frau", "Damen und Herren" }, new[] { 1, 2, 3 }.Select(id => AnredeController.GetByID(id).Single().bezeichnung));
            Assert.Equal("3", new dbhelper().Get_Option(4));

            // POST returns the ID of the new row, which every later read in this test uses.
            var anredeID = AnredeController.POST(new Anrede { bezeichnung = "Dr.", aktiv = true, erstellt_am = When, mutiert_am = When, mutierer = "master" });
            var anrede = AnredeController.GetByID(anredeID).Single();
            // Compares a tuple so a wrong bool, a truncated time or a lost editor name fails in a
            // single assertion.
            Assert.Equal(("Dr.", true, When, "master"), (anrede.bezeichnung, anrede.aktiv, anrede.mutiert_am, anrede.mutierer));
            anrede.bezeichnung = "Prof.";
            anrede.aktiv = false;
            AnredeController.PUT(anrede);
            // The row is looked up in GetAllData by ID. This list still includes it after aktiv is
            // set to false, unlike the GetAllAktive methods used elsewhere.
            Assert.Contains(AnredeController.GetAllData(), a => a.ID == anredeID && a.bezeichnung == "Prof." && !a.aktiv);

            var berufID = BerufController.POST(new Beruf { bezeichnung = "Maurer", lehrjahre = 3, aktiv = true, mutiert_am = When, mutierer = "master" });
            var beruf = BerufController.GetByID(berufID).Single();
            // Shows that mandantnr, which was never set, reads back as null rather than 0.
            Assert.Equal(("Maurer", 3, (int?)null), (beruf.bezeichnung, beruf.lehrjahre, beruf.mandantnr));
            beruf.lehrjahre = 4;
            BerufController.PUT(beruf);
            Assert.Contains(BerufController.GetAllAktiveData(), b => b.ID == berufID && b.lehrjahre == 4);

            var schulhausID = SchulhausController.POST(new Schulhaus { bezeichnung = "Dorf", telefon = "044", aktiv = true, mutiert_am = When, mutierer = "master" });
            var schulhaus = SchulhausController.GetByID(schulhausID).Single();
            // Only ort is changed. The next assertion checks that PUT also kept bezeichnung and
            // telefon from the earlier read.
            schulhaus.ort = "Uster";
            SchulhausController.PUT(schulhaus);
            var saved = SchulhausController.GetByID(schulhausID).Single();
            Assert.Equal(("Dorf", "044", "Uster"), (saved.bezeichnung, saved.telefon, saved.ort));

            var optionID = OptionenController.POST(new Optionen { Bezeichnung = "Test", inhalt = "x", aktiv = true, mutiert_am = When, mutierer = "master" });
            var option = OptionenController.GetByID(optionID).Single();
            option.inhalt = "y";
            OptionenController.PUT(option);
            // Reads the changed option through dbhelper.Get_Option rather than the controller, so
            // both read paths must see the same row.
            Assert.Equal("y", new dbhelper().Get_Option(optionID));
        }

        /// <summary>
        /// Both rows share mutierer and have almost the same mutiert_am. The test passes only if
        /// each POST returns the ID of its own row, checked here by reading each ID back to its own
        /// bezeichnung.
        /// </summary>
        [Fact]
        public void Post_returns_the_new_id_when_the_same_user_posts_twice_within_a_second()
        {
            var first = KlassentypController.POST(new Klassentyp { bezeichnung = "Sek A", aktiv = true, mutiert_am = DateTime.Now, mutierer = "twice" });
            var second = KlassentypController.POST(new Klassentyp { bezeichnung = "Sek B", aktiv = true, mutiert_am = DateTime.Now, mutierer = "twice" });

            Assert.Equal("Sek A", KlassentypController.GetByID(first).Single().bezeichnung);
            Assert.Equal("Sek B", KlassentypController.GetByID(second).Single().bezeichnung);
            Assert.Contains(KlassentypController.GetAllAktiveData(), k => k.ID == second);
        }

        [Fact]
        public void Post_returns_the_new_id_when_the_times_tie_or_no_editor_is_named()
        {
            // mutiert_am is left at its default on both rows so their times tie exactly, and the
            // Beruf row below has no mutierer. In both cases the returned IDs must still point to
            // the right rows.
            var first = AnredeController.POST(new Anrede { bezeichnung = "Gleich A", aktiv = true, mutierer = "gleich" });
            var second = AnredeController.POST(new Anrede { bezeichnung = "Gleich B", aktiv = true, mutierer = "gleich" });
            var ohne = BerufController.POST(new Beruf { bezeichnung = "Ohne Mutierer", aktiv = true, mutiert_am = When });

            Assert.Equal(new[] { "Gleich A", "Gleich B" }, new[] { first, second }.Select(id => AnredeController.GetByID(id).Single().bezeichnung));
            Assert.Equal("Ohne Mutierer", BerufController.GetByID(ohne).Single().bezeichnung);
        }

        /// <summary>
        /// A dbhelper holding a pending parameter must not be disturbed by a controller request
        /// that runs through its own dbhelper in between.
        /// </summary>
        [Fact]
        public void A_request_in_between_leaves_the_parameters_of_another_dbhelper_alone()
        {
            var first = new dbhelper();
            // Queues ID=4 on this instance only. The controller call on the next line must neither
            // use nor clear it.
            first.add_sp_param("ID", "4");
            LehrerKlassenuebersichtController.GetByLehrerID(1);
            first.Get_Tabledata("Select inhalt from Optionen where id=@ID", false, true);
            // The parameter was still there when the query ran, because the row read back is
            // option 4, whose inhalt is "3" as in the first test.
            Assert.Equal("3", first.dsdaten.Tables[0].Rows.Cast<System.Data.DataRow>().Single()[0]);
        }

        [Fact]
        public void Times_are_listed_in_order_and_only_active_ones_are_offered()
        {
            var herbst = ZeitenController.POST(new Zeiten { bezeichnung = "Herbst", reihenfolge = 2, oeffentlich = true, aktiv = true, mutiert_am = DateTime.Now, mutierer = "zeiten" });
            var fruehling = ZeitenController.POST(new Zeiten { bezeichnung = "Frühling", reihenfolge = 1, aktiv = true, mutiert_am = DateTime.Now, mutierer = "zeiten" });
            var alt = ZeitenController.POST(new Zeiten { bezeichnung = "Alt", reihenfolge = 0, aktiv = false, mutiert_am = DateTime.Now, mutierer = "zeiten" });
            // Other tests add Zeiten rows too, so the order checks below keep only these three
            // IDs.
            var ours = new[] { herbst, fruehling, alt };

            // GetAllData sorts by reihenfolge, 0, 1, 2 here, giving alt, fruehling, herbst, and it
            // includes the inactive row.
            Assert.Equal(new[] { alt, fruehling, herbst }, ZeitenController.GetAllData().Select(z => z.ID).Where(ours.Contains));
            // GetAllAktiveData keeps the same order but drops alt because aktiv is false.
            Assert.Equal(new[] { fruehling, herbst }, ZeitenController.GetAllAktiveData().Select(z => z.ID).Where(ours.Contains));
            var zeit = ZeitenController.GetAllData().Single(z => z.ID == herbst);
            Assert.True(zeit.oeffentlich);
            zeit.reihenfolge = 0;
            ZeitenController.PUT(zeit);
            // After herbst's reihenfolge drops from 2 to 0 it sorts ahead of fruehling (1), so PUT
            // saved the new order value.
            Assert.Equal(new[] { herbst, fruehling }, ZeitenController.GetAllAktiveData().Select(z => z.ID).Where(ours.Contains));
        }

        [Fact]
        public void Company_row_is_made_on_first_use_and_saved()
        {
            // The first lookup for an unknown user ID creates an active Firma row with an empty
            // nameZ1 and returns it.
            var firma = FirmaController.GetByUserID("Firma-User").Single();
            Assert.True(firma.ID > 0 && firma.aktiv);
            Assert.Equal("", firma.nameZ1);
            // The lookup ignores case: "firma-user" finds the row made for "Firma-User" and does
            // not create a second one.
            Assert.Equal(firma.ID, FirmaController.GetByUserID("firma-user").Single().ID);

            firma.nameZ1 = "Beck AG";
            firma.anrede = 2;
            firma.aktuell = true;
            firma.mutiert_am = When;
            FirmaController.PUT(firma);
            var saved = FirmaController.GetByID(firma.ID).Single();
            // anrede is a nullable int, hence the (int?)2 in the expected tuple.
            Assert.Equal(("Beck AG", (int?)2, true, When), (saved.nameZ1, saved.anrede, saved.aktuell, saved.mutiert_am));
        }

        [Fact]
        public void Teacher_row_is_made_on_first_use_and_found_by_email()
        {
            var lehrer = LehrerController.GetByUserID("lehrer-user").Single();
            Assert.True(lehrer.ID > 0 && lehrer.aktiv);
            // A teacher row made on first use has no anredeID yet.
            Assert.Null(lehrer.anredeID);
            // A second lookup for the same user ID still yields one row, so the first-use creation
            // happens only once.
            Assert.Single(LehrerController.GetByUserID("lehrer-user"));

            lehrer.name = "Muster";
            lehrer.email = "Muster@Schule.ch";
            lehrer.anredeID = 1;
            LehrerController.PUT(lehrer);
            // The e-mail is saved mixed-case and found in lower case, so GetByEMail ignores case.
            Assert.Equal("Muster", LehrerController.GetByEMail("muster@schule.ch").Single().name);
            Assert.Contains(LehrerController.GetAllActiveData(), l => l.ID == lehrer.ID && l.anredeID == 1);
        }

        [Fact]
        public void Contacts_and_offers_are_read_per_company_and_contact()
        {
            var firmaID = NewFirma("Kontakt AG", aktuell: true);
            var meier = AnsprechpartnerController.POST(new Ansprechpartner { FirmaID = firmaID, name = "Meier", vorname = "Eva", anrede = 2, aktiv = true, mutiert_am = DateTime.Now, mutierer = "kontakt" });
            // An inactive contact for the same company, present so the next lines show that the
            // per-company reads leave it out.
            AnsprechpartnerController.POST(new Ansprechpartner { FirmaID = firmaID, name = "Alt", aktiv = false, mutiert_am = DateTime.Now, mutierer = "kontakt" });

            // GetByFirmaID returns only meier: the inactive contact is excluded.
            Assert.Equal(new[] { meier }, AnsprechpartnerController.GetByFirmaID(firmaID).Select(a => a.ID));
            Assert.Equal((int?)2, AnsprechpartnerController.GetAllAktivDataByFirmaID(firmaID).Single().anrede);
            Assert.NotEmpty(AnsprechpartnerController.GetAllAktivData());

            var offer = FirmaberufController.POST(new Firmaberuf { firmaID = firmaID, berufID = 1, ansprechpartnerID = meier, anzahl = 3, aktiv = true, mutiert_am = DateTime.Now, mutierer = "kontakt" });
            // An inactive offer with a different anzahl, which the active-only reads must not
            // return.
            FirmaberufController.POST(new Firmaberuf { firmaID = firmaID, berufID = 1, ansprechpartnerID = meier, anzahl = 9, aktiv = false, mutiert_am = DateTime.Now, mutierer = "kontakt" });
            Assert.Equal(new[] { offer }, FirmaberufController.GetAllAktiveByFirmaID(firmaID).Select(f => f.ID));
            Assert.Equal(new[] { offer }, FirmaberufController.GetAllAktiveByAnsprechpartnerID(meier).Select(f => f.ID));
            var read = FirmaberufController.GetByID(offer).Single();
            read.anzahl = 5;
            FirmaberufController.PUT(read);
            Assert.Equal(5, FirmaberufController.GetByID(offer).Single().anzahl);
        }

        [Fact]
        public void Classes_and_pupils_are_read_by_teacher_and_class()
        {
            // Both classes use the made-up teacher ID 77, so GetByLehrerID(77) sees only rows
            // posted here.
            var klasse = KlasseController.POST(new Klasse { bezeichnung = "2b", lehrerID = 77, klassengroesse = 20, aktiv = true, mutiert_am = DateTime.Now, mutierer = "klasse" });
            var alt = KlasseController.POST(new Klasse { bezeichnung = "alt", lehrerID = 77, aktiv = false, mutiert_am = DateTime.Now, mutierer = "klasse" });
            // GetByLehrerID returns only active classes, so alt is missing.
            Assert.Equal(new[] { klasse }, KlasseController.GetByLehrerID(77).Select(k => k.ID));
            Assert.DoesNotContain(KlasseController.GetAllActiveData(), k => k.ID == alt);
            var read = KlasseController.GetByID(klasse).Single();
            // klassengroesse round-trips as 20, and schulhausID, never set, reads back as null.
            Assert.Equal((20, (int?)null), (read.klassengroesse, read.schulhausID));

            var zeta = SchuelerController.POST(new Schueler { name = "Zeta", klasseID = klasse, aktiv = true, mutiert_am = DateTime.Now, mutierer = "klasse" });
            var alpha = SchuelerController.POST(new Schueler { name = "Alpha", klasseID = klasse, klassentypID = 5, aktiv = true, mutiert_am = DateTime.Now, mutierer = "klasse" });
            var weg = SchuelerController.POST(new Schueler { name = "Weg", klasseID = klasse, aktiv = false, mutiert_am = DateTime.Now, mutierer = "klasse" });

            // GetByKlasseID orders by name (Alpha before Zeta) and leaves out the inactive pupil
            // Weg.
            Assert.Equal(new[] { alpha, zeta }, SchuelerController.GetByKlasseID(klasse).Select(s => s.ID));
            Assert.Equal(5, SchuelerController.GetByID(alpha).Single().klassemtypID);
            Assert.Contains(SchuelerController.GetAllActiveData(), s => s.ID == alpha);
            Assert.DoesNotContain(SchuelerController.GetAllActiveData(), s => s.ID == weg);
            var pupil = SchuelerController.GetByID(zeta).Single();
            pupil.klassemtypID = 6;
            SchuelerController.PUT(pupil);
            Assert.Equal(6, SchuelerController.GetByID(zeta).Single().klassentypID);
        }

        [Fact]
        public void Wish_counts_priority_and_duplicates_follow_the_active_wishes()
        {
            // A pupil with no class, used only to attach wishes.
            var pupil = SchuelerController.POST(new Schueler { name = "Wunsch", aktiv = true, mutiert_am = DateTime.Now, mutierer = "wunsch" });
            NewWish(pupil, 10, 2);
            NewWish(pupil, 11, 1);

            // Wishes come back ordered by prioritaet: beruf 11 (priority 1) before beruf 10
            // (priority 2).
            Assert.Equal(new[] { 11, 10 }, SchuelerBerufController.GetBySchuelerID(pupil).Select(w => w.berufID));
            // With two active wishes on different occupations: Get_Anzahl is 2, Get_Prio is 2,
            // Has_Prio1 is true and Has_Dublicates is false.
            Assert.Equal((2, 2, true, false), (SchuelerBerufController.Get_Anzahl(pupil), SchuelerBerufController.Get_Prio(pupil),
                SchuelerBerufController.Has_Prio1(pupil), SchuelerBerufController.Has_Dublicates(pupil)));
            // A second active wish for beruf 10 makes Has_Dublicates true.
            NewWish(pupil, 10, 3);
            Assert.True(SchuelerBerufController.Has_Dublicates(pupil));

            // Deletes all of the pupil's wishes at once and records the given name as mutierer.
            SchuelerBerufController.DeleteBerufswunsch(pupil, "Lehrer-X");
            Assert.Equal((0, false), (SchuelerBerufController.Get_Anzahl(pupil), SchuelerBerufController.Has_Prio1(pupil)));
            Assert.Empty(SchuelerBerufController.GetBySchuelerID(pupil));
            // The rows are still in GetAllData, now stamped with the deleting user and a current
            // mutiert_am. The delete therefore deactivates rows rather than removing them, which
            // is why the active counts above drop to zero.
            Assert.Contains(SchuelerBerufController.GetAllData(), w => w.schuelerID == pupil && w.mutierer == "Lehrer-X" && w.mutiert_am > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void Users_and_their_roles_read_and_write_through_the_identity_tables()
        {
            // A fresh Guid as Id keeps this user apart from all others in the shared identity
            // tables.
            var user = new AspNetUsers { Id = Guid.NewGuid().ToString(), UserName = "Neu@Schule.ch", NormalizedUserName = "NEU@SCHULE.CH", Email = "Neu@Schule.ch", NormalizedEmail = "NEU@SCHULE.CH", EmailConfirmed = true, LockoutEnabled = true, SecurityStamp = "s", ConcurrencyStamp = "c" };
            AspNetUsersController.POST(user);
            // The role is looked up by name and read back through AspNetUserRolleController as
            // "3", so the role lookup and the joined user-role read agree.
            AspNetUserRolesController.POST(new AspNetUserRoles { UserId = user.Id, RoleId = AspNetRolesController.GetByName("lehrer").Single().Id });

            // GetByUserName finds the user by a lower-case name although UserName was stored
            // mixed-case.
            var read = AspNetUsersController.GetByUserName("neu@schule.ch").Single();
            Assert.Equal((true, true, false), (read.EmailConfirmed, read.LockoutEnabled, read.TwoFactorEnabled));
            Assert.Equal("3", AspNetUserRolleController.GetAllData().Single(u => u.Id == user.Id).RoleId);

            // The one-argument PUT replaces the user's role: afterwards the user has exactly one
            // role row, "2".
            AspNetUserRolesController.PUT(new AspNetUserRoles { UserId = user.Id, RoleId = "2" });
            Assert.Equal("2", AspNetUserRolesController.GetAllData().Single(r => r.UserId == user.Id).RoleId);
            read.PasswordHash = "hash";
            AspNetUserRolleController.PUTPassword(read);
            // Re-saves the user as read by e-mail after the password change. The final check shows
            // that this save keeps the hash, the confirmed flag and the role.
            AspNetUsersController.PUT(AspNetUsersController.GetByEMail("neu@schule.ch").Single());
            var rolle = AspNetUserRolleController.GetAllData().Single(u => u.Id == user.Id);
            Assert.Equal(("hash", true, "2"), (rolle.PasswordHash, rolle.EmailConfirmed, rolle.RoleId));
        }

        [Fact]
        public void A_user_with_two_roles_changes_and_loses_only_the_named_one()
        {
            var user = new AspNetUsers { Id = Guid.NewGuid().ToString(), UserName = "zwei@schule.ch", Email = "zwei@schule.ch", SecurityStamp = "s" };
            AspNetUsersController.POST(user);
            AspNetUserRolesController.POST(new AspNetUserRoles { UserId = user.Id, RoleId = "1" });
            AspNetUserRolesController.POST(new AspNetUserRoles { UserId = user.Id, RoleId = "3" });
            // Sorts the role IDs before joining so the string does not depend on the order the
            // rows are returned in.
            string Roles() => string.Join(",", AspNetUserRolesController.GetAllData().Where(r => r.UserId == user.Id).Select(r => r.RoleId).OrderBy(r => r));

            // The second argument names the role to replace: 3 becomes 2 and role 1 stays.
            AspNetUserRolesController.PUT(new AspNetUserRoles { UserId = user.Id, RoleId = "2" }, "3");
            Assert.Equal("1,2", Roles());
            // DELETE removes only the role given in the record, leaving the user's other role.
            AspNetUserRolesController.DELETE(new AspNetUserRoles { UserId = user.Id, RoleId = "1" });
            Assert.Equal("2", Roles());
        }

        [Fact]
        public void Old_user_table_inserts_a_new_row_and_updates_an_existing_one()
        {
            // A User without an ID makes savedata insert a row.
            UserController.savedata(new User { username = "alt", email = "a@b.ch", usertype = 1, aktiv = true, mutiert_am = When });
            // Single() assumes no other row in the shared database has the username "alt".
            var user = UserController.GetAllData().Single(u => u.username == "alt");
            Assert.Equal((1, true, When), (user.usertype, user.aktiv, user.mutiert_am));

            user.email = "neu@b.ch";
            // This time the record carries the ID read back, so savedata updates that row instead
            // of adding another.
            UserController.savedata(user);
            Assert.Equal("neu@b.ch", UserController.GetAllData().Single(u => u.ID == user.ID).email);
        }

        /// <summary>
        /// Posts an active or inactive company with fixed bookkeeping fields and returns its new
        /// ID. It is internal and static so other test classes can use it.
        /// </summary>
        internal static int NewFirma(string name, bool aktuell, bool aktiv = true)
        {
            return FirmaController.POST(new Firma { nameZ1 = name, aktiv = aktiv, aktuell = aktuell, mutiert_am = DateTime.Now, mutierer = "firma" });
        }

        /// <summary>
        /// Posts one active wish of a pupil for an occupation, with a priority that may be null,
        /// and returns the wish's ID.
        /// </summary>
        internal static int NewWish(int pupil, int beruf, int? prioritaet)
        {
            return SchuelerBerufController.POST(new SchuelerBeruf { schuelerID = pupil, berufID = beruf, prioritaet = prioritaet, aktiv = true, mutiert_am = DateTime.Now, mutierer = "wunsch" });
        }
    }
}
