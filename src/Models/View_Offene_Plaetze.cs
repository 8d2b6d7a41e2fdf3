/*
 * Row of the View_Offene_Plaetze view: an ID, a Firma nameZ1, a zeit, an anzahl and a typ.
 */
using System;

namespace BWPMModels
{
    public class View_Offene_Plaetze
    {
        public int ID { get; set; }
        public string nameZ1 { get; set; } = "";
        public string zeit { get; set; } = "";
        public int anzahl { get; set; }
        public string typ { get; set; } = "";
    }
}
