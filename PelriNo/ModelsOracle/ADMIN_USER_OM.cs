/*
 * Holds an employee row with a role and who added it; ADDED_DATE is nullable, so an unset date
 * stays null.
 */
using System;

namespace PelriNo.Models
{
    public class ADMIN_USER_OM
    {
        public string EMPLOYEE_ID { get; set; }
        public string FULLNAME { get; set; }
        public string ROLE { get; set; }
        public string ADDED_BY { get; set; }
        public DateTime? ADDED_DATE { get; set; }
    }
}
