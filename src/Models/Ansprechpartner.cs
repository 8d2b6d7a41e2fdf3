/*
 * Ansprechpartner row of one Firma, tied by FirmaID, with name and contact fields, an aktiv flag
 * and audit fields. Its strings start empty, not null.
 */
using System;

namespace BWPMModels
{
    public class Ansprechpartner
    {
        public int ID { get; set; }
        public int FirmaID { get; set; }
        /// <summary>
        /// Nullable Anrede ID, where null means none is set.
        /// </summary>
        public int? anrede { get; set; }
        public string name { get; set; } = "";
        public string vorname { get; set; } = "";
        public string tel { get; set; } = "";
        public string email { get; set; } = "";
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
