/*
 * Firmaberuf row: one offer of a Firma tying firmaID, berufID, ansprechpartnerID, zeitID and
 * klassetypID together by ID. It also holds anzahl, an optional minzuteilung, three remark texts,
 * an aktiv flag and audit fields. Zuteilung points here through firmaberufID.
 */
using System;

namespace BWPMModels
{
    public class Firmaberuf
    {
        public int ID { get; set; }
        public int firmaID { get; set; }
        public int berufID { get; set; }
        public int ansprechpartnerID { get; set; }
        public int zeitID { get; set; }
        public int klassetypID { get; set; }
        public int anzahl { get; set; }
        public int? minzuteilung { get; set; }
        public string bemerkung { get; set; } = "";
        public string schuelerbemerkung { get; set; } = "";
        public string standortbemerkung { get; set; } = "";
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
