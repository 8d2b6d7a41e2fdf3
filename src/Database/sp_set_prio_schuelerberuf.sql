-- Procedure sp_set_prio_schuelerberuf(@Param1 = SchuelerBeruf.ID, @Param2 = user, @Param3 = 0-based drop index):
-- the dragged wish gets priority @Param3 + 1, the pupil's other active wishes keep their order around it.
UPDATE SchuelerBeruf SET mutierer = @Param2, mutiert_am = getdate(),
    prioritaet = CASE WHEN o.rang >= min(@Param3 + 1, o.anzahl) THEN o.rang + 1 ELSE o.rang END
FROM (SELECT ID, row_number() OVER (ORDER BY prioritaet, ID) AS rang, count(*) OVER () + 1 AS anzahl
      FROM SchuelerBeruf
      WHERE aktiv = 1 AND ID <> @Param1 AND schuelerID = (SELECT schuelerID FROM SchuelerBeruf WHERE ID = @Param1)) o
WHERE SchuelerBeruf.ID = o.ID;
UPDATE SchuelerBeruf SET mutierer = @Param2, mutiert_am = getdate(),
    prioritaet = min(@Param3 + 1, (SELECT count(*) FROM SchuelerBeruf s WHERE s.aktiv = 1
        AND s.schuelerID = SchuelerBeruf.schuelerID))
WHERE ID = @Param1;
SELECT * FROM SchuelerBeruf
WHERE aktiv = 1 AND schuelerID = (SELECT schuelerID FROM SchuelerBeruf WHERE ID = @Param1)
ORDER BY prioritaet;
