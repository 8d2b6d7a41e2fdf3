/*
 * Row of the LehrerKlassenuebersicht view: one Klasse of one LehrerID, with Klassengroesse and the
 * counts Anzahl_Schuler, Schuler_Komplett and Schueler_nicht_komplett.
 */
using System;

namespace BWPMModels
{
    public class LehrerKlassenuebersicht
    {
        public int ID { get; set; }
        public string Schulhaus { get; set; } = "";
        public string Klasse { get; set; } = "";
        public int Klassengroesse { get; set; }
        public int Anzahl_Schuler { get; set; }
        public int Schuler_Komplett { get; set; }
        public int Schueler_nicht_komplett { get; set; }
        public int LehrerID { get; set; }
    }
}
