-- Procedure chkklasse(@Param1 = Klasse.ID): one row, the class size and the active pupils recorded.
SELECT ifnull((SELECT klassengroesse FROM Klasse WHERE ID = @Param1), 0) AS klassengroesse,
    (SELECT count(*) FROM Schueler WHERE klasseID = @Param1 AND aktiv = 1) AS schueler;
