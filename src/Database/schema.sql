-- Data that the program needs at its first start; runs once, after EF Core has created the Identity tables.
-- Column names are the model properties' (the data layer maps them case-sensitively). Declared types give
-- the values their .NET types: INTEGER → int, bit → bool, datetime → DateTime, text → string.
-- Dates are stored as ISO text (yyyy-MM-dd HH:mm:ss.fff...), so they sort by time.
CREATE TABLE Anrede (ID INTEGER PRIMARY KEY AUTOINCREMENT, bezeichnung text COLLATE NOCASE,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Ansprechpartner (ID INTEGER PRIMARY KEY AUTOINCREMENT, FirmaID INTEGER, anrede INTEGER,
    name text COLLATE NOCASE, vorname text COLLATE NOCASE, tel text COLLATE NOCASE, email text COLLATE NOCASE,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Beruf (ID INTEGER PRIMARY KEY AUTOINCREMENT, bezeichnung text COLLATE NOCASE, lehrjahre INTEGER,
    anmerkung text COLLATE NOCASE, beschreibung text COLLATE NOCASE, klasseNr INTEGER, mandantnr INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Firma (ID INTEGER PRIMARY KEY AUTOINCREMENT, userid text COLLATE NOCASE,
    nameZ1 text COLLATE NOCASE, nameZ2 text COLLATE NOCASE, strasse text COLLATE NOCASE, plz text COLLATE NOCASE,
    ort text COLLATE NOCASE, tel text COLLATE NOCASE, mail text COLLATE NOCASE, web text COLLATE NOCASE,
    bemerkung text COLLATE NOCASE, anrede INTEGER, ansprechperson_name text COLLATE NOCASE,
    ansprechperon_vorname text COLLATE NOCASE, briefanrede text COLLATE NOCASE, handy text COLLATE NOCASE,
    ausbildungsstandort text COLLATE NOCASE, ausbildungsbemerkung text COLLATE NOCASE, aktuell bit,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Firmaberuf (ID INTEGER PRIMARY KEY AUTOINCREMENT, firmaID INTEGER, berufID INTEGER,
    ansprechpartnerID INTEGER, zeitID INTEGER, klassetypID INTEGER, anzahl INTEGER, minzuteilung INTEGER,
    bemerkung text COLLATE NOCASE, schuelerbemerkung text COLLATE NOCASE, standortbemerkung text COLLATE NOCASE,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Klasse (ID INTEGER PRIMARY KEY AUTOINCREMENT, bezeichnung text COLLATE NOCASE, schulhausID INTEGER,
    klassengroesse INTEGER, lehrerID INTEGER, mandantnr INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Klassentyp (ID INTEGER PRIMARY KEY AUTOINCREMENT, bezeichnung text COLLATE NOCASE, mandantID INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Lehrer (ID INTEGER PRIMARY KEY AUTOINCREMENT, userid text COLLATE NOCASE, anredeID INTEGER,
    name text COLLATE NOCASE, vorname text COLLATE NOCASE, tel text COLLATE NOCASE, handy text COLLATE NOCASE,
    email text COLLATE NOCASE, schulhausID INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Optionen (ID INTEGER PRIMARY KEY AUTOINCREMENT, mandantnr INTEGER, Bezeichnung text COLLATE NOCASE,
    inhalt text COLLATE NOCASE, aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Schueler (ID INTEGER PRIMARY KEY AUTOINCREMENT, name text COLLATE NOCASE, vorname text COLLATE NOCASE,
    bemerkung text COLLATE NOCASE, klasseID INTEGER, klassemtypID INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE SchuelerBeruf (ID INTEGER PRIMARY KEY AUTOINCREMENT, schuelerID INTEGER, berufID INTEGER,
    bemerkung text COLLATE NOCASE, prioritaet INTEGER, mandantnr INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Schulhaus (ID INTEGER PRIMARY KEY AUTOINCREMENT, bezeichnung text COLLATE NOCASE,
    strasse text COLLATE NOCASE, plz text COLLATE NOCASE, ort text COLLATE NOCASE, telefon text COLLATE NOCASE,
    sort INTEGER, mandantnr INTEGER, aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

CREATE TABLE Zeiten (ID INTEGER PRIMARY KEY AUTOINCREMENT, bezeichnung text COLLATE NOCASE,
    beschreibung text COLLATE NOCASE, reihenfolge INTEGER, oeffentlich bit, mandantnr INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

-- A pupil's place in a company's offer (Firmaberuf).
CREATE TABLE Zuteilung (ID INTEGER PRIMARY KEY AUTOINCREMENT, schuelerID INTEGER, firmaberufID INTEGER,
    aktiv bit, erstellt_am datetime, mutiert_am datetime, mutierer text COLLATE NOCASE);

-- The older user table of Admin/User/UserList.
CREATE TABLE [User] (ID INTEGER PRIMARY KEY AUTOINCREMENT, usertype INTEGER, username text COLLATE NOCASE,
    passwort text COLLATE NOCASE, email text COLLATE NOCASE, mutiert_am datetime, aktiv bit);

-- Every company with a summary of its active offers.
CREATE VIEW View_Admin_Firmen AS
SELECT f.ID, f.nameZ1 AS Expr1, f.plz, f.ort, f.tel, f.mail, f.aktiv, f.aktuell,
    (SELECT count(*) || ' Berufe / ' || ifnull(sum(fb.anzahl), 0) || ' Plätze' FROM Firmaberuf fb
     WHERE fb.firmaID = f.ID AND fb.aktiv = 1) AS berufe_plaetze,
    f.mutiert_am, f.mutierer
FROM Firma f;

-- A pupil's active assignments, with the priority of the pupil's wish for that occupation.
CREATE VIEW View_Schuelerzuteilung AS
SELECT z.ID, z.schuelerID AS schuelerid, b.bezeichnung AS beruf, t.bezeichnung AS zeit, f.nameZ1 AS firma,
    (SELECT min(sb.prioritaet) FROM SchuelerBeruf sb
     WHERE sb.schuelerID = z.schuelerID AND sb.berufID = fb.berufID AND sb.aktiv = 1) AS prioritaet,
    fb.schuelerbemerkung AS bemerkung
FROM Zuteilung z
JOIN Firmaberuf fb ON fb.ID = z.firmaberufID
JOIN Firma f ON f.ID = fb.firmaID
JOIN Beruf b ON b.ID = fb.berufID
LEFT JOIN Zeiten t ON t.ID = fb.zeitID
WHERE z.aktiv = 1;

-- The pupils assigned per occupation (id = the pupil).
CREATE VIEW View_Zugeteilt AS
SELECT s.ID AS id, fb.berufID AS BerufID, s.name, s.vorname, f.nameZ1 AS firma
FROM Zuteilung z
JOIN Schueler s ON s.ID = z.schuelerID
JOIN Firmaberuf fb ON fb.ID = z.firmaberufID
JOIN Firma f ON f.ID = fb.firmaID
WHERE z.aktiv = 1;

-- Each user with (the first of) their role(s).
CREATE VIEW AspNetUserRolle AS
SELECT u.Id, u.UserName, u.NormalizedUserName, u.Email, u.NormalizedEmail, u.EmailConfirmed, u.PasswordHash,
    u.SecurityStamp, u.ConcurrencyStamp, u.PhoneNumber, u.PhoneNumberConfirmed, u.TwoFactorEnabled,
    u.LockoutEnabled, u.AccessFailedCount,
    (SELECT r.RoleId FROM AspNetUserRoles r WHERE r.UserId = u.Id LIMIT 1) AS RoleId
FROM AspNetUsers u;

-- Per active class of a teacher: active pupils, and those whose wishes are complete (at least
-- option 4's number of active wishes, one of them priority 1).
CREATE VIEW LehrerKlassenuebersicht AS
SELECT k.ID, sh.bezeichnung AS Schulhaus, k.bezeichnung AS Klasse, k.klassengroesse AS Klassengroesse,
    count(s.ID) AS Anzahl_Schuler, ifnull(sum(s.komplett), 0) AS Schuler_Komplett,
    count(s.ID) - ifnull(sum(s.komplett), 0) AS Schueler_nicht_komplett, k.lehrerID AS LehrerID
FROM Klasse k
LEFT JOIN Schulhaus sh ON sh.ID = k.schulhausID
LEFT JOIN (SELECT p.ID, p.klasseID,
        (SELECT count(*) FROM SchuelerBeruf w WHERE w.schuelerID = p.ID AND w.aktiv = 1)
            >= (SELECT CAST(inhalt AS INTEGER) FROM Optionen WHERE ID = 4)
        AND EXISTS (SELECT 1 FROM SchuelerBeruf w WHERE w.schuelerID = p.ID AND w.aktiv = 1 AND w.prioritaet = 1)
        AS komplett
    FROM Schueler p WHERE p.aktiv = 1) s ON s.klasseID = k.ID
WHERE k.aktiv = 1
GROUP BY k.ID;

-- A company's active offers.
CREATE VIEW View_Berufsangebot AS
SELECT fb.firmaID AS firmaid, b.bezeichnung AS beruf, a.name || ' ' || a.vorname AS ansprechpartner,
    t.bezeichnung AS zeit, fb.anzahl AS anzahl_plaetze, fb.bemerkung, fb.schuelerbemerkung, fb.standortbemerkung
FROM Firmaberuf fb
LEFT JOIN Beruf b ON b.ID = fb.berufID
LEFT JOIN Ansprechpartner a ON a.ID = fb.ansprechpartnerID
LEFT JOIN Zeiten t ON t.ID = fb.zeitID
WHERE fb.aktiv = 1;

INSERT INTO AspNetRoles (Id, Name, NormalizedName, ConcurrencyStamp) VALUES
    ('1', 'Administrators', 'ADMINISTRATORS', '1'),
    ('2', 'Firma', 'FIRMA', '2'),
    ('3', 'Lehrer', 'LEHRER', '3');

-- The forms offer these salutations by their ids.
INSERT INTO Anrede (ID, bezeichnung, aktiv, erstellt_am, mutiert_am, mutierer) VALUES
    (1, 'Herr', 1, strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), 'setup'),
    (2, 'Frau', 1, strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), 'setup'),
    (3, 'Damen und Herren', 1, strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), 'setup');

-- Option 4: the minimum number of wishes per pupil.
INSERT INTO Optionen (ID, Bezeichnung, inhalt, aktiv, erstellt_am, mutiert_am, mutierer) VALUES
    (4, 'Min. Anzahl Berufswünsche Schüler', '3', 1, strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'), 'setup');
