-- Procedure Zuteilung_Manuell(@schuelerid, @berufid): assigns the pupil to the offer (Firmaberuf) @berufid.
INSERT INTO Zuteilung (schuelerID, firmaberufID, aktiv, erstellt_am, mutiert_am)
VALUES (@schuelerid, @berufid, 1, getdate(), getdate());
SELECT * FROM Zuteilung WHERE ID = last_insert_rowid();
