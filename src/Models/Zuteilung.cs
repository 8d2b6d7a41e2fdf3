/*
 * Links a Schueler to a Firmaberuf offer by schuelerID and firmaberufID, with an aktiv flag and
 * audit fields.
 */
using System;

namespace BWPMModels
{
    public class Zuteilung
    {
        public int ID { get; set; }
        public int schuelerID { get; set; }
        public int firmaberufID { get; set; }
        public bool aktiv { get; set; }
        public DateTime erstellt_am { get; set; }
        public DateTime mutiert_am { get; set; }
        public string mutierer { get; set; } = "";
    }
}
