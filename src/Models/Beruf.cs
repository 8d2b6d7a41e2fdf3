/*
 * Beruf row with bezeichnung, optional lehrjahre and klasseNr, anmerkung and beschreibung texts,
 * an aktiv flag, audit fields and an optional mandantnr. Firmaberuf and SchuelerBeruf refer to it
 * through berufID.
 */
using System;

namespace BWPMModels
{
    public class Beruf
    {
        public int ID { get; set; }
        public string bezeichnung { get; set; } = "";
        public int? lehrjahre { get; set; }
        public string anmerkung { get; set; } = "";
        public string beschreibung { get; set; } = "";
        public int? klasseNr { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
        public int? mandantnr { get; set; }
    }
}
