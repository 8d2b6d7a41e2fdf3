/*
 * Row of the View_Berufsangebot view read by GetByFirmaID: one offer of a Firma, with beruf,
 * ansprechpartner and zeit as text rather than IDs.
 */
using System;

namespace BWPMModels
{
    public class View_Berufsangebot
    {
        public int firmaid { get; set; }
        public string beruf { get; set; } = "";
        public string ansprechpartner { get; set; } = "";
        public string zeit { get; set; } = "";
        public int anzahl_plaetze { get; set; }
        public string bemerkung { get; set; } = "";
        public string schuelerbemerkung { get; set; } = "";
        public string standortbemerkung { get; set; } = "";
    }
}
