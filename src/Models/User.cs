/*
 * [User] table row used by UserController, where ID 0 marks a row not yet inserted.
 */
using System;

namespace BWPMModels
{
    public class User
    {
        public int ID { get; set; }
        public int usertype { get; set; }
        public string username { get; set; } = "";
        public string passwort { get; set; } = "";
        public string email { get; set; } = "";
        public DateTime mutiert_am { get; set; }
        public bool aktiv { get; set; }
    }
}
