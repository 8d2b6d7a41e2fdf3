/*
 * Checks the database views and stored procedures behind the assignment, company, class and wish
 * screens. Each test creates rows through the controllers and reads them back through the same
 * queries the screens use. Every test in the collection shares one database, and nothing here
 * removes rows. So the assertions filter by ids created in the same test, or by values unique to
 * it. Helpers at the end post offers, call the priority procedure directly and list a pupil's
 * wishes.
 */
using BlazorApp.Controller;
using BlazorApp.Helper;
using BWPMModels;
using Xunit;
using static BlazorApp.Tests.ControllerTests;

namespace BlazorApp.Tests
{
    // The rules of the views and stored procedures, called as the screens call them.
    [Collection(TestDatabase.Collection)]
    public class ViewAndProcedureTests
    {
        /// <summary>
        /// Two pupils take both places of a two-place offer, so the open count goes 2, then 1, then
        /// the offer disappears. Deactivating one assignment brings it back to 1.
        /// </summary>
        [Fact]
        public void Open_places_are_the_offered_places_less_active_assignments()
        {
            // New job, time and type rows, so the open-place query can only match offers made in
            // this test.
            var beruf = BerufController.POST(new Beruf { bezeichnung = "Koch", aktiv = true, mutiert_am = DateTime.Now, mutierer = "plaetze" });
            var zeit = ZeitenController.POST(new Zeiten { bezeichnung = "Mai", aktiv = true, mutiert_am = DateTime.Now, mutierer = "plaetze" });
            var typ = KlassentypController.POST(new Klassentyp { bezeichnung = "Real", aktiv = true, mutiert_am = DateTime.Now, mutierer = "plaetze" });
            var hotel = NewFirma("Hotel", aktuell: true);
            var offer = NewOffer(hotel, beruf, typ, zeit, 2);
            // Five places at a firm that is not current; they must not show among the open places.
            NewOffer(NewFirma("Pause AG", aktuell: false), beruf, typ, zeit, 5);
            // Same firm and job, but with a type id that no Klassentyp created here has, so only
            // the type filter keeps these five places out.
            NewOffer(hotel, beruf, typ + 1000, zeit, 5);
            var anna = SchuelerController.POST(new Schueler { name = "Anna", aktiv = true, mutiert_am = DateTime.Now, mutierer = "plaetze" });
            var ben = SchuelerController.POST(new Schueler { name = "Ben", aktiv = true, mutiert_am = DateTime.Now, mutierer = "plaetze" });
            // Anna's wish for the job at priority 2; her assignment later reports this priority.
            NewWish(anna, beruf, 2);

            // Single proves that both decoy offers are excluded.
            var open = ZuteilungController.GetOffenePlaetze(beruf, typ).Single();
            Assert.Equal((offer, "Hotel", "Mai", 2, "Real"), (open.ID, open.nameZ1, open.zeit, open.anzahl, open.typ));

            // Assigning takes one place from the offer: 2 becomes 1.
            ZuteilungController.insert_zuteilung(anna, open.ID);
            Assert.Equal(1, ZuteilungController.GetOffenePlaetze(beruf, typ).Single().anzahl);
            var assigned = ZuteilungController.GetZuteilungBySchuelerID(anna).Single();
            Assert.Equal(("Koch", "Mai", "Hotel", (int?)2), (assigned.beruf, assigned.zeit, assigned.firma, assigned.prioritaet));

            ZuteilungController.insert_zuteilung(ben, offer);
            // A full offer drops out of the list instead of showing zero places.
            Assert.Empty(ZuteilungController.GetOffenePlaetze(beruf, typ));
            // Given Anna and the job, only Ben is listed, so the pupil passed in is left out of
            // the result.
            Assert.Equal(new[] { ben }, ZuteilungController.GetZuteilungen(anna.ToString(), beruf.ToString()).Select(z => z.id));

            // Deactivation works by assignment ID and records the editor.
            ZuteilungController.Inaktivate(ZuteilungController.GetZuteilungBySchuelerID(ben).Single().ID, "admin");
            Assert.Empty(ZuteilungController.GetZuteilungBySchuelerID(ben));
            // Only active assignments use places, so one place is open again.
            Assert.Equal(1, ZuteilungController.GetOffenePlaetze(beruf, typ).Single().anzahl);
        }

        /// <summary>
        /// One active and one inactive offer at a firm that is not current. The views must count
        /// only the active offer, and the job list must follow the firm's aktuell flag.
        /// </summary>
        [Fact]
        public void Company_views_summarise_the_active_offers()
        {
            var firma = NewFirma("Summe AG", aktuell: false);
            var kontakt = AnsprechpartnerController.POST(new Ansprechpartner { FirmaID = firma, name = "Roth", vorname = "Max", aktiv = true, mutiert_am = DateTime.Now, mutierer = "summe" });
            var maler = BerufController.POST(new Beruf { bezeichnung = "Maler", aktiv = true, mutiert_am = DateTime.Now, mutierer = "summe" });
            FirmaberufController.POST(new Firmaberuf { firmaID = firma, berufID = maler, ansprechpartnerID = kontakt, anzahl = 3, schuelerbemerkung = "Schuhe", aktiv = true, mutiert_am = DateTime.Now, mutierer = "summe" });
            // Nine places on an inactive offer; neither the offer view nor the "1 Berufe / 3
            // Plätze" summary may include them.
            FirmaberufController.POST(new Firmaberuf { firmaID = firma, berufID = maler, anzahl = 9, aktiv = false, mutiert_am = DateTime.Now, mutierer = "summe" });

            var angebot = View_BerufsangebotController.GetByFirmaID(firma).Single();
            // The contact is shown as name, then vorname, joined by a space.
            Assert.Equal(("Maler", "Roth Max", 3, "Schuhe"), (angebot.beruf, angebot.ansprechpartner, angebot.anzahl_plaetze, angebot.schuelerbemerkung));
            var admin = View_Admin_FirmenController.GetAllData().Single(f => f.ID == firma);
            Assert.Equal(("Summe AG", true, false, "1 Berufe / 3 Plätze"), (admin.Expr1, admin.aktiv, admin.aktuell, admin.berufe_plaetze));

            // Maler is offered only by this firm, so it is missing while the firm is not current.
            Assert.DoesNotContain(BerufController.GetBerufsangebot(), b => b.ID == maler);
            // Only aktuell is changed on the stored row before it is written back.
            var current = FirmaController.GetByID(firma).Single();
            current.aktuell = true;
            FirmaController.PUT(current);
            Assert.Contains(BerufController.GetBerufsangebot(), b => b.ID == maler && b.bezeichnung == "Maler");
        }

        /// <summary>
        /// A class of size 3 with two active pupils and one inactive one. The pupil with three
        /// wishes counts as complete; the one with two does not.
        /// </summary>
        [Fact]
        public void Class_check_and_teacher_overview_count_the_pupils()
        {
            var schulhaus = SchulhausController.POST(new Schulhaus { bezeichnung = "Zentrum", aktiv = true, mutiert_am = DateTime.Now, mutierer = "check" });
            var klasse = KlasseController.POST(new Klasse { bezeichnung = "3a", lehrerID = 88, schulhausID = schulhaus, klassengroesse = 3, aktiv = true, mutiert_am = DateTime.Now, mutierer = "check" });
            var komplett = SchuelerController.POST(new Schueler { name = "Komplett", klasseID = klasse, aktiv = true, mutiert_am = DateTime.Now, mutierer = "check" });
            var offen = SchuelerController.POST(new Schueler { name = "Offen", klasseID = klasse, aktiv = true, mutiert_am = DateTime.Now, mutierer = "check" });
            // An inactive pupil, who must not be counted.
            SchuelerController.POST(new Schueler { name = "Weg", klasseID = klasse, aktiv = false, mutiert_am = DateTime.Now, mutierer = "check" });
            NewWish(komplett, 1, 1);
            NewWish(komplett, 2, 2);
            NewWish(komplett, 3, 3);
            NewWish(offen, 1, 1);
            NewWish(offen, 2, 2);

            // Calling the procedure directly; ToString compares the cells without depending on
            // their column type.
            var dbh = new dbhelper();
            dbh.add_sp_param("Param1", klasse.ToString());
            dbh.Get_Tabledata("sp_chk_klasse", true, false);
            Assert.Equal(("3", "2"), (dbh.dsdaten.Tables[0].Rows[0][0].ToString(), dbh.dsdaten.Tables[0].Rows[0][1].ToString()));
            // These cells are compared as boxed objects, so they must hold Int32 values to equal 3
            // and 2.
            var chk = KlasseController.Klassenpruefung_Schueler(klasse);
            Assert.Equal((3, 2), (chk.Rows[0][0], chk.Rows[0][1]));
            // An unknown class id still gives one row of zeros, not an empty table.
            var unknown = KlasseController.Klassenpruefung_Schueler(-5);
            Assert.Equal((0, 0), (unknown.Rows[0][0], unknown.Rows[0][1]));

            // Single relies on teacher 88 having no other class in the shared database.
            var overview = LehrerKlassenuebersichtController.GetByLehrerID(88).Single();
            Assert.Equal((klasse, "Zentrum", "3a", 3, 2, 1, 1, 88), (overview.ID, overview.Schulhaus, overview.Klasse, overview.Klassengroesse,
                overview.Anzahl_Schuler, overview.Schuler_Komplett, overview.Schueler_nicht_komplett, overview.LehrerID));
        }

        /// <summary>
        /// A drag moves one active wish to a zero-based drop position and renumbers the active
        /// wishes 1 to n. Inactive wishes keep their priority.
        /// </summary>
        [Fact]
        public void Dragging_a_wish_renumbers_the_pupils_active_wishes()
        {
            var pupil = SchuelerController.POST(new Schueler { name = "Drag", aktiv = true, mutiert_am = DateTime.Now, mutierer = "drag" });
            var a = NewWish(pupil, 1, 1);
            var b = NewWish(pupil, 2, 2);
            var c = NewWish(pupil, 3, 3);
            // An inactive wish that also has priority 2, to show that renumbering skips it.
            var inactive = SchuelerBerufController.GetByID(NewWish(pupil, 4, 2)).Single();
            inactive.aktiv = false;
            SchuelerBerufController.PUT(inactive);

            // Drop index 0 moves c to the front: (a 1, b 2, c 3) becomes (c 1, a 2, b 3).
            Drag(c, 0);
            Assert.Equal(new[] { (c, 1), (a, 2), (b, 3) }, Wishes(pupil));
            // Renumbered rows are stamped with the editor passed as Param2.
            Assert.Equal("Lehrer-Y", SchuelerBerufController.GetByID(a).Single().mutierer);
            Assert.Equal((int?)2, SchuelerBerufController.GetByID(inactive.ID).Single().prioritaet);

            // An index past the end (7, with three wishes) puts c last, giving a, b, c again.
            Drag(c, 7);
            Assert.Equal(new[] { (a, 1), (b, 2), (c, 3) }, Wishes(pupil));
        }

        /// <summary>
        /// Calls the priority procedure the way a drag does: wish id, editor name and drop index,
        /// all as strings.
        /// </summary>
        private static void Drag(int wish, int dropIndex)
        {
            var db = new dbhelper();
            db.add_sp_param("Param1", wish.ToString());
            db.add_sp_param("Param2", "Lehrer-Y");
            db.add_sp_param("Param3", dropIndex.ToString());
            db.Get_Tabledata("sp_set_prio_schuelerberuf", true, false, null);
        }

        /// <summary>
        /// Pairs each returned wish with its priority, in returned order. The asserts expect only
        /// active wishes, sorted by priority. Value throws if a wish has no priority.
        /// </summary>
        private static IEnumerable<(int, int)> Wishes(int pupil)
        {
            return SchuelerBerufController.GetBySchuelerID(pupil).Select(w => (w.ID, w.prioritaet.Value));
        }

        /// <summary>
        /// Posts an active offer of anzahl places for the firm, job, class type and time, and
        /// returns its new id.
        /// </summary>
        private static int NewOffer(int firma, int beruf, int typ, int zeit, int anzahl)
        {
            return FirmaberufController.POST(new Firmaberuf { firmaID = firma, berufID = beruf, klassetypID = typ, zeitID = zeit, anzahl = anzahl, aktiv = true, mutiert_am = DateTime.Now, mutierer = "plaetze" });
        }
    }
}
