/*
 * Links a Schueler to a Beruf by schuelerID and berufID, with optional prioritaet and mandantnr, a
 * bemerkung, an aktiv flag and audit fields.
 */
using System;

namespace BWPMModels
{
    public class SchuelerBeruf
    {
        public int ID { get; set; }
        public int schuelerID { get; set; }
        public int berufID { get; set; }
        public string bemerkung { get; set; } = "";
        public int? prioritaet { get; set; }
        public int? mandantnr { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
