/*
 * Schueler row placed in a Klasse by klasseID, with bemerkung, an aktiv flag and audit fields.
 */
using System;

namespace BWPMModels
{
    public class Schueler
    {
        public int ID { get; set; }
        public string name { get; set; } = "";
        public string vorname { get; set; } = "";
        public string bemerkung { get; set; } = "";
        public int klasseID { get; set; }
        public int klassemtypID { get; set; }
        /// <summary>
        /// Alias with no storage of its own: it reads and writes klassemtypID, so both names always
        /// show the same value.
        /// </summary>
        public int klassentypID { get => klassemtypID; set => klassemtypID = value; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
