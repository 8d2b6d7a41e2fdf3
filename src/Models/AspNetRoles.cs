/*
 * Holds the columns of ASP.NET Core Identity's AspNetRoles table as plain properties.
 */
using System;

namespace BWPMModels
{
    public class AspNetRoles
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string NormalizedName { get; set; }
        public string ConcurrencyStamp { get; set; }
    }
}
