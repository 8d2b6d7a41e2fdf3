/*
 * Firma row whose annotations set what validation demands. nameZ1, strasse, plz, ort, tel and mail
 * must be filled, and mail must be a well-formed address. The other texts, the optional anrede ID
 * and the aktiv and aktuell flags carry no checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BWPMModels
{
    public class Firma
    {
        public int ID { get; set; }
        public string userid { get; set; } = "";
        /// <summary>
        /// Required also fails on empty strings by default, so the empty initial values leave a new
        /// Firma invalid until these fields are filled.
        /// </summary>
        [Required]
        public string nameZ1 { get; set; } = "";
        public string nameZ2 { get; set; } = "";
        [Required]
        public string strasse { get; set; } = "";
        [Required]
        public string plz { get; set; } = "";
        [Required]
        public string ort { get; set; } = "";
        [Required]
        public string tel { get; set; } = "";
        [Required]
        [EmailAddress]
        public string mail { get; set; } = "";
        public string web { get; set; } = "";
        public string bemerkung { get; set; } = "";
        public int? anrede { get; set; }
        public string ansprechperson_name { get; set; } = "";
        public string ansprechperon_vorname { get; set; } = "";
        public string briefanrede { get; set; } = "";
        public string handy { get; set; } = "";
        public string ausbildungsstandort { get; set; } = "";
        public string ausbildungsbemerkung { get; set; } = "";
        public bool aktiv { get; set; }
        public bool aktuell { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
