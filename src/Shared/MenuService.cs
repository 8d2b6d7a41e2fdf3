/*
 * Holds the fixed navigation menus for the admin, company and teacher areas, plus the chosen theme
 * name. Program registers these classes as scoped, so in Blazor Server each circuit gets its own
 * instances. Each circuit therefore builds its menu lists once, and a theme change stays within
 * that circuit.
 */
using System.Collections.Generic;
using BlazorApp.Models;

namespace BlazorApp.Shared
{
    public class MenuService
    {
        /// <summary>
        /// Admin menu with all paths under /Admin. Stammdaten and Benutzer are groups with no Path,
        /// and their entries sit in Children.
        /// </summary>
        public IEnumerable<MenuItem> MenuAdmin { get; } = new List<MenuItem>
        {
            new MenuItem { Name = "Dashboard", Path = "/Admin/Dashboard", Icon = "dashboard" },
            new MenuItem { Name = "Firmen", Path = "/Admin/Company/Company", Icon = "business" },
            new MenuItem { Name = "Lehrer", Path = "/Admin/Teacher/Teacher", Icon = "school" },
            new MenuItem { Name = "Schüler / Berufswunsch", Path = "/Admin/Student/Student", Icon = "face" },
            new MenuItem { Name = "Stammdaten", Icon = "settings", Children = new List<MenuItem>
            {
                new MenuItem { Name = "Beruf", Path = "/Admin/Beruf/BerufList" },
                new MenuItem { Name = "Klassentyp", Path = "/Admin/Klassentyp/KlassentypList" },
                new MenuItem { Name = "Schulhaus", Path = "/Admin/Schulhaus/SchulhausList" },
                new MenuItem { Name = "Zeiten", Path = "/Admin/Zeiten/ZeitenList" },
                new MenuItem { Name = "Anrede", Path = "/Admin/Anrede/AnredeList" },
                new MenuItem { Name = "Optionen", Path = "/Admin/Optionen/OptionenList" }
            } },
            new MenuItem { Name = "Benutzer", Icon = "people", Children = new List<MenuItem>
            {
                new MenuItem { Name = "Benutzer", Path = "/Admin/AspNetUsers/AspNetUsersList" },
                new MenuItem { Name = "Benutzer / Rolle", Path = "/Admin/AspNetUsers/AspNetUserRolleList" },
                new MenuItem { Name = "Benutzer-Rollen", Path = "/Admin/AspNetUsers/UserRollen" },
                new MenuItem { Name = "User", Path = "/Admin/User/UserList" }
            } }
        };

        /// <summary>
        /// Company area menu with all paths under /Company and no groups.
        /// </summary>
        public IEnumerable<MenuItem> MenuComapny { get; } = new List<MenuItem>
        {
            new MenuItem { Name = "Übersicht", Path = "/Company/Dashboard", Icon = "dashboard" },
            new MenuItem { Name = "Firmen-Daten", Path = "/Company/Company", Icon = "business" },
            new MenuItem { Name = "Ansprechpartner", Path = "/Company/CompanyContact", Icon = "contacts" },
            new MenuItem { Name = "Berufsangebot", Path = "/Company/Berufsangebot", Icon = "work" }
        };

        /// <summary>
        /// Teacher area menu with all paths under /Teacher and no groups.
        /// </summary>
        public IEnumerable<MenuItem> MenuTeacher { get; } = new List<MenuItem>
        {
            new MenuItem { Name = "Übersicht", Path = "/Teacher/Dashboard", Icon = "dashboard" },
            new MenuItem { Name = "Stammdaten", Path = "/Teacher/TeacherContact", Icon = "person" },
            new MenuItem { Name = "Schüler / Berufswunsch", Path = "/Teacher/TeacherStudent", Icon = "face" }
        };
    }

    public class ThemeState
    {
        /// <summary>
        /// Starts as "default". Being scoped, a change is seen by every component of the same
        /// circuit but not by other users.
        /// </summary>
        public string CurrentTheme { get; set; } = "default";
    }

    /// <summary>
    /// Has no members, yet Program still registers it as a scoped service.
    /// </summary>
    public class ExampleService
    {
    }
}
