-- Procedure get_offene_plaetze(@berufnr, @klassentyp): the offers of an occupation for a class type,
-- from active, current companies, with their open places (offered places less active assignments).
SELECT fb.ID, f.nameZ1, t.bezeichnung AS zeit,
    fb.anzahl - (SELECT count(*) FROM Zuteilung z WHERE z.firmaberufID = fb.ID AND z.aktiv = 1) AS anzahl,
    kt.bezeichnung AS typ
FROM Firmaberuf fb
JOIN Firma f ON f.ID = fb.firmaID
LEFT JOIN Zeiten t ON t.ID = fb.zeitID
LEFT JOIN Klassentyp kt ON kt.ID = fb.klassetypID
WHERE fb.aktiv = 1 AND f.aktiv = 1 AND f.aktuell = 1
    AND fb.berufID = @berufnr AND fb.klassetypID = @klassentyp
    AND fb.anzahl > (SELECT count(*) FROM Zuteilung z WHERE z.firmaberufID = fb.ID AND z.aktiv = 1)
ORDER BY f.nameZ1;
