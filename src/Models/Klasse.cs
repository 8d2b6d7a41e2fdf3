/*
 * Klasse row with bezeichnung, an optional schulhausID, an aktiv flag, audit fields and an
 * optional mandantnr. Its klassengroesse and lehrerID are not nullable, so both are 0 when unset.
 */
using System;

namespace BWPMModels
{
    public class Klasse
    {
        public int ID { get; set; }
        public string bezeichnung { get; set; } = "";
        public int? schulhausID { get; set; }
        public int klassengroesse { get; set; }
        public int lehrerID { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
        public int? mandantnr { get; set; }
    }
}
