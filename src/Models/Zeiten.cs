/*
 * Zeiten row. ZeitenController sorts it by reihenfolge and filters active rows on aktiv, while
 * oeffentlich is a separate flag.
 */
using System;

namespace BWPMModels
{
    public class Zeiten
    {
        public int ID { get; set; }
        public string bezeichnung { get; set; } = "";
        public string beschreibung { get; set; } = "";
        public int reihenfolge { get; set; }
        public bool oeffentlich { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
        public int? mandantnr { get; set; }
    }
}
