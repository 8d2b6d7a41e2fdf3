/*
 * Flat row for one schuelerid, with beruf, zeit and firma as text, an optional prioritaet and a
 * bemerkung.
 */
using System;

namespace BWPMModels
{
    public class ZuteilungView
    {
        public int ID { get; set; }
        public int schuelerid { get; set; }
        public string beruf { get; set; } = "";
        public string zeit { get; set; } = "";
        public string firma { get; set; } = "";
        public int? prioritaet { get; set; }
        public string bemerkung { get; set; } = "";
    }
}
