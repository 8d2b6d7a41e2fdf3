/*
 * Optionen row pairing a Bezeichnung with a text inhalt, plus an aktiv flag, audit fields and an
 * optional mandantnr.
 */
using System;

namespace BWPMModels
{
    public class Optionen
    {
        public int ID { get; set; }
        public int? mandantnr { get; set; }
        public string Bezeichnung { get; set; } = "";
        public string inhalt { get; set; } = "";
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
