/*
 * Row of the View_Zuteilung view: an id with its BerufID.
 */
using System;

namespace BWPMModels
{
    public class View_Zuteilung
    {
        public int id { get; set; }
        public int BerufID { get; set; }
    }
}
