/*
 * Carries a user account: patient ID, national ID, password and email as strings, plus an optional
 * registration date.
 */
using System;

namespace PelriNo.Models
{
    public class UserAccount
    {
        public String PatientID { get; set; }
        public String NationalID { get; set; }
        public String Password { get; set; }
        public String Email { get; set; }
        public DateTime? RegistrationDate { get; set; }
    }
}
