/*
 * Lehrer row whose annotations require name, vorname, tel, handy and a well-formed email, while
 * anredeID and schulhausID are optional IDs. Because Required fails on empty strings by default,
 * the empty initial values leave a new Lehrer invalid until these fields are set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BWPMModels
{
    public class Lehrer
    {
        public int ID { get; set; }
        public int? anredeID { get; set; }
        [Required]
        public string name { get; set; } = "";
        [Required]
        public string vorname { get; set; } = "";
        [Required]
        public string tel { get; set; } = "";
        [Required]
        public string handy { get; set; } = "";
        [Required]
        [EmailAddress]
        public string email { get; set; } = "";
        public int? schulhausID { get; set; }
        public string userid { get; set; } = "";
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
