/*
 * Plain data holder pairing an integer id with one namevorname string.
 */
using BlazorApp.Data;


namespace BlazorApp.Models
{
    public class ViewAnsprechpartner
    {
        public int id { get; set; }
        public string namevorname { get; set; }               


    }

}
