/*
 * Row of the View_Admin_Firmen view: per Firma its ID, Expr1, plz, ort, tel, mail, the aktiv and
 * aktuell flags, berufe_plaetze as text, and the last change with its mutierer.
 */
using System;

namespace BWPMModels
{
    public class View_Admin_Firmen
    {
        public int ID { get; set; }
        public string Expr1 { get; set; } = "";
        public string plz { get; set; } = "";
        public string ort { get; set; } = "";
        public string tel { get; set; } = "";
        public string mail { get; set; } = "";
        public bool aktiv { get; set; }
        public bool aktuell { get; set; }
        public string berufe_plaetze { get; set; } = "";
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
