/*
 * One row of Identity's user-role link table, holding a UserId and a RoleId.
 */
using System;

namespace BWPMModels
{
    public class AspNetUserRoles
    {
        public string UserId { get; set; }
        public string RoleId { get; set; }
    }
}
