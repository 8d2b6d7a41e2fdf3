/*
 * Plain data holder for one entry with a name, icon, path, title and description. Children holds
 * further MenuItem instances, so entries can nest into a tree of any depth.
 */
using System.Collections.Generic;

namespace BlazorApp.Models
{
    public class MenuItem
    {
        public string Name
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public bool Expanded
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing here sets a default, so Children stays null until assigned and readers must
        /// handle that.
        /// </summary>
        public IEnumerable<MenuItem> Children
        {
            get;
            set;
        }

        public IEnumerable<string> Tags
        {
            get;
            set;
        }
    }
}
