/*
 * Schulhaus row with bezeichnung, strasse, plz, ort, telefon, an optional sort value, an aktiv
 * flag, audit fields and an optional mandantnr. Klasse and Lehrer refer to it by schulhausID.
 */
using System;

namespace BWPMModels
{
    public class Schulhaus
    {
        public int ID { get; set; }
        public string bezeichnung { get; set; } = "";
        public string strasse { get; set; } = "";
        public string plz { get; set; } = "";
        public string ort { get; set; } = "";
        public string telefon { get; set; } = "";
        public int? sort { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
        public int? mandantnr { get; set; }
    }
}
