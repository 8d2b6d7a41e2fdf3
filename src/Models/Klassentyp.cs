/*
 * Klassentyp row, referenced as klassetypID in Firmaberuf and as klassentypID in Schueler. It uses
 * mandantID where other models use mandantnr.
 */
using System;

namespace BWPMModels
{
    public class Klassentyp
    {
        public int ID { get; set; }
        public string bezeichnung { get; set; } = "";
        public int? mandantID { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
