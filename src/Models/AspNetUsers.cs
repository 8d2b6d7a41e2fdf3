/*
 * Plain copy of the columns of ASP.NET Core Identity's AspNetUsers table, so user rows can be
 * handled as data apart from UserManager.
 */
using System;

namespace BWPMModels
{
    public class AspNetUsers
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string NormalizedUserName { get; set; }
        public string Email { get; set; }
        public string NormalizedEmail { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string ConcurrencyStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public bool LockoutEnabled { get; set; }
        /// <summary>
        /// Counts failed sign-ins. If LockoutEnabled is set, Identity locks the account once this
        /// count reaches the configured limit.
        /// </summary>
        public int AccessFailedCount { get; set; }
    }
}
